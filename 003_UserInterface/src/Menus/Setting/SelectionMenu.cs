/*
 * A menu row that shows a title, then left and right arrow buttons around a label holding one
 * entry of a string list, and lets the user step through that list. The constructor builds the
 * list and index bounds, and Init later builds the display objects from them. The arrow handlers
 * and the public setters all move CurrentOption, write the chosen entry to the label's StringID
 * and call DimTheArrowButton to fade an arrow at a bound. Destroy unhooks the arrow handlers, so
 * it relies on Init having created the buttons.
 */
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Setting
{
	[FastAccessProvider]
	public class SelectionMenu : MenuBase, IFastAccess
	{
		private const int MENUOFFSET = 5;

		private Components.BitmapBase mc_optionBg;

		private Components.TextBase tf_menuTitle;

		private Components.TextBase tf_currentOption;

		private SimpleButton btn_leftButton;

		private SimpleButton btn_rightButton;

		/// <summary>
		/// Entries shown in the label. Each one is assigned to the label as a StringID, not as
		/// plain text.
		/// </summary>
		private string[] Contents;

		/// <summary>
		/// Index into Contents of the entry now shown. The arrow handlers keep it between
		/// ContentMinIndex and ContentMaxIndex, but SetCurrentOptionByIndex does not.
		/// </summary>
		private int CurrentOption;

		private int maxContent;

		private int minContent;

		private Position StagePosition;

		/// <summary>
		/// The setter can only fade the right arrow, never restore it. The null check is needed
		/// because the constructor sets this before Init has created the buttons.
		/// </summary>
		public int ContentMaxIndex
		{
			get
			{
				return this.maxContent;
			}
			set
			{
				this.maxContent = value;

				if (this.CurrentOption >= this.maxContent && this.btn_rightButton != null)
				{
					this.btn_rightButton.Alpha = 0.3f;
				}
			}
		}

		public int ContentMinIndex
		{
			get
			{
				return this.minContent;
			}
			set
			{
				this.minContent = value;

				if (this.CurrentOption <= this.minContent && this.btn_leftButton != null)
				{
					this.btn_leftButton.Alpha = 0.3f;
				}
			}
		}

		public string MenuTitle
		{
			get;
			set;
		}

		private struct Position
		{
			public int X;

			public int Y;
		}

		public SelectionMenu(string[] contents, bool isCustom = false)
		{
			this.MenuTitle = "Default Text";

			// With isCustom, a copy one entry longer is made and "Custom" fills the last slot. For
			// example, three entries become four, with "Custom" at index 3, and ContentMaxIndex
			// becomes 3.
			if (isCustom)
			{
				string[] contentsWithCustom = new string[contents.Length + 1];

				for (int i = 0; i < contentsWithCustom.Length; i++)
				{
					if (i != contentsWithCustom.Length - 1)
					{
						contentsWithCustom[i] = contents[i];
					}
					else
					{
						contentsWithCustom[i] = "Custom";
					}
				}

				this.Contents = contentsWithCustom;
			}
			else
			{
				this.Contents = contents;
			}

			this.ContentMaxIndex = this.Contents.Length - 1;

			this.ContentMinIndex = 0;

			this.CurrentOption = 0;

			// The menu's position at construction time is stored here, and Init lays out every
			// child relative to it.
			this.StagePosition.X = (int)base.X;

			this.StagePosition.Y = (int)base.Y;
		}

		protected override void Init()
		{
			base.Init();

			this.tf_menuTitle = new Components.TextBase();
			this.tf_menuTitle.Name = "tf_menuTitle";
			this.tf_menuTitle.MouseEnabled = false;
			this.tf_menuTitle.FontName = "Roboto";
			this.tf_menuTitle.FontSize = 30;
			this.tf_menuTitle.X = this.StagePosition.X;
			this.tf_menuTitle.Y = this.StagePosition.Y;
			this.tf_menuTitle.Text = this.MenuTitle;
			this.tf_menuTitle.IsUpperCase = true;
			this.tf_menuTitle.Align = TextFormatAlign.Left;
			this.tf_menuTitle.TextColor = 9869556u;
			this.AddChild(this.tf_menuTitle);

			this.btn_leftButton = new SimpleButton(commonButton.btn_left_arrow);
			this.btn_leftButton.Name = "btn_left";
			this.btn_leftButton.SfxTouchEnd = "sfx_ui_move";
			// Each child is placed after the right edge of the one before it. The option label
			// starts 5 past the left arrow, its background starts 50 left of that, and the right
			// arrow sits 5 past the label's width.
			this.btn_leftButton.X = this.tf_menuTitle.X + this.tf_menuTitle.Width + 380f;
			this.btn_leftButton.Y = this.StagePosition.Y - 50;
			this.btn_leftButton.TouchEnd += OnLeftButtonTouchEnd;
			this.btn_leftButton.ScaleY = 0.5f;
			this.btn_leftButton.ScaleX = 0.8f;
			this.AddChild(this.btn_leftButton);

			this.mc_optionBg = new Components.BitmapBase(menuPopup.popup_glow02_legalAge);
			this.mc_optionBg.Name = "mc_legalBg";
			this.mc_optionBg.MouseChildren = false;
			this.mc_optionBg.MouseEnabled = false;
			this.mc_optionBg.X = this.btn_leftButton.X + this.btn_leftButton.Width + 5f - 50f;
			this.mc_optionBg.Y = this.StagePosition.Y - 70;
			this.mc_optionBg.ScaleX = 1.5f;
			this.AddChild(this.mc_optionBg);

			this.tf_currentOption = new Components.TextBase();
			this.tf_currentOption.Name = "tf_CurrentOption";
			this.tf_currentOption.MouseEnabled = false;
			this.tf_currentOption.FontName = "Roboto-Bold";
			this.tf_currentOption.FontSize = 30;
			this.tf_currentOption.X = this.btn_leftButton.X + this.btn_leftButton.Width + 5f;
			this.tf_currentOption.Y = this.StagePosition.Y;
			// The label starts on entry 0, which matches CurrentOption as set in the constructor.
			this.tf_currentOption.StringID = this.Contents[0];
			this.tf_currentOption.IsUpperCase = false;
			this.tf_currentOption.Align = TextFormatAlign.Center;
			this.tf_currentOption.TextColor = 9869556u;
			this.AddChild(this.tf_currentOption);

			this.btn_rightButton = new SimpleButton(commonButton.btn_right_arrow);
			this.btn_rightButton.Name = "btn_right";
			this.btn_rightButton.SfxTouchEnd = "sfx_ui_move";
			this.btn_rightButton.X = this.tf_currentOption.X + this.tf_currentOption.Width + 5f;
			this.btn_rightButton.Y = this.StagePosition.Y - 50;
			this.btn_rightButton.TouchEnd += OnRightButtonTouchEnd;
			this.btn_rightButton.ScaleY = 0.5f;
			this.btn_rightButton.ScaleX = 0.8f;
			this.AddChild(this.btn_rightButton);

		}

		protected override void Destroy()
		{
			base.Destroy();

			// This needs the buttons built by Init. If Init never ran, both fields are still null.
			UnregisterButtonTouchEnds();
		}

		public void UnregisterButtonTouchEnds()
		{
			this.btn_leftButton.TouchEnd -= OnLeftButtonTouchEnd;

			this.btn_rightButton.TouchEnd -= OnRightButtonTouchEnd;
		}

		private void OnRightButtonTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			if (this.Contents == null)
			{
				return;
			}

			// The index is stepped first and then clamped. For example, with ContentMaxIndex 3 and
			// CurrentOption 3, it becomes 4 and is set back to 3, so the label does not change.
			this.CurrentOption++;

			if (this.CurrentOption >= this.ContentMaxIndex)
			{
				this.CurrentOption = this.ContentMaxIndex;
			}

			DimTheArrowButton();
			
			this.tf_currentOption.StringID = this.Contents[this.CurrentOption];
		}

		private void OnLeftButtonTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			if (this.Contents == null)
			{
				return;
			}

			// Mirrors the right handler. Stepping below ContentMinIndex is clamped back to it.
			this.CurrentOption--;

			if (this.CurrentOption <= this.ContentMinIndex)
			{
				this.CurrentOption = this.ContentMinIndex;
			}

			DimTheArrowButton();
			
			this.tf_currentOption.StringID = this.Contents[this.CurrentOption];
		}

		public string[] GetContents()
		{
			return this.Contents;
		}

		/// <summary>
		/// Returns the entry string at CurrentOption, not the label's text.
		/// </summary>
		public string GetCurrentOption()
		{
			return this.Contents[this.CurrentOption];
		}

		public int GetCurrentOptionIndex()
		{
			return this.CurrentOption;
		}

		/// <summary>
		/// CurrentOption and the label are kept as they were, unless the old index points past the
		/// end of a non-empty new list, in which case the last entry is selected.
		/// </summary>
		public void ReinitOptions(string[] list)
		{
			this.Contents = list;

			this.ContentMaxIndex = this.Contents.Length - 1;

			this.ContentMinIndex = 0;

			if (this.CurrentOption > this.ContentMaxIndex && this.Contents.Length > 0)
			{
				this.CurrentOption = this.ContentMaxIndex;

				this.tf_currentOption.StringID = this.Contents[this.CurrentOption];
			}

			DimTheArrowButton();
		}

		public void SetCurrentOption(string option)
		{
			if (this.Contents == null)
			{
				return;
			}

			// The loop does not stop at the first match, so with duplicate entries the last match
			// wins. If nothing matches, the index and label stay unchanged, but the arrows are
			// still refreshed.
			for (int i = 0; i < this.Contents.Length; i++)
			{
				if (this.Contents[i] == option)
				{
					this.CurrentOption = i;

					this.tf_currentOption.StringID = this.Contents[this.CurrentOption];
				}
			}

			DimTheArrowButton();
		}

		public void SetCurrentOptionByIndex(int index)
		{
			if (this.Contents == null)
			{
				return;
			}

			// The index is not checked against Contents. The caller must pass one inside the
			// array, or the array read below throws after CurrentOption has already been changed.
			this.CurrentOption = index;

			this.tf_currentOption.StringID = this.Contents[this.CurrentOption];

			DimTheArrowButton();
		}

		/// <summary>
		/// Both arrows are reset to full opacity first, so a fade from an earlier position does not
		/// stay. When the index is at or below the minimum, the method returns early and the right
		/// arrow check is not reached. For example, with ContentMaxIndex 3, index 3 fades only the
		/// right arrow.
		/// </summary>
		private void DimTheArrowButton()
		{
			this.btn_rightButton.Alpha = 1f;

			this.btn_leftButton.Alpha = 1f;

			if (this.CurrentOption <= this.ContentMinIndex)
			{
				this.btn_leftButton.Alpha = 0.3f;

				return;
			}

			if (this.CurrentOption >= this.ContentMaxIndex)
			{
				this.btn_rightButton.Alpha = 0.3f;
			}
		}
	}
}
