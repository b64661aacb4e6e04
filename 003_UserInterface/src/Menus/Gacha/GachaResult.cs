/*
 * Plays the reveal sequence for a pushed HeroReward. It picks a video and timed sound cues from
 * the reward's star count, spawns the hero model when a timer fires, then starts a GachaAnimation
 * whose completion pops this menu. SpawnChampion schedules the camera move and the result launch
 * from _timeSlideOffset and _timeInfoOffset, which the skip button shortens. Every tween uses this
 * menu as its cancellation token, so OnPop and skip can kill them all at once. OnPop and Destroy
 * both unhook and kill the animation.
 */
using System;
using Game;
using UserInterface.Assets;
using UserInterface.Bridges.Animation;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.NotificationBridge;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.FreemiumBar;
using UserInterface.Menus.Gacha.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.OnlinePlatform;

namespace UserInterface.Menus.Gacha
{
	public class GachaResult : MenuBase
	{
		/// <summary>
		/// Delays in milliseconds from the champion spawn to the camera move and to the result
		/// launch. They are copied into the working offsets for each new result.
		/// </summary>
		int DefaultTimeSlideOffset { get; set; } = 2500;
		int DefaultTimeInfoOffset { get; set; } = 1800;

		/// <summary>
		/// Kept so the skip button can force the tween that calls SpawnChampion to complete early.
		/// </summary>
		Utilities.ITween tween_video;

		#region Properties
		Game.HeroReward _heroReward;

		// Bridges
		PlayerProfileBridge _playerProfileBridge;
		GachaBridge _gachaBridge;
		AnimationBridge _animationBridge;

		/// <summary>
		/// The timed path sets this before awaiting the VFX spawn. A skip pressed while that spawn
		/// is still pending therefore does not start a second disc.
		/// </summary>
		bool _isDiscAnimationOn = false;
		EmbeddedAnimatorComponent _discAnimation;

		int _timeSlideOffset = 0;
		int _timeInfoOffset = 0;

		// Objects
		Video mc_video;
		GachaAnimation _gachaAnimation;

		Sprite _flash;
		SlideZone mc_modelHitzone;
		SimpleButton btn_skipTransition;
		#endregion

		public GachaResult()
		{
			Name = "menu_gacha";
			ViewId = "menu_gacha_result";
			ShowFreemiumBar = false;
			BackgroundType = BackgroundType.SeeThrough;

			Mockup = "dh6_gacha_result_screen.png";
		}

		protected override void Init()
		{
			base.Init ();

			_playerProfileBridge = Root.GetBridge<PlayerProfileBridge>();
			_gachaBridge = Root.GetBridge<GachaBridge>();
			_animationBridge = Root.GetBridge<AnimationBridge>();

			// Input is off here. launchResult turns it on, and MoveMethod rotates the model in
			// slot 0 by the drag's X.
			mc_modelHitzone = new SlideZone(800, 950);
			mc_modelHitzone.Name = "mc_championHitzone";
			mc_modelHitzone.X = 1220F;
			mc_modelHitzone.Y = 150F;
			mc_modelHitzone.MouseChildren = false;
			mc_modelHitzone.MouseEnabled = false;
			mc_modelHitzone.MoveMethod = ModelTouchMoveHandler;

			// Full-screen white rectangle, created hidden. launchResult hides it again.
			_flash = Utilities.Draw.DrawRectangle(0, 0, Global.Master.Width, Global.Master.Height, 0xffffff);
			_flash.Name = "mc_flash";
			_flash.Visible = false;
			AddChild(_flash);

			// Created hidden and not added yet. OnGachaResultHandler adds it after the background
			// fade, and SpawnChampion hides it.
			btn_skipTransition = new SimpleButton(commonButton.btn_large);
			btn_skipTransition.Name = "btn_skipTransition";
			btn_skipTransition.X = 1626;
			btn_skipTransition.Y = 1005;
			btn_skipTransition.LabelID = "hud.hud_skip";
			btn_skipTransition.Visible = false;
		}

