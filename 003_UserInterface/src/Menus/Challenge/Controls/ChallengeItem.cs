/*
 * Renders one challenge card and runs its reward-claim flow. The constructor builds a fixed
 * display tree, and RefreshDisplay reads ItemVO to choose the frame art, buttons, label, lock and
 * reward visuals, so callers set ItemVO and then call RefreshDisplay whenever the data changes.
 * Touch handlers are attached while the card is on stage; they are detached, and tracked VFX
 * released, when it leaves. A claim tap disables stage input and plays a completion animation.
 * After a delay it sends the claim through ChallengeBridge, and OnClaimHandler updates the card,
 * shows the reward and restores input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Bridges.Challenge;
using UserInterface.Bridges.Challenge.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Controls.Throbber;
using UserInterface.Controls.Tutorial;
using UserInterface.Utilities;
using TextBase = UserInterface.Components.TextBase;

namespace UserInterface.Menus.Challenge.Controls
{
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Animation.Easing;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Events;
	using Ixtarex.Engine.UI.Flash.Filters;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Engine.UI.Flash.Media;
	using Ixtarex.Engine.UI.Flash.Text;
	using Ixtarex.Engine.UI.VFX;
	using System.Collections.Generic;
	using System.Dynamic;
	using System.Linq;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Controls.Rewards;
	using GenericAlert = UserInterface.Controls.GenericAlert.GenericAlert;
	using UserInterface.Managers;
	using UserInterface.Config;
	using UserInterface.Bridges.Sound;
	using UserInterface.Bridges.Tutorial;
	using Game;
	using UserInterface.Bridges.PlayerProfile;
	using UserInterface.Bridges.PlayerProfile.VO;
	using Ixtarex.Engine.UI.Flash;

	public class ChallengeItem : Sprite
	{

		/// <summary>
		/// Layout bounds, captured from the frame bitmap alone in the constructor and returned by
		/// UpdateLocalBounds, so later children such as the pulse or VFX do not change the card's
		/// reported size.
		/// </summary>
		private Rectangle BoundsRect;

		private TutorialHighlight mc_pulse;
		private Sprite mc_content;
		private NewsIcon mc_news;
		private BitmapBase mc_background;
		private BitmapBase mc_glow;
		private BitmapBase mc_rewardIcon;
		private BitmapBase mc_locked;
		private BitmapBase mc_completeIcon1;
		private BitmapBase mc_completeIcon2;
		/// <summary>
		/// Instance created by PlayVFX, kept here so the claim sequence can release it before
		/// starting and again before the server request.
		/// </summary>
		private VFX vfx_completed;
		private Sprite mc_rewardHolder;
		private ChampionPortraitItem mc_portrait;
		private ChampionShardsPortraitItem mc_championShardPortrait;
		private GearFullInfoItem mc_gearItem;
		private TextBase tf_rewardAmount;
		private TextBase tf_desc;
		private TextBase tf_label;
		private TextBase tf_count;
		private SimpleButton btn_start;
		private SimpleButton btn_claim;
		private WorldDisplay mc_vfxHolder;

		public int Index { get; set; } = -1;
		
		/// <summary>
		/// Every instance returned by PlayVFX is recorded here, so ReleaseVFXs can hand each one
		/// back to the VFX manager when the card leaves the stage.
		/// </summary>
		private List<VFX> list_vfxInstances = new List<VFX>();
		public ChallengeItemVO ItemVO { get; set; }

		/// <summary>
		/// Reading returns the icon's visibility. Writing also starts or releases its animation, so
		/// setting false stops the animation rather than only hiding it.
		/// </summary>
		public bool HasNews
		{
			get { return mc_news.Visible; }
			set
			{
				mc_news.Visible = value;
				if (value)
					mc_news.PlayAnimation();
				else
					mc_news.ReleaseAnimation();
			}
		}
		
		public ChallengeItem()
		{

			#region VISUAL ELEMENTS
			// Frame, glow, reward, counter, buttons and news icon go inside mc_content, so the
			// 0.25 alpha applied to locked cards dims all of them at once. The label, completion
			// icons, lock, VFX holder and description are added straight to the card afterwards,
			// so they draw above mc_content and keep full opacity.
			mc_content = new Sprite();
			mc_content.Name = "mc_content";
			AddChild(mc_content);

			mc_background = new BitmapBase(Assets.menuMissions.mission_frame);
			mc_background.Name = "mc_background";
			mc_content.AddChild(mc_background);

			// Taken right after the frame is added and before RefreshDisplay shifts its bitmap by
			// -42, so the bounds reflect the unshifted frame only.
			BoundsRect = mc_background.GetBounds(this);
			
			mc_glow = new BitmapBase(Assets.menuMissions.mission_item_glow_blue);
			mc_glow.Name = "mc_glow";
			mc_glow.X = 100;
			mc_glow.Y = 3;
			mc_glow.Visible = false;
			mc_content.AddChild(mc_glow);

			mc_rewardHolder = new Sprite();
			mc_rewardHolder.Name = "mc_rewardHolder";
			mc_content.AddChild(mc_rewardHolder);

			mc_rewardIcon = new BitmapBase();
			mc_rewardIcon.Name = "mc_rewardIcon";
			mc_rewardIcon.X = 210;
			mc_rewardIcon.Y = 80;
			mc_rewardHolder.AddChild(mc_rewardIcon);

			mc_portrait = new ChampionPortraitItem();
			mc_portrait.Name = "mc_portrait";
			mc_portrait.ScaleX = 0.7f;
			mc_portrait.ScaleY = 0.7f;
			mc_portrait.X = 220;
			mc_portrait.Y = 99;
			mc_portrait.Visible = false;
			mc_portrait.UseTapEvent = true;
			mc_rewardHolder.AddChild(mc_portrait);

			mc_championShardPortrait = new ChampionShardsPortraitItem();
			mc_championShardPortrait.Name = "mc_championShardPortrait";
			mc_championShardPortrait.ScaleX = 0.75f;
			mc_championShardPortrait.ScaleY = 0.75f;
			mc_championShardPortrait.X = 125;
			mc_championShardPortrait.Y = 5;
			mc_championShardPortrait.Visible = false;
			mc_rewardHolder.AddChild(mc_championShardPortrait);

			mc_gearItem = new GearFullInfoItem();
			mc_gearItem.Name = "mc_gearItem";
			mc_gearItem.ScaleX = mc_gearItem.ScaleY = 0.75f;
			mc_gearItem.X = 150;
			mc_gearItem.Y = 13;
			mc_gearItem.Visible = false;
			mc_rewardHolder.AddChild(mc_gearItem);

			tf_rewardAmount = new TextBase();
			tf_rewardAmount.Name = "tf_rewardAmount";
			tf_rewardAmount.MouseEnabled = false;
			tf_rewardAmount.X = 280;
			tf_rewardAmount.Y = 78;
			tf_rewardAmount.FontName = "BebasNeue";
			tf_rewardAmount.FontSize = 50;
			tf_rewardAmount.Width = 140;
			tf_rewardAmount.Align = TextFormatAlign.Left;
			
			mc_rewardHolder.AddChild(tf_rewardAmount);

			tf_label = new TextBase();
			tf_label.Name = "tf_label";
			tf_label.MouseEnabled = false;
			tf_label.X = 0;
			tf_label.Y = 360;
			tf_label.Width = 427;
			tf_label.TextColor = 12908287;
			tf_label.FontName = "BebasNeue";
			tf_label.FontSize = 50;
			tf_label.Align = TextFormatAlign.Center;
			tf_label.IsUpperCase = true;

			AddChild(tf_label);

			mc_completeIcon1 = new BitmapBase(Assets.menuMissions.mission_icon_completed);
			mc_completeIcon1.Name = "mc_completeIcon1";
			mc_completeIcon1.Center();
			mc_completeIcon1.X = 214;
			mc_completeIcon1.Y = 250;
			AddChild(mc_completeIcon1);

			mc_completeIcon2 = new BitmapBase(Assets.menuMissions.mission_icon_completed_02);
			mc_completeIcon2.Name = "mc_completeIcon2";
			mc_completeIcon2.Center();
			mc_completeIcon2.X = 214;
			mc_completeIcon2.Y = 250;
			AddChild(mc_completeIcon2);

			mc_locked = new BitmapBase(Assets.menuMissions.mission_icon_locked_blue);
			mc_locked.Name = "mc_locked";
			mc_locked.X = 180;
			mc_locked.Y = 300;
			mc_locked.Visible = false;
			AddChild(mc_locked);


			mc_vfxHolder = new WorldDisplay();
			mc_vfxHolder.Name = "mc_vfxHolder";
			AddChild(mc_vfxHolder);

			tf_count = new TextBase();
			tf_count.Name = "tf_count";
			tf_count.MouseEnabled = false;
			tf_count.X = 88;
			tf_count.Y = 295;
			tf_count.Width = 250;
			tf_count.TextColor = 12908287;
			tf_count.FontName = "BebasNeue";
			tf_count.FontSize = 50;
			mc_content.AddChild(tf_count);

			btn_start = new SimpleButton(Assets.commonButton.btn_large, true);
			btn_start.AssetBackground.ScaleX = btn_start.AssetBackground.ScaleY = 0.62f;
			btn_start.Textfield.Width = 240;
			
			// Centering runs before RefreshTextField and the X/Y assignment, so the final position
			// refers to the button's centre.
			btn_start.Center();
			btn_start.RefreshTextField();
			btn_start.Name = "btn_start";
			btn_start.X = 212;
			btn_start.Y = 365;
			btn_start.Textfield.FontSize = 45;
			btn_start.Textfield.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2) };
			btn_start.LabelID = "menu.missions_start_now";
			mc_content.AddChild(btn_start);

			btn_claim = new SimpleButton(Assets.commonButton.btn_large_orange, true, 0.74f);
			btn_claim.Name = "btn_claim";
			btn_claim.ScaleX = 0.48f;
			btn_claim.ScaleY = 0.48f;
			// Half the frame width centres the claim button horizontally on the card.
			btn_claim.X = BoundsRect.Width * 0.5f;
			btn_claim.Y = 354;
			btn_claim.Textfield.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x66000000), 6, 6, 2) };
			btn_claim.Textfield.Y = -20;
			btn_claim.Textfield.FontSize = 70;
			btn_claim.LabelID = "menu.common_btn_claim";

			// The name "mc_vfx" matters: RefreshDisplay finds this animation by that name to play
			// or stop it, and the lookup's cast would return null if the name changed.
			SpriteSheetAnimation mc_vfx = new SpriteSheetAnimation(Assets.commonButton.fx_menu_collect_button, 2, 4, duration: 50, loop: true);
			mc_vfx.Name = "mc_vfx";
			mc_vfx.ScaleX = 7.9f;
			mc_vfx.ScaleY = 7.5f;
			mc_vfx.X = -255;
			mc_vfx.Y = -145;
			mc_vfx.Alpha = 0.9f;
			btn_claim.Content.AddChild(mc_vfx);
			mc_content.AddChild(btn_claim);



			mc_news = new NewsIcon(NewsIconType.New);
			mc_news.Name = "mc_news";
			mc_news.X = 390;
			mc_news.Y = 288;
			mc_news.ScaleX = 1.2f;
			mc_news.ScaleY = 1.2f;
			mc_news.Visible = false;
			mc_content.AddChild(mc_news);

			tf_desc = new TextBase();
			tf_desc.Name = "tf_desc";
			tf_desc.MouseEnabled = false;
			tf_desc.X = 10;
			tf_desc.Y = 155;
			tf_desc.Width = 415;
			tf_desc.Height = 150;
			tf_desc.TextColor = 0x6CC0F8;
			tf_desc.FontName = "Roboto";
			tf_desc.FontSize = 30;
			tf_desc.Multiline = true;
			tf_desc.AntiSpillType = AntiSpillType.VarianceDynamic;
			tf_desc.IsUpperCase = false;
			AddChild(tf_desc);
            #endregion

            btn_claim.SfxTouchEnd = "sfx_ui_button_claim_reward";
			// Handlers are wired on stage entry and unwired on exit, so an off-stage card ignores
			// taps and one add/remove pair leaves no duplicate subscriptions.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		/// <summary>
		/// Reads true only while a pulse exists and is visible. Setting true shows or repositions
		/// it; setting false does nothing, and the pulse is hidden by RefreshDisplay or removed on
		/// a claim tap.
		/// </summary>
		public bool ShowPulse
		{
			get { return (mc_pulse != null && mc_pulse.Visible); }
			internal set
			{
				if (value == true) DisplayPulse();
			}
		}

		public SimpleButton ButtonStart
		{
			get { return btn_start; }
		}

		public SimpleButton ButtonClaim
		{
			get { return btn_claim; }
		}

		/// <summary>
		/// Both the reward bitmap and the gear item open the same reward-details view.
		/// </summary>
		private void AddedToStageHandler(object sender, EventArgs e)
		{
			btn_start.TouchEnd += StartBtnTouchEndHandler;
			btn_claim.TouchEnd += ClaimBtnTouchEndHandler;
			mc_rewardIcon.TouchEnd += RewardIconTouchEndHandler;
			mc_gearItem.TouchEnd += RewardIconTouchEndHandler;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			ReleaseVFXs();
			btn_start.TouchEnd -= StartBtnTouchEndHandler;
			btn_claim.TouchEnd -= ClaimBtnTouchEndHandler;
			mc_rewardIcon.TouchEnd -= RewardIconTouchEndHandler;
			mc_gearItem.TouchEnd -= RewardIconTouchEndHandler;
		}

		/// <summary>
		/// Only the first reward is shown in the details view; an item with no rewards ignores the
		/// tap.
		/// </summary>
		private void RewardIconTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (ItemVO != null && ItemVO.Rewards.Count > 0)
			{
				RootManager rootContainer = (RootManager)Stage.GetChildByName(Global.RootName);
				rootContainer.GetBridge<PlayerProfileBridge>().ShowRewardDetails(this.ItemVO.Rewards[0]);
			}
		}

		/// <summary>
		/// The pulse is removed and nulled so that a later DisplayPulse call creates a fresh one.
		/// </summary>
		private void ClaimBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (mc_pulse != null)
			{
				this.RemoveChild(mc_pulse);
				mc_pulse = null;
			}
			PlayClaimAnimation();
		}

		/// <summary>
		/// Called by ChallengeBridge.ClaimReward. ERROR shows the timeout alert. OK marks the item
		/// claimed locally, refreshes the card, and then either pushes the full-screen Rewards menu
		/// or plays the inline reward animation. Any other status shows a generic transaction
		/// alert.
		/// </summary>
		private void OnClaimHandler(UserInterfaceRequestResponse response)
		{
			if (Stage == null || ItemVO == null) return;
			RootManager rootContainer = (RootManager)Stage.GetChildByName(Global.RootName);

			if (response.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
			{
				rootContainer.TimeoutAlert(false);
			}
			else if (response.Status == UserInterfaceRequestResponse.RequestStatus.OK)
			{
				ItemVO.IsClaimed = true;
				RefreshDisplay();
				if (ItemVO.CheckIfFullscreenClaim() == true) rootContainer.MenuStack.Push(typeof(Rewards), new RewardsParams(ItemVO.Rewards));
				else PlayRewardAnimation();
			}
			else
			{
				rootContainer.GetControl<GenericAlert>().Alert("menu.error_transaction_unknown_title",
				   "error_transaction_unknown_body", "menu.common_btn_ok", "menu.common_btn_cancel");
			}

			// The key matches the one passed to TransactionBegin in ClaimRewardRequest, which
			// closes the busy indicator opened for this claim.
			rootContainer.GetControl<Throbber>().TransactionEnd("ChallengeClaimReward");

			// Restores the stage input that PlayClaimAnimation disabled while the claim was
			// running.
			if (Stage.MouseEnabled == false)
			{
				Stage.MouseEnabled = true;
				Stage.MouseChildren = true;
			}
		}

		/// <summary>
		/// Does nothing while a tutorial runs. Otherwise it centres the highlight on the claim
		/// button if visible, or else on the start button. An existing highlight is hidden, moved
		/// and shown again instead of being recreated.
		/// </summary>
		public void DisplayPulse()
		{
			RootManager rootContainer = DisplayObjectUtilities.GetRoot(this);
			if (rootContainer?.GetBridge<TutorialBridge>().IsTutorialRunning == true)
				return;
			if (mc_pulse == null)
			{
				Vector2 center =
				btn_claim.Visible == true ? btn_claim.GetBounds(this).Center : btn_start.GetBounds(this).Center;
				mc_pulse = new TutorialHighlight();
				mc_pulse.Name = "mc_pulse";
				mc_pulse.X = center.X;
				mc_pulse.Y = center.Y;
				AddChild(mc_pulse);
				mc_pulse.Show();
			}
			else
			{
				mc_pulse.Hide();
				Vector2 center =
							btn_claim.Visible == true ? btn_claim.GetBounds(this).Center : btn_start.GetBounds(this).Center;
				mc_pulse.X = center.X;
				mc_pulse.Y = center.Y;
				mc_pulse.Show();
			}


		}

		/// <summary>
		/// Delegates navigation for this item to ChallengeBridge after playing the confirm sound.
		/// </summary>
		private void StartBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			if (ItemVO == null || Stage == null) return;
			RootManager rootContainer = (RootManager)Stage.GetChildByName(Global.RootName);
			rootContainer.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
			rootContainer.GetBridge<ChallengeBridge>().MissionRedirection(ItemVO, true);
		}

		/// <summary>
		/// Sends the claim only for a completed, unclaimed item; the busy indicator is opened first
		/// and closed in OnClaimHandler.
		/// </summary>
		private void ClaimRewardRequest()
		{
			if (ItemVO == null || Stage == null) return;
			if (ItemVO.IsCompleted && !ItemVO.IsClaimed)
			{
				RootManager rootContainer = (RootManager)Stage.GetChildByName(Global.RootName);
				rootContainer.GetControl<Throbber>().TransactionBegin("ChallengeClaimReward", null);
				rootContainer.GetBridge<ChallengeBridge>().ClaimReward(ItemVO, OnClaimHandler);
			}
		}


		/// <summary>
		/// Runs when the claim button is tapped. It switches the card to its completed look, blocks
		/// all stage input, animates the completion icons and label, and triggers the server
		/// request at the end of the timeline.
		/// </summary>
		private void PlayClaimAnimation()
		{
			if (vfx_completed != null)
			{
				ReleaseVFX(vfx_completed);
				vfx_completed = null;
			}
			tf_label.StringID = "menu.missions_completed";
			tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x6635AFE5), 25, 25, 3f) };
			btn_claim.Visible = false;
			HasNews = false;
			tf_desc.Text = "";
			//ball grow animation

			Stage.MouseChildren = false;
			Stage.MouseEnabled = false;

			if (ItemVO == null || Stage == null || Parent == null) return;
			// The second icon is reset to zero scale and alpha so its tween below grows it in from
			// nothing.
			mc_completeIcon2.Alpha = 0;
			mc_completeIcon2.ScaleX = 0;
			mc_completeIcon2.ScaleY = 0;

			// TweenMax.From animates the first icon from 3.5x scale, -120 rotation and 0.1 alpha
			// back to its current state over 210.
			TweenMax.From(mc_completeIcon1, 210, new { ScaleX = 3.5f, ScaleY = 3.5f, RotationZ = -120, Alpha = 0.1f });
			// The label's resting Y is stored before the offset, so it slides down 35 from above
			// while fading in. That tween starts at 210 and ends at 330, just after the first icon
			// settles.
			var pos = tf_label.Y;
			tf_label.Y -= 35;
			tf_label.Alpha = 0;
			TweenMax.To(tf_label, 120, new { Delay = 210, Y = pos, Alpha = 1f });

			// The second icon grows in from 180 to 270 with a back ease-out, so it overshoots
			// slightly before settling at scale 1.
			TweenMax.To(mc_completeIcon2, 90, new { Delay = 180, ScaleX = 1f, ScaleY = 1f, Alpha = 1f, Ease = new Tween.EaseDelegate(Back.EaseOut) });

			mc_completeIcon2.Visible = true;
			mc_completeIcon1.Visible = true;
			tf_label.Visible = true;

			// Fades the frame to 0.4 alpha and, through the yoyo with one repeat, back again.
			TweenDelegate toFadeOut = (tween, param) =>
			{


				TweenMax.To(mc_background, 80, new { Alpha = 0.4f, repeatCount = 1, UseYoyo = true });

			};

			// Clears any leftover completion VFX and then asks the server to claim.
			TweenDelegate toClaimFromServer = (tween, param) =>
			{
				if (vfx_completed != null)
				{
					ReleaseVFX(vfx_completed);
					vfx_completed = null;
				}
				ClaimRewardRequest();
			};

			// Both tweens target the card with no animated properties and serve only as timers:
			// the fade starts at 190, and the claim request goes out at 600, after every animation
			// above has finished.
			TweenMax.To(this, 190, new { OnComplete = toFadeOut });
			TweenMax.To(this, 600, new { OnComplete = toClaimFromServer });
		}

		private void PlayClaimVfx()
		{
			float posX = 0;
			float posY = 0;

			switch (Index)
			{
				case 0:
					posX = 352;
					posY = 275;
					break;
				case 1:
					posX = 252;
					posY = 275;
					break;
				case 2:
					posX = 152;
					posY = 275;
					break;
				case 3:
					posX = 52;
					posY = 275;
					break;
				case 4:
					posX = 352;
					posY = 196;
					break;
				case 5:
					posX = 252;
					posY = 196;
					break;
				case 6:
					posX = 152;
					posY = 196;
					break;
				case 7:
					posX = 52;
					posY = 196;
					break;
			}

			vfx_completed = PlayVFX("3d/VFX/menus/missions/vfx_menus_missions_completed.bdae", posX, posY, 100, false);
		}

		#region SUPPORT METHODS ====================================================================
		/// <summary>
		/// Returns null when the card is off stage or no root is found. Otherwise it fetches an
		/// instance from the root's VFX manager, positions it in mc_vfxHolder and tracks it in
		/// list_vfxInstances.
		/// </summary>
		public VFX PlayVFX(string filename, float posX, float posY, float scale, bool loop = true, VFXManager.ReleaseMode releaseMode = VFXManager.ReleaseMode.MANIFEST)
		{
			VFX vfx = null;

			if (Stage != null)
			{
				RootManager root = (RootManager)Stage.GetChildByName(Global.RootName);
				if (root != null)
				{
					vfx = root.VfxManager.GetInstance(filename, releaseMode);
					vfx.Name = "mc_instance";
					vfx.UniformScale = scale;
					vfx.Loop = loop;
					vfx.X = posX;
					vfx.Y = posY;

					mc_vfxHolder.AddChild(vfx);

					list_vfxInstances.Add(vfx);
				}
			}

			return vfx;

		}

		/// <summary>
		/// Returns the instance to the manager and drops it from both the tracking list and the
		/// holder; it does nothing while off stage.
		/// </summary>
		public void ReleaseVFX(VFX vfx)
		{
			if (Stage != null)
			{
				RootManager root = (RootManager)Stage.GetChildByName(Global.RootName);
				root.VfxManager.ReleaseInstance(vfx);

				list_vfxInstances.Remove(vfx);

				mc_vfxHolder.RemoveChild(vfx);
			}
		}

		/// <summary>
		/// Releases every tracked instance, then empties the list and the holder. It has no effect
		/// if the card is already off stage or the root is missing.
		/// </summary>
		public void ReleaseVFXs()
		{
			if (Stage != null)
			{
				RootManager root = (RootManager)Stage.GetChildByName(Global.RootName);
				if (root != null)
				{
					foreach (VFX instance in list_vfxInstances)
						root.VfxManager.ReleaseInstance(instance);

					list_vfxInstances.Clear();
					mc_vfxHolder.RemoveAllChildren();
				}
			}
		}

		#endregion
		#region UPDATE DISPLAY ====================================================================
		public override Rectangle UpdateLocalBounds()
		{
			return BoundsRect;
		}

		/// <summary>
		/// Rebuilds the whole card from ItemVO and does nothing when ItemVO is null. It must be
		/// called again after any change to the item, because no visual listens to the VO.
		/// </summary>
		public void RefreshDisplay()
		{
			if (ItemVO != null)
			{
				if (mc_pulse != null) mc_pulse.Visible = false;
				mc_content.Alpha = 1;
				mc_background.Bitmap.X = 0;
				mc_background.Bitmap.Y = 0;
				// Ready items move the description up to 132 from 155, making room for the start
				// button.
				tf_desc.Y = ItemVO.IsReady == true ? 132 : 155;
				// Special items take the orange art regardless of state. Other in-progress or
				// ready items use the current-mission frame, and the rest use the plain frame.
				// Both non-plain frames shift the bitmap by -42 on each axis, and the assignments
				// just above reset that offset every refresh.
				if (ItemVO.IsSpecial)
				{
					mc_background.Img = Assets.menuMissions.mission_frame_orange;
					mc_background.Bitmap.X = -42;
					mc_background.Bitmap.Y = -42;
					tf_desc.TextColor = 13864757;
					tf_count.TextColor = 13864757;
					mc_locked.LoadBitmap(Assets.menuMissions.mission_icon_locked_orange);
					mc_glow.LoadBitmap(Assets.menuMissions.mission_item_glow_orange);
				}
				else if (ItemVO.IsInProgress || ItemVO.IsReady)
				{
					mc_background.Img = Assets.menuMissions.mission_frame_currentMission;
					mc_locked.LoadBitmap(Assets.menuMissions.mission_icon_locked_blue);
					mc_glow.LoadBitmap(Assets.menuMissions.mission_item_glow_blue);

					mc_background.Bitmap.X = -42;
					mc_background.Bitmap.Y = -42;
					// The first colour is used only for an item that is ready but not started,
					// completed or claimed; every other in-progress or ready state gets the
					// second.
					tf_desc.TextColor = ItemVO.IsCompleted == false && ItemVO.IsReady == true && ItemVO.IsInProgress == false && ItemVO.IsClaimed == false ? 0x6CC0F8u : 0x546CC8u;
					tf_count.TextColor = 12908287;
				}
				else
				{
					mc_background.Img = Assets.menuMissions.mission_frame;
					mc_locked.LoadBitmap(Assets.menuMissions.mission_icon_locked_blue);
					mc_glow.LoadBitmap(Assets.menuMissions.mission_item_glow_blue);
					tf_count.TextColor = 0xA1BFFE;
					tf_desc.TextColor = 0x546CC8;
					tf_count.TextColor = 12908287;
				}
				tf_count.Text = ItemVO.CurrentCount + " / " + ItemVO.GoalCount;
				// The counter shows only for unfinished items with a positive goal that are ready
				// or in progress. For example, CurrentCount 3 and GoalCount 10 while in progress
				// shows "3 / 10", while GoalCount 0 hides it.
				tf_count.Visible = !ItemVO.IsCompleted && ItemVO.GoalCount > 0 && (ItemVO.IsInProgress || ItemVO.IsReady);

				tf_desc.StringID = ItemVO.DescriptionStrId;
				
				// At most one button shows: start for ready, uncompleted items, and claim for
				// completed, unclaimed ones. A completed, claimed item shows neither and dims its
				// reward to 0.5 alpha.
				btn_start.Visible = ItemVO.IsReady && !ItemVO.IsCompleted;
				btn_claim.Visible = ItemVO.IsCompleted && !ItemVO.IsClaimed;
				mc_rewardHolder.Alpha = ItemVO.IsCompleted && ItemVO.IsClaimed ? 0.5f : 1;

				SpriteSheetAnimation vfx_claim = btn_claim.Content.GetChildByName("mc_vfx") as SpriteSheetAnimation;
				if (btn_claim.Visible) vfx_claim.Play();
				else vfx_claim.Stop();
				// The news badge appears only together with the start button.
				HasNews = btn_start.Visible && ItemVO.IsNew;

				// The completion icons replace the description once the reward is claimed.
				mc_completeIcon1.Visible = ItemVO.IsCompleted && ItemVO.IsClaimed;
				mc_completeIcon2.Visible = mc_completeIcon1.Visible;
				tf_desc.Visible = !mc_completeIcon1.Visible;
				
				// Label filters and the lock are reset here so that a card reused for another
				// state does not keep the glow or lock from a previous refresh.
				tf_label.Filters = new Filter[0];
				mc_locked.Visible = false;
				mc_glow.Visible = true;

				if (ItemVO.IsInProgress)
				{
					tf_label.Visible = !btn_claim.Visible;
					tf_label.Text = "!In Progress";
				}
				else if (ItemVO.IsCompleted && ItemVO.IsClaimed)
				{
					tf_label.Visible = true;
					tf_label.StringID = "menu.missions_completed";
					tf_label.Filters = new Filter[] { new GlowFilter(Color32.FromARGB(0x6635AFE5), 25, 25, 3f) };
					mc_glow.Visible = false;
				}else if (!ItemVO.IsCompleted && !ItemVO.IsReady && !ItemVO.IsInProgress) {
					tf_label.Visible = false;
					tf_label.Text = "";
					mc_content.Alpha = 0.25f;
					mc_locked.Visible = true;
				}

				// Every reward view is hidden first, so exactly the one chosen below (or none)
				// ends up visible.
				mc_portrait.Visible = false;
				mc_gearItem.Visible = false;
				mc_rewardIcon.Visible = false;
				mc_championShardPortrait.Visible = false;
				tf_rewardAmount.Visible = true;
				if (ItemVO.Rewards.Count > 0)
				{
					// A representative icon on the item overrides the reward-type artwork. It is
					// centred at 160x160, and its height is then set to 162 after centring.
					if (ItemVO.RepresentIcon != null && ItemVO.RepresentIcon.Length > 0)
					{
						mc_rewardIcon.Img = ItemVO.RepresentIcon;
						mc_rewardIcon.Visible = true;

						mc_rewardIcon.Bitmap.Width = 160;
						mc_rewardIcon.Bitmap.Height = 160;

						mc_rewardIcon.Center();
						mc_rewardIcon.Bitmap.Height = 162;
					}
					else
					{
						// The icon is chosen from the first reward's type. Each branch sets its
						// own bitmap size, recentres, and then applies small pixel nudges.
						// Champion, shard and gear rewards use their dedicated portrait or item
						// controls instead of the bitmap.
						switch (ItemVO.Rewards[0].Type)
						{
							case RewardType.PvpCurrency:
								mc_rewardIcon.Img = Assets._loaded.Pvp;
								mc_rewardIcon.Bitmap.Width = 145;
								mc_rewardIcon.Bitmap.Height = 145;
								mc_rewardIcon.Center();
								mc_rewardIcon.Bitmap.Y = mc_rewardIcon.Bitmap.Y + 2;
								mc_rewardIcon.Visible = true;
								break;
							case RewardType.Energy:
								mc_rewardIcon.Img = ItemVO.Rewards[0].IconPath;
								mc_rewardIcon.Visible = true;
								mc_rewardIcon.Bitmap.Width = 120;
								mc_rewardIcon.Bitmap.Height = 120;
								mc_rewardIcon.Center();
								break;
							case RewardType.Hard:
								mc_rewardIcon.Img = Assets._loaded.icon_hard;
								mc_rewardIcon.Visible = true;
								mc_rewardIcon.Bitmap.Width = 160;
								mc_rewardIcon.Bitmap.Height = 160;
								mc_rewardIcon.Center();
								mc_rewardIcon.Y -= 4;
								break;
							case RewardType.Soft:
								mc_rewardIcon.Img = Assets._loaded.icon_soft;
								mc_rewardIcon.Bitmap.Width = 145;
								mc_rewardIcon.Bitmap.Height = 145;
								mc_rewardIcon.Center();
								mc_rewardIcon.Bitmap.X = mc_rewardIcon.Bitmap.X - 2;
								mc_rewardIcon.Bitmap.Y = mc_rewardIcon.Bitmap.Y - 2;
								mc_rewardIcon.Visible = true;
								break;
							case RewardType.GuildCurrency:
								mc_rewardIcon.Img = Assets._loaded.GuildCurrency_small;
								mc_rewardIcon.Bitmap.Width = 145;
								mc_rewardIcon.Bitmap.Height = 145;
								mc_rewardIcon.Center();
								mc_rewardIcon.Bitmap.X = mc_rewardIcon.Bitmap.X - 2;
								mc_rewardIcon.Bitmap.Y = mc_rewardIcon.Bitmap.Y - 2;
								mc_rewardIcon.Visible = true;
								break;
							case RewardType.PlayerXP:
								mc_rewardIcon.Img = Assets._loaded.icon_doubleXP;
								mc_rewardIcon.Visible = true;
								mc_rewardIcon.Bitmap.Width = 160;
								mc_rewardIcon.Bitmap.Height = 160;
								mc_rewardIcon.Center();
								break;
							case RewardType.SummoningStone:
							case RewardType.RareStone:
							case RewardType.LegendaryStone:
							case RewardType.FireStone:
							case RewardType.WaterStone:
							case RewardType.NatureStone:
							case RewardType.LightDarkStone:
								// All stone types share one icon lookup keyed by the reward id,
								// prefixed with the "_loaded/" folder.
								mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
								mc_rewardIcon.Bitmap.Width = 170;
								mc_rewardIcon.Bitmap.Height = 170;
								mc_rewardIcon.Center();
								mc_rewardIcon.Visible = true;
								break;
							case RewardType.Shard:
								mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
								mc_rewardIcon.Bitmap.Width = 150;
								mc_rewardIcon.Bitmap.Height = 150;
								mc_rewardIcon.Center();
								mc_rewardIcon.Visible = true;
								break;
							case RewardType.Essence:
								mc_rewardIcon.Img = "_loaded/" + CurrencyData.GetCurrencyIconPath(ItemVO.Rewards[0].Id);
								mc_rewardIcon.Bitmap.Width = 132;
								mc_rewardIcon.Bitmap.Height = 132;
								mc_rewardIcon.Center();
								mc_rewardIcon.Bitmap.Y = mc_rewardIcon.Bitmap.Y + 3;
								mc_rewardIcon.Visible = true;
								break;
							case RewardType.Champion:
								mc_portrait.ChampionVO = ItemVO.Rewards[0].ChampionVO;
								mc_portrait.Visible = true;
								break;
							case RewardType.ChampionShards:
								mc_championShardPortrait.HeroId = ItemVO.Rewards[0].Id;
								mc_championShardPortrait.Visible = true;
								mc_rewardIcon.Visible = false;
								break;
							case RewardType.Gear:
								mc_gearItem.GearVO = ItemVO.Rewards[0].GearVO;
								mc_gearItem.Visible = true;
								break;
							default:
								mc_rewardIcon.Visible = true;
								mc_rewardIcon.Bitmap.Width = 160;
								mc_rewardIcon.Bitmap.Height = 160;
								mc_rewardIcon.Center();
								break;
						}
					}

					// A positive representative amount on the item takes priority; otherwise the
					// first reward's amount is shown, both prefixed with "+".
					if (ItemVO.RepresentRewardAmount > 0)
					{
						tf_rewardAmount.Text = "+" + TextUtilities.FormatNumber(ItemVO.RepresentRewardAmount, 4, 2, 1);
					}
					else
					{
						tf_rewardAmount.Text = "+" + TextUtilities.FormatNumber(ItemVO.Rewards[0].Amount, 4, 2, 1);
					}
				}
			}
		}

		public bool DebugClaim
		{
			get { return true; }
			set
			{
				PlayRewardAnimation();
			}
		}

		/// <summary>
		/// Plays a SimpleReward for the first reward, or for the default value when the list is
		/// empty, placed over the reward area at (210, 90). RewardAnimationComplete runs after
		/// 1500.
		/// </summary>
		private void PlayRewardAnimation()
		{
			var vfx = new SimpleReward(ItemVO.Rewards.ElementAtOrDefault(0));
			vfx.PlayAnimation();

			vfx.X = 210;
			vfx.Y = 90;
			this.AddChild(vfx);
			Tween.DelayedCall(1500, RewardAnimationComplete);
		}

		/// <summary>
		/// Once a root is found, signals the tutorial bridge that the reward popup view was entered
		/// and then exited, back to back.
		/// </summary>
		private void RewardAnimationComplete(object param)
		{
			var rootContainer = (RootManager)Stage?.GetChildByName(Global.RootName);
			rootContainer?.GetBridge<TutorialBridge>().DispatchEnterView("menu_victory_rewardPopup", true);
			if (rootContainer == null)
			{
				return;
			}
			rootContainer.GetBridge<TutorialBridge>().DispatchExitView("menu_victory_rewardPopup");
		}
		#endregion

	}
}
