/*
 * Draws a button as a filled rounded rectangle with a centred label. The constructor draws the
 * shape at the given size and colour, can centre it on the origin, lines the inherited label up
 * with it and takes the hit area from its bounds. The Color setter redraws the same shape in a new
 * colour at the control's current size. A disabled button fades to 0.4 opacity, and the
 * IFastAccess members read and write its fields by token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;

namespace UserInterface.Controls.CommonButtons
{
	public class PlaceholderButton : ButtonBase, Ixtarex.Aspects.IFastAccess
	{
		private uint _color;

		public uint Color
		{
			get
			{
				return _color;
			}
			set
			{
				_color = value;
				// Size is read before Clear, while the current shape still counts toward the
				// control's measured Width and Height.
				float width = Width;
				float height = Height;
				mc_background.Graphics.Clear();
				mc_background.Graphics.BeginFill(_color);
				// Uses the same 15 corner radius as the constructor, so only the colour changes.
				mc_background.Graphics.DrawRoundRect(0f, 0f, width, height, 15f, 15f);
				mc_background.Graphics.EndFill();
			}
		}

		protected Sprite mc_background;

		private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Chains to the main constructor with its default size, colour, label size and uncentred
		/// layout.
		/// </summary>
		public PlaceholderButton()
			: this(412f, 138f, 13853440u, 50, false)
		{
		}

		public PlaceholderButton(float width = 412f, float height = 138f, uint color = 13853440u, int labelSize = 50, bool isCentered = false)
		{
			mc_background = new Sprite();
			mc_background.Name = "mc_background";
			mc_background.Graphics.BeginFill(color);
			mc_background.Graphics.DrawRoundRect(0f, 0f, width, height, 15f, 15f);
			mc_background.Graphics.EndFill();
			if (isCentered)
			{
				// Centring moves the shape by half its size, e.g. a 412 by 138 shape goes to
				// (-206, -69).
				mc_background.X = mc_background.Width * -0.5f;
				mc_background.Y = mc_background.Height * -0.5f;
			}
			// Index 0 puts the shape beneath the other content children, such as the label.
			mc_content.AddChildAt(mc_background, 0);
			tf.Name = "tf";
			tf.X = mc_background.X;
			// The label's top edge is at the shape's vertical middle, e.g. 69 for the default
			// size, or 0 when centred.
			tf.Y = mc_background.Y + mc_background.Height * 0.5f;
			tf.Width = width;
			tf.TextColor = 15396086u;
			tf.Align = TextFormatAlign.Center;
			tf.VAlign = TextFormatVAlign.Center;
			tf.FontSize = labelSize;
			// Bounds are measured in this control's space, so a centred shape gives a hit area
			// that starts at negative coordinates.
			HitRect = mc_background.GetBounds(this);
		}

		protected override void SetDisabledState()
		{
			base.SetDisabledState();
			// MouseEnabled is read after the base call, so the fade follows the state that call
			// leaves.
			mc_content.Alpha = (MouseEnabled ? 1f : 0.4f);
		}

/// <summary>
/// Token 3 goes through the Color setter and redraws; token 1 changes only the field. A nonzero
/// level goes to the base class's handler with level minus one, and an unknown token throws
/// FastAccessException.
/// </summary>
void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value){unchecked{ if (level != 0) { base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value); } else switch (token) { case 1: this._color = (uint)value; break; case 2: this.mc_background = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value; break; case 3: this.Color = (uint)value; break; default: throw new Ixtarex.Aspects.FastAccessException(token); }}}

/// <summary>
/// Reads the same three members with the same token numbering and level handling.
/// </summary>
object Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level){unchecked{ if (level != 0) { return base.__n7e112281d370f3d69a0cd4d1(token, level - 1); } else switch (token) { case 1: return this._color; case 2: return this.mc_background; case 3: return this.Color; default: throw new Ixtarex.Aspects.FastAccessException(token); }}}
/// <summary>
/// Builds the 3-entry map on first use, puts level in the high bits on a hit, and on a miss passes
/// the key to ButtonBase.brv with level plus one.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
protected new static int bpz(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level){if (PlaceholderButton.__FastAccessMap == null){PlaceholderButton.__FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(3){{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.CommonButtons.PlaceholderButton","_color"), 1},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.CommonButtons.PlaceholderButton","mc_background"), 2},{new global::Ixtarex.Aspects.FastTokenKey ("[UserInterface.dll]UserInterface.Controls.CommonButtons.PlaceholderButton","Color"), 3}};}int __token;	if (!PlaceholderButton.__FastAccessMap.TryGetValue(fastTokenKey, out __token)) { __token = ButtonBase.brv(fastTokenKey, level + 1); }else { __token |= (level << 24); }return __token;}
	}
}
