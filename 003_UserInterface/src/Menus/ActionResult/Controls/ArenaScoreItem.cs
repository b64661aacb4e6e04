/*
 * Draws one side of an arena result: a background, a champion portrait on a coloured frame, the
 * player's name and level, and a trophy icon with the trophy count. The constructor builds and
 * positions every child once. Setting AsyncPvpVo then fills the portrait, name and level through
 * RefreshDisplay, and setting ScoreDifference writes the score line. ScoreDifference depends on
 * the opponent data, so it has to be set after AsyncPvpVo.
 */
using System;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.AsyncPVP.VO;
using UserInterface.Managers;
using Text = UserInterface.Components.TextBase;
using UserInterface.Assets;
using UserInterface.Config;
using Rectangle = Ixtarex.Engine.UI.Flash.Geom.Rectangle;
using UserInterface.Controls.CommonMisc;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class ArenaScoreItem : Sprite, IFastAccess
    {
        #region Fields
        /// <summary>
        /// This is the last accepted trophy change, and it stays 0 while no opponent data is set.
        /// </summary>
        private int _scoreDifference = 0;
        AsyncOpponentVO _asyncPvpVO = null;

        AssetBase mc_background;
        ImageLoaderBase mc_repChampion;
        Text tf_playerName;
        Text tf_level;
        CurrencyIcon mc_trophies;
        Text tf_trophies;
        #endregion

        #region Properties
        public AsyncOpponentVO AsyncPvpVo 
        {
            get
            {
                return _asyncPvpVO;
            }
            set
            {
                _asyncPvpVO = value;
                // Setting null keeps the old texts on screen, because RefreshDisplay skips null
                // data.
                RefreshDisplay();
            }
        }
        public int ScoreDifference
        {
            get
            {
                return _scoreDifference;
            }
            set
            {
                // Without opponent data the value is dropped entirely rather than stored, so it is
                // not shown if the data arrives later.
                if (_asyncPvpVO != null)
                {
                    _scoreDifference = value;
                    string preffix = "";
                    // Negative numbers carry their own minus sign and zero gets no prefix. For
                    // example, a Score of 1200 shows "1200 (+25)" for 25, "1200 (-10)" for -10 and
                    // "1200 (0)" for 0.
                    if (_scoreDifference > 0)
                        preffix = "+";
                    tf_trophies.Text = String.Format("{0} ({1}{2})", _asyncPvpVO.Score, preffix, _scoreDifference);
                }
            }
        }
        public string AvatarPath
        {
            get
            {
                return mc_repChampion.ImagePath;
            }
            // This starts the load without waiting for it to finish. The getter reads the loader's
            // path, not the value passed here.
            set
            {
                LoadPortrait(value);
            }
        }
        public AssetBase AssetBackground
        {
            get
            {
                return mc_background;
            }
            set
            {
            }
        }
        #endregion

        public ArenaScoreItem()
        {
            mc_background = new AssetBase(UserInterface.Assets.menuVictory.victory_bg_02);
            mc_background.Name = "mc_background";
            this.AddChild(mc_background);

            tf_trophies = new Text();
            tf_trophies.Name = "tf_trophies";
            tf_trophies.X = 350;
            tf_trophies.Y = 275;
            tf_trophies.FontName = "BebasNeue";
            tf_trophies.FontSize = 50;
            tf_trophies.TextColor = 0xEAECF6;
            tf_trophies.UseDefaultShadow = false;
            tf_trophies.Filters = TextColors.BasicShadow;
            tf_trophies.Align = TextFormatAlign.Left;
            this.AddChild(tf_trophies);

            // The icon bounds are centred on its origin, so X 310, Y 270 is the icon's centre,
            // just left of the trophy text at 350, 275.
            mc_trophies = new CurrencyIcon(new Rectangle(-75, -75, 150, 150));
            mc_trophies.Name = "mc_trophies";
            mc_trophies.X = 310;
            mc_trophies.Y = 270;
            mc_trophies.IconPath = "currencies/Pvp/AsyncPVPTrophy.png";
            this.AddChild(mc_trophies);

            tf_level = new Text();
            tf_level.Name = "tf_level";
            tf_level.X = 270;
            tf_level.Y = 195;
            tf_level.FontName = "Roboto";
            tf_level.FontSize = 30;
            tf_level.TextColor = 0x8892C8;
            tf_level.Width = 280;
            tf_level.Align = TextFormatAlign.Left;
            tf_level.UseDefaultShadow = false;
            tf_level.Filters = TextColors.BasicShadow;
            tf_level.IsUpperCase = false;
            this.AddChild(tf_level);

            tf_playerName = new Text();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.X = 270;
            tf_playerName.Y = 160;
            tf_playerName.FontName = "BebasNeue";
            tf_playerName.FontSize = 50;
            tf_playerName.TextColor = 0xEAECF6;
            tf_playerName.Width = 280;
            tf_playerName.Align = TextFormatAlign.Left;
            tf_playerName.UseDefaultShadow = false;
            tf_playerName.Filters = TextColors.LightBlueShadow;
            tf_playerName.IsUpperCase = true;
            this.AddChild(tf_playerName);

            // The 180-unit frame extends 4 units beyond the 172-unit portrait on each side (60
            // against 64, 140 against 144). It is added first, so it draws behind the portrait.
            Sprite mc_repChampionBg = Draw.DrawRectangle(0, 0, 180, 180, 0x657DC1);
            mc_repChampionBg.Name = "mc_repChampionBg";
            mc_repChampionBg.X = 60;
            mc_repChampionBg.Y = 140;
            this.AddChild(mc_repChampionBg);

            mc_repChampion = new ImageLoaderBase(172, 172);
            mc_repChampion.Name = "mc_repChampion";
            mc_repChampion.X = 64;
            mc_repChampion.Y = 144;
            this.AddChild(mc_repChampion);
        }

        /// <summary>
        /// Because this is async void, callers cannot await the load, and an exception from it does
        /// not reach the setter.
        /// </summary>
        async void LoadPortrait(string value)
        {
            await mc_repChampion.Load(value);
        }

        void RefreshDisplay()
        {
            if (_asyncPvpVO != null)
            {
                AvatarPath = _asyncPvpVO.AvatarPath;
                tf_playerName.Text = LocalizationManager.ApplyIdealFont(_asyncPvpVO.PlayerName);
                // The level text is the localized word, a space, then the number, for example
                // "<word> 12".
                tf_level.Text = LocalizationManager.FromStringID("menu.common_level_lower") + " " + _asyncPvpVO.Level;
            }
        }
    }
}
