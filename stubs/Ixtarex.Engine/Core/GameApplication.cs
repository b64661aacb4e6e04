// Stand-in of the engine core: the application (its worlds, arguments and main-thread context), time values and the main loop.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
	/// <summary>Command-line arguments of the application.</summary>
	public class ApplicationArgs
	{
		public string ServerType { get; set; } = "";
		public bool AllowP2P { get; set; }
		public string Level { get; set; }
		public bool Offline { get; set; } = true;
	}

	/// <summary>
	/// The main thread's context: work posted here runs when a world runs a frame (or RunPending is called).
	/// Scope() makes it the current synchronization context, so awaits inside come back to it.
	/// </summary>
	public class ApplicationContext : SynchronizationContext
	{
		public static readonly ApplicationContext Default = new ApplicationContext();

		readonly ConcurrentQueue<(SendOrPostCallback, object)> queue = new ConcurrentQueue<(SendOrPostCallback, object)>();
		readonly List<(DateTime, SendOrPostCallback, object)> delayed = new List<(DateTime, SendOrPostCallback, object)>();

		public override void Post(SendOrPostCallback d, object state) => queue.Enqueue((d, state));

		/// <summary>Runs the callback on a later frame than this one.</summary>
		public void DelayedPost(SendOrPostCallback d, object state, int delayMilliseconds = 0)
		{
			lock (delayed) delayed.Add((DateTime.UtcNow.AddMilliseconds(delayMilliseconds), d, state));
		}

		public override void Send(SendOrPostCallback d, object state) => d(state);

		public IDisposable Scope() => new ContextScope(this);

		/// <summary>Runs what was posted so far (and what that posts in turn).</summary>
		public void RunPending()
		{
			var previous = Current;
			SetSynchronizationContext(this);
			try
			{
				lock (delayed)
				{
					var due = delayed.Where(x => x.Item1 <= DateTime.UtcNow).ToList();
					due.ForEach(x => { delayed.Remove(x); queue.Enqueue((x.Item2, x.Item3)); });
				}
				int guard = 10000;
				while (guard-- > 0 && queue.TryDequeue(out var item))
				{
					item.Item1(item.Item2);
				}
			}
			finally
			{
				SetSynchronizationContext(previous);
			}
		}

		sealed class ContextScope : IDisposable
		{
			readonly SynchronizationContext previous;
			public ContextScope(ApplicationContext context)
			{
				previous = Current;
				SetSynchronizationContext(context);
			}
			public void Dispose() => SetSynchronizationContext(previous);
		}
	}

	public enum PlatformId { PC, ANDROID, IOS }

	public class GameApplication
	{
		public static GameApplication Instance { get; private set; }

		public GameApplication(ApplicationArgs args = null)
		{
			Args = args ?? new ApplicationArgs();
			Instance = this;
		}

		public ApplicationArgs Args { get; }
		public ApplicationContext Context { get; } = new ApplicationContext();
		public List<World> Worlds { get; } = new List<World>();

		/// <summary>The main (first) world of the application.</summary>
		public World World => Worlds.FirstOrDefault(w => w.IsServer != true) ?? Worlds.FirstOrDefault();

		/// <summary>The game's definition components (global settings of the game).</summary>
		public GameObject GameDefinition => World?.Globals;

		public string Country { get; set; } = "US";
		public PlatformId PlatformId { get; set; } = PlatformId.PC;
		/// <summary>The device model ("PC" on a desktop).</summary>
		public string Device { get; set; } = "PC";
		public string Version { get; set; } = "0.0.0";
		public string Revision { get; set; } = "0";
		public string Silo { get; set; } = "";
		public string DataCenter { get; set; } = "";
		public string ClientId { get; set; } = "";

		/// <summary>Runs one frame of every world.</summary>
		public void RunFrame(TimeSpan elapsed)
		{
			foreach (var world in Worlds.ToList())
			{
				if (!world.IsDisposed) world.Update(elapsed);
			}
			Context.RunPending();
		}
	}

	/// <summary>A duration or a point on a world's clock.</summary>
	public struct Time : IComparable<Time>
	{
		Time(double ms) { this.ms = ms; }

		readonly double ms;
		public float Milliseconds => (float)ms;
		public float Seconds => (float)(ms / 1000.0);
		public float Minutes => (float)(ms / 60000.0);
		public float Hours => (float)(ms / 3600000.0);

		public static readonly Time Zero = new Time(0);
		public static Time FromMilliseconds(double ms) => new Time(ms);
		public static Time FromSeconds(double s) => new Time(s * 1000.0);
		public static Time FromHours(double h) => new Time(h * 3600000.0);

		public static bool operator <(Time a, Time b) => a.ms < b.ms;
		public static bool operator >(Time a, Time b) => a.ms > b.ms;
		public static bool operator <=(Time a, Time b) => a.ms <= b.ms;
		public static bool operator >=(Time a, Time b) => a.ms >= b.ms;
		public static bool operator ==(Time a, Time b) => a.ms == b.ms;
		public static bool operator !=(Time a, Time b) => a.ms != b.ms;
		public static Time operator +(Time a, Time b) => new Time(a.ms + b.ms);
		public static Time operator -(Time a, Time b) => new Time(a.ms - b.ms);
		public static Time operator *(Time a, float f) => new Time(a.ms * f);
		public static implicit operator TimeSpan(Time t) => TimeSpan.FromMilliseconds(t.ms);
		public static implicit operator Time(TimeSpan t) => new Time(t.TotalMilliseconds);

		public int CompareTo(Time other) => ms.CompareTo(other.ms);
		public override bool Equals(object obj) => obj is Time t && t.ms == ms;
		public override int GetHashCode() => ms.GetHashCode();
		public override string ToString() => $"{ms}ms";
	}

	public static class GameMath
	{
		public static int Max(int a, int b) => System.Math.Max(a, b);
		public static float Max(float a, float b) => System.Math.Max(a, b);
		public static int Min(int a, int b) => System.Math.Min(a, b);
		public static float Min(float a, float b) => System.Math.Min(a, b);
		public static int Abs(int a) => System.Math.Abs(a);
		public static float Abs(float a) => System.Math.Abs(a);
		public static float Round(float a) => (float)System.Math.Round(a);
		public static int RoundInt(float a) => (int)System.Math.Round(a);
		public static bool FPEqual(float a, float b) => System.Math.Abs(a - b) < 1e-5f;
		public static bool FPEqual(double a, double b) => System.Math.Abs(a - b) < 1e-5;
	}

	public static class MainLoop
	{
		public enum Orientation
		{
			LandscapeLeft,
			LandscapeRight,
			LeftIPhoneX,
		}

		/// <summary>The stand-in never runs inside the editor.</summary>
		public static bool IsEditor { get; set; }

		public static Orientation GetOrientation() => Orientation.LandscapeLeft;
	}

	/// <summary>What a render pass of the world draws.</summary>
	public class RenderInfo
	{
		public bool MenuVisible { get; set; } = true;
	}

	/// <summary>Key/value settings kept on the device (a JSON file when a path is given).</summary>
	public class LocalStorage : LocalStorageComponent
	{
		public LocalStorage(string path) : base(path) { }

		/// <summary>The setting that names the file a new world's storage keeps its values in.</summary>
		public const string PathSetting = "IXTAREX_LOCAL_STORAGE";

		/// <summary>The file of a new world's storage: the IXTAREX_LOCAL_STORAGE setting, or what the program sets (null keeps nothing).</summary>
		public static string DefaultPath { get; set; } = Environment.GetEnvironmentVariable(PathSetting) is string path && path != "" ? path : null;
	}

	/// <summary>The world's device storage (World.LocalStorage).</summary>
	public class LocalStorageComponent : Component
	{
		readonly string path;
		JObject values = new JObject();

		public LocalStorageComponent(string path)
		{
			this.path = path;
			if (path != null && File.Exists(path))
			{
				values = JObject.Parse(File.ReadAllText(path));
			}
		}

		public T Get<T>(string key, T defaultValue = default)
		{
			lock (values)
			{
				var token = values[key];
				return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
			}
		}

		public string Get(string key, string defaultValue) => Get<string>(key, defaultValue);

		public void Set<T>(string key, T value)
		{
			lock (values) values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}

		public bool Contains(string key) { lock (values) return values[key] != null; }
		public bool HasMember(string key) => Contains(key);
		public bool Remove(string key) { lock (values) return values.Remove(key); }

		public void Save()
		{
			if (path == null) return;
			lock (values) File.WriteAllText(path, values.ToString());
		}
	}
}

namespace Ixtarex.Engine
{
	/// <summary>The assemblies whose types are components (searched for UI roots and synchronized types).</summary>
	public static class ComponentAssemblies
	{
		public static readonly List<System.Reflection.Assembly> Assemblies = new List<System.Reflection.Assembly> { typeof(ComponentAssemblies).Assembly };

		public static void Add(System.Reflection.Assembly assembly)
		{
			lock (Assemblies) if (!Assemblies.Contains(assembly)) Assemblies.Add(assembly);
		}
	}
}

namespace Ixtarex.Engine
{
	/// <summary>A component that can show the loading screen while a level loads.</summary>
	public interface ILoadingScreenProvider
	{
	}

	/// <summary>A surface the world renders to; the screen's size is set by the host (the console screen has no pixels).</summary>
	public class RenderTarget
	{
		public static RenderTarget ScreenRenderTarget { get; } = new RenderTarget { Width = 2048, Height = 1154 };

		public int Width { get; set; }
		public int Height { get; set; }
	}
}
