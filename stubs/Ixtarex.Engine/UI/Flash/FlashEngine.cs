// Stand-in of the engine's Flash runtime (Ixtarex.Engine.UI.Flash): FlashEngine, Color32, SWF files, display parameters. Nothing is drawn: the console screen is the renderer.
using System;
using System.Collections.Generic;
using System.Threading;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Animation;

namespace Ixtarex.Engine.UI.Flash
{
	public struct Color32 : IEquatable<Color32>
	{
		public byte A;
		public byte R;
		public byte G;
		public byte B;

		public Color32(byte r, byte g, byte b, byte a = 255) { R = r; G = g; B = b; A = a; }

		public static Color32 FromARGB(uint argb)
			=> new Color32((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));

		public uint ToARGB() => ((uint)A << 24) | ((uint)R << 16) | ((uint)G << 8) | B;

		public static Color32 Black => new Color32(0, 0, 0);
		public static Color32 White => new Color32(255, 255, 255);
		public static Color32 Red => new Color32(255, 0, 0);
		public static Color32 Cyan => new Color32(0, 255, 255);
		public static Color32 Magenta => new Color32(255, 0, 255);

		public bool Equals(Color32 o) => ToARGB() == o.ToARGB();
		public override bool Equals(object obj) => obj is Color32 c && Equals(c);
		public override int GetHashCode() => (int)ToARGB();
		public static bool operator ==(Color32 a, Color32 b) => a.Equals(b);
		public static bool operator !=(Color32 a, Color32 b) => !a.Equals(b);
		public override string ToString() => ToARGB().ToString("X8");
	}

	public enum DisplayMode
	{
		Normal,
		BeginFiltering,
		EndFiltering,
		SetBlendMode,
		DisableMask,
		BeginSubmitMask,
		EndSubmitMask,
		DoHitShape,
	}

	/// <summary>Parameters of one display pass (a reference type: callbacks share an instance).</summary>
	public class DisplayParams
	{
		public Matrix matrix;
		public ColorTransform colorTransform;
		public BlendMode blendMode;
		public bool matrixHasChanged;
		public List<DisplayCallback> displayCallbackList;
		public DisplayMode displayMode;

		public DisplayParams(Matrix matrix, ColorTransform colorTransform, BlendMode blendMode, bool matrixHasChanged, List<DisplayCallback> displayCallbackList, DisplayMode displayMode)
		{
			this.matrix = matrix;
			this.colorTransform = colorTransform;
			this.blendMode = blendMode;
			this.matrixHasChanged = matrixHasChanged;
			this.displayCallbackList = displayCallbackList;
			this.displayMode = displayMode;
		}
	}

	public struct DisplayCallback
	{
		public DisplayObject displayObject;
		public DisplayParams displayParams;

		public DisplayCallback(DisplayObject displayObject, DisplayParams displayParams)
		{
			this.displayObject = displayObject;
			this.displayParams = displayParams;
		}
	}

	/// <summary>A definition inside a SWF file.</summary>
	public class CharacterDefinition
	{
		public int ID { get; set; }
	}

	public class MovieClipDefinition : CharacterDefinition
	{
		public DisplayObject CreateInstance() => new MovieClip(this);
	}

	/// <summary>A SWF file: here only its path; it holds no definitions (the UI is built by code).</summary>
	public class SWFFile
	{
		public SWFFile(string path) { Path = path; }

		public string Path { get; }

		public float GetCameraDistance() => 0;
		public CharacterDefinition GetDefinition(int id) => null;
		public void BeginRender() { }
		public void EndRender() { }
		public void BeginPreRender() { }
		public void EndPreRender() { }
		public void ResetGlyphTextureCaches() { }
	}
}

namespace Ixtarex.Engine
{
	using Ixtarex.Engine.UI.Flash;

	/// <summary>Named UI colours (0xRRGGBB); Gray_N has N in each channel.</summary>
	public static class ColorEngine
	{
		public const uint White = 0xFFFFFF;
		public const uint Gray_88 = 88u * 0x010101;
		public const uint Gray_143 = 143u * 0x010101;
		public const uint Gray_159 = 159u * 0x010101;
	}

