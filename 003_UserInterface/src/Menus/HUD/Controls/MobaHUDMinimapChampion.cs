/*
 * Shows a champion on the minimap as a circular portrait with a side-colored frame and a direction
 * arrow. RefreshData reads Model, stores the element and portrait path, starts the asynchronous
 * portrait load and picks frame and arrow images for the player, an ally or an enemy; SetRotation
 * turns only the arrow.
 */
namespace UserInterface.Menus.HUD.Controls
{
    using System;
    using Ixtarex.Aspects;
    using UserInterface.Components;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Text;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine;
    using UserInterface.Utilities;
    using Game;

    [ComponentTemplate("UserInterface.Menus.HUD.Controls.MobaHUDMinimapChampion")]
    internal class MobaHUDMinimapChampion : MobaHUDMinimapObject
    {
        private Element _element;
        private string _portrait;

        private BitmapBase mc_frame;
        private BitmapBase mc_arrow;
        private Sprite mc_portraitCanvas;
        private ImageLoaderBase mc_portrait;

        public MobaHUDMinimapChampion()
        {
            mc_portraitCanvas = new Sprite();
            mc_portraitCanvas.Name = "mc_portraitCanvas";
            // The loader is never added to the display list; its bitmap is used only as the fill
            // drawn into the canvas.
            mc_portrait = new ImageLoaderBase();
            mc_portrait.Name = "mc_portrait";
            AddChild(mc_portraitCanvas);

            // At 0.15 the radius-100 circle drawn in LoadPortrait shows 30 units across.
            mc_portraitCanvas.ScaleX = 0.15f;
            mc_portraitCanvas.ScaleY = 0.15f;

            mc_frame = new BitmapBase();
            mc_frame.Name = "mc_frame";
            mc_frame.ScaleX = 0.65f;
            mc_frame.ScaleY = 0.65f;
            // Frame and arrow are added after the canvas so they draw above it; their images are
            // assigned in RefreshData.
            AddChild(mc_frame);

            mc_arrow = new BitmapBase();
            mc_arrow.Name = "mc_arrow";
            mc_arrow.ScaleX = 0.65f;
            mc_arrow.ScaleY = 0.65f;
            AddChild(mc_arrow);
        }

        public async void LoadPortrait()
        {
            var result = await mc_portrait.Load(_portrait);
            // A failed load falls back to a placeholder under heroPortraits/placeholder/ named
            // after the element in lower case.
            if (!result.Success)
            {
                result = await mc_portrait.Load("heroPortraits/" + "placeholder/default_" + _element.ToString().ToLower() + ".png");
            }

            // The matrix shifts the image 104 left and up, centering a 208-square image on the
            // origin, and the circle clips it to a disc of radius 100.
            mc_portraitCanvas.Graphics.BeginBitmapFill(mc_portrait.Bitmap.BitmapData,
                                                 Matrix.ScaleTranslationMatrix(new Vector3(1f, 1f, 1), new Vector3(-104, -104, 0)));
            mc_portraitCanvas.Graphics.DrawCircle(0.0f, 0.0f, 100f);
            mc_portraitCanvas.Graphics.EndFill();
        }

        internal override void RefreshDisplay()
        {
        }

        internal void SetRotation(float rotation)
        {
            mc_arrow.RotationZ = rotation;
        }

        internal override void RefreshData()
        {
            if (Model != null)
            {
                _element = Model.Element;
                _portrait = "heroPortraits/" + Model.HeroID + ".png";

                LoadPortrait();

                if (Model.IsPlayer)
                {
                    mc_frame.Img = UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_portrait_player;
                    mc_arrow.Img = UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_portrait_arrow_player;
                    mc_arrow.CenterV();
                    // The frame image is set first so its width is known here; the arrow moves
                    // left by half its width plus the frame's width, so an arrow 20 wide beside a
                    // frame 40 wide sits at -50.
                    mc_arrow.Bitmap.X = (-mc_arrow.Width * 0.5f) - mc_frame.Width;
                }
                else
                {
                    // A non-player model must have a faction, as it is read here without a null
                    // check.
                    mc_frame.Img = Model.Faction.IsAllyWithPlayer() ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_portrait_ally : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_portrait_enemy;
                    mc_arrow.Img = Model.Faction.IsAllyWithPlayer() ? UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_portrait_arrow_ally : UserInterface.Assets.menuHUDmoba.hudmoba_icon_minimap_portrait_arrow_enemy;
                    mc_arrow.CenterV();
                    mc_arrow.Bitmap.X = (-mc_arrow.Width * 0.5f) - mc_frame.Width;
                }

                mc_frame.Center();
            }
        }
    }
}
