// Stand-in of the engine's half of Textfield (the layout the native renderer did): metrics computed from the text, font size, width and wrapping.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Text
{
	public partial class Textfield
	{
		/// <summary>Gutter around the text, as in Flash text fields.</summary>
		const float Gutter = 2;

		/// <summary>
		/// Sends the data to the native field and lays the text out again. contentChanged: the text
		/// itself was set (not only its format).
		/// </summary>
		void FormatText(bool contentChanged)
		{
			if (nativeTextfield != null && contentChanged)
			{
				nativeTextfield.Content = mutableData.text ?? "";
			}
			Layout(mutableData.text ?? "", mutableData.isHtml);
		}

		/// <summary>Takes the native content (what the player typed) as the text and measures it.</summary>
		void UpdateMetrics()
		{
			if (nativeTextfield != null)
			{
				string typed = nativeTextfield.Content ?? "";
				if (mutableData.maxLength > 0 && typed.Length > mutableData.maxLength)
				{
					typed = typed.Substring(0, mutableData.maxLength);
				}
				if (!string.IsNullOrEmpty(mutableData.restrictPattern))
				{
					typed = Restricted(typed, mutableData.restrictPattern);
				}
				mutableData.text = typed;
				mutableData.isHtml = false;
			}
			Layout(mutableData.text ?? "", mutableData.isHtml);
		}

		/// <summary>Keeps the characters a Flash restrict pattern ("a-z0-9", "^abc") allows.</summary>
		static string Restricted(string text, string pattern)
		{
			try
			{
				var regex = new Regex("^[" + pattern.Replace("\\", "\\\\").Replace("]", "\\]") + "]$");
				var sb = new StringBuilder();
				foreach (char c in text)
				{
					if (regex.IsMatch(c.ToString()))
					{
						sb.Append(c);
					}
				}
				return sb.ToString();
			}
			catch (ArgumentException)
			{
				return text;
			}
		}

		static readonly Regex LinkRegex = new Regex("<a\\s[^>]*href\\s*=\\s*[\"']([^\"']*)[\"'][^>]*>(.*?)</a>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		static readonly Regex BreakRegex = new Regex("<br\\s*/?>|</p>", RegexOptions.IgnoreCase);
		static readonly Regex TagRegex = new Regex("<[^>]*>");

		/// <summary>The text without its HTML tags; link spans are recorded against the plain text.</summary>
		string PlainText(string source, bool isHtml, List<(int start, int end, string url)> links)
		{
			if (!isHtml)
			{
				return source;
			}
			var sb = new StringBuilder();
			int pos = 0;
			foreach (Match m in LinkRegex.Matches(source))
			{
				sb.Append(StripTags(source.Substring(pos, m.Index - pos)));
				int start = sb.Length;
				sb.Append(StripTags(m.Groups[2].Value));
				links.Add((start, sb.Length, m.Groups[1].Value));
				pos = m.Index + m.Length;
			}
			sb.Append(StripTags(source.Substring(pos)));
			return sb.ToString();
		}

		static string StripTags(string html)
		{
			string s = BreakRegex.Replace(html, "\n");
			s = TagRegex.Replace(s, "");
			return System.Net.WebUtility.HtmlDecode(s);
		}

		/// <summary>
		/// Lays out the text: a character is half the font size wide plus the letter spacing, a line
		/// is 1.2 font sizes plus the leading; lines break at new lines and, with word wrap, at the
		/// last space that fits the width.
		/// </summary>
		void Layout(string source, bool isHtml)
		{
			var links = nativeTextfield?.Links ?? new List<(int, int, string)>();
			links.Clear();
			string plain = PlainText(source, isHtml, links);

			float fontSize = mutableData.fontSize > 0 ? mutableData.fontSize : 1;
			float charWidth = fontSize * 0.5f + mutableData.letterSpacing;
			float lineHeight = fontSize * 1.2f + mutableData.leading;
			float available = mutableData.width - 2 * Gutter;
			bool wrap = mutableData.wordWrap && available > 0;
			int perLine = wrap ? System.Math.Max(1, (int)(available / charWidth)) : int.MaxValue;

			var lines = new List<(int start, int count, float x, float width)>();
			int lineStart = 0;
			for (int i = 0; i <= plain.Length; ++i)
			{
				if (i == plain.Length || plain[i] == '\n')
				{
					AddWrapped(plain, lineStart, i - lineStart, perLine, lines);
					lineStart = i + 1;
				}
			}

			float maxWidth = 0;
			for (int i = 0; i < lines.Count; ++i)
			{
				var line = lines[i];
				float w = line.count * charWidth;
				float x = Gutter;
				if (mutableData.align == TextFormatAlign.Center)
				{
					x = (mutableData.width - w) / 2;
				}
				else if (mutableData.align == TextFormatAlign.Right)
				{
					x = mutableData.width - Gutter - w;
				}
				lines[i] = (line.start, line.count, x, w);
				maxWidth = System.Math.Max(maxWidth, w);
			}

			metrics = new TextfieldMetrics
			{
				text = plain,
				lineCount = plain.Length == 0 ? 0 : lines.Count,
				width = (int)System.Math.Ceiling(maxWidth),
				height = (int)System.Math.Ceiling((plain.Length == 0 ? 0 : lines.Count) * lineHeight),
				charWidth = charWidth,
				lineHeight = lineHeight,
				lines = lines,
			};

			if (nativeTextfield != null)
			{
				nativeTextfield.CharIndexAt = CharIndexAt;
			}

			if (autoHeight)
			{
				height = mutableData.height = metrics.height + 2 * Gutter;
			}

			InvalidateCache();
			UpdateNeedsAdvance();
		}

		static void AddWrapped(string text, int start, int count, int perLine, List<(int, int, float, float)> lines)
		{
			while (count > perLine)
			{
				int cut = text.LastIndexOf(' ', start + perLine, perLine);
				int take = cut > start ? cut - start : perLine;
				lines.Add((start, take, 0, 0));
				int skip = cut > start ? take + 1 : take;
				start += skip;
				count -= skip;
			}
			lines.Add((start, count, 0, 0));
		}

		float LineTop(int line)
		{
			float textHeight = metrics.lineCount * metrics.lineHeight;
			float top = Gutter;
			if (mutableData.valign == TextFormatVAlign.Center)
			{
				top = (height - textHeight) / 2;
			}
			else if (mutableData.valign == TextFormatVAlign.BOTTOM || mutableData.valign == TextFormatVAlign.BottomAuto)
			{
				top = height - Gutter - textHeight;
			}
			return top + line * metrics.lineHeight;
		}

		int CharIndexAt(float x, float y)
		{
			if (metrics.lines == null || metrics.lineCount == 0)
			{
				return -1;
			}
			int line = (int)((y - LineTop(0)) / metrics.lineHeight);
			if (line < 0 || line >= metrics.lineCount)
			{
				return -1;
			}
			var l = metrics.lines[line];
			int col = (int)((x - l.x) / metrics.charWidth);
			return col < 0 || col >= l.count ? -1 : l.start + col;
		}

		/// <summary>Same layout as TextLineMetrics, whose fields have no setter.</summary>
		struct LineMetricsData
		{
			public float ascent;
			public float descent;
			public float x;
			public float y;
			public float width;
			public float height;
			public int charIndex;
			public int charCount;
		}

		TextLineMetrics GetLineMetrics(int lineIndex)
		{
			if (metrics.lines == null || lineIndex < 0 || lineIndex >= metrics.lineCount)
			{
				throw new ArgumentOutOfRangeException(nameof(lineIndex));
			}
			var l = metrics.lines[lineIndex];
			var data = new LineMetricsData
			{
				ascent = mutableData.fontSize * 0.8f,
				descent = mutableData.fontSize * 0.2f,
				x = l.x,
				y = LineTop(lineIndex),
				width = l.width,
				height = metrics.lineHeight,
				charIndex = l.start,
				charCount = l.count,
			};
			return Unsafe.As<LineMetricsData, TextLineMetrics>(ref data);
		}

		Rectangle GetCharBoundaries(int charIndex)
		{
			if (metrics.lines != null)
			{
				for (int i = 0; i < metrics.lineCount; ++i)
				{
					var l = metrics.lines[i];
					if (charIndex >= l.start && charIndex < l.start + l.count)
					{
						return new Rectangle(l.x + (charIndex - l.start) * metrics.charWidth, LineTop(i), metrics.charWidth, metrics.lineHeight);
					}
				}
			}
			return Rectangle.Invalid;
		}

		/// <summary>The player types into this (input) field: focus, new content, keyboard closed.</summary>
		internal void EnterText(string text)
		{
			if (nativeTextfield == null)
			{
				return;
			}
			nativeTextfield.EnterText(text);
		}
	}
}
