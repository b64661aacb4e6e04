using System;
using System.Collections.Generic;
using System.Linq;
using Game;

namespace UserInterface.Bridges.Inbox
{
    using Managers;
    using VO;
    using Utilities;
    using PlayerProfile;

    /// <summary>
    /// Groups non-deleted, non-expired inbox messages into categories for display and forwards
    /// claim, read and delete calls to the profile.
    /// </summary>
    class InboxBridge : Bridge
    {
        PlayerProfileComponent _inboxComponent;

        public List<List<MessageVO>> messages { get; private set; }
        public List<MessageVO> allMessages { get; private set; }

        public InboxBridge(RootManager root) : base(root)
        {
            _inboxComponent = Stage.World.GetGlobalComponent<PlayerProfileComponent>();
        }

        public void Init()
        {
            var inventoryBridge = Root.GetBridge<InventoryBridge>();
            // Sorted by category, then latest expiration first, so each category list keeps that
            // order.
            var rawMessages = _inboxComponent.InboxMessages.OrderBy(x => x.MessageCategory).ThenByDescending(x => x.ExpirationDate).ToList();

            messages = new List<List<MessageVO>>();
            allMessages = new List<MessageVO>();

            // Only one category list is created; GetMessageCategory folds every category of 1 or
            // more into index 0 to match.
            for (int i = 0; i < 1; i++)
            {
                messages.Add(new List<MessageVO>());
            }

            foreach (var item in rawMessages)
            {
                if (!GetMessageIsDeleted(item))
                {
                    var msgVo = new MessageVO(item, inventoryBridge);

                    messages[GetMessageCategory(item.MessageCategory)].Add(msgVo);
                    allMessages.Add(msgVo);
                }
            }
        }

        public int GetMessageCategory(InboxMessage.Category messageCategory)
        {
            return (int)messageCategory >= 1 ? 0 : (int)messageCategory;
        }

        public string GetCategoryLabel(int index)
        {
            return TextUtilities.ToUpper(((InboxMessage.Category)index).ToString());
        }

		bool GetMessageIsDeleted(InboxMessage rawMessage)
        {
            return rawMessage.Status == InboxMessage.ClaimResult.InboxMessageDeleted || _inboxComponent.IsExpired(rawMessage);
        }

        /// <summary>
        /// Before Init the counts come straight from the raw inbox, so results can differ from the
        /// built lists, which also drop expired messages.
        /// </summary>
        public int GetCategoryCount()
        {
            if(messages != null) return (messages as List<List<MessageVO>>).Count;
            return _inboxComponent.InboxMessages.GroupBy(x => x.MessageCategory).Count();
        }

        public int GetAllMessageCount()
        {
            return allMessages.Count;
        }

        public int GetMessageCount(int categoryIndex)
        {
            if(messages != null) return messages[categoryIndex].Count;
            return _inboxComponent.InboxMessages.Count(x => GetMessageCategory(x.MessageCategory) == categoryIndex && !GetMessageIsDeleted(x));
        }

        public int GetUnreadMessageCount(int categoryIndex)
        {
            if(messages != null) return messages[categoryIndex].Count(x => !x.IsRead);
            return _inboxComponent.InboxMessages.Count(x => GetMessageCategory(x.MessageCategory) == categoryIndex && x.Status != InboxMessage.ClaimResult.InboxMessageRead && x.Status != InboxMessage.ClaimResult.InboxMessageDeleted);
        }

        public int GetUnreadMessageCount()
        {
            if(messages != null)
            {
                var count = 0;
                foreach(var item in messages)
                {
                    count += item.Count(x => !x.IsRead);
                }
                return count;
            }
            
            return _inboxComponent.InboxMessages.Count(x => x.Status != InboxMessage.ClaimResult.InboxMessageRead && x.Status != InboxMessage.ClaimResult.InboxMessageDeleted && !x.IsRead);
        }

		public bool HasUnclaimedRewards(int categoryIndex = -1)
        {
            if(messages != null)
            {
                if(categoryIndex == -1)
                {
                    var count = 0;
                    foreach(var item in messages)
                    {
                        count += item.Count(x => !x.IsClaimed);
                    }
                    return count > 0;
                }

				return messages[categoryIndex].Count(x => !x.IsClaimed) > 0;
            }

			if (categoryIndex == -1)
            {
                return _inboxComponent.InboxMessages.Count(x => x.Status != InboxMessage.ClaimResult.InboxMessageRead && x.Rewards.Count > 0) > 0;
            }

			return _inboxComponent.InboxMessages.Count(x => GetMessageCategory(x.MessageCategory) == categoryIndex && x.Status != InboxMessage.ClaimResult.InboxMessageRead && x.Rewards.Count > 0) > 0;
        }

        public MessageVO GetItem(int categoryIndex, int itemIndex)
        {
            return messages[categoryIndex][itemIndex];
        }

        public MessageVO GetItem(int itemIndex)
        {
            return allMessages[itemIndex];
        }

        public int GetItemIndex(InboxMessage.Category category, string msgId)
        {
            // Indexes by the raw category value, not GetMessageCategory, so any category other
            // than 0 is out of range with the single list built in Init.
            return messages[(int)category].FindIndex((msg) => msg.Id == msgId);
        }
		#region Interact With Backend

		public void Claim(string messageId, Action<ClaimInboxMessageResponse> onClaimInboxMessageHandler)
        {
            Profile.ClaimInboxMessage(messageId, onClaimInboxMessageHandler);
        }

        public void Read(string messageId)
        {
			Profile.ReadInboxMessage(messageId);
        }

        public void ClaimAll(Action<ClaimAllInboxMessagesResponse> onClaimAllInboxMessagesHandler)
        {
			Profile.ClaimAllInboxMessages(onClaimAllInboxMessagesHandler);
		}

        #endregion

		/// <summary>
		/// An empty stored list counts as new messages; SetAllMessageRead stores one entry to clear
		/// that state.
		/// </summary>
		public bool HasAnyNewMessage()
		{
			var readMessages = Managers.LocalStorageManager.GetData<List<bool>>(LocalStorageManager.KEY_INBOX_MESSAGE_READ);
			return readMessages.Count == 0;
		}

		public void SetAllMessageRead()
		{
			UserInterface.Managers.LocalStorageManager.SetData(Managers.LocalStorageManager.KEY_INBOX_MESSAGE_READ, new List<bool> { true });
			Managers.LocalStorageManager.Save();
		}

		public void RemoveAllReadMessages(Action<ClaimAllInboxMessagesResponse> callback)
        {
			_inboxComponent.FlagDeletedInboxMessage(callback);
		}
    }
}
