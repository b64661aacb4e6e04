/*
 * Builds one hint card: a subtitle at the top, body text below it and an image centred near Y 450.
 * Both text fields span X -310 to 310, so the card's origin is its horizontal centre, which
 * matches the card X positions chosen by LoadingHint. Setting ImagePath starts an image load
 * without waiting, and the image is re-centred when the load succeeds.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Menus.Loading.Controls
{
	public class LoadingHintItem : Sprite
	{
		#region Components

		private string _imagePath;

		private TextBase tf_subTitle;
		private TextBase tf_text;
		private ImageLoaderBase mc_image;

		#endregion

		#region Properties

		public string SubtitleStrId
		{
			get { return tf_subTitle.StringID; }
			set { tf_subTitle.StringID = value; }
		}

		public string TextStrId
		{
			get { return tf_text.StringID; }
			set { tf_text.StringID = value; }
		}

		public string ImagePath
		{
			get { return _imagePath; }
			set
			{
				_imagePath = value;
				LoadImage();
			}
		}

		#endregion

		#region Constructor

		public LoadingHintItem() : base()
		{
			mc_image = new ImageLoaderBase();
			mc_image.Name = "mc_image";
			mc_image.X = 0;
			mc_image.Y = 450;
			AddChild(mc_image);

			tf_text = new TextBase();
			tf_text.Name = "tf_text";
			// An X of -310 with a width of 620 centres the field on X 0.
			tf_text.X = -310;
			tf_text.Y = 50;
			tf_text.Width = 620;
			tf_text.Height = 190;
			tf_text.FontName = "Roboto";
			tf_text.FontSize = 35;
			tf_text.TextColor = 0x8892C8;
			tf_text.Multiline = true;
			tf_text.VAlign = TextFormatVAlign.BottomAuto;
			tf_text.AntiSpillType = AntiSpillType.Anti0;
			AddChild(tf_text);

			tf_subTitle = new TextBase();
			tf_subTitle.Name = "tf_subTitle_0";
			tf_subTitle.X = -310;
			tf_subTitle.Y = 0;
			tf_subTitle.Width = 620;
			tf_subTitle.FontName = "BebasNeue";
			tf_subTitle.FontSize = 80;
			tf_subTitle.TextColor = 0xEAECF6;
			AddChild(tf_subTitle);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Because this is async void, the ImagePath setter returns before loading finishes; if the
		/// load fails, the image keeps its starting position of X 0 and Y 450.
		/// </summary>
		private async void LoadImage()
		{
			var loadingResult = await mc_image.Load(_imagePath);

			if (loadingResult.Success)
			{
				// This centres the image on the point (0, 450); for example, a 400 by 300 image
				// gets X -200 and Y 300.
				mc_image.X = mc_image.Width * -0.5f;
				mc_image.Y = 450 - mc_image.Height * 0.5f;
			}
		}

		#endregion
	}
}
