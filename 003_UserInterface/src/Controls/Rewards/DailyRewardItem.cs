/*
 * Builds one daily reward tile: a background, a content layer with day and amount labels, one of
 * three reward icons, a dimming overlay and a claimed stamp. Assigning RewardVO picks which icon
 * shows, Day fills the localized label, and IsClaimed or Claim toggle the overlay and stamp
 * together.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Rewards {
	public class DailyRewardItem : Sprite, IFastAccess {
		private RewardVO _rewardVO;
		protected int _day;

		protected Sprite mc_content;
		protected ClaimText mc_claim;
		protected Sprite mc_overlay;
		protected ChampionPortraitItem.ChampionPortraitItem mc_champion;
		protected GearItem.GearItem mc_gear;
		protected CurrencyIcon mc_currency;
		protected TextBase tf_amount;
		protected TextBase tf_day;
		protected BitmapBase mc_background;

		#region Properties

		[AspectFastToken]
		public RewardVO RewardVO {
			get { return _rewardVO; }
			set {
				_rewardVO = value;

				// RefreshDisplay dereferences RewardVO, so assigning null throws.
				RefreshDisplay();
			}
		}

		[AspectFastToken]
		public int Day {
			get { return _day; }
			set {
				_day = value;
				// The day number is passed into the "menu.calendar_day" string, so 3 fills that
				// localized template rather than showing a bare "3".
				tf_day.Text = LocalizationManager.ParseStringID("menu.calendar_day", _day.ToString());
			}
		}

		[AspectFastToken]
		public bool IsClaimed {
			// Only the stamp is read; the setter keeps the overlay in step, so either one reflects
			// the state.
			get { return mc_claim.Visible; }
			set { mc_claim.Visible = mc_overlay.Visible = value; }
		}

		#endregion

		public DailyRewardItem() {
			// Background
			{
				mc_background = new BitmapBase(menuDaily.daily_bg_reward);
				mc_background.Name = "mc_background";

				AddChild(mc_background);
			}

			// Content
			{
				mc_content = new Sprite();
				mc_content.Name = "mc_content";

				AddChild(mc_content);
			}

			// Day
			{
				tf_day = new TextBase();
				tf_day.Name = "tf_day";
				tf_day.X = 16f;
				tf_day.Y = 198f;
				tf_day.Width = 170f;
				tf_day.FontName = "BebasNeue";
				tf_day.FontSize = 30;
				tf_day.TextColor = 0x8892c8;

				mc_content.AddChild(tf_day);
			}

			// Amount
			{
				tf_amount = new TextBase();
				tf_amount.Name = "tf_amount";
				tf_amount.X = 16f;
				tf_amount.Y = 144f;
				tf_amount.Width = 170f;
				tf_amount.FontName = "BebasNeue";
				tf_amount.FontSize = 50;
				tf_amount.TextColor = 0xeaecf6;

				mc_content.AddChild(tf_amount);
			}

			// Icons
			{
				mc_currency = new CurrencyIcon();
				mc_currency.Name = "mc_currency";
				mc_currency.X = 104f;
				mc_currency.Y = 66f;
				// A fixed 120x120 box centered on the icon's position, from -60 to 60 on each
				// axis.
				mc_currency.Bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(-60f, -60f, 120f, 120f);
				mc_currency.Visible = false;

				mc_content.AddChild(mc_currency);

				// Icons
				mc_champion = new ChampionPortraitItem.ChampionPortraitItem();
				mc_champion.Name = "mc_champion";
				mc_champion.X = 116f;
				mc_champion.Y = 80f;
				mc_champion.ScaleX = mc_champion.ScaleY = 0.5f;
				mc_champion.Visible = false;

				mc_content.AddChild(mc_champion);

				mc_gear = new GearItem.GearItem();
				mc_gear.Name = "mc_gear";
				mc_gear.X = 62f;
				mc_gear.Y = 22f;
				mc_gear.ScaleX = mc_gear.ScaleY = 0.5f;
				mc_gear.Visible = false;

				mc_content.AddChild(mc_gear);
			}

			// Overlay
			{
				// The overlay is added after the labels and icons, so it dims all of them. The
				// stamp is added afterwards, so it stays undimmed above it.
				mc_overlay = Draw.DrawRectangle(mc_background.GetBounds(this), 0x192347);
				mc_overlay.Name = "mc_overlay";
				mc_overlay.Alpha = 0.85f;

				mc_content.AddChild(mc_overlay);
			}

			// Claimed Sticker
			{
				mc_claim = new ClaimText();
				mc_claim.Name = "mc_claim";
				mc_claim.X = 104f;
				mc_claim.Y = 116f;

				mc_content.AddChild(mc_claim);
			}

			// Cached from the background so the tile's size ignores children such as the rotated
			// stamp or icons that extend past it.
			HitRect = mc_background.GetBounds(this);

			// Initial state
			IsClaimed = false;
		}

		public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds() {
			// Layout uses the cached background rectangle instead of measuring children.
			return HitRect;
		}

		#region Público

		public void Claim() {
			// IsClaimed sets Visible directly rather than going through ClaimText.Claim, so
			// Animate is called explicitly below.
			IsClaimed = true;

			var root = Stage?.GetChildByName(Config.Global.RootName) as RootManager;

			// Every step is null-conditional. A tile that is off-stage or lacks the root or sound
			// bridge is marked claimed and animated without sound.
			root?.GetBridge<Bridges.Sound.SoundBridge>()?.PlaySFX("sfx_ui_button_claim_reward");

			mc_claim.Animate();
		}

		#endregion

		#region Help Methods

		void RefreshDisplay() {
			// Each icon is visible only when its own data is present. Several can show at once if
			// the reward carries more than one.
			mc_champion.ChampionVO = RewardVO.ChampionVO;
			mc_champion.Visible = RewardVO.ChampionVO != null;

			mc_gear.GearVO = RewardVO.GearVO;
			mc_gear.Visible = RewardVO.GearVO != null;

			mc_currency.Currency = RewardVO.Id;
			// Visibility depends on IconPath, while the icon's currency comes from Id.
			mc_currency.Visible = !string.IsNullOrEmpty(RewardVO.IconPath);

			tf_amount.Text = RewardVO.Amount.ToString();
		}

		#endregion

	}
}
