/*
 * Drives a clickable HUD portrait for one hero: a portrait image, a coloured health bar, buff and
 * debuff icons, a death overlay, and a shake, red pulse and looped danger sound while health is
 * low. The constructor builds the child display tree once, and the fields keep references to those
 * children for later updates. The property setters are the entry points: setting `HeroID` sets
 * `Portrait`, which starts an image load. Setting `HealthPercent` recolours the bar and starts or
 * stops the danger effects, and setting `IsAlive` shows or hides the death overlay. The
 * `IFastAccess` members read and write the same fields by integer token, and `axa` maps member
 * names to those tokens.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	/// <summary>
	/// Portrait button whose visible state is driven by its setters; the shake and pulse tweens and
	/// the danger sound flag are shared by the health and death refresh paths, so each path that
	/// ends the danger state must clear all of them.
	/// </summary>
	public class HUDChampionPortrait : Components.ButtonBase, IFastAccess
	{

		public string CharacterID { get; set; }

		/// <summary>
		/// Only stores the flag; nothing in this class changes the display when it is set.
		/// </summary>
		public bool IsSelected {
			get { return _isSelected; }
			set { _isSelected = value; }
		}

		/// <summary>
		/// Setting the same path again is ignored, so no second load starts; a new path starts an
		/// asynchronous load that the setter does not wait for.
		/// </summary>
		public string Portrait {
			get { return _portrait; }
			set { 
				if (_portrait == value) return;
				_portrait = value; 
				LoadPortrait();
			}
		}

		/// <summary>
		/// Input is clamped to 0..1, so 1.3 is stored as 1.0 and -0.2 as 0.0.
		/// </summary>
		public float HealthPercent {
			get { return _healthPercent; }
			set {
				// The equality check is made on the raw input before clamping.
				if (_healthPercent == value) return;
				_healthPercent = Math.Max(0.0f, Math.Min(1.0f, value));
				// Must run after the field is assigned, because the refresh reads `_healthPercent`
				// to pick the bar colour and the danger state.
				RefreshHealthBarDisplay();
				// Scales the bar horizontally by the fraction, so 0.5 draws the green, yellow or
				// red bar at half its width.
				mc_healthBar.ScaleX = _healthPercent;
			}
		}

		/// <summary>
		/// Derives the image path from the id, so "abc" loads "heroPortraits/abc.png" and the id
		/// also goes into the hidden debug text.
		/// </summary>
		public string HeroID {
			get { return _heroID; }
			set {
				_heroID = value;
				Portrait = "heroPortraits/" + value + ".png";
				// The debug text holding the id is shown only when the portrait image fails to
				// load.
				tf_debug.Text = _heroID;
			}
		}

		/// <summary>
		/// Every assignment refreshes the death display, even when the value is unchanged.
		/// </summary>
		public bool IsAlive {
			get { return _isAlive; }
			set {
				_isAlive = value;
				RefreshDeathDisplay();
			}
		}

		/// <summary>
		/// Used only to build the fallback placeholder path when the portrait image fails to load.
		/// </summary>
		public Game.Element Element { get; set; }

		/// <summary>
		/// Border bounds captured in the constructor and returned as the local bounds, so shaking
		/// content and buff icons do not change the reported size.
		/// </summary>
		private Rectangle HitBounds;

		/// <summary>
		/// Pools of buff and debuff icons: items are created on demand, never removed, and only
		/// hidden between refreshes, so each pool grows to the largest count seen.
		/// </summary>
		private List<HUDChampionPortraitBuff> BuffList		= new List<HUDChampionPortraitBuff>();
		private List<HUDChampionPortraitBuff> DebuffList	= new List<HUDChampionPortraitBuff>();

		private bool _isSelected;

		protected string _portrait;

		protected float _healthPercent;


		public string _heroID;

		protected bool _isAlive;

		/// <summary>
		/// True while the looped danger sound has been started and not yet stopped; it keeps start
		/// and stop calls paired across refreshes.
		/// </summary>
		private bool isDangerSFXPlaying;

		protected Components.TextBase				tf_debug;
		protected Sprite							mc_death;
		protected Components.BitmapBase				mc_border;
		protected Components.BitmapBase				mc_awakenedBorder;
		protected Components.BitmapBase				mc_pulse;
		protected Components.ImageLoaderBase		mc_portrait;
		protected Components.BitmapBase				mc_healthBar;
		protected Components.BitmapBase				mc_hpBarShadow;
		protected Sprite							mc_buffsHolder;

		/// <summary>
		/// Danger-state tweens; null means the effect is not running, and `RefreshHealthBarDisplay`
		/// tests `tween_shakeX` for null to decide whether to start the effects.
		/// </summary>
		protected Utilities.TweenLite                   tween_pulse;
		protected Utilities.TweenLite                   tween_shakeX;
		protected Utilities.TweenLite                   tween_shakeY;

		/// <summary>
		/// Member-name-to-token table shared by all instances and built lazily on the first `axa`
		/// call.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, System.Int32> __FastAccessMap;

		//heroportrait animation for healthbar
		public static float InDangerAnimationCondition 		= 0.4f;
		/// <summary>
		/// These tuning values are static, so changing one affects every portrait; they are cast to
		/// int when passed to the tweens, so fractional intervals are truncated.
		/// </summary>
		public static float InDangerAnimationRepeat 		= -1;	// infine repeat
		public static float InDangerAnimationDistanceX 		= 3;	// side shake distance
		public static float InDangerAnimationDistanceY 		= 1.5f;	// top bottom shake distance
		public static float InDangerAnimationTimeIntervalX 	= 30;	// side shake time to travel this distance
		public static float InDangerAnimationTimeIntervalY 	= 10;	// top bottom shake time to travel this distance
		public static float InDangerAnimationPulseInterval 	= 300;	// red pulse alpha change cycle


		/// <summary>
		/// Children are added to `mc_content` in this order, so later ones draw above earlier ones:
		/// buffs, portrait, border, pulse, awakened border, death overlay, bar shadow, bar, debug
		/// text.
		/// </summary>
		public HUDChampionPortrait()
		{
			/////////////////////////////////////////////////////////////////////////
			// mc_buffsHolder:Sprite ( 190:8 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_buffsHolder = new Sprite ();
			mc_buffsHolder.Name = "mc_buffsHolder";
			mc_buffsHolder.X = 190f;
			mc_buffsHolder.Y = 8f;
			mc_buffsHolder.MouseChildren = false;
			mc_buffsHolder.MouseEnabled = false;
			// Every child has mouse input disabled, so clicks are handled by the button itself
			// rather than by its parts.
			mc_content.AddChild (mc_buffsHolder);


			/////////////////////////////////////////////////////////////////////////
			// mc_portrait:ImageLoaderBase ( 13:13 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_portrait = new Components.ImageLoaderBase (new Rectangle(0,0,208,208));
			mc_portrait.Name = "mc_portrait";
			mc_portrait.MouseChildren = false;
			mc_portrait.MouseEnabled = false;
			// The portrait loader area is 208 by 208 and scaled to 0.75, so it draws at 156 by
			// 156, offset 13 pixels inside the border.
			mc_portrait.ScaleX = mc_portrait.ScaleY = 0.75f;
			mc_portrait.X = mc_portrait.Y = 13f;
			mc_content.AddChild (mc_portrait);


			/////////////////////////////////////////////////////////////////////////
			// mc_border:BitmapBase ( 0:0 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_border = new Components.BitmapBase ( Assets.uiHeroPortrait.portrait_bg );
			mc_border.Name = "mc_border";
			mc_border.MouseChildren = false;
			mc_border.MouseEnabled = false;
			mc_border.ScaleX = mc_border.ScaleY = 0.75f;
			mc_content.AddChild (mc_border);


			/////////////////////////////////////////////////////////////////////////
			// mc_pulse:BitmapBase ( 5.5:6 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_pulse = new Components.BitmapBase ( Assets.menuHUD.hud_portrait_lowHP );
			mc_pulse.Name = "mc_border";
			mc_pulse.X = 5.5f;
			mc_pulse.Y = 6f;
            // Sized from the border's width and height, so the border must be created first; the
            // pulse is inset 5.5 and 6 pixels and is 11 and 12 pixels smaller to fit inside the
            // frame.
            mc_pulse.Width = mc_border.Width - 11;
            mc_pulse.Height = mc_border.Height - 12;
			mc_pulse.MouseChildren = false;
			mc_pulse.MouseEnabled = false;
			// Hidden until health drops to the danger threshold.
			mc_pulse.Visible = false;
			mc_content.AddChild (mc_pulse);


			/////////////////////////////////////////////////////////////////////////
			// mc_awakenedBorder:BitmapBase ( 0:0 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_awakenedBorder = new Components.BitmapBase ( Assets.uiHeroPortrait.portrait_bg_awaken );
			mc_awakenedBorder.Name = "mc_awakenedBorder";
			mc_awakenedBorder.MouseChildren = false;
			mc_awakenedBorder.MouseEnabled = false;
			mc_awakenedBorder.ScaleX = mc_awakenedBorder.ScaleY = 0.75f;
			// Created hidden; no method in this class makes it visible.
			mc_awakenedBorder.Visible = false;
			mc_content.AddChild (mc_awakenedBorder);


			/////////////////////////////////////////////////////////////////////////
			// mc_death:Sprite ( 0:0 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_death = new Sprite ();
			mc_death.Name = "mc_death";
			mc_death.MouseChildren = false;
			mc_death.MouseEnabled = false;
			mc_content.AddChild (mc_death);

			// mc_death:background ( 1:1 ) 
			var mc_death_background = Utilities.Draw.DrawRectangle (1, 1, 180, 190, 0x282A35, null);
			// Semi-transparent dark box that dims the portrait beneath it while the death overlay
			// is shown.
			mc_death_background.Name = "background";
			mc_death_background.Alpha = 0.85f;
			mc_death.AddChild (mc_death_background);

			// mc_death:icon ( 90:90 ) 
			var mc_death_icon = new Components.BitmapBase ( Assets.menuHUD.hud_icon_death );
			mc_death_icon.Name = "icon";
			// Centres the icon on its own origin so that the position 90,90 places its middle near
			// the centre of the 180 by 190 box.
			mc_death_icon.Center ();
			mc_death_icon.X = 90f;
			mc_death_icon.Y = 90f;
			mc_death.AddChild (mc_death_icon);

			// mc_death:border ( 0:0 ) 
			var mc_death_border = new Components.BitmapBase ( Assets.uiHeroPortrait.portrait_bg_grey );
			mc_death_border.Name = "border";
			mc_death_border.ScaleX = mc_death_border.ScaleY = 0.75f;
			mc_death.AddChild (mc_death_border);


			/////////////////////////////////////////////////////////////////////////
			// mc_hpBarShadow:BitmapBase ( 13:138 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_hpBarShadow = new Components.BitmapBase ( Assets.menuHUD.hud_portrait_bar_hp_bg );
			mc_hpBarShadow.Name = "mc_hpBarShadow";
			mc_hpBarShadow.MouseChildren = false;
			mc_hpBarShadow.MouseEnabled = false;
			mc_hpBarShadow.X = 13f;
			mc_hpBarShadow.Y = 138f;
			mc_content.AddChild (mc_hpBarShadow);


			/////////////////////////////////////////////////////////////////////////
			// mc_healthBar:BitmapBase ( 15:161 ) 
			/////////////////////////////////////////////////////////////////////////
			mc_healthBar = new Components.BitmapBase ( Assets.menuHUD.hud_bar_life_green );
			mc_healthBar.Name = "mc_healthBar";
			mc_healthBar.MouseChildren = false;
			mc_healthBar.MouseEnabled = false;
			mc_healthBar.X = 15f;
			mc_healthBar.Y = 161f;
			mc_content.AddChild (mc_healthBar);

			/////////////////////////////////////////////////////////////////////////
			// tf_debug:TextBase ( 0:70 ) 
			/////////////////////////////////////////////////////////////////////////
			tf_debug = new Components.TextBase ();
			tf_debug.Name = "tf_debugName";
			tf_debug.X = 0f;
			tf_debug.Y = 70f;
			tf_debug.Width = 150f;
			tf_debug.FontSize = 30;
			tf_debug.Visible = false;
			mc_content.AddChild (tf_debug);


			// The hit area is the border's bounds measured in this control's own coordinates.
			AnimationEnabled = false;
			HitRect = mc_border.GetBounds(this);

            // Cached separately so `UpdateLocalBounds` can return it without measuring children
            // whose positions move during the shake.
            HitBounds = mc_border.GetBounds(this);
		}

		/// <summary>
		/// Returns the cached hit bounds as the local bounds.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return HitBounds;
		}

		/// <summary>
		/// Rebuilds the icon rows from the buff component: it hides every pooled icon, then fills
		/// icons in order from the entries that have at least one instance.
		/// </summary>
		public virtual void RefreshBuffs(Game.BuffComponent buffs)
		{
			// Hiding first means icons left over from a longer previous list stay hidden when
			// fewer effects are active now.
			HideBuffItems();

			// Buffs and debuffs count separately, so each row starts at slot 0; for example two
			// buffs and one debuff use buff slots 0 and 1 and debuff slot 0.
			int iBuffIndex = 0;
			int iDebuffIndex = 0;

			foreach (KeyValuePair<Game.BuffData, List<Game.BuffInstance>> kvp in buffs.Buffs) {
				// Entries with no instances are skipped and use no slot.
				if (kvp.Value.Count > 0) {
					HUDChampionPortraitBuff buffItem = null;
					// Any type other than Buff or Debuff leaves the item null, and that entry is
					// not shown.
					switch (kvp.Key.Type) {
						case Game.BuffType.Buff:
							buffItem = GetBuffItem (kvp.Key.Type, iBuffIndex++);
							break;
						case Game.BuffType.Debuff:
							buffItem = GetBuffItem (kvp.Key.Type, iDebuffIndex++);
							break;
					}

					if (buffItem != null) {
						buffItem.IconPath = kvp.Key.Icon;
						buffItem.BuffType = kvp.Key.Type;
						// The stack count shown is the number of active instances for that buff
						// data.
						buffItem.BuffStack = kvp.Value.Count;
						buffItem.Visible = true;
					}
				}
			}
		}

		/// <summary>
		/// Stops all three danger tweens after the base teardown so none keep animating a destroyed
		/// display object.
		/// </summary>
		protected override void Destroy()
		{
			base.Destroy ();

			if (tween_shakeX != null) {
				tween_shakeX.Kill ();
				tween_shakeX = null;
			}

			if (tween_shakeY != null) {
				tween_shakeY.Kill ();
				tween_shakeY = null;
			}

			if (tween_pulse != null) {
				tween_pulse.Kill ();
				tween_pulse = null;
			}
		}

		/// <summary>
		/// Hides icons without removing them, so `GetBuffItem` can reuse them on the next refresh.
		/// </summary>
		void HideBuffItems()
		{
			foreach (HUDChampionPortraitBuff buffItem in BuffList) {
				buffItem.Visible = false;
			}
			foreach (HUDChampionPortraitBuff debuffItem in DebuffList) {
				debuffItem.Visible = false;
			}
		}

		/// <summary>
		/// Returns the pooled icon for a row and slot, creating it when the pool is short; slot
		/// indexes are expected to increase by one, so a new item lands exactly at `index`.
		/// </summary>
		private HUDChampionPortraitBuff GetBuffItem(Game.BuffType type, int index)
		{
			if (type == Game.BuffType.Buff) {
				if (BuffList.Count <= index) {
					var buffItem = new HUDChampionPortraitBuff ();
					buffItem.Name = "buffItem_" + index;
					// Slots are 52 pixels apart, so slot 2 sits at x 104; buffs use y 0 and
					// debuffs y 55 within the holder.
					buffItem.X = index * 52;
					buffItem.Y = 0;
					BuffList.Add (buffItem);
					mc_buffsHolder.AddChild (buffItem);
				}
				// Any type other than Buff falls through to the debuff row.
				return BuffList [index];
			}
			else {
				if (DebuffList.Count <= index) {
					var debuffItem = new HUDChampionPortraitBuff ();
					debuffItem.Name = "debuffItem" + index;
					debuffItem.X = index * 52;
					debuffItem.Y = 55;
					DebuffList.Add (debuffItem);
					mc_buffsHolder.AddChild (debuffItem);
				}
				return DebuffList [index];
			}
		}

		/// <summary>
		/// Loads the portrait path and, if that fails, shows the debug text with the hero id and
		/// loads a placeholder chosen by element.
		/// </summary>
		protected virtual async void LoadPortrait()
		{
			var loaderResult = await mc_portrait.Load (_portrait);
			if (loaderResult.Success == false) {
                tf_debug.Visible = true;
                // The fallback path is "heroPortraits/placeholder/default_" followed by the
                // lowercased element name and ".png"; its result is not checked.
                await mc_portrait.Load(string.Format("{0}placeholder/default_{1}.png", "heroPortraits/", this.Element.ToString().ToLower()));
			} else {
				// Hides the debug text again when a later load succeeds after an earlier failure.
				tf_debug.Visible = false;
			}
		}

		/// <summary>
		/// Bar colour thresholds: 0.66 and above is green, between 0.33 and 0.66 is yellow, and
		/// 0.33 and below is red; for example 0.5 gives yellow and 0.2 gives red. Each branch
		/// checks the current image first, so the image is replaced only when the colour band
		/// changes.
		/// </summary>
		protected virtual void RefreshHealthBarDisplay()
		{
			//change the image for the hp bar
			if (mc_healthBar.Img != Assets.menuHUD.hud_bar_life_green   && _healthPercent >= 0.66f)
			{
				mc_healthBar.Img = Assets.menuHUD.hud_bar_life_green;
			}
			else if (mc_healthBar.Img != Assets.menuHUD.hud_bar_life_yellow && _healthPercent < 0.66f && _healthPercent > 0.33f)
			{
				mc_healthBar.Img = Assets.menuHUD.hud_bar_life_yellow;
			}
			else if (mc_healthBar.Img != Assets.menuHUD.hud_bar_life_red    && _healthPercent <= 0.33f)
			{
				mc_healthBar.Img = Assets.menuHUD.hud_bar_life_red;
			}
			// if portrait going to die put shake animation
			if (tween_shakeX == null && _healthPercent <= InDangerAnimationCondition) {
				// `Next(10)` returns 0 to 9, so each axis starts on the negative side 4 times in
				// 10 and on the positive side otherwise.
				Random rnd = new Random ();
				mc_content.X = rnd.Next (10) > 5 ? -InDangerAnimationDistanceX : InDangerAnimationDistanceX;
				mc_content.Y = rnd.Next (10) > 5 ? -InDangerAnimationDistanceY : InDangerAnimationDistanceY;
				// The pulse starts fully opaque and is tweened towards 0 alpha.
				mc_pulse.Alpha = 1f;
				// Shared callback for both shake tweens: when the tween library calls it, it kills
				// both shakes and re-centres the content, so neither axis keeps running alone.
				TweenDelegate startTween = (ITween tween, object param) => {
					if (tween_shakeX != null) {
						tween_shakeX.Kill ();
					}
					if (tween_shakeY != null) {
						tween_shakeY.Kill ();
					}
					mc_content.X = 0;
					mc_content.Y = 0;
					tween_shakeX = null;
					tween_shakeY = null;
				};
				// Targets the mirrored x offset, so content starting at +3 moves towards -3 over
				// the x interval.
				tween_shakeX = TweenLite.To (mc_content, (int)InDangerAnimationTimeIntervalX,
					new TweenLiteArgs (
						-mc_content.X, null, null, null, null, null, null, null, null, null, null, null, null, null, null,
						0, (int)InDangerAnimationRepeat, false, true,
						Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn, startTween,
						null, null, null, null, null, null, null, null));
				tween_shakeY = TweenLite.To (mc_content, (int)InDangerAnimationTimeIntervalY,
					new TweenLiteArgs (
						null, -mc_content.Y, null, null, null, null, null, null, null, null, null, null, null, null, null,
						0, (int)InDangerAnimationRepeat, false, true,
						Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn, startTween,
						null, null, null, null, null, null, null, null));
				// The pulse uses a literal -1 as its repeat count rather than the repeat setting.
				tween_pulse = TweenLite.To (mc_pulse, (int)InDangerAnimationPulseInterval,
					new TweenLiteArgs (
						null, null, null, null, null, null, null, null, null, 0f, null, null, null, null, null,
						0, -1, false, true,
						Ixtarex.Engine.UI.Animation.Easing.Exponential.EaseIn, null,
						null, null, null, null, null, null, null, null));
				mc_pulse.Visible = true;
				// The flag keeps the looped sound from being started again while it is already
				// playing.
				if (!isDangerSFXPlaying) {
					Root.GetBridge<Bridges.Sound.SoundBridge> ().PlayLoopedSFX ("sfx_hero_danger_loop");
					isDangerSFXPlaying = true;
				}
			} else if (_healthPercent > InDangerAnimationCondition) {
				// Re-centres the content first, because killing the tweens leaves it wherever the
				// shake last moved it.
				mc_content.X = 0.0f;
				mc_content.Y = 0.0f;
				if (tween_shakeX != null) {
					tween_shakeX.Kill ();
					tween_shakeX = null;
				}
				if (tween_shakeY != null) {
					tween_shakeY.Kill ();
					tween_shakeY = null;
				}
				if (tween_pulse != null) {
					tween_pulse.Kill ();
					tween_pulse = null;
				}
				mc_pulse.Visible = false;
				if (isDangerSFXPlaying) {
					Root.GetBridge<Bridges.Sound.SoundBridge> ().StopLoopedSFX ("sfx_hero_danger_loop");
					isDangerSFXPlaying = false;
				}
			}
		}

		/// <summary>
		/// Switches between the alive and dead looks; death also ends every danger effect, so a
		/// dead portrait neither shakes nor plays the danger loop.
		/// </summary>
		protected virtual void RefreshDeathDisplay()
		{
			if (_isAlive) {
				MouseEnabled = true;
				mc_buffsHolder.Visible = true;
				mc_death.Visible = false;
			} else {
				// The shake offset is cleared so the death overlay sits in place over the
				// portrait.
				mc_content.X = 0.0f;
				mc_content.Y = 0.0f;
				// Disabling mouse input on the button itself makes a dead portrait unclickable.
				MouseEnabled = false;
				mc_buffsHolder.Visible = false;
				mc_death.Visible = true;
				if (tween_shakeX != null) {
					tween_shakeX.Kill ();
					tween_shakeX = null;
				}
				if (tween_shakeY != null) {
					tween_shakeY.Kill ();
					tween_shakeY = null;
				}
				if (tween_pulse != null) {
					tween_pulse.Kill ();
					tween_pulse = null;
				}
				mc_pulse.Visible = false;
				if (isDangerSFXPlaying) {
					Root.GetBridge<Bridges.Sound.SoundBridge> ().StopLoopedSFX ("sfx_hero_danger_loop");
					isDangerSFXPlaying = false;
				}
			}
		}
		#region IFastAccess implementation

		/// <summary>
		/// Writes a member by token; a non-zero level passes the call to the base class with the
		/// level reduced by one, so level 0 means this class.
		/// </summary>
		void IFastAccess.SetFastValue (int token, int level, object value)
		{
			if (level != 0) {
				base.__n93c51a8a61f0a7dde6eca4fe (token, level-1, value);
				return;
			}
				// Tokens 1 to 21 write backing fields directly and skip any setter logic, while 22
				// to 28 go through the properties, so for example token 25 clamps the value,
				// recolours the bar and may start the danger effects.
				switch (token) {
					case 1:
					{
						HitBounds = (Ixtarex.Engine.UI.Flash.Geom.Rectangle)value;
						return;
					}
					case 2:
					{
						BuffList = (System.Collections.Generic.List<UserInterface.Menus.HUD.Controls.HUDChampionPortraitBuff>)value;
						return;
					}
					case 3:
					{
						DebuffList = (System.Collections.Generic.List<UserInterface.Menus.HUD.Controls.HUDChampionPortraitBuff>)value;
						return;
					}
					case 4:
					{
						// Each cast must match the member's type: a wrong type throws
						// InvalidCastException, and null unboxed to bool or float throws
						// NullReferenceException.
						_isSelected = (System.Boolean)value;
						return;
					}
					case 5:
					{
						_portrait = (System.String)value;
						return;
					}
					case 6:
					{
						_healthPercent = (System.Single)value;
						return;
					}
					case 7:
					{
						_heroID = (System.String)value;
						return;
					}
					case 8:
					{
						_isAlive = (System.Boolean)value;
						return;
					}
					case 9:
					{
						isDangerSFXPlaying = (System.Boolean)value;
						return;
					}
					case 10:
					{
						tf_debug = (UserInterface.Components.TextBase)value;
						return;
					}
					case 11:
					{
						mc_death = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
						return;
					}
					case 12:
					{
						mc_border = (UserInterface.Components.BitmapBase)value;
						return;
					}
					case 13:
					{
						mc_awakenedBorder = (UserInterface.Components.BitmapBase)value;
						return;
					}
					case 14:
					{
						mc_pulse = (UserInterface.Components.BitmapBase)value;
						return;
					}
					case 15:
					{
						mc_portrait = (UserInterface.Components.ImageLoaderBase)value;
						return;
					}
					case 16:
					{
						mc_healthBar = (UserInterface.Components.BitmapBase)value;
						return;
					}
					case 17:
					{
						mc_hpBarShadow = (UserInterface.Components.BitmapBase)value;
						return;
					}
					case 18:
					{
						mc_buffsHolder = (Ixtarex.Engine.UI.Flash.Display.Sprite)value;
						return;
					}
					case 19:
					{
						tween_pulse = (UserInterface.Utilities.TweenLite)value;
						return;
					}
					case 20:
					{
						tween_shakeX = (UserInterface.Utilities.TweenLite)value;
						return;
					}
					case 21:
					{
						tween_shakeY = (UserInterface.Utilities.TweenLite)value;
						return;
					}
					case 22:
					{
						CharacterID = (System.String)value;
						return;
					}
					case 23:
					{
						IsSelected = (System.Boolean)value;
						return;
					}
					case 24:
					{
						Portrait = (System.String)value;
						return;
					}
					case 25:
					{
						HealthPercent = (System.Single)value;
						return;
					}
					case 26:
					{
						HeroID = (System.String)value;
						return;
					}
					case 27:
					{
						IsAlive = (System.Boolean)value;
						return;
					}
					case 28:
					{
						Element = (Game.Element)value;
						return;
					}
				}
				// Reached only for a token outside 1 to 28 at this level.
				throw new Ixtarex.Aspects.FastAccessException(token);
		}

		/// <summary>
		/// Reads a member by token using the same numbering and level rule as `SetFastValue`;
		/// values of value types come back boxed.
		/// </summary>
		object Ixtarex.Aspects.IFastAccess.GetFastValue (int token, int level)
		{
			if (level != 0) {
				return base.__n7e112281d370f3d69a0cd4d1 (token, level-1);
			}
				// Tokens 22 to 28 read through the property getters, which here return the same
				// data as the fields behind them.
				switch (token) {
					case 1:
					{
						return (Ixtarex.Engine.UI.Flash.Geom.Rectangle)HitBounds;
					}
					case 2:
					{
						return (System.Collections.Generic.List<UserInterface.Menus.HUD.Controls.HUDChampionPortraitBuff>)BuffList;
					}
					case 3:
					{
						return (System.Collections.Generic.List<UserInterface.Menus.HUD.Controls.HUDChampionPortraitBuff>)DebuffList;
					}
					case 4:
					{
						return (System.Boolean)_isSelected;
					}
					case 5:
					{
						return (System.String)_portrait;
					}
					case 6:
					{
						return (System.Single)_healthPercent;
					}
					case 7:
					{
						return (System.String)_heroID;
					}
					case 8:
					{
						return (System.Boolean)_isAlive;
					}
					case 9:
					{
						return (System.Boolean)isDangerSFXPlaying;
					}
					case 10:
					{
						return (UserInterface.Components.TextBase)tf_debug;
					}
					case 11:
					{
						return (Ixtarex.Engine.UI.Flash.Display.Sprite)mc_death;
					}
					case 12:
					{
						return (UserInterface.Components.BitmapBase)mc_border;
					}
					case 13:
					{
						return (UserInterface.Components.BitmapBase)mc_awakenedBorder;
					}
					case 14:
					{
						return (UserInterface.Components.BitmapBase)mc_pulse;
					}
					case 15:
					{
						return (UserInterface.Components.ImageLoaderBase)mc_portrait;
					}
					case 16:
					{
						return (UserInterface.Components.BitmapBase)mc_healthBar;
					}
					case 17:
					{
						return (UserInterface.Components.BitmapBase)mc_hpBarShadow;
					}
					case 18:
					{
						return (Ixtarex.Engine.UI.Flash.Display.Sprite)mc_buffsHolder;
					}
					case 19:
					{
						return (UserInterface.Utilities.TweenLite)tween_pulse;
					}
					case 20:
					{
						return (UserInterface.Utilities.TweenLite)tween_shakeX;
					}
					case 21:
					{
						return (UserInterface.Utilities.TweenLite)tween_shakeY;
					}
					case 22:
					{
						return (System.String)CharacterID;
					}
					case 23:
					{
						return (System.Boolean)IsSelected;
					}
					case 24:
					{
						return (System.String)Portrait;
					}
					case 25:
					{
						return (System.Single)HealthPercent;
					}
					case 26:
					{
						return (System.String)HeroID;
					}
					case 27:
					{
						return (System.Boolean)IsAlive;
					}
					case 28:
					{
						return (Game.Element)Element;
					}
				}
				// An unknown token at level 0 throws rather than returning null.
				throw new Ixtarex.Aspects.FastAccessException(token);
		}

		/// <summary>
		/// Synchronized locks the method for each call, so concurrent first calls cannot build the
		/// table twice.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected static System.Int32 axa(Ixtarex.Aspects.FastTokenKey fastTokenKey, System.Int32 level) {
		        if (__FastAccessMap == null) {
		                // Keys pair this type's assembly-qualified name with a member name; the
		                // numbers match the cases in `SetFastValue` and `GetFastValue`.
		                __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, System.Int32>(28) {
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "HitBounds"), 1},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "BuffList"), 2},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "DebuffList"), 3},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "_isSelected"), 4},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "_portrait"), 5},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "_healthPercent"), 6},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "_heroID"), 7},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "_isAlive"), 8},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "isDangerSFXPlaying"), 9},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "tf_debug"), 10},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_death"), 11},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_border"), 12},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_awakenedBorder"), 13},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_pulse"), 14},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_portrait"), 15},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_healthBar"), 16},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_hpBarShadow"), 17},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "mc_buffsHolder"), 18},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "tween_pulse"), 19},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "tween_shakeX"), 20},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "tween_shakeY"), 21},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "CharacterID"), 22},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "IsSelected"), 23},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "Portrait"), 24},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "HealthPercent"), 25},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "HeroID"), 26},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "IsAlive"), 27},
		                        {new Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionPortrait", "Element"), 28}
		                };
		        }
		
		        System.Int32 result;
		        if (!__FastAccessMap.TryGetValue(fastTokenKey, out result)) {
		                // Keys that belong to an inherited member are resolved by the base with
		                // the next level.
		                result = Components.ButtonBase.brv (fastTokenKey, level+1);
		        } else {
		                // Packs the level into bits 24 and up; for example "Portrait" (24) at
		                // level 2 becomes 24 | (2 << 24) = 33554456, and at level 0 it stays 24.
		                result |= level << 24;
		        }
		        return result;
		}

		#endregion
	}
}
