// Stand-in of the engine's replication metadata: sync attributes, per-type sync info, per-connection settings and streams, observable collections, creation settings and the lockstep commander.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using System.Reflection;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	/// <summary>A synchronized member, sent unreliably each synchronization.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class SyncAttribute : Attribute
	{
		public enum DirtyAttributeMode
		{
			/// <summary>Dirty when the component raises PropertyChanged with the member's name.</summary>
			Notification,
			/// <summary>Dirty when the member's value (an INotifyPropertyChanged) raises PropertyChanged.</summary>
			PropertyChanged,
			/// <summary>Dirty only through SetComponentPropertyDirty.</summary>
			Manual,
		}

		public SyncAttribute(int bits = -1)
		{
			Bits = bits < 0 ? (int?)null : bits;
		}

		public virtual bool Reliable => false;
		public int? Bits { get; protected set; }
		public bool UseStreamCompare { get; protected set; }
		public DirtyAttributeMode Mode { get; protected set; } = DirtyAttributeMode.Notification;
	}

	/// <summary>A synchronized member, sent reliably when dirty (or changed, with useStreamCompare).</summary>
	public class SyncReliableAttribute : SyncAttribute
	{
		public SyncReliableAttribute(bool useStreamCompare = false, int bits = -1, DirtyAttributeMode mode = DirtyAttributeMode.Notification) : base(bits)
		{
			UseStreamCompare = useStreamCompare;
			Mode = mode;
		}

		public override bool Reliable => true;
	}

	public class SynchronizationException : Exception
	{
		public SynchronizationException(string message, Exception innerException) : base(message, innerException) { }
	}

	public interface ISynchronizable
	{
		bool SynchronizeForConnection(Connection connection);
	}

	/// <summary>A component that keeps its game object out of synchronization.</summary>
	public class UnsynchronizableComponent : Component
	{
	}

	public class SyncMemberInfo
	{
		public SyncMemberInfo(FieldOrPropertyInfo member, SyncAttribute attribute)
		{
			FieldOrProperty = member;
			SyncAttribute = attribute;
		}

		public FieldOrPropertyInfo FieldOrProperty { get; }
		public SyncAttribute SyncAttribute { get; }
	}

	/// <summary>What a component type synchronizes: its [Sync] members and its [Remote] methods.</summary>
	public class SyncInfo
	{
		public SyncInfo(Type type)
		{
			var hierarchy = new List<Type>();
			for (var t = type; t != null && t != typeof(object); t = t.BaseType) hierarchy.Insert(0, t);
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (var t in hierarchy)
			{
				var members = t.GetFields(flags).Cast<MemberInfo>().Concat(t.GetProperties(flags)).OrderBy(m => m.MetadataToken);
				foreach (var m in members)
				{
					var attribute = m.GetCustomAttribute<SyncAttribute>();
					if (attribute == null) continue;
					var member = m is FieldInfo f ? new FieldOrPropertyInfo(f) : new FieldOrPropertyInfo((PropertyInfo)m);
					SyncMembers.Add(new SyncMemberInfo(member, attribute));
				}
			}
			int index = 0;
			foreach (var m in hierarchy.SelectMany(t => t.GetMethods(flags)).Where(m => m.GetCustomAttribute<RemoteAttribute>() != null).OrderBy(m => m.DeclaringType.FullName).ThenBy(m => m.Name).ThenBy(m => m.GetParameters().Length))
			{
				RPCs[index++] = new RPCInfo(m);
			}
			foreach (var m in SyncMembers) SyncMemberInfoByPropertyName[m.FieldOrProperty.Name] = m;
		}

		public List<SyncMemberInfo> SyncMembers { get; } = new List<SyncMemberInfo>();
		public Dictionary<int, RPCInfo> RPCs { get; } = new Dictionary<int, RPCInfo>();
		public Dictionary<string, SyncMemberInfo> SyncMemberInfoByPropertyName { get; } = new Dictionary<string, SyncMemberInfo>();

		public bool Synchronizable => SyncMembers.Count > 0;
		public bool NeedNetworkId => Synchronizable || RPCs.Count > 0;
		public IEnumerable<SyncMemberInfo> SyncByNotification => SyncMembers.Where(m => m.SyncAttribute.Reliable && m.SyncAttribute.Mode == SyncAttribute.DirtyAttributeMode.Notification);
		public IEnumerable<SyncMemberInfo> SyncByPropertyChanged => SyncMembers.Where(m => m.SyncAttribute.Reliable && m.SyncAttribute.Mode == SyncAttribute.DirtyAttributeMode.PropertyChanged);
		public IEnumerable<SyncMemberInfo> SyncRequireDirtyCache => SyncMembers.Where(m => m.SyncAttribute.Reliable && !m.SyncAttribute.UseStreamCompare);
	}

	/// <summary>What a connection receives, and the last values sent to it per component.</summary>
	public class SynchronizationSettings
	{
		readonly Dictionary<Component, Dictionary<FieldOrPropertyInfo, ISerializationContext>> caches = new Dictionary<Component, Dictionary<FieldOrPropertyInfo, ISerializationContext>>();

		public SynchronizationSettings(World world)
		{
			World = world;
		}

		public World World { get; }
		public bool SynchronizeReliable { get; set; }
		public bool SynchronizeUnReliable { get; set; }
		public bool SynchronizeRPC { get; set; }

		public Dictionary<FieldOrPropertyInfo, ISerializationContext> GetCacheForComponent(Component component)
		{
			if (!caches.TryGetValue(component, out var cache))
			{
				caches[component] = cache = new Dictionary<FieldOrPropertyInfo, ISerializationContext>();
			}
			return cache;
		}

		public void ClearCacheForComponent(Component component) => caches.Remove(component);
		public void Clear() => caches.Clear();
	}

	/// <summary>
	/// The packets of one synchronization for one connection. Each game object goes in as its key, the
	/// length and the bytes its components wrote.
	/// </summary>
	public class SynchronizationStreams
	{
		readonly World world;
		int key;

		public SynchronizationStreams(World world, Connection connection, SynchronizationSettings settings, bool reliable, bool unreliable)
		{
			this.world = world;
			Connection = connection;
			Settings = settings;
			if (reliable && settings.SynchronizeReliable) ReliableStream = new BitStream(world.BitstreamContext, BitStream.AccessMode.Write);
			if (unreliable && settings.SynchronizeUnReliable) UnreliableStream = new BitStream(world.BitstreamContext, BitStream.AccessMode.Write);
			BufferStream = new BitStream(world.BitstreamContext, BitStream.AccessMode.Write);
		}

		public Connection Connection { get; }
		public SynchronizationSettings Settings { get; }
		public BitStream ReliableStream { get; }
		public BitStream UnreliableStream { get; }
		public BitStream BufferStream { get; }
		public NetworkPacket ReliableSyncPacket { get; private set; }
		public NetworkPacket UnreliableSyncPacket { get; private set; }

		public void BeginWritingGameObject(int key)
		{
			this.key = key;
			ReliableStream?.Clear();
			UnreliableStream?.Clear();
		}

		public void FinishWritingGameObject(SynchronizationComponent synchronization)
		{
			if (ReliableStream != null && !ReliableStream.IsEmpty)
			{
				ReliableSyncPacket = ReliableSyncPacket ?? NewPacket(true);
				Append(ReliableSyncPacket, ReliableStream);
			}
			if (UnreliableStream != null && !UnreliableStream.IsEmpty)
			{
				UnreliableSyncPacket = UnreliableSyncPacket ?? NewPacket(false);
				Append(UnreliableSyncPacket, UnreliableStream);
			}
		}

		NetworkPacket NewPacket(bool reliable)
		{
			var packet = NetworkPacket.CreatePacket(world, NetworkPacketType.Synchronization);
			packet.BitStream.WriteBool(reliable);
			return packet;
		}

		void Append(NetworkPacket packet, BitStream stream)
		{
			var bytes = stream.ToArray();
			packet.BitStream.WriteInt(key);
			packet.BitStream.WriteInt(bytes.Length, 3);
			packet.BitStream.Write(bytes);
		}
	}

	/// <summary>Where a synchronized game object is created on the client.</summary>
	public class GameObjectCreationSettings
	{
		public string Template { get; set; }
		public string Name { get; set; }
		public UnresolvedGameObject Parent { get; set; }
		public Vector3 Position { get; set; }
		public Quaternion Rotation { get; set; }
		public bool Disabled { get; set; }
	}

	public class UnresolvedReference
	{
		/// <summary>Resolves references that came as paths, then sets the member of the component to the value.</summary>
		public static object ResolveAndSetValue(Component component, object value, FieldOrPropertyInfo member)
		{
			if (value is UnresolvedGameObject unresolved && member.FieldOrPropertyType == typeof(GameObject))
			{
				value = unresolved.Resolve();
			}
			member.SetValue(component, value);
			return value;
		}
	}

	/// <summary>A game object named by its path, found in the world when asked.</summary>
	public class UnresolvedGameObject
	{
		readonly World world;

		public UnresolvedGameObject() { }

		public UnresolvedGameObject(GameObject gameObject)
		{
			world = gameObject?.World;
			Path = gameObject?.Path;
		}

		public UnresolvedGameObject(World world, string path)
		{
			this.world = world;
			Path = string.IsNullOrEmpty(path) ? null : path;
		}

		public string Path { get; }
		public bool CanResolve => Path != null && world?.FindGameObject(Path) != null;
		public object Resolve() => Path == null ? null : world?.FindGameObject(Path);
	}

	/// <summary>A registered game object on the server: whether it synchronizes and which of its components do.</summary>
	public class GameObjectSyncInfo
	{
		readonly HashSet<Component> components = new HashSet<Component>();
		readonly int id;
		bool allowSynchronization = true;
		bool synchronizable;

		public GameObjectSyncInfo(GameObject gameObject, int id)
		{
			GameObject = gameObject;
			this.id = id;
			gameObject.ActiveChanged += GameObject_ActiveChanged;
		}

		public GameObject GameObject { get; }
		public bool HasComponents => components.Count > 0;
		public bool IsSynchronizable => synchronizable;

		public bool AllowSynchronization
		{
			get => allowSynchronization;
			set { allowSynchronization = value; Refresh(null); }
		}

		public event Action<GameObjectSyncInfo> StatusChanged;
		public event Action<GameObjectSyncInfo, Component> SynchronizableChanged;

		void GameObject_ActiveChanged() => StatusChanged?.Invoke(this);

		public void AddComponent(Component component) { components.Add(component); Refresh(component); }
		public void RemoveComponent(Component component) { components.Remove(component); Refresh(component); }

		void Refresh(Component component)
		{
			bool now = allowSynchronization && GameObject.GetComponent<UnsynchronizableComponent>() == null
				&& components.Any(c => SynchronizationComponent.GetSyncInfo(c.GetType()).Synchronizable);
			if (now != synchronizable)
			{
				synchronizable = now;
				SynchronizableChanged?.Invoke(this, component);
			}
		}

		public void Unregister() => GameObject.ActiveChanged -= GameObject_ActiveChanged;
	}

	#region Observable collections
	public class SynchronizationFriendlyList<T> : Collection<T>, INotifyPropertyChanged, INotifyCollectionChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;
		public event NotifyCollectionChangedEventHandler CollectionChanged;

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			if (item is INotifyPropertyChanged n) n.PropertyChanged += Item_PropertyChanged;
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
		}

		protected override void RemoveItem(int index)
		{
			var item = this[index];
			base.RemoveItem(index);
			if (item is INotifyPropertyChanged n) n.PropertyChanged -= Item_PropertyChanged;
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
		}

		protected override void SetItem(int index, T item)
		{
			var old = this[index];
			base.SetItem(index, item);
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, old, index));
		}

		protected override void ClearItems()
		{
			base.ClearItems();
			Changed(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		void Item_PropertyChanged(object sender, PropertyChangedEventArgs e) => PropertyChanged?.Invoke(sender, e);

		void Changed(NotifyCollectionChangedEventArgs e)
		{
			CollectionChanged?.Invoke(this, e);
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
		}
	}

	public class SynchronizationFriendlyHashSet<T> : IEnumerable<T>, INotifyCollectionChanged
	{
		readonly HashSet<T> set = new HashSet<T>();

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public int Count => set.Count;
		public bool Contains(T item) => set.Contains(item);

		public bool Add(T item)
		{
			if (!set.Add(item)) return false;
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
			return true;
		}

		public bool Remove(T item)
		{
			if (!set.Remove(item)) return false;
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
			return true;
		}

		public int RemoveWhere(Predicate<T> match)
		{
			var removed = set.Where(x => match(x)).ToList();
			removed.ForEach(x => Remove(x));
			return removed.Count;
		}

		public void Clear()
		{
			set.Clear();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void ForEach(Action<T> action) => set.ToList().ForEach(action);

		public IEnumerator<T> GetEnumerator() => set.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class SynchronizationFriendlyDictionary<TKey, TValue> : IDictionary<TKey, TValue>, INotifyCollectionChanged
	{
		readonly Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

		public event NotifyCollectionChangedEventHandler CollectionChanged;

		public TValue this[TKey key]
		{
			get => dictionary[key];
			set
			{
				bool replace = dictionary.TryGetValue(key, out var old);
				dictionary[key] = value;
				var item = new KeyValuePair<TKey, TValue>(key, value);
				CollectionChanged?.Invoke(this, replace
					? new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, new KeyValuePair<TKey, TValue>(key, old))
					: new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
			}
		}

		public ICollection<TKey> Keys => dictionary.Keys;
		public ICollection<TValue> Values => dictionary.Values;
		public int Count => dictionary.Count;
		public bool IsReadOnly => false;

		public void Add(TKey key, TValue value) => this[key] = value;
		public void Add(KeyValuePair<TKey, TValue> item) => this[item.Key] = item.Value;
		public bool ContainsKey(TKey key) => dictionary.ContainsKey(key);
		public bool Contains(KeyValuePair<TKey, TValue> item) => ((IDictionary<TKey, TValue>)dictionary).Contains(item);
		public bool TryGetValue(TKey key, out TValue value) => dictionary.TryGetValue(key, out value);
		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int index) => ((IDictionary<TKey, TValue>)dictionary).CopyTo(array, index);

		public bool Remove(TKey key)
		{
			if (!dictionary.TryGetValue(key, out var old)) return false;
			dictionary.Remove(key);
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new List<KeyValuePair<TKey, TValue>> { new KeyValuePair<TKey, TValue>(key, old) }));
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item) => Remove(item.Key);

		public void Clear()
		{
			dictionary.Clear();
			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => dictionary.ToList().GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
	#endregion

	/// <summary>A value the server fills in for a command (cached until the frame ran).</summary>
	public class ServerData
	{
		public ServerData() { }

		public ServerData(World world, object data)
		{
			Data = data;
		}

		public object Data { get; set; }

		public void DeleteCachedData() => Data = null;
	}

	/// <summary>Marks the network as alive (reset by each packet received).</summary>
	public static class Watchdog
	{
		public class Timer
		{
			public DateTime LastKeepAlive { get; private set; } = DateTime.UtcNow;
			public void KeepAlive() => LastKeepAlive = DateTime.UtcNow;
		}

		public static readonly Timer NetworkTimer = new Timer();
	}

	/// <summary>Runs frames of commands in order, the same on every peer (lockstep); disabled unless a game enables it.</summary>
	[Component("Network/Commander", true)]
	public class CommanderComponent : Component
	{
		public class Frame
		{
			Frame() { }

			public Frame(int frameId)
			{
				FrameId = frameId;
			}

			public int FrameId { get; set; }
			public Queue<RPC> Commands { get; set; } = new Queue<RPC>();

			public void AddCommand(string name, Component component, params object[] args)
			{
				Commands.Enqueue(new RPC(name, component, args));
			}
		}

		public delegate void FrameFunction(object sender, Frame frame);

		readonly SortedDictionary<int, Frame> frames = new SortedDictionary<int, Frame>();
		Frame nextFrame;

		public event FrameFunction FrameFailed;
		public event FrameFunction FrameExecuted;

		public Queue<Frame> PastFrames { get; } = new Queue<Frame>();
		public int FrameId { get; private set; }
		public bool IsExecutingFrame { get; private set; }
		public DateTime TimeStamp { get; private set; } = DateTime.UtcNow;
		public int RandomSeed { get; private set; }
		public int State { get; private set; }

		public void AddFrame(Frame frame) => frames[frame.FrameId] = frame;
		public void Seek(int frameId) => FrameId = frameId;

		public void AddCommand(RPC command)
		{
			nextFrame = nextFrame ?? new Frame(FrameId + 1);
			nextFrame.Commands.Enqueue(command);
		}

		public void SetTimeStamp(DateTime timeStamp) => TimeStamp = timeStamp;
		public void SetRandomSeed(int seed) => RandomSeed = seed;
		public void SetState(int state) => State = state;

		/// <summary>Runs the frames due, from the current frame id on.</summary>
		public void CommanderUpdate()
		{
			if (nextFrame != null)
			{
				AddFrame(nextFrame);
				PastFrames.Enqueue(nextFrame);
				nextFrame = null;
			}
			while (frames.TryGetValue(FrameId, out var frame))
			{
				frames.Remove(FrameId);
				IsExecutingFrame = true;
				try
				{
					foreach (var command in frame.Commands.ToList()) command.Execute();
					FrameExecuted?.Invoke(this, frame);
				}
				catch (Exception)
				{
					FrameFailed?.Invoke(this, frame);
				}
				finally
				{
					IsExecutingFrame = false;
				}
				FrameId++;
			}
		}

		public override void OnConstantUpdate()
		{
			base.OnConstantUpdate();
			CommanderUpdate();
		}
	}

	/// <summary>The frames of a played level, to play them again.</summary>
	public class Replay
	{
		public Replay() { }

		public Replay(BitStream stream)
		{
			InitializationFrame = stream.Read<CommanderComponent.Frame>();
			Frames = stream.Read<List<CommanderComponent.Frame>>();
		}

		public CommanderComponent.Frame InitializationFrame { get; set; } = new CommanderComponent.Frame(0);
		public List<CommanderComponent.Frame> Frames { get; set; } = new List<CommanderComponent.Frame>();

		public BitStream Serialize(BitStream stream)
		{
			stream.Write(InitializationFrame);
			stream.Write(Frames);
			return stream;
		}
	}

	[Component("Network/Replay", true)]
	public class ReplayComponent : Component
	{
		public enum ReplayModeType
		{
			None,
			Record,
			Play,
		}

		public ReplayModeType ReplayMode { get; set; }
		public Replay Replay { get; private set; }

		public void LoadReplay(Replay replay)
		{
			Replay = replay;
			ReplayMode = ReplayModeType.Play;
		}
	}
}
