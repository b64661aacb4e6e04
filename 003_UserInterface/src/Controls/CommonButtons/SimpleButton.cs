/*
 * Implements a button whose hit rectangle and label layout come from a single background bitmap.
 * Every constructor passes its arguments to the five-argument one, which styles the label and then
 * calls AddBackground. AddBackground replaces any previous background at the bottom of mc_content.
 * It sets HitRect from the bitmap's bounds in button space, with the height scaled by
 * HeightBoundRatio, and UpdateLocalBounds returns that rectangle. ShowThrobber hides the label
 * behind a dot throbber centred on HitRect and blocks input until it is turned off.
 */
using UserInterface.Controls.Throbber;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Ixtarex.Aspects;

namespace UserInterface.Controls.CommonButtons
{
	[AddTracking]
    public class SimpleButton : ButtonBase, IFastAccess
    {
		/// <summary>
		/// Read whenever HitRect is rebuilt, so the constructor assigns it before calling
		/// AddBackground. For example, a 100-pixel-tall background with a ratio of 0.8 gives a hit
		/// height of 80.
		/// </summary>
		public float HeightBoundRatio = 1f;

		protected DotThrobber mc_throbber;
		protected BitmapBase mc_background;
		
		/// <summary>
		/// The getter reports whether a throbber currently exists. Turning it on twice returns
		/// early, and turning it off when no throbber exists does nothing.
		/// </summary>
		public virtual bool ShowThrobber
		{
			get
			{
				return mc_throbber != null;
			}
			set
			{
				if (value)
				{
					if (mc_throbber != null)
						return;
					this.MouseEnabled = false;
					this.MouseChildren = false;
					this.tf.Visible = false;
					
					mc_throbber = new DotThrobber(3, 0xffffff, 20, 20, 30, 15);
					// The throbber uses the smaller of the background's and the button's scale. A
					// background at 0.5 on a button at 1 gives 0.5.
					mc_throbber.ScaleX = mc_throbber.ScaleY = System.Math.Min(mc_background.ScaleX, this.ScaleX);
					
					AddChild(mc_throbber);
					// The throbber is added to the button, not to mc_content, so the centre of
					// HitRect is in the same coordinate space.
					mc_throbber.X = this.HitRect.Center.X;
					mc_throbber.Y = HitRect.Center.Y;
				}
				else
				{
					if (mc_throbber != null)
					{
						this.tf.Visible = true;
						this.MouseEnabled = true;
						this.MouseChildren = true;
						mc_throbber.Parent?.RemoveChild(mc_throbber);
						mc_throbber = null;
					}
				}
			}
		}

		public BitmapBase AssetBackground
		{
			get {return mc_background;}
		}
		
		/// <summary>
		/// An empty asset path is passed straight on to BitmapBase.
		/// </summary>
		public SimpleButton() : this("", false, true, false, 1f)
		{
		}
		
		public SimpleButton(string background) : this(background, false, true, false, 1f)
		{
		}
		
		public SimpleButton(string background, bool isCentered) : this(background, isCentered, true, false, 1f)
		{
		}
		public SimpleButton(string background, bool isCentered, float heightBoundRatio) : this(background, isCentered, true, false, heightBoundRatio)
		{
		}
		
		public SimpleButton(string background, bool isCentered, bool ajustTextfield) : this(background, isCentered, ajustTextfield, false, 1f)
		{
		}
		
		public SimpleButton(string background, bool isCentered, bool ajustTextfield, bool useBasicShadow, float heightBoundRatio = 1f)
		{
			this.HeightBoundRatio = heightBoundRatio;
			tf.FontName = "BebasNeue";
			tf.FontSize = 50;
			tf.TextColor = 0xEAECF6;
			tf.Width = 300;
			if(useBasicShadow) tf.Filters = UserInterface.Config.TextColors.BasicShadow;
			tf.Align = TextFormatAlign.Center;
			tf.VAlign = TextFormatVAlign.Top;
			Textfield.SupportsEmbeddedImage = true;
			AddBackground(background, isCentered, ajustTextfield);
		}
		
		public override Rectangle UpdateLocalBounds()
		{
			return this.HitRect;
		}

		/// <summary>
		/// Index 0 keeps the new background behind the label.
		/// </summary>
		public void AddBackground(string asset, bool isCentered = false, bool ajustTextfield = true)
		{
			if (mc_background != null)
				mc_content.RemoveChild(mc_background);
			
			mc_background = new BitmapBase(asset);
			mc_background.Name = "mc_background";
			if (isCentered)
			{
				// Centring puts the bitmap's middle at the origin. A 200 by 60 image gets X -100
				// and Y -30.
				mc_background.X = mc_background.Width * -0.5f;
				mc_background.Y = mc_background.Height * -0.5f;
			}
			mc_content.AddChildAt(mc_background, 0);
			Rectangle rectangle = new Rectangle(
			                                    	mc_background.GetBounds(this).X,
			                                    	mc_background.GetBounds(this).Y,
			                                    	mc_background.GetBounds(this).Width,
			                                    	mc_background.GetBounds(this).Height * this.HeightBoundRatio);
			this.HitRect = rectangle;
			if (ajustTextfield)
				RefreshTextField();
		}
		
		/// <summary>
		/// Only the background and HitRect move. Call RefreshTextField afterwards if the label
		/// should follow.
		/// </summary>
		public void Center()
		{
			mc_background.X = mc_background.Width * -0.5f;
			mc_background.Y = mc_background.Height * -0.5f;
			Rectangle rectangle = new Rectangle(
			                                    	mc_background.GetBounds(this).X,
			                                    	mc_background.GetBounds(this).Y,
			                                    	mc_background.GetBounds(this).Width,
			                                    	mc_background.GetBounds(this).Height * this.HeightBoundRatio);
			this.HitRect = rectangle;
		}
		
		public void ResetBound()
		{
			Rectangle rectangle = new Rectangle(
			                                    	mc_background.GetBounds(this).X,
			                                    	mc_background.GetBounds(this).Y,
			                                    	mc_background.GetBounds(this).Width,
			                                    	mc_background.GetBounds(this).Height * this.HeightBoundRatio);
			this.HitRect = rectangle;
		}

		/// <summary>
		/// Sets the given rectangle as HitRect without using the background or HeightBoundRatio.
		/// </summary>
		public void ResetBound(Rectangle bound)
		{
		    this.HitRect = bound;
		}
		
		/// <summary>
		/// The label spans the background's width, and because it is top-aligned, its top edge sits
		/// at the background's vertical middle.
		/// </summary>
		public void RefreshTextField()
		{
			tf.Width = mc_background.Width;
			tf.X = mc_background.X;
			tf.Y = mc_background.Y + mc_background.Height * 0.5f;
		}
		
		/// <summary>
		/// After the base update, content is drawn at half opacity whenever mouse input is off.
		/// </summary>
		protected override void SetDisabledState()
		{
			base.SetDisabledState();
			if(MouseEnabled) mc_content.Alpha = 1;
			else mc_content.Alpha = 0.5f;
		}
		protected static int bpy(Ixtarex.Aspects.FastTokenKey fastTokenKey, int level) => brv(fastTokenKey, level);
	}
}
