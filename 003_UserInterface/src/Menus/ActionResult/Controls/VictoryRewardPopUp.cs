/*
 * Shows a modal pop-up announcing a single level reward: a champion, a piece of gear, or any other
 * reward type, which is shown as an icon with an amount. The constructor builds every control
 * once, on top of a dimmed full-screen backdrop. Assigning Reward redraws the pop-up: it hides all
 * three reward views, restores the base panel size and then shows the view that matches the
 * reward's type string. Show slides the panel down into the centre, and the confirm button or the
 * close button hides it again.
 */
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Game;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Managers;

namespace UserInterface.Menus.ActionResult.Controls {

    public class VictoryRewardPopUp : PopUp {

        #region VO

        /// <summary>
        /// Backing field. Set it through Reward so that the display is redrawn.
        /// </summary>
        private LevelRewardData _reward;
        public LevelRewardData Reward {
            get {
                return _reward;
            }
            // Every assignment rebuilds the visible state at once, so the value must not be null,
            // because RefreshDisplay calls GetRewardType on it straight away.
            set {
                _reward = value;
                RefreshDisplay();
            }
        }

        #endregion

        #region UI

        private CloseButton btn_close;
        private TextBase tf_title;
        private ChampionPortraitItem btn_champion;
        private VictoryRewardGearStats mc_gearHolder;
        private Sprite mc_scrollHolder;
        private ImageLoaderBase mc_scrollImage;
        private TextBase tf_scrollAmount;
        private SimpleButton btn_confirm;
       
        private NineSliceBase mc_background;
        private Sprite mc_screen;
        /// <summary>
        /// Panel height and confirm button Y from the constructor layout, before any growth for
        /// gear. RefreshDisplay restores both before each redraw.
        /// </summary>
        private float _baseBackgroundHeight;
        private float _baseConfirmY;

        #endregion

        #region Constructor

        public VictoryRewardPopUp() : base() {
            // The backdrop is sized to the master surface here and fitted again to the stage in
            // Show. Index 0 keeps it behind the content, and it takes no mouse input itself.
            mc_screen = Draw.DrawRectangle(Global.Master.Width, Global.Master.Height, 0x1D2136, null);
            this.mc_screen.Name = "mc_screen";
            this.mc_screen.MouseChildren = false;
            this.mc_screen.MouseEnabled = false;
            this.mc_screen.Alpha = 0.8f;
            this.AddChildAt(this.mc_screen, 0);


            // Added first, so every control added later draws above the panel.
            this.mc_background = new NineSliceBase(menuPopup.popup_strechable);
            this.mc_background.MouseChildren = false;
            this.mc_background.MouseEnabled = false;
            this.mc_background.Name = "mc_background";
            this.mc_content.AddChild(this.mc_background);

            // Centres the content using the panel's unstretched size.
            this.mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
            this.mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f;

            this.btn_confirm = new SimpleButton(commonButton.btn_large);
            this.btn_confirm.Name = "btn_confirm";
            this.btn_confirm.X = (this.mc_background.Width - btn_confirm.Width) * 0.5f;
            this.btn_confirm.Y = (this.mc_background.Height - btn_confirm.Height - 30);
            // Captured only after the confirm button is placed, so the base Y includes the 30-unit
            // bottom margin.
            this._baseBackgroundHeight = this.mc_background.Height;
            this._baseConfirmY = this.btn_confirm.Y;
            this.btn_confirm.Label = "OK";
            this.mc_content.AddChild(this.btn_confirm);

            this.mc_scrollHolder = new Sprite();
            this.mc_scrollHolder.Name = "mc_scrollHolder";
            this.mc_content.AddChild(this.mc_scrollHolder);

            this.tf_scrollAmount = new TextBase();
            this.tf_scrollAmount.Name = "tf_scrollAmount";
            this.tf_scrollAmount.X = 40;
            this.tf_scrollAmount.Y = 360;
            this.tf_scrollAmount.Width = this.mc_background.Width - 80;
            this.tf_scrollAmount.FontName = "BebasNeue";
            this.tf_scrollAmount.FontSize = 50;
            this.tf_scrollAmount.TextColor = 0xEAECF6;
            this.tf_scrollAmount.IsUpperCase = true;
            this.mc_scrollHolder.AddChild(this.tf_scrollAmount);

            this.mc_scrollImage = new ImageLoaderBase(200, 200);
            this.mc_scrollImage.Name = "mc_scrollImage";
            // Centres the 200-wide image: half the panel width minus 100.
            this.mc_scrollImage.X = this.mc_background.Width / 2 - 100;
            this.mc_scrollImage.Y = 150;
            this.mc_scrollImage.ScaleMode = ImageLoader.ScaleModes.ExactFit;
            this.mc_scrollHolder.AddChild(this.mc_scrollImage);

            this.mc_gearHolder = new VictoryRewardGearStats();
            this.mc_gearHolder.Name = "mc_gearHolder";
            this.mc_gearHolder.X = 275;
            this.mc_gearHolder.Y = 150;
            this.mc_content.AddChild(this.mc_gearHolder);

            this.btn_champion = new ChampionPortraitItem();
            this.btn_champion.Name = "btn_champion";
            // Same place as the gear and currency views. Only one of them is made visible per
            // reward.
            this.btn_champion.X = this.mc_background.Width * .5f;
            this.btn_champion.Y = this.mc_background.Height * .5f - 10;
            this.btn_champion.MouseEnabled = false;
            this.mc_content.AddChild(this.btn_champion);

            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.X = 40;
            this.tf_title.Y = 35;
            this.tf_title.Width = this.mc_background.Width - 80;
            this.tf_title.FontSize = 80;
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.TextColor = 0xEAECF6;
            this.tf_title.VAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatVAlign.Center;
            this.tf_title.IsUpperCase = true;
            this.mc_content.AddChild(this.tf_title);

            this.btn_close = new CloseButton();
            this.btn_close.Name = "btn_close";
            this.btn_close.X = this.mc_background.Width - this.btn_close.Width * .75f;
            this.btn_close.Y = this.btn_close.Height * .75f;
            this.btn_close.ScaleX = .6f;
            this.btn_close.ScaleY = .6f;
            // Starts hidden but is still wired to the same close handler as the confirm button.
            this.btn_close.Visible = false;
            this.mc_content.AddChild(this.btn_close);

            this.ViewId = "menu_victory_rewardPopup";
        }

