/*
 * Builds a debug screen for trying out 2D animation, with eight tabs that each show a different
 * set of controls. Init creates every child, OnFocusIn fills the tab, direction and ease lists,
 * and RegisterFocusedListeners connects the handlers; UnregisterFocusedListeners detaches some of
 * them. A tap on the background moves or animates the shared mc_target sprite toward or from the
 * tap point. The tween uses the ease chosen in list_ease, the duration from cmp_durationUpDown and
 * the To/From choice in list_toFrom. The fields tween, ease and mc_target link these handlers. The
 * IFastAccess members and bev map this class's nineteen fields to numeric tokens.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Controls.LevelUp;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Debug {
	class TweenMaxTest : MenuBase, IFastAccess {
		#region Methods

		/// <summary>
		/// Only sets the title and name and adds the background here. Every other child is added
		/// later in Init, so all of them draw above mc_bg, which takes the background taps.
		/// </summary>
		public TweenMaxTest() {
			TitleStrId = "2D Animation Sandbox";
			Name = "menu_2dAniSandbox";
			//
			AddChild(mc_bg = Utilities.Draw.DrawRectangle(2048, 1154, 0xff00ff));
			mc_bg.Name = "mc_background";
		}

		/// <summary>
		/// base.Init runs first, then the children are created and added in order, which sets their
		/// stacking. Visibility per tab is not set here. RefreshDisplay sets it each time a tab is
		/// selected.
		/// </summary>
		protected override void Init() {
			base.Init();
			Sprite bg = new BitmapBase(Assets.commonMisc.bottom_frame);
			bg.Name = "mc_backgroundOfTop";
			bg.Y = 112.0f;
			AddChild(bg);
			mc_skull = new BitmapBase(Assets.commonIcons.icon_element_dark);
			mc_skull.Name = "mc_skull";
			// With mouse input turned off on the skull, touches on it are not taken by the sprite
			// itself.
			mc_skull.MouseChildren = false;
			mc_skull.MouseEnabled = false;
			mc_skull.X = 100.0f;
			mc_skull.Y = 300.0f;
			mc_skull.Center();
			AddChild(mc_skull);
			//
			Rectangle maskRect = new Rectangle(0, 0, 1952.0f, 144.0f);
			// The mask rectangle serves as both arguments and is 1952 x 144. AddMask clips the tab
			// strip to it.
			list_tabs = new ScrollableListBase(ListStrategies.OneLineHorizontalRightToLeft, typeof(CommonTabButton), maskRect, maskRect, 1.0f, 1, 0.0f, 2.0f);
			list_tabs.Name = "list_tabs";
			list_tabs.X = 0.0f;
			list_tabs.Y = 86.0f;
			list_tabs.AddMask();

			AddChild(list_tabs);
			//
			float scale = 0.5f;
			// The items come from ToFromItemCreateHandler. Index 0 is To and index 1 is From, and
			// BackgroundTouchTap reads SelectedIndex against these.
			list_toFrom = new ListBase(typeof(SimpleButton));
			list_toFrom.Name = "list_toFrom";
			// All side controls use the same 0.5 scale, so the offsets that item handlers compute
			// inside a list end up half as large on screen.
			list_toFrom.CreateItemFunction = ToFromItemCreateHandler;
			list_toFrom.X = 1375.0f;
			list_toFrom.Y = 250.0f;
			list_toFrom.ScaleX = scale;
			list_toFrom.ScaleY = scale;
			AddChild(list_toFrom);
			//
			list_ease = new ListBase(typeof(SimpleButton));
			list_ease.Name = "list_ease";
			// EaseItemCreateHandler sets item labels by index. FilterItemSelectHandler maps the
			// same indices to ease functions, so the two switches must stay in step.
			list_ease.CreateItemFunction = EaseItemCreateHandler;
			list_ease.X = 1630.0f;
			list_ease.Y = 250.0f;
			list_ease.ScaleX = scale;
			list_ease.ScaleY = scale;
			AddChild(list_ease);
			//
			cmp_durationUpDown = new NumericUpDown(100.0f, 5000.0f, 100.0f, "Duration", 800);
			cmp_durationUpDown.Name = "ctr_upDown";
			cmp_durationUpDown.ScaleX = scale;
			cmp_durationUpDown.ScaleY = scale;
			cmp_durationUpDown.X = 1470.0f;
			cmp_durationUpDown.Y = 480.0f;
			AddChild(cmp_durationUpDown);
			//
			cmp_nineSliceWidthUpDown = new NumericUpDown(100.0f, 2000.0f, 50.0f, "Width", 800);
			cmp_nineSliceWidthUpDown.Name = "cmp_nineSliceWidthUpDown";
			cmp_nineSliceWidthUpDown.ScaleX = scale;
			cmp_nineSliceWidthUpDown.ScaleY = scale;
			cmp_nineSliceWidthUpDown.X = 1470.0f;
			cmp_nineSliceWidthUpDown.Y = 580.0f;
			AddChild(cmp_nineSliceWidthUpDown);
			//
			cmp_nineSliceHeightUpDown = new NumericUpDown(100.0f, 2000.0f, 50.0f, "Height", 800);
			cmp_nineSliceHeightUpDown.Name = "cmp_nineSliceHeightUpDown";
			cmp_nineSliceHeightUpDown.ScaleX = scale;
			cmp_nineSliceHeightUpDown.ScaleY = scale;
			cmp_nineSliceHeightUpDown.X = 1470.0f;
			cmp_nineSliceHeightUpDown.Y = 680.0f;
			AddChild(cmp_nineSliceHeightUpDown);
			//
			btn_nineSliceOrigin = new SimpleButton(Assets.commonButton.btn_large);
			btn_nineSliceOrigin.Name = "btn_nineSliceOrigin";
			btn_nineSliceOrigin.X = 1375.0f;
			btn_nineSliceOrigin.Y = 780.0f;
			btn_nineSliceOrigin.ScaleX = scale;
			btn_nineSliceOrigin.ScaleY = scale;
			btn_nineSliceOrigin.Label = "Original";
			AddChild(btn_nineSliceOrigin);
			//
			btn_nineSliceRandom = new SimpleButton(Assets.commonButton.btn_large);
			btn_nineSliceRandom.Name = "btn_nineSliceRandom";
			btn_nineSliceRandom.X = 1375.0f;
			btn_nineSliceRandom.Y = 880.0f;
			btn_nineSliceRandom.ScaleX = scale;
			btn_nineSliceRandom.ScaleY = scale;
			btn_nineSliceRandom.Label = "Random";
			AddChild(btn_nineSliceRandom);
			//
			mc_nineSliceImg = new NineSliceBase(Assets.menuPopup.popup_strechable, 800.0f, 800.0f, 8.0f);
			mc_nineSliceImg.Name = "mc_nineSliceImg";
			mc_nineSliceImg.X = 50.0f;
			mc_nineSliceImg.Y = 230.0f;
			AddChild(mc_nineSliceImg);

			// mc_target is the object that the background tweens and the color matrix act on. It
			// is set to the skull here and not changed elsewhere in this class.
			mc_target = mc_skull;
			//
			btn_levelUp = new SimpleButton(Assets.commonButton.btn_large_orange, false, 0.74f);
			btn_levelUp.Name = "btn_levelUp";
			btn_levelUp.X = 100.0f;
			btn_levelUp.Y = 400.0f;
			btn_levelUp.Label = "Level Up";
			AddChild(btn_levelUp);

			//
			mc_colorPicker = new Sprite();
			mc_colorPicker.Name = "mc_colorPicker";
			mc_colorPicker.X = 1000.0f;
			mc_colorPicker.Y = 260.0f;
			AddChild(mc_colorPicker);
			//
			cmp_saturationUpDown = new NumericUpDown(-2.0f, 2.0f, 0.05f, "Saturation", 0);
			cmp_saturationUpDown.Name = "cmp_saturationUpDown";
			cmp_saturationUpDown.Unit = string.Empty;
			cmp_saturationUpDown.ScaleX = scale;
			cmp_saturationUpDown.ScaleY = scale;
			cmp_saturationUpDown.X = 1470.0f;
			cmp_saturationUpDown.Y = 840.0f;
			AddChild(cmp_saturationUpDown);
			//
			cmp_contrastUpDown = new NumericUpDown(-2.0f, 2.0f, 0.05f, "Contrast", 0);
			cmp_contrastUpDown.Name = "cmp_contrastUpDown";
			cmp_contrastUpDown.Unit = string.Empty;
			cmp_contrastUpDown.ScaleX = scale;
			cmp_contrastUpDown.ScaleY = scale;
			cmp_contrastUpDown.X = 1470.0f;
			cmp_contrastUpDown.Y = 720.0f;
			AddChild(cmp_contrastUpDown);
			//
			cmp_brightnessUpDown = new NumericUpDown(-2.0f, 2.0f, 0.05f, "Brightness", 0);
			cmp_brightnessUpDown.Name = "cmp_brightnessUpDown";
			cmp_brightnessUpDown.Unit = string.Empty;
			cmp_brightnessUpDown.ScaleX = scale;
			cmp_brightnessUpDown.ScaleY = scale;
			cmp_brightnessUpDown.X = 1470.0f;
			cmp_brightnessUpDown.Y = 600.0f;
			AddChild(cmp_brightnessUpDown);
		}

		/// <summary>
		/// TweenMax.KillAll runs after base teardown. It also reaches tweens that no field holds,
		/// such as the resize tween from NineSliceRandomTouchEndHandler.
		/// </summary>
		protected override void Destroy() {
			base.Destroy();
			TweenMax.KillAll();
		}

		/// <summary>
		/// OnStart, OnUpdate and OnComplete have tween-callback signatures but are empty. No tween
		/// set up in this class passes them.
		/// </summary>
		private void OnStart(ITween tween, object param) {
		}

		private void OnUpdate(ITween tween, object param) {
		}

		private void OnComplete(ITween tween, object param) {
		}

		/// <summary>
		/// Each focus rebuilds the lists by setting ItemCount before SelectedIndex, so the index
		/// always falls within the new items.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e) {
			base.OnFocusIn(sender, e);
			//
			list_tabs.ItemCount = 8;
			list_tabs.SelectedIndex = 0;
			list_toFrom.ItemCount = 2;
			list_toFrom.SelectedIndex = 0;
			list_ease.ItemCount = 31;
			// Index 18 is Linear.None, which matches the field's starting value, Linear.EaseNone.
			list_ease.SelectedIndex = 18;
		}

		/// <summary>
		/// Runs for each tab item the list fills in. It sets IsSelected from the list's current
		/// selection and not from stored item state, so items that are refilled still show the
		/// right highlight.
		/// </summary>
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e) {
			CommonTabButton displayItem = e.DisplayItem as CommonTabButton;
			// As written, this cast has no null check, so any item that is not a CommonTabButton
			// would fail here.
			displayItem.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
			switch(e.ItemIndex) {
			case 0:
				displayItem.Label = "Common";
				break;
			case 1:
				displayItem.Label = "Tint";
				break;
			case 2:
				displayItem.Label = "ColorMatrix";
				break;
			case 3:
				displayItem.Label = "Physics2D";
				break;
			case 4:
				displayItem.Label = "Particle";
				break;
			case 5:
				displayItem.Label = "HUD";
				break;
			case 6:
				displayItem.Label = "NineSlice";
				break;
			case 7:
				displayItem.Label = "ETC";
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Marks the new tab as selected, runs the work for that tab, then updates visibility. Only
		/// tab 1 does work of its own.
		/// </summary>
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e) {
			CommonTabButton displayItem = e.DisplayItem as CommonTabButton;
			if(displayItem != null) {
				displayItem.IsSelected = true;
			}
			//
			switch(list_tabs.SelectedIndex) {
			// The color picker is redrawn on each entry to tab 1. DrawColorPicker clears its
			// graphics first, so the squares do not pile up.
			case 1:
				DrawColorPicker();
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			default:
				break;
			}
			//
			RefreshData();
			RefreshDisplay();
		}

		/// <summary>
		/// Builds the two To/From buttons. Each is placed at itemIndex times its own height plus 5,
		/// so index 0 sits at y 5 and index 1 at height plus 5.
		/// </summary>
		private DisplayObject ToFromItemCreateHandler(int itemIndex, object[] args) {
			SimpleButton item = new SimpleButton(Assets.commonButton.btn_large_blue);
			int space = 5;
			item.Name = "item_" + itemIndex;
			switch(itemIndex) {
			case 0:
				item.Label = "To";
				break;
			case 1:
				item.Label = "From";
				break;
			default:
				break;
			}
			//
			item.Y = itemIndex * item.Height + space;
			//
			return item;
		}

		/// <summary>
		/// Builds the 31 ease buttons in columns of 16 rows.
		/// </summary>
		private DisplayObject EaseItemCreateHandler(int itemIndex, object[] args) {
			SimpleButton item = new SimpleButton(Assets.commonButton.btn_large_blue);
			int space = 5;
			item.Name = "item_" + itemIndex;
			switch(itemIndex) {
			case 0:
				item.Label = "Back.In";
				break;
			case 1:
				item.Label = "Back.Out";
				break;
			case 2:
				item.Label = "Back.InOut";
				break;
			case 3:
				item.Label = "Bounce.In";
				break;
			case 4:
				item.Label = "Bounce.Out";
				break;
			case 5:
				item.Label = "Bounce.InOut";
				break;
			case 6:
				item.Label = "Circular.In";
				break;
			case 7:
				item.Label = "Circular.Out";
				break;
			case 8:
				item.Label = "Circular.InOut";
				break;
			case 9:
				item.Label = "Cubic.In";
				break;
			case 10:
				item.Label = "Cubic.Out";
				break;
			case 11:
				item.Label = "Cubic.InOut";
				break;
			case 12:
				item.Label = "Elastic.In";
				break;
			case 13:
				item.Label = "Elastic.Out";
				break;
			case 14:
				item.Label = "Elastic.InOut";
				break;
			case 15:
				item.Label = "Exponential.In";
				break;
			case 16:
				item.Label = "Exponential.Out";
				break;
			case 17:
				item.Label = "Exponential.InOut";
				break;
			case 18:
				item.Label = "Linear.None";
				break;
			case 19:
				item.Label = "Quadratic.In";
				break;
			case 20:
				item.Label = "Quadratic.Out";
				break;
			case 21:
				item.Label = "Quadratic.InOut";
				break;
			case 22:
				item.Label = "Quartic.In";
				break;
			case 23:
				item.Label = "Quartic.Out";
				break;
			case 24:
				item.Label = "Quartic.InOut";
				break;
			case 25:
				item.Label = "Quintic.In";
				break;
			case 26:
				item.Label = "Quintic.Out";
				break;
			case 27:
				item.Label = "Quintic.InOut";
				break;
			case 28:
				item.Label = "Sine.In";
				break;
			case 29:
				item.Label = "Sine.Out";
				break;
			case 30:
				item.Label = "Sine.InOut";
				break;
			default:
				break;
			}
			//
			item.X = (float)Math.Floor(itemIndex / 16.0f) * item.Width + space;
			// The row is the index minus 16 per full column. Index 18 gives 18 - 16 = 2, so Y is
			// twice the height plus 5, and indices 0 to 15 fill column 0.
			item.Y = (itemIndex - ((float)Math.Floor(itemIndex / 16.0f) * 16)) * item.Height + space;
			//
			return item;
		}

		/// <summary>
		/// Labels each button with the name of the CombatTextType value at its index. An index with
		/// no matching enum member gets its number as the label, since that is how enum ToString
		/// behaves.
		/// </summary>
		private DisplayObject CombatItemCreateHandler(int itemIndex, object[] args) {
			SimpleButton item = new SimpleButton(Assets.commonButton.btn_large_blue);
			int space = 5;
			item.Name = "item_" + itemIndex;
			item.Label = ((CombatTextType)itemIndex).ToString();
			//
			item.Y = itemIndex * item.Height + space;
			//
			return item;
		}

		/// <summary>
		/// Clears the tab highlight that TabsItemSelectHandler set. A null cast result is skipped.
		/// </summary>
		private void TabsItemDeselectionHandler(object sender, ListViewItemEventArgs e) {
			CommonTabButton displayItem = e.DisplayItem as CommonTabButton;
			if(displayItem != null) {
				displayItem.IsSelected = false;
			}

		}

		/// <summary>
		/// list_toFrom and list_ease both call this handler. Either way it tints the chosen button
		/// and re-reads the ease from list_ease.SelectedIndex, so picking To or From also reapplies
		/// the current ease.
		/// </summary>
		private void FilterItemSelectHandler(object sender, ListViewItemEventArgs e) {
			Colorize.Tint(e.DisplayItem as SimpleButton, 0xff0033, 20);
			// Each case here pairs with the same index in EaseItemCreateHandler. An index outside
			// 0 to 30 leaves ease unchanged.
			switch(list_ease.SelectedIndex) {
			case 0:
				ease = Back.EaseIn;
				break;
			case 1:
				ease = Back.EaseOut;
				break;
			case 2:
				ease = Back.EaseInOut;
				break;
			case 3:
				ease = Bounce.EaseIn;
				break;
			case 4:
				ease = Bounce.EaseOut;
				break;
			case 5:
				ease = Bounce.EaseInOut;
				break;
			case 6:
				ease = Circular.EaseIn;
				break;
			case 7:
				ease = Circular.EaseOut;
				break;
			case 8:
				ease = Circular.EaseInOut;
				break;
			case 9:
				ease = Cubic.EaseIn;
				break;
			case 10:
				ease = Cubic.EaseOut;
				break;
			case 11:
				ease = Cubic.EaseInOut;
				break;
			case 12:
				ease = Elastic.EaseIn;
				break;
			case 13:
				ease = Elastic.EaseOut;
				break;
			case 14:
				ease = Elastic.EaseInOut;
				break;
			case 15:
				ease = Exponential.EaseIn;
				break;
			case 16:
				ease = Exponential.EaseOut;
				break;
			case 17:
				ease = Exponential.EaseInOut;
				break;
			case 18:
				ease = Linear.EaseNone;
				break;
			case 19:
				ease = Quadratic.EaseIn;
				break;
			case 20:
				ease = Quadratic.EaseOut;
				break;
			case 21:
				ease = Quadratic.EaseInOut;
				break;
			case 22:
				ease = Quartic.EaseIn;
				break;
			case 23:
				ease = Quartic.EaseOut;
				break;
			case 24:
				ease = Quartic.EaseInOut;
				break;
			case 25:
				ease = Quintic.EaseIn;
				break;
			case 26:
				ease = Quintic.EaseOut;
				break;
			case 27:
				ease = Quintic.EaseInOut;
				break;
			case 28:
				ease = Sine.EaseIn;
				break;
			case 29:
				ease = Sine.EaseOut;
				break;
			case 30:
				ease = Sine.EaseInOut;
				break;
			default:
				break;
			}
			//
			RefreshData();
			RefreshDisplay();
		}

		/// <summary>
		/// Resets the button's color transform to identity, which removes the tint from
		/// FilterItemSelectHandler.
		/// </summary>
		private void FilterItemDeselectHandler(object sender, ListViewItemEventArgs e) {
			(e.DisplayItem as SimpleButton).ColorTransform = ColorTransform.Identity;
		}

		/// <summary>
		/// Only one background tween exists at a time. The old one is killed and cleared before the
		/// new one is created and stored in tween.
		/// </summary>
		private void BackgroundTouchTap(object sender, TouchEventArgs touchEvent) {
			if(tween != null) {
				tween.Kill();
				tween = null;
			}
			//
			if(list_toFrom.SelectedIndex == 0) {
				// To animates mc_target from where it is now to the tap's local position. Apart
				// from X, Y and the final ease, the arguments are left null, zero or false.
				tween = TweenLite.To(mc_target, (int)cmp_durationUpDown.Value, new TweenLiteArgs(touchEvent.LocalPos.X, touchEvent.LocalPos.Y, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, ease));
			}
			else {
				// From instead takes the tap position as the start point and animates back to
				// where the target currently is.
				tween = TweenLite.From(mc_target, (int)cmp_durationUpDown.Value, new TweenLiteArgs(touchEvent.LocalPos.X, touchEvent.LocalPos.Y, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, ease));
			}
		}

		private void DurationUpDownChangeHandler(float newValue, float prevValue) {
		}

		/// <summary>
		/// Any running background tween is killed first, so it does not keep moving the target
		/// while the matrix changes. tween still refers to it afterwards.
		/// </summary>
		private void ColorMatrixUpDownChangeHandler(float newValue, float prevValue) {
			if(tween != null) {
				tween.Kill();
			}
			// The matrix is rebuilt from all three controls each time, whichever one changed. With
			// all three at 0, the values passed are their starting values.
			Colorize.SetColorMatrix(mc_target, cmp_brightnessUpDown.Value, cmp_contrastUpDown.Value, cmp_saturationUpDown.Value);
		}

		/// <summary>
		/// Builds sample level-up data with fixed values and two rewards, then shows the level-up
		/// popup on top of this menu.
		/// </summary>
		private void LevelUpBtnTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			// The popup reads PrevLevel 41, CurrentLevel 42, a description and two rewards:
			// EnergyMaxUp with amount 1 and Hard with amount 5.
			LevelUpVO vo = new LevelUpVO();
			vo.PrevLevel = 41;
			vo.CurrentLevel = 42;
			vo.Description = "Arena unlocks at level 97";
			vo.Rewards = new System.Collections.Generic.List<RewardVO>();
			RewardVO reward = null;
			reward = new RewardVO();
			reward.Id = "Energy";
			reward.Type = RewardType.EnergyMaxUp;
			reward.Amount = 1;
			vo.Rewards.Add(reward);
			//
			reward = new RewardVO();
			reward.Id = "Hard";
			reward.Type = RewardType.Hard;
			reward.Amount = 5;
			vo.Rewards.Add(reward);
			//
			Root.GetControl<FreemiumBar>().Hide();
			//
			LevelUpPopUp popup = new LevelUpPopUp();
			// The popup receives its data before it is added and shown, and PlayAnimation runs
			// after Show.
			popup.LevelUpVO = vo;
			popup.AnimateBlocker = false;
			AddChild(popup);
			popup.Show();
			popup.PlayAnimation();
		}

		private void ColorPickerTouchEndHandler(object sender, TouchEventArgs touchEvent) {
		}

		/// <summary>
		/// Both the width and height controls call this. It reads both current values, so changing
		/// one keeps the other.
		/// </summary>
		private void NineSliceChangeHandler(float newValue, float prevValue) {
			mc_nineSliceImg.Resize(cmp_nineSliceWidthUpDown.Value, cmp_nineSliceHeightUpDown.Value);
		}

		/// <summary>
		/// Picks a random width and height and tweens the panel to them over 200. Random.Next(100,
		/// 1024) returns 100 to 1023 inclusive.
		/// </summary>
		private void NineSliceRandomTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			// A new Random is made on each tap, and the tween it starts is not stored in any
			// field.
			Random r = new Random();
			TweenMax.To(mc_nineSliceImg, 200, new { width = r.Next(100, 1024), height = r.Next(100, 1024) });
		}

		private void NineSliceOriginTouchEndHandler(object sender, TouchEventArgs touchEvent) {
			// Passes zero for both sizes, unlike NineSliceChangeHandler, which passes the control
			// values.
			mc_nineSliceImg.Resize(0.0f, 0.0f);
		}

		/// <summary>
		/// Connects the handlers while the menu has focus. The ease and To/From lists share one
		/// select handler and one deselect handler.
		/// </summary>
		protected override void RegisterFocusedListeners() {
			base.RegisterFocusedListeners();
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectionHandler;
			//
			list_toFrom.ItemSelect += FilterItemSelectHandler;
			list_toFrom.ItemDeselect += FilterItemDeselectHandler;
			list_ease.ItemSelect += FilterItemSelectHandler;
			list_ease.ItemDeselect += FilterItemDeselectHandler;
			//
			mc_bg.TouchTap += BackgroundTouchTap;
			// The up-down controls take a single OnChange delegate, which is assigned, so a second
			// assignment would replace the first.
			cmp_durationUpDown.OnChange = DurationUpDownChangeHandler;
			cmp_saturationUpDown.OnChange = ColorMatrixUpDownChangeHandler;
			cmp_contrastUpDown.OnChange = ColorMatrixUpDownChangeHandler;
			cmp_brightnessUpDown.OnChange = ColorMatrixUpDownChangeHandler;
			cmp_nineSliceWidthUpDown.OnChange = NineSliceChangeHandler;
			cmp_nineSliceHeightUpDown.OnChange = NineSliceChangeHandler;
			btn_nineSliceRandom.TouchEnd += NineSliceRandomTouchEndHandler;
			btn_nineSliceOrigin.TouchEnd += NineSliceOriginTouchEndHandler;
			//
			btn_levelUp.TouchEnd += LevelUpBtnTouchEndHandler;
			mc_colorPicker.TouchEnd += ColorPickerTouchEndHandler;
		}

		/// <summary>
		/// Detaches handlers when focus is lost. Each handler attached with += must also be removed
		/// here with -=, or it would be attached again on the next focus and run twice.
		/// </summary>
		protected override void UnregisterFocusedListeners() {
			base.UnregisterFocusedListeners();
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectionHandler;
			//
			list_toFrom.ItemSelect -= FilterItemSelectHandler;
			list_toFrom.ItemDeselect -= FilterItemDeselectHandler;
			list_ease.ItemSelect -= FilterItemSelectHandler;
			list_ease.ItemDeselect -= FilterItemDeselectHandler;
			//
			mc_bg.TouchTap -= BackgroundTouchTap;
			cmp_durationUpDown.OnChange = null;
			btn_levelUp.TouchEnd -= LevelUpBtnTouchEndHandler;
		}

		/// <summary>
		/// Draws three blocks of 25-pixel squares, stacked vertically in mc_colorPicker, with each
		/// block mixing two color channels.
		/// </summary>
		private void DrawColorPicker() {
			mc_colorPicker.Graphics.Clear();
			// With a step of 25 and the bound below 255, each loop visits 0, 25, and so on up to
			// 250, which gives 11 x 11 squares per block.
			uint cube = 25;
			//
			uint xxx;
			uint yyy;
			uint color;
			//OneCube
			for(xxx = 0; xxx < 255; xxx += cube) {
				for(yyy = 0; yyy < 255; yyy += cube) {
					// Block one puts xxx in the green byte and yyy in the blue byte, with full
					// alpha. For xxx = 50 and yyy = 100, the color is 0xff003264.
					color = 0xff000000 | xxx << 8 | yyy;
					mc_colorPicker.Graphics.BeginFill(Color32.FromARGB(color));
					mc_colorPicker.Graphics.DrawRect(xxx, yyy, cube, cube);
				}
			}
			//TwoCube
			for(xxx = 0; xxx < 255; xxx += cube) {
				for(yyy = 0; yyy < 255; yyy += cube) {
					// Block two moves xxx into the red byte and keeps yyy in blue.
					color = 0xff000000 | xxx << 16 | yyy;
					mc_colorPicker.Graphics.BeginFill(Color32.FromARGB(color));
					// Integer division makes 255 / 25 equal 10, so this block is offset by 25 * 10
					// = 250 pixels down.
					mc_colorPicker.Graphics.DrawRect(xxx, yyy + (cube * (255 / cube)), cube, cube);
				}
			}
			//ThreeCube
			for(xxx = 0; xxx < 255; xxx += cube) {
				for(yyy = 0; yyy < 255; yyy += cube) {
					// Block three puts xxx in red and yyy in green. Its offset is 50 * 10 = 500
					// pixels.
					color = 0xff000000 | xxx << 16 | yyy << 8;
					mc_colorPicker.Graphics.BeginFill(Color32.FromARGB(color));
					mc_colorPicker.Graphics.DrawRect(xxx, yyy + ((cube * 2) * (255 / cube)), cube, cube);
				}
			}
			mc_colorPicker.Graphics.EndFill();
		}

		private void RefreshData() {
		}

		/// <summary>
		/// Sets visibility by tab: the skull on tabs 0 to 2, the color picker on 1, the matrix
		/// controls on 2, the nine-slice controls on 6, and level-up on 7.
		/// </summary>
		private void RefreshDisplay() {
			// For example, selecting tab 6 hides the skull and shows the panel, its two size
			// controls and its two buttons. The duration control and the two side lists are not
			// touched here.
			mc_skull.Visible = list_tabs.SelectedIndex == 0 || list_tabs.SelectedIndex == 1 || list_tabs.SelectedIndex == 2;
			btn_levelUp.Visible = list_tabs.SelectedIndex == 7;
			mc_colorPicker.Visible = list_tabs.SelectedIndex == 1;
			cmp_saturationUpDown.Visible = list_tabs.SelectedIndex == 2;
			cmp_contrastUpDown.Visible = list_tabs.SelectedIndex == 2;
			cmp_brightnessUpDown.Visible = list_tabs.SelectedIndex == 2;
			cmp_nineSliceWidthUpDown.Visible = list_tabs.SelectedIndex == 6;
			cmp_nineSliceHeightUpDown.Visible = list_tabs.SelectedIndex == 6;
			mc_nineSliceImg.Visible = list_tabs.SelectedIndex == 6;
			btn_nineSliceOrigin.Visible = list_tabs.SelectedIndex == 6;
			btn_nineSliceRandom.Visible = list_tabs.SelectedIndex == 6;
		}

		/// <summary>
		/// At level 0, the token picks one of this class's 19 fields and casts the value to that
		/// field's type. Any higher level goes to the base class with level reduced by one.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value) {
			if (level == 0) {
				switch (token) {
				case 1: // global::UserInterface.Menus.Debug.TweenMaxTest.tween
					tween = (global::UserInterface.Utilities.ITween)value;
					break;
				case 2: // global::UserInterface.Menus.Debug.TweenMaxTest.ease
					ease = (global::Ixtarex.Engine.UI.Animation.Tween.EaseDelegate)value;
					break;
				case 3: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_bg
					mc_bg = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
					break;
				case 4: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_target
					mc_target = (global::UserInterface.Components.BitmapBase)value;
					break;
				case 5: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_skull
					mc_skull = (global::UserInterface.Components.BitmapBase)value;
					break;
				case 6: // global::UserInterface.Menus.Debug.TweenMaxTest.list_tabs
					list_tabs = (global::UserInterface.Components.ScrollableListBase)value;
					break;
				case 7: // global::UserInterface.Menus.Debug.TweenMaxTest.list_toFrom
					list_toFrom = (global::UserInterface.Components.ListBase)value;
					break;
				case 8: // global::UserInterface.Menus.Debug.TweenMaxTest.list_ease
					list_ease = (global::UserInterface.Components.ListBase)value;
					break;
				case 9: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_durationUpDown
					cmp_durationUpDown = (global::UserInterface.Controls.CommonMisc.NumericUpDown)value;
					break;
				case 10: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_brightnessUpDown
					cmp_brightnessUpDown = (global::UserInterface.Controls.CommonMisc.NumericUpDown)value;
					break;
				case 11: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_contrastUpDown
					cmp_contrastUpDown = (global::UserInterface.Controls.CommonMisc.NumericUpDown)value;
					break;
				case 12: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_saturationUpDown
					cmp_saturationUpDown = (global::UserInterface.Controls.CommonMisc.NumericUpDown)value;
					break;
				case 13: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_nineSliceWidthUpDown
					cmp_nineSliceWidthUpDown = (global::UserInterface.Controls.CommonMisc.NumericUpDown)value;
					break;
				case 14: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_nineSliceHeightUpDown
					cmp_nineSliceHeightUpDown = (global::UserInterface.Controls.CommonMisc.NumericUpDown)value;
					break;
				case 15: // global::UserInterface.Menus.Debug.TweenMaxTest.btn_nineSliceOrigin
					btn_nineSliceOrigin = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 16: // global::UserInterface.Menus.Debug.TweenMaxTest.btn_nineSliceRandom
					btn_nineSliceRandom = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				case 17: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_nineSliceImg
					mc_nineSliceImg = (global::UserInterface.Components.NineSliceBase)value;
					break;
				case 18: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_colorPicker
					mc_colorPicker = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
					break;
				case 19: // global::UserInterface.Menus.Debug.TweenMaxTest.btn_levelUp
					btn_levelUp = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
					break;
				default:
					// A token at level 0 that matches none of these fields throws instead of being
					// ignored.
					throw new FastAccessException(token);
				}
			}
			else {
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
		}

		/// <summary>
		/// Reads fields with the same token numbers as SetFastValue and the map in bev, so all
		/// three must list the same numbers.
		/// </summary>
		object IFastAccess.GetFastValue(int token, int level) {
			if (level == 0) {
				switch (token) {
				case 1: // global::UserInterface.Menus.Debug.TweenMaxTest.tween
					return tween;
				case 2: // global::UserInterface.Menus.Debug.TweenMaxTest.ease
					return ease;
				case 3: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_bg
					return mc_bg;
				case 4: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_target
					return mc_target;
				case 5: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_skull
					return mc_skull;
				case 6: // global::UserInterface.Menus.Debug.TweenMaxTest.list_tabs
					return list_tabs;
				case 7: // global::UserInterface.Menus.Debug.TweenMaxTest.list_toFrom
					return list_toFrom;
				case 8: // global::UserInterface.Menus.Debug.TweenMaxTest.list_ease
					return list_ease;
				case 9: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_durationUpDown
					return cmp_durationUpDown;
				case 10: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_brightnessUpDown
					return cmp_brightnessUpDown;
				case 11: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_contrastUpDown
					return cmp_contrastUpDown;
				case 12: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_saturationUpDown
					return cmp_saturationUpDown;
				case 13: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_nineSliceWidthUpDown
					return cmp_nineSliceWidthUpDown;
				case 14: // global::UserInterface.Menus.Debug.TweenMaxTest.cmp_nineSliceHeightUpDown
					return cmp_nineSliceHeightUpDown;
				case 15: // global::UserInterface.Menus.Debug.TweenMaxTest.btn_nineSliceOrigin
					return btn_nineSliceOrigin;
				case 16: // global::UserInterface.Menus.Debug.TweenMaxTest.btn_nineSliceRandom
					return btn_nineSliceRandom;
				case 17: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_nineSliceImg
					return mc_nineSliceImg;
				case 18: // global::UserInterface.Menus.Debug.TweenMaxTest.mc_colorPicker
					return mc_colorPicker;
				case 19: // global::UserInterface.Menus.Debug.TweenMaxTest.btn_levelUp
					return btn_levelUp;
				default:
					throw new FastAccessException(token);
				}
			}
			else {
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
		}

		/// <summary>
		/// On a static method, Synchronized locks on the type. That lets one caller at a time build
		/// and read the lazy map.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static int bev(FastTokenKey fastTokenKey, int level) {
			// The map is built on first use with room for 19 entries, one for each field token.
			if (__FastAccessMap == null) {
				__FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(19)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "tween")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "ease")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "mc_bg")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "mc_target")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "mc_skull")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "list_tabs")] = 6,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "list_toFrom")] = 7,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "list_ease")] = 8,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "cmp_durationUpDown")] = 9,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "cmp_brightnessUpDown")] = 10,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "cmp_contrastUpDown")] = 11,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "cmp_saturationUpDown")] = 12,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "cmp_nineSliceWidthUpDown")] = 13,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "cmp_nineSliceHeightUpDown")] = 14,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "btn_nineSliceOrigin")] = 15,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "btn_nineSliceRandom")] = 16,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "mc_nineSliceImg")] = 17,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "mc_colorPicker")] = 18,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Debug.TweenMaxTest", "btn_levelUp")] = 19,
				};
			}
			int token;
			if (!__FastAccessMap.TryGetValue(fastTokenKey, out token)) {
				// A key not found here is handed to MenuBase.brk with level raised by one, so a
				// field belonging to the base class resolves there.
				token = UserInterface.Components.MenuBase.brk(fastTokenKey, level + 1);
			}
			else {
				// The level is packed into the bits from 24 upward. For example, token 3 at level
				// 1 becomes 3 | 0x1000000 = 16777219.
				token |= level << 24;
			}

			return token;
		}
		#endregion

		#region Variables

		/// <summary>
		/// Holds the latest background tween so the next tap can kill it.
		/// NineSliceRandomTouchEndHandler does not use it.
		/// </summary>
		private ITween tween;
		/// <summary>
		/// Starts at Linear.EaseNone to match the default selection of index 18 in list_ease.
		/// </summary>
		private EaseDelegate ease = Linear.EaseNone;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_bg;
		/// <summary>
		/// Points at mc_skull after Init. It is the shared target for the tap tweens and the color
		/// matrix.
		/// </summary>
		private BitmapBase mc_target;
		private BitmapBase mc_skull;

		private ScrollableListBase list_tabs;
		private ListBase list_toFrom;
		private ListBase list_ease;

		private NumericUpDown cmp_durationUpDown;
		private NumericUpDown cmp_brightnessUpDown;
		private NumericUpDown cmp_contrastUpDown;
		private NumericUpDown cmp_saturationUpDown;

		private global::UserInterface.Controls.CommonMisc.NumericUpDown cmp_nineSliceWidthUpDown;
		private global::UserInterface.Controls.CommonMisc.NumericUpDown cmp_nineSliceHeightUpDown;
		private SimpleButton btn_nineSliceOrigin;
		private SimpleButton btn_nineSliceRandom;
		private NineSliceBase mc_nineSliceImg;

		private Sprite mc_colorPicker;
		private SimpleButton btn_levelUp;

		/// <summary>
		/// Stays null until bev first runs and is then shared by every instance.
		/// </summary>
		private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

		#endregion

	}
}
