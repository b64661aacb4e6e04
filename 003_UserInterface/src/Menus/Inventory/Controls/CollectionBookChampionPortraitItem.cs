/*
 * A collection book portrait that marks whether a champion has been obtained. RefreshData reads
 * the champion's obtained date and sets the item's look from it. A date that is set shows the
 * obtained badge and clears the gray filter; the default date hides the badge and grays the
 * holder. A separate icon holder sprite carries the badge and the selection marker. HolderScale
 * copies the holder's scale and position onto this sprite so the two layers stay lined up.
 * Selecting an item turns off its mouse input and halves the portrait's alpha.
 */
namespace UserInterface.Menus.Inventory.Controls
{
    #region shared types

    using System;

    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;

    using UserInterface.Components;
    using UserInterface.Controls.ChampionPortraitItem;
    using UserInterface.Utilities;

    #endregion

    public class CollectionBookChampionPortraitItem : ChampionPortraitItem
    {
        #region Fields

        private Sprite mc_iconHolder;
        private BitmapBase mc_obtained;

        #endregion

        #region  properties

        /// <summary>
        ///     当前item 是否变灰
        /// </summary>
        public bool IsGrayedOut
        {
            get
            {
                return _isGrayedOut;
            }

            set
            {
                _isGrayedOut = value;

                if (_isGrayedOut)
                {
                    // Clearing sets an empty filter array, which removes every filter on the
                    // holder, not only this color matrix.
                    Colorize.SetColorMatrix(mc_holder, -0.12f, -0.50f, -0.50f);
                }
                else
                {
                    mc_holder.Filters = new Filter[0];
                }
            }
        }

        public float HolderScale
        {
            get
            {
                return mc_holder.ScaleX;
            }

            set
            {
                // The base setter runs first; the icon holder then takes mc_holder's current scale
                // and position, so the badge and the selection overlay stay over the portrait.
                base.HolderScale = value;

                mc_iconHolder.ScaleX = HolderScale;
                mc_iconHolder.ScaleY = HolderScale;
                mc_iconHolder.X = mc_holder.X;
                mc_iconHolder.Y = mc_holder.Y;
            }
        }

        public bool IsSelected
        {
            get
            {
                return mc_selected.Visible;
            }

            set
            {
                base.IsSelected = value;
                // A selected item takes no mouse input, so it cannot be clicked again until it is
                // deselected.
                MouseChildren = MouseEnabled = !value;

                if (value)
                {
                    mc_portrait.Alpha = 0.5f;
                }
                else
                {
                    mc_portrait.Alpha = 1f;
                }
            }
        }

        #endregion

        public CollectionBookChampionPortraitItem()
        {
            // The element indicator is removed because the obtained badge is placed in its area.
            mc_holder.RemoveChild(mc_elementIndicator);

            mc_iconHolder = new Sprite { Name = "mc_iconHolder" };
            mc_iconHolder.ScaleX = HolderScale;
            mc_iconHolder.ScaleY = HolderScale;
            mc_iconHolder.X = mc_holder.X;
            mc_iconHolder.Y = mc_holder.Y;
            AddChild(mc_iconHolder);

            // The badge sits at (185, 197) inside the icon holder. Its check mark child is offset
            // by (-38, -36) from the badge and tinted green at strength 50.
            mc_obtained = new BitmapBase(Assets.uiHeroPortrait.portrait_element) { Name = "mc_obtained" };
            mc_obtained.X = 185f;
            mc_obtained.Y = 197f;
            mc_iconHolder.AddChild(mc_obtained);

            var mc_obtain = new BitmapBase(Assets.menuMissions.mission_icon_completed_02)
                                {
                                    Name = "mc_obtained",
                                    X = -38,
                                    Y = -36
                                };
            Colorize.Tint(mc_obtain, 0x00FF00, 50);
            mc_obtained.AddChild(mc_obtain);

            // This shadow replaces the first child of mc_selected, centred and scaled 1.4x. Moving
            // mc_selected into the icon holder makes it follow HolderScale.
            var mc_selectedIconShadow = new BitmapBase(Assets.uiHeroPortrait.icon_portrait_selection)
                                            {
                                                Name = "mc_selectedIconShadow",
                                                ScaleX = 1.4f,
                                                ScaleY = 1.4f
                                            };
            mc_selectedIconShadow.Center();
            mc_selectedIconShadow.X = mc_selected.Width * 0.5f;
            mc_selectedIconShadow.Y = mc_selected.Height * 0.5f;
            Colorize.Tint(mc_selectedIconShadow, 0, 100);
            mc_selected.RemoveChildAt(0);
            mc_selected.AddChildAt(mc_selectedIconShadow, 0);
            mc_iconHolder.AddChild(mc_selected);

            // Shifts the selection icon 2 pixels up and to the left.
            mc_selectedIcon.X -= 2;
            mc_selectedIcon.Y -= 2;

            UseBitmapBase = true;
        }

        #region  methods

        protected override void RefreshData()
        {
            base.RefreshData();

            // A DateTime left at its default value means the champion has not been obtained.
            if (_championVO.Obtained != default(DateTime))
            {
                mc_obtained.Visible = true;
                IsGrayedOut = false;
            }
            else
            {
                mc_obtained.Visible = false;
                IsGrayedOut = true;
            }
        }

        #endregion
    }
}
