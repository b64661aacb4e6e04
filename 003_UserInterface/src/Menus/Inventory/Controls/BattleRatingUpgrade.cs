/*
 * Plays a short notice when the battle rating rises, pairing a one-shot VFX with a badge tween.
 * ShowAnimation starts it. The badge grows with an overshoot, counts from oldBattleRating to
 * currentBattleRating, and two seconds after the start shrinks back and hides. A touch anywhere on
 * the stage, or the closing tween's callback, calls EndAnimation. EndAnimation cancels pending
 * tweens through the shared cancellation token and swaps in a fresh token. VFX instances are taken
 * in manual release mode, so ReleaseVFX hands each back before a new one is requested and again on
 * Destroy.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls.FreemiumBar.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.Inventory.Controls
{
	[FastAccessOverride]
	class BattleRatingUpgrade : ContainerBase
	{
		/// <summary>
		/// Can be null until Init assigns it; ShowAnimation and ReleaseVFX fall back to Root's
		/// manager when it is null.
		/// </summary>
		protected VFXManager _vfxManager;
		#region Properties
		public int oldBattleRating { get; set; }
		public int currentBattleRating { get; set; }
		public bool ShowPlus { get; set; }
		public VFXManager VfxManager
		{
			get { return _vfxManager; }
			set { _vfxManager = value; }
		}
		#endregion

		BattleRating mc_BattleRating;
		private WorldDisplay mc_vfxHolder;
		private VFX vfx_instance;

		#region Constructor
		public BattleRatingUpgrade()
		{
		}

		protected override void Init()
		{
			base.Init();

			mc_content.X = 0;
			mc_content.Y = 0;

			mc_vfxHolder = new Ixtarex.Engine.UI.Flash.Media.WorldDisplay();
			mc_vfxHolder.Name = "mc_vfxHolder";
			// Index 0 places the holder beneath any children already present.
			AddChildAt(mc_vfxHolder, 0);
			this.VfxManager = Root.VfxManager;

			mc_BattleRating = new BattleRating();
			mc_BattleRating.Name = "mc_BattleRating";
			// The start scale and position (0.5 at 976, 226) are the values RemoveNotification
			// tweens back to, so the badge ends where it began.
			mc_BattleRating.ScaleX = mc_BattleRating.ScaleY = 0.5f;
			mc_BattleRating.X = 976;
			mc_BattleRating.Y = 226;
			mc_content.AddChild(mc_BattleRating);
		}

		protected override void Destroy()
		{
			// Unsubscribes even when EndAnimation's guard would skip it, so the stage keeps no
			// handler after teardown.
			Stage.TouchBegin -= TouchBeginHandler;
			ReleaseVFX();
			base.Destroy();
		}

		public void ShowAnimation()
		{
			// An unchanged rating plays nothing.
			if (oldBattleRating == currentBattleRating)
				return;

			// Cancels a run still in progress so its tweens and delayed call cannot act on the new
			// one.
			if (Visible)
			{
				EndAnimation();
			}
			this.Show();
			Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_gear-upgrade_BR-up");

			Stage.TouchBegin += TouchBeginHandler;
			mc_BattleRating.ShowPlus = ShowPlus;
			// The badge starts at the old value; the second tween counts toward the current one.
			mc_BattleRating.BattleRatingAmount = oldBattleRating;

			// In manual mode the previous instance must be returned before a new one is fetched.
			ReleaseVFX();
			if (_vfxManager == null)
			{
				_vfxManager = Root?.VfxManager;
			}
			if (_vfxManager != null)
			{
				vfx_instance = _vfxManager.GetInstance("3d/VFX/menus/gear/vfx_menus_gear_br_red_highlight_big.bdae", VFXManager.ReleaseMode.MANUAL);
				vfx_instance.Name = "mc_instance";
				vfx_instance.Loop = false;
				vfx_instance.UniformScale = 100;
				vfx_instance.X = 1040;
				vfx_instance.Y = 230;
				mc_vfxHolder.AddChild(vfx_instance);
			}


			// The first tween grows and moves the badge with an overshoot; once it is done, the
			// second counts the rating up where the badge has settled.
			TweenMax.To(mc_BattleRating, 500, new { Alpha = 1, X = 878, Y = 150, ScaleX = 1.75, ScaleY = 1.75, Ease = new Tween.EaseDelegate(Back.EaseOut), CancellationToken = _cancellationToken });
			TweenMax.To(mc_BattleRating, 600, new { battleRatingAmount = currentBattleRating, Delay = 500, CancellationToken = _cancellationToken });
		
			// Timeline: the grow takes 500 ms and the count ends at 500 + 600 = 1100 ms, leaving
			// about 900 ms on screen before the fade begins.
			Tween.DelayedCall(2000, RemoveNotification, null, _cancellationToken);
		}

		private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
		{
			EndAnimation();
		}

		public void ReleaseVFX()
		{
			if (_vfxManager == null)
			{
				_vfxManager = Root?.VfxManager;
			}
			if (_vfxManager != null && vfx_instance != null)
			{
				_vfxManager.ReleaseInstance(vfx_instance);
				mc_vfxHolder.RemoveAllChildren();
				vfx_instance = null;
			}
		}

		public void EndAnimation()
		{
			// Makes repeated calls harmless, such as a touch followed by the closing callback.
			if (!Visible || Stage == null)
				return;

			Stage.TouchBegin -= TouchBeginHandler;

			// A token is invoked at most once; the replacement below gives later tweens a live
			// token.
			if (!_cancellationToken.HasBeenInvoked)
				_cancellationToken.Invoke();

			mc_BattleRating.Alpha = 0;
			_cancellationToken = new TweenCancellationToken();

			this.Hide();
		}

		private void RemoveNotification(object param)
		{
			// A 300 ms fade back to the start scale and position, after which EndAnimation hides
			// the control; a touch before it finishes cancels it through the token.
			TweenMax.To(mc_BattleRating, 300, new { Alpha = 0, ScaleX = 0.5f, ScaleY = 0.5f, X = 976, Y = 226, CancellationToken = _cancellationToken, callback = new TweenDelegate(delegate (ITween t, object parameter) { EndAnimation(); }) });
		}
		#endregion
	}
}
