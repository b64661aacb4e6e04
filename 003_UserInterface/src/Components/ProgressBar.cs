using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Animation;
using UserInterface.Utilities;
using UserInterface.Managers;
using static UserInterface.Config.Global;
using UserInterface.Config;

namespace UserInterface.Components
{
	/// <summary>
	/// Bar built from a background, mask, fill and label. Progress shows either by scaling the mask
	/// or by sliding the fill under the mask.
	/// </summary>
	public class ProgressBar : Control
	{
		#region Fields

		private float _padding;
		private float _percent;

		protected TextBase tf_label;
		protected Sprite mc_mask;
		protected Sprite mc_fill;
		protected Sprite mc_background;

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets the label displayed on the progress bar.
		/// </summary>
		public string Label
		{
			get { return tf_label.Text; }
			set { tf_label.Text = value; }
		}

		/// <summary>
		/// Gets or sets the fill movement offset from the side it is moving from.
		/// </summary>
		public float Padding
		{
			get { return _padding; }
			set
			{
				_padding = value;
				RefreshMask();
			}
		}

		/// <summary>
		/// Gets or sets the percentage of fill shown.
		/// </summary>
		public float Percent
		{
			get { return _percent; }
			set
			{
				// Percent is a fraction where 1 means full. At 0.5 the mask is scaled to half its
				// width.
				_percent = value;
				RefreshPercentDisplay();
			}
		}

		/// <summary>
		/// Gets or sets whether the fill will move instead of using a mask.
		/// </summary>
		public bool IsFillMoving { get; set; }

		/// <summary>
		/// Gets or sets whether the fill will be animated to loop between 0% and 100% fill.
		/// </summary>
		public bool IsAnimated { get; set; }

		/// <summary>
		/// Gets the sprite containing the label.
		/// </summary>
		public TextBase TextfieldLabel
		{
			get { return this.tf_label; }
		}
		/// <summary>
		/// Gets the sprite containing the mask.
		/// </summary>
		public Sprite AssetMask
		{
			get { return this.mc_mask; }
		}

		/// <summary>
		/// Gets the sprite containing the fill.
		/// </summary>
		public Sprite AssetFill
		{
			get { return this.mc_fill; }
		}

		/// <summary>
		/// Gets the sprite containing the background.
		/// </summary>
		public Sprite AssetBackground
		{
			get { return this.mc_background; }
		}

		#endregion


		#region Constructor

		/// <summary>
		/// Uses one image for both background and fill, then hides the background, which still sets
		/// the bar's geometry.
		/// </summary>
		public ProgressBar(string fillPath) : this(fillPath, fillPath, 0)
		{
			mc_background.Visible = false;
		}

		/// <summary>
		/// Children are added back to front: background, mask, fill, then label.
		/// </summary>
		public ProgressBar(string backgroundPath = "", string fillPath = "", float padding = 0)
		{
			mc_background = new BitmapBase();
			mc_background.Name = "mc_background";
			AddChild(mc_background);

			mc_mask = new Sprite();
			mc_mask.Name = "mc_mask";
			AddChild(mc_mask);

			mc_fill = new BitmapBase();
			mc_fill.Name = "mc_fill";
			mc_fill.Mask = mc_mask;
			AddChild(mc_fill);

			tf_label = new TextBase();
			tf_label.Name = "tf_label";
			tf_label.FontName = "Roboto-Bold";
			tf_label.FontSize = 50;
			tf_label.TextColor = 0xEAECF6;
			tf_label.UseDefaultShadow = true;
			AddChild(tf_label);

			Percent = 1;
			// Padding is assigned to the field directly, so no mask redraw runs before the images
			// are set.
			_padding = padding;

			if (!string.IsNullOrEmpty(backgroundPath)) { AddBackground(backgroundPath); }
			if (!string.IsNullOrEmpty(fillPath)) { AddFill(fillPath); }
		}
		#endregion


		#region Public Methods
		/// <summary>
		/// Adds a fill to the progress bar. Note: Doesn't alter/extend the progress bar.
		/// </summary>
		/// <param name="fillPath"></param>
		public void AddFill(string fillPath)
		{
			if (mc_fill is BitmapBase)
			{
				(mc_fill as BitmapBase).Img = fillPath;
			}

			RefreshFill();
			RefreshPercentDisplay();
		}