        protected override void RegisterEventListeners() {
            base.RegisterEventListeners();
            // Both buttons end in Hide, so confirming and closing behave the same way.
            this.btn_close.TouchEnd += this.CloseTouchEndHandler;
            this.btn_confirm.TouchEnd += this.CloseTouchEndHandler;
        }

        public override void Show() {
            base.Show();

            // Refits the backdrop before the slide, in case the stage size differs from the master
            // size used in the constructor.
            PositionUtilities.SetFullScreen(this.mc_screen, this.Stage);

            // The target is worked out again from the current panel height, so growth for gear is
            // kept centred. The panel starts 600 units above it and tweens Y back down.
            float targetY = (Global.Master.Height - this.mc_background.Height) * 0.5f;
            this.mc_content.Y = targetY - 600f;
            Tween.To(this.mc_content, 300f, new { Y = targetY });
        }
        #endregion

        #region Event Handlers

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent) {
            this.Hide();
        }
        #endregion

        #region Private Methods
        private void RefreshDisplay() {
            // The title is not reset here, because every branch below overwrites it.
            this.btn_champion.Visible = false;
            this.mc_gearHolder.Visible = false;
            this.mc_scrollHolder.Visible = false;
            this.mc_background.Resize(mc_background.Width, this._baseBackgroundHeight);
            this.btn_confirm.Y = this._baseConfirmY;

            // The default label's position among the cases has no effect on matching: any type
            // string other than the two named ones goes to the currency view.
            switch (Reward.GetRewardType()) {
                case "HeroReward":
                    this.btn_champion.ChampionVO = Root.GetBridge<InventoryBridge>().GetChampionFromSortedList(-1);
                    // The champion name is localized through its string id, while the prefix text
                    // is not.
                    this.tf_title.Text = "New champion: " + LocalizationManager.FromStringID(this.btn_champion.ChampionVO.NameStrId);
                    this.btn_champion.Visible = true;
                    break;
                default:
                    // Reward.Id serves both as the icon lookup key and as raw title text.
                    this.mc_scrollImage.ImagePath = CurrencyData.GetCurrencyIconPath(Reward.Id);
                    this.tf_scrollAmount.Text = "x" + Reward.Amount;
                    this.tf_title.Text = "Got " + Reward.Id + "!";
                    this.mc_scrollHolder.Visible = true;
                    break;
                case "GearReward":
                    this.mc_gearHolder.GearVO = Root.GetBridge<InventoryBridge>().GetGearFromRawList();
                    this.tf_title.Text = "New gear!";
                    this.mc_gearHolder.Visible = true;
                    // Each sub-stat beyond two adds 33 units. For example, 4 sub-stats give an
                    // offset of (4 - 2) * 33 = 66, so the panel grows by 66 and the confirm button
                    // moves down 66. With 2 or fewer, the base layout stays.
                    var subStatsCount = this.mc_gearHolder.GearVO.SubStats.Count;
                    if (subStatsCount > 2) {
                        var offset = (subStatsCount - 2) * 33;
                        // Adds to the original size, which is restored at the start of each
                        // refresh, so the panel does not grow further on repeated assignments.
                        this.mc_background.Resize(mc_background.Width, mc_background.Height + offset);
                        this.btn_confirm.Y = this.btn_confirm.Y + offset;
                    }
                    break;
            }
        }
        #endregion
    }
}
