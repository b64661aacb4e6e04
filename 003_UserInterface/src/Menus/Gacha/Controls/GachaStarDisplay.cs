/*
 * Shows a star range as two star strips joined by a short bar. The constructor builds both strips
 * and the bar with placeholder tiers and positions. SetStars then sets each strip's tier and
 * maximum to one bound, so each strip shows exactly that many stars, and moves the three pieces to
 * fit the range.
 */
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.StarComponent;
using UserInterface.Utilities;

namespace UserInterface.Menus.Gacha.Controls
{
    class GachaStarDisplay :Sprite
    {
        Sprite _inBetweenLine;
        LinearStarComponent _starComponent1;
        LinearStarComponent _starComponent2;

        public GachaStarDisplay()
        {
            _starComponent1 = new LinearStarComponent(61, true, false);
            _starComponent1.Name = "starComponent1";
            _starComponent1.Tier = 2;
            _starComponent1.TierMax = 3;
            _starComponent1.X = 660;
            _starComponent1.Y = 82;
            AddChild(_starComponent1);

            _starComponent2 = new LinearStarComponent(61, true, false);
            _starComponent2.Name = "starComponent2";
            _starComponent2.Tier = 2;
            _starComponent2.TierMax = 3;
            _starComponent2.X = 790;
            _starComponent2.Y = 82;
            AddChild(_starComponent2);

            _inBetweenLine = Draw.DrawRectangle(30, 8, 0xf7c354);
            _inBetweenLine.Name = "inBetweenLine";
            _inBetweenLine.X = 140;
            _inBetweenLine.Y = 79;
            AddChild(_inBetweenLine);
        }

        /// <summary>
        /// Positions are laid out only for the pairs 1–3, 3–5 and 4–5. Any other pair, such as 2
        /// and 4, updates the star counts but keeps whatever X values were last applied, starting
        /// with the constructor's.
        /// </summary>
        public void SetStars(int minStar, int maxStar)
        {
            _starComponent1.Tier = minStar;
            _starComponent1.TierMax = minStar;
            _starComponent2.Tier = maxStar;
            _starComponent2.TierMax = maxStar;

            // Wider ranges push the second strip further right, from 790 for 1–3 up to 960 for
            // 4–5, with the bar placed between them.
            if (minStar == 1 && maxStar == 3)
            {
                _starComponent1.X = 668;
                _starComponent2.X = 790;
                _inBetweenLine.X = 713;
            }
            else if (minStar == 3 && maxStar == 5)
            {
                _starComponent1.X = 663;
                _starComponent2.X = 895;
                _inBetweenLine.X = 825;
            }
            else if (minStar == 4 && maxStar == 5)
            {
                _starComponent1.X = 660;
                _starComponent2.X = 960;
                _inBetweenLine.X = 890;
            }
        }
    }
}
