/*
 * Builds one row of a boss schedule display as a sprite: an element icon, a filled square behind a
 * portrait image, and a centered day label, all placed at fixed pixel offsets in the constructor.
 * Both image paths are built from the element string, so it must match existing file names.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.SOLO.BossDungeon.Controls
{
    internal class BossScheduleItem : Sprite
    {
        public BossScheduleItem(string element, string day, uint color)
            : base()
        {
            _potion = new BitmapBase("menuWorldMap/boss_icon_" + element + ".png");
            _potion.Name = "potion";
            _potion.X = 190;
            _potion.Y = 11;
            AddChild(_potion);

            // portrait background

            _portraitBackground = new Sprite();
            _portraitBackground.Name = "portraitBackground";
            _portraitBackground.Graphics.BeginFill(0x2e62b1);
            _portraitBackground.Graphics.DrawRect(0, 0, 155, 155);
            _portraitBackground.X = 26;
            AddChild(_portraitBackground);


            // The image is inset 4 pixels on each side of the 155-pixel background: 155 - 8 = 147
            // wide, placed at x 26 + 4 = 30 and y 4.
            _portrait = new ImageLoaderBase(155 - 8, 155 - 8);
            _portrait.Name = "portrait";
            _portrait.X = 30;
            _portrait.Y = 4;
            _portrait.ImagePath = "heroPortraits//bossbulldemon_" + element + ".png";

            AddChild(_portrait); 

            _dayText = new TextBase();
            _dayText.Name = "dayText";
            // The text starts 12 pixels left of the icon's x of 190 and is 216 pixels wide.
            _dayText.X = 190 - 12;
            _dayText.Y = 16;
            _dayText.Width = 246 - 30;
            _dayText.FontName = "BebasNeue";
            _dayText.FontSize = 45;
            _dayText.TextColor = color;
            _dayText.UseDefaultShadow = false;
            _dayText.IsUpperCase = true;
            _dayText.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
            _dayText.StringID = day;

            AddChild(_dayText);

        }

        private TextBase _dayText;
        private ImageLoaderBase _portrait;
        private Sprite _portraitBackground;
        private BitmapBase _potion;
    }
}
