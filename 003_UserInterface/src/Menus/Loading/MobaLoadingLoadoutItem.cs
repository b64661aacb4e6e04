/*
 * Builds one player card for a loading screen, showing the player's name, the selected champion's
 * name and a portrait inside a square frame. The constructor creates every child once, and the
 * later calls only reposition or refill those same fields. RefreshDisplay picks a left layout or a
 * mirrored right layout. RefreshData fills the two texts and starts the portrait load without
 * waiting for it, so the text can appear before the image. The two refresh methods do not depend
 * on each other and can be called in either order after construction.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using static UserInterface.Assets.menuMoba;
using UserInterface.Components;
using UserInterface.Utilities;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.Loading
{
    class MobaLoadingLoadoutItem : Sprite
    {
        Sprite mc_background;
        BitmapBase mc_bgFrame;
        TextBase tf_playerName;
        TextBase tf_championName;
        Sprite mc_portraitFrame;
        ImageLoaderBase mc_championPortrait;

        /// <summary>
        /// Children are added in this order: the background holding the frame bitmap, the two text
        /// fields, the frame rectangle, then the portrait, so the portrait is drawn above the 192
        /// by 192 rectangle.
        /// </summary>
        public MobaLoadingLoadoutItem()
        {
            mc_background = new Sprite();
            mc_background.Name = "mc_background";
            AddChild(mc_background);

            mc_bgFrame = new BitmapBase(moba_loading_frame);
            mc_bgFrame.Name = "mc_bgFrame";
            mc_background.AddChild(mc_bgFrame);

            tf_playerName = new TextBase();
            tf_playerName.Name = "tf_playerName";
            tf_playerName.FontName = "Roboto";
            tf_playerName.FontSize = 30;
            AddChild(tf_playerName);

            tf_championName = new TextBase();
            tf_championName.Name = "tf_championName";
            tf_championName.FontName = "BebasNeue";
            tf_championName.FontSize = 40;
            AddChild(tf_championName);

            mc_portraitFrame = Draw.DrawRectangle(192, 192, 0);
            mc_portraitFrame.Name = "mc_portraitFrame";
            AddChild(mc_portraitFrame);

            mc_championPortrait = new ImageLoaderBase(178, 178);
            mc_championPortrait.Name = "mc_championPortrait";
            AddChild(mc_championPortrait);
        }

        /// <summary>
        /// Because the method is async void, it returns at the first await, so callers such as
        /// RefreshData go on while the image is still loading.
        /// </summary>
        public async void LoadPortrait(string imgPath)
        {
            await mc_championPortrait.Load(imgPath);
        }

        /// <summary>
        /// Only the right branch touches the background, rotating it 180 degrees about Y and moving
        /// it to X 568; the portrait and frame sit near X 372 to 379 instead of 5 to 11, and both
        /// texts are right-aligned.
        /// </summary>
        public void RefreshDisplay(bool isLeft)
        {
            if (isLeft)
            {
                tf_championName.X = 210;
                tf_championName.Y = 84;
                tf_playerName.X = 208;
                tf_playerName.Y = 26;
                mc_portraitFrame.X = 5;
                mc_portraitFrame.Y = 5;
                mc_championPortrait.X = 11;
                mc_championPortrait.Y = 11;

                // Only the champion name gets a colour, and it differs per side; the player name
                // keeps its default colour in both layouts.
                tf_championName.TextColor = 0x808CFE;
                tf_championName.Align = TextFormatAlign.Left;
                tf_playerName.Align = TextFormatAlign.Left;
            }
            else
            {
                mc_background.RotationY = 180;
                mc_background.X = 568;
                mc_championPortrait.X = 379;
                mc_championPortrait.Y = 11;
                mc_portraitFrame.X = 372;
                mc_portraitFrame.Y = 5;
                tf_championName.X = 58;
                tf_championName.Y = 84;
                tf_playerName.X = 55;
                tf_playerName.Y = 26;

                tf_championName.TextColor = 0xF63535;
                tf_championName.Align = TextFormatAlign.Right;
                tf_playerName.Align = TextFormatAlign.Right;
            }
        }

        /// <summary>
        /// A null player or a player with no selected champion gives null values through the chains
        /// here rather than an exception at this point.
        /// </summary>
        public void RefreshData(PlayerVO playerVo)
        {
            tf_playerName.Text = playerVo?.PlayerName;
            tf_championName.StringID = playerVo?.SelectedChampionVo?.NameStrId;
            // Not awaited, so this method returns before the portrait has loaded.
            LoadPortrait(playerVo?.SelectedChampionVo?.Portrait);
        }
    }
}
