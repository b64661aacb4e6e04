/*
 * A text-only sprite with one multiline, left-aligned, vertically centred field 670 pixels wide,
 * whose content comes from the string id set through TextStrId.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Config;

namespace UserInterface.Menus.Loading.Controls
{
	public class LoadingHintChampionItem : Sprite
	{
		#region Components

		private TextBase tf_text;

		#endregion

		#region Properties

		/// <summary>
		/// Reads and writes the text field's StringID directly, with no copy kept here.
		/// </summary>
		public string TextStrId
		{
			get { return tf_text.StringID; }
			set { tf_text.StringID = value; }
		}

		#endregion

		#region Constructor

		public LoadingHintChampionItem()
		{
			tf_text = new TextBase();
			tf_text.Name = "tf_text";
			tf_text.Width = 670;
			tf_text.FontName = "Roboto";
			tf_text.FontSize = 35;
			tf_text.TextColor = 0x8892C8;
			tf_text.Multiline = true;
			tf_text.Align = TextFormatAlign.Left;
			tf_text.VAlign = TextFormatVAlign.Center;
			tf_text.AntiSpillType = AntiSpillType.Anti3;
			AddChild(tf_text);
		}

		#endregion
	}
}
