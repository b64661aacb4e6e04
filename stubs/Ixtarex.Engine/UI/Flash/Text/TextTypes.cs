// Stand-in of the engine's Flash text types (Ixtarex.Engine.UI.Flash.Text): formats, definitions, metrics and the native text field (no glyphs are drawn).
using System;
using System.Collections.Generic;
using System.Text;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Text
{
	public enum TextFormatAlign
	{
		Left,
		Center,
		Right,
		Justify,
	}

	public enum TextFormatVAlign
	{
		Top,
		Center,
		BOTTOM,
		BottomAuto,
	}

	public enum AntiSpillType
	{
		None,
		Off,
		All,
		Vertical,
		AT_CUSTOM,
		AUTOADJUSTBIAS,
		AUTOHINT,
		Advanced,
		Aggressive,
		Anti0,
		Anti3,
		AntiSpill,
		AntiSpillOff,
		AntiSpillTypeHigh,
		Both,
		CHARACTERS,
		DOUBLE,
		DUONG,
		Default,
		Drop,
		EMBOLDEN,
		ENTIRE_CHAR,
		FAST,
		FIT_BOTH,
		Gray,
		HALF_HALF,
		Horizontal,
		HorizontalAccent,
		LEFT_AND_RIGHT,
		Local,
		MEDIUM,
		MULTILINE,
		NO_ANTI_SPILL,
		NO_MULTILINE,
		NoEmbedSettings,
		Normal,
		Outer,
		PARAGRAPH,
		PRECISE,
		Recalculate,
		STANDARD,
		STRETCH,
		Shrink,
		TextSpill,
		VarianceDynamic,
	}

	public enum TextfieldType
	{
		Dynamic,
		Input,
	}

	public enum GridFitType
	{
		None,
		Pixel,
		SubPixel,
	}

	public struct TextFormat
	{
		public string FontName { get; set; }
		public int FontSize { get; set; }
		public TextFormatAlign Align { get; set; }
		public TextFormatVAlign Valign { get; set; }
		public Color32 Color32 { get; set; }

		/// <summary>The colour as 0xRRGGBB (opaque).</summary>
		public uint Color
		{
			get => Color32.ToARGB() & 0xFFFFFF;
			set => Color32 = Color32.FromARGB(0xFF000000 | value);
		}
		public int Leading { get; set; }
		public int LetterSpacing { get; set; }
	}

	/// <summary>CSS styles for HTML text.</summary>
	public class StyleSheet
	{
		readonly Dictionary<string, string> styles = new Dictionary<string, string>();

		public void SetStyle(string name, string css) { styles[name] = css; }

		public string ToCSS()
		{
			var sb = new StringBuilder();
			foreach (var kv in styles)
			{
				sb.Append(kv.Key).Append(" { ").Append(kv.Value).Append(" }\n");
			}
			return sb.ToString();
		}
	}

	/// <summary>The editable data of a text field (shared with its definition, not copied).</summary>
	public class EditTextDefinitionData
	{
		public float x;
		public float y;
		public float width;
		public float height;
		public string text;
		public string font;
		public int fontSize;
		public Color32 color;
		public TextFormatAlign align;
		public TextFormatVAlign valign;
		public float leading;
		public float letterSpacing;
		public bool isHtml;
		public bool multiline;
		public bool wordWrap;
		public bool password;
		public bool readOnly;
		public string restrictPattern;
		public int maxLength;
		public GridFitType gridFitType;
	}

	public class EditTextDefinition
	{
		public EditTextDefinition(EditTextDefinitionData data) { Data = data; }
		public EditTextDefinitionData Data { get; }
	}

	/// <summary>The measured layout of a text field: its plain text, lines and size.</summary>
	public struct TextfieldMetrics
	{
		string plainText;

		public string text
		{
			get => plainText ?? "";
			set => plainText = value;
		}

		public int lineCount;
		public int width;
		public int height;

		internal float charWidth;
		internal float lineHeight;
		internal List<(int start, int count, float x, float width)> lines;
	}

	public struct RenderNativeData
	{
		public Matrix matrix;
		public ColorTransform colorTransform;
	}

	/// <summary>
	/// The native side of a text field: holds the content the player sees and edits, focus and the
	/// soft keyboard. Typing (see <see cref="EnterText"/>) changes the content and raises ContentChanged.
	/// </summary>
	public class NativeTextfield
	{
		public enum SoftKeyboardType
		{
			Default,
			NumberPad,
			Email,
			Url,
			Phone,
		}

		public SoftKeyboardType KeyboardType { get; set; }

		public string Content { get; internal set; } = "";

		public bool HasFocus { get; private set; }

		bool keyboardVisible;

		public event EventHandler ContentChanged;

		internal List<(int start, int end, string url)> Links { get; } = new List<(int, int, string)>();

		internal Func<float, float, int> CharIndexAt { get; set; }

		public void SetFocus(bool focus)
		{
			HasFocus = focus;
			keyboardVisible = focus;
			InputManager.SetKeyboardVisible(focus);
		}

		public bool IsKeyboardVisible() => keyboardVisible;

		/// <summary>The player types text and closes the keyboard: the content is replaced and ContentChanged raised.</summary>
		public void EnterText(string text)
		{
			Content = text ?? "";
			keyboardVisible = false;
			InputManager.SetKeyboardVisible(false);
			ContentChanged?.Invoke(this, EventArgs.Empty);
		}

		public string GetHyperlink(float x, float y)
		{
			int index = CharIndexAt?.Invoke(x, y) ?? -1;
			foreach (var link in Links)
			{
				if (index >= link.start && index < link.end)
				{
					return link.url;
				}
			}
			return null;
		}

		public bool PreloadGlyphs() => true;
		public void Render(RenderNativeData data) { }
		public void SetStyleSheet(string css) { }
		public void AddFilter(IntPtr filterParams, IntPtr blurParams, int id) { }
		public void RemoveFilters() { }
	}
}
