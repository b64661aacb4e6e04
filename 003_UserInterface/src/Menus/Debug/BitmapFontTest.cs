/*
 * A debug menu that plays a character-intro animation when a button is tapped. While the animation
 * runs, the button shows a throbber and the mockup image is hidden; the animation's completion
 * callback restores both. Init builds the two children, and the tap handler is attached only while
 * focused listeners are registered. GetFastToken maps a class-and-field key to a small token with
 * an inheritance level packed into the high bits, and the get/set methods peel off levels until
 * they reach this class's fields.
 */
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UserInterface.Components;
using UserInterface.Menus.HUD.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;
using System;

namespace UserInterface.Menus.Debug
{
	public class BitmapFontTest : MenuBase, IFastAccess
	{
		private HUDCharacterIntro mc_animation;
		private SimpleButton btn_animate;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public BitmapFontTest()
		{
			TitleStrId = "Font test";
			base.Name = "menu_fontTest";
			Mockup = "characterIntro.png";
		}

		protected override void Init()
		{
			base.Init();

			// HUDCharacterIntro
			mc_animation = new HUDCharacterIntro();
			mc_animation.Name = "mc_animation";
			mc_animation.OnComplete += new Action(AnimationComplete);
			AddChild(mc_animation);

			// SimpleButton
			btn_animate = new SimpleButton(UserInterface.Assets.commonButton.btn_large);
			btn_animate.Name = "btn_animate";
			btn_animate.X = 600f;
			btn_animate.Y = 400f;
			btn_animate.Label = "Animate";
			AddChild(btn_animate);

			ShowMockup = true;
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			btn_animate.TouchEnd += new TouchEventHandler(Btn_animate_TouchEnd);
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			// Removal with a new delegate instance still detaches the handler added in
			// RegisterFocusedListeners, because delegates compare equal by target and method.
			btn_animate.TouchEnd -= new TouchEventHandler(Btn_animate_TouchEnd);
		}

		private void Btn_animate_TouchEnd(object sender, TouchEventArgs touchEvent)
		{
			mc_animation.Animate(new TweenCancellationToken());
			btn_animate.ShowThrobber = true;
			ShowMockup = false;
		}

		private void AnimationComplete()
		{
			btn_animate.ShowThrobber = false;
			ShowMockup = true;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// Level 0 addresses this class's own fields. A higher level is passed to the base
			// class with one level consumed, so level 1 reaches MenuBase's fields.
			if (level != 0)
			{
				BaseSetFastValue(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1:
						mc_animation = (HUDCharacterIntro)value;
						break;
					case 2:
						btn_animate = (SimpleButton)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			if (level != 0)
			{
				return BaseGetFastValue(token, level - 1);
			}

			switch (token)
			{
				case 1:
					return mc_animation;
				case 2:
					return btn_animate;
				default:
					throw new FastAccessException(token);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
		{
			// The map is built lazily on first use; the Synchronized attribute locks on the type,
			// so concurrent first calls cannot both build it.
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(2)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.BitmapFontTest", "mc_animation")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.BitmapFontTest", "btn_animate")] = 2
				};
			}

			int token;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
			{
				token = MenuBase.GetFastToken(fastTokenKey, level + 1);
			}
			else
			{
				// For example, btn_animate found at level 2 gives 2 | (2 << 24) = 33554434. Keys
				// missing here are passed to MenuBase with level + 1.
				token |= level << 24;
			}
			return token;
		}
	}
}
