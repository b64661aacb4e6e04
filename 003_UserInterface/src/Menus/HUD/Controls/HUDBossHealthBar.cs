/*
 * Draws a boss health bar and keeps its layers in step: a frame, a fill scaled by Percent, a
 * tinted chipped layer that drains after damage, a shield overlay, an edge glow, focus arrows, a
 * portrait and rows of buff and debuff icons. Setting Percent moves the glow and calls
 * RefreshChippedDisplay, which snaps the chipped layer up on healing or tweens it down on damage.
 * RefreshBuffs hides every pooled icon, then reuses or creates one per active buff, and places the
 * debuff row after the buff row.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Game;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDBossHealthBar : Control
	{
		/// <summary>
		/// The drain time is this value scaled by the lost fraction in RefreshChippedDisplay; the
		/// constructor sets it to 3000.
		/// </summary>
		public int FullChipDuration { get; set; } // length to fill chipped part of bar

		public HudHealthBarsComponent.HealthBarType CharacterType { get; set; }
		public CharacterRole CharacterRole { get; set; }

		TweenLite _chippedTween;
		/// <summary>
		/// Both arrow tweens carry this tag so one KillAllByTag call stops them together.
		/// </summary>
		const int TWEEN_TAG_FOCUSED = 1644825;

		/// <summary>
		/// Icon pools kept across RefreshBuffs calls; items are hidden and reused rather than
		/// removed, so each list grows to the largest count seen.
		/// </summary>
		private List<HUDChampionPortraitBuff> BuffList = new List<HUDChampionPortraitBuff>();
		private List<HUDChampionPortraitBuff> DebuffList = new List<HUDChampionPortraitBuff>();

		float _percentOfShield;
		public float PercentOfShield
		{
			get { return _percentOfShield; }
			set
			{
				if (_percentOfShield == value)
					return;

				_percentOfShield = value;
				// The shield overlay shows only for values above zero.
				mc_barShield.Visible = value > 0;
				mc_barShield.Bitmap.ScaleX = _percentOfShield;
			}
		}

		float _percent;
		public float Percent
		{
			get { return _percent; }
			set
			{
				// Setting the same value again returns here, so it neither restarts the chipped
				// tween nor repeats desaturation.
				if (_percent == value) return;
				_percent = value;

				// bar fill
				mc_barFill.Bitmap.ScaleX = _percent;

				// glow
				if (mc_bossBarGlow != null)
				{
					// Bounds are taken after the new scale is applied, so Right is the fill's
					// current edge in mc_bar's coordinates.
					Rectangle fillBounds = mc_barFill.Bitmap.GetBounds( mc_bar );

					mc_bossBarGlow.X = fillBounds.Right;

					// The glow hides when the bar is at least 0.99 full or empty.
					mc_bossBarGlow.Visible = ( _percent < 0.99f && _percent > 0 );
					// Near the left end the glow shrinks to the fill's width: with Left -400 and
					// Width 20, X is -380, which is below -369, so Width becomes 20 instead of 31.
					mc_bossBarGlow.Width = ( mc_bossBarGlow.X < fillBounds.Left + 31 ) ? fillBounds.Width : 31;
				}

				RefreshChippedDisplay();


				if (_percent <= 0)
				{
					Colorize.Desaturate( this );
				}
			}
		}

		public float ChippedPercent
		{
			// Reads the live bitmap scale, so during a drain tween it returns the tween's current
			// value.
			get { return mc_barChippedFill.Bitmap.ScaleX; }
			set { mc_barChippedFill.Bitmap.ScaleX = value; }
		}

		public bool BuffsVisible
		{
			get{ return mc_buffsHolder.Visible; }
			set 
			{
				mc_buffsHolder.Visible = value;
				mc_debuffsHolder.Visible = value;
			}
		}

		HUDBossPortrait mc_bossPortrait;

		public HUDBossPortrait BossPortratAsset
		{
			get { return mc_bossPortrait; }
			private set { mc_bossPortrait = value;}
		}

		public bool IsFocused
		{
			get{ return mc_focused.Visible; }
			set
			{
				if (mc_focused.Visible == value)
					return;

				mc_focused.Visible = value;

				// Each time focus is gained the arrows reset to their start X and then slide 15
				// units outward over 350.
				if (mc_focused.Visible)
				{
					mc_leftArrow.X = -460;
					mc_rightArrow.X = 325;

					TweenLite.To(mc_leftArrow, 350, new TweenLiteArgs { X = -475, }, TWEEN_TAG_FOCUSED);
					TweenLite.To(mc_rightArrow, 350, new TweenLiteArgs { X = 325 + 15,}, TWEEN_TAG_FOCUSED);		
				}
				else
				{
					// Stops the arrows where they are; they are hidden anyway with mc_focused.
					TweenMax.KillAllByTag(TWEEN_TAG_FOCUSED);
				}
			}
		}

		Sprite mc_bar;
		BitmapBase mc_barFrame;
		BitmapBase mc_barFill;
		BitmapBase mc_barShield;
		BitmapBase mc_bossBarGlow;
		BitmapBase mc_barChippedFill;
		Sprite mc_focused;
		BitmapBase mc_leftArrow;
		BitmapBase mc_rightArrow;
		Sprite mc_buffsHolder;
		Sprite mc_debuffsHolder;

		public HUDBossHealthBar()
		{
			// Children added later draw on top, so the chipped layer sits under the shield, and
			// the shield sits under the fill.
			mc_barFrame = new BitmapBase(Assets.menuHUD.hud_boss_healthBarFrame) { Name = "mc_barFrame", X = -434.5f, Y = -90.5f };
			AddChild(mc_barFrame);

			// animation layer
			mc_bar = new Sprite() { Name = "mc_bar", Y = 10, };
			AddChild(mc_bar);
			
			// Below is order of layering

			// chipped layer
			mc_barChippedFill = new BitmapBase(Assets.menuHUD.hud_boss_lifeBar_full) { Name = "mc_barChippedFill" };
			mc_barChippedFill.Center();
			Colorize.Tint(mc_barChippedFill, 0xFFFFFF, 55);
			mc_bar.AddChild(mc_barChippedFill);

			// Shield
			mc_barShield = new BitmapBase(Assets.menuHUD.hud_boss_lifeBar_shield) { Name = "mc_barShield" };
			mc_barShield.Center();
			mc_barShield.Visible = false;
			mc_bar.AddChild(mc_barShield);
			
			// Main fill bar
			mc_barFill = new BitmapBase(Assets.menuHUD.hud_boss_lifeBar_full) { Name = "mc_barFill" };
			mc_barFill.Center();
			mc_bar.AddChild(mc_barFill);
			
			mc_buffsHolder = new Sprite() { Name = "mc_buffsHolder",X = -230,Y = 54,};
			AddChild(mc_buffsHolder);

			mc_debuffsHolder = new Sprite() { Name = "mc_debuffsHolder",Y = 54,};
			AddChild(mc_debuffsHolder);

			mc_bossBarGlow = new BitmapBase(Assets.menuHUD.hud_boss_lifeBar_progress) { Name = "mc_bossBarGlow", Y = -26};
			// Shifts the bitmap left by its width so the glow's right edge lies at its X.
			mc_bossBarGlow.Bitmap.X = -mc_bossBarGlow.Bitmap.Width;
			mc_bossBarGlow.Visible = false;
			mc_barFill.AddChild( mc_bossBarGlow );

			// focused
			mc_focused = new Sprite() { Name = "mc_focused" };

			mc_leftArrow = new BitmapBase(Assets.menuHUD.fx_hud_arrow) { Name = "mc_leftArrow" };
			mc_leftArrow.Center();
			mc_leftArrow.RotationZ = 270;
			mc_leftArrow.ScaleX = 0.9f;
			mc_leftArrow.ScaleY = 0.9f;
			mc_leftArrow.X = -460;
			mc_leftArrow.Y = 5;
			mc_focused.AddChild(mc_leftArrow);

			mc_rightArrow = new BitmapBase(Assets.menuHUD.fx_hud_arrow) { Name = "mc_rightArrow" };
			mc_rightArrow.Center();
			mc_rightArrow.RotationZ = 90;
			mc_rightArrow.ScaleX = 0.9f;
			mc_rightArrow.ScaleY = 0.9f;
			mc_rightArrow.X = 325;
			mc_rightArrow.Y = 5;
			mc_focused.AddChild(mc_rightArrow);
			mc_focused.Visible = false;
			AddChild(mc_focused);

			FullChipDuration = 3000;
			MouseChildren = false;
			MouseEnabled = false;
			// The handler unsubscribes itself, so arrow tweens are killed on the first removal
			// only.
			RemovedFromStage += RemovedFromStageHandler;
		}

		void RemovedFromStageHandler(object sender, EventArgs e)
		{
			RemovedFromStage -= RemovedFromStageHandler;
			TweenMax.KillAllByTag(TWEEN_TAG_FOCUSED);
		}

		public void LoadBossPortrait(CharacterComponent charComp)
		{
			// Replaces any earlier portrait; index 0 puts the new one behind the frame and bar.
			if (mc_bossPortrait != null)
				RemoveChild(mc_bossPortrait);

			mc_bossPortrait = new HUDBossPortrait() { Name = "mc_bossPortrait" };
			AddChildAt(mc_bossPortrait, 0);

			mc_bossPortrait.X = -430;
			mc_bossPortrait.Y = -85;

			mc_bossPortrait.CharComp = charComp;
		}

		void RefreshChippedDisplay()
		{
			if (Percent == ChippedPercent)
				return;

			// Healing makes the chipped layer jump to the fill and stops any drain in progress.
			if (Percent > ChippedPercent)
			{
				ChippedPercent = Percent;
				ClearChippedTween();
			}
			else
			{
				// Damage restarts the drain from the current chipped scale: chipped 0.8 and
				// Percent 0.5 with a duration of 3000 give a linear tween of 900.
				ClearChippedTween();
				// do not use TweenInt, it is accurate in value up to percentage one where it will reach dest faster than TweenLite
				_chippedTween = TweenLite.To(mc_barChippedFill.Bitmap, (int)(FullChipDuration * (ChippedPercent - Percent)), new TweenLiteArgs { ScaleX = Percent, Ease = Linear.EaseNone });
			}
		}

		void ClearChippedTween()
		{
			if (_chippedTween != null)
			{
				_chippedTween.Kill();
				_chippedTween = null;
			}
		}

		private void HideBuffItems()
		{
			foreach (HUDChampionPortraitBuff buffItem in BuffList)
			{
				buffItem.Visible = false;
			}

			foreach (HUDChampionPortraitBuff buffItem in DebuffList)
			{
				buffItem.Visible = false;
			}
		}

		public void RefreshBuffs(BuffComponent buffs)
		{
			HideBuffItems();

			// Each type has its own counter, used both as the next pool index and as that row's
			// visible count.
			int helpfulsCount = 0, harmfulCount = 0;

			foreach (KeyValuePair<BuffData, List<BuffInstance>> buffsKVP in buffs.Buffs)
			{
				// Entries with no instances are skipped; types other than Helpful and Harmful get
				// no icon.
				if (buffsKVP.Value.Count > 0)
				{
					HUDChampionPortraitBuff buffItem = null;
					switch (buffsKVP.Key.Type)
					{
						case BuffType.Helpful:
							buffItem = GetBuffItem(buffsKVP.Key.Type, helpfulsCount);
							helpfulsCount++;
							break;
						case BuffType.Harmful:
							buffItem = GetBuffItem(buffsKVP.Key.Type, harmfulCount);
							harmfulCount++;
							break;
					}
					if (buffItem != null)
					{
						buffItem.IconPath = buffsKVP.Key.Icon;
						buffItem.BuffType = buffsKVP.Key.Type;
						// The stack shown is the number of active instances of that buff.
						buffItem.BuffStack = buffsKVP.Value.Count;
						buffItem.Visible = true;
					}
				}
			}

			// The debuff row starts after the buff icons at 52 each plus a 5 gap: three buffs from
			// X -230 put debuffs at -69; with none, both rows share one X.
			mc_debuffsHolder.X = helpfulsCount == 0 ? mc_buffsHolder.X : mc_buffsHolder.X + 52 * helpfulsCount + 5;
		}

		private HUDChampionPortraitBuff GetBuffItem(BuffType type, int index)
		{
			if (type == BuffType.Helpful)
			{
				// Indices arrive as 0, 1, 2 and so on, so a missing item is appended at exactly
				// this index and spaced 52 from the previous one.
				if (BuffList.Count <= index)
				{
					HUDChampionPortraitBuff newItem = new HUDChampionPortraitBuff();
					newItem.Name = "buffItem_" + index;
					newItem.X = index * 52;
					BuffList.Add(newItem);
					mc_buffsHolder.AddChild(newItem);
				}
				return BuffList[index];
			}
			else
			{
				if (DebuffList.Count <= index)
				{
					HUDChampionPortraitBuff newItem = new HUDChampionPortraitBuff();
					newItem.Name = "debuffItem" + index;
					newItem.X = index * 52;
					DebuffList.Add(newItem);
					mc_debuffsHolder.AddChild(newItem);
				}
				return DebuffList[index];
			}
		}
	}
}
