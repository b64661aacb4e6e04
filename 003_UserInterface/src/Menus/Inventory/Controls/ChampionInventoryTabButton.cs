/*
 * Draws one tab button in the champion inventory. The tab has a normal and a selected icon, a
 * label, a glow frame behind everything and a red-dot news badge. IsSelected swaps the icons, the
 * label colour and the glow, and turns off mouse input while the tab is selected. ShowRedDot shows
 * or hides the badge and starts or releases its animation only when the visibility actually
 * changes. The hit area is a fixed rectangle set in the constructor.
 */
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Controls.CommonMisc;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionInventoryTabButton : ButtonBase, IHasRedDot
    {
        BitmapBase mc_selectedIcon;
        BitmapBase mc_icon;
        NewsIcon mc_newsIcon;
        TextBase tf_tabName;
        BitmapBase mc_selectedAsset;

        public bool IsSelected
        {
            get
            {
                return mc_selectedIcon.Visible;
            }
            set
            {
                // Mouse input is on only when the tab is unselected and Enable is true. Enable is
                // read only here, so a change to it takes effect at the next IsSelected
                // assignment.
                MouseEnabled = ((!value) && Enable);
                mc_icon.Visible = !value;
                mc_selectedIcon.Visible = value;
                // The label colour switches between two values. The unselected value matches the
                // one set in the constructor.
                tf_tabName.TextColor = (value) ? 15396086U : 5336219U;
                mc_selectedAsset.Visible = value;
            }
        }

        public string TabName
        {
            get
            {
                return tf_tabName.Text;
            }
            set
            {
                // The setter stores the value as a StringID, but the getter returns Text, so
                // reading the property back gives the label's text rather than necessarily the
                // string that was assigned.
                tf_tabName.StringID = value;
            }
        }

        public NewsIcon AssetRedDot
        {
            get
            {
                return mc_newsIcon;
            }
            set
            {
                // Only the reference is replaced. The new icon is not added to the display list
                // here.
                mc_newsIcon = value;
            }
        }

        public bool ShowRedDot
        {
            get
            {
                return mc_newsIcon.Visible;
            }
            set
            {
                // Returns early when nothing changes, so the animation is never restarted or
                // released twice.
                if (mc_newsIcon.Visible == value)
                {
                    return;
                }
                mc_newsIcon.Visible = value;
                if (mc_newsIcon.Visible)
                {
                	mc_newsIcon.PlayAnimation();
                }
                else
                {
                	mc_newsIcon.ReleaseAnimation();
                }
            }
        }

        /// <summary>
        /// Publicly settable, so callers can widen or shrink the clickable area set by the
        /// constructor.
        /// </summary>
        public Rectangle HitBounds { get; set; }

        public bool Enable { get; set; } = true;

        public ChampionInventoryTabButton(string iconPath, string iconPathSelected, string tabName) {
            mc_selectedAsset = new BitmapBase(Assets.menuHeroInventory.tab_frame_selection_glow);
            mc_selectedAsset.Name = "mc_selectedAsset";
            mc_selectedAsset.X = 15f;
            mc_selectedAsset.Y = -2f;
            mc_selectedAsset.Visible = false;
            // Index 0 puts the glow behind every other child, including the content.
            AddChildAt(mc_selectedAsset, 0);

            Sprite mc_selectedAsset2 = new BitmapBase(Assets.menuHeroInventory.tab_frame_selection);
            mc_selectedAsset2.Name = "mc_bar";
            mc_selectedAsset2.X = 110f;
            mc_selectedAsset2.Y = -22f;
            // The bar is a child of the glow, so it shows and hides with it.
            mc_selectedAsset.AddChild(mc_selectedAsset2);

            tf_tabName = new TextBase();
            tf_tabName.Name = "tf_tabName";
            tf_tabName.X = 2f;
            tf_tabName.Y = 120f;
            tf_tabName.Width = 140f;
            tf_tabName.FontName = "Roboto";
            tf_tabName.FontSize = 30;
            tf_tabName.TextColor = 5336219U;
            mc_content.AddChild(tf_tabName);

            mc_icon = new BitmapBase(iconPath);
            mc_icon.Name = "mc_icon";
            mc_icon.X = 70f;
            mc_icon.Y = 52f;
            mc_icon.Center();
            mc_content.AddChild(mc_icon);

            mc_selectedIcon = new BitmapBase(iconPathSelected);
            mc_selectedIcon.Name = "mc_selectedIcon";
            mc_selectedIcon.X = 70f;
            mc_selectedIcon.Y = 52f;
            mc_selectedIcon.Center();
            mc_selectedIcon.Visible = false;
            mc_content.AddChild(mc_selectedIcon);

            mc_newsIcon = new NewsIcon(NewsIconType.Upgrade);
            mc_newsIcon.Name = "mc_news";
            mc_newsIcon.X = 105f;
            mc_newsIcon.Y = 15f;
            // The badge starts hidden, so the first ShowRedDot true both shows it and starts its
            // animation. Mouse input is off so it never blocks clicks on the tab.
            mc_newsIcon.Visible = false;
            mc_newsIcon.MouseChildren = false;
            mc_newsIcon.MouseEnabled = false;
            Content.AddChild(mc_newsIcon);

            // Set through the property, so the name goes through StringID.
            TabName = tabName;
            // The hit rectangle extends 4 units left of and 20 above the origin, covering 150 by
            // 170.
            HitBounds = new Rectangle(-4f, -20f, 150f, 170f);
        }

        public override Rectangle UpdateLocalBounds() {
            return HitBounds;
        }
    }
}
