/*
 * A hidden, non-clickable notification badge whose background and extra child depend on its type:
 * an arrow for Upgrade, a text number for Number, or a larger plain background for any other type.
 * SetType detaches the previous type's child and restyles the background, and SetNumber writes
 * into the text field. Looping glow and ring tweens use this instance as their cancellation token,
 * so one call cancels both. Removal from stage kills the tweens and arms a one-shot handler that
 * replays them on the next add, but only while the badge is visible and a tutorial is running.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Bridges.Tutorial;
using UserInterface.Utilities;

using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonMisc
{
	public class NewsIcon : Sprite
	{
        [FastAccess(Token=0)]
        private NewsIconType _type;
        [FastAccess(Token=1)]
		private Sprite mc_vfxHolder;
		[FastAccess(Token=2)]
		private BitmapBase mc_background;
		[FastAccess(Token=3)]
		private BitmapBase mc_arrow;
        [FastAccess(Token=4)]
		private BitmapBase mc_glow;
		[FastAccess(Token=5)]
		private BitmapBase mc_ring;
		[FastAccess(Token=6)]
		private TextBase tf_number;

        public NewsIcon(NewsIconType type = NewsIconType.New)
		{		
			mc_background = new BitmapBase ();
			mc_background.Name = "mc_background";
			AddChild (mc_background);

			mc_vfxHolder = new Sprite ();
			mc_vfxHolder.Name = "mc_vfxHolder";

            mc_glow = new BitmapBase (Assets.menuMain.fx_menu_new_item_ring);
			mc_glow.Name = "fx_circle_falloff";
			mc_glow.Center ();
            mc_vfxHolder.AddChild(mc_glow);

            mc_ring = new BitmapBase (Assets.menuMain.fx_circle_falloff);
			mc_ring.Name = "fx_menu_new_item_ring";
			mc_ring.Center ();
            mc_vfxHolder.AddChild(mc_ring);

			Colorize.Tint (mc_ring, 0xFF3838, 100);

            AddChild(mc_vfxHolder);
			
			// SetType runs after the background is added, so it restyles the existing child
			// instead of creating one.
			SetType (type);
			
			MouseChildren = false;
			MouseEnabled = false;
			Visible = false;

			RemovedFromStage += RemovedFromStageHandler;
		}
		
		~NewsIcon ()
		{
			AddedToStage -= AddedToStageHandler;
			RemovedFromStage -= RemovedFromStageHandler;
		}
		
		
		public void SetType (NewsIconType type)
		{
			// The arrow and text field stay cached in their fields after being detached, so
			// switching back to a type reuses them.
			mc_arrow?.Parent?.RemoveChild (mc_arrow);
			tf_number?.Parent?.RemoveChild (tf_number);
			
			// Any value other than Upgrade or Number, including the default New, takes the default
			// branch.
			switch ((_type = type))
			{
			case NewsIconType.Upgrade:
				if (mc_arrow == null)
				{
					mc_arrow = new BitmapBase (Assets.commonBackgrounds.icon_notification_arrow);
					mc_arrow.Name = "mc_arrow";
					mc_arrow.ScaleX = 0.925f;
					mc_arrow.ScaleY = 0.925f;
					mc_arrow.Center ();
				}
				AddChild (mc_arrow);
				mc_background.Img = Assets.commonBackgrounds.background_notification_big;
				mc_background.Center ();
				mc_background.ScaleX = 0.85f;
				mc_background.ScaleY = 0.85f;
				break;
				
			case NewsIconType.Number:
				mc_background.Img = Assets.commonBackgrounds.background_notification_big;
				mc_background.Center ();
				mc_background.ScaleX = 0.85f;
				mc_background.ScaleY = 0.85f;
				if (tf_number == null)
				{
					tf_number = new TextBase ();
					tf_number.Name = "tf_chanceNum";
					// Width and X offset come from the background's width only when the field is
					// first created, which centres the text on the badge's centred origin.
					tf_number.Width = mc_background.Width;
					tf_number.X = mc_background.Width * -.5f;
					tf_number.Y = -3.5f;
					tf_number.FontName = "LatinRegular";
					tf_number.FontSize = 45;
					tf_number.TextColor = 0xFEBDB9;
					tf_number.Width = mc_background.Width;
				}
				AddChild (tf_number);
				break;
				
			default:
				mc_background.Img = Assets.commonBackgrounds.background_notification;
				mc_background.Center ();
				mc_background.ScaleX = 1.1f;
				mc_background.ScaleY = 1.1f;
				break;
			}
		}
		
		public void SetNumber (int num)
		{
			// This does nothing until Number has been set at least once. The text still updates
			// after switching to another type, while the field is detached.
			if (tf_number != null)
			{
				tf_number.Text = num.ToString ();
			}
		}
		
		private void AddedToStageHandler (object sender, EventArgs e)
		{			
			// The handler removes itself so it runs once per re-add. Only RemovedFromStageHandler
			// subscribes it, so the first add never triggers it.
			AddedToStage -= AddedToStageHandler;
			if (Stage != null)
			{
                RootManager root = Stage.GetChildByName(Global.RootName) as RootManager;
                if (root != null)
				{
                    if (Visible && root.GetBridge<TutorialBridge>().IsTutorialRunning)
					{
						PlayAnimation ();
					}
				}
			}
		}

		private void RemovedFromStageHandler (object sender, EventArgs e)
		{
			AddedToStage += AddedToStageHandler;
			ReleaseAnimation ();
		}

		public void PlayAnimation ()
		{
			// Killing earlier tweens first stops repeated calls from stacking extra endless loops.
			ReleaseAnimation ();
			
			//glow
			mc_glow.ScaleX = 0.225f;
			mc_glow.ScaleY = 0.225f;
			mc_glow.Alpha = 0.8f;
			mc_glow.RotationZ = 0f;
			TweenLite.To (mc_glow, 1000, new TweenLiteArgs (rotationZ: 359f, alpha: 0.5f, delay: 500, repeat: -1, yoyo: false, cancellationToken: this));

			//ring
            mc_ring.ScaleX = 0.1f;
            mc_ring.ScaleY = 0.1f;
            mc_ring.Alpha = 0.8f;
            TweenLite.To(mc_ring, 1500, new TweenLiteArgs(scaleX: 0.6f, scaleY: 0.6f, alpha: 0f, repeat: -1, yoyo: false, cancellationToken: this));
		}

		public void ReleaseAnimation ()
		{
			// This cancels every tween registered with this badge as token, which covers both
			// loops started by PlayAnimation.
			TweenMax.KillAllByCancelationToken (this);
		}
		
	}
}
