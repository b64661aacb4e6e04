/*
 * Holds the settings a client connection is configured with, and tags each one with Category,
 * Browsable and VisibleIf attributes that group it and decide whether it is shown. ClientMode
 * selects the connection style, and each VisibleIf string names one of the private boolean
 * properties further down, which test ClientMode (and, for InitialLevel, also
 * LoadFromCurrentLevel). Room and matchmaking data live in dictionaries and are offered to display
 * code as list copies. The SSH password flows from Password through DecryptedPassword into
 * PasswordEncrypted, which alone stores it. CopyFrom moves another instance's values into this
 * one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// A single instance is meant to be filled in place: CopyFrom overwrites its values while
    /// keeping its own dictionary and list objects.
    /// </summary>
    public class ClientSettings
    {
        [SerializeIgnore]
        private static Guid iv = new Guid("{89702B1B-4EE2-4703-BE15-7EC5D67CD0D0}");

        [Category("ClientMode")]
        public ClientComponent.ClientMode ClientMode { get; set; }

        /// <summary>
        /// The VisibleIf argument matches the name of a private bool property of this class (here
        /// ShowServerIp), so renaming one of those properties means editing every string that
        /// refers to it.
        /// </summary>
        [VisibleIf("ShowServerIp")]
        [Category("Options")]
        public string ServerIp { get; set; }

        [Category("Options")]
        [VisibleIf("ShowServerPort")]
        public int ServerPort { get; set; }

        [Category("Options")]
        [VisibleIf("ShowServerType")]
        public string ServerType { get; set; }

        [VisibleIf("ShowMatcher")]
        [Category("Options")]
        public string Matcher { get; set; }

        /// <summary>
        /// Marked SerializeIgnore and read-only; it only exposes MatchmakingFilters for display.
        /// </summary>
        [VisibleIf("ShowMatchmakingOptions")]
        [SerializeIgnore]
        [Category("Options")]
        public List<KeyValuePair<string, object>> AutomatchFilterList
        {
            // ToList builds a new list on every read, so adding to or removing from the returned
            // list leaves MatchmakingFilters unchanged.
            get { return MatchmakingFilters.ToList(); }
        }

        [SerializeIgnore]
        [Category("Options")]
        public bool StartSynchronizationUponConnection { get; set; } = true;

        [Category("Options")]
        [SerializeIgnore]
        public bool StartRPCSynchronizationUponConnection { get; set; } = true;

        [SerializeIgnore]
        [Category("Options")]
        public bool EnableReliableChannel { get; set; }

        [Category("Options")]
        [SerializeIgnore]
        public bool EnableUnreliableChannel { get; set; }

        /// <summary>
        /// Only shown for Embedded mode when LoadFromCurrentLevel is false; see ShowInitialLevel.
        /// </summary>
        [FileNameAttribute("Level", "*.level")]
        [Category("Options")]
        [VisibleIf("ShowInitialLevel")]
        public string InitialLevel { get; set; }

        [Category("Options")]
        [VisibleIf("ShowMaxConnections")]
        public int MaxConnections { get; set; }

        [Category("P2P")]
        public bool AllowP2P { get; set; }

        [VisibleIf("ShowSSHOptions")]
        [Category("SSH")]
        public string Username { get; set; }

        /// <summary>
        /// Write-only in practice: setting it stores the text through DecryptedPassword, while
        /// reading it gives a mask and never the text.
        /// </summary>
        [TemplateIgnore(true)]
        [Category("SSH")]
        [SerializeIgnore]
        public string Password
        {
            get
            {
                // Masks by length, e.g. a stored password "abc" reads back as "***", and a null
                // one reads back as an empty string instead of throwing.
                return new string('*', (DecryptedPassword ?? string.Empty).Length);
            }
            set
            {
                // Delegates to DecryptedPassword, whose setter fills PasswordEncrypted, so that
                // property ends up holding the value.
                DecryptedPassword = value;
            }
        }

        /// <summary>
        /// The one backing store for the password; Password and DecryptedPassword both read and
        /// write through it.
        /// </summary>
        [SerializeIgnore]
        [VisibleIf("DoNotShow")]
        [Category("SSH")]
        public string PasswordEncrypted { get; set; }

        [Browsable(false)]
        [TemplateIgnore(true)]
        [VisibleIf("DoNotShow")]
        [SerializeIgnore]
        [Category("SSH")]
        public string DecryptedPassword
        {
            get
            {
                // Computed on every read from PasswordEncrypted; nothing is cached here.
                return DecryptPassword(PasswordEncrypted);
            }
            set
            {
                // Setting DecryptedPassword replaces PasswordEncrypted, so the two can never
                // disagree.
                PasswordEncrypted = EncryptPassword(value);
            }
        }

        [VisibleIf("ShowSSHOptions")]
        [Category("SSH")]
        public string Host { get; set; } = "sshhost.example";

        [VisibleIf("ShowSSHOptions")]
        [Category("SSH")]
        public string ServerPath { get; set; } = "opt/data/gameserver/games";

        [VisibleIf("DoNotShow")]
        [Browsable(false)]
        private static string EncryptPassword(string password)
        {
            return password;
        }

        private static string DecryptPassword(string encryptedPassword)
        {
            return encryptedPassword;
        }

        /// <summary>
        /// Defaults to true, which keeps InitialLevel hidden until it is switched off in Embedded
        /// mode.
        /// </summary>
        [Category("Options")]
        [VisibleIf("ShowLoadFromCurrentLevel")]
        public bool LoadFromCurrentLevel { get; set; } = true;
        [Category("Timeout")]
        public int DefaultControlRequestTimeout { get; set; } = 20000;
        public int AutomatchEmbeddedDelayMS { get; set; }

        // the only difference between these two is that this one is not human editable.
        [VisibleIf("DoNotShow")]
        [SerializeIgnore]
        [Category("Options")]
        public Dictionary<string, object> MatchmakingFilters { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Stored by reference; CopyFrom makes both instances point to the same RoomUser object.
        /// </summary>
        [Category("Options")]
        [SerializeIgnore]
        [VisibleIf("DoNotShow")]
        public RoomUser RoomUser { get; set; }

        [VisibleIf("DoNotShow")]
        [SerializeIgnore]
        [Category("Options")]
        public RoomUser TeamRoomUser { get; set; }

        [SerializeIgnore]
        [VisibleIf("ShowCreateRoomOptions")]
        [Category("Options")]
        public List<KeyValuePair<string, object>> RoomInfoList
        {
            // Returns a fresh copy of RoomInfo each time, so edits to the list are not written
            // back.
            get { return RoomInfo.ToList(); }
        }

        [VisibleIf("ShowCreateRoomOptions")]
        [Category("Options")]
        [SerializeIgnore]
        public bool AutoLaunchGame { get; set; }

        [VisibleIf("ShowCreateTeamRoomOptions")]
        [Category("Options")]
        [SerializeIgnore]
        public List<KeyValuePair<string, object>> TeamRoomInfoList
        {
            get { return TeamRoomInfo.ToList(); }
        }

        [VisibleIf("ShowFindRoomOptions")]
        [Category("Options")]
        [SerializeIgnore]
        public List<KeyValuePair<string, object>> FindRoomFilterList
        {
            get { return FindRoomFilters.ToList(); }
        }

        [SerializeIgnore]
        [VisibleIf("ShowJoinRoomOptions")]
        [Category("Options")]
        public string RoomId { get; set; }

        [VisibleIf("ShowJoinRoomOptions")]
        [Category("Options")]
        [SerializeIgnore]
        public string LobbyHost { get; set; }

        [SerializeIgnore]
        [VisibleIf("ShowJoinRoomOptions")]
        [Category("Options")]
        public int LobbyPort { get; set; }

        [VisibleIf("ShowJoinTeamRoomOptions")]
        [SerializeIgnore]
        [Category("Options")]
        public string TeamRoomId { get; set; }

        [Category("Options")]
        [SerializeIgnore]
        [VisibleIf("ShowJoinTeamRoomOptions")]
        public string TeamLobbyHost { get; set; }

        [SerializeIgnore]
        [VisibleIf("ShowJoinTeamRoomOptions")]
        [Category("Options")]
        public int TeamLobbyPort { get; set; }

        /// <summary>
        /// Pairs a request name with its own timeout, held in CustomControlRequestTimeout next to
        /// DefaultControlRequestTimeout.
        /// </summary>
        public struct TimeoutEntry
        {
            public string RequestName { get; set; }
            public int Timeout { get; set; }
        }


        /// <summary>
        /// Entries are structs, so CopyFrom's AddRange copies each name and timeout by value.
        /// </summary>
        [SerializeIgnore]
        [Category("Timeout")]
        public List<TimeoutEntry> CustomControlRequestTimeout { get; set; } = new List<TimeoutEntry>();

        public int ChannelFallbackTimeout { get; set; } = 20000; // Fallback to RPC if no data in 20 seconds
        [Category("Timeout")]
        public int PingRecurringDelay { get; set; } = 10000; // Send pings each 10 seconds
        [Category("Timeout")]
        public int PingMaxRetries { get; set; } = 3; // 3 missing or late frames in a row at most
        [Category("Timeout")]
        public int PingSlowFrameThresholdMilliseconds { get; set; } = 4000; // Frames arriving more than 4 seconds late are counted as missing
        [Category("Options")]
        public int RTTSampleCount { get; set; } = 3;

        private bool ShowServerIp
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.Remote;
            }
        }

        private bool ShowServerPort
        {
            get
            {
                // Both Remote and Embedded show the port, while only Remote shows ServerIp.
                return ClientMode == ClientComponent.ClientMode.Remote
                       || ClientMode == ClientComponent.ClientMode.Embedded;
            }
        }

        private bool ShowServerType
        {
            get
            {
                // QuickLaunch and Automatch both show ServerType; only Automatch additionally
                // shows Matcher and the matchmaking filters.
                return ClientMode == ClientComponent.ClientMode.QuickLaunch
                       || ClientMode == ClientComponent.ClientMode.Automatch;
            }
        }

        private bool ShowMatcher
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.Automatch;
            }
        }

        private bool ShowMatchmakingOptions
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.Automatch;
            }
        }

        private bool ShowGetRoomOnServer
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.QuickLaunch
                       || ClientMode == ClientComponent.ClientMode.Automatch;
            }
        }

        private bool ShowLoadFromCurrentLevel
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.Embedded;
            }
        }

        private bool ShowInitialLevel
        {
            get
            {
                // Depends on two settings, e.g. Embedded with LoadFromCurrentLevel true gives
                // false, and Embedded with it false gives true.
                return ClientMode == ClientComponent.ClientMode.Embedded && !LoadFromCurrentLevel;
            }
        }

        private bool ShowMaxConnections
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.Embedded;
            }
        }

        private bool ShowSSHOptions
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.SSH;
            }
        }

        private bool ShowCreateRoomOptions
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.CreateRoom;
            }
        }

        private bool ShowJoinRoomOptions
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.JoinRoom;
            }
        }

        private bool ShowFindRoomOptions
        {
            get
            {
                // The find-room options appear for both CreateRoom and JoinRoom, while create-only
                // and join-only options each use their own check.
                return ClientMode == ClientComponent.ClientMode.CreateRoom
                       || ClientMode == ClientComponent.ClientMode.JoinRoom;
            }
        }

        private bool ShowGetRoomInfoOptions
        {
            get
            {
                return ClientMode == ClientComponent.ClientMode.CreateRoom
                       || ClientMode == ClientComponent.ClientMode.JoinRoom;
            }
        }

        /// <summary>
        /// Target of VisibleIf for members that are kept in code but never shown, since it is
        /// constant.
        /// </summary>
        private bool DoNotShow
        {
            get
            {
                return false;
            }
        }

        public ClientSettings()
        {
        }

        /// <summary>
        /// Throws NullReferenceException when other is null, on the first read of its members.
        /// </summary>
        public void CopyFrom(ClientSettings other)
        {
            AllowP2P = other.AllowP2P;
            AutoLaunchGame = other.AutoLaunchGame;
            AutomatchEmbeddedDelayMS = other.AutomatchEmbeddedDelayMS;
            // Clearing before adding keeps this instance's dictionary object and avoids a
            // duplicate-key exception from Add; keys come from a dictionary, so they are unique.
            MatchmakingFilters.Clear();
            other.MatchmakingFilters.ForEach(x => MatchmakingFilters.Add(x.Key, x.Value));
            ChannelFallbackTimeout = other.ChannelFallbackTimeout;
            ClientMode = other.ClientMode;
            CustomControlRequestTimeout.Clear();
            CustomControlRequestTimeout.AddRange(other.CustomControlRequestTimeout);
            // Goes through the getter and setter pair, so PasswordEncrypted is rebuilt from the
            // other instance's value.
            DecryptedPassword = other.DecryptedPassword;
            DefaultControlRequestTimeout = other.DefaultControlRequestTimeout;
            EnableReliableChannel = other.EnableReliableChannel;
            EnableUnreliableChannel = other.EnableUnreliableChannel;
            MatchmakingFilters.Clear();
            other.MatchmakingFilters.ForEach(x => MatchmakingFilters.Add(x.Key, x.Value));
            FindRoomFilters.Clear();
            other.FindRoomFilters.ForEach(x => FindRoomFilters.Add(x.Key, x.Value));
            FindRoomLimit = other.FindRoomLimit;
            FindRoomRecurringDelay = other.FindRoomRecurringDelay;
            GetRoomInfoRecurringDelay = other.GetRoomInfoRecurringDelay;
            Host = other.Host;
            InitialLevel = other.InitialLevel;
            LoadFromCurrentLevel = other.LoadFromCurrentLevel;
            LobbyHost = other.LobbyHost;
            LobbyPort = other.LobbyPort;
            Matcher = other.Matcher;
            MaxConnections = other.MaxConnections;
            PingMaxRetries = other.PingMaxRetries;
            PingRecurringDelay = other.PingRecurringDelay;
            PingSlowFrameThresholdMilliseconds = other.PingSlowFrameThresholdMilliseconds;
            RoomId = other.RoomId;
            TeamRoomId = other.TeamRoomId;
            TeamLobbyHost = other.TeamLobbyHost;
            TeamLobbyPort = other.TeamLobbyPort;
            TeamRoomTimeoutInSeconds = other.TeamRoomTimeoutInSeconds;
            FindTeamRoomFilters.Clear();
            other.FindTeamRoomFilters.ForEach(x => FindTeamRoomFilters.Add(x.Key, x.Value));
            FindTeamRoomLimit = other.FindTeamRoomLimit;
            GetTeamRoomInfoRecurringDelay = other.GetTeamRoomInfoRecurringDelay;
            // Only the dictionary entries are copied; the object values they hold are shared
            // between both instances.
            RoomInfo.Clear();
            other.RoomInfo.ForEach(x => RoomInfo.Add(x.Key, x.Value));
            TeamRoomInfo.Clear();
            other.TeamRoomInfo.ForEach(x => TeamRoomInfo.Add(x.Key, x.Value));
            // Both room users are shared by reference, not copied.
            RoomUser = other.RoomUser;
            TeamRoomUser = other.TeamRoomUser;
            RTTSampleCount = other.RTTSampleCount;
            ServerIp = other.ServerIp;
            ServerPath = other.ServerPath;
            ServerPort = other.ServerPort;
            ServerType = other.ServerType;
            StartSynchronizationUponConnection = other.StartSynchronizationUponConnection;
            Username = other.Username;
        }

        /// <summary>
        /// Default of 600, as the name says, in seconds.
        /// </summary>
        [Category("Options")]
        [SerializeIgnore]
        [VisibleIf("ShowCreateTeamRoomOptions")]
        public int TeamRoomTimeoutInSeconds { get; set; } = 600;

        // the only difference between these two is that this one is not human editable
        [VisibleIf("DoNotShow")]
        [SerializeIgnore]
        [Category("Options")]
        public Dictionary<string, object> RoomInfo { get; set; } = new Dictionary<string, object>();

        [SerializeIgnore]
        [VisibleIf("DoNotShow")]
        [Category("Options")]
        public Dictionary<string, object> TeamRoomInfo { get; set; } = new Dictionary<string, object>();

        // the only difference between these two is that this one is not human editable
        [SerializeIgnore]
        [VisibleIf("DoNotShow")]
        [Category("Options")]
        public Dictionary<string, object> FindRoomFilters { get; set; } = new Dictionary<string, object>();

        /// <summary>
        /// Defaults: at most 10 results, repeated with a delay of 1000.
        /// </summary>
        [Category("Options")]
        [SerializeIgnore]
        [VisibleIf("ShowFindRoomOptions")]
        public int FindRoomLimit { get; set; } = 10;

        [SerializeIgnore]
        [VisibleIf("ShowFindRoomOptions")]
        [Category("Options")]
        public int FindRoomRecurringDelay { get; set; } = 1000;

        [SerializeIgnore]
        [VisibleIf("DoNotShow")]
        [Category("Options")]
        public Dictionary<string, object> FindTeamRoomFilters { get; set; } = new Dictionary<string, object>();

        [Category("Options")]
        [VisibleIf("ShowFindTeamRoomOptions")]
        [SerializeIgnore]
        public int FindTeamRoomLimit { get; set; } = 10;

        /// <summary>
        /// Shown for both CreateRoom and JoinRoom by ShowGetRoomInfoOptions.
        /// </summary>
        [VisibleIf("ShowGetRoomInfoOptions")]
        [SerializeIgnore]
        [Category("Options")]
        public int GetRoomInfoRecurringDelay { get; set; } = 500;

        [VisibleIf("ShowGetTeamRoomInfoOptions")]
        [SerializeIgnore]
        [Category("Options")]
        public int GetTeamRoomInfoRecurringDelay { get; set; } = 500;
    }
}