		/// <summary>
		/// Adds a fill to the progress bar. Note: Doesn't alter/extend the progress bar.
		/// </summary>
		/// <param name="fill"></param>
		/// <param name="addChild"></param>
		public void AddFill(Sprite fill, bool addChild = true)
		{
			if (mc_fill != null)
			{
				RemoveChild(mc_fill);
			}

			// The fill goes just above the background at index 1, or at the bottom when there is
			// no background.
			if (addChild) { AddChildAt(fill, mc_background == null ? 0 : 1); }
			mc_fill = fill;
			// A replacement fill must be clipped by the same mask.
			mc_fill.Mask = mc_mask;

			RefreshFill();
			RefreshPercentDisplay();
		}

		/// <summary>
		/// Adds a background clip to the progress bar. Note: Doesn't alter/extend the progress bar.
		/// </summary>
		/// <param name="backgroundPath"></param>
		public void AddBackground(string backgroundPath)
		{
			if (mc_background is BitmapBase)
			{
				(mc_background as BitmapBase).Img = backgroundPath;
			}

			RefreshFill();
			RefreshLabel();
			RefreshMask();
			RefreshPercentDisplay();
		}

		/// <summary>
		/// Adds a background clip to the progress bar. Note: Doesn't alter/extend the progress bar.
		/// </summary>
		/// <param name="background"></param>
		/// <param name="addChild"></param>
		public void AddBackground(Sprite background, bool addChild = true)
		{
			if (mc_background != null)
			{
				RemoveChild(mc_background);
			}

			// Index 0 keeps the background behind the fill and the label.
			if (addChild) { AddChildAt(background, 0); }
			mc_background = background;

			RefreshFill();
			RefreshLabel();
			RefreshMask();
			RefreshPercentDisplay();
		}
		#endregion

		#region Private Methods



		protected void RefreshFill()
		{
			if (mc_fill == null || mc_background == null) { return; }   // no fill specified yet

			// The fill matches the background, inset by padding on each side. A width of 200 with
			// padding 10 gives X + 10 and width 180.
			mc_fill.X = mc_background.X + _padding;
			mc_fill.Y = mc_background.Y;
			mc_fill.Width = mc_background.Width - _padding * 2;
			mc_fill.Height = mc_background.Height;
		}

		protected void RefreshLabel()
		{
			if (mc_background == null) { return; }   // no background clip exists

			tf_label.X = mc_background.X;
			// The label sits at the vertical middle of the background.
			tf_label.Y = mc_background.Y + mc_background.Height * 0.5f;
			tf_label.Width = mc_background.Width;
		}

		protected void RefreshMask()
		{
			mc_mask.X = mc_background.X + _padding;
			mc_mask.Y = mc_background.Y;
			mc_mask.Graphics.Clear();
			mc_mask.Graphics.BeginFill(Color32.Magenta);
			// The mask uses the same inset as the fill, so at full scale it exposes exactly the
			// fill.
			mc_mask.Graphics.DrawRect(0, 0, mc_background.Width - Padding * 2, mc_background.Height);
			mc_mask.Graphics.EndFill();
		}

		protected void RefreshPercentDisplay()
		{
			if (IsFillMoving)
			{
				// The fill shifts left by its width times the empty fraction. Width 180 at 0.25
				// moves it 135 left, and the mask hides the overflow.
				mc_fill.X = mc_background.X + _padding - mc_fill.Width * (1.0f - _percent);
			}
			else
			{
				mc_mask.ScaleX = _percent;
			}
		}

		/// <summary>
		/// The size setters only resize the background and realign the other parts. The percent
		/// display is not refreshed here.
		/// </summary>
		public void SetSize(float width, float height)
		{
			if (mc_background == null) { return; }
			mc_background.Width = width;
			mc_background.Height = height;

			RefreshFill();
			RefreshLabel();
			RefreshMask();
		}

		public void SetWidth(float width)
		{
			if (mc_background == null) { return; }
			mc_background.Width = width;

			RefreshFill();
			RefreshLabel();
			RefreshMask();
		}

		public void SetHeight(float height)
		{
			if (mc_background == null) { return; }
			mc_background.Height = height;

			RefreshFill();
			RefreshLabel();
			RefreshMask();
		}
		#endregion

	}
}
