/*
 * Shows a full-screen champion advertisement overlay and reports when it is dismissed. The
 * constructor stacks the background, the character, a nearly transparent touch blocker, a shadow,
 * the separators and two text fields at fixed coordinates. Callers set AdventureMapVO, DialogVO
 * and UpdateMenuState, then call RefreshDisplay. RefreshDisplay fills the texts and the character
 * animation, or dismisses at once if data is missing. Dismissal removes the overlay from its
 * parent, sends CHAMPION_ADS_END and drops both callbacks.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Menus.SOLO.Controls;
using UserInterface.Config;
using UserInterface.Assets;
using UserInterface.Utilities;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    class ChampionAdvertisement : Sprite
    {
        private Sprite mc_blocker;
        private TextBase tf_title;
        private TextBase tf_subTitle;
        private AssetBase mc_separatorTop;
        private AssetBase mc_separatorBottom;
        private DialogCharacter mc_character;
        private AssetBase mc_background;

        /// <summary>
        /// Receives CHAMPION_ADS_END with a null argument when the overlay closes; set it before
        /// RefreshDisplay, because an early dismissal there notifies immediately.
        /// </summary>
        internal UpdateMenuState UpdateMenuState { get; set; }
        internal GetCurrentMenuState GetCurrentMenuState { get; set; }

        public AdventureMapVO AdventureMapVO { get; set; }
        public DialogVO DialogVO { get; set; }
        public DialogCharacter CharacterDialog { get { return this.mc_character; } }
        
        
        public ChampionAdvertisement()
        {
            this.mc_background = new AssetBase(menuWorldMap_v2.worldmap_bg_champion);
            this.mc_background.Name = "mc_background";
            this.AddChild(this.mc_background);

            this.mc_character = new DialogCharacter();
            this.mc_character.Name = "mc_character";
            this.mc_character.X = 0;
            this.mc_character.Y = 290;
            this.AddChild(this.mc_character);

            // The blocker is sized from Global.Master here and resized to the stage in
            // RefreshDisplay; its tiny alpha keeps it practically invisible while it still
            // receives the dismissing touch.
            this.mc_blocker = Draw.DrawRectangle(Global.Master, 0x000000);
            this.mc_blocker.Name = "mc_blocker";
            this.mc_blocker.Alpha = 0.0001f;
            this.AddChild(this.mc_blocker);

            BitmapBase mc_shadow = new BitmapBase(menuHUDmoba.hudmoba_glowBG_generic);
            mc_shadow.Name = "mc_shadow";
            mc_shadow.X = 150;
            mc_shadow.Y = 880;
            mc_shadow.ScaleX = 1.2f;
            this.AddChild(mc_shadow);

            this.mc_separatorTop = new AssetBase(menuWorldMap_v2.worldmap_bg_champion_separators);
            this.mc_separatorTop.Name = "mc_separatorTop";
            this.mc_separatorTop.X = 160;
            this.mc_separatorTop.Y = 900;
            this.AddChild(this.mc_separatorTop);

            this.mc_separatorBottom = new AssetBase(menuWorldMap_v2.worldmap_bg_champion_separators);
            this.mc_separatorBottom.Name = "mc_separatorBottom";
            this.mc_separatorBottom.X = this.mc_background.Width * 0.5f - this.mc_separatorBottom.Width * 0.5f;
            this.mc_separatorBottom.X = 160;
            this.mc_separatorBottom.Y = 1080;
            this.AddChild(this.mc_separatorBottom);

            this.tf_subTitle = new TextBase();
            this.tf_subTitle.Name = "tf_subTitle";
            this.tf_subTitle.FontName = "BebasNeue";
            this.tf_subTitle.FontSize = 50;
            this.tf_subTitle.TextColor = 0x8892C8;
            // Both text fields take the top separator's width and its X of 160, so they line up in
            // one column.
            this.tf_subTitle.Width = this.mc_separatorTop.Width;
            this.tf_subTitle.X = 160;
            this.tf_subTitle.Y = 960;
            this.AddChild(this.tf_subTitle);

            this.tf_title = new TextBase();
            this.tf_title.Name = "tf_title";
            this.tf_title.FontName = "BebasNeue";
            this.tf_title.FontSize = 80;
            this.tf_title.TextColor = 0xEAECF6;
            this.tf_title.Width = this.mc_separatorTop.Width;
            this.tf_title.X = 160;
            this.tf_title.Y = 1030;
            this.AddChild(this.tf_title);

            this.mc_blocker.TouchEnd += BlockerTouchEndHandler;
        }

        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Unsubscribing first stops later touches from repeating the dismissal, including when
            // RefreshDisplay calls this handler directly with null arguments.
            this.mc_blocker.TouchEnd -= BlockerTouchEndHandler;

            // Parent may be null if dismissal happens before the overlay was added to any
            // container.
            Parent?.RemoveChild(this);
            UpdateMenuState?.Invoke(AdventureMenuState.CHAMPION_ADS_END, null);

            // With the callbacks cleared, any later call to this handler skips the notification.
            UpdateMenuState = null;
            GetCurrentMenuState = null;
        }

        public void RefreshDisplay()
        {
            // Until the overlay is on a stage, the blocker keeps its constructor size.
            if (this.Stage != null)
            {
                PositionUtilities.SetFullScreen(this.mc_blocker, this.Stage);
            }

            if (this.AdventureMapVO != null && this.DialogVO != null)
            {
                // Only whether AdsCharacter is empty is checked; the animation itself comes from
                // DialogVO.
                if (!string.IsNullOrEmpty(this.AdventureMapVO.AdsCharacter))
                {
                    this.tf_title.StringID = this.AdventureMapVO.AdsTitleStrID;
                    this.tf_subTitle.StringID = this.AdventureMapVO.AdsSubTitleStrID;

                    this.mc_character.VO = this.DialogVO;
                    this.mc_character.PlayVFX(this.DialogVO.AssetPath, this.DialogVO.PositionX, this.DialogVO.PositionY, this.DialogVO.Scale, 0, this.DialogVO.RotationY);

                    // The overlay becomes visible only after the texts and the animation are set.
                    this.Visible = true;
                }
                else
                {
                    // If there is no advertised character, close at once as if tapped, so the menu
                    // still gets CHAMPION_ADS_END.
                    BlockerTouchEndHandler(null, null);
                }
            }
            else
            {
                // If either data object is missing, the overlay is dismissed immediately in the
                // same way.
                BlockerTouchEndHandler(null, null);
            }
        }
    }
}
