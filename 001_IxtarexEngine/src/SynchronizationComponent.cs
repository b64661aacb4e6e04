/*
 * Replicates world state from the server to clients, and carries the lockstep command frames and
 * RPCs that go with it. The server gives each game object it registers a network id, and keeps
 * that object's creation settings and the set of inactive objects as synchronized members of this
 * component. In each Synchronize pass it writes, per open connection, the reliable members whose
 * dirty flag is set (full or delta-coded) plus every unreliable member of active components.
 * Clients decode those streams in SynchronizeFromStream and react to changes in the
 * creation-settings dictionary by adding, reparenting or destroying objects. In the update hooks,
 * OnConstantUpdate replays buffered packets after a load and synchronizes, OnPostUpdate flushes
 * queued RPCs, and OnUpdate performs deferred deletions and resets the per-frame guard.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[ComponentAttribute("Network/Synchronization", true)]
	[KeepInHeadlessModeAttribute(true)]
	public partial class SynchronizationComponent : Component, IFastAccess
	{		
		/// <summary>
		/// Command frame with id 0, built at startup or when a replay is loaded. Its first command,
		/// ExecuteRPCsOnLoad, carries a List&lt;RPC&gt; that later calls append to.
		/// </summary>
		public class InitializationFrame : CommanderComponent.Frame
		{
			public InitializationFrame(CommanderComponent.Frame frame) : base(0)
			{
				// Commands are copied only from a frame whose id is 0; any other source frame
				// gives an initialization frame with no commands.
				if (frame.FrameId == 0)
				{
					Commands = frame.Commands;
				}
			}

			public InitializationFrame(World world) : base(0)
			{
				// The empty list is the last argument of the first command; AddCommandOnLoad
				// relies on that position.
				AddCommand("ExecuteRPCsOnLoad", world.Synchronization, new List<RPC>());
				AddCommand("SetRandomSeed", world.Commander, Environment.TickCount);
				AddCommand("SetTimeStamp", world.Commander, DateTime.UtcNow);
				AddCommand("SetState", world.Commander, 1);
			}

			/// <summary>
			/// Inserts the command at index 1, right after ExecuteRPCsOnLoad and before the seed,
			/// timestamp and state commands. When the frame has no commands, the command is not
			/// added. The queue is rebuilt because Queue&lt;T&gt; has no insert.
			/// </summary>
			public void AddCommandOnStart(string name, Component component, params object[] args)
			{
				var l = Commands.ToList();
				if (l.Count > 0)
				{
					l.Insert(1, new RPC(name, component, args));
				}
				Commands = new Queue<RPC>(l);
			}

			/// <summary>
			/// Appends to the List&lt;RPC&gt; that is the last argument of the first command, so
			/// the RPC runs through RPCToExecuteOnLoad after loading. This requires a first command
			/// shaped like the one the World constructor adds; otherwise First or the cast fails.
			/// </summary>
			public void AddCommandOnLoad(string name, Component component, params object[] args)
			{
				(Commands.First().Args.Last() as List<RPC>).Add(new RPC(name, component, args));
			}
		}

		/// <summary>
		/// Each instance gets a new GUID, so two LevelInfo values built for the same path still
		/// differ by Id.
		/// </summary>
		[DebuggerDisplay("{LevelPath}#{Id}")]
		public struct LevelInfo
		{
			public string LevelPath;
			public string Id;

			public LevelInfo(string levelPath)
			{
				LevelPath = levelPath;
				Id = Guid.NewGuid().ToString();
			}
		}

		/// <summary>
		/// An RPC waiting for ProcessQueuedRPC. When Source has a channel, the RPC is sent only on
		/// that channel; otherwise it is broadcast.
		/// </summary>
		private struct QueuedRPC
		{
			#region Public Methods

			public QueuedRPC(RPC rpc, RemoteSource source = null)
			{
				RPC = rpc;
				Source = source;
			}

			#endregion //Public Methods

			#region Public Attributes

			public RPC RPC { get; private set; }
			public RemoteSource Source { get; private set; }

			#endregion //Public Attributes
		}

		internal class SynchronizationFieldBitstreamDeltaCache
		{
			private SynchronizationFieldBitstreamDeltaCache(BitStream bitstream)
			{
				Bitstream = bitstream;
			}

			private BitStream Bitstream { get; set; }
		}		

		/// <summary>
		/// Signature of OnError, raised by SetError with the same arguments.
		/// </summary>
		public delegate void ErrorFunction(object sender, int module, int errorCode, string title, string message, string debugInfo, bool disconnect);

		public event ErrorFunction OnError;
		public event Action<Exception> SynchronizationException;
		public event Action SynchronizationReady;
		public event Action SynchronizationStarted;

		public enum SynchronizationMode
		{
			Continuous,
			Transactional,
		}

		public enum SynchronizationState
		{
			OK = 0,
			Error = -1,
		}

		public enum CommandFlowType
		{
			ServerControlled,
			ClientControlled,
			Free,
		}

		public enum ErrorModules
		{
			NoError = -1,
			Synchronization = 0,
			GamePortal = 1,
			Network = 2,
			GameSpecific = 1000,
		}

		public enum Errors
		{
			FrameFailed,
			InvalidFrameId,
			UserIsBanned,
			PacketRejectedByServer,
			ChecksumError,
		}

		/// <summary>
		/// In Transactional mode, Synchronize does nothing until RequestSynchronization has been
		/// called; Continuous mode does not need the request.
		/// </summary>
		public SynchronizationMode Mode { get; set; }

		public bool IgnoreSynchronizationTest
		{
			get;
			set;
		}

		/// <summary>
		/// Sets a flag that Synchronize clears once it runs. The dirty-flag setters call this
		/// whenever a member becomes dirty.
		/// </summary>
		public void RequestSynchronization()
		{
			this.SynchronizationRequested = true;
		}

		private bool SynchronizationRequested
		{
			get;
			set;
		}

		public event EventHandler OnInitialLoadingReplay;

		public bool EnableNetworkProfiling
		{
			get
			{
				return enableNetworkProfiling;
			}
			set
			{
				this.NotifySet(ref enableNetworkProfiling, value);
			}
		}

		public bool DirtyFlagCacheValidation
		{
			get;
			set;
		}

		#region SynchronizationComponent

		/// <summary>
		/// When true, a second Synchronize in the same frame outside the constant update returns
		/// true without sending; OnUpdate clears the per-frame flag.
		/// </summary>
		public bool PreventMultipleSynchronizationPerFrame
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Set by Synchronize after sending and cleared at the end of OnUpdate.
		/// </summary>
		private bool wasSynchronizeInFrame = false;

		public enum PacketType
		{
			Reliable,
			Unreliable,
		}

		public enum Protocol
		{
			UDP,
			TCP,
			AUTO
		}
		#region Private Attributes

		private ClientComponent Client;
		private ServerComponent Server;
		private GameObject[] previousGameObjects;
		protected ComponentGroup synchronizedComponentsGroup;

		private bool enableNetworkProfiling = false;
		[TemplateIgnore]
		internal Dictionary<int, object> CachedServerData = new Dictionary<int, object>();

		#region RPC and Requests

		private uint nextRequestId = 0;
		// Incoming remote requests
		private Dictionary<uint, RemoteRequestContext> Requests = new Dictionary<uint, RemoteRequestContext>();
		private Queue<RPC> RPCToExecuteOnLoad = new Queue<RPC>();

		#endregion // Private Methods (RPC and Requests)

		#region Synchronization
		// All objects
		private Dictionary<int, GameObject> byId = new Dictionary<int, GameObject>();
		private Dictionary<int, GameObject> byIdToSync = new Dictionary<int, GameObject>();
		private Dictionary<GameObject, int> byGameObject = new Dictionary<GameObject, int>();
		private Dictionary<int, GameObjectSyncInfo> gameObjectSyncInfos = new Dictionary<int, GameObjectSyncInfo>();

		SynchronizationFriendlyHashSet<GameObject> _inactiveObjects;
		/// <summary>
		/// On a client, the new set's current items are replayed as Add notifications, which
		/// disables those objects, and later changes keep toggling Enabled. The old set is cleared
		/// and unhooked. On the server, changes only mark cInactiveObjects dirty so the set is sent
		/// to clients.
		/// </summary>
		SynchronizationFriendlyHashSet<GameObject> inactiveObjects
		{
			get 
			{
				return _inactiveObjects; 
			}
			set 
			{
				var oldValue = _inactiveObjects;
				if (this.NotifySet(ref _inactiveObjects, value))
				{
					if (IsClient)
					{
						if (oldValue != null)
						{
							oldValue.Clear();
							oldValue.CollectionChanged -= InactiveObjects_CollectionChanged;
						}
						if (_inactiveObjects != null)
						{
							_inactiveObjects.ForEach(inactiveObject =>
							{
								InactiveObjects_CollectionChanged(_inactiveObjects, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, inactiveObject));
							});
							_inactiveObjects.CollectionChanged += InactiveObjects_CollectionChanged;
						}
					}
					else 
					{
						if (oldValue != null)
						{
							oldValue.CollectionChanged -= InactiveObjects_CollectionChangedServer;
						}
						if (_inactiveObjects != null)
						{
							_inactiveObjects.CollectionChanged += InactiveObjects_CollectionChangedServer;
						}
						SetComponentPropertyDirty(this, "cInactiveObjects");
					}
				}
			}
		}

		/// <summary>
		/// Network ids whose sync info lost its last component. Deletion is deferred to
		/// RemoveObjectsToDelete, and ChangeSyncInfo takes an id back out if a component is added
		/// again before then.
		/// </summary>
		private List<int> toDelete = new List<int>();

		/// <summary>
		/// Removes ids in the order they were queued, until the list is empty.
		/// </summary>
		private void RemoveObjectsToDelete()
		{
			while (toDelete.Count != 0)
			{
				RemoveGameObject(toDelete[0]);
				toDelete.RemoveAt(0);
			}
		}

		public bool AllowCreatingSynconizableObjectOnClient { get; set; }

		/// <summary>
		/// Maps network id to the data a client needs to create the object. Filled by
		/// RegisterCreationSettings on the server and sent through bObjectsCreationSettings.
		/// </summary>
		SynchronizationFriendlyDictionary<int, GameObjectCreationSettings> objectsCreationSettings;

		/// <summary>
		/// Scratch stream shared by all members. It is cleared before each member, and CacheValue
		/// writes only into an empty stream, so a value is serialized once and the same bytes are
		/// reused for every connection.
		/// </summary>
		BitStream cachedSerializedValue;
		List<GameObject> onMapPersistents = new List<GameObject>();
		
		/// <summary>
		/// True while creation-settings notifications are applied, so CanCreateSynchronizableObject
		/// lets the resulting objects register on a client.
		/// </summary>
		bool ProcessingCreationSettings;

        #region Additional sync attributes

		protected LevelInfo levelPath;
		/// <summary>
		/// Reliable member with manual dirty marking. Setting it goes through LevelPath, so a value
		/// received from the server reaches OnPropertyChanged and reloads the level.
		/// </summary>
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
        protected virtual LevelInfo aLevelPath
        {
            get { return LevelPath; }
            set { LevelPath = value; }
		}

		/// <summary>
		/// Synchronized alias whose setter is the ObjectsCreationSettings setter, so an incoming
		/// dictionary is diffed against the current one.
		/// </summary>
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		SynchronizationFriendlyDictionary<int, GameObjectCreationSettings> bObjectsCreationSettings { get => ObjectsCreationSettings; set => ObjectsCreationSettings = value; }

		/// <summary>
		/// Synchronized alias whose setter is the inactiveObjects setter, so an incoming set
		/// enables or disables objects on the client.
		/// </summary>
		[SyncReliable(false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		SynchronizationFriendlyHashSet<GameObject> cInactiveObjects { get => inactiveObjects; set => inactiveObjects = value; }
        #endregion

		[TemplateIgnore]
		public InitializationFrame InitFrame { get; private set; }

		[TemplateIgnore]
		public int NextId { get; private set; }

		[TemplateIgnore]
		public SynchronizationState State { get; private set; }

		[LocalizationString]
		public string SynchronizationErrorTitle { get; set; }

		[LocalizationString]
		public string SynchronizationErrorMsg { get; set; }

		[TemplateIgnore]
		public bool AllowTimeStampSynchronization { get; set; }

		/// <summary>
		/// Writes go through NotifySet. OnPropertyChanged reacts to the "LevelPath" name by
		/// reloading the level and marking aLevelPath dirty.
		/// </summary>
		protected LevelInfo LevelPath
		{
			get => levelPath;
			set => this.NotifySet(ref levelPath, value);
		}

		/// <summary>
		/// On a client given a new non-null dictionary, the old one is unhooked and the new one
		/// hooked. The two are then diffed into three notifications: keys only in the old one are
		/// removed, keys only in the new one are added, and shared keys whose values compare
		/// unequal are moved. For example, old {1,2} and new {2,3} with a changed value for 2
		/// destroy object 1, create 3 and reparent 2. On the server, each change only marks the
		/// synchronized member dirty.
		/// </summary>
		SynchronizationFriendlyDictionary<int, GameObjectCreationSettings> ObjectsCreationSettings
		{
			get => objectsCreationSettings;
			set
			{
				if (objectsCreationSettings != value)
				{
					if (IsClient)
					{
						if (value == null)
						{
							if (objectsCreationSettings != null)
							{
								objectsCreationSettings.CollectionChanged -= ObjectsCreationSettings_CollectionChanged;
								objectsCreationSettings.CollectionChanged -= ObjectsCreationSettings_CollectionChangedServer;
								objectsCreationSettings = value;
							}
						}
						else
						{
							var toChange = objectsCreationSettings;

							if (objectsCreationSettings != null)
							{
								objectsCreationSettings.CollectionChanged -= ObjectsCreationSettings_CollectionChanged;
								objectsCreationSettings.CollectionChanged -= ObjectsCreationSettings_CollectionChangedServer;
							}

							objectsCreationSettings = value;
							if (value != null)
							{
								objectsCreationSettings.CollectionChanged += ObjectsCreationSettings_CollectionChanged;

								var keyToRemove = toChange.Keys.Except(value.Keys);
								var toRemove = toChange.Where(x => keyToRemove.Contains(x.Key)).ToList();
								this.ObjectsCreationSettings_CollectionChanged(objectsCreationSettings, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
									System.Collections.Specialized.NotifyCollectionChangedAction.Remove, toRemove
								));
								var addedKeys = value.Keys.Except(toChange.Keys);
								var toAdd = value.Where(x => addedKeys.Contains(x.Key)).ToList();
								this.ObjectsCreationSettings_CollectionChanged(objectsCreationSettings, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
									System.Collections.Specialized.NotifyCollectionChangedAction.Add, toAdd
								));

								// The first list passed to the Replace constructor becomes
								// NewItems, so MoveObjects receives entries from the incoming
								// dictionary, the list held in the variable named old.
								var changedKey = value.Keys.Intersect(toChange.Keys).Where(key =>  value[key] != toChange[key]);

								var old = value.Where(x => changedKey.Contains(x.Key)).ToList();
								var newKeys = toChange.Where(x => changedKey.Contains(x.Key)).ToList();
								this.ObjectsCreationSettings_CollectionChanged(objectsCreationSettings, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(
									System.Collections.Specialized.NotifyCollectionChangedAction.Replace, old, newKeys
								));
							}
						}
					}
					else
					{
						if (objectsCreationSettings != null)
						{
							objectsCreationSettings.CollectionChanged -= ObjectsCreationSettings_CollectionChangedServer;
							objectsCreationSettings.CollectionChanged -= ObjectsCreationSettings_CollectionChanged;
						}

						objectsCreationSettings = value;
						if (objectsCreationSettings != null) 
						{
							objectsCreationSettings.CollectionChanged += ObjectsCreationSettings_CollectionChangedServer;
						}
					}
					SetComponentPropertyDirty(this, "bObjectsCreationSettings");
				}
			}
		}

		private void ObjectsCreationSettings_CollectionChangedServer(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			SetComponentPropertyDirty(this, "bObjectsCreationSettings");
		}

		/// <summary>
		/// Turns notifications into object changes: Add creates objects, Replace reparents them and
		/// Remove destroys them. The flag is held during the call so that objects created here may
		/// register on a client.
		/// </summary>
		private void ObjectsCreationSettings_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			ProcessingCreationSettings = true;
			switch (e.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					AddNewObjects(e.NewItems);
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
					MoveObjects(e.NewItems);
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					RemoveObjects(e.OldItems);
					break;
				case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					break;
			}
			ProcessingCreationSettings = false;
		}

		/// <summary>
		/// A level path change reloads the level and marks aLevelPath dirty, so the server sends
		/// the new path to clients.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);

			if (propertyName == "LevelPath")
			{
				OnLevelPathChanged();
				SetComponentPropertyDirty(this, "aLevelPath");
			}
			else if (propertyName == "EnableNetworkProfiling")
			{

			}
		}

		/// <summary>
		/// Cancels any SynchronizeFromStream in progress, which then returns false and has its
		/// message buffered again. Buffering stays on until the next OnConstantUpdate, after the
		/// load has started.
		/// </summary>
		protected virtual void OnLevelPathChanged()
		{
			synchronizeCancellationToken?.Cancel();

			ShouldBufferMessage = true;
			World.LoadLevelFromFile(levelPath.LevelPath);
			World.ConstantFramesInThisUpdate = 0;
		}

        #endregion //Synchronization

        /// <summary>
        /// Entries are KeyValuePair items from the notification; an id with no registered object
        /// leads to a null-safe RemoveGameObject.
        /// </summary>
        private void RemoveObjects(System.Collections.IList toRemove)
		{
			foreach (KeyValuePair<int, GameObjectCreationSettings> remove in toRemove)
			{
				RemoveGameObject(GetGameObjectByNetworkId(remove.Key));
			}
		}

		/// <summary>
		/// An object is reparented only when its parent reference can be resolved. The id must
		/// already be in byId, or the indexer throws.
		/// </summary>
		private void MoveObjects(System.Collections.IList toMove)
		{
			foreach (KeyValuePair<int, GameObjectCreationSettings> move in toMove)
			{
				if (move.Value.Parent.CanResolve)
				{
					byId[move.Key].Parent = move.Value.Parent.Resolve() as GameObject;
				}
			}
		}

		private bool paused = false;
		private int previousFrameId = -1;

		/// <summary>
		/// Copies of messages that arrived while ShouldBufferMessage was set, replayed in arrival
		/// order by ProcessQueuedPackets.
		/// </summary>
		private Queue<Connection.DataReceivedEventArgs> bufferedMessages = new Queue<Connection.DataReceivedEventArgs>();
		private bool isSynchronizationPaused = false;
		/// <summary>
		/// Set by a level path change, a scene load or OnStop, and cleared at the start of the next
		/// OnConstantUpdate.
		/// </summary>
		private bool ShouldBufferMessage = false;

		/// <summary>
		/// Created for each reliable stream read in SynchronizeFromStream and disposed when the
		/// read ends; OnLevelPathChanged cancels it.
		/// </summary>
		protected CancellationTokenSource synchronizeCancellationToken;

		/// <summary>
		/// Component, then property name, then connection, mapped to a dirty flag. Only members
		/// listed in SyncRequireDirtyCache have entries.
		/// </summary>
		private Dictionary<Component, Dictionary<string, Dictionary<Connection, bool>>> dirtyAttributeCache = new Dictionary<Component, Dictionary<string, Dictionary<Connection, bool>>>();
		/// <summary>
		/// Maps a member's value that raises PropertyChanged to the component and member holding
		/// it, so changes inside that value mark the member dirty.
		/// </summary>
		private Dictionary<INotifyPropertyChanged, KeyValuePair<Component, SyncMemberInfo>> componentForProperty = new Dictionary<INotifyPropertyChanged, KeyValuePair<Component, SyncMemberInfo>>();
		#endregion //Private Attributes
		#endregion //SynchronizationComponent

		#region Protected Methods

		#region Attributes
		/// <summary>
		/// A connection is synchronized only while it has an entry here. The entry holds the
		/// connection's flags and per-component delta caches.
		/// </summary>
		protected Dictionary<Connection, SynchronizationSettings> SyncSettings { get; set; } = new Dictionary<Connection, SynchronizationSettings>();
		#endregion // Protected Methods (Attributes)
		#endregion //Protected Methods

		[TemplateIgnore]
		public bool IsSynchronizationOwner => IsServer;


		/// <summary>
		/// Static per-type reflection cache shared by every instance; GetSyncInfo fills it on first
		/// use of a type.
		/// </summary>
		private static ConcurrentDictionary<Type, SyncInfo> componentsSyncInfo = new ConcurrentDictionary<Type, SyncInfo>();
		private Connection previousConnection;

		private SynchronizationComponent.CommandFlowType commandFlow = CommandFlowType.Free;

		/// <summary>
		/// Reports Free whenever the commander is disabled, whatever value was stored.
		/// </summary>
		[TemplateIgnore]
		public CommandFlowType CommandFlow
		{
			get
			{
				if (!World.Commander.Enabled)
				{
					return CommandFlowType.Free;
				}
				return commandFlow;
			}
			set
			{
				commandFlow = value;
			}
		}

		public bool IsServerSlave => IsClient && World.Client?.CurrentClientMode != ClientComponent.ClientMode.Offline;
		public bool Verbose { get; set; } = false;

		public int SecondsDeviationAllowedForFrameValidation { get; set; } = 30;

		[TemplateIgnore]
		public bool Paused
		{
			get
			{
				return paused;
			}
			set
			{
				this.NotifySet(ref paused, value);
			}
		}

		/// <summary>
		/// True when this side produces frames. For example, ServerControlled on a client gives
		/// false, and Free gives true on both sides.
		/// </summary>
		public bool ControlsCommandFlow
		{
			get
			{
				return CommandFlow == CommandFlowType.Free ||
					(CommandFlow == CommandFlowType.ServerControlled && IsServer) ||
					(CommandFlow == CommandFlowType.ClientControlled && IsClient);
			}
		}

		public bool IsServer => Server?.Enabled ?? false;
		public bool IsClient => Client?.Enabled ?? false;
		public bool IsConnected => IsServer && (Server?.IsConnected ?? false) || IsClient && (Client?.IsConnected ?? false);

		public bool IsSynchronizationPaused
		{
			get 
			{
				return isSynchronizationPaused; 
			}
			set 
			{
				this.NotifySet(ref isSynchronizationPaused, value);
			}
		}

		/// <summary>
		/// True inside any world phase that must stay deterministic, including frame execution,
		/// loading and RPC execution.
		/// </summary>
		public bool InDeterministicWorld
		{
			get
			{
				return World.InConstantUpdate || World.InCreate || World.InStart || World.InPostStart || World.InStop || World.InDestroy
					|| World.Commander.IsExecutingFrame || World.PlayMode == PlayMode.Loading || IsExecutingRPC;
			}
		}

		public SynchronizationComponent()
		{
			NextId = 0;
			// Headless runs and online sessions default to ClientControlled; an offline run with a
			// window uses Free.
			CommandFlow = World.Headless || !GameApplication.Instance.Args.Offline ? CommandFlowType.ClientControlled : CommandFlowType.Free;
			State = SynchronizationState.OK;
		}

		#region Private Methods

		#region Events
		private void Server_ClosingConnection(object sender, Connection e)
		{
			ClearSynchronizationCache(e);
		}

		/// <summary>
		/// Resuming clears this connection's delta cache and marks every property dirty for it, so
		/// the next pass resends full state.
		/// </summary>
		private void Server_ResumingConnection(object sender, Connection e)
		{
			IsSynchronizationPaused = false;
			ClearSynchronizationCache(e);
			RequestSynchronization();
		}

		/// <summary>
		/// Pausing makes Synchronize skip sending until the connection resumes.
		/// </summary>
		private void Server_PausingConnection(object sender, Connection e)
		{
			IsSynchronizationPaused = true;
			ClearSynchronizationCache(e);
		}

		private void World_LoadingScene(object sender, EventArgs e)
		{
			ShouldBufferMessage = true;
		}

		private void Client_LinkReady(object sender, ClientLink e)
		{
			if (e.Settings.StartSynchronizationUponConnection)
			{
				StartSynchronization(e.Settings.StartRPCSynchronizationUponConnection);
			}
		}

		private void Client_Disconnected(object sender, EventArgs e)
		{
			SyncSettings.Clear();
			bufferedMessages.Clear();
		}

		/// <summary>
		/// Only opened connections are visited. The list is copied because the non-cache mode
		/// removes entries from SyncSettings.
		/// </summary>
		public void ClearSynchronizationCache(bool clearCacheOnly = true)
		{
			foreach (var connection in this.SyncSettings.Keys.Where(x => x.State == Connection.ConnectionState.Opened).ToList())
			{
				ClearSynchronizationCache(connection, clearCacheOnly);
			}
		}

		/// <summary>
		/// With clearCacheOnly, the delta caches are emptied and every property is marked dirty, so
		/// the next pass sends full values. Without it, the connection's settings are dropped and
		/// it receives no synchronization until StartSynchronization runs again.
		/// </summary>
		public void ClearSynchronizationCache(Connection connection, bool clearCacheOnly = true)
		{
			if (clearCacheOnly)
			{
				SynchronizationSettings settings;
				SyncSettings.TryGetValue(connection, out settings);
				settings?.Clear();
				ResetDirtyAttributeCacheForConnection(connection);
			}
			else
			{
				SyncSettings.Remove(connection);
			}
		}
		#endregion

		#region Component Override

		public override void OnConstantUpdate()
		{
			// On the first constant update after buffering, the queued packets are replayed,
			// SynchronizationReady is raised and the on-load RPCs run, in that order.
			// Synchronization follows. When this side controls the command flow, executed frames
			// are then sent to peers, except frame 0.
			base.OnConstantUpdate();

			if (ShouldBufferMessage)
			{
				ShouldBufferMessage = false;

				ProcessQueuedPackets();

				OnSynchronizationReady();

				while (RPCToExecuteOnLoad.Count > 0)
				{
					RPCToExecuteOnLoad.Dequeue().Execute();
				}
			}

			this.Synchronize();

			if (ControlsCommandFlow && this.World.Commander.Enabled)
			{
				while (this.World.Commander.PastFrames.Count > 0)
				{
					CommanderComponent.Frame frame = this.World.Commander.PastFrames.Dequeue();
					if (frame.FrameId != 0)
						SendFrame(frame);
				}
			}
		}

		/// <summary>
		/// The OnPostUpdate can be called multiple time per frame, it takes care of the Synchronization RPCs only
		/// </summary>
		public override void OnPostUpdate()
		{
			// Queued RPCs are processed only once buffering has ended and, on a client, once the
			// client link is ready. The RPC batch is flushed at the end in either case.
			base.OnPostUpdate();

			if (!ShouldBufferMessage)
			{
				if (this.IsServer || (Client != null && Client.CurrentClientLink.IsReady))
				{
					ProcessQueuedRPC();
				}
			}

			if (SendRPCOncePerUpdate)
			{
				SendRPCNetworkPacket();
			}
		}

		/// <summary>
		/// The server first runs a reliable-only Synchronize, so state packets go out before the
		/// RPCs that may depend on them. If Synchronize returns false, the queue is left for a
		/// later call. A client is not the synchronization owner and skips that step. A server with
		/// no connected peer discards the queue.
		/// </summary>
		public void ProcessQueuedRPC()
		{
			if (queuedRPC.Count > 0)
			{
				this.RequestSynchronization();
				if (!this.IsSynchronizationOwner || this.Synchronize(reliable: true, unreliable: false))
				{
					if (SceneExtentions.IsServer(this.World) && !this.Server.Connections.Any(x => x.IsConnected))
					{
						queuedRPC.Clear();
					}
					else
					{
						while (queuedRPC.Count > 0)
						{
							var qrpc = queuedRPC.First();
							RPC rpc = qrpc.RPC;

							if (rpc.Component == null) // This check is for RPCs that are attached specifically to a component, not to all their instances. I.e. [Remote] void Start(); or [Remote] CreateRoster()
							{
								queuedRPC.RemoveAt(0);
								continue;
							}

							var packet = GetRPCNetworkPacket(rpc, channel: qrpc.Source?.Channel);
							// Tell and Seek restore the write position if serialization throws, so
							// a partial RPC is not left in a shared batched packet. The failed
							// entry is removed before throwing, so it is not retried.
							var backup = packet.BitStream.Tell();
							try
							{
								packet.BitStream.Write(rpc);
							}
							catch(Exception e)
							{
								packet.BitStream.Seek(backup);
								queuedRPC.RemoveAt(0);
								throw new SynchronizationException($"Failed to send queuedRPC {rpc.Name}", e);
							}

							// With batching on, nothing is sent here; the batched packet is
							// flushed later by SendRPCNetworkPacket. With batching off, each RPC
							// is sent in its own packet right away.
							if (qrpc.Source != null && qrpc.Source.Channel != null)
							{
								if (!SendRPCOncePerUpdate)
									SendPacket(packet, qrpc.Source.Channel);
							}
							else
							{
								if (!SendRPCOncePerUpdate)
									SendPacket(packet, rpc.Reliable ? TransportProtocol.Reliable : TransportProtocol.Unreliable);
							}

							queuedRPC.RemoveAt(0);
						}
					}
				}
			}
		}

		public override void OnUpdate()
		{
			// Deferred object deletions run only when no level load is pending.
			base.OnUpdate();

			if (!ShouldBufferMessage)
			{
				RemoveObjectsToDelete();
			}

			// If commander don't control the game flow or game is paused
			if (!ControlsCommandFlow || Paused)
			{
				// When frames come from elsewhere or the game is paused, no constant frames are
				// run locally, unless a replay is playing.
				if (World.LevelReplay == null || World.LevelReplay.ReplayMode != ReplayComponent.ReplayModeType.Play)
				{
					this.World.ConstantFramesInThisUpdate = 0;
				}
			}

			if (SendRPCOncePerUpdate)
			{
				SendRPCNetworkPacket();
			}

			wasSynchronizeInFrame = false;
		}

		private HashSet<GameObject> deactivatedObjects = new HashSet<GameObject>();

		protected override void OnCreate()
		{
			// Order matters: the collections are created while Client and Server are still unset,
			// so IsClient is false and both setters take the server path. In Free flow, the
			// initialization frame is added and executed at once. After that, the event handlers
			// are attached to whichever of server and client exists.
			base.OnCreate();

			ObjectsCreationSettings = new SynchronizationFriendlyDictionary<int, GameObjectCreationSettings>();
			inactiveObjects = new SynchronizationFriendlyHashSet<GameObject>();

			this.levelPath = new LevelInfo(World.CurrentLevelPath);

			cachedSerializedValue = new BitStream(World.BitstreamContext, BitStream.AccessMode.Write);

			World.AppFocusGained += new Action(World_EnterForeground);
			World.LoadingScene += new EventHandler(World_LoadingScene);

			World.Commander.FrameFailed += new CommanderComponent.FrameFunction(Commander_FrameFailed);
			World.Commander.FrameExecuted += new CommanderComponent.FrameFunction(Commander_FrameExecuted);

			AllowTimeStampSynchronization = true;

			if (World.Commander.Enabled && CommandFlow == CommandFlowType.Free)
			{
				SendFrame(new InitializationFrame(this.World));
				World.Commander.CommanderUpdate();
			}

			this.Client = World.Client;
			this.Server = World.Server;

			if (Server != null)
			{
				Server.DataReceived += new EventHandler<Connection.DataReceivedEventArgs>(DataReceived);
				Server.ClosingConnection += new EventHandler<Connection>(Server_ClosingConnection);
				Server.PausingServer += new EventHandler<Connection>(Server_PausingConnection);
				Server.ResumingServer += new EventHandler<Connection>(Server_ResumingConnection);
				Server.ConnectionClosed += new EventHandler<Connection>(Server_ConnectionClosed);
			}

			if (Client != null)
			{
				Client.DataReceived += new EventHandler<Connection.DataReceivedEventArgs>(DataReceived);
				Client.Disconnected += new EventHandler(Client_Disconnected);
				Client.LinkReady += new EventHandler<ClientLink>(Client_LinkReady);
				this.SynchronizationStarted += new Action(SynchronizationComponent_SynchronizationStarted);
			}

			// Turns on TypeID for the core library, the assembly that defines Federation, and each
			// component assembly.
			TypeID.EnableAssembly(typeof(int).Assembly());
			TypeID.EnableAssembly(typeof(Federation).Assembly());

			foreach (var assembly in ComponentAssemblies.Assemblies)
			{
				TypeID.EnableAssembly(assembly);
			}
		}

		private void InactiveObjects_CollectionChangedServer(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			SetComponentPropertyDirty(this, "cInactiveObjects");
		}

		private void InactiveObjects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Client-side handler. Add disables parented objects that are active; Remove
			// re-enables parented objects; Reset re-enables parented objects still in the sender
			// set.
			switch (e.Action)
			{
				case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
					{
						foreach (GameObject go in e.NewItems)
						{
							if (go != null && go.Parent != null && go.Active)
							{
								go.Enabled = false;
							}
						}

						break;
					}

				case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
					{
						foreach (GameObject go in e.OldItems)
						{
							if (go?.Parent != null)
							{
								go.Enabled = true;
							}
						}

						break;
					}

				case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
					{
						foreach (GameObject go in sender as SynchronizationFriendlyHashSet<GameObject>)
						{
							if (go?.Parent != null)
							{
								go.Enabled = true;
							}
						}

						break;
					}

				case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
				case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
				default:
					return;
			}
		}

		private void SynchronizationComponent_SynchronizationStarted()
		{
			// A client asks for the unreliable channel only when its link settings enable it.
			if (IsClient && Client.CurrentClientLink.Settings.EnableUnreliableChannel)
			{
				StartUnreliableSynchronization();
			}
		}

		protected virtual void OnSynchronizationStarted()
		{
			SynchronizationStarted?.Invoke();
		}

		protected virtual void OnSynchronizationReady()
		{
			SynchronizationReady?.Invoke();
		}

		protected virtual void OnSynchronizationException(Exception e)
		{
			this.SynchronizationException?.Invoke(e);
		}

		public override void OnStart()
		{
			// Network ids are reset first. A client registers only the object holding the scene
			// components, because its other ids come from the server's creation settings. A server
			// builds the group of components that need ids, registers the existing ones through
			// SynchronizedComponentAdded, and then follows the group's later changes.
			ResetNetworkIds();

			if (IsClient)
			{
				// Client
				AddGameObject(this.World.SceneComponents);

				if (this.levelPath.LevelPath != this.World.CurrentLevelPath)
				{
					// Assigns the field rather than LevelPath, so NotifySet is bypassed and no
					// reload is triggered.
					this.levelPath = new LevelInfo(World.CurrentLevelPath);
				}
			}
			else
			{
				// must add component group first so that we can slave the creation ids
				synchronizedComponentsGroup = World.GetGroup(t => GetSyncInfo(t).NeedNetworkId || t == typeof(UnsynchronizableComponent), ComponentGroupOptions.SearchOnAllHierarchy | ComponentGroupOptions.SearchAllComponents);

				synchronizedComponentsGroup.Components.ForEach(c => { SynchronizedComponentAdded(c, synchronizedComponentsGroup); });
				synchronizedComponentsGroup.ComponentAdded += new Action<Component, ComponentGroup>(SynchronizedComponentAdded);
				synchronizedComponentsGroup.ComponentRemoved += new Action<Component, ComponentGroup>(SynchronizedComponentRemoved);

				this.levelPath = new LevelInfo(World.CurrentLevelPath);
				// Starts dirty tracking for every object registered above, with every tracked
				// member dirty for each open connection.
				AddAllComponentPropertiesToDirtyAttributeCache();
			}

			Paused = false;
		}
		
		protected override void OnDestroy()
		{
			// Detaches the handlers added in OnCreate. Setting both collections to null makes
			// their setters unhook the collection handlers.
			base.OnDestroy();

			World.Commander.FrameFailed -= new CommanderComponent.FrameFunction(Commander_FrameFailed);
			World.Commander.FrameExecuted -= new CommanderComponent.FrameFunction(Commander_FrameExecuted);
			World.LoadingScene -= new EventHandler(World_LoadingScene);
			World.AppFocusGained -= new Action(World_EnterForeground);

			if (Server != null)
			{
				Server.DataReceived -= new EventHandler<Connection.DataReceivedEventArgs>(DataReceived);
				Server.ConnectionClosed -= Server_ConnectionClosed;
				Server.PausingServer -= new EventHandler<Connection>(Server_PausingConnection);
				Server.ResumingServer -= new EventHandler<Connection>(Server_ResumingConnection);
				Server.ClosingConnection -= new EventHandler<Connection>(Server_ClosingConnection);
			}

			if (Client != null)
			{
				Client.DataReceived -= new EventHandler<Connection.DataReceivedEventArgs>(DataReceived);
				Client.Disconnected -= new EventHandler(Client_Disconnected);
				Client.LinkReady -= new EventHandler<ClientLink>(Client_LinkReady);
				this.SynchronizationStarted -= new Action(SynchronizationComponent_SynchronizationStarted);
			}

			ObjectsCreationSettings = null;
			inactiveObjects = null;
		}

		#endregion //Component Override

		#region Public methods

		/// <summary>
		/// Returns -1 for null or unregistered objects; the rest of the class uses -1 as "no id".
		/// </summary>
		public int GetGameObjectNetworkId(GameObject go)
		{
			int id;
			if (go == null || !byGameObject.TryGetValue(go, out id))
			{
				id = -1;
			}

			return id;
		}

		public GameObject GetGameObjectByNetworkId(int id)
		{
			GameObject go = null;
			byId.TryGetValue(id, out go);

			return go;
		}

		#region Command Flow

		public bool EnsureDeterministic()
		{
			return this.World.Synchronization.InDeterministicWorld;
		}

		[TemplateIgnore]
		public bool IsExecutingRPC { get; set; } = false;

		public void SendFrame(InitializationFrame frame)
		{
			// Only a server or a Free command flow may send this frame. A previous error state is
			// reset to OK, the frame is added locally and, when this side does not control the
			// flow, forwarded to peers. The commander is then moved to frame 0.
			if (World.Commander.Enabled && (IsServer || CommandFlow == CommandFlowType.Free))
			{
				if (State == SynchronizationState.Error)
					State = SynchronizationState.OK;

				World.Commander.AddFrame(frame);

				if (!ControlsCommandFlow)
					SendFrame((CommanderComponent.Frame)frame);

				World.Commander.Seek(0);
			}
		}
		#endregion

		/// <summary>
		/// Nothing below runs when CheckAndInvoke returns true. A client returns without local
		/// effect. A server moves to the Error state only when disconnect is set, and
		/// SendFrame(InitializationFrame) later resets that state.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public void SetError(int module, int errorCode, string title = "", string message = "", string debugInfo = "", bool disconnect = true)
		{
			if (this.RemoteCall()
				.CheckAndInvoke(module, errorCode, title, message, debugInfo, disconnect))
				return;

			if (IsClient)
				return;

			if (IsServer && disconnect)
				State = SynchronizationState.Error;

			OnError?.Invoke(this, module, errorCode, title, message, debugInfo, disconnect);
		}

		/// <summary>
		/// Runs on the server for the sending connection. The first call creates settings and marks
		/// every tracked property dirty for that connection, so it receives full state.
		/// SynchronizationStarted is raised only when reliable sync turns on. The enableRPC value
		/// overwrites the previous setting on each call. Without a source connection, the call has
		/// no effect.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public void StartSynchronization(bool enableRPC = true, RemoteSource source = null)
		{
			if (this.RemoteCall(false)
				.CheckAndInvoke(enableRPC))
				return;

			Connection connection = source?.Channel?.Connection;
			if (connection != null)
			{
				SynchronizationSettings settings;
				SyncSettings.TryGetValue(connection, out settings);
				if (settings == null)
				{
					SyncSettings[connection] = settings = new SynchronizationSettings(this.World);
					this.AddConnectionToDirtyAttributeCache(connection);
				}

				if (!settings.SynchronizeReliable)
				{
					OnSynchronizationStarted();
					settings.SynchronizeReliable = true;
				}
				settings.SynchronizeRPC = enableRPC;
			}
		}

		/// <summary>
		/// Expects StartSynchronization to have created settings for the connection first;
		/// otherwise settings is null at the assignment.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		private void StartUnreliableSynchronization(RemoteSource source = null)
		{
			if (this.RemoteCall(false)
				.CheckAndInvoke())
				return;

			Connection connection = source?.Channel?.Connection;
			if (connection != null)
			{
				SynchronizationSettings settings;
				SyncSettings.TryGetValue(connection, out settings);
				settings.SynchronizeUnReliable = true;
			}
		}

		/// <summary>
		/// Has the same precondition as StartUnreliableSynchronization: the connection's settings
		/// must already exist.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public void StartRPCSynchronization(RemoteSource source = null)
		{
			if (this.RemoteCall(false)
				.CheckAndInvoke())
				return;

			Connection connection = source?.Channel?.Connection;
			if (connection != null)
			{
				SynchronizationSettings settings;
				SyncSettings.TryGetValue(connection, out settings);
				settings.SynchronizeRPC = true;
			}
		}

		/// <summary>
		/// Builds a new initialization frame from the replay's frame 0. If it has commands,
		/// InitialLoadingReplay is placed right after the first command, and the serialized replay
		/// is added to the on-load RPC list, so the replay is loaded once the level has finished
		/// loading. Returns false for a replay with no frames.
		/// </summary>
		public bool LoadReplay(Replay replay)
		{
			if (replay.Frames.Any())
			{
				InitializationFrame initFrame = new InitializationFrame(replay.InitializationFrame);
				if (initFrame.Commands.Count > 0)
				{
					initFrame.AddCommandOnStart("InitialLoadingReplay", this);
					initFrame.AddCommandOnLoad("LoadReplay", this, replay.Serialize(new BitStream(World.BitstreamContext, BitStream.AccessMode.Write)).Pack());
				}
				SendFrame(initFrame);
				return true;
			}
			return false;
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public void InitialLoadingReplay()
		{
			if (this.RemoteCall()
				.CheckAndInvoke())
				return;

			if (OnInitialLoadingReplay != null)
			{
				OnInitialLoadingReplay(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Only the side that controls the command flow loads the replay data.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public void LoadReplay(byte[] replayData)
		{
			if (this.RemoteCall()
				.CheckAndInvoke(replayData))
				return;

			if (ControlsCommandFlow)
			{
				World.LevelReplay.LoadReplay(new Replay(new BitStream(replayData, World.BitstreamContext)));
			}
		}

		#region Synchronization

		protected void ResetNetworkIds()
		{
			// _RemoveId runs for each id first, which unhooks sync infos and updates the inactive
			// set. The keys are copied because _RemoveId removes them from byId. Resetting NextId
			// makes the next registered object get id 0.
			RemoveObjectsToDelete();

			List<int> keys = new List<int>(byId.Keys);
			keys.ForEach(_RemoveId);

			gameObjectSyncInfos.Clear();
			ObjectsCreationSettings.Clear();

			byId.Clear();
			gameObjectSyncInfos.Clear();
			byIdToSync.Clear();
			byGameObject.Clear();
			ObjectsCreationSettings.Clear();
			NextId = 0;
		}

		private void SendFrame(CommanderComponent.Frame frame)
		{
			// Broadcast through SendPacket with the reliable default, so on a server only peers
			// with reliable sync enabled receive it.
			if (Verbose)
			{
				LogsLibraryCore.Log.TraceMessage("Frame {0} Sent", new object[1] { frame.FrameId });
			}
			NetworkPacket packet = NetworkPacket.CreatePacket(this.World, NetworkPacketType.Frame);
			packet.BitStream.Write(frame);

			SendPacket(packet);
		}

		private void Commander_FrameExecuted(object sender, CommanderComponent.Frame frame)
		{
			// Cached data of every ServerData argument is released once its frame has run. Frame 0
			// is kept as InitFrame.
			foreach(var command in frame.Commands)
			{
				foreach (var arg in command.Args.OfType<ServerData>())
				{
					arg.DeleteCachedData();
				}
			}

			if (frame.FrameId == 0)
			{
				InitFrame = new InitializationFrame(frame);
			}

			previousFrameId = frame.FrameId;
		}


		/// <summary>
		/// Registration is allowed for an object that is already registered, on a server or offline
		/// client, while creation settings are being applied, when explicitly allowed, or during
		/// loading. For example, an online client creating an object in normal play gets no id.
		/// </summary>
		private bool CanCreateSynchronizableObject(GameObject go)
		{
			return GetGameObjectNetworkId(go) != -1
				|| !IsServerSlave
				|| ProcessingCreationSettings
				|| AllowCreatingSynconizableObjectOnClient
				|| World.PlayMode == PlayMode.Loading;
		}

		protected void SynchronizedComponentRemoved(Component component, ComponentGroup group)
		{
			// The order is dirty tracking, then per-connection delta caches, then the sync info;
			// the last step may queue the object for deletion.
			RemoveComponentPropertiesFromDirtyAttributeCache(component);
			RemoveComponentFromDeltaCache(component);
			RemoveComponent(component);
		}

		private void RemoveComponentFromDeltaCache(Component component)
		{
			SyncSettings.ForEach(x => x.Value.ClearCacheForComponent(component));
		}

		protected void SynchronizedComponentAdded(Component component, ComponentGroup group)
		{
			// The object is registered before the component is added, so ChangeSyncInfo can find
			// its id.
			if (CanCreateSynchronizableObject(component.GameObject))
			{
				AddGameObject(component.GameObject);
			}

			var syncInfo = GetSyncInfo(component);
			if (syncInfo.Synchronizable || component is UnsynchronizableComponent)
			{
				AddComponent(component);
				AddComponentPropertiesToDirtyAttributeCache(syncInfo, component);
			}
		}

		/// <summary>
		/// Has no effect for objects without a network id or without a sync info, and sync infos
		/// are created only on the server.
		/// </summary>
		public void AllowSynchronization(GameObject go, bool allowSynchronization)
		{
			int id = GetGameObjectNetworkId(go);
			if (id != -1)
			{
				GameObjectSyncInfo goSyncInfo;
				if (gameObjectSyncInfos.TryGetValue(id, out goSyncInfo))
				{
					goSyncInfo.AllowSynchronization = allowSynchronization;
				}
			}
		}

		private void AddComponent(Component component)
		{
			ChangeSyncInfo(component, true);
		}

		private void RemoveComponent(Component component)
		{
			ChangeSyncInfo(component, false);
		}

		/// <summary>
		/// Adding a component cancels a pending deletion, and removing the last one queues the id
		/// for deletion. A further case applies to an object with no id: when the removed component
		/// was its last UnsynchronizableComponent, each of its components that needs an id is added
		/// again, which can now register the object.
		/// </summary>
		private void ChangeSyncInfo(Component component, bool addComponent)
		{
			int id = GetGameObjectNetworkId(component.GameObject);
			if (id != -1)
			{
				GameObjectSyncInfo goSyncInfo;
				if (gameObjectSyncInfos.TryGetValue(id, out goSyncInfo))
				{
					if (addComponent)
					{
						goSyncInfo.AddComponent(component);
						toDelete.Remove(id);
					}
					else
					{
						goSyncInfo.RemoveComponent(component);
						if (!goSyncInfo.HasComponents)
						{
							toDelete.Add(id);
						}
					}
				}
			}
			else if (!addComponent && component is UnsynchronizableComponent && component.GameObject.GetComponent<UnsynchronizableComponent>() == null)
			{
				component.GameObject.Components.Where(c => GetSyncInfo(c.GetType()).NeedNetworkId).ForEach(c => { SynchronizedComponentAdded(c, synchronizedComponentsGroup); });
			}
		}

		/// <summary>
		/// Called when the component is destroyed from the editor or when the game is stopped
		/// </summary>
		public override void OnStop()
		{
			// Buffering is turned on so packets arriving during shutdown wait. The server unhooks
			// the component group and dirty tracking before ResetNetworkIds runs. Queued RPCs and
			// pending requests are dropped, and connection settings are cleared but kept.
			ShouldBufferMessage = true;

			if (IsServer)
			{
				if (synchronizedComponentsGroup != null)
				{
					synchronizedComponentsGroup.ComponentAdded -= SynchronizedComponentAdded;
					synchronizedComponentsGroup.ComponentRemoved -= SynchronizedComponentRemoved;
				}

				RemoveAllComponentPropertiesToDirtyAttributeCache();
			}

			queuedRPC.Clear();

			ResetNetworkIds();

			foreach (var ss in SyncSettings.Values)
				ss.Clear();
			Requests.Clear();

			base.OnStop();
		}


		private void Commander_FrameFailed(object sender, CommanderComponent.Frame frame)
		{
			// On the server this raises a Synchronization error with disconnect at its default of
			// true, which sets the Error state.
			LogsLibraryCore.Log.TraceMessage("Frame {0} failed!",
					new object[1] { frame.FrameId });

			if (IsServer)
			{
				SetError((int)ErrorModules.Synchronization, (int)Errors.FrameFailed, SynchronizationErrorTitle, SynchronizationErrorMsg);
			}
		}

		/// <summary>
		/// In Free flow, regaining focus resets the commander timestamp to the current UTC time.
		/// </summary>
		[Verb("Foreground")]
		public void World_EnterForeground()
		{
			if (CommandFlow == CommandFlowType.Free && World.Commander.Enabled)
				World.Commander.SetTimeStamp(DateTime.UtcNow);
		}

		public void SendServerCommandResponse(string commandName, Component component, params object[] args)
		{
			// Each argument is wrapped in ServerData. The queued ServerCommandResponse RPC carries
			// the command built from those wrappers together with the raw arguments.
			var list = new List<ServerData>(args.Length);
			foreach (var arg in args)
			{
				list.Add(new ServerData(this.World, arg));
			}

			if (Verbose)
			{
				LogsLibraryCore.Log.TraceMessage("Sending RPC Reply  --> {0}",
					new object[1] { commandName + ", " + list.Count });
			}

			NetworkPacket packet = NetworkPacket.CreatePacket(this.World, NetworkPacketType.RPC);
			QueueRPC(new RPC("ServerCommandResponse", this, new RPC(commandName, component, list.ToArray()), args));
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public async Task RequestServerCommand(RPC command)
		{
			if (this.RemoteCall()
				.CheckAndInvoke(command))
				return;

			await command.ExecuteAsync();
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		public void ServerCommandResponse(RPC command, List<object> args)
		{
			// Only a client may run this.
			if (IsServer)
			{
				throw new InvalidOperationException("Executing ServerCommandResponse on server is illegal");
			}

			if (this.RemoteCall()
				.CheckAndInvoke(command))
				return;

			// The index counts every argument, not only the ServerData ones. For example, command
			// arguments [ServerData, 5, ServerData] with args [a, b, c] receive a and c.
			int index = 0;
			foreach (object arg in command.Args)
			{
				ServerData sData = arg as ServerData;
				if (sData != null)
				{
					sData.Data = args[index];
				}
				++index;
			}

			command.Component.World.Commander.AddCommand(command);
		}

		#endregion

		#region NetworkIds

		/// <summary>
		/// Post-increment gives ids 0, 1, 2 and so on. Ids are not reused until ResetNetworkIds.
		/// </summary>
		private int GetNextId()
		{
			int id = NextId;
			++NextId;

			return id;
		}

		protected void AddGameObject(GameObject go)
		{
			// Scene roots are never registered. On a server or offline client, an unregistered
			// object carrying UnsynchronizableComponent is skipped. On the server, a sync info is
			// created and evaluated at once, so the object enters byIdToSync without waiting for a
			// change event.
			if (go == null || go.IsSceneRoot)
			{
				return;
			}

			int goId = GetGameObjectNetworkId(go);
			if (goId == -1) // the object was not registered yet
			{
				if (!IsServerSlave && go.GetComponent<UnsynchronizableComponent>() != null)
				{
					return;
				}

				goId = GetNextId();

				RegisterObject(go, goId);

				if (IsServer)
				{
					GameObjectSyncInfo goSyncInfo = new GameObjectSyncInfo(go, goId);
					gameObjectSyncInfos[goId] = goSyncInfo;
					goSyncInfo.StatusChanged += new Action<GameObjectSyncInfo>(SyncInfo_StatusChanged);
					goSyncInfo.SynchronizableChanged += new Action<GameObjectSyncInfo, Component>(SyncInfo_SynchronizableChanged);
					SyncInfo_SynchronizableChanged(goSyncInfo, null);
				}
			}
		}

		/// <summary>
		/// Synchronizable objects go into byIdToSync, which Synchronize iterates, and inactive ones
		/// are also added to the inactive set. Objects that are not synchronizable leave both.
		/// </summary>
		private void SyncInfo_SynchronizableChanged(GameObjectSyncInfo goSyncInfo, Component component)
		{
			var go = goSyncInfo.GameObject;
			var goId = GetGameObjectNetworkId(go);
			if (goSyncInfo.IsSynchronizable)
			{
				byIdToSync[goId] = go;
				if (!go.Active)
				{
					inactiveObjects.Add(go);
				}
			}
			else
			{
				byIdToSync.Remove(goId);
				inactiveObjects.Remove(go);
			}
		}

		/// <summary>
		/// Keeps the inactive set in step with Active. When the set changed, entries that lost
		/// their parent are purged.
		/// </summary>
		private void SyncInfo_StatusChanged(GameObjectSyncInfo syncInfo)
		{
			var go = syncInfo.GameObject;
			bool inactiveObjectsChanged = false;

			if (go.Active)
			{
				inactiveObjectsChanged = inactiveObjects.Remove(go);
			}
			else
			{
				inactiveObjectsChanged = inactiveObjects.Add(go);
			}

			if (inactiveObjectsChanged)
			{
				cInactiveObjects.RemoveWhere(x => x.Parent == null);
			}
		}

		/// <summary>
		/// Both maps are filled before RegisterCreationSettings, which looks the id up through
		/// byGameObject.
		/// </summary>
		private void RegisterObject(GameObject go, int id)
		{
			byGameObject[go] = id;
			byId[id] = go;

			RegisterCreationSettings(go);

			if (Verbose)
			{
				LogsLibraryCore.Log.TraceMessage("[SERVER] Registered GameObject: {0} id:{1}",
					new object[2]
					{
						go.Path,
						id
					});
			}
		}

		/// <summary>
		/// Records the template source name or an empty string, the name, an unresolved parent
		/// reference, the world pose and a disabled flag. Storing the entry fires the dictionary's
		/// change notification.
		/// </summary>
		private void RegisterCreationSettings(GameObject go)
		{
			GameObjectCreationSettings creationSettings = new GameObjectCreationSettings();
			int id = GetGameObjectNetworkId(go);
			creationSettings.Template = go.Template?.SourceName ?? "";
			creationSettings.Name = go.Name;
			creationSettings.Parent = new UnresolvedGameObject(go.Parent);
			creationSettings.Position = go.WorldPosition;
			creationSettings.Rotation = go.WorldRotation;
			creationSettings.Disabled = !go.Enabled;

			ObjectsCreationSettings[id] = creationSettings;
		}

		private void RemoveGameObject(int id)
		{
			RemoveGameObject(GetGameObjectByNetworkId(id));
		}

		/// <summary>
		/// Clears delta caches for each component, then drops the id mappings, then destroys the
		/// object. With a null object the id is -1 and both steps do nothing.
		/// </summary>
		protected virtual void RemoveGameObject(GameObject go)
		{
			if (go != null)
			{
				var components = go.Components;
				if (components != null)
				{
					components.ForEach(RemoveComponentFromDeltaCache);
				}
			}
			_RemoveId(GetGameObjectNetworkId(go));
			_RemoveObject(go);
		}

		protected void _RemoveId(int id)
		{
			// Removes the id from each id map and the creation settings, unhooks and unregisters
			// the sync info, and purges parentless entries from the inactive set.
			if (id != -1)
			{
				byId.Remove(id);
				byIdToSync.Remove(id);
				ObjectsCreationSettings.Remove(id);

				GameObjectSyncInfo goSyncInfo;
				if (gameObjectSyncInfos.TryGetValue(id, out goSyncInfo))
				{
					inactiveObjects.Remove(goSyncInfo.GameObject);
					goSyncInfo.StatusChanged -= new Action<GameObjectSyncInfo>(SyncInfo_StatusChanged);
					goSyncInfo.SynchronizableChanged -= new Action<GameObjectSyncInfo, Component>(SyncInfo_SynchronizableChanged);
					goSyncInfo.Unregister();
					gameObjectSyncInfos.Remove(id);

					inactiveObjects.RemoveWhere(x => x.Parent == null);
				}
			}
		}

		protected void _RemoveObject(GameObject go)
		{
			if (go != null)
			{
				inactiveObjects.Remove(go);
				byGameObject.Remove(go);
				go.Destroy();
			}
		}
		#endregion

		#region Sending / Receiving

		private bool IsFrameValid(CommanderComponent.Frame frame)
		{
			return IsFrameIdValid(frame.FrameId);
		}

		/// <summary>
		/// Projects the wall time of frameId from the commander's timestamp plus the frame
		/// difference times the constant delta, then subtracts the allowed deviation. With a 20 ms
		/// delta, current frame 100 and incoming frame 1700, the frame lies 32 s ahead; minus 30 s
		/// it is still 2 s after now, so it is rejected.
		/// </summary>
		private bool IsFrameIdValid(int frameId)
		{
			DateTime now = DateTime.UtcNow; // we should resolve time problems between client and server (when we implement real time => actually when we add GMT timezone with time)
			DateTime serverFrameTimeStamp = World.Commander.TimeStamp.AddMilliseconds(
												((frameId - World.Commander.FrameId) * World.ConstantDeltaTime.Milliseconds));

			DateTime validFrameTimeStamp = serverFrameTimeStamp.AddSeconds(SecondsDeviationAllowedForFrameValidation * -1);

			return validFrameTimeStamp < now;
		}

		private void ProcessQueuedPackets()
		{
			// Replay stops as soon as a replayed message turns buffering back on; the rest stay
			// queued in order.
			while (bufferedMessages.Count != 0 && !ShouldBufferMessage)
			{
				this.DataReceived(this, bufferedMessages.Dequeue());
			}
		}

		#region RPC and Requests
		/// <summary>
		/// Pre-increment makes the first request id 1.
		/// </summary>
		public uint AddRequest(RemoteRequestContext request)
		{
			this.nextRequestId++;
			this.Requests[this.nextRequestId] = request;
			return this.nextRequestId;
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		internal async Task SendRequest(RPC rpc, uint id, RemoteSource source = null)
		{
			if (this.RemoteCall()
				.CheckAndInvoke(rpc, id))
				return;

			if (Verbose)
			{
				LogsLibraryCore.Log.TraceMessage("Executing Request Id:{0} for: {1}",
						new object[2]
						{
							id,
							rpc.Name
						});
			}	

			await SendResponseAsync(rpc, id, source);
		}

		/// <summary>
		/// Success means the RPC ran. Cancelled covers a null component or an
		/// OperationCanceledException. Any other exception leaves Failed with a message string as
		/// the value. The finally block queues the response back to the source in every case, and
		/// the method returns true.
		/// </summary>
		internal async Task<bool> SendResponseAsync(RPC rpc, uint id, RemoteSource source)
		{
			object responseValue = null;
			RemoteRequestContext.Response.ResponseCode result = RemoteRequestContext.Response.ResponseCode.Failed;

			try
			{
				if (rpc.Component != null)
				{
					responseValue = await rpc.ExecuteAsync();
					result = RemoteRequestContext.Response.ResponseCode.Success;
				}
				else
				{
					LogsLibraryCore.Log.TraceError("Executing Request Id:{0} for: {1} FAILED because Component is NULL",
						new object[2]
						{
							id,
							rpc.Name
						});
					result = RemoteRequestContext.Response.ResponseCode.Cancelled;
				}
			}
			catch (OperationCanceledException)
			{
				result = RemoteRequestContext.Response.ResponseCode.Cancelled;
			}
			catch (Exception)
			{
				string errorValue = string.Format("Fail to execute async rpc {0}", rpc.Name);
				responseValue = errorValue;
			}
			finally
			{
				QueueRPC(new RPC("SendResponse", this, new RemoteRequestContext.Response(result, responseValue, id)), source);
			}

			return true;
		}

		/// <summary>
		/// A server with no connected peer drops the RPC.
		/// </summary>
		internal void QueueRPC(RPC rpc, RemoteSource source = null)
		{
			if (IsServer && !IsConnected)
			{
				return;
			}
			queuedRPC.Add(new QueuedRPC(rpc, source));
		}

		private List<QueuedRPC> queuedRPC = new List<QueuedRPC>();

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		internal void SendResponse(RemoteRequestContext.Response response, RemoteSource context = null)
		{
			// The pending request with the matching id is completed and removed; an id with no
			// pending request is ignored.
			this.ValidateRestrictedCommandSource(context, "SendResponse");

			if (Verbose)
			{
				LogsLibraryCore.Log.TraceMessage("Received remote response id {0} for request id {1}",
					new object[2]
					{
					response.State.ToString(),
					response.Id
					});
			}

			if (Requests.ContainsKey(response.Id))
			{
				Requests[response.Id].SetResponse(response);
				Requests.Remove(response.Id);
			}
		}
		#endregion // Private Methods (RPC and Requests)

		#region Synchronization
		/// <summary>
		/// The server refuses frames that IsFrameValid places too far in the future. An accepted
		/// frame is added and the commander moves to its id.
		/// </summary>
		private bool AddFrame(CommanderComponent.Frame frame)
		{
			if (IsServer && !IsFrameValid(frame))
			{
				return false;
			}

			World.Commander.AddFrame(frame);

			World.Commander.Seek(frame.FrameId);
			return true;
		}

		private Dictionary<int, GameObject> AllSynchronizedObject => byIdToSync;

		private Dictionary<int, GameObject> AllObject => byId;

		bool TestSynchronizeReliable()
		{
			return true;
		}

		/// <summary>
		/// Sends only from a connected, unpaused server, and in Transactional mode only after a
		/// request. A skipped call returns false; a call blocked by the per-frame guard returns
		/// true. Each open connection with settings gets a SynchronizationStreams. Every
		/// synchronizable object is written into those streams, and the resulting reliable and
		/// unreliable packets are sent per connection.
		/// </summary>
		private bool Synchronize(bool reliable = true, bool unreliable = true)
		{
			if (!IsSynchronizationOwner ||
				!IsConnected ||
				IsSynchronizationPaused ||
				(Mode == SynchronizationMode.Transactional && !this.SynchronizationRequested))
			{
				if (Mode == SynchronizationMode.Transactional && !this.SynchronizationRequested && MainLoop.IsEditor && !this.IgnoreSynchronizationTest)
				{
					this.TestSynchronizeReliable();
				}
				return false;
			}

			if (PreventMultipleSynchronizationPerFrame && wasSynchronizeInFrame && !World.InConstantUpdate)
			{
				return true;
			}
			this.SynchronizationRequested = false;

			// Deferred deletions run first, so removed objects are not written.
			RemoveObjectsToDelete();

			List<SynchronizationStreams> streams = new List<SynchronizationStreams>();

			foreach (var connection in SyncSettings.Keys.Where(x => x.State == Connection.ConnectionState.Opened).ToArray())
			{
				if(Verbose)
				{
					Logs.Log.TraceMessage("[SERVER] Sending synchronization to {0}", args: connection.FedId);
				}
				streams.Add(new SynchronizationStreams(this.World, connection, SyncSettings[connection], reliable, unreliable));
			}

			foreach (var syncGameObject in AllSynchronizedObject)
			{
				streams.ForEach(x =>
				{
					x.BeginWritingGameObject(syncGameObject.Key);
				});

				if (Verbose)
				{
					Logs.Log.TraceMessage("[SERVER] Sending synchronization for GameObject: {0}", args: syncGameObject.Value.Path);
				}

				this.SyncFromGameObject(syncGameObject.Key, syncGameObject.Value, streams, this.World.LevelCancellationToken);

				streams.ForEach(x =>
				{
					x.FinishWritingGameObject(this);
				});
			}

			foreach (var stream in streams)
			{
				if (stream.ReliableSyncPacket != null)
				{
					if (Verbose)
					{
						Logs.Log.TraceMessage("[SERVER] Sending: Reliable for {0} Send: {1}", args: new object[] { stream.Connection.FedId, stream.ReliableSyncPacket?.BitStream?.Container?.ByteCount });
					}

					SendPacket(stream.ReliableSyncPacket, stream.Connection, TransportProtocol.Reliable);
				}
				if (stream.UnreliableSyncPacket != null)
				{
					if (Verbose)
					{
						Logs.Log.TraceMessage("[SERVER] Sending: Unreliable for {0} Send: {1}", args: new object[] { stream.Connection.FedId, stream.UnreliableSyncPacket?.BitStream?.Container?.ByteCount });
					}

					SendPacket(stream.UnreliableSyncPacket, stream.Connection, TransportProtocol.Unreliable);
				}
			}

			wasSynchronizeInFrame = true;

			return true;
		}

		/// <summary>
		/// The stream holds records of a network id, a length read with ReadInt(3) and a byte
		/// payload, each opened in a scratch stream and applied to its object. In a reliable
		/// stream, an unknown id or a failure throws. In an unreliable stream, an unknown id is
		/// skipped and any failure ends the read quietly. The method returns false only when the
		/// level change cancels the read between objects.
		/// </summary>
		private bool SynchronizeFromStream(BitStream stream, IChannel channel, bool reliable = false)
		{
			// The first message from a connection creates its settings, and on a client this marks
			// the start of synchronization.
			if (!SyncSettings.ContainsKey(channel.Connection))
			{
				SyncSettings[channel.Connection] = new SynchronizationSettings(this.World);
				if (this.IsClient)
				{
					OnSynchronizationStarted();
				}
			}

            if (reliable)
			{
				synchronizeCancellationToken = new CancellationTokenSource();
			}

			var synchronizationCancellationToken = synchronizeCancellationToken?.Token ?? CancellationToken.None;

			try
			{
				BitStream reliableStream = new BitStream(World.BitstreamContext, BitStream.AccessMode.Write);

				while (stream.CanRead<int>())
				{
					int key = stream.ReadInt();
					int decompressedLenght = stream.ReadInt(3);

					reliableStream.OpenStream(stream.Read<byte[]>(), decompressedLenght, BitStream.AccessMode.Read);

					GameObject go = GetGameObjectByNetworkId(key);
					if (go != null)
					{
						try
						{
							SyncToGameObject(key, go, reliableStream, SyncSettings[channel.Connection], reliable, synchronizationCancellationToken);
						}
						catch (Exception e)
						{
							if (reliable)
							{
								throw new SynchronizationException($"Exception while synchronizing from reliable stream for fedId '{channel?.Connection?.FedId}' GameObject: '{go.Path}' ExceptionType: '{e.GetType()}'",
									e);
							}
						}
					}
					else if (reliable)
					{
						throw new SynchronizationException($"Error while reading synchronization stream. Object {key} cannot be resolved for fedId '{channel?.Connection?.FedId}'",
							null);
					}

					if (synchronizationCancellationToken.IsCancellationRequested)
					{
						return false;
					}
				}
			}
			catch (Exception e)
			{
				if (reliable)
				{
					throw new SynchronizationException($"exception while synchronizing from reliable stream for fedId '{channel?.Connection?.FedId}'",
						e);
				} // else break out of the loop!!
			}
			finally
			{
                if (reliable)
                {
					this.synchronizeCancellationToken?.Dispose();
					this.synchronizeCancellationToken = null;
				}
			}

			return true;
		}

		/// <summary>
		/// Yields enabled components, each with the streams that should receive it. Components
		/// implementing ISynchronizable choose their connections, and a component with no remaining
		/// stream is skipped.
		/// </summary>
		private IEnumerable<KeyValuePair<Component, List<SynchronizationStreams>>> AllComponentToSyncFrom(GameObject go, List<SynchronizationStreams> streams)
		{
			if (go != null)
			{
				var components = go.Components;
				if (go == this.GameObject)
				{
					// The synchronization component must be the first component to be synched
					components = go.Components.OrderBy(c => c == this ? 0: 1);
				}
				foreach (Component component in components)
				{
					if (component.Enabled)
					{
						ISynchronizable synchronizable = component as ISynchronizable;
						List<SynchronizationStreams> toSyncStreams = null;
						if (synchronizable != null)
						{
							toSyncStreams = streams.Where(x => synchronizable.SynchronizeForConnection(x.Connection)).ToList();
						}
						else
						{
							toSyncStreams = streams;
						}
						if (toSyncStreams?.Count != 0)
							yield return new KeyValuePair<Component, List<SynchronizationStreams>>(component, toSyncStreams);
					}
				}
			}
		}

		/// <summary>
		/// Reads a type and an index, where the index counts components of that exact type. If no
		/// component matches, one is added. For example, (Collider, 1) on an object with one
		/// Collider adds a second one. Enumeration is lazy, so each component's values must be read
		/// before the next pair.
		/// </summary>
		private IEnumerable<Component> AllComponentToSyncTo(GameObject go, BitStream stream)
		{
			while (go != null && stream.CanRead<Type>())
			{
				Type componentType = stream.Read<Type>();
				int index = stream.ReadInt();

				int currIndex = -1;
				foreach (Component component in go.Components)
				{
					if (component.GetType() == componentType && index == ++currIndex)
					{
						yield return component;
						break;
					}
				}
				if (index != currIndex)
				{
					Component comp = go.AddComponent(componentType);
					yield return comp;
				}
			}
		}

		/// <summary>
		/// Members are read in SyncMembers order, which must match the writer. In a reliable pass,
		/// each reliable member has a changed flag. When a delta cache exists, a full-value flag
		/// follows, then either a full value (which also primes the delta context) or a delta. In
		/// an unreliable pass, every unreliable member is read and applied.
		/// </summary>
		private void SyncToGameObject(int key, GameObject go, BitStream stream, SynchronizationSettings settings, bool reliable, CancellationToken ct)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			foreach (Component component in AllComponentToSyncTo(go, stream))
			{
				Dictionary<FieldOrPropertyInfo, ISerializationContext> fieldDelta = null;

				foreach (SyncMemberInfo fieldInfo in GetSyncInfo(component).SyncMembers)
				{
					if (ct.IsCancellationRequested)
						return;

					FieldOrPropertyInfo memberInfo = fieldInfo.FieldOrProperty;
					SyncAttribute syncAttributes = fieldInfo.SyncAttribute;
					if (syncAttributes.Reliable)
					{
						if (reliable)
						{
							if (fieldDelta == null)
								fieldDelta = settings?.GetCacheForComponent(component);

							if(Verbose)
							{
								Logs.Log.TraceMessage("Reading {0} in {1}", args: new object[] {memberInfo.Name, component.GetType()});
							}
							if (stream != null && stream.ReadBool())
							{
								if (fieldDelta != null)
								{
									bool fullValue = stream.ReadBool();
									bool supportsDeltaSync = stream.SupportsDeltaSynchronization(memberInfo.FieldOrPropertyType);
									if (fullValue || !supportsDeltaSync)
									{
										var value = stream.Read(memberInfo.FieldOrPropertyType, syncAttributes.Bits);

										value = UnresolvedReference.ResolveAndSetValue(component, value, memberInfo);

										if (supportsDeltaSync)
										{
											ISerializationContext delta;
											if (fieldDelta.ContainsKey(memberInfo))
											{
												delta = fieldDelta[memberInfo];
											}
											else
											{
												delta = fieldDelta[memberInfo] = stream.MakeSerializationContext(memberInfo.FieldOrPropertyType);
											}
											delta.Initialize(value, memberInfo.FieldOrPropertyType);

										}
									}
									else
									{
										var value = stream.ReadDelta(memberInfo.FieldOrPropertyType, fieldDelta[memberInfo], syncAttributes.Bits);
										value = UnresolvedReference.ResolveAndSetValue(component, value, memberInfo);
									}
								}
								else
								{
									var value = stream.Read(memberInfo.FieldOrPropertyType, syncAttributes.Bits);
								}
							}
						}
					}
					else
					{
						if (!reliable)
						{
							var value = stream.Read(memberInfo.FieldOrPropertyType, syncAttributes.Bits);
							UnresolvedReference.ResolveAndSetValue(component, value, memberInfo);
						}
					}
				}
			}
		}


		/// <summary>
		/// Conditional: calls to this method are compiled only when ENABLE_PROFILER is defined.
		/// </summary>
		[System.Diagnostics.ConditionalAttribute("ENABLE_PROFILER")]
		public void PushEvent(string name)
		{
			if( !this.EnableNetworkProfiling )
			{
				return;
			}
		}

		[System.Diagnostics.ConditionalAttribute("ENABLE_PROFILER")]
		public void PopEvent()
		{
			if( !this.EnableNetworkProfiling )
			{
				return;
			}
		}

		[System.Diagnostics.ConditionalAttribute("ENABLE_PROFILER")]
		public void EnableProfiling(BitStream stream, bool enable)
		{
			if( stream == null )
			{
				return;
			}

			stream.EnableProfiling = this.EnableNetworkProfiling && enable;
		}

		/// <summary>
		/// Writer counterpart of SyncToGameObject. Reliable members are first written into each
		/// stream's BufferStream. Only streams where a member changed get the component's type and
		/// id followed by that buffer, so unchanged components add no reliable bytes. Unreliable
		/// members of active components are written every pass.
		/// </summary>
		private void SyncFromGameObject(int key, GameObject go, List<SynchronizationStreams> allStreams, CancellationToken ct)
		{
			List<Connection> all = allStreams.Select(x => x.Connection).ToList();

			HashSet<SynchronizationStreams> dirtyStreams = new HashSet<SynchronizationStreams>();

			foreach (var pair in AllComponentToSyncFrom(go, allStreams))
			{
				var active = pair.Key.Active;

				Component component = pair.Key;
				List<SynchronizationStreams> streams = pair.Value;

				dirtyStreams.Clear();

				streams.ForEach(x =>
				{
					x.BufferStream.Clear();
				});

				SyncInfo syncInfo = GetSyncInfo(component);
				bool notFirst = false;
				foreach (SyncMemberInfo fieldInfo in syncInfo.SyncMembers)
				{
					if (ct.IsCancellationRequested)
						return;

					FieldOrPropertyInfo memberInfo = fieldInfo.FieldOrProperty;
					SyncAttribute syncAttributes = fieldInfo.SyncAttribute;

					int? bits = syncAttributes.Bits;
					// Cleared per member, so CacheValue serializes this value once for all
					// connections.
					cachedSerializedValue.Clear();

					object value = memberInfo.GetValue(component);
					var type = memberInfo.FieldOrPropertyType;
					if (syncAttributes.Reliable)
					{
						if(Verbose)
						{
							Logs.Log.TraceMessage("[SERVER - Reliable]Send: {0}::{1} {2} = {3}",
							   args: new object[4]
							   {
								 GetGameObjectNetworkId(component.GameObject),
								 component.GetType().Name,
								 memberInfo.Name,
								 value
							   });
						}

						foreach (SynchronizationStreams stream in streams)
						{
							if (stream.ReliableStream != null)
							{
							    bool valueChanged;
							    bool supportsDeltaSync = stream.ReliableStream.SupportsDeltaSynchronization(type);
                                var packetStream = stream.BufferStream;
                                var fieldDelta = stream.Settings?.GetCacheForComponent(component);

                                // With UseStreamCompare, the member counts as changed unless
                                // comparison with the cached context shows otherwise; other
                                // members use the connection's dirty flag.
                                if (syncAttributes.UseStreamCompare)
                                {
                                    valueChanged = true;
                                }
                                else
                                {
                                    valueChanged = IsPropertyMemberDirtyForConnection(component, memberInfo.Name, stream.Connection);
                                }

								if (!supportsDeltaSync)
								{
									if (syncAttributes.UseStreamCompare || DirtyFlagCacheValidation)
									{
										CacheValue(bits, value, type);
									}
								}

								if (!supportsDeltaSync && DirtyFlagCacheValidation && !syncAttributes.UseStreamCompare)// Validation enforced.
								{
									bool debugValueChanged = fieldDelta.ContainsKey(memberInfo) ? !((fieldDelta[memberInfo] as BitStream.SerializationContextBitstreamDeltaCache)?.Bitstream == cachedSerializedValue) : true;
								}

								if (syncAttributes.UseStreamCompare && fieldDelta?.ContainsKey(memberInfo) == true)
								{
									if ((fieldDelta[memberInfo] as BitStream.SerializationContextBitstreamDeltaCache) != null)
									{
										CacheValue(bits, value, type);
										valueChanged = fieldDelta[memberInfo].DidValueChange(cachedSerializedValue);
									}
									else
									{
										valueChanged = fieldDelta[memberInfo].DidValueChange(value);
									}
								}

								packetStream.WriteBool(valueChanged);

								if (valueChanged)
								{
									if (fieldDelta != null)
									{
										ISerializationContext delta = null;

										// When the context reports that a full write is needed, it
										// is dropped, so fullValue below becomes true and a new
										// context is made.
										if (supportsDeltaSync && fieldDelta.TryGetValue(memberInfo, out delta) && delta.IsFullWriteRequired(value))
										{
											fieldDelta.Remove(memberInfo);
										}

										bool fullValue = !fieldDelta.ContainsKey(memberInfo);
										packetStream.WriteBool(fullValue);
										dirtyStreams.Add(stream);

										if (!supportsDeltaSync)
										{
											if (syncAttributes.UseStreamCompare)
											{
												if(!fieldDelta.ContainsKey(memberInfo))
												{
													fieldDelta[memberInfo] = stream.ReliableStream.MakeSerializationContext(type);
												}
												CacheValue(bits, value, type);
												fieldDelta[memberInfo].Initialize(cachedSerializedValue, memberInfo.FieldOrPropertyType);
												packetStream.Write(cachedSerializedValue);
											}
											else
											{
												WriteAndCacheValue(bits, value, type, packetStream);
												if (MainLoop.IsEditor)
												{
													if (!fieldDelta.ContainsKey(memberInfo))
													{
														fieldDelta[memberInfo] = stream.ReliableStream.MakeSerializationContext(type);
													}
													object valueToInit = value;
													if (fieldDelta[memberInfo] as BitStream.SerializationContextBitstreamDeltaCache != null)
													{
														valueToInit = cachedSerializedValue;
													}
													fieldDelta[memberInfo].Initialize(valueToInit, memberInfo.FieldOrPropertyType);
												}
											}
										}
										else
										{
											// The first write of a delta-capable member sends the
											// full value and creates its context; later writes
											// send only the delta.
											if (!fieldDelta.ContainsKey(memberInfo))
											{
												WriteAndCacheValue(bits, value, type, packetStream);
												fieldDelta[memberInfo] = stream.ReliableStream.MakeSerializationContext(type);
												object valueToInit = value;
												if (fieldDelta[memberInfo] as BitStream.SerializationContextBitstreamDeltaCache != null)
												{
													valueToInit = cachedSerializedValue;
												}
												fieldDelta[memberInfo].Initialize(valueToInit, memberInfo.FieldOrPropertyType);
											}
											else
											{
												packetStream.WriteDelta(value, type, fieldDelta[memberInfo]);
											}
										}
									}
									else
									{
										WriteAndCacheValue(bits, value, type, packetStream);
									}
								}
							}
						}

						// Once every stream has been written, the member's dirty flag is cleared
						// for every connection in the cache.
						if (!syncAttributes.UseStreamCompare)
						{
							SetComponentPropertyDirtyValue(component, memberInfo.Name, false);
						}
					}
					else
					{
						if (active)
						{
							foreach (SynchronizationStreams stream in streams.Where(x => x.UnreliableStream != null))
							{
								// The type and id header goes once per component into unreliable
								// streams, before its first unreliable member.
								if (!notFirst)
								{
									stream.UnreliableStream.Write(component.GetType());
									stream.UnreliableStream.WriteInt(component.GetNetworkId());
								}

								stream.UnreliableStream.Write(value, type, bits);

							}

							notFirst = true;
						}
					}
				}

				foreach (var stream in dirtyStreams)
				{
					stream.ReliableStream.Write(component.GetType());
					stream.ReliableStream.WriteInt(component.GetNetworkId());
					stream.ReliableStream.Write(stream.BufferStream);
				}
			}
		}

		private void WriteAndCacheValue(int? bits, object value, Type type, BitStream bufferStream)
		{
			CacheValue(bits, value, type);
			bufferStream.Write(cachedSerializedValue);
		}

		/// <summary>
		/// Writes only into an empty cache, so repeated calls for the same member reuse the first
		/// serialization.
		/// </summary>
		private void CacheValue(int? bits, object value, Type type)
		{
			if (cachedSerializedValue.IsEmpty)
			{
				cachedSerializedValue.Write(value, type, bits);
			}
		}

		#endregion // Private Methods (Synchronization)
		#endregion // Sending / Receiving
		#endregion // Public Methods

		#region RPC utils
		/// <summary>
		/// Defers the RPC until the first constant update after loading.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		private void ExecuteRPCOnLoad(RPC rpc, RemoteSource context = null)
		{
			this.ValidateRestrictedCommandSource(context, "ExecuteRPCOnLoad");
			if (this.RemoteCommand()
				.CheckAndInvoke(rpc))
				return;

			RPCToExecuteOnLoad.Enqueue(rpc);
		}

		/// <summary>
		/// Target of the first command in InitializationFrame; every RPC in the list waits in
		/// RPCToExecuteOnLoad.
		/// </summary>
		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		private void ExecuteRPCsOnLoad(List<RPC> rpcList, RemoteSource context = null)
		{
			this.ValidateRestrictedCommandSource(context, "ExecuteRPCsOnLoad");
			if (this.RemoteCommand()
				.CheckAndInvoke(rpcList))
				return;

			foreach (RPC rpc in rpcList)
			{
				RPCToExecuteOnLoad.Enqueue(rpc);
			}
		}

		[Remote(RemoteAttribute.Permission.Any, RemoteAttribute.Permission.Any, true)]
		private void DummyRPC()
		{
			this.RemoteCommand()
				.CheckAndInvoke();
		}

		public RemoteAttribute GetRPCAttribute(int methodID, Type componentType)
		{
			return GetRPC(methodID, componentType).RemoteAttribute;
		}

		public ParameterInfo[] GetRPCMethodParameters(int methodIndex, Type componentType)
		{
			return GetRPC(methodIndex, componentType).Parameters;
		}

		/// <summary>
		/// Throws KeyNotFoundException when the type has no RPC with that index.
		/// </summary>
		public static RPCInfo GetRPC(int methodIndex, Type componentType)
		{
			RPCInfo meth;
			if (!GetRPCs(componentType).RPCs.TryGetValue(methodIndex, out meth))
			{
				throw new KeyNotFoundException(string.Format("RPC with ID {0} does not exists for type {1}", methodIndex, componentType));
			}

			return meth;
		}
		#endregion // Private Methods (Utils)

		#region Private Methods (Attributes)

		/// <summary>
		/// False when any component in AllComponents is an UnsynchronizableComponent; otherwise
		/// true if some component is synchronizable.
		/// </summary>
		private bool IsSynchronizable(GameObject go)
		{
			if (go.AllComponents.OfType<UnsynchronizableComponent>().Any())
			{
				return false;
			}

			return go.Components.Any(component => GetSyncInfo(component).Synchronizable);
		}

		private bool IsSynchronizable(Component component)
		{
			if (component.GameObject.GetComponent<UnsynchronizableComponent>() != null)
			{
				return false;
			}

			return GetSyncInfo(component).Synchronizable;
		}

		protected static SyncInfo GetSyncInfo(Component component)
		{
			return GetSyncInfo(component.GetType());
		}

		/// <summary>
		/// GetOrAdd may run the factory more than once under contention, but only one SyncInfo is
		/// stored per type.
		/// </summary>
		public static SyncInfo GetSyncInfo(Type componentType)
		{
			return componentsSyncInfo.GetOrAdd(componentType, type => new SyncInfo(type));
		}

		private static SyncInfo GetRPCs(Type componentType)
		{
			return GetSyncInfo(componentType);
		}

		private static SyncInfo GetRPCs(Component component)
		{
			return GetRPCs(component.GetType());
		}

		private static ConcurrentDictionary<Type, SyncMemberInfo> enabledPropertyCache = new ConcurrentDictionary<Type, SyncMemberInfo>();

		#endregion

		#region Networking - Dirty Attribute Cache

		protected void AddAllComponentPropertiesToDirtyAttributeCache()
		{
			AllSynchronizedObject.ForEach(o => o.Value.Components.ForEach(c => this.AddComponentPropertiesToDirtyAttributeCache(GetSyncInfo(c), c)));
		}

		protected void RemoveAllComponentPropertiesToDirtyAttributeCache()
		{
			AllSynchronizedObject.ForEach(o => o.Value.Components.ForEach(c => this.RemoveComponentPropertiesFromDirtyAttributeCache(c)));
		}

		/// <summary>
		/// Components already in the cache are skipped. Notification members mark themselves dirty
		/// on change. Property-changed members also watch a nested value that raises
		/// PropertyChanged. Members that need a dirty cache start dirty for each opened connection,
		/// so a new component is sent in full.
		/// </summary>
		private void AddComponentPropertiesToDirtyAttributeCache(SyncInfo syncInfo, Component component)
		{
			if (!this.IsComponentInDirtyAttributeCache(component))
			{
				if (syncInfo.SyncByNotification.Any())
				{
					component.PropertyChanged += this.Component_PropertyChanged;
				}

				if (syncInfo.SyncByPropertyChanged.Any())
				{
					component.PropertyChanged += this.SyncByProperty_PropertyChanged;
					foreach (SyncMemberInfo syncMemberInfo in syncInfo.SyncByPropertyChanged)
					{
						this.RegisterSyncByProperty(component, syncMemberInfo);
					}
				}

				// This is used to avoid streaming dirty flagged properly from conections that are not yet fully synced.
				if (syncInfo.SyncRequireDirtyCache.Any())
				{
					var connections = this.SyncSettings.Keys.Where(x => x.State == Connection.ConnectionState.Opened);

					this.dirtyAttributeCache[component] = syncInfo.SyncRequireDirtyCache.ToDictionary(k => k.FieldOrProperty.Name, x => connections.ToDictionary(c => c, c => true));
				}
			}
		}

		private void RemoveComponentPropertiesFromDirtyAttributeCache(Component component)
		{
			this.dirtyAttributeCache.Remove(component);

			component.PropertyChanged -= this.Component_PropertyChanged;
			component.PropertyChanged -= this.SyncByProperty_PropertyChanged;

			foreach (SyncMemberInfo syncMemberInfo in GetSyncInfo(component).SyncByPropertyChanged)
			{
				this.UnRegisterSyncByProperty(component, syncMemberInfo);
			}
		}

		private void RegisterSyncByProperty(Component component, SyncMemberInfo syncMemberInfo)
		{
			object value = syncMemberInfo.FieldOrProperty.GetValue(component);
			if (value != null && value is INotifyPropertyChanged)
			{
				((INotifyPropertyChanged)value).PropertyChanged += this.SynchronizationComponent_PropertyChanged;
				this.componentForProperty[(INotifyPropertyChanged)value] = new KeyValuePair<Component, SyncMemberInfo>(component, syncMemberInfo);
			}
		}

		/// <summary>
		/// Finds the watched value by linear search over component and member name, then unhooks
		/// it.
		/// </summary>
		private void UnRegisterSyncByProperty(Component component, SyncMemberInfo info)
		{
			var propertyName = info.FieldOrProperty.Name;
			var pair = this.componentForProperty.FirstOrDefault(x => x.Value.Key == component && x.Value.Value.FieldOrProperty.Name == propertyName);
			if (pair.Key != null)
			{
				pair.Key.PropertyChanged -= this.SynchronizationComponent_PropertyChanged;
				this.componentForProperty.Remove(pair.Key);
			}
		}

		private void SynchronizationComponent_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			KeyValuePair<Component, SyncMemberInfo> pair;
			if (this.componentForProperty.TryGetValue(sender as INotifyPropertyChanged, out pair))
			{
				this.SetComponentPropertyDirty(pair.Key, pair.Value.FieldOrProperty.Name);
			}
		}

		private bool IsComponentInDirtyAttributeCache(Component component)
		{
			return this.dirtyAttributeCache.ContainsKey(component);
		}

		/// <summary>
		/// False for components or properties that are not tracked. TryGetValue overwrites the
		/// initial true, so a connection missing from the map also gives false.
		/// </summary>
		private bool IsPropertyMemberDirtyForConnection(Component component, string propertyName, Connection connection)
		{
			if (this.dirtyAttributeCache.ContainsKey(component) && this.dirtyAttributeCache[component].ContainsKey(propertyName))
			{
				bool result = true;
				this.dirtyAttributeCache[component][propertyName].TryGetValue(connection, out result);
				return result;
			}

			return false;
		}

		/// <summary>
		/// The member was replaced, so the watcher moves from the old value to the new one around
		/// the dirty mark.
		/// </summary>
		private void SyncByProperty_PropertyChanged(Component sender, string propertyName)
		{
			SyncMemberInfo syncMemberInfo;
			if (GetSyncInfo(sender).SyncMemberInfoByPropertyName.TryGetValue(propertyName, out syncMemberInfo))
			{
				this.UnRegisterSyncByProperty(sender, syncMemberInfo);
				this.SetComponentPropertyDirty(sender, syncMemberInfo.FieldOrProperty.Name); // Required to use FieldOrProperty.Name instead of propertyName
				this.RegisterSyncByProperty(sender, syncMemberInfo);
			}
		}

		private void Component_PropertyChanged(Component sender, string propertyName)
		{
			this.SetComponentPropertyDirty(sender, propertyName);
		}

		public void SetComponentPropertyDirty(Component component, string propertyName)
		{
			this.SetComponentPropertyDirtyValue(component, propertyName);
		}

		/// <summary>
		/// Only the server tracks dirt; the flag is set for every connection, and only a true value
		/// requests a synchronization.
		/// </summary>
		public void SetComponentPropertyDirtyValue(Component component, string propertyName, bool value = true)
		{
			if (SceneExtentions.IsServer(this.World) && this.dirtyAttributeCache.ContainsKey(component) && this.dirtyAttributeCache[component].ContainsKey(propertyName))
			{
				var data = this.dirtyAttributeCache[component][propertyName];
				foreach(var key in data.Keys.ToList())
				{
					data[key] = value;
				}
				if (value)
				{
					this.RequestSynchronization();
				}
			}
		}

		/// <summary>
		/// Same as SetComponentPropertyDirtyValue, but for one connection, which is added to the
		/// map if absent.
		/// </summary>
		public void SetComponentPropertyDirty(Connection connection, Component component, string propertyName, bool value = true)
		{
			if (SceneExtentions.IsServer(this.World) && this.dirtyAttributeCache.ContainsKey(component) && this.dirtyAttributeCache[component].ContainsKey(propertyName))
			{
				this.dirtyAttributeCache[component][propertyName][connection] = value;
				if (value)
				{
					this.RequestSynchronization();
				}
			}
		}

		/// <summary>
		/// Called when a server connection closes, so flags are no longer kept for it.
		/// </summary>
		private void RemoveConnectionFromDirtyAttributeCache(Connection connection)
		{
			foreach (var properties in dirtyAttributeCache.Values)
			{
				foreach (var map in properties.Values)
				{
					map.Remove(connection);
				}
			}
		}

		/// <summary>
		/// Marks every tracked property dirty for the connection and requests a pass, so the next
		/// Synchronize resends everything to it.
		/// </summary>
		protected void ResetDirtyAttributeCacheForConnection(Connection connection)
		{
			foreach (var properties in dirtyAttributeCache.Values)
			{
				foreach (var map in properties.Values)
				{
					map[connection] = true;
				}
			}
			this.RequestSynchronization();
		}

		/// <summary>
		/// Gives a newly synchronized connection a dirty flag for every tracked property, which
		/// makes its first pass send full state.
		/// </summary>
		private void AddConnectionToDirtyAttributeCache(Connection connection)
		{
			foreach (var properties in dirtyAttributeCache.Values)
			{
				foreach (var map in properties.Values)
				{
					map[connection] = true;
				}
			}
			this.RequestSynchronization();
		}
		#endregion // Private Methods (Networking - Dirty Attribute Cache)

		#endregion //Private Methods
	}
}
