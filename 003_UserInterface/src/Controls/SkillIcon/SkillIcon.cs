/*
 * Shows a skill icon sized to given bounds, with a second "leader trait" image stacked at the same
 * bounds and a hidden "Leader" caption strip. Setting IconPath starts an asynchronous LoadIcon,
 * which falls back to DefaultIcon when the load fails and then tints or untints the icon by
 * Element. Setting IsLeader swaps which of the two images is visible and tints the trait image.
 * Element is read only when LoadIcon or RefreshLeaderDisplay runs, so changing it later does not
 * retint until one of those runs again.
 */
namespace UserInterface.Controls.SkillIcon
{
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Filters;
    using System;
    using UserInterface.Assets;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Utilities;

    public class SkillIcon : Sprite
    {
        [FastAccess]
        private string _iconPath;
        [FastAccess]
        private bool _isLeader;
        [FastAccess]
        private Sprite mc_leader;
        [FastAccess]
        private TextBase tf_leader;
        [FastAccess]
        private ImageLoaderBase mc_leaderTrait;
        [FastAccess]
        private ImageLoaderBase mc_icon;

        /// <summary>
        /// Square icon whose width and height both equal size.
        /// </summary>
        public SkillIcon(float size) : this(size, size)
        {
        }

        public SkillIcon(float boundsWidth, float boundsHeight)
        {
            this.mc_icon = new ImageLoaderBase(boundsWidth, boundsHeight);
            this.mc_icon.Name = "mc_icon";
            base.AddChild(this.mc_icon);
            this.mc_leaderTrait = new ImageLoaderBase(boundsWidth, boundsHeight);
            this.mc_leaderTrait.Name = "mc_leaderTrait";
            this.mc_leaderTrait.ImagePath = "skills/leader/leader_trait_attack.png";
            base.AddChild(this.mc_leaderTrait);
            this.mc_leader = new Sprite();
            this.mc_leader.Name = "mc_leader";
            this.mc_leader.X = 0f;
            // Places the caption strip 16 units above 80% of the height, and the label inside is
            // pushed down by 16, so the text starts exactly at 80%; for a height of 100 the strip
            // sits at 64 and the text at 80.
            this.mc_leader.Y = (boundsHeight * 0.8f) - 0x10;
            this.mc_leader.Visible = false;
            Sprite child = Draw.DrawRectangle(boundsWidth, 30f, 0, null);
            child.Name = "background";
            this.mc_leader.AddChild(child);
            this.tf_leader = new TextBase();
            this.tf_leader.Name = "tf_leader";
            this.tf_leader.Y = 0x10;
            this.tf_leader.FontName = "Roboto";
            this.tf_leader.FontSize = 30;
            this.tf_leader.TextColor = 0xeaecf6;
            this.tf_leader.Width = boundsWidth;
            this.tf_leader.Text = "Leader";
            this.mc_leader.AddChild(this.tf_leader);
            // Assigning through the property rather than the field runs RefreshLeaderDisplay, so a
            // new icon starts with the plain icon shown, the trait image hidden and no trait
            // filter.
            this.IsLeader = false;
        }

        /// <summary>
        /// Callers cannot await this async void method. A null or empty argument means "reload
        /// IconPath". Only the first load's result is checked before trying DefaultIcon. Tinting is
        /// applied after the image has loaded.
        /// </summary>
        public async void LoadIcon(string iconPath = null)
        {
            if (string.IsNullOrEmpty(iconPath))
            {
                iconPath = this.IconPath;
            }
            if (!(await this.mc_icon.Load(iconPath)).Success)
            {
                await this.mc_icon.Load(this.DefaultIcon);
            }
            if (this.IsTinted)
            {
                // The gradient map chosen for the current Element becomes a bitmap whose pixel
                // data drives the color-map filter.
                BitmapBase base2 = new BitmapBase(this.GetGradienMap(this.Element));
                this.mc_icon.Filters = new Filter[] { new ColorMapFilter(base2.Bitmap.BitmapData) };
            }
            else
            {
                // An empty filter array removes any tint left from an earlier load made while
                // IsTinted was true.
                this.mc_icon.Filters = new Filter[0];
            }
        }

        /// <summary>
        /// Maps the five listed elements to their gradient assets; any other value, including the
        /// default Element.Zoo, gets the "none" map.
        /// </summary>
        private string GetGradienMap(Element element)
        {
            switch (element)
            {
                case Element.Fire:
                    return commonMisc.gradientMap_fire;

                case Element.WATER:
                    return commonMisc.gradientMap_water;

                case Element.NATURE:
                    return commonMisc.gradientMap_nature;

                case Element.LIGHT:
                    return commonMisc.gradientMap_light;

                case Element.DARK:
                    return commonMisc.gradientMap_dark;
            }
            return commonMisc.gradientMap_none;
        }

        /// <summary>
        /// The plain icon and the trait image are never shown together. The trait image is tinted
        /// by Element whether or not IsTinted is set.
        /// </summary>
        [ModifiesAccess(ModifiesAccessMode.Extend)]
        private void RefreshLeaderDisplay()
        {
            if (this.IsLeader)
            {
                this.mc_leaderTrait.Visible = true;
                this.mc_icon.Visible = false;
                BitmapBase gradient = new BitmapBase(this.GetGradienMap(this.Element));
                this.mc_leaderTrait.Filters = new Filter[] { new ColorMapFilter(gradient.Bitmap.BitmapData) };
            }
            else
            {
                this.mc_leaderTrait.Visible = false;
                this.mc_icon.Visible = true;
                this.mc_leaderTrait.Filters = new Filter[0];
            }
        }

        public bool IsLeader
        {
            get
            {
                return this._isLeader;
            }
            set
            {
                this._isLeader = value;
                this.RefreshLeaderDisplay();
            }
        }

        public bool IsTinted { get; set; }

        public Element Element { get; set; } = Element.Zoo;

        public string DefaultIcon { get; set; } = "skills/default/autoattack_dark.png";

        public string IconPath
        {
            get
            {
                return this._iconPath;
            }
            set
            {
                // A null or empty path is stored but triggers no load, so the previously loaded
                // image stays on screen.
                this._iconPath = value;
                if (!string.IsNullOrEmpty(this._iconPath))
                {
                    // Null makes LoadIcon read IconPath, which at this point is the value just
                    // stored.
                    this.LoadIcon(null);
                }
            }
        }
    }
}
