// Stand-in of the engine core: World, the tree of game objects and components that runs frames and loads levels.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	public enum PlayMode
	{
		Stopped,
		Loading,
		Run,
		Paused,
		PlayingPaused,
	}

	public class PlayModeChangedEventArgs : EventArgs
	{
		public PlayModeChangedEventArgs(PlayMode oldMode, PlayMode newMode) { OldMode = oldMode; NewMode = newMode; }
		public PlayMode OldMode { get; }
		public PlayMode NewMode { get; }
	}

	/// <summary>Which level to load: a file path or an index in the game's level list.</summary>
	public class LevelArguments
	{
		public string Path { get; private set; }
		public int Index { get; private set; } = -1;
		public object Data { get; set; }

		public static LevelArguments FromFile(string path) => new LevelArguments { Path = path };
		public static LevelArguments FromIndex(int index) => new LevelArguments { Index = index };

		public override string ToString() => Path ?? $"#{Index}";
	}

	public class World : IDisposable, Ixtarex.Util.IRoutedEventNode
	{
		public class ExceptionOccuredArgs : EventArgs
		{
			public ExceptionOccuredArgs(Exception exception) { Exception = exception; }
			public Exception Exception { get; }
			public bool Cancel { get; set; }
		}

		/// <summary>True when the program runs without a screen (a server process).</summary>
		public static bool Headless { get; set; }

		readonly List<Component> toStart = new List<Component>();
		CancellationTokenSource cancellation = new CancellationTokenSource();
		CancellationTokenSource levelCancellation = new CancellationTokenSource();
		PlayMode playMode = PlayMode.Stopped;

		public World(string name = "World")
		{
			Name = name;
			Globals = new GameObject(this, "Globals");
			Root = new GameObject(this, "Root", null, true);
			SceneComponents = new GameObject(this, "SceneComponents", Root);
			GameApplication.Instance?.Worlds.Add(this);
		}

		public string Name { get; set; }

		/// <summary>Null until set: true on a server world, false on a client world.</summary>
		public bool? IsServer { get; set; }

		/// <summary>Components that live as long as the world (they survive level loads).</summary>
		public GameObject Globals { get; }
		/// <summary>The scene root of the loaded level.</summary>
		public GameObject Root { get; private set; }
		/// <summary>The level's own components (UI host, game database...).</summary>
		public GameObject SceneComponents { get; private set; }
		public GameObject LevelComponents => SceneComponents;

		public ApplicationContext Context => GameApplication.Instance?.Context ?? ApplicationContext.Default;
		public TemporaryCache TemporaryCache { get; } = new TemporaryCache();
		public LocalStorageComponent LocalStorage { get; set; } = new LocalStorage(Ixtarex.Engine.LocalStorage.DefaultPath);
		public object BitstreamContext => this;

		public CancellationToken CancellationToken => cancellation.Token;
		public CancellationToken LevelCancellationToken => levelCancellation.Token;

		#region Components
		/// <summary>Creates a component of the given type on the game object; it is created at once and started on the next frame.</summary>
		public Component CreateComponent(Type type, GameObject gameObject, Action<Component> beforeCreate = null)
		{
			var previous = Component.constructingWorld;
			Component.constructingWorld = this;
			Component component;
			try
			{
				component = (Component)Activator.CreateInstance(type, true);
			}
			finally
			{
				Component.constructingWorld = previous;
			}
			component.World = this;
			gameObject.Attach(component);
			beforeCreate?.Invoke(component);
			component.DoCreate();
			if (component.Active)
			{
				component.OnActivate();
			}
			toStart.Add(component);
			OnComponentAdded(component);
			return component;
		}

		internal void DestroyComponent(Component component)
		{
			toStart.Remove(component);
			if (component.Started)
			{
				component.OnStop();
				component.Started = false;
			}
			if (component.Active)
			{
				component.OnDeactivate();
			}
			component.DoDestroy();
			component.GameObject?.Detach(component);
			OnComponentRemoved(component);
		}

		public T AddGlobalComponent<T>() where T : Component => Globals.AddComponent<T>();
		public Component AddGlobalComponent(Type type) => Globals.AddComponent(type);
		public T AddSceneComponent<T>() where T : Component => SceneComponents.AddComponent<T>();

		public T GetGlobalComponent<T>() where T : class => Globals.AllComponents.OfType<T>().FirstOrDefault();

		/// <summary>A component of type T among the world's components, globals first.</summary>
		public T Find<T>() where T : class
		{
			return Globals.AllComponents.OfType<T>().FirstOrDefault() ?? Root.AllComponents.OfType<T>().FirstOrDefault();
		}

		/// <summary>The game object at a path such as "Root/SceneComponents/UI" or "Globals".</summary>
		public GameObject FindGameObject(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			var names = path.Split('/');
			var current = names[0] == Root.Name ? Root : names[0] == Globals.Name ? Globals : null;
			for (int i = 1; i < names.Length && current != null; i++)
			{
				current = current.GetChildByName(names[i], false);
			}
			return current;
		}

		public IEnumerable<Component> AllComponents => Globals.AllComponents.Concat(Root.AllComponents);

		public IEnumerable<T> EnumerateActiveComponents<T>() where T : class
		{
			return AllComponents.Where(c => c.Active).OfType<T>();
		}

		readonly List<ComponentGroup> groups = new List<ComponentGroup>();

		public ComponentGroup GetGroup(Func<Type, bool> filter, ComponentGroupOptions options = ComponentGroupOptions.None)
		{
			var group = new ComponentGroup(this, filter, options);
			groups.Add(group);
			return group;
		}

		void OnComponentAdded(Component component) => groups.ToList().ForEach(g => g.Added(component));
		void OnComponentRemoved(Component component) => groups.ToList().ForEach(g => g.Removed(component));
		#endregion

		#region Typed shortcuts
		public ServerComponent Server => Find<ServerComponent>();
		public ClientComponent Client => Find<ClientComponent>();
		/// <summary>True when the world plays without a server link (no client, or an offline one).</summary>
		public bool IsClientOffline() => Client == null || Client.CurrentClientMode == ClientComponent.ClientMode.Offline;
		public AuthenticationComponent Authentication => Find<AuthenticationComponent>();
		/// <summary>The level's synchronization; every level has one (added to the scene when first asked for).</summary>
		public SynchronizationComponent Synchronization => Find<SynchronizationComponent>() ?? SceneComponents.AddComponent<SynchronizationComponent>();
		public LocalizationComponent Localization => Find<LocalizationComponent>();
		public LocalizationFormatterComponent LocalizationFormatter => Find<LocalizationFormatterComponent>();
		public MatchmakingComponent Matchmaking => Find<MatchmakingComponent>();
		public CrmManagerComponent CRM => Find<CrmManagerComponent>();
		public SocialManagerComponent Social => Find<SocialManagerComponent>();
		public ClanManagerComponent Clan => Find<ClanManagerComponent>();
		public ProfileManagerComponent Profile => Find<ProfileManagerComponent>();
		public ReplayComponent LevelReplay => Find<ReplayComponent>();
		public BrowserComponent Browser => Find<BrowserComponent>();
		public TrackingHitsComponent TrackingHits => Find<TrackingHitsComponent>();
		public CreditsComponent Credits => Find<CreditsComponent>();

		/// <summary>The lockstep commander; every world has one (disabled unless a game enables it).</summary>
		public CommanderComponent Commander => Find<CommanderComponent>() ?? CreateDisabledCommander();

		CommanderComponent CreateDisabledCommander()
		{
			var commander = AddGlobalComponent<CommanderComponent>();
			commander.Enabled = false;
			return commander;
		}
		#endregion

		#region Frames
		public Time DeltaTime { get; private set; }
		public Time TotalTime { get; private set; }
		public Time ConstantDeltaTime { get; set; } = Time.FromMilliseconds(33);
		public int ConstantFramesInThisUpdate { get; set; }
		Time constantAccumulator;

		public bool InCreate { get; private set; }
		public bool InStart { get; private set; }
		public bool InPostStart { get; private set; }
		public bool InStop { get; private set; }
		public bool InDestroy { get; private set; }
		public bool InConstantUpdate { get; private set; }

		/// <summary>A game paused by <see cref="PauseGame"/> still runs: only the components that update on pause (the UI) update.</summary>
		public bool IsRunning => playMode == PlayMode.Run || playMode == PlayMode.Paused;
		public bool Paused => playMode == PlayMode.Paused || playMode == PlayMode.PlayingPaused;
		public int RenderFilterMask { get; set; } = -1;

		public PlayMode PlayMode
		{
			get => playMode;
			set
			{
				if (playMode == value) return;
				var old = playMode;
				playMode = value;
				PlayModeChanged?.Invoke(this, new PlayModeChangedEventArgs(old, value));
			}
		}

		public event EventHandler<PlayModeChangedEventArgs> PlayModeChanged;
		public event Action AppFocusGained;
		public event Action AppFocusLost;
		public event EventHandler LoadingScene;
		public event EventHandler<ExceptionOccuredArgs> ExceptionOccured;

		/// <summary>The pause takes effect at the next frame (the HUD pauses, then shows its pause prompt while Paused is still false).</summary>
		public void PauseGame() => pauseRequested = true;
		public void ResumeGame() { pauseRequested = false; PlayMode = PlayMode.Run; }
		bool pauseRequested;
		public void Unpause() => ResumeGame();

		public void RaiseAppFocusGained() => AppFocusGained?.Invoke();
		public void RaiseAppFocusLost() => AppFocusLost?.Invoke();

		/// <summary>Starts the world: it runs from the next frame on.</summary>
		public void Start()
		{
			if (playMode == PlayMode.Stopped) PlayMode = PlayMode.Run;
		}

		/// <summary>
		/// Runs one frame: posted work, pending starts, constant updates (fixed steps), updates and post-updates
		/// of the active components. An exception of a component goes to ExceptionOccured; unhandled, it is rethrown.
		/// </summary>
		public void Update(TimeSpan elapsed)
		{
			using (Context.Scope())
			{
				UpdateInContext(elapsed);
			}
		}

		void UpdateInContext(TimeSpan elapsed)
		{
			if (pauseRequested)
			{
				pauseRequested = false;
				PlayMode = PlayMode.Paused;
			}
			Context.RunPending();
			DeltaTime = Time.FromMilliseconds(elapsed.TotalMilliseconds);
			TotalTime = Time.FromMilliseconds(TotalTime.Milliseconds + elapsed.TotalMilliseconds);
			try
			{
				StartPending();
				var active = AllComponents.Where(c => c.Created && c.Active && (playMode == PlayMode.Run || c.UpdateOnLoad || (Paused && c.UpdateOnPause))).ToList();

				constantAccumulator = Time.FromMilliseconds(constantAccumulator.Milliseconds + elapsed.TotalMilliseconds);
				ConstantFramesInThisUpdate = (int)(constantAccumulator.Milliseconds / ConstantDeltaTime.Milliseconds);
				constantAccumulator = Time.FromMilliseconds(constantAccumulator.Milliseconds - ConstantFramesInThisUpdate * ConstantDeltaTime.Milliseconds);
				InConstantUpdate = true;
				try
				{
					for (int i = 0; i < System.Math.Max(1, ConstantFramesInThisUpdate) && playMode == PlayMode.Run; i++)
					{
						active.Where(c => c.Created).ToList().ForEach(c => c.OnConstantUpdate());
					}
				}
				finally
				{
					InConstantUpdate = false;
				}
				active.Where(c => c.Created).ToList().ForEach(c => c.OnUpdate());
				active.Where(c => c.Created).ToList().ForEach(c => c.OnPostUpdate());
			}
			catch (Exception e) when (!(e is OperationCanceledException))
			{
				var args = new ExceptionOccuredArgs(e);
				ExceptionOccured?.Invoke(this, args);
				if (!args.Cancel) throw;
			}
			Context.RunPending();
		}

		void StartPending()
		{
			InStart = true;
			try
			{
				while (toStart.Count > 0)
				{
					var component = toStart[0];
					toStart.RemoveAt(0);
					if (component.Created && !component.Started)
					{
						component.Started = true;
						component.OnStart();
					}
				}
			}
			finally
			{
				InStart = false;
			}
		}

		public Task RunTask(Action action, Util.ThreadPool.Priority priority = default)
		{
			return Task.Run(action);
		}
		#endregion

		#region Levels
		/// <summary>
		/// Set by the host: builds the level's game objects and components under SceneComponents.
		/// The default loader leaves the new level empty.
		/// </summary>
		public Func<World, LevelArguments, CancellationToken, Task> LevelLoader { get; set; }

		public string CurrentLevelPath { get; private set; } = "";
		public LevelArguments CurrentLevel { get; private set; }

		public event EventHandler<LevelArguments> LevelLoaded;

		/// <summary>
		/// Replaces the level: cancels the level token, destroys the scene's components, asks the host's loader
		/// to build the new one, then runs it.
		/// </summary>
		public async Task LoadLevel(LevelArguments level, CancellationToken ct = default)
		{
			PlayMode = PlayMode.Loading;
			LoadingScene?.Invoke(this, EventArgs.Empty);
			levelCancellation.Cancel();
			levelCancellation = new CancellationTokenSource();

			InDestroy = true;
			try
			{
				foreach (var child in Root.Children.ToList())
				{
					child.Destroy();
				}
			}
			finally
			{
				InDestroy = false;
			}
			SceneComponents = new GameObject(this, "SceneComponents", Root);

			CurrentLevel = level;
			CurrentLevelPath = level?.Path ?? level?.ToString() ?? "";
			if (LevelLoader != null)
			{
				InCreate = true;
				try
				{
					await LevelLoader(this, level, ct);
				}
				finally
				{
					InCreate = false;
				}
			}
			ct.ThrowIfCancellationRequested();
			PlayMode = PlayMode.Run;
			LevelLoaded?.Invoke(this, level);
		}

		/// <summary>Loads the level file, unless it is the level running already.</summary>
		public void LoadLevelFromFile(string path)
		{
			if (path == CurrentLevelPath && playMode != PlayMode.Stopped && playMode != PlayMode.Loading)
			{
				return;
			}
			LoadLevel(LevelArguments.FromFile(path), CancellationToken).FireAndForgetLevel();
		}
		#endregion


		#region Routed events
		readonly Dictionary<RoutedEvent, List<Delegate>> routedHandlers = new Dictionary<RoutedEvent, List<Delegate>>();

		public void AddHandler<T>(RoutedEvent routedEvent, RoutedEventHandler<T> handler)
		{
			if (!routedHandlers.TryGetValue(routedEvent, out var list))
			{
				routedHandlers[routedEvent] = list = new List<Delegate>();
			}
			list.Add(handler);
		}

		public void RemoveHandler<T>(RoutedEvent routedEvent, RoutedEventHandler<T> handler)
		{
			if (routedHandlers.TryGetValue(routedEvent, out var list))
			{
				list.Remove(handler);
			}
		}

		public void RaiseEvent<T>(RoutedEvent routedEvent, Ixtarex.Util.IRoutedEventNode sender, T args)
		{
			if (routedHandlers.TryGetValue(routedEvent, out var list))
			{
				foreach (var handler in list.ToList().OfType<RoutedEventHandler<T>>())
				{
					handler(sender, args);
				}
			}
		}
		#endregion

		public bool IsDisposed { get; private set; }

		public void Dispose()
		{
			if (IsDisposed) return;
			IsDisposed = true;
			InStop = true;
			Root.Destroy();
			Globals.Destroy();
			InStop = false;
			levelCancellation.Cancel();
			cancellation.Cancel();
			PlayMode = PlayMode.Stopped;
			GameApplication.Instance?.Worlds.Remove(this);
		}

		public override string ToString() => Name;
	}

	static class LevelTaskExtensions
	{
		internal static async void FireAndForgetLevel(this Task task)
		{
			try { await task; } catch (OperationCanceledException) { }
		}
	}

	public static class SceneExtentions
	{
		public static bool IsServer(this World world) => world?.IsServer == true;

	}

	[Flags]
	public enum ComponentGroupOptions
	{
		None = 0,
		SearchOnAllHierarchy = 1,
		SearchAllComponents = 2,
	}

	/// <summary>The live set of a world's components whose type passes a filter.</summary>
	public class ComponentGroup
	{
		readonly Func<Type, bool> filter;
		readonly List<Component> components = new List<Component>();

		internal ComponentGroup(World world, Func<Type, bool> filter, ComponentGroupOptions options)
		{
			this.filter = filter;
			components.AddRange(world.Root.AllComponents.Where(c => filter(c.GetType())));
		}

		public List<Component> Components => components.ToList();
		public event Action<Component, ComponentGroup> ComponentAdded;
		public event Action<Component, ComponentGroup> ComponentRemoved;

		/// <summary>The group holds the level's components (under the scene root), not the world's global ones.</summary>
		static bool InScene(Component c)
		{
			for (var go = c.GameObject; go != null; go = go.Parent)
			{
				if (go.IsSceneRoot) return true;
			}
			return false;
		}

		internal void Added(Component c)
		{
			if (InScene(c) && filter(c.GetType()))
			{
				components.Add(c);
				ComponentAdded?.Invoke(c, this);
			}
		}

		internal void Removed(Component c)
		{
			if (components.Remove(c))
			{
				ComponentRemoved?.Invoke(c, this);
			}
		}
	}

	/// <summary>Values the UI keeps between roots while the program runs.</summary>
	public class TemporaryCache
	{
		readonly Dictionary<string, object> data = new Dictionary<string, object>();

		public T GetData<T>(string key, T defaultValue = default)
		{
			lock (data) return data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
		}

		public void SetData<T>(string key, T value) { lock (data) data[key] = value; }
		public bool HasData(string key) { lock (data) return data.ContainsKey(key); }
		public void RemoveData(string key) { lock (data) data.Remove(key); }
	}
}
