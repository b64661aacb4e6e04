/*
 * A list row made of a bullet bitmap and one text field, used to show a hint text. Its layout
 * bounds come from a cached rectangle around the text field. SetText updates that rectangle to the
 * measured height of the new text, so the row's height follows its content.
 */
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Help.Controls
{
   internal class HintListItem : Sprite
   {
      private const int DEFAULT_HEIGHT = 80;

      TextBase tf_description = null;

      /// <summary>
      /// Returned as the row's local bounds; the bullet sits at negative offsets, so it lies partly
      /// outside this rectangle.
      /// </summary>
      Rectangle TextBounds;

      public HintListItem()
      {
         var bullet = new BitmapBase(menuMissions.mission_chapter_current);
         bullet.Name = "bullet";
         bullet.ScaleX = bullet.ScaleY = 0.75f;
         bullet.X = -8;
         bullet.Y = -3;
         AddChild(bullet);

         tf_description = new TextBase();
         tf_description.Name = "tf_description";
         tf_description.Width = 1200;
         tf_description.Height = DEFAULT_HEIGHT;
         // The text starts at X 40, which leaves room for the scaled bullet on its left.
         tf_description.X = 20 + 20;
         tf_description.Align = TextFormatAlign.Left;
         tf_description.VAlign = TextFormatVAlign.Top;
         tf_description.FontSize = 30;
         tf_description.FontName = "Roboto";
         tf_description.TextColor = 0xEAECF6;
         tf_description.AntiSpillType = AntiSpillType.NO_MULTILINE;
         AddChild(tf_description);

         // Starts as a 1200 by 80 box at the text's position, before any text is set.
         TextBounds = new Rectangle(tf_description.X, tf_description.Y, tf_description.Width, tf_description.Height);
      }

      /// <summary>
      /// Returns the cached rectangle instead of measuring children, so the bounds change only when
      /// SetText runs.
      /// </summary>
      public override Rectangle UpdateLocalBounds()
      {
         return TextBounds;
      }

      public void SetText(String textId)
      {
         tf_description.StringID = textId;
         // A zero text height falls back to 80; otherwise a 35 pixel tall text gives the field a
         // height of 35.
         tf_description.Height = (tf_description.TextHeight > 0) ? tf_description.TextHeight : DEFAULT_HEIGHT;
         // Rebuilt so UpdateLocalBounds reports the new height.
         TextBounds = new Rectangle(tf_description.X, tf_description.Y, tf_description.Width, tf_description.Height);
      }
   }
}
