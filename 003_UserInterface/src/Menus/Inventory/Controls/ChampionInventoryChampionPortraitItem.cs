/*
 * A champion inventory portrait that adds a red-dot news icon over the portrait. IsMaterial and
 * IsUpgradable share that one icon: each switches the icon's type, then shows or hides it through
 * ShowRedDot. Whichever flag was set last therefore decides the icon's type and its visibility.
 * The constructor creates the icon hidden inside the portrait holder, then stacks the empty
 * background and the holder into the content.
 */
namespace UserInterface.Menus.Inventory.Controls
{
    using UserInterface.Components;
    using UserInterface.Components.Interfaces;
    using UserInterface.Controls.ChampionPortraitItem;
    using UserInterface.Controls.CommonMisc;

    internal class ChampionInventoryChampionPortraitItem : ChampionPortraitItem, IHasRedDot
    {
        #region Fields

        private bool _isMaterial;

        private bool _isUpgradable;

        private NewsIcon mc_newsIcons;

        #endregion

        #region  properties

        /// <summary>
        ///     显示红点资源。
        /// </summary>
        public NewsIcon AssetRedDot
        {
            get
            {
                return mc_newsIcons;
            }
            set
            {
                mc_newsIcons = value;
            }
        }

        /// <summary>
        ///     英雄是否是材料。
        /// </summary>
        public bool IsMaterial
        {
            get
            {
                return _isMaterial;
            }

            set
            {
                // Because the icon is shared, setting IsMaterial to false hides the dot even if
                // _isUpgradable is still true, and vice versa.
                mc_newsIcons.SetType(NewsIconType.New);
                ShowRedDot = _isMaterial = value;
            }
        }

        /// <summary>
        ///     英雄是否可升级。
        /// </summary>
        public bool IsUpgradable
        {
            get
            {
                return _isUpgradable;
            }

            set
            {
                mc_newsIcons.SetType(NewsIconType.Upgrade);
                ShowRedDot = _isUpgradable = value;
            }
        }

        /// <summary>
        ///     是否显示红点。
        /// </summary>
        public bool ShowRedDot
        {
            get
            {
                return mc_newsIcons.Visible;
            }

            set
            {
                // Visibility and animation stay paired: showing the dot starts its animation and
                // hiding it releases the animation.
                mc_newsIcons.Visible = value;

                if (value)
                {
                    mc_newsIcons.PlayAnimation();
                }
                else
                {
                    mc_newsIcons.ReleaseAnimation();
                }
            }
        }

        public new bool IsMainSelected
        {
            get
            {
                return base.IsMainSelected;
            }

            set
            {
                base.IsMainSelected = value;

                if (value)
                {
                    var curY = Y;
                }
            }
        }

        #endregion

        public ChampionInventoryChampionPortraitItem()
        {
            AnimationEnabled = false;
            // The icon starts hidden and ignores the mouse, so it never takes clicks meant for the
            // portrait; it sits at (230, 10) in holder space at 1.8x scale.
            mc_newsIcons = new NewsIcon(NewsIconType.New) { Name = "icon_news", X = 230f, Y = 10f, ScaleX = 1.8f, ScaleY = 1.8f, MouseChildren = false, MouseEnabled = false, Visible = false };
            // As a child of mc_holder, the icon moves and scales together with the portrait.
            mc_holder.AddChild(mc_newsIcons);

            // The background is added before the holder so it draws beneath it.
            mc_content.AddChild(mc_emptyBackground);
            mc_content.AddChild(mc_holder);

            UseBitmapBase = false;
        }

        /// <summary>
        /// An empty override, so this item runs no reset animation of its own.
        /// </summary>
        protected override void ResetAnimation()
        {
        }
    }
}