		protected override void Destroy()
		{
			// Also called in OnPop, so notifications resume whichever path closes the menu.
			Root.GetBridge<NotificationBridge>().ResumeNotifications( Name );

			base.Destroy();

			_playerProfileBridge = null;
			_gachaBridge = null;

			if (_gachaAnimation != null)
			{
				_gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
				_gachaAnimation.Kill();
				_gachaAnimation = null;
			}

			if (mc_video != null)
			{
				RemoveChild(mc_video);
				mc_video = null;
			}
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			mc_modelHitzone.TouchTap += ModelTouchTapHandler;
			btn_skipTransition.TouchEnd += SkipTransitionTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			mc_modelHitzone.TouchTap -= ModelTouchTapHandler;
			btn_skipTransition.TouchEnd -= SkipTransitionTouchEndHandler;
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);

			// Any other parameter type shows an alert and pops the menu straight away.
			if (e.Param is HeroReward)
			{
				OnGachaResultHandler(e.Param as HeroReward);
				return;
			}

			Root.UnknownAlert();
			MenuStack.Pop();
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);

			// Kills every tween keyed to this menu, including a pending SpawnChampion,
			// launchResult or disc spawn.
			TweenMax.KillAllByCancelationToken(this);

			Root.GetBridge<SoundBridge>().StopMusic("m_ui_gacha", true);
			Root.GetBridge<SoundBridge>().ResumeMusic( -1 );

			Root.GetBridge<NotificationBridge>().ResumeNotifications( Name );

            TutorialBridgeRef.DispatchExitView("menu_gacha_result");

			// Removes the spawned hero and puts the room back to its default cloud background.
			_animationBridge.UnspawnCharacterAt(0);
			_animationBridge.SetCurrentRoom(RoomTypes.Gacha, false);
			_animationBridge.Room.BackgroundType = MainMenuRoomComponent.RoomBackgroundType.Clouds;
			_animationBridge.Room.ChangeBackgroundScene("default");

