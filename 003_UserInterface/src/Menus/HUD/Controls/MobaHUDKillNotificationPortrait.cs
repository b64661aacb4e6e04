/*
 * Draws one kill-feed portrait: a holder sprite stacks a white rectangle, a scaled frame and an
 * image loader. RefreshData picks an image path from the character's side and type, tints the
 * rectangle and recenters the holder on this sprite's origin. The image is loaded asynchronously
 * through LoadPortrait, so the tint and position change at once while the picture arrives later.
 */
namespace UserInterface.Menus.HUD.Controls
{
    using System;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Text;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Game;
    using UserInterface.Utilities;
    using UserInterface.Components;
    using Ixtarex.Engine.UI.Controls;

    [ComponentTemplate("UserInterface.Menus.HUD.Controls.MobaHUDKillNotificationPortrait")]
    internal class MobaHUDKillNotificationPortrait : Sprite
    {
        private Sprite mc_background;
        private Sprite mc_holder;
        private BitmapBase mc_frame;
        private ImageLoaderBase mc_portrait;

        public MobaHUDKillNotificationPortrait()
        {
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);

            mc_frame = new BitmapBase(UserInterface.Assets.uiHeroPortrait.portrait_bg);
            mc_frame.Name = "mc_frame";
            mc_frame.ScaleX = 0.525f;
            mc_frame.ScaleY = 0.5f;

            // The rectangle reads the frame's size after its scale is set and is four units
            // larger; with the -2 offsets below it leaves a two-unit border around the frame.
            mc_background = Draw.DrawRectangle(0.0f, 0.0f, mc_frame.Width + 4, mc_frame.Height + 4, 0xffffff);
            mc_background.Name = "mc_background";
            mc_background.X = -2;
            mc_background.Y = -2;

            mc_holder.AddChild(mc_frame);
            // Index 0 puts the rectangle behind the frame even though it is added second.
            mc_holder.AddChildAt(mc_background, 0);

            // The 208-square load area at scale 0.5 shows as 104 square at (11, 12) inside the
            // frame; it is added last so it draws above the frame.
            mc_portrait = new ImageLoaderBase(new Rectangle(0, 0, 208, 208));
            mc_portrait.Name = "mc_portrait";
            mc_portrait.ScaleX = 0.5f;
            mc_portrait.ScaleY = 0.5f;
            mc_portrait.X = 11;
            mc_portrait.Y = 12;
            mc_holder.AddChild(mc_portrait);
        }

        public void RefreshData(Game.CharacterComponent characterComponent, bool isPlayer)
        {
            // A character without a faction gets no new image and no tint, keeping what this
            // portrait last showed; only the recentering below still runs.
            if (characterComponent.Faction != null)
            {
                // Champions always use their own HeroID image, whatever their side.
                if (characterComponent.IsChampion)
                {
                    LoadPortrait("heroPortraits/" + characterComponent.HeroID + ".png");
                }
                else if (characterComponent.Faction.IsAllyWithPlayer())
                {
                    // The checks run in this order, so a minion with a tower, turret, scorpion or
                    // aura icon gets that icon's image rather than the minion one. The allied and
                    // enemy branches differ only in the tower image, also used for the
                    // mobafountain_neutral HeroID, and the minion image.
                    if(characterComponent.MinimapIconType == MinimapIconType.TOWER || characterComponent.MinimapIconType == MinimapIconType.TURRET)
                    {
                        LoadPortrait("heroPortraits/mobatower_blue.png");
                    }
                    else if(characterComponent.MinimapIconType == MinimapIconType.SCORPION)
                    {
                        LoadPortrait("heroPortraits/mobascorpion_neutral.png");
                    }
                    else if(characterComponent.MinimapIconType == MinimapIconType.AURA)
                    {
                        LoadPortrait("heroPortraits/mobaspiritguardian_nature.png");
                    }
                    else if(characterComponent.IsMinion)
                    {
                        LoadPortrait("heroPortraits/crystalpriest_water.png");
                    }
                    else if(characterComponent.HeroID == "mobafountain_neutral")
                    {
                        LoadPortrait("heroPortraits/mobatower_blue.png");
                    }
                    else
                    {
                        LoadPortrait("heroPortraits/" + characterComponent.HeroID + ".png");
                    }
                }
                else
                {
                    if(characterComponent.MinimapIconType == MinimapIconType.TOWER || characterComponent.MinimapIconType == MinimapIconType.TURRET)
                    {
                        LoadPortrait("heroPortraits/mobatower_red.png");
                    }
                    else if(characterComponent.MinimapIconType == MinimapIconType.SCORPION)
                    {
                        LoadPortrait("heroPortraits/mobascorpion_neutral.png");
                    }
                    else if(characterComponent.MinimapIconType == MinimapIconType.AURA)
                    {
                        LoadPortrait("heroPortraits/mobaspiritguardian_nature.png");
                    }
                    else if(characterComponent.IsMinion)
                    {
                        LoadPortrait("heroPortraits/crystalpriest_fire.png");
                    }
                    else if(characterComponent.HeroID == "mobafountain_neutral")
                    {
                        LoadPortrait("heroPortraits/mobatower_red.png");
                    }
                    else
                    {
                        LoadPortrait("heroPortraits/" + characterComponent.HeroID + ".png");
                    }
                }

                // As with the kill item's sword shadow, the player tint takes precedence over the
                // side check.
                if(isPlayer)
                {
                    Colorize.Tint(mc_background, 0x00ff00, 80);
                }
                else if (characterComponent.Faction.IsAllyWithPlayer())
                {
                    Colorize.Tint(mc_background, 0x0000ff, 60);
                }
                else
                {
                    Colorize.Tint(mc_background, 0xff0000, 65);
                }
            }

            // Shifting by half the holder's size puts its center on this sprite's origin; a holder
            // 120 wide gets X of -60.
            mc_holder.X = mc_holder.Width * -0.5f;
            mc_holder.Y = mc_holder.Height * -0.5f;
        }

        /// <summary>
        /// Being async void, it lets RefreshData return and center the holder before the image has
        /// loaded, and the caller cannot await the load or see its result.
        /// </summary>
        public async void LoadPortrait(string imagePath)
        {
            var result = await mc_portrait.Load(imagePath);
        }
    }
}
