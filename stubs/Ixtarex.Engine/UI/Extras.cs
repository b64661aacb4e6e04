// Stand-in of smaller engine UI pieces the UI derives from or builds: the animated text field, the circular bar, the debug menu.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace Ixtarex.Engine.UI.Flash.Text
{
	/// <summary>Where a glyph starts or ends its animation.</summary>
	public class GlyphTransform
	{
		public float Alpha { get; set; } = 1;
		public float Rotation { get; set; }
		public float RotationX { get; set; }
		public float RotationY { get; set; }
		public float ScaleX { get; set; } = 1;
		public float ScaleY { get; set; } = 1;
		public float X { get; set; }
		public float Y { get; set; }
		public float Z { get; set; }
	}

	/// <summary>
	/// A text field whose glyphs appear one after the other: glyph i starts after i * glyphDelay
	/// milliseconds and takes glyphDuration; Complete is raised when the last one is in place.
	/// </summary>
	public class TextAnimated : Textfield
	{
		public delegate void CompleteDelegate(object sender);

		GlyphTransform from = new GlyphTransform();
		GlyphTransform to = new GlyphTransform();
		float glyphDuration;
		float glyphDelay;
		float elapsed;

		public event CompleteDelegate Complete;

		public bool IsAnimating { get; private set; }

		/// <summary>How many glyphs are shown now.</summary>
		public int VisibleGlyphs => IsAnimating ? System.Math.Min(Text.Length, (int)(elapsed / System.Math.Max(glyphDelay, 0.001f))) : Text.Length;

		public void SetAnimation(GlyphTransform from, GlyphTransform to, float glyphDuration, float glyphDelay)
		{
			this.from = from;
			this.to = to;
			this.glyphDuration = glyphDuration;
			this.glyphDelay = glyphDelay;
		}

		public void StartAnimating()
		{
			elapsed = 0;
			IsAnimating = true;
			NeedsAdvance = true;
		}

		/// <summary>Shows every glyph at once (Complete is not raised).</summary>
		public void GoToEnd()
		{
			IsAnimating = false;
			NeedsAdvance = false;
		}

		public override void Advance(ref TimeSpan dt)
		{
			if (!IsAnimating)
			{
				return;
			}
			elapsed += (float)dt.TotalMilliseconds;
			if (elapsed >= Text.Length * glyphDelay + glyphDuration)
			{
				GoToEnd();
				Complete?.Invoke(this);
			}
		}
	}
}

namespace Ixtarex.Engine.UI.Controls.Drawing
{
	/// <summary>An image shown as a ring filled from StartAngle by Ratio (0..1), clockwise or not.</summary>
	public class CircularBar : Control
	{
		public CircularBar(string path, float startAngle, float precision, float ratio)
		{
			Path = path;
			StartAngle = startAngle;
			Precision = precision;
			BitmapData = BitmapData.FromFile(path);
			Ratio = ratio;
		}

		public string Path { get; }
		public float StartAngle { get; }
		public float Precision { get; }
		public BitmapData BitmapData { get; }
		public bool Clockwise { get; set; } = true;

		float ratio;

		public float Ratio
		{
			get => ratio;
			set
			{
				ratio = System.Math.Clamp(value, 0, 1);
				Graphics.Clear();
				if (ratio > 0)
				{
					Graphics.BeginBitmapFill(BitmapData, Matrix.Identity);
					Graphics.DrawRect(0, 0, BitmapData.Width, BitmapData.Height);
					Graphics.EndFill();
				}
			}
		}
	}
}

namespace Ixtarex.Engine.UI.Diagnostics
{
	/// <summary>
	/// A menu listing the static [Debug] members of the loaded UI (one text line each: category,
	/// name, value). Tapping a line of a bool member switches it.
	/// </summary>
	public class DebugMenu : Menu
	{
		public DebugMenu()
		{
			Func<Keyboard.Key, bool> grab = BackKey;
			AddedToStage += (s, e) => { Init(); Keyboard.Grab = grab; };
			RemovedFromStage += (s, e) => { if (Keyboard.Grab == grab) Keyboard.Grab = null; };
		}

		/// <summary>The engine's menu takes the back key while it is the top menu: it leaves the menu (the game's menus never see it).</summary>
		bool BackKey(Keyboard.Key key)
		{
			if (key != Keyboard.Key.Back || MenuStack?.Top != this)
			{
				return false;
			}
			MenuStack.Pop();
			return true;
		}

		public float MenuScale { get; set; } = 1;

		protected virtual void Init()
		{
			float y = 60 * MenuScale;
			foreach (var member in DebugMembers())
			{
				var line = new Textfield
				{
					Name = member.Name,
					X = 20 * MenuScale,
					Y = y,
					Width = 1000 * MenuScale,
					FontSize = (int)(24 * MenuScale),
				};
				var m = member;
				line.Text = Describe(m);
				line.TouchTap += (sender, e) =>
				{
					if (ValueType(m) == typeof(bool))
					{
						SetValue(m, !(bool)GetValue(m));
						line.Text = Describe(m);
					}
				};
				AddChild(line);
				y += 30 * MenuScale;
			}
		}

		static IEnumerable<MemberInfo> DebugMembers()
		{
			var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly;
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name == "UserInterface"))
			{
				Type[] types;
				try { types = assembly.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
				foreach (var type in types)
				{
					foreach (var member in type.GetMembers(flags))
					{
						if ((member is FieldInfo || member is PropertyInfo) && member.GetCustomAttribute<DebugAttribute>() != null)
						{
							yield return member;
						}
					}
				}
			}
		}

		static Type ValueType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
		static object GetValue(MemberInfo m) => m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null);

		static void SetValue(MemberInfo m, object value)
		{
			if (m is FieldInfo f) f.SetValue(null, value);
			else if (((PropertyInfo)m).CanWrite) ((PropertyInfo)m).SetValue(null, value);
		}

		static string Describe(MemberInfo m) => m.GetCustomAttribute<DebugAttribute>().Category + " / " + m.Name + " = " + GetValue(m);
	}
}
