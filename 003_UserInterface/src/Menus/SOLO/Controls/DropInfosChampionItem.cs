/*
 * Shows a champion in drop info as a tappable portrait bound to the given ChampionVO and, unless
 * showIconOnly is set, a localized name label below it. The constructor builds the whole item, and
 * PortraitAsset exposes the portrait to callers.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.Controls
{
    public class DropInfosChampionItem : Sprite, IFastAccess
    {
        private TextBase tf_name;

        private ChampionPortraitItem mc_portrait;
        /// <summary>
        /// Returns or replaces the field only. A replacement is not added as a child.
        /// </summary>
        public ChampionPortraitItem PortraitAsset
        {
            get { return mc_portrait; }
            set { mc_portrait = value; }
        }

        public DropInfosChampionItem(ChampionVO vo, bool showIconOnly = false)
        {
            mc_portrait = new ChampionPortraitItem();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.ChampionVO = vo;
            mc_portrait.UseTapEvent = true;
            mc_portrait.SfxTouchEnd = "";
            AddChild(mc_portrait);

            // With showIconOnly set, tf_name stays null and only the portrait is shown.
            if (!showIconOnly)
            {
                tf_name = new TextBase();
                tf_name.Name = "tf_name";
                // The name sits at X -180, Y 95 relative to the portrait's origin.
                tf_name.X = -180;
                tf_name.Y = 95;
                tf_name.StringID = vo.NameStrId;
                AddChild(tf_name);
            }
        }
    }
}
