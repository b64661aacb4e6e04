/*
 * A champion portrait slot for the MOBA party room that lays a loading throbber over the portrait
 * and remembers which player fills the slot. The constructor swaps in the empty-frame art, nests
 * an empty icon inside the empty background, and builds a throbber sized and centred on the
 * border's bounds. IsReady drives that throbber: hiding it plays a scale pulse on the item, and
 * showing it starts the dot animation. The refresh overrides keep the MOBA icon hidden and hide
 * the throbber on an empty slot.
 */
namespace UserInterface.Menus.MOBA.Controls
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Animation.Easing;
	using static Ixtarex.Engine.UI.Animation.Tween;
	using Ixtarex.Engine.UI.Flash.Display;

	using UserInterface.Bridges.PlayerProfile.VO;
	using UserInterface.Components;
	using UserInterface.Controls.ChampionPortraitItem;
	using UserInterface.Utilities;

	public class MobaChampionPortraitItem : ChampionPortraitItem, IFastAccess
	{
		private PortraitThrobber mc_throbber;
		private AssetBase mc_emptyIcon;

		#region Property AssetThrobber

		public Sprite AssetThrobber
		{
			get { return mc_throbber; }
			set { }
		}
		#endregion

		#region Property AssetEmptyIcon

		public AssetBase AssetEmptyIcon
		{
			get
			{
				return mc_emptyIcon;
			}

			set
			{
			}
		}
		#endregion

		#region property IsReady

		public bool IsReady
		{
			get { return !mc_throbber.Visible; }
			set
			{
				// Returning when the state already matches stops repeated assignments of the same
				// value from replaying the pulse or restarting the blink.
				if (mc_throbber.Visible == !value) return;
				mc_throbber.Visible = !value;

				// Tweens that carry the throbber's token are killed before either branch, so a
				// fresh PlayAnimation never stacks on an old blink loop.
				mc_throbber.ReleaseAnimation();
				if (!mc_throbber.Visible)
				{
					// Both tweens act on the item itself: a scale bump repeated once with yoyo so
					// it goes out and back, plus a From tween that starts at 0.95 scale and
					// returns with Back.EaseOut's overshoot.
					TweenMax.To(this, 60, new { ScaleX = 0.2f, ScaleY = 0.15f, Repeat = 1, UseYoyo = true, relative = true });
					TweenMax.From(this, 30, new { ScaleX = 0.95f, ScaleY = 0.95f, Ease = new EaseDelegate(Back.EaseOut) });
				}
				else
				{
					mc_throbber.PlayAnimation();
				}
			}
		}
		#endregion

		#region property PlayerVo

		private PlayerVO playerVo;
		public PlayerVO PlayerVo
		{
			get { return playerVo; }
			set { playerVo = value; }
		}
		#endregion

		public MobaChampionPortraitItem()
		{
			mc_emptyBackground.Img = Assets.menuMoba.moba_partyRoom_emptyFrame;
			mc_emptyBackground.X = -142;
			mc_emptyBackground.Y = -149;

			mc_emptyIcon = new AssetBase(Assets.menuMoba.moba_partyRoom_emptyFrame_icon);
			mc_emptyIcon.Name = "mc_emptyIcon";
			mc_emptyIcon.X = 75;
			mc_emptyIcon.Y = 75;
			mc_emptyBackground.AddChild(mc_emptyIcon);

			// The throbber draws its background centred on its own origin. Its position is
			// therefore the border's corner plus half its size: a border at (10, 20) measuring
			// 200x300 puts the throbber at (110, 170).
			var borderBounds = mc_border.GetBounds(this);
			mc_throbber = new PortraitThrobber(borderBounds.Width, borderBounds.Height);
			mc_throbber.Name = "mc_throbber";
			mc_throbber.X = borderBounds.X + (mc_throbber.Width * 0.5f);
			mc_throbber.Y = borderBounds.Y + (mc_throbber.Height * 0.5f);
			AddChild(mc_throbber);
			MobaIconVisible = false;
			UseBitmapBase = true;
		}

		/// <summary>
		/// Stops the dot tweens and hides the throbber directly, without the pulse that setting
		/// IsReady to true plays.
		/// </summary>
		public void ReleaseThrobber()
		{
			mc_throbber.ReleaseAnimation();
			mc_throbber.Visible = false;
		}

		protected override void RefreshData()
		{
			base.RefreshData();
			// Set again after the base refresh, matching the constructor, so the MOBA icon stays
			// hidden once data is refreshed.
			MobaIconVisible = false;
		}

		protected override void RefreshEmptyDisplay()
		{
			base.RefreshEmptyDisplay();

			// Only visibility changes here. Unlike ReleaseThrobber, any running dot tweens are
			// left alive.
			if (IsEmpty)
			{
				mc_throbber.Visible = false;
			}
		}
	}
}
