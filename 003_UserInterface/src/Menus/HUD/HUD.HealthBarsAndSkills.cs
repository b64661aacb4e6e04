/*
 * Drives the HUD's per-character widgets from gameplay events: floating health bars, the boss bar,
 * the escort panel, the combo counter, skill buttons, champion portraits, screen fades and the
 * end-of-mission result flow. Health bars are pooled: registration pops one from _healthBarsPool
 * or creates one, then keys it by owner in _healthBarsByGO, where later updates look it up.
 * Unregistration drops the key and hands the bar to RemoveHealthBar, either at once or when its
 * animation ends. Portraits are kept in _portraitsByChampion and created on a character's first
 * info update. The result flow guards on TransitionTypes and stores its event args so that the
 * skip handler subscribed on _transitionCT can exit to the matching screen.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tracking;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.Debug;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;

namespace UserInterface.Menus.HUD
{
	public partial class HUD : MenuBase, IFastAccess
	{
		/// <summary>
		/// Handles both registering (IsNew) and unregistering a bar. hp and maxHP add shield to
		/// health, so the floating bar shows the combined pool: health 60 of 100 plus shield 20 of
		/// 50 gives hp 80 over maxHP 150.
		/// </summary>
		protected virtual void HealthBarRegisterHandler(object sender, HealthBarRegisterEventArgs e)
		{
			HUDHealthBar healthBar;
			if (e.IsNew)
			{
				var hp = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
				var maxHP = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
				if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.Escort && mc_escort != null)
				{
					mc_escort.HeroID = e.Owner.GetComponent<CharacterComponent>().HeroID;
					mc_escort.HealthPercent = hp / maxHP;
					mc_escort.Show();
				}
				// Newly built bars get scale 0.75 and share the HUD's combat text pool and
				// animation component; pooled bars keep these from when they were built.
				if (_healthBarsPool.Count == 0)
				{
					healthBar = new HUDHealthBar(_combatTextPool);
					healthBar.ScaleX = healthBar.ScaleY = 0.75f;
					healthBar.CombatTextAnimationComponent = _combatTextAnimationComponent;
				}
				else
				{
					healthBar = _healthBarsPool.Pop();
				}
				// Index 0 puts the new bar beneath bars already in the holder.
				mc_healthBarsHolder.AddChildAt(healthBar, 0);
				healthBar.Name = "mc_healthBar_" + e.Owner.Name;
				//update display attributes
				if (healthBar.CharacterType != e.UpdateInfo.HealthBarType || healthBar.CharacterRole != e.UpdateInfo.CharacterRole)
				{
					// A pooled bar that already holds the same type and role skips this block, so
					// the boss bar setup below runs only when the type or role changes.
					healthBar.CharacterType = e.UpdateInfo.HealthBarType;
					healthBar.CharacterRole = e.UpdateInfo.CharacterRole;
					healthBar.RefreshBar();
					//check if BossBar needs to be refreshed
					if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.GenericMonster && e.UpdateInfo.CharacterRole != CharacterRole.MIN_BOSS)
					{
						// Set up only for generic monsters that are not mini-bosses. It shows when
						// the boss bar option is on and either the role is BOSS or the health bar
						// is visible outside training mode.
						mc_bossHealthBar.Visible = (RootManager.ShowBossHealthBar && e.UpdateInfo.CharacterRole == CharacterRole.BOSS)
						                           || (RootManager.ShowBossHealthBar && e.HealthBarVisible && !(_gameMode == GameMode.GAME_MODE_TRAINING));
						mc_bossHealthBar.CharacterType = e.UpdateInfo.HealthBarType;
						mc_bossHealthBar.CharacterRole = e.UpdateInfo.CharacterRole;
						mc_bossHealthBar.PercentOfShield = 0;
						// At registration the boss bar uses health over MaxHealth with no shield;
						// the update handler recomputes both values for bosses.
						mc_bossHealthBar.Percent = e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
						mc_bossHealthBar.LoadBossPortrait(e.Owner.GetComponent<CharacterComponent>());
						if (e.UpdateInfo.BuffsToUpdate != null)
						{
							mc_bossHealthBar.RefreshBuffs(e.UpdateInfo.BuffsToUpdate);
						}
					}
				}

				// Vector2.Zero marks the modifier as unset, so it is computed from the first
				// registered bar and reused for all later bars.
				if (HealthBarPositionModifier == Vector2.Zero)
				{
					HealthBarPositionModifier = GetPositionModifier(healthBar);
				}
				healthBar.PositionOfTop = e.UpdateInfo.HealthBarScreenPos * HealthBarPositionModifier;
				healthBar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * HealthBarPositionModifier;
				// Generic monsters never show buff icons on the floating bar; boss buffs go to the
				// boss bar instead.
				healthBar.BuffsVisible = e.BuffIconsVisible && e.UpdateInfo.HealthBarType != HudHealthBarsComponent.HealthBarType.GenericMonster;
				healthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHP;
				healthBar.Percent = hp / maxHP;
				// The per-notch amounts are stored on the bar because HealthBarUpdateHandler
				// reuses them rather than reading them from its event.
				healthBar.AmountPerSmallNotch = e.SmallNotches;
				healthBar.AmountPerLargeNotch = e.LargeNotches;
				// Notch counts are maxHP divided by the amount per notch: maxHP 150 with 50 per
				// large notch and 10 per small notch gives 3 large and 15 small.
				healthBar.LargeNotches = maxHP / e.LargeNotches;
				healthBar.SmallNotches = maxHP / e.SmallNotches;
				healthBar.RefreshNotches();
				CharacterComponent component = e.Owner.GetComponent<CharacterComponent>();
				// Owners without a CharacterComponent fall back to the neutral element.
				healthBar.Element = component != null ? component.Element : Game.Element.NEUTRAL;
				if (healthBar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
				{
					healthBar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
				}
				if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
				{
					healthBar.AddCombatTexts(e.UpdateInfo.CombatTexts);
				}
				healthBar.BarHolder.Visible = e.HealthBarVisible;
				// Dictionary.Add throws on a key that is already present, so an owner must be
				// unregistered before it is registered again.
				_healthBarsByGO.Add(e.Owner, healthBar);
				healthBar.Visible = true;
			}
			else if (_healthBarsByGO.TryGetValue(e.Owner, out healthBar))
			{
				// The entry is dropped right away, so updates for this owner are ignored even
				// while the bar finishes animating. Owners that were never registered fall through
				// and nothing happens.
				healthBar.BuffComponent = null;
				_healthBarsByGO.Remove(e.Owner);
				if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.GenericMonster)
				{
					// Removing any generic monster's bar hides the boss bar, not only removing the
					// boss's own bar.
					mc_bossHealthBar.Visible = false;
				}
				// A bar that is still animating is returned to the pool by its AnimationEndHandler
				// instead of immediately.
				if (healthBar.IsAnimating)
				{
					healthBar.AnimationEndHandler = RemoveHealthBar;
				}
				else
				{
					RemoveHealthBar(healthBar);
				}
			}
		}

		protected void RemoveHealthBar(HUDHealthBar healthBar)
		{
			// Detaches the bar from the holder, returns it to the pool, then clears and hides it
			// so it is blank when popped again.
			mc_healthBarsHolder.RemoveChild(healthBar);
			_healthBarsPool.Add(healthBar);
			healthBar.Clear();
			healthBar.Visible = false;
		}

		protected virtual void HealthBarUpdateHandler(object sender, HealthBarInfoChangedEventArgs e)
		{
			// The escort panel is updated before the lookup, so it refreshes even for owners that
			// have no registered bar.
			var hp = e.UpdateInfo.HealthAmount + e.UpdateInfo.ShieldAmount;
			var maxHP = e.UpdateInfo.MaxHealth + e.UpdateInfo.ShieldMax;
			if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.Escort && mc_escort != null)
			{
				mc_escort.HeroID = e.Owner.GetComponent<CharacterComponent>().HeroID;
				mc_escort.HealthPercent = hp / maxHP;
			}

			HUDHealthBar healthBar;
			if (_healthBarsByGO.TryGetValue(e.Owner, out healthBar))
			{
				//update display attributes
				if (healthBar.CharacterType != e.UpdateInfo.HealthBarType || healthBar.CharacterRole != e.UpdateInfo.CharacterRole)
				{
					healthBar.CharacterType = e.UpdateInfo.HealthBarType;
					healthBar.CharacterRole = e.UpdateInfo.CharacterRole;
					healthBar.RefreshBar();
					//check if BossBar needs to be refreshed
					if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.GenericMonster && e.UpdateInfo.CharacterRole == CharacterRole.BOSS)
					{
						mc_bossHealthBar.CharacterType = e.UpdateInfo.HealthBarType;
						mc_bossHealthBar.CharacterRole = e.UpdateInfo.CharacterRole;
					}
				}

				//update all of the healthbar's data
				if (e.UpdateInfo.HealthBarType == HudHealthBarsComponent.HealthBarType.GenericMonster && e.UpdateInfo.CharacterRole == CharacterRole.BOSS)
				{
					// The boss bar measures against MaxHealth alone, with shield stacked over
					// health. With health 90, shield 30 and MaxHealth 100, hp 120 exceeds 100, so
					// the shield fills the bar and health covers 1 minus 30/100 of it. With health
					// 50 and shield 30, PercentOfShield covers 30/100 plus 50/100 and Percent
					// covers 50/100.
					if (hp > e.UpdateInfo.MaxHealth)
					{
						mc_bossHealthBar.PercentOfShield = 1;
						mc_bossHealthBar.Percent = 1f - e.UpdateInfo.ShieldAmount / e.UpdateInfo.MaxHealth;
					}
					else
					{
						mc_bossHealthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / e.UpdateInfo.MaxHealth + e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
						mc_bossHealthBar.Percent = e.UpdateInfo.HealthAmount / e.UpdateInfo.MaxHealth;
					}
					mc_bossHealthBar.BuffsVisible = e.BuffIconsVisible;
					mc_bossHealthBar.IsFocused = e.UpdateInfo.IsFocused;
					// Boss bar visibility is recomputed on every boss update from the option and
					// the floating bar's visibility.
					mc_bossHealthBar.Visible = RootManager.ShowBossHealthBar && e.HealthBarVisible;
					if (e.UpdateInfo.BuffsToUpdate != null)
					{
						mc_bossHealthBar.RefreshBuffs(e.UpdateInfo.BuffsToUpdate);
					}
				}
				healthBar.PositionOfTop = e.UpdateInfo.HealthBarScreenPos * HealthBarPositionModifier;
				healthBar.PositionOfBottom = e.UpdateInfo.CharacterScreenPos * HealthBarPositionModifier;
				healthBar.BuffsVisible = e.BuffIconsVisible && e.UpdateInfo.HealthBarType != HudHealthBarsComponent.HealthBarType.GenericMonster;
				healthBar.ElementVisible = HudHealthBarsComponent.ShowElementIconOnHPBar;
				healthBar.PercentOfShield = e.UpdateInfo.ShieldAmount / maxHP;
				healthBar.Percent = hp / maxHP;
				// Divides by the amounts stored at registration, so notch spacing stays fixed
				// while maxHP changes.
				healthBar.LargeNotches = maxHP / healthBar.AmountPerLargeNotch;
				healthBar.SmallNotches = maxHP / healthBar.AmountPerSmallNotch;
				healthBar.RefreshNotches();
				healthBar.ChannelingRemainingRatio = e.UpdateInfo.ChannelingTime;
				healthBar.DebugText = e.UpdateInfo.DebugText;
				healthBar.BarHolder.Visible = e.HealthBarVisible;
				if (healthBar.BuffsVisible && e.UpdateInfo.BuffsToUpdate != null)
				{
					healthBar.BuffComponent = e.UpdateInfo.BuffsToUpdate;
				}
				if (e.UpdateInfo.CombatTexts != null && e.UpdateInfo.CombatTexts.Count > 0)
				{
					healthBar.AddCombatTexts(e.UpdateInfo.CombatTexts);
				}
			}
		}

		private void UpdateCharacterComboEventHandler(object sender, HudComponent.UpdateCharacterComboEventArgs e)
		{
			// Sound plays only when the count rises above a positive value; a drop or a reset
			// stays silent.
			if (mc_comboText.ComboCount < e.ComboValue && e.ComboValue > 0)
			{
				playComboSfx(e.ComboValue, mc_comboText.ComboCount);
			}

			mc_comboText.Percent = e.TimerRatio;
			mc_comboText.ComboCount = e.ComboValue;
			mc_comboText.DamageBonus = e.DamageBonus;
			// Show and Hide are called only when visibility actually changes.
			if (e.Visible && !mc_comboText.Visible)
			{
				mc_comboText.Show();
			}
			else if (!e.Visible && mc_comboText.Visible)
			{
				mc_comboText.Hide();
			}
		}

		/// <summary>
		/// Steps through every count from lastComboCount + 1 up to comboCount. A sound plays at
		/// multiples of 10 up to 90 and above that only at multiples of 30. Going from 8 to 31
		/// plays 10, 20 and 30; going from 85 to 125 plays 90 and 120. The do-while ends only when
		/// it lands on comboCount, so comboCount must be greater than lastComboCount, which the
		/// caller checks.
		/// </summary>
		private void playComboSfx(int comboCount, int lastComboCount)
		{
			var sb = Root.GetBridge<SoundBridge>();
			do
			{
				lastComboCount++;
				if (lastComboCount % 10 == 0)
				{
					if (lastComboCount > 90)
					{
						if (lastComboCount % 30 == 0)
						{
							sb.PlaySFX(string.Format("sfx_combo_{0}", lastComboCount.ToString()));
						}
					}
					else
					{
						sb.PlaySFX(string.Format("sfx_combo_{0}", lastComboCount.ToString()));
					}
				}
			} while (lastComboCount != comboCount);
		}

		protected virtual void SkillUpdateHandler(object sender, HudComponent.SkillInfoUpdateEventArgs e)
		{
			var skillButton = GetSkillButton(e.HudPosition);
			if (skillButton == null) { return; }

			// Empty slots, passive skills and the "generic_passive" skill hide the button instead
			// of updating it.
			if (e.SkillToUpdate == null || e.SkillToUpdate.SkillType == SkillComponent.Type.PASSIVE || e.SkillToUpdate.SkillID == "generic_passive")
			{
				skillButton.Visible = false;
				return;
			}

			skillButton.Visible = true;
			// Identity, element, tint and icons are refreshed only on a character switch; other
			// updates change only the state below.
			if (e.CharacterSwitch)
			{
				skillButton.SkillID = e.SkillToUpdate.SkillID;
				skillButton.SkillElement = e.SkillToUpdate.SkillOwner.GetComponent<CharacterComponent>().Element;
				skillButton.IsSkillTinted = Stage.World.GetGameDatabase().GetSkillData(e.SkillToUpdate.SkillID).IsTinted;
				if (e.SkillToUpdate.IsAutoAttack())
				{
					skillButton.DefaultSkillIcon = "skills/default/autoattack_" + skillButton.SkillElement.ToString().ToLower() + ".png";
				}
				else
				{
					// The default icon uses the slot index plus one and the lowercased element
					// name, so slot index 0 with an element named X gives
					// skills/default/skill1_x.png.
					skillButton.DefaultSkillIcon = "skills/default/skill" + (e.SkillToUpdate.SkillHudPosition.ToInt() + 1) + "_" + skillButton.SkillElement.ToString().ToLower() + ".png";
				}
				skillButton.SkillIcon = e.SkillToUpdate.IconPath;
				if (!skillButton.IsIconUpToDate)
				{
					// Starts the icon load without awaiting it and only when the current icon is
					// stale.
					skillButton.LoadSkillIcon().FireAndForgetTask();
				}
			}

			//Get the skill charge counts
			if (e.SkillToUpdate.ChargeCount > 1)
			{
				skillButton.CurrentChargeCount = e.SkillToUpdate.CurrentChargeCount;
				skillButton.ChargeCount = e.SkillToUpdate.ChargeCount;
			}
			else
			{
				skillButton.CurrentChargeCount = 0;
				skillButton.ChargeCount = 0;
			}

			skillButton.Cooldown = e.SkillToUpdate.EffectiveCooldown;
			// Passes CharacterSwitch along with the cooldown ratio, so the button can tell a
			// character swap apart from normal cooldown progress.
			skillButton.SetCooldownRemainingRatio(e.SkillToUpdate.CooldownRemainingTimeRatio, e.CharacterSwitch);
			skillButton.MulticastDelayRemainingRatio = e.SkillToUpdate.MulticastDelayRemainingTimeRatio;
			skillButton.ChannelingRemainingRatio = e.SkillToUpdate.ChannelingRemainingTimeRatio;
			// Auto-attack shows as used only in tactical mode while it is in use or queued.
			skillButton.IsAutoAttackUsed = _hudComponent.IsTacticalModeEnabled() && e.SkillToUpdate.IsAutoAttack() && (e.SkillToUpdate.IsSkillInUse || e.SkillToUpdate.IsQueued);
			skillButton.SkillType = e.SkillToUpdate.SkillType;
			skillButton.IsSkillDisabled = e.SkillToUpdate.IsSkillBlocked;
			skillButton.IsAILocked = e.SkillToUpdate.IsSkillLocked;
			skillButton.ChannelingPercent = e.SkillToUpdate.ChannelingRemainingTimeRatio;
			skillButton.IsDirectionalButton = e.SkillToUpdate.IsDirectionalSkill;
			if (skillButton.IsDragging)
			{
				skillButton.RefreshCancelDisplay();
			}
		}

		private void SkillUsedByAIHandler(object sender, HudComponent.SkillUsedByAIEventArgs e)
		{
			var skillButton = GetSkillButton(e.HudPosition);
			if (skillButton != null)
			{
				skillButton.Pulse();
			}
		}

		/// <summary>
		/// Maps the three skill slots and the basic attack to their buttons; any other position
		/// returns null, which both callers treat as having no button.
		/// </summary>
		protected virtual HUDSkillButton GetSkillButton(SkillComponent.SkillHudPositionId hudPosition)
		{
			switch (hudPosition)
			{
				case SkillComponent.SkillHudPositionId.SKILL_1: return btn_skill1;
				case SkillComponent.SkillHudPositionId.SKILL_2: return btn_skill2;
				case SkillComponent.SkillHudPositionId.SKILL_3: return btn_skill3;
				case SkillComponent.SkillHudPositionId.BasicAttack: return btn_attack;
				default: return null;
			}
		}

		protected virtual void CharacterInfoUpdateHandler(object sender, HudComponent.PlayerCharacterInfoUpdateEventArgs e)
		{
			HUDChampionPortrait championPortrait;
			var characterGO = e.playerCharacter;
			// The first info update for a character creates its portrait; later updates refresh
			// its alive state, health and buffs.
			if (!_portraitsByChampion.TryGetValue(characterGO, out championPortrait))
			{
				AddChampionByID(e.id, characterGO, e.skill);
			}
			else
			{
				var character = characterGO.GetComponent<CharacterComponent>();
				var health = character.Health;
				championPortrait.IsAlive = health.Alive;
				championPortrait.HealthPercent = health.HealthRatio;
				championPortrait.RefreshBuffs(character.Buff);
				OnRefreshDebuffs(null, null);
			}
		}

		protected HUDChampionPortrait AddChampionByID(string id, GameObject characterGO, SkillComponent skill)
		{
			// Growing ItemCount by one and fetching the item at the old count appends a slot, so
			// portraits appear in the order characters first report.
			var index = list_champions.ItemCount;
			list_champions.ItemCount++;
			var portrait = (HUDChampionPortrait)list_champions.GetItemByDataIndex(index);
			portrait.CharacterID = id;
			var character = characterGO.GetComponent<CharacterComponent>();
			portrait.HeroID = character.HeroID;
			portrait.Element = character.Element;
			var health = character.Health;
			portrait.IsAlive = health.Alive;
			portrait.HealthPercent = health.HealthRatio;
			portrait.RefreshBuffs(character.Buff);
			_portraitsByChampion.Add(characterGO, portrait);
			RegisterTouchMapTarget(portrait);
			return portrait;
		}

		/// <summary>
		/// Replaces any earlier fade rectangle. A fade in starts opaque and tweens to alpha 0; a
		/// fade out starts clear and tweens to 1.
		/// </summary>
		private void ScreenFadeHandler(object sender, HudComponent.FadeInFadeOutEventArgs e)
		{
			if (mc_fade != null)
			{
				RemoveChild(mc_fade);
			}
			if (!e.FadeIn)
			{
				// Fading out also hides the combo text and the minimized chat until
				// FadeCompleteHandler decides again.
				if (mc_comboText.Visible)
				{
					mc_comboText.Hide();
				}
				ShowMinimizedChat = false;
				RefreshMinimizedChatDisplay();
			}
			mc_fade = Draw.DrawRectangle(GlobalToLocal(Stage.StageRect), e.Color.ToColor32().ToARGB());
			mc_fade.Name = "mc_fade";
			mc_fade.Alpha = (e.FadeIn ? 1 : 0);
			// Inserting the overlay at the skip button's index keeps that button drawn above it;
			// without the button, the overlay goes on top.
			var fadeIndex = GetChildIndex(btn_skipTransition);
			if (fadeIndex > -1)
			{
				AddChildAt(mc_fade, fadeIndex);
			}
			else
			{
				AddChild(mc_fade);
			}
			// Duration is given in seconds and converted to milliseconds, so 0.5 becomes 500. The
			// event's EndCallback rides along as the completion parameter.
			tween_fade = TweenLite.To(mc_fade, (int)(e.Duration * 1000), new TweenLiteArgs(alpha: 1 - mc_fade.Alpha, onComplete: FadeCompleteHandler, onCompleteParams: e.EndCallback));
		}

		private void FadeCompleteHandler(ITween tween, object param)
		{
			tween_fade = null;
			// EndCallback runs only if it is an Action, and it runs before the overlay check.
			if (param != null && param is Action)
			{
				(param as Action).Invoke();
			}
			// Only a fade that ended transparent removes the overlay and re-evaluates the
			// minimized chat; after a fade out the opaque overlay stays in place.
			if (mc_fade != null && mc_fade.Alpha == 0)
			{
				RemoveChild(mc_fade);
				mc_fade = null;
				if (!(TutorialBridgeRef?.IsTutorialRunning ?? false) && !RootManager.ProducerCaptureDisplay && TransitionTypes.Count == 0
				    && Root.GetBridge<GameplayBridge>()?.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.Adult)
				{
					ShowMinimizedChat = true;
				}
				else
				{
					ShowMinimizedChat = false;
				}
				RefreshMinimizedChatDisplay();	
			}
		}

		private void ChangeAutomodeAvailabilityHandler(object sender, HudComponent.ChangeAutomodeAvailabilityEventArgs e)
		{
			btn_autoMode.IsLocked = !e.IsAvailable;
		}

		protected virtual void ShowResultScreenHandler(object sender, HudComponent.ResultScreenEventArgs e)
		{
			// Returns while a result-screen transition is running, so repeated events do nothing.
			if (TransitionTypes.Contains(TransitionType.ResultScreen))
			{
				return;
			}
			btn_pause.MouseEnabled = false;
			mc_comboText.Parent?.RemoveChild(mc_comboText);
			TrackingBridgeRef.DispatchEndMission(tf_timer.Timer);
			// Stored for ShowResultScreenSkipHandler, which has no other access to the result.
			_resultScreenArgs = e;
			DisableTacticalMode();
			// Resets each portrait's content offset to its origin.
			for (int i = 0; i < list_champions.ItemCount; i++)
			{
				var champ = list_champions.GetItemByDataIndex(i) as HUDChampionPortrait;
				champ.Content.X = 0;
				champ.Content.Y = 0;
			}
			if (e.IsTimeout)
			{
				// Both alerts offer resend and cancel; the cancel button is shown only outside the
				// tutorial.
				if (!TutorialBridgeRef.IsTutorialRunning)
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_missionResult_timeout_body", "menu.error_missionResult_timeout_title", "menu.error_btn_resend", "menu.common_btn_cancel", ShowResultScreenTimeoutCallback, showCancelButton: true, callbackParam: e, dismissAfter: true);
				}
				else
				{
					Root.GetControl<GenericAlert>().Alert("menu.error_missionResult_timeout_body", "menu.error_missionResult_timeout_title", "menu.error_btn_resend", "menu.common_btn_cancel", ShowResultScreenTimeoutCallback, callbackParam: e, dismissAfter: true);
				}
			}
			else
			{
				TransitionID = "ShowResultScreen_" + e.GameResult;
				// Cancelling _transitionCT during the animation routes to the skip handler, which
				// exits straight to Victory or Defeat.
				_transitionCT.CancellationEvent += ShowResultScreenSkipHandler;
				TransitionTypes.Add(TransitionType.ResultScreen);
				SetInterfaceVisibility();
				Root.GetBridge<SoundBridge>().PushSnapshot("MENU_END_GAME");
				if (e.PlayAnimation)
				{
					PositionUtilities.SetFullScreen(mc_blocker, Stage);
					mc_blocker.Alpha = 0;
					mc_blocker.Visible = true;
					TweenLite.To(mc_blocker, 300, new TweenLiteArgs(alpha: 0.2f));
					if (e.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
					{
						// The text key is built from the lowercased level type; a lost arena match
						// with no time left gets its own out-of-time text.
						ShowEncounterText(string.Format("hud.hud_{0}_complete", GameplayBridge.LevelType.ToString().ToLower()), "sfx_ui_gameplay_objective");
					}
					else if (GameplayBridge.LevelType == LevelType.LEVEL_ARENA && MissionTimer <= 0)
					{
						ShowEncounterText("hud.hud_arena_outoftime", null);
					}
					else
					{
						ShowEncounterText(string.Format("hud.hud_{0}_failed", GameplayBridge.LevelType.ToString().ToLower()), null);
					}
					// The result screen opens after VictoryAnimationDelay; the token lets the
					// delayed call be cancelled.
					Tween.DelayedCall(VictoryAnimationDelay, ShowResultScreenDelayedCall, e.GameResult, _transitionCT);
				}
				else
				{
					ShowResultScreenDelayedCall(e.GameResult);
				}
				// A pause popup left open is closed so it does not cover the result flow.
				if (HasBeenPaused)
				{
					Root.CloseAlertPopup(false);
				}
			}
		}

		private void ShowResultScreenSkipHandler(object sender, System.EventArgs e)
		{
			// Unsubscribes first, so the exit runs once per transition.
			_transitionCT.CancellationEvent -= ShowResultScreenSkipHandler;
			if (_resultScreenArgs.GameResult == HudComponent.ResultScreenEventArgs.Result.Victory)
			{
				ExitHUD(typeof(Victory), _resultScreenArgs);
			}
			else
			{
				ExitHUD(typeof(Defeat), _resultScreenArgs);
			}
		}

		private void ShowResultScreenTimeoutCallback(object sender, PopUpAnswer args)
		{
			// Confirm asks _hudComponent for the result again: Defeat maps to Retreat, Victory to
			// Victory, and any other result stays Defeat. Cancel shows the defeat screen directly.
			if (args.Action == PopUpAnswer.PopUpAction.Confirm)
			{
				var resultArgs = args.Params as HudComponent.ResultScreenEventArgs;
				var status = MissionResult.Status.Defeat;
				switch (resultArgs.GameResult)
				{
					case HudComponent.ResultScreenEventArgs.Result.Defeat: status = MissionResult.Status.Retreat; break;
					case HudComponent.ResultScreenEventArgs.Result.Victory: status = MissionResult.Status.Victory; break;
				}
				_hudComponent.ShowResultScreen(status, resultArgs.PlayAnimation);
			}
			else
			{
				ShowResultScreenDelayedCall(HudComponent.ResultScreenEventArgs.Result.Defeat);
			}
		}

	}
}
