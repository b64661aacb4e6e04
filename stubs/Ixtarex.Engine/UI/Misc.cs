// Stand-in of small engine services the UI calls: menu manager, Collada cache, file streams, keyboard keys, debug/load attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Ixtarex.Engine
{
	/// <summary>Application-level calls of the menus (device back, restart, FPS recording, fonts).</summary>
	public static class MenuManager
	{
		/// <summary>What the device was asked to do, in order (an exit ends the console screen's run; nothing is restarted here).</summary>
		public static readonly List<string> Requests = new List<string>();

		public static bool IsRecordingFps { get; private set; }
		public static string FpsRecordName { get; private set; }

		static void Request(string what)
		{
			lock (Requests) Requests.Add(what);
		}

		public static void ShowCannotGoBack() => Request("CannotGoBack");
		public static void MinimizeAppAndroid() => Request("Minimize");
		public static void RestartAppAndroid() => Request("Restart");
		public static void ExitAppAndroid() { Request("Exit"); ExitRequested = true; }

		/// <summary>Set when the game asks the device to exit: the console screen's run ends there.</summary>
		public static bool ExitRequested { get; set; }
		public static void ClearFonts() => Request("ClearFonts");

		public static void RecordFpsStart(string name) { FpsRecordName = name; IsRecordingFps = true; }
		public static void RecordFpsPause() { IsRecordingFps = false; }
		public static void RecordFpsResume() { IsRecordingFps = FpsRecordName != null; }
	}

	/// <summary>The shader defines of the device's 3D renderer (none: the console has no shaders).</summary>
	public static class ColladaFactory
	{
		public static readonly HashSet<string> ShaderDefines = new HashSet<string>();

		public static bool FindShaderDefine(string name) => ShaderDefines.Contains(name);
	}

	public static class GameEngineConstants
	{
		/// <summary>Where the UI's image files are, relative to the working directory.</summary>
		public const string ASSETS_RELATIVEPATH = "./Menus/assets/png/";
	}

	public static class ColladaManager
	{
		static bool keepInCache = true;

		public static void KeepInCache(bool keep) { keepInCache = keep; }
	}

	/// <summary>The game's packed file system; here files under <see cref="Root"/> (the current directory by default).</summary>
	public static class GlfStream
	{
		public static string Root { get; set; } = "";

		static string Full(string path) => Path.Combine(Root, path ?? "");

		public static bool Exists(string path) => File.Exists(Full(path));

		public static IEnumerable<string> EnumerateFiles(string path, string pattern, bool recursive)
		{
			string full = Full(path);
			if (!Directory.Exists(full))
			{
				return Enumerable.Empty<string>();
			}
			return Directory.EnumerateFiles(full, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly)
				.Select(f => Root.Length > 0 ? Path.GetRelativePath(Root, f) : f);
		}
	}

	/// <summary>Device keys. The console screen's "key back" comes in through <see cref="Release"/>.</summary>
	public static class Keyboard
	{
		public enum Key
		{
			Back,
			Menu,
			Enter,
			Escape,
			Space,
			END,
			NUM4,
			I,
		}

		/// <summary>Raised when a key is released (the host's input manager listens to it).</summary>
		public static event Action<Key> KeyReleased;

		/// <summary>An engine overlay on screen (the debug menu) takes a key before the game: true when it used it.</summary>
		internal static Func<Key, bool> Grab;

		public static void Release(Key key)
		{
			if (Grab?.Invoke(key) == true)
			{
				return;
			}
			KeyReleased?.Invoke(key);
		}
	}
}

namespace Ixtarex.Engine.UI
{
	/// <summary>Marks a class the UI loads when its name matches the pattern (a regular expression).</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class UILoadAttribute : Attribute
	{
		public UILoadAttribute(string pattern) { Pattern = pattern; }
		public string Pattern { get; }
	}
}

namespace Ixtarex.Engine.UI.Diagnostics
{
	/// <summary>Shows a member in the debug menus under a category.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
	public class DebugAttribute : Attribute
	{
		public DebugAttribute(string category) { Category = category; }
		public string Category { get; }
	}

	/// <summary>The range a debug value may take.</summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class DebugRangeAttribute : Attribute
	{
		public DebugRangeAttribute(float min, float max, float defaultValue, float step)
		{
			Min = min; Max = max; Default = defaultValue; Step = step;
		}

		public float Min { get; }
		public float Max { get; }
		public float Default { get; }
		public float Step { get; }
	}
}

namespace Ixtarex.Engine.UI.Flash.Display
{
	public static class EnumExtensions
	{
		/// <summary>The value of an enum member (BlendMode to the renderer's number).</summary>
		public static int ToInt(this Enum value) => Convert.ToInt32(value);
	}
}
