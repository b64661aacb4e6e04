/*
 * Keeps a list of chat participants keyed by credential, built from incoming chat messages, and
 * exposes it for data binding. Each message passes through OnChatMessageReceived, which adds
 * unknown senders or swaps in the newer sender object when a later message carries a different
 * nickname. GetUserName reads the same list to resolve a display name. Property-change
 * notifications flow upward from a ChatUser to its UpdatedUser, then to the list, and the manager
 * forwards the list's notifications, each keeping the original sender.
 */
using System.ComponentModel;
using System.Linq;
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
    public class ChatUsersManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Re-raises the list's notification with its original sender and arguments, so subscribers
        /// see the list, not the manager, as the source.
        /// </summary>
        private void OnUsersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        public ChatUsersManager()
        {
            // Goes through the setter rather than the field, so the manager is subscribed to the
            // list's notifications from construction on.
            Users = new SynchronizationFriendlyList<UpdatedUser>();
        }

        private SynchronizationFriendlyList<UpdatedUser> users;

        public event PropertyChangedEventHandler PropertyChanged;

        public SynchronizationFriendlyList<UpdatedUser> Users
        {
            get
            {
                return users;
            }
            set
            {
                // Assigning the same list again is a no-op, which also keeps the handler from
                // being subscribed twice.
                if (users != value)
                {
                    if (users != null)
                    {
                        // The list's notifications are forwarded to whichever handlers are
                        // subscribed to this manager when they are raised.
                        users.PropertyChanged -= OnUsersPropertyChanged;
                    }

                    users = value;

                    // Raised after the field changes, so handlers that read Users already see the
                    // new list.
                    OnPropertyChanged(nameof(Users));

                    if (users != null)
                    {
                        users.PropertyChanged += OnUsersPropertyChanged;
                    }
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Returns true only for an existing user whose message is newer than the stored date and
        /// whose nickname differs. For example, with a stored time t1 and nickname A, a message at
        /// t2 &gt; t1 named B replaces the ChatUser and date and returns true. The same message at
        /// an earlier time, or a newer one still named A, changes nothing and returns false. Adding
        /// a new user also returns false.
        /// </summary>
        public bool OnChatMessageReceived(ChatMessage message)
        {
            bool updated = false;
            // Check to see if this user is already in the display list or not
            var user = Users.FirstOrDefault(x => x.User.Credential == message.Sender.Credential);
            if (user == null)
            {
                // New user should be added to display list
                user = new UpdatedUser()
                {
                    User = message.Sender,
                    LastMessageDate = message.DateSent
                };
                Users.Add(user);
            }
            else if (message.DateSent > user.LastMessageDate)
            {
                // A recent username change occured
                if(user.User.Nickname != message.Sender.Nickname)
                {
                    user.User = message.Sender;
                    user.LastMessageDate = message.DateSent;
                    updated = true;
                }
            }
            return updated;

        }

        /// <summary>
        /// Never returns null. A known credential with a non-null nickname wins, otherwise the name
        /// carried by the message, otherwise an empty string.
        /// </summary>
        public string GetUserName(Credential cred, string usernameFromMessage)
        {
            string name = Users.FirstOrDefault(x => x.User.Credential == cred)?.User?.Nickname;
            if(name == null)
            {
                name = usernameFromMessage ?? "";
            }
            return name;
        }
    }
    /// <summary>
    /// Pairs a ChatUser with the send time of the message last used to update it, and forwards the
    /// user's property changes unchanged.
    /// </summary>
    public class UpdatedUser : INotifyPropertyChanged
    {
        private ChatUser user;
        private System.DateTimeOffset lastMessageDate;

        private void OnUserPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(sender, e);
        }

        public ChatUser User
        {
            get
            {
                return user;
            }
            set
            {
                if (user != value)
                {
                    // Swapping the user moves the forwarding subscription from the old ChatUser to
                    // the new one, so only the current user's changes are forwarded.
                    if (user != null)
                    {
                        user.PropertyChanged -= OnUserPropertyChanged;
                    }

                    user = value;

                    OnPropertyChanged(nameof(User));

                    if (user != null)
                    {
                        user.PropertyChanged += OnUserPropertyChanged;
                    }
                }
            }
        }
        public System.DateTimeOffset LastMessageDate
        {
            get
            {
                return lastMessageDate;
            }
            set
            {
                // Only a real change raises a notification.
                if (lastMessageDate != value)
                {
                    lastMessageDate = value;

                    OnPropertyChanged(nameof(LastMessageDate));
                }
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        public event PropertyChangedEventHandler PropertyChanged;
    }
}
