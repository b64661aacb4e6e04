/*
 * Loads an image file into the inherited bitmap, then sizes it and centers it on the icon's
 * origin. Load returns whether the file gave bitmap data.
 */
using Ixtarex.Aspects;
using System.Threading.Tasks;
using UserInterface.Components;
using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopItemIcon : ImageLoaderBase, IFastAccess
    {
        public ShopItemIcon(float width, float height): base(width, height)
        {
            // remove base BG
            Graphics.Clear();
        }

        public override async Task<ImageLoadingResult> Load(string imgPath = "")
        {
            // An empty argument keeps the stored path, so Load() reloads the last image.
            if (imgPath != "")
            {
                _imagePath = imgPath;
            }

            BitmapData bd = await BitmapData.FromFileAsync(_imagePath);
            // On failure the bitmap keeps its old data and no resize happens.
            if (bd == null)
            {
                return new ImageLoadingResult(false);
            }

            bitmap.Width = bd.Width;
            bitmap.Height = bd.Height;
            bitmap.BitmapData = bd;
            Resize();
            Center();
     
            Graphics.Clear();
            return new ImageLoadingResult(true);
        }
        public void Center()
        {
            // Half-size negative offsets put the center at the origin: a width of 80 gives X =
            // -40.
            Bitmap.X = Bitmap.Width * -0.5f;
            Bitmap.Y = Bitmap.Height * -0.5f;
        }
    }
}
