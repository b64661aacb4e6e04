/*
 * Implements a tab button that swaps between a normal and a selected bitmap under an upper-case
 * label, with an animated news badge and a lock icon on top. Selecting a tab recolours the label,
 * swaps the bitmaps and turns off mouse input, so a selected tab cannot be tapped again. Locking
 * shows the lock icon and hides the label, and input follows the lock state. Hit testing uses the
 * fixed HitBounds rectangle instead of the children's bounds. UseTouchEndAsTap moves the tap
 * dispatch from the tap event to the end of the touch.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using AssetsReferences = UserInterface.Assets.commonMisc;
using UserInterface.Components.Interfaces;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
	[AddTracking]
    public class CommonTabButton : ButtonBase , IHasRedDot, IFastAccess
    {
		private BitmapBase mc_background;
		private BitmapBase mc_selected;
		protected NewsIcon mc_newsIcon;
		protected AssetBase mc_lock;
		protected bool _isUnlocked = true;
		
		
		/// <summary>
		/// The selected state is not stored in a field; it is read back from whether AssetSelected
		/// is visible. The setter returns early when the state does not change, so colours and
		/// filters are only touched on a real change.
		/// </summary>
		public virtual bool IsSelected
		{
			get
			{
				return AssetSelected.Visible;
			}
			set
			{
				if (AssetSelected.Visible == value)
					return;
				this.MouseEnabled = !value;
				Textfield.TextColor = (uint)(value ? 0xEAECF6 : 0x73A5DA);
				AssetSelected.Visible = value;
				AssetBackground.Visible = !value;
				
				Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
                Textfield.Filters = value ? UserInterface.Config.TextColors.LightBlueShadow : new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
			}
		}

        public bool UseTouchEndAsTap { get; set; }

        public UserInterface.Components.BitmapBase AssetBackground
        {
            get { return mc_background; }
            set { mc_background = value; }
        }

        public UserInterface.Components.BitmapBase AssetSelected
        {
            get { return mc_selected; }
            set { mc_selected = value; }
        }

        public NewsIcon AssetRedDot
        {
            get { return mc_newsIcon; }
            set { mc_newsIcon = value; }
        }

        /// <summary>
        /// Showing the badge starts its animation and hiding it releases the animation. The early
        /// return keeps a repeated true from restarting it.
        /// </summary>
        public bool ShowRedDot
        {
            get
            {
                return mc_newsIcon.Visible;
            }
            set
            {
                if (mc_newsIcon.Visible == value)
                    return;
                mc_newsIcon.Visible = value;
                if (mc_newsIcon.Visible)
                    mc_newsIcon.PlayAnimation();
                else
                    mc_newsIcon.ReleaseAnimation();
            }
        }

        /// <summary>
        /// A locked tab shows mc_lock and hides its label, and it takes no mouse input on the
        /// button or its children. Unlocking reverses all four.
        /// </summary>
        public virtual bool IsUnlocked
        {
            get
            {
                return this._isUnlocked;
            }
            set
            {
                if (this._isUnlocked == value)
                    return;
                this._isUnlocked = value;
                this.mc_lock.Visible = !this._isUnlocked;
                bool isUnlocked;
                this.MouseChildren = isUnlocked = (this.Textfield.Visible = this._isUnlocked);
                this.MouseEnabled = isUnlocked;
            }
        }

        public Rectangle HitBounds { get; set; }

		/// <summary>
		/// Passing null to both paths makes the main constructor fall back to the default
		/// tab_normal and tab_selected assets.
		/// </summary>
		public CommonTabButton():this(null, null)
		{
		}
		
		public CommonTabButton(string normalImgPath, string selectedImgPath)
		{
			if (normalImgPath == null) 
			{
				normalImgPath = AssetsReferences.tab_normal;
			}
			AssetBackground = new BitmapBase(normalImgPath);
			AssetBackground.Name = "mc_background";
			AssetBackground.X = 16;
			mc_content.AddChild(this.AssetBackground);
			
			if (selectedImgPath == null) 
			{
				selectedImgPath = AssetsReferences.tab_selected;
			}
			AssetSelected = new BitmapBase(selectedImgPath);
			AssetSelected.Name = "mc_selectedIcon";
			AssetSelected.X = -2;
			AssetSelected.Y = -30;
			AssetSelected.Visible = false;
			mc_content.AddChild(this.AssetSelected);
			
			Textfield.Name = "tf_label";
			Textfield.Width = this.AssetSelected.Width;
			Textfield.X = 22;
			// The label's Y is half the background height, so an 80-pixel background puts it at
			// 40.
			Textfield.Y = AssetBackground.Height * 0.5f;
			Textfield.Width = 280;
			Textfield.FontName = "BebasNeue";
			Textfield.FontSize = 40;
			Textfield.TextColor = 7579098;
			Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[0];
			Textfield.UseDefaultShadow = false;
			Textfield.IsUpperCase = true;
			// Moving the label to the last index draws it above both bitmaps. The news icon is
			// added after it and ends up above it.
			mc_content.SetChildIndex(this.Textfield, mc_content.NumChildren - 1);
			
			mc_newsIcon = new NewsIcon(NewsIconType.New);
			mc_newsIcon.Name = "mc_newsIcon";
			mc_newsIcon.X = 302;
			mc_newsIcon.Y = 12;
			mc_newsIcon.MouseChildren = false;
			mc_newsIcon.MouseEnabled = false;
			mc_content.AddChild(mc_newsIcon);
			
			mc_lock = new AssetBase(UserInterface.Assets.menuWorldMap_v2.worldmap_icon_tabs_locked);
			mc_lock.X = 100 + 32;
			mc_lock.Y = 18;
			mc_lock.Visible = false;
			// The lock is added to the button itself rather than to mc_content.
			this.AddChild(mc_lock);
			
			mc_lock.Visible = false;
			mc_newsIcon.Visible = false;
			AnimationEnabled = true;
			// AssetSelected is already hidden here, so this setter returns at once. That is why
			// the unselected colour is set explicitly above: 7579098 is the same value as
			// 0x73A5DA.
			this.IsSelected = false;
			this.SfxTouchEnd = null;
            // The hit area starts at the selected bitmap's offset and is 300 wide and as tall as
            // that bitmap. UpdateLocalBounds returns it.
            this.HitBounds = new Rectangle(AssetSelected.X, AssetSelected.Y, 300, AssetSelected.Height);
		}
		
		public void RepositionText()
		{
			Textfield.Width = AssetSelected.Width;
			Textfield.X = AssetSelected.X;
			Textfield.Y = AssetBackground.Height * 0.5f;
		}
		
		public override Rectangle UpdateLocalBounds()
		{
			return this.HitBounds;
		}
		
		/// <summary>
		/// When UseTouchEndAsTap is set, the normal tap is suppressed so that the tap is not raised
		/// twice.
		/// </summary>
		protected override void TouchTapHandler(object sender, TouchEventArgs touchEvent)
		{
			if (!UseTouchEndAsTap)
				base.TouchTapHandler(sender, touchEvent);
		}
		
		/// <summary>
		/// The base end handling runs first, and then a tap is dispatched from the same touch
		/// event.
		/// </summary>
		protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			base.TouchEndHandler(sender, touchEvent);
			if (UseTouchEndAsTap)
				base.DispatchTouchTap(touchEvent);
		}
	}
}