	/// <summary>A colour with float channels (0..1), as the 3D side gives it.</summary>
	public struct Color
	{
		public float R;
		public float G;
		public float B;
		public float A;

		public Color(float r, float g, float b, float a = 1) { R = r; G = g; B = b; A = a; }

		static byte Byte(float v) => (byte)System.Math.Round(System.Math.Clamp(v, 0, 1) * 255);

		public Color32 ToColor32() => new Color32(Byte(R), Byte(G), Byte(B), Byte(A));
	}

	/// <summary>
	/// The Flash runtime: settings, the touch manager and the per-frame timers. The native render calls
	/// are no-ops: the console screen (<see cref="ConsoleScreen"/>) shows the display list instead.
	/// </summary>
	public class FlashEngine
	{
		static FlashEngine instance;

		public static FlashEngine Instance => instance ??= new FlashEngine();

		public TouchManager TouchManager { get; } = new TouchManager();

		public bool UseLowTexture { get; set; }

		float fontMaxScale = 1;
		Vector2 glyphTextureCacheSize = new Vector2(2048, 2048);
		Vector2 bitmapTextureCacheSize = new Vector2(2048, 2048);
		readonly Dictionary<string, SWFFile> files = new Dictionary<string, SWFFile>();
		readonly HashSet<BitmapData> dirtyBitmapData = new HashSet<BitmapData>();
		readonly Dictionary<NativeTextfield, Textfield> nativeObjects = new Dictionary<NativeTextfield, Textfield>();

		public bool Initialized { get; private set; }

		public void EnsureInitialized() { Initialized = true; }

		/// <summary>Raised for every display object and tween that is created.</summary>
		public event Action<object> ObjectCreated;

		public void OnObjectCreated(object obj)
		{
			ObjectCreated?.Invoke(obj);
		}

		public SWFFile GetFile(string path)
		{
			lock (files)
			{
				if (!files.TryGetValue(path, out var file))
				{
					files[path] = file = new SWFFile(path);
				}
				return file;
			}
		}

		public void SetFontScale(float value) { SWFComponent.GlobalFontScale = value; }
		public float GetFontMaxScale() => fontMaxScale;
		public void SetFontMaxScale(float value) { fontMaxScale = value; }
		public Vector2 GetGlyphTextureCacheSize() => glyphTextureCacheSize;
		public void SetGlyphTextureCacheSize(Vector2 value) { glyphTextureCacheSize = value; }
		public Vector2 GetBitmapTextureCacheSize() => bitmapTextureCacheSize;
		public void SetBitmapTextureCacheSize(Vector2 value) { bitmapTextureCacheSize = value; }

		public void RegisterNativeObject(NativeTextfield native, Textfield owner)
		{
			lock (nativeObjects) nativeObjects[native] = owner;
		}

		public void DisposeNativeObject(NativeTextfield native)
		{
			lock (nativeObjects) nativeObjects.Remove(native);
		}

		public void GarbageNativeObjects() { }

		/// <summary>Advances the tweens, delayed calls and tickers by one frame.</summary>
		public void UpdateActiveTimers(Time deltaTime)
		{
			Ticker.Instance.Advance(TimeSpan.FromMilliseconds(deltaTime.Milliseconds));
		}

		/// <summary>Touches come from the console screen, which dispatches them at once.</summary>
		public void ProcessTouches(SWFComponent component) { }

		public void ProcessDirtyBitmapData() { lock (dirtyBitmapData) dirtyBitmapData.Clear(); }
		internal void AddDirtyBitmapData(BitmapData data) { lock (dirtyBitmapData) dirtyBitmapData.Add(data); }
		public void RemoveDirtyBitmapData(BitmapData data) { lock (dirtyBitmapData) dirtyBitmapData.Remove(data); }

		public void SetBlendMode(int mode) { }
		public void DisableMask() { }
		public void BeginSubmitMask() { }
		public void EndSubmitMask() { }
		public void AddFilter(IntPtr filterParams, IntPtr blurParams, int id) { }
		public void BeginFilter(float left, float top, float right, float bottom) { }
		public void EndFilter(float left, float top, float right, float bottom) { }
	}
}
