/*
 * A HUD button for an auto mode that can be marked as locked. Setting IsLocked dims the button
 * content, and ShowLockedBubble briefly fades in a message bubble that the constructor builds
 * hidden. auf maps member keys to integer tokens tagged with an inheritance level, and
 * SetFastValue and GetFastValue dispatch on those tokens, forwarding other levels to the base
 * class.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDAutomodeButton : SimpleButton, IFastAccess
	{
		/// <summary>
		/// Builds the key map lazily on the first call; keys not listed here go to SimpleButton.bpy
		/// with level + 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int auf(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				Dictionary<FastTokenKey, int> items = new Dictionary<FastTokenKey, int>(0x4);
				items[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDAutomodeButton", "_isLocked")] = 1;
				items[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDAutomodeButton", "mc_locked")] = 2;
				items[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDAutomodeButton", "tf_locked")] = 3;
				items[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDAutomodeButton", "IsLocked")] = 4;
				__FastAccessMap = items;
			}
			int index;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out index))
			{
				index = SimpleButton.bpy(fastTokenKey, level + 1);
			}
			else
			{
				// Keeps the token in the low bits and the level from bit 24 up. For example,
				// "mc_locked" at level 1 gives 2 | (1 << 24) = 16777218.
				index |= level << 24;
			}

			return index;
		}

		bool _isLocked = false;

		Sprite mc_locked;
		TextBase tf_locked;

		static Dictionary<FastTokenKey, int> __FastAccessMap;

		public bool IsLocked
		{
			get
			{
				return _isLocked;
			}
			set
			{
				_isLocked = value;
				// A locked button shows its content at half opacity, and an unlocked one at full
				// opacity.
				mc_content.Alpha = _isLocked ? 0.5f : 1f;
			}
		}

		public HUDAutomodeButton() : base(menuHUD.hud_tacticalMode_frame)
		{
			// The hit area starts 50 units above and to the left of the origin, so it is larger
			// than the visible frame.
			HitRect = new Rectangle(-50f, -50f, 206f, 206f);

			Textfield.X = 10f;
			Textfield.Y = 54f;
			Textfield.Width = 86f;
			Textfield.FontSize = 30;
			Textfield.AntiSpillType = AntiSpillType.MEDIUM;
			Textfield.Multiline = true;

			SfxTouchEnd = "sfx_ui_move";

			mc_locked = new Sprite();
			mc_locked.Name = "mc_locked";
			mc_locked.X = -290f;
			mc_locked.Y = -160f;
			// The bubble starts invisible and only appears through ShowLockedBubble.
			mc_locked.Alpha = 0f;
			// Mouse input is disabled so the bubble never intercepts touches meant for the button.
			mc_locked.MouseChildren = mc_locked.MouseEnabled = false;
			mc_locked.HitRect = new Rectangle(0f, 0f, 2f, 2f);

			AddChild(mc_locked);

			// more infos bubble
			NineSliceBase mc_background = new NineSliceBase(menuTutorial.tutorial_bark, 700f, 180f, 2f);
			mc_background.Name = "mc_background";
			mc_background.Alpha = 0.6f;
			mc_locked.AddChild(mc_background);

			// message text
			tf_locked = new TextBase();
			tf_locked.Name = "tf_locked";
			tf_locked.X = 20f;
			tf_locked.Y = 10f;
			tf_locked.Width = 660f;
			tf_locked.Height = 160f;
			tf_locked.Multiline = true;
			tf_locked.FontName = "Roboto";
			tf_locked.FontSize = 30;
			tf_locked.TextColor = 0xEAECF6u;
			tf_locked.StringID = "hud.hud_automode_locked";
			mc_locked.AddChild(tf_locked);
		}

		public void ShowLockedBubble()
		{
			// Cancels any fade still running from an earlier call so two sequences don't fight
			// over the bubble's alpha.
			if (!_cancellationToken.HasBeenInvoked)
			{
				_cancellationToken.Invoke();
			}
			_cancellationToken = new TweenCancellationToken();

			TweenDelegate fadeOutCallback = delegate (ITween tween, object param)
			{
				// Holds the bubble for 1500 ms, then fades it out over 300 ms.
				TweenLite.To(mc_locked, 300, new TweenLiteArgs() { Alpha = 0f, Delay = 1500 }, int.MinValue, _cancellationToken);
			};
			// Resetting alpha makes every call fade in from zero, even if a previous bubble was
			// half visible.
			mc_locked.Alpha = 0f;
			TweenLite.To(mc_locked, 300, new TweenLiteArgs() { Alpha = 0.9f, OnComplete = fadeOutCallback }, int.MinValue, _cancellationToken);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level means the token belongs to an ancestor, so the level is decremented
			// and the call passes on.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
				return;
			}

			switch (token)
			{
				case 1:
					// Writes the field only; unlike case 4, it leaves the content alpha unchanged.
					_isLocked = (bool)value;
					break;
				case 2:
					mc_locked = (Sprite)value;
					break;
				case 3:
					tf_locked = (TextBase)value;
					break;
				case 4:
					IsLocked = (bool)value;
					break;
				default:
					// Tokens not handled at this level throw.
					throw new FastAccessException(token);
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}

			switch (token)
			{
				case 1:
					return _isLocked;
				case 2:
					return mc_locked;
				case 3:
					return tf_locked;
				case 4:
					return IsLocked;
				default:
					throw new FastAccessException(token);
			}
		}
	}
}
