/*
 * Shows a champion's shards in drop info as a shards portrait identified only by the VO's HeroID
 * and, unless showIconOnly is set, a localized name label. It is laid out like the plain champion
 * item, but the portrait is offset and the name sits higher.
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
    public class DropInfosChampionShardsItem : Sprite, IFastAccess
    {
        private TextBase tf_name;

        private ChampionShardsPortraitItem mc_portrait;
        /// <summary>
        /// Returns or replaces the field only. A replacement is not added as a child.
        /// </summary>
        public ChampionShardsPortraitItem PortraitAsset
        {
            get { return mc_portrait; }
            set { mc_portrait = value; }
        }


        public DropInfosChampionShardsItem(ChampionVO vo, bool showIconOnly = false)
        {
            mc_portrait = new ChampionShardsPortraitItem();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.HeroId = vo.HeroID;
            // The portrait is moved by -140, -125 while the name below keeps the X of -180 used by
            // the plain champion item.
            mc_portrait.X = -140;
            mc_portrait.Y = -125;
            AddChild(mc_portrait);

            // With showIconOnly set, tf_name stays null.
            if (!showIconOnly)
            {
                tf_name = new TextBase();
                tf_name.Name = "tf_name";
                tf_name.X = -180;
                // Y 85 places the name 10 higher than the 95 used by the plain champion item.
                tf_name.Y = 85;
                tf_name.StringID = vo.NameStrId;
                AddChild(tf_name);
            }
        }
    }
}