			if (_gachaAnimation != null)
			{
				_gachaAnimation.AnimationComplete -= OnAnimationCompleteHandler;
				_gachaAnimation.Kill();
				_gachaAnimation = null;
			}
        }

		async void OnGachaResultHandler(HeroReward heroReward)
		{
			_heroReward = heroReward;

			_animationBridge.SetCurrentRoom(RoomTypes.Gacha, true);
			_animationBridge.PlayCameraAnimation("idleon");


			// Drops a video left over from a previous result before creating a new one.
			if (mc_video != null)
				RemoveChild(mc_video);

			// Oversizes the video and centres it. Example: master 1920x1080, stage width 2400,
			// AbsoluteScale.X 0.8 gives h = 1350, multiplier 1.2, h = 1620, w = 2880, X = -480, Y
			// = -270.
			if(Root.IsWiderThanMaster)
			{
				float h = Global.Master.Height * (float)Stage.StageWidth / Global.Master.Width;
				float multiplier = (1f + (1f - AbsoluteScale.X));
				h *= multiplier;
				float w = Stage.StageWidth * multiplier;
				mc_video = new Video((int)w, (int)h);
				mc_video.X = (Global.Master.Width - w) * 0.5f;
				mc_video.Y = (Global.Master.Height - h) * 0.5f;
			}
			else
				mc_video = new Video((int)Global.Master.Width, (int)Global.Master.Height);
			mc_video.Name = "mc_video";
			mc_video.PlaybackChanged += VideoPlaybackHandler;
			AddChild(mc_video);

			_gachaAnimation = new GachaAnimation(this, _heroReward);
			_gachaAnimation.AnimationComplete += OnAnimationCompleteHandler;
			_gachaAnimation.AddChildAt(mc_modelHitzone, 0);

			mc_modelHitzone.Alpha = 0.0001f;

			// Clamps to 4. Star counts of 3 and 4 get their own videos; every other value uses the
			// tier3 video. A 5-star reward becomes 4 and spawns at 8300 - 200 = 8100 ms.
			var rarity = heroReward.Star;
			if (rarity > 4)
				rarity = 4;

			// Calculated by estimation

			int timeAdjustment = 200;

			int waitTime = 0;

			Root.GetBridge<SoundBridge>().PlayLoopedSFX( "sfx_gacha_anim_step_1", true );

			// Default
			_timeSlideOffset = DefaultTimeSlideOffset;
			_timeInfoOffset  = DefaultTimeInfoOffset;

			// Each case starts SpawnChampion 200 ms before its nominal time and sets when the disc
			// VFX appears. Stars 3 and 4 also schedule extra sound steps.
			switch (rarity)
			{
			case 3:
				mc_video.File = "Menus/video/gacha/gacha_tier4.ivf";
				TweenMax.To(this, 2500, (t, p) => Root.GetBridge<SoundBridge>().PlaySFX( "sfx_gacha_anim_step_2" ) );
				tween_video = TweenMax.To(this, 6300 - timeAdjustment, SpawnChampion, rarity);
				waitTime = 4000;
				break;
			case 4:
				mc_video.File = "Menus/video/gacha/gacha_tier5.ivf";
				TweenMax.To(this, 2500, (t, p) => Root.GetBridge<SoundBridge>().PlaySFX( "sfx_gacha_anim_step_2" ) );
				TweenMax.To(this, 4800, (t, p) => Root.GetBridge<SoundBridge>().PlaySFX( "sfx_gacha_anim_step_3" ) );
				tween_video = TweenMax.To(this, 8300 - timeAdjustment, SpawnChampion, rarity);
				waitTime = 6000;
				break;
			default:
				mc_video.File = "Menus/video/gacha/gacha_tier3.ivf";
				tween_video = TweenMax.To(this, 4100 - timeAdjustment, SpawnChampion, rarity);
				waitTime = 2000;
				break;
			}

			// After 2000, 4000 or 6000 ms, spawns the summon disc in slot 1. It jumps the disc to
			// the end of its non-looping "end" clip. This is skipped in the beta-gacha debug mode.
			TweenMax.To(this, waitTime, async (tween, param) =>
			{
				if (_discAnimation == null && !_isDiscAnimationOn && !_animationBridge.DebugIsBetaGacha)
				{
					_isDiscAnimationOn = true;
					_discAnimation = await _animationBridge.SpawnVFXAt(1, "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0f, -0.01f, -0.6f));
					_discAnimation.Loop = false;
					_discAnimation.CurrentClipName = "end";
					_discAnimation.Time = 1f;
				}
			});

			// Fade background
			await Root.GetControl<Background>().SetBackground(BackgroundType.SeeThrough);

			// Show skip button
			btn_skipTransition.Visible = true;
			// Added only after the awaited background fade, so the skip button cannot appear
			// before the fade completes.
			AddChild(btn_skipTransition);
		}

		void VideoPlaybackHandler(object sender, VideoPlaybackEventArgs videoEvent)
		{
			// Removes the finished video so the 3D scene behind it shows.
			if (videoEvent.Code == VideoPlaybackEventArgs.StatusCode.COMPLETE)
			{
				RemoveChild(mc_video);
				mc_video = null;
			}
		}

		async void SkipTransitionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// Skipping moves the camera 300 ms after the spawn and launches the result
			// immediately.
			_timeSlideOffset = 300;
			_timeInfoOffset = 0;

			// Cancels all pending cues first. Completing tween_video then leads into
			// SpawnChampion, which reads the shortened offsets set above.
			TweenMax.KillAllByCancelationToken( this );

			// Complete tween_video
			var t = tween_video as TweenMax;
			t.IsComplete = true;
			t.Update();

			if (mc_video != null)
			{
				mc_video.PlaybackChanged -= VideoPlaybackHandler;
				RemoveChild(mc_video);
				mc_video = null;
			}

			// Skipping can come before the timed disc spawn, so the disc is created here if
			// neither path has started it.
			if (_discAnimation == null && !_isDiscAnimationOn && !_animationBridge.DebugIsBetaGacha)
			{
				_discAnimation = await _animationBridge.SpawnVFXAt(1, "Templates/vfx/menus/gacha/001_vfx_gacha_summon_common/vfx_gacha_summon_common.tx", new Vector3(0f, -0.01f, -0.6f));
				_discAnimation.Loop = false;
				_discAnimation.CurrentClipName = "end";
				_discAnimation.Time = 1f;
			}
		}

		/// <summary>
		/// The menu closes itself once the result animation finishes.
		/// </summary>
		void OnAnimationCompleteHandler(GachaAnimation animation)
		{
			MenuStack.Pop();
		}

		void ModelTouchMoveHandler(Vector2 obj)
		{
			_animationBridge.RotatePositionAt(0, obj.X);
		}

		void ModelTouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			_animationBridge.PlayAnimationAt(MorphemeMessage.HeroGachaEmote, 0);
		}

		void SpawnChampion(ITween t, object parameter)
		{
			// Returns early when the menu has been torn down before the delayed call fires.
			if (Root == null || _animationBridge == null) return;

			Root.GetBridge<SoundBridge>().StopLoopedSFX( "sfx_gacha_anim_step_1" );

			// Uses the text before the first underscore: an Id of "abc_01" plays
			// "vo_abc_rt_summon". An Id without an underscore uses the whole Id.
			string[] id = _heroReward.Id.Split('_');
			Root.GetBridge<SoundBridge>().PlaySFX($"vo_{id[0]}_rt_summon");

			_animationBridge.SpawnCharacterAt(_heroReward.Id, 0, MorphemeMessage.HeroGachaIdle);
			btn_skipTransition.Visible = false;

			var rarity = (int)parameter;

			// Rarity 4 sets "outro5" and rarity 3 sets "outro4". Lower values give lower states.
			Root.GetBridge<SoundBridge>().SetMusicState( $"outro{rarity + 1}" );

			// On each update, shifts slot 0 right and slot 1 left by 0.025.
			TweenDelegate onIphoneOffsetUpdate = (tween, param) =>
			{
				_animationBridge.AddOffsetAt(0, new Vector3(0.025f, 0, 0));
				_animationBridge.AddOffsetAt(1, new Vector3(-0.025f, 0, 0));
			};

			TweenDelegate changeBackground = (t_, p) =>
			{
				_animationBridge.PlayCameraAnimation("cam_to_side");
				if (Root.IsDeviceIphoneX)
					TweenMax.To(this, 200, 300, onIphoneOffsetUpdate, this, Linear.EaseNone);
			};

			// Starts the GachaAnimation. Hitzone input and the switch of tutorial views happen
			// only when TutorialBridgeRef exists.
			TweenDelegate launchResult = (tween, param) =>
			{
				if (_gachaAnimation != null) _gachaAnimation.Start();
                if (TutorialBridgeRef != null)
                {
                    _flash.Visible = false;
                    mc_modelHitzone.MouseChildren = true;
                    mc_modelHitzone.MouseEnabled = true;
                    mc_modelHitzone.Visible = true;
                    TutorialBridgeRef.DispatchExitView("menu_gacha_animation");

                    TutorialBridgeRef.DispatchEnterView( "menu_gacha_result", true);
                }
			};

			TweenMax.To(this, _timeSlideOffset, changeBackground);
			TweenMax.To(this, _timeInfoOffset, launchResult);
		}

		/// <summary>
		/// Back is refused while the result animation exists. Otherwise it closes the topmost
		/// pop-up here or in the pop-up layer. ShowFreemiumBar is false from the constructor, so
		/// the freemium bar step runs only if something else changes it.
		/// </summary>
		public override void OnBackKeyPress()
		{
			if (_gachaAnimation != null)
			{
				MenuManager.ShowCannotGoBack();
				return;
			}
			else if (GetChildAt(NumChildren - 1) is PopUp)
			{
				RemoveChildAt(NumChildren - 1);
				return;
			}
			else if (Root.LayerPopUps.GetChildAt(Root.LayerPopUps.NumChildren - 1) is NotEnoughCurrencyPopUp)
			{
				Root.LayerPopUps.RemoveChildAt(Root.LayerPopUps.NumChildren - 1);
				return;
			}

			var freemiumBar = Root.GetControl<FreemiumBar>();
			if (freemiumBar != null && ShowFreemiumBar)
			{
				freemiumBar.OnBackKeyPress();
			}
		}
	}
}
