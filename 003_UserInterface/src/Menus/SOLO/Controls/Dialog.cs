/*
 * Plays a mission dialog sequence as a pop-up. OnPush reads the trigger from the push parameter
 * and fetches that trigger's dialog list from MissionBridge. OnFocusIn then schedules the first
 * ProcessDialog one second later. Each dialog entry is drawn in the left or right
 * message/character pair according to its Align. Taps on the menu step through the entries using
 * the shared currentDialogIndex, currentMessage and isAllCompleted state. At the end, GotoEnd pops
 * the menu and may push team selection or the victory screen. OnPop stops the dialog music,
 * cancels the pending delayed call and releases the character VFX.
 */
using static Game.DialogComponent;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System;
using System.Collections.Generic;
using UserInterface.Assets;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Bridges.Tutorial;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.ActionResult;
using UserInterface.Menus.HUD;
using UserInterface.Menus.TeamSelection;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.Controls
{
	public class Dialog : PopUpMenu
	{
		public Dialog()
		{
			base.Name = "menu_missionDialog";
			this.ViewId = "ui_dialogs";
		}

		/// <summary>
		/// Left and right widgets start hidden and become visible only when ProcessDialog first
		/// routes an entry to that side. Characters are added before messages, so the messages sit
		/// above them in the display list.
		/// </summary>
		protected override void Init()
		{
			base.Init();
			this.mc_leftMsg = new DialogMessage();
			this.mc_leftMsg.Name = "mc_leftMsg";
			this.mc_leftMsg.X = 0f;
			this.mc_leftMsg.Y = 290f;
			this.mc_leftMsg.Visible = false;
			this.mc_rightMsg = new DialogMessage();
			this.mc_rightMsg.Name = "mc_rightMsg";
			this.mc_rightMsg.X = 2048f;
			this.mc_rightMsg.Y = 0f;
			this.mc_rightMsg.Visible = false;
			this.mc_leftToon = new DialogCharacter();
			this.mc_leftToon.Name = "mc_leftToon";
			this.mc_leftToon.X = 0f;
			this.mc_leftToon.Y = 290f;
			this.mc_leftToon.VfxManager = base.Root.VfxManager;
			this.mc_leftToon.Visible = false;
			this.mc_rightToon = new DialogCharacter();
			this.mc_rightToon.Name = "mc_rightToon";
			this.mc_rightToon.X = 2048f;
			this.mc_rightToon.Y = 0f;
			this.mc_rightToon.VfxManager = base.Root.VfxManager;
			this.mc_rightToon.Visible = false;
			this.mc_content.AddChild(this.mc_rightToon);
			this.mc_content.AddChild(this.mc_leftToon);
			this.mc_content.AddChild(this.mc_rightMsg);
			this.mc_content.AddChild(this.mc_leftMsg);
			this.btn_close = new SimpleButton(commonButton.button_close);
			this.btn_close.Name = "btn_close";
			this.btn_close.X = 1560f;
			this.btn_close.Y = 190f;
			this.btn_close.SfxTouchEnd = "sfx_ui_back";
			this.btn_skipTransition = new SimpleButton(commonButton.btn_large);
			this.btn_skipTransition.Name = "btn_skipTransition";
			// The chained assignment scales the button to 0.75 on both axes.
			this.btn_skipTransition.ScaleY = (this.btn_skipTransition.ScaleX = 0.75f);
			this.btn_skipTransition.LabelID = "hud.hud_skip";
			this.btn_skipTransition.SfxTouchEnd = "sfx_ui_back";
			this.mc_content.AddChild(this.btn_skipTransition);
			this.isAllCompleted = false;
		}

		protected override void Destroy()
		{
			this.mc_leftMsg.Kill();
			this.mc_rightMsg.Kill();
			base.Destroy();
		}

		/// <summary>
		/// Every subscription here has a matching removal in UnregisterBaseListeners; keep the two
		/// lists in step. The focus events live on the stage's World, which can outlive this menu.
		/// </summary>
		protected override void RegisterBaseListeners()
		{
			base.RegisterBaseListeners();
			this.btn_close.TouchEnd += this.CloseTouchEndHandler;
			base.TouchTap += this.TouchTapHandler;
			base.Stage.World.AppFocusLost += this.AppFocusLostHandler;
			base.Stage.World.AppFocusGained += this.AppFocusGainedHandler;
			this.btn_skipTransition.TouchEnd += this.SkipTransitionTouchEndHandler;
		}

		protected override void UnregisterBaseListeners()
		{
			base.UnregisterBaseListeners();
			this.btn_close.TouchEnd -= this.CloseTouchEndHandler;
			base.TouchTap -= this.TouchTapHandler;
			base.Stage.World.AppFocusLost -= this.AppFocusLostHandler;
			base.Stage.World.AppFocusGained -= this.AppFocusGainedHandler;
			this.btn_skipTransition.TouchEnd -= this.SkipTransitionTouchEndHandler;
		}

		/// <summary>
		/// Param is unboxed to int and then cast to DialogTrigger, so it must hold an int or an
		/// int-backed enum, or the cast throws. BlockerAlpha is set before base.OnPush runs.
		/// </summary>
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			this.dialogTrigger = (DialogTrigger)((int)e.Param);
			this.currentDialogIndex = 0;
			if (this.dialogTrigger == DialogTrigger.DT_LEVEL_ENDED)
			{
				this.BlockerAlpha = 0.6f;
			}
			base.OnPush(sender, e);
			this.dialogs = base.Root.GetBridge<MissionBridge>().GetMissionDialogs("unassigned", "unassigned", this.dialogTrigger);
			this.isCalledByHud = (base.MenuStack.TargetMenu is HUD.HUD || base.MenuStack.TargetMenu is MobaHUD);
		}

		/// <summary>
		/// This block runs only while IsDataUpToDate is false. Setting it to true stops later
		/// focus-ins from scheduling the first dialog again. The delayed call carries the menu's
		/// cancellation token, so a pop within that second stops it.
		/// </summary>
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
			if (!this.IsDataUpToDate)
			{
				Tween.DelayedCall(1000f, delegate(object param)
				{
					this.ProcessDialog(this.currentDialogIndex);
				}, null, this.tweenCancelationToken);
				this.IsDataUpToDate = true;
				if (this.isCalledByHud)
				{
					// From the HUD the button is anchored to the bottom-right. Otherwise it is
					// placed at an absolute position against Global.Master. Both use the same
					// margins: 25 px from the right (225 px on iPhone X) and 50 px from the
					// bottom.
					this.btn_skipTransition.Anchor(Control.HAnchorType.Right, (float)(25 + (base.Root.IsDeviceIphoneX ? 200 : 0)));
					this.btn_skipTransition.Anchor(Control.VAnchorType.Bottom, 50f);
				}
				else
				{
					this.btn_skipTransition.X = Global.Master.Right - this.btn_skipTransition.Width - 25f - (float)(base.Root.IsDeviceIphoneX ? 200 : 0);
					this.btn_skipTransition.Y = Global.Master.Bottom - this.btn_skipTransition.Height - 50f;
				}
			}
		}

		/// <summary>
		/// The loading music resumed here was paused when a boss dialog started. The token is
		/// invoked at most once, because its HasBeenInvoked flag is checked first.
		/// </summary>
		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			if (!string.IsNullOrEmpty(this.bossVo) && base.Root.GetBridge<SoundBridge>().MusicStack.Contains(this.bossVo))
			{
				base.Root.GetBridge<SoundBridge>().StopMusic(this.bossVo, true);
			}
			if (base.Root.GetBridge<SoundBridge>().MusicStack.Contains("m_dialog_debrief1"))
			{
				base.Root.GetBridge<SoundBridge>().StopMusic("m_dialog_debrief1", true);
			}
			base.Root.GetBridge<SoundBridge>().ResumeLoadingMusic();
			if (!this.tweenCancelationToken.HasBeenInvoked)
			{
				this.tweenCancelationToken.Invoke();
			}
			this.ReleaseVFXs();
		}

		private void AppFocusLostHandler()
		{
			// The Throbber transaction is opened only while a tutorial runs. It is closed by
			// AppFocusGainedHandler under the same "AppFocusLost" key.
			bool? value = base.Root?.GetBridge<TutorialBridge>().IsTutorialRunning;
			if (value.HasValue && value.GetValueOrDefault())
			{
				base.Root?.GetControl<Throbber>().TransactionBegin("AppFocusLost", null, true);
			}
		}

		private void AppFocusGainedHandler()
		{
			bool? value = base.Root?.GetBridge<TutorialBridge>().IsTutorialRunning;
			if (value.HasValue && value.GetValueOrDefault())
			{
				// The 4-second delayed call has no cancellation token, so it still fires after
				// this menu is popped. Root is null-checked for that reason.
				Tween.DelayedCall(4000f, delegate(object param)
				{
					base.Root?.GetControl<Throbber>().TransactionEnd("AppFocusLost");
				}, null, null);
			}
		}

		private void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.GotoEnd();
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.MenuStack.Pop();
		}

		/// <summary>
		/// Tap state machine. A tap on a message still animating only finishes it with EndAnim. The
		/// next tap advances the index, and passing the last entry ends the dialog. For example,
		/// with 3 dialogs at index 2, a tap on a completed message raises the index to 3, which is
		/// ≥ 3, so GotoEnd runs. Taps during the first second, while currentMessage is still null,
		/// only play the sound.
		/// </summary>
		private void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			base.Root?.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			if (!this.isAllCompleted)
			{
				if (this.currentMessage != null)
				{
					if (!this.currentMessage.IsCompleted)
					{
						this.currentMessage?.EndAnim();
						if (this.currentDialogIndex >= this.dialogs.Count)
						{
							this.isAllCompleted = true;
						}
					}
					else
					{
						this.currentDialogIndex++;
						if (this.currentDialogIndex >= this.dialogs.Count)
						{
							this.isAllCompleted = true;
							this.GotoEnd();
						}
						else
						{
							this.ProcessDialog(this.currentDialogIndex);
						}
					}
				}
			}
			else
			{
				this.GotoEnd();
			}
		}

		/// <summary>
		/// The back key never closes the dialog; leaving goes through the skip button, the close
		/// button or the end of the sequence.
		/// </summary>
		public override void OnBackKeyPress()
		{
			MenuManager.ShowCannotGoBack();
		}

		private void ProcessDialog(int index)
		{
			// Guards the delayed first call from running after the menu is detached from the
			// stage.
			if (base.Root == null || base.Stage == null)
			{
				return;
			}
			DialogVO dialogVO = this.dialogs[index];
			Bridges.Mission.VO.DialogAlign align = dialogVO.Align;
			// The two prefixes are stripped on the shared DialogVO itself, so the stored path is
			// changed for later readers too.
			dialogVO.AssetPath = dialogVO.AssetPath.Replace("/Data", "");
			dialogVO.AssetPath = dialogVO.AssetPath.Replace("/Menus/assets/png/", "");
			DialogMessage dialogMessage = null;
			// Any Align other than Left uses the right-hand pair.
			dialogMessage = ((align == Bridges.Mission.VO.DialogAlign.Left) ? this.mc_leftMsg : this.mc_rightMsg);
			dialogMessage.IsCompleted = false;
			dialogMessage.VO = dialogVO;
			DialogCharacter dialogCharacter = (align == Bridges.Mission.VO.DialogAlign.Left) ? this.mc_leftToon : this.mc_rightToon;
			// A side's first use makes it visible and animates it in. On a later use the message
			// is instead restored to full brightness and alpha.
			if (!dialogMessage.Visible)
			{
				// Music starts only for the first entry. A boss sequence plays a per-scenario
				// track, for example scenario 3 gives "m_dialog_boss_ch3", and pauses the loading
				// music. A level-ended sequence plays the debrief track instead.
				if (this.dialogs[0].IsBoss && index == 0)
				{
					this.bossVo = string.Format("m_dialog_boss_ch{0}", GameplayBridge.ScenarioID);
					base.Root.GetBridge<SoundBridge>().PauseLoadingMusic();
					base.Root.GetBridge<SoundBridge>().PlayMusic(this.bossVo);
				}
				else if (this.dialogTrigger == DialogTrigger.DT_LEVEL_ENDED && index == 0)
				{
					base.Root.GetBridge<SoundBridge>().PlayMusic("m_dialog_debrief1");
				}
				dialogMessage.Visible = true;
				dialogMessage.AnimIn();
			}
			else
			{
				TweenMax.To(dialogMessage.Content, 300, new
				{
					Brightness = 0f,
					Alpha = 1
				});
			}
			// When the speaker switches sides, the previous message is dimmed (brightness -0.2,
			// alpha 0.6) so the active side stands out.
			if (this.currentMessage != null && dialogMessage != this.currentMessage)
			{
				TweenMax.To(this.currentMessage.Content, 300, new
				{
					Brightness = -0.2f,
					Alpha = 0.6f
				});
			}
			if (!dialogCharacter.Visible)
			{
				dialogCharacter.Visible = true;
			}
			dialogCharacter.VO = dialogVO;
			string assetType = dialogVO.AssetType;
			// "2D" loads a still image and "3D" plays a VFX at the entry's position, scale and Y
			// rotation. Any other or null type leaves the character as it was.
			if (assetType != null)
			{
				if (!(assetType == "2D"))
				{
					if (assetType == "3D")
					{
						dialogCharacter.PlayVFX(dialogVO.AssetPath, dialogVO.PositionX, dialogVO.PositionY, dialogVO.Scale, 0f, dialogVO.RotationY, null);
					}
				}
				else
				{
					dialogCharacter.LoadImage(dialogVO.AssetPath);
				}
			}
			this.currentMessage = dialogMessage;
			this.currentToon = dialogCharacter;
		}

		/// <summary>
		/// Root and the bridge are read before Pop, and the saved root is used for the pushes that
		/// follow. If the mission is already claimable, nothing is pushed after the pop.
		/// </summary>
		private void GotoEnd()
		{
			RootManager root = base.Root;
			MissionBridge bridge = base.Root.GetBridge<MissionBridge>();
			base.MenuStack.Pop();
			if (!bridge.IsMissionClaimable(GameplayBridge.ScenarioID, GameplayBridge.MissionID, GameplayBridge.Difficulty))
			{
				// A start-of-level dialog leads to team selection; any other trigger leads to the
				// victory screen.
				if (this.dialogTrigger == DialogTrigger.DT_LEVEL_STARTED)
				{
					root.MenuStack.Push(typeof(global::UserInterface.Menus.TeamSelection.TeamSelection), null);
					return;
				}
				root.MenuStack.Push(typeof(Victory), null);
			}
		}

		private void ReleaseVFXs()
		{
			this.mc_leftToon.ReleaseVFX();
			this.mc_rightToon.ReleaseVFX();
		}

		/// <summary>
		/// Music key set only when the first entry is a boss dialog; OnPop stops this track by that
		/// key.
		/// </summary>
		private string bossVo;

		/// <summary>
		/// Shared by the delayed first ProcessDialog and OnPop; once invoked it cannot be reused.
		/// </summary>
		private TweenCancellationToken tweenCancelationToken = new TweenCancellationToken();

		/// <summary>
		/// Once true, any tap goes straight to GotoEnd.
		/// </summary>
		private bool isAllCompleted;

		private DialogTrigger dialogTrigger;

		private bool isCalledByHud;

		private List<DialogVO> dialogs;

		/// <summary>
		/// Index into dialogs of the entry on screen; reset to 0 on each push.
		/// </summary>
		private int currentDialogIndex;

		/// <summary>
		/// Message widget of the entry shown last; null until the first ProcessDialog runs.
		/// TouchTapHandler reads its IsCompleted to choose between finishing and advancing.
		/// </summary>
		private DialogMessage currentMessage;

		private DialogCharacter currentToon;

		private SimpleButton btn_close;

		private DialogMessage mc_leftMsg;

		private DialogMessage mc_rightMsg;

		private DialogCharacter mc_leftToon;

		private DialogCharacter mc_rightToon;

		private SimpleButton btn_skipTransition;
	}
}
