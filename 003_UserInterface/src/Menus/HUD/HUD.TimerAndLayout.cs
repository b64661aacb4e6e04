/*
 * Part of the HUD that restyles the match timer, reacts to gameplay events and places every HUD
 * control on screen. Event handlers take data from the gameplay components (potions, kill
 * counters, defend monitors, chase progress, character intros) and push it into the matching
 * widgets, most of which may be null and are skipped when absent. UpdateTimer stores the
 * server-provided time in _arenaTimer, which ModifyTimer later reads. Character intros push onto
 * TransitionTypes and CharacterIntroComplete pops them. StageResizedHandler, also run on
 * orientation changes, first recomputes the Iphonex* offsets and then re-anchors every control
 * with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UserInterface.Components;
using UserInterface.Menus.HUD.Controls;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Util;

using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Utilities;
using Game;
using UserInterface.Config;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD
{
    public partial class HUD : MenuBase, IFastAccess
    {
        //Adjusts the timer UI a lil' based on the gamemode (removed delimiter while the timer is being used to display remaining match time)
        protected virtual void ModifyTimer() {
            // Only Colosseum levels get the restyle; in other level types the timer keeps its
            // default look.
            if (GameplayBridge.LevelType == LevelType.Colosseum) {

                // Clearing the delimiter lets the field show the formatted remaining time on its
                // own.
                tf_timer.Delimiter = null;
                tf_timer.Textfield.UseDefaultShadow = false;
                tf_timer.Textfield.Width = 500f;
                tf_timer.Textfield.FontName = "BebasNeue";
                tf_timer.Textfield.FontSize = 80;
                tf_timer.Textfield.TextColor = 0xCADEFE;
                tf_timer.Textfield.Filters = TextColors.LightBlueShadowLarge;
                tf_timer.Textfield.AntiSpillType = AntiSpillType.STANDARD;
                tf_timer.Textfield.Align = TextFormatAlign.Center;
                // The horizontal offset from center is -370 when Root.IsDeviceIphoneX is true and
                // -170 otherwise.
                tf_timer.Anchor(HAnchorType.Center, (float)(Root.IsDeviceIphoneX ? -370 : -170));
                tf_timer.Anchor(VAnchorType.Top, 30f);
                // _arenaTimer is stored in milliseconds by UpdateTimer, so it is divided by 1000
                // here; for example, 90000 becomes 90 seconds.
                tf_timer.Textfield.Text = TextUtilities.FormatTime(Time.FromSeconds(_arenaTimer / 1000), true);

                // Two copies of the same bitmap frame the centered text. With a field width of 500
                // and a text width of 200, the side margin is (500-200)/2 = 150, so this one sits
                // at tf_timer.X + 350, the right end of the text.
                BitmapBase decoLeftMc = new BitmapBase(Assets.menuMoba.moba_queuePopup_timer);
                decoLeftMc.Name = "mc_timerDecoRight";
                decoLeftMc.X = tf_timer.X + tf_timer.Textfield.Width - (tf_timer.Textfield.Width - tf_timer.Textfield.TextWidth) / 2f;
                decoLeftMc.Y = tf_timer.Y + 70f;
                decoLeftMc.ScaleX = 0.5f;
                // A ScaleY of -1 flips the bitmap vertically around its origin at tf_timer.Y + 70.
                decoLeftMc.ScaleY = -1f;
                mc_interfaceHolder.AddChild(decoLeftMc);

                BitmapBase decoRightMc = new BitmapBase(Assets.menuMoba.moba_queuePopup_timer);
                decoRightMc.Name = "mc_timerDecoLeft";
                // This copy starts where the text starts (tf_timer.X + 150 in the example above).
                // Its negative ScaleX mirrors it so that it faces the other copy.
                decoRightMc.X = tf_timer.X + (tf_timer.Textfield.Width - tf_timer.Textfield.TextWidth) / 2f;
                decoRightMc.Y = tf_timer.Y + 70f;
                decoRightMc.ScaleX = -0.5f;
                decoRightMc.ScaleY = -1f;
                mc_interfaceHolder.AddChild(decoRightMc);
            }
        }

        #region InitComponents

        /// <summary>
        /// Used as a delayed callback from KillCounterChangedHandler, which passes the event sender
        /// as param. The `as` result is used without a null check, so param must implement
        /// IKillCounter.
        /// </summary>
        private void InitKillCounterComponent(object param) {
            IKillCounter killCounterComponent = param as IKillCounter;
            killCounterComponent.OnKillCounterChanged();
        }

        /// <summary>
        /// Same pattern as InitKillCounterComponent, but for an IDefendMonitor. It calls
        /// OnDefendMonitorChanged on it.
        /// </summary>
        private void InitDefendMonitorComponent(object param) {
            IDefendMonitor killCounterComponent = param as IDefendMonitor;
            killCounterComponent.OnDefendMonitorChanged();
        }
        #endregion



        // Keeps timer updated with remaining match time, though no game logic is done client-side (only displays what the server provides)
        private void UpdateTimer(float time) {
            // Pausing the local countdown keeps it from ticking on its own, so only the server
            // value is shown. The IsPaused check avoids pausing twice.
            if (!tf_timer.IsPaused)
            {
                tf_timer.PauseTimer();
            }
            // Kept in milliseconds for ModifyTimer. For example, 45.5 seconds is stored as 45500.
            _arenaTimer = time * 1000.0f;
            tf_timer.Textfield.Text = TextUtilities.FormatTime(Time.FromSeconds(time), true);
        }

        //Refreshes the CC debuff icon and timer that display on a little box below the movement joystick button (and keeps them updated as they change)
        protected virtual void OnRefreshDebuffs(ITween tween = null, object param = null) {
            // Walks every tracked health bar. Bars that are hidden or have their buffs hidden are
            // skipped entirely.
            foreach (KeyValuePair<GameObject, HUDHealthBar> gameObjectHealthBarPair in _healthBarsByGO) {
                HUDHealthBar barComponent = gameObjectHealthBarPair.Value;

                if (barComponent.Visible && barComponent.BuffsVisible) {
                    // Buff progress is advanced only when the bar holds at least one buff or
                    // debuff.
                    if (barComponent.DebuffList.Count > 0 || barComponent.BuffList.Count > 0) {
                        barComponent.UpdateBuffProgress();
                    }

                    // Only the player's own bar drives the debuff box under the joystick.
                    if (barComponent.CharacterRole == CharacterRole.Player) {
                        // The box shows only while the player is crowd-controlled and Percent is
                        // above zero.
                        mc_debuffBar.Visible = barComponent.HasGotCC && barComponent.Percent > 0;

                        if (mc_debuffBar.Visible) {
                            DisplayObject box = mc_debuffBar.GetChildByName("mc_debuffBarFill");
                            (mc_debuffBar.GetChildByName("mc_debuffIcon") as ImageLoaderBase).ImagePath = barComponent.GetCCDebuffIcon();
                            // The fill shrinks as the debuff progresses; a progress of 0.25 gives
                            // a scale of 0.75.
                            box.ScaleX = 1f - barComponent.GetCCDebuffProgress();
                            // The joystick handle is released on every refresh while the box is
                            // visible.
                            btn_move.ReleaseHandle();
                        }
                    }
                }
            }
        }

        //Handles UI changes with potions change
        private void PotionsChangedEventHandler(object sender, EventArgs e) {
            // Runs only when potions are usable in this match and the potion button exists.
            if (_potionManagerComponent.CanUsePotions && btn_potion != null) {
                btn_potion.Quantity = _potionManagerComponent.GetCurrentPotionAmount("HealthPotion");
                btn_potion.IsInCooldown = _potionManagerComponent.IsInCooldown;
                // The remaining cooldown is cast to int for the button.
                btn_potion.Cooldown = (int)_potionManagerComponent.RemainingCooldown.Seconds;
            }
        }

        //Updates Crystal Defence remaining targets (UI element)
        private void DefendMonitorChangedEventHandler(object sender, DefendMonitorChangedEventArgs e) {
            // Nothing happens when the crystal defence widget is absent.
            if (mc_crystalDefence != null) {
                mc_crystalDefence.TotalTargets = e.TotalNumberOfCharacters;
                mc_crystalDefence.CurrentTargets = e.NumberOfCharactersStillAlive;

                // Show is called on every update, not only the first one.
                mc_crystalDefence.Show();
            }
        }

        //Updates how far behind the chaser is / AI is in the chase. Creates obstacles/barricades along the way
        private void PathProgressionUpdateEvent(object sender, CharacterPathProgressionEventArgs e) {
            if (mc_chaseBar != null) {
                // Barricades are seeded only while the bar has none, so the obstacle ratios from
                // the first event that carries any are used. Later events only move the progress
                // markers. If ObstacleRatios is empty, this block runs again on every event.
                if (mc_chaseBar.Barricades == 0) {
                    foreach (float barrier in e.ObstacleRatios) {
                        mc_chaseBar.AddBarricade(barrier);
                    }

                    mc_chaseBar.Show();
                }

                //Prey bar
                if (_gameMode == GameMode.ModeLondonEscape) {
                    (mc_chaseBar as HUDPreyBar).PlayerPercent = e.PlayerProgressRatio;
                }

                // The enemy's progress is always applied, whatever the game mode.
                mc_chaseBar.Percent = e.EnemyProgressRatio;
            }
        }

        //Updates kill count in kill based maps
        private void KillCounterChangedHandler(object sender, KillCounterChangedEventArgs e) {
            //Kill counter will update even the server side information is not correct
            //This reinitialization is needed on rematch to make sure the control is correctly shown again
            if (e.Faction == null || e.Faction.CharactersInTheFaction == null || e.Faction.CharactersInTheFaction.Count() == 0)
            {
                //Reinitialize, add small delay to wait for server side data to be updated
                Tween.DelayedCall(1000, new Tween.DelayedDelegate(InitKillCounterComponent), sender);
                // Nothing else is updated for this event. The retry through
                // InitKillCounterComponent gets a fresh chance once the faction has characters.
                return;
            }

            if (mc_killcount != null) {
                // The required amount is taken from events of any faction. KillCount, however,
                // only changes for the player's faction.
                mc_killcount.RequiredAmount = e.NumberOfEnemiesToKill;

                if (e.Faction.IsPlayerFaction) {
                    mc_killcount.KillCount = e.NumberOfEnemiesKilled;
                }

                if (!mc_killcount.Visible) {
                    mc_killcount.Show();
                }
            }

            // In kill races, events from the player's faction fill the player side and every other
            // faction fills the opponent side.
            if (mc_killRace != null) {
                if (e.Faction.IsPlayerFaction) {
                    // The first character's HeroID stands for the whole faction. The empty-faction
                    // guard above ensures there is at least one element.
                    mc_killRace.PlayerHeroID = e.Faction.CharactersInTheFaction.FirstOrDefault().HeroID;
                    mc_killRace.PlayerScore = e.NumberOfEnemiesKilled;
                } else {
                    mc_killRace.OpponentHeroID = e.Faction.CharactersInTheFaction.FirstOrDefault().HeroID;
                    mc_killRace.OpponentScore = e.NumberOfEnemiesKilled;
                }

                if (!mc_killRace.Visible) {
                    mc_killRace.Show();
                }
            }
        }

        // Consumes potion on click, if it's not in cooldown, 
        // at least one is available, and there's a scratch ally
        private void PotionTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            // All three conditions must hold. Only then is the sound played and one HealthPotion
            // spent.
            if (!_potionManagerComponent.IsInCooldown && _potionManagerComponent.GetCurrentPotionAmount("HealthPotion") >= 1 && CheckSomeoneWounded()) {
                Root.GetBridge<SoundBridge>().PlaySFX("sfx_potion_use");
                _potionManagerComponent.SpendPotions("HealthPotion", 1);
            }
        }

        // Animates character into battlefield at start of stage
        private void CharacterIntroEventHandler(object sender, HudComponent.CharacterIntroEventArgs args)
        {
            // TransitionTypes collects one entry per intro. CharacterIntroComplete removes them
            // with Pop, and the interface returns only when it is empty.
            TransitionTypes.Add(args.CanBeSkipped ? TransitionType.CharacterIntroSkip : TransitionType.CharacterIntroNoSkip);
            // Only the first intro of a sequence sets TransitionID. When args.TransitionID is
            // null, a name like "Knight" gives "CharacterIntro_Knight".
            if (string.IsNullOrEmpty(TransitionID))
            {
                TransitionID = args.TransitionID ?? "CharacterIntro_" + args.CharacterName;
            }

            // SetInterfaceVisibility runs before the intro animation starts.
            SetInterfaceVisibility();

            mc_characterIntro.CharacterName = args.CharacterName;
            // The animation is given _transitionCT.
            mc_characterIntro.Animate(_transitionCT);
            mc_characterIntro.Visible = true;
        }

        /// <summary>
        /// Runs at the end of a character intro animation.
        /// </summary>
        private void CharacterIntroComplete() {
            mc_characterIntro.Visible = false;
            // The skip button's visibility is read before the Pop. So with one entry left, the
            // count is still 1 and the button stays visible even as the stack empties.
            btn_skipTransition.Visible = TransitionTypes.Count > 0;
            TransitionTypes.Pop();
            
            // The interface returns only after the last queued intro finishes. The flag passed to
            // ShowInterface is true for IDs containing "CharacterIntro" (the default form) or
            // "boss".
            if (TransitionTypes.Count == 0)
            {
                ShowInterface(null, TransitionID.Contains("CharacterIntro") || TransitionID.Contains("boss"));
            }
        }

        private void TutorialStartedHandler(object sender, UITutorialEventArgs args) {
            // When a tutorial starts, the minimized chat visibility is re-evaluated.
            SetMinimizedChatVisibility();
        }

        private void OrientationChangedEventHandler(object sender, MainLoop.Orientation e) {
            // An orientation change can move the camera offset to the other side, so the full
            // resize layout is rerun. The handler ignores its arguments, so passing nulls is
            // harmless.
            StageResizedHandler(null, null);
        }

        //When the stage is resized, all the interface controls need to go back where they 
        //need to be.
        protected virtual void StageResizedHandler(object sender, EventArgs e)
        {
            // This must run first because nearly every padding below adds one of the Iphonex*
            // offsets.
            CalculateIphonexOffsets();
            Root.UpdateLayoutByRequest();
            // The minimized chat is pinned to the top-right, 300 from the right edge and 36 from
            // the top.
            Control minimized = Root.GetControl<MinimizedChat>();
            minimized.HAnchor = Control.HAnchorType.Right;
            minimized.HPadding = 300;
            minimized.VAnchor = Control.VAnchorType.Top;
            minimized.VPadding = 36;
            minimized.UpdateLayout();
            // The combat buttons are anchored bottom-right and pushed inward by
            // IphonexRightInputOffset. For example, the attack button sits at 55 + 200 = 255 from
            // the right when that offset is set.
            this.btn_attack.Anchor(Control.HAnchorType.Right, 55+IphonexRightInputOffset);
            this.btn_attack.Anchor(Control.VAnchorType.Bottom, 55);
            this.btn_skill3.Anchor(Control.HAnchorType.Right, 28+IphonexRightInputOffset);
            this.btn_skill3.Anchor(Control.VAnchorType.Bottom, 300);
            this.btn_skill2.Anchor(Control.HAnchorType.Right, 255+IphonexRightInputOffset);
            this.btn_skill2.Anchor(Control.VAnchorType.Bottom, 240);
            this.btn_skill1.Anchor(Control.HAnchorType.Right, 350+IphonexRightInputOffset);
            this.btn_skill1.Anchor(Control.VAnchorType.Bottom, 45);
            if (btn_potion != null)
            {
                // The extra 20 applies only when there is a right camera offset. That gives 70 +
                // 90 + 20 = 180, compared with 70 otherwise.
                this.btn_potion.HPadding = 70 + IphonexRightCameraOffset + (IphonexRightCameraOffset > 0 ? 20 : 0);
                this.btn_potion.VPadding = 570;
                this.btn_potion.HAnchor = Control.HAnchorType.Right;
                this.btn_potion.VAnchor = Control.VAnchorType.Bottom;
                this.btn_potion.UpdateLayout();
            }
            // Each mode widget below exists only in some matches. When present, they share the
            // top-right area 128 or 150 from the top.
            if (mc_chaseBar != null)
            {
                mc_chaseBar.HAnchor = Control.HAnchorType.Right;
                mc_chaseBar.VAnchor = Control.VAnchorType.Top;
                mc_chaseBar.VPadding = 128;
                mc_chaseBar.HPadding = IphonexRightCameraOffset;
                mc_chaseBar.UpdateLayout();
            }
            if (mc_killcount != null)
            {
                mc_killcount.HAnchor = Control.HAnchorType.Right;
                mc_killcount.VAnchor = Control.VAnchorType.Top;
                mc_killcount.VPadding = 150;
                mc_killcount.HPadding = IphonexRightCameraOffset;
                mc_killcount.UpdateLayout();
            }
            if (mc_objectives != null)
            {
                mc_objectives.HAnchor = Control.HAnchorType.Right;
                mc_objectives.VAnchor = Control.VAnchorType.Top;
                mc_objectives.VPadding = 150;
                mc_objectives.HPadding = IphonexRightCameraOffset;
                mc_objectives.UpdateLayout();
            }
            if (mc_escort != null)
            {
                mc_escort.HAnchor = Control.HAnchorType.Right;
                mc_escort.VAnchor = Control.VAnchorType.Top;
                mc_escort.HPadding = IphonexRightCameraOffset;
                mc_escort.VPadding = 150;
                mc_escort.UpdateLayout();
            }
            if (mc_crystalDefence != null)
            {
                mc_crystalDefence.HAnchor = Control.HAnchorType.Right;
                mc_crystalDefence.VAnchor = Control.VAnchorType.Top;
                mc_crystalDefence.VPadding = 150;
                mc_crystalDefence.HPadding = IphonexRightCameraOffset;
                mc_crystalDefence.UpdateLayout();
            }
            // AnchorBounds is set before anchoring, so the lists are placed by these fixed sizes
            // and not by their content.
            this.list_champions.AnchorBounds = new Rectangle(0f, 0f, 400f, 800f);
            this.list_champions.Anchor(Control.HAnchorType.Left, 32+IphonexLeftCameraOffset);
            this.list_champions.Anchor(Control.VAnchorType.Top, 42);
            this.list_speedBtns.AnchorBounds = new Rectangle(0f, 0f, 400f, 106f);
            this.list_speedBtns.Anchor(Control.HAnchorType.Left, 32);
            this.list_speedBtns.Anchor(Control.VAnchorType.Bottom, 100);
            // Subtracting Root.X offsets the button by the root's own horizontal position.
            this.btn_autoMode.Anchor(Control.HAnchorType.Center, -Root.X);
            this.btn_autoMode.Anchor(Control.VAnchorType.Bottom, 26);
            if (mc_bossHealthBar != null)
            {
                // The boss bar is anchored with a fixed 730 by 248 box, centered 430 right of
                // center.
                mc_bossHealthBar.AnchorBounds = new Rectangle(0, 0, 730, 248);
                ((Control)this.mc_bossHealthBar).Anchor(Control.HAnchorType.Center, 430f);
                ((Control)this.mc_bossHealthBar).Anchor(Control.VAnchorType.Top, 60f);
            }
            this.cmp_channelingBar.Anchor(Control.VAnchorType.Bottom, 300f);
            ((Control)this.btn_tacticalMode).Anchor(Control.HAnchorType.Right, 38+IphonexEdgeOffset);
            ((Control)this.btn_tacticalMode).Anchor(Control.VAnchorType.Top, 260);
            ((Control)this.btn_pause).Anchor(Control.HAnchorType.Right, 38);
            ((Control)this.btn_pause).Anchor(Control.VAnchorType.Top, 25);
            // The separator is placed after btn_pause is anchored, because its position is
            // computed from the button's new X and Y.
            this.mc_timerSeparator.X = this.btn_pause.X - 70f;
            this.mc_timerSeparator.Y = this.btn_pause.Y - (float)this.mc_timerSeparator.Height * 0.5f;
            // The timer field keeps fixed paddings here.
            this.tf_timer.Anchor(Control.HAnchorType.Right, 130);
            this.tf_timer.Anchor(Control.VAnchorType.Top, 57);
            ((Control)this.btn_move).Anchor(Control.HAnchorType.Left, 75 + IphonexLeftInputOffset);
            ((Control)this.btn_move).Anchor(Control.VAnchorType.Bottom, 60);
            this.btn_debug.Anchor(Control.HAnchorType.Left, 700f);
            this.btn_debug.Anchor(Control.VAnchorType.Bottom, 70f);
            this.btn_activeFPS.Anchor(Control.HAnchorType.Right, 450);
            this.btn_activeFPS.Anchor(Control.VAnchorType.Top, 250);
            this.btn_onlineDisconnect.Anchor(Control.HAnchorType.Left, 700);
            this.btn_onlineDisconnect.Anchor(Control.VAnchorType.Bottom, 180);
            this.btn_skipTransition.Anchor(Control.HAnchorType.Right, 25 + IphonexRightInputOffset);
            this.btn_skipTransition.Anchor(Control.VAnchorType.Top, 150);
            this.mc_cancelZone.Anchor(Control.HAnchorType.Right, 390 + IphonexRightInputOffset);
            this.mc_cancelZone.Anchor(Control.VAnchorType.Top, 380);
            this.mc_AILockZone.Anchor(Control.HAnchorType.Right, 60 + IphonexRightInputOffset);
            this.mc_AILockZone.Anchor(Control.VAnchorType.Top, 460);
            this.mc_comboText.HAnchor = Control.HAnchorType.Left;
            this.mc_comboText.VAnchor = Control.VAnchorType.Bottom;
            this.mc_comboText.VPadding = 400;
            this.mc_comboText.HPadding = 380;
            this.mc_comboText.UpdateLayout();
            // The slow mode button copies btn_autoMode's position after it is anchored and sits
            // 130 to its right.
            this.btn_slowMode.X = this.btn_autoMode.X + 130;
            this.btn_slowMode.Y = this.btn_autoMode.Y;
            // Only on the AppleCenter platform is the map blocker stretched to full screen and the
            // interactive map refreshed.
            if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.AppleCenter)
            {
                PositionUtilities.SetFullScreen(mc_mapBlocker, base.Stage);
                RefreshInteractiveMap();
            }
        }

        /// <summary>
        /// After the base layout, btn_move is laid out again if it exists.
        /// </summary>
        public override void UpdateLayout()
        {
            base.UpdateLayout();
            btn_move?.UpdateLayout();
        }

        /// <summary>
        /// Sets the five Iphonex* offsets used by StageResizedHandler. All of them are zero unless
        /// Root.IsDeviceIphoneX is true.
        /// </summary>
        protected void CalculateIphonexOffsets()
        {
            if (Root.IsDeviceIphoneX)
            {
                // The orientation decides which side gets the 90-unit camera offset. LeftIPhoneX
                // puts it on the left and any other orientation puts it on the right, while the
                // input and edge offsets stay the same.
                bool IsLeftConfig = (MainLoop.GetOrientation() == MainLoop.Orientation.LeftIPhoneX);
                IphonexLeftInputOffset = 250;
                IphonexRightInputOffset = 200;
                IphonexLeftCameraOffset = IsLeftConfig ? 90 : 0;
                IphonexRightCameraOffset = IsLeftConfig ? 0 : 90;
                IphonexEdgeOffset = 90;
            }
            else
            {
                // The offsets are reset explicitly, so values from an earlier call never carry
                // over.
                IphonexEdgeOffset = 0;
                IphonexLeftInputOffset = 0;
                IphonexRightInputOffset = 0;
                IphonexLeftCameraOffset = 0;
                IphonexRightCameraOffset = 0;
            }
        }
    }
}
