/*
 * Builds and refreshes the in-match HUD display: the champion portrait column, the speed buttons,
 * debug and off-screen overlays, mode indicators, and the pause and give-up prompts. Two
 * dictionaries map debug text ids and game objects to their display children, so update handlers
 * create a child on first use and later calls reuse it. Pause and Resume are the two halves of one
 * cycle: Pause pushes the "PAUSE_MENU" sound snapshot, locks the touch map, sets HasBeenPaused and
 * opens an alert. The alert's answer handlers then either resume or give up. Several refresh
 * methods call SetMinimizedChatVisibility, so chat visibility is recomputed after mode changes.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.HUD.Controls;
using UserInterface.Utilities;
using UserInterface.Controls.Social;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.FreemiumBar;
using Game;

namespace UserInterface.Menus.HUD
{
	public partial class HUD : MenuBase, IFastAccess
	{

		#region UI Components

		#endregion

		#region Events Handlers

		/// <summary>
		/// Item 0 is the large, selected-size portrait. Every later item is shrunk and pushed down
		/// by an extra 44 to leave room for it. For example, item 0 sits at Y 0 with scale 0.85,
		/// and item 2 sits at Y 2*132+44 = 308 with scale 0.65.
		/// </summary>
		protected virtual DisplayObject CreateListHeroesItem(int itemIndex, params object[] args)
		{
			HUDChampionPortrait portrait = new HUDChampionPortrait();
			portrait.Name = "mc_hero_" + itemIndex;
			portrait.X = 0f;
			portrait.Y = (float)(itemIndex * 132 + ((itemIndex > 0) ? 44 : 0));
			portrait.ScaleX = (portrait.ScaleY = ((itemIndex > 0) ? 0.65f : 0.85f));
			portrait.Multitouch = InteractiveObject.MultitouchMode.MultitouchInside;
			list_champions.AddChild(portrait);
			list_champions.UpdateLayout();
			return portrait;
		}

		/// <summary>
		/// Buttons are spaced 100 apart on X (0, 100, 200). Index 0 gets the auto-mode-off icon, 1
		/// gets an "x0.5" label and 2 gets the auto-mode-on icon. Any other index gets only the
		/// frame and the glow.
		/// </summary>
		private DisplayObject CreateSpeedButtons(int itemIndex, params object[] args)
		{
			SimpleButton simpleButton = new SimpleButton(menuHUD.hud_tacticalMode_frame);
			simpleButton.Name = "mc_speedBtn_" + itemIndex;
			simpleButton.X = (float)(itemIndex * 100);
			BitmapBase glow = new BitmapBase(menuHUD.hud_tacticalMode_glow);
			glow.Name = "mc_tacticalGlow";
			glow.X = -36f;
			glow.Y = -37f;
			simpleButton.Content.AddChild(glow);
			BitmapBase icon = new BitmapBase();
			icon.Name = "mc_icon";
			switch (itemIndex)
			{
				case 0:
					icon.Img = menuHUD.hud_automod_off;
					icon.X = 35.5f;
					icon.Y = 35f;
					simpleButton.Content.AddChild(icon);
					break;
				case 1:
					{
						TextBase textBase = new TextBase();
						textBase.Name = "tf_half";
						textBase.Width = 60f;
						textBase.Text = "x0.5";
						textBase.X = 23f;
						textBase.Y = 50f;
						textBase.IsUpperCase = false;
						simpleButton.Content.AddChild(textBase);
						break;
					}
				case 2:
					icon.Img = menuHUD.hud_automod_on;
					icon.X = 37f;
					icon.Y = 34f;
					simpleButton.Content.AddChild(icon);
					break;
			}
			return simpleButton;
		}

		private bool UpdateFPSTextHandler(string fps)
		{
			this.tf_fps.Text = fps;
			return true;
		}

		/// <summary>
		/// The debug text for an id is created on first call and reused afterwards. Font, colour
		/// and text are reassigned only when one of them differs, while the position is updated on
		/// every call.
		/// </summary>
		private bool UpdateDebugTextHandler(string id, string text, Ixtarex.Engine.UI.Flash.Geom.Vector2 screenPosition, Color textColor, int fontSize, bool glow)
		{
			TextBase textBase;
			if (!this._debugTextByID.TryGetValue(id, out textBase))
			{
				textBase = new TextBase();
				textBase.Name = "debugText_" + id;
				textBase.Width = 400f;
				textBase.AntiSpillType = AntiSpillType.NoEmbedSettings;
				textBase.Multiline = true;
				this.mc_debugTextHolder.AddChild(textBase);
				this._debugTextByID.Add(id, textBase);
			}
			uint argb = textColor.ToColor32().ToARGB();
			bool changed = textBase.FontSize != fontSize || textBase.TextColor != argb || textBase.Text != text;
			if (changed)
			{
				textBase.FontSize = fontSize;
				textBase.TextColor = argb;
				textBase.Text = text;
			}
			// screenPosition is a fraction of the stage. On a 1920x1080 stage, (0.5, 0.25) becomes
			// global (960, 270) before being converted to the holder's local space.
			screenPosition = this.mc_debugTextHolder.GlobalToLocal(screenPosition * new Ixtarex.Engine.UI.Flash.Geom.Vector2((float)this.Stage.StageWidth, (float)this.Stage.StageHeight));
			// Shifting left by half of the 400 width centres the text block on the point.
			textBase.X = screenPosition.X - 200f;
			textBase.Y = screenPosition.Y;
			return true;
		}

		/// <summary>
		/// An unknown id is ignored.
		/// </summary>
		private void RemoveDebugTextHandler(string id)
		{
			TextBase textBase;
			if (this._debugTextByID.TryGetValue(id, out textBase))
			{
				this.mc_debugTextHolder.RemoveChild(textBase);
				this._debugTextByID.Remove(id);
			}
		}

		/// <summary>
		/// Clearing the selection together with the map keeps RefreshSelectedChampionState from
		/// looking up a portrait that no longer exists.
		/// </summary>
		private void ClearCharacterPortraits()
		{
			this._selectedChampion = null;
			this._portraitsByChampion.Clear();
			this.list_champions.ClearAllItems();
		}

		/// <summary>
		/// The indicator is created the first time an object is reported, and its Data is replaced
		/// on every call.
		/// </summary>
		private void UpdateOffScreenMarkerHandler(GameObject id, Game.OffScreenMarkersComponent.OffscreenMarker data)
		{
			if (!this._offScreenIndicators.ContainsKey(id))
			{
				HUDChampionOffScreenIndicator indicator = new HUDChampionOffScreenIndicator();
				indicator.Name = "mc_indicator";
				this.mc_offScreenIndicatorsHolder.AddChild(indicator);
				this._offScreenIndicators.Add(id, indicator);
			}
			this._offScreenIndicators[id].Data = data;
		}

		private void RemoveOffScreenMarkerHandler(GameObject id)
		{
			if (this._offScreenIndicators.ContainsKey(id))
			{
				this.mc_offScreenIndicatorsHolder.RemoveChild(this._offScreenIndicators[id]);
				this._offScreenIndicators.Remove(id);
			}
		}

		protected virtual void AppFocusGainedHandler()
		{
		}

		/// <summary>
		/// Acts only when the HUD itself, Chat or PlayerProfilePopUp is on top of the menu stack.
		/// Any other menu on top is left alone.
		/// </summary>
		protected virtual void AppFocusLostHandler()
		{
			if (base.MenuStack.Top != this && !(base.MenuStack.Top is Chat.Chat) && !(base.MenuStack.Top is PlayerProfilePopUp))
			{
				return;
			}
			// Chat or the profile popup is popped so the HUD is back on top before pausing.
			if (base.MenuStack.Top is Chat.Chat)
			{
				base.MenuStack.PopAllAbove(typeof(HUD));
			}
			if (base.MenuStack.Top is PlayerProfilePopUp)
			{
				base.MenuStack.PopAllAbove(typeof(HUD));
			}
			// During a result-screen transition, nothing is paused or cancelled.
			if (TransitionTypes.Contains(TransitionType.ResultScreen))
			{
				return;
			}
			if (!base.Stage.World.Paused && !this.HasBeenPaused)
			{
				this.Pause();
			}
			// The open skill detail panel is detached and dropped, and held move, attack and skill
			// inputs are released. This runs even when the world was already paused.
			if (this.mc_skillDetail != null)
			{
				this.mc_skillDetail.Visible = false;
				Sprite parent = (Sprite)this.mc_skillDetail.Parent;
				if (parent != null)
				{
					parent.RemoveChild(this.mc_skillDetail);
				}
				this.mc_skillDetail = null;
			}
			this.btn_move.ReleaseHandle();
			this.btn_attack.CancelRelease();
			this.btn_skill1.CancelRelease();
			this.btn_skill2.CancelRelease();
			this.btn_skill3.CancelRelease();
		}

		#endregion

		/// <summary>
		/// Does nothing without a stage or root. Otherwise it creates the delayed controls when
		/// Root is a RootAction and turns pointcuts on before pushing the next menu.
		/// </summary>
		protected void ExitHUD(Type menu, object param = null)
		{
			if (base.Stage == null || Root == null)
			{
				return;
			}
            (Root as RootAction)?.CreateDelayedControls();
            Root.SetPointcutsState(true);
			base.MenuStack.Push(menu, param);
		}

		/// <summary>
		/// Returns early for null, for an unknown character and for the character that is already
		/// selected.
		/// </summary>
		protected virtual void RefreshSelectedChampionState(GameObject character)
		{
			if (character == null)
			{
				return;
			}
			if (!this._portraitsByChampion.ContainsKey(character))
			{
				return;
			}
			if (this._selectedChampion == character)
			{
				return;
			}
			int firstToMove = 0;
			if (this._selectedChampion != null)
			{
				// firstToMove starts one past the previously selected item, since that item itself shrinks
				// in place and need not move.
				firstToMove = this.list_champions.GetItemIndex(this._portraitsByChampion[this._selectedChampion]) + 1;
				this._portraitsByChampion[this._selectedChampion].IsSelected = false;
				TweenLite.To(this._portraitsByChampion[this._selectedChampion], 150, new TweenLiteArgs(default(float?), default(float?), 0.65f, 0.65f, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null));
			}
			this._selectedChampion = character;
			// The index is read through the indexer before the TryGetValue below, so a character
			// without a portrait has already returned above.
			int itemIndex = this.list_champions.GetItemIndex(this._portraitsByChampion[this._selectedChampion]);
			HUDChampionPortrait selectedPortrait;
			if (!this._portraitsByChampion.TryGetValue(this._selectedChampion, out selectedPortrait))
			{
				selectedPortrait = this.AddChampionByID(this._selectedChampion.Path, this._hudComponent.GetPlayerObject(), null);
			}
			selectedPortrait.IsSelected = true;
			TweenLite.To(selectedPortrait, 150, new TweenLiteArgs(default(float?), default(float?), 0.85f, 0.85f, null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null));
			// When the new selection is above the previous one, moving starts just below the new
			// item. Otherwise it starts just below the previous one.
			if (itemIndex + 1 < firstToMove)
			{
				firstToMove = itemIndex + 1;
			}
			// Each item from firstToMove onward is tweened to i*127, plus 44 below the selected
			// item. For example, if the selection moves from item 3 to item 1, firstToMove becomes
			// 2: item 2 goes to 298 and item 3 to 425.
			for (int i = firstToMove; i < this.list_champions.ItemCount; i++)
			{
				float value = (float)(i * 127 + ((i > itemIndex) ? 44 : 0));
				TweenLite.To(this.list_champions.GetItemByDataIndex(i), 150, new TweenLiteArgs(default(float?), value, default(float?), default(float?), null, null, null, null, null, null, null, null, null, null, null, 0, 0, false, false, null, null, null, null, null, null, null, null, null, null));
			}
		}

		/// <summary>
		/// Feeds the text and sound to the encounter-start handler directly, with this HUD as the
		/// sender.
		/// </summary>
		protected void ShowEncounterText(string text, string sound = null)
		{
			HudComponent.EncounterStartEventArgs e = new HudComponent.EncounterStartEventArgs
			{
				StringToDisplay = text,
				Sound = sound
			};
			this.ShowEncounterStartHandler(this, e);
		}

		/// <summary>
		/// The label is built from localized strings with an HTML font tag: green for on, red for
		/// off.
		/// </summary>
		public void RefreshAutomodeDisplay()
		{
			if (this._hudComponent.IsAutoModeEnabled())
			{
				this.btn_autoMode.Label = string.Format("{0} <font color='#00ff00'>{1}</font>", LocalizationManager.FromStringID("hud.hud_auto"), LocalizationManager.FromStringID("hud.hud_on"));
				return;
			}
			this.btn_autoMode.Label = string.Format("{0} <font color='#ff0000'>{1}</font>", LocalizationManager.FromStringID("hud.hud_auto"), LocalizationManager.FromStringID("hud.hud_off"));
		}

		/// <summary>
		/// The slow button shows only while slow mode is enabled and the tactical button is hidden.
		/// Its glow shows only while the base game speed is exactly 0.5.
		/// </summary>
		protected virtual void RefreshSlowDisplay()
		{
			if (this.btn_slowMode != null)
			{
				if (Root.GetBridge<GameplayBridge>().IsSlowModeEnabled(null) && !this.btn_tacticalMode.Visible)
				{
					BitmapBase bitmapBase = this.btn_slowMode.Content.GetChildByName("mc_glow") as BitmapBase;
					if (bitmapBase != null)
					{
						bitmapBase.Visible = (Root.Stage.World.GetGlobalComponent<GameSpeedComponent>().BaseSpeed == 0.5f);
					}
					if (!this.btn_slowMode.Visible)
					{
						this.btn_slowMode.Visible = true;
						return;
					}
				}
				else
				{
					this.btn_slowMode.Visible = false;
				}
			}
		}

		/// <summary>
		/// Tactical mode hides the minimized chat. Leaving tactical mode re-evaluates chat
		/// visibility, except on the world map.
		/// </summary>
		private void RefreshTacticalDisplay()
		{
			this.btn_tacticalMode.IsTacticalModeOn = this._hudComponent.IsTacticalModeEnabled();
			this.mc_tacticalMode.Visible = (this.list_speedBtns.Visible = this._hudComponent.IsTacticalModeEnabled());
			if (this._hudComponent.IsTacticalModeEnabled())
			{
				Root.GetControl<MinimizedChat>().Hide();
				return;
			}
			if (GameplayBridge.LevelType != LevelType.LEVEL_WORLDMAP)
			{
				this.SetMinimizedChatVisibility();
			}
		}

		/// <summary>
		/// The timer pauses while HasBeenPaused is set. When it is not set, the timer resumes only
		/// outside the world map and outside tutorial play.
		/// </summary>
		private void RefreshPauseDisplay()
		{
			if (this.HasBeenPaused)
			{
				this.tf_timer.PauseTimer();
				return;
			}
			if (GameplayBridge.LevelType != LevelType.LEVEL_WORLDMAP && this._gameMode != GameMode.TutorialPlay)
			{
				this.tf_timer.ResumeTimer();
			}
		}

		/// <summary>
		/// Producer capture hides the timer, pause, skip and move controls. The skip button also
		/// needs a transition whose last type is not CharacterIntroNoSkip, and the move button is
		/// hidden in TouchCast mode. The five holders show only when ShowHUDInterface is set and no
		/// transition is running.
		/// </summary>
		protected virtual void SetInterfaceVisibility()
		{
			this.SetMinimizedChatVisibility();
			this.tf_timer.Visible = !(RootManager.ProducerCaptureDisplay);
			this.btn_pause.Visible = !(RootManager.ProducerCaptureDisplay);
			this.btn_skipTransition.Visible = (this.IsInTransition && !(RootManager.ProducerCaptureDisplay) && this.TransitionTypes.Last<TransitionType>() != TransitionType.CharacterIntroNoSkip);
			this.btn_move.Visible = (!this.IsInTransition && !(RootManager.ProducerCaptureDisplay) && this._controlModeManager.CurrentControlMode != ControlModeManager.ControlMode.TouchCast);
			this.mc_offScreenIndicatorsHolder.Visible = (RootManager.ShowHUDInterface && !this.IsInTransition);
			this.mc_healthBarsHolder.Visible = (RootManager.ShowHUDInterface && !this.IsInTransition);
			this.mc_debugTextHolder.Visible = (RootManager.ShowHUDInterface && !this.IsInTransition);
			this.mc_interfaceHolder.Visible = (RootManager.ShowHUDInterface && !this.IsInTransition);
			this.mc_inputsHolder.Visible = (RootManager.ShowHUDInterface && !this.IsInTransition);
		}

		/// <summary>
		/// Converts the global point (1024*StageWidth, 768*StageHeight) into the target's parent
		/// space, then divides by (1024, 768). With an untransformed parent on a 1280x720 stage,
		/// the result is (1280, 720).
		/// </summary>
		protected Ixtarex.Engine.UI.Flash.Geom.Vector2 GetPositionModifier(DisplayObject target)
		{
			Ixtarex.Engine.UI.Flash.Geom.Vector2 vector = new Ixtarex.Engine.UI.Flash.Geom.Vector2(1024f, 768f);
			return target.Parent.GlobalToLocal(vector * new Ixtarex.Engine.UI.Flash.Geom.Vector2((float)base.Stage.StageWidth, (float)base.Stage.StageHeight)) / vector;
		}

		#region Back To Start

		/// <summary>
		/// The first block runs only when the world is not already paused. PauseGame takes effect at
		/// the next frame, so Paused is still false here and the prompt below appears.
		/// </summary>
		protected virtual void Pause()
		{
			if (!base.Stage.World.Paused)
			{
				Root.GetBridge<SoundBridge>().PushSnapshot("PAUSE_MENU");
				base.Stage.World.PauseGame();
				this.HasBeenPaused = true;
				MenuManager.RecordFpsPause();
				this.btn_move.ReleaseHandle();
				this.btn_attack.CancelRelease();
				this.btn_skill1.CancelRelease();
				this.btn_skill2.CancelRelease();
				this.btn_skill3.CancelRelease();
				if (this.mc_skillDetail != null)
				{
					this.mc_skillDetail.Visible = false;
					Sprite parent = (Sprite)this.mc_skillDetail.Parent;
					if (parent != null)
					{
						parent.RemoveChild(this.mc_skillDetail);
					}
					this.mc_skillDetail = null;
				}
			}
			// The prompt also opens in tactical mode, when the world may already be paused.
			if (!base.Stage.World.Paused || this.IsTacticalModeOn)
			{
				// Every touch-map child except the close, confirm and cancel hit zones stops
				// taking mouse input until Resume re-enables them.
				foreach (InteractiveObject interactiveObject in this.mc_touchMap.Children)
				{
					if (interactiveObject.Name != "btn_close_hitzone" && interactiveObject.Name != "btn_confirm_hitzone" && interactiveObject.Name != "btn_cancel_hitzone")
					{
						interactiveObject.MouseEnabled = false;
					}
				}
				GameplayBridge bridge = Root.GetBridge<GameplayBridge>();
				string text = bridge.GetScenarioName(null, "unassigned");
				// An empty scenario name falls back to the generic paused title key.
				if (string.IsNullOrEmpty(text))
				{
					text = "hud.hud_pause_popup_paused_title";
				}
				GenericAlert genericAlert = Root.GetControl<GenericAlert>();
				genericAlert.Alert(bridge.GetTip(null, "unassigned", "unassigned", true), text, "hud.hud_pause_resume", "hud.hud_pause_giveup", new PopUpAnswerHandler(this.PauseConfirmationHandler), !this.TutorialBridgeRef.IsTutorialRunning, false, null, null, true, true);
				// During a tutorial, the tutorial layer is hidden unless it is the alert's parent.
				// PauseConfirmationHandler shows it again.
				if (this.TutorialBridgeRef.IsTutorialRunning && Root.LayerTutorial != genericAlert.Parent)
				{
					Root.LayerTutorial.Visible = false;
				}
				this.RefreshPauseDisplay();
			}
			Root.GetControl<MinimizedChat>().Hide();
			// On iOS the touch map is hidden while paused, and Resume restores it.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
			{
				this.SetTouchMapVisibility(false);
			}
		}

		/// <summary>
		/// Cancel carries the give-up answer, the fourth label in the Pause alert. It opens a
		/// second yes/no prompt whose button sounds are swapped so that "yes" plays the confirm
		/// sound.
		/// </summary>
		private void PauseConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				Root.GetControl<GenericAlert>().Alert("hud.hud_pause_popup_giveup_body", "hud.hud_pause_popup_giveup_title", "menu.common_btn_no", "menu.common_btn_yes", new PopUpAnswerHandler(this.QuitConfirmationHandler), true, false, null, null, true, true);
				Root.GetControl<GenericAlert>().ButtonCancel.SfxTouchEnd = "sfx_ui_confirm";
				Root.GetControl<GenericAlert>().ButtonConfirm.SfxTouchEnd = "sfx_ui_back";
				return;
			}
			if (this.TutorialBridgeRef.IsTutorialRunning)
			{
				Root.LayerTutorial.Visible = true;
			}
			this.Resume();
		}

		/// <summary>
		/// Here Cancel is the "yes" answer. The player gives up and the world is resumed directly,
		/// without going through Resume. Any other answer resumes normally.
		/// </summary>
		private void QuitConfirmationHandler(object sender, PopUpAnswer args)
		{
			if (args.Action == PopUpAnswer.PopUpAction.Cancel)
			{
				this._hudComponent.PlayerGiveUp();
				base.Stage.World.ResumeGame();
				return;
			}
			this.Resume();
		}

		/// <summary>
		/// In tactical mode, resuming goes through SpeedBtnsSelectHandler with the current
		/// selection instead of the branch below. Otherwise it undoes Pause: it pops the
		/// "PAUSE_MENU" snapshot, re-enables the touch map, resumes the world and clears
		/// HasBeenPaused.
		/// </summary>
		private void Resume()
		{
			if (this._hudComponent != null && this._hudComponent.IsTacticalModeEnabled())
			{
				this.SpeedBtnsSelectHandler(this.list_speedBtns.SelectedIndex);
			}
			else
			{
				Root.GetBridge<SoundBridge>().PopSnapshot("PAUSE_MENU");
				foreach (InteractiveObject interactiveObject in this.mc_touchMap.Children)
				{
					if (interactiveObject.Name != "btn_close_hitzone" && interactiveObject.Name != "btn_confirm_hitzone" && interactiveObject.Name != "btn_cancel_hitzone")
					{
						interactiveObject.MouseEnabled = true;
					}
				}
				base.Stage.World.ResumeGame();
				this.HasBeenPaused = false;
				this.RefreshPauseDisplay();
				this.SetMinimizedChatVisibility();
				MenuManager.RecordFpsResume();
			}
			// On iOS the touch map is shown again only when no tutorial is running.
			if (PlatformInfo.CurrentPlatform == PlatformInfo.PlatformType.IOS)
			{
				this.SetTouchMapVisibility(!this.TutorialBridgeRef.IsTutorialRunning);
			}
		}

		protected virtual void SetMinimizedChatVisibility()
		{
			int value = 0;
			int.TryParse(GameplayBridge.MissionID, out value);
			// Chat shows only without producer capture, transitions or a running tutorial, and
			// only for a HighProfileFriend legal profile. A null bridge makes the lifted
			// comparison false, which keeps chat hidden.
			this.ShowMinimizedChat = (!RootManager.ProducerCaptureDisplay && this.TransitionTypes.Count == 0 && !this.TutorialBridgeRef.IsTutorialRunning && (Root.GetBridge<GameplayBridge>()?.Profile.MyLegalProfile == PlayerProfileComponent.LegalProfile.HighProfileFriend));
			this.RefreshMinimizedChatDisplay();
		}
		#endregion
	}
}
