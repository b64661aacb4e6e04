/*
 * A debug menu that pages through loading hints one at a time, so each can be seen as it would
 * appear on a loading screen. When the menu gains focus it reads the hint count from
 * LoadingHintsBridge and draws the current hint. The arrow buttons change CurrentHint, and its
 * setter redraws through RefreshDisplay. RefreshDisplay keeps the index in range, swaps the hint
 * sprite and updates the counter label.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Lore;
using UserInterface.Bridges.Lore.VO;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Loading.Controls;

namespace UserInterface.Menus.Debug
{
	[NativeClassStart]
	public class LoadingHintsTests : MenuBase
	{
		/// <summary>
		/// Fetched once in Init and released in Destroy; OnFocusIn and RefreshDisplay use it for
		/// the hint count and for each hint's data.
		/// </summary>
		private LoadingHintsBridge _loadingHintsBridge;
		
		/// <summary>
		/// Zero-based index of the hint shown; RefreshDisplay clamps it into range.
		/// </summary>
		private int _currentHint;

		private SimpleButton btn_back;

		private TextBase tf_hintId;

		private SimpleButton btn_previous;

		private SimpleButton btn_next;
		
		/// <summary>
		/// The hint sprite on screen, replaced on every refresh.
		/// </summary>
		private Sprite mc_loadingHint;

		public int LoadingHintCount { get; set; }

		public int CurrentHint
		{
			get
			{
				return _currentHint;
			}
			set
			{
				_currentHint = value;
				// Assigning redraws right away, so the arrow handlers only step the value and
				// leave clamping to RefreshDisplay.
				RefreshDisplay();
			}
		}
		
		public LoadingHintsTests()
		{
			TitleStrId = "Loading Hints Tests";
			Name = "menu_LoadingHintsTests";
			Mockup = "dh6_debug_loadingHint.png";
			ShowFreemiumBar = false;
			BackgroundType = BackgroundType.LoadingHint;
		}

		protected override void Init()
		{
			base.Init();

			btn_next = new SimpleButton(commonButton.btn_right_arrow);
			btn_next.Name = "btn_next";
			// Right arrow sits 15 px from the right edge and is centred vertically; the left arrow
			// mirrors it.
			btn_next.X = Master.Width - btn_next.Width - 15;
			btn_next.Y = (Master.Height - btn_next.Height) * 0.5f;
			btn_next.IgnoreSpamDisable = true;
			AddChild(btn_next);

			btn_previous = new SimpleButton(commonButton.btn_left_arrow);
			btn_previous.Name = "btn_previous";
			btn_previous.X = 15;
			btn_previous.Y = (Master.Height - btn_previous.Height) * 0.5f;
			btn_previous.IgnoreSpamDisable = true;
			AddChild(btn_previous);

			tf_hintId = new TextBase();
			tf_hintId.Name = "tf_hintId";
			tf_hintId.X = 150;
			tf_hintId.Y = 15;
			// Starting at 150 with width Master.Width - 300 leaves a 150 px margin on each side,
			// clear of the back button.
			tf_hintId.Width = Master.Width - 300;
			tf_hintId.Height = 60;
			tf_hintId.FontName = "BebasNeue";
			tf_hintId.FontSize = 50;
			tf_hintId.TextColor = 0xeaecf6;
			tf_hintId.UseDefaultShadow = true;
			AddChild(tf_hintId);

			btn_back = new SimpleButton(commonButton.btn_small);
			btn_back.Name = "btn_back";
			btn_back.X = 15;
			btn_back.Y = 15;
			btn_back.Label = "Back";
			AddChild(btn_back);
			
			_loadingHintsBridge = Root.GetBridge<LoadingHintsBridge>();
		}

		protected override void Destroy()
		{
			_loadingHintsBridge = null;
			base.Destroy();
		}

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();

			// Handlers are attached only while the menu has focus and are detached in
			// UnregisterFocusedListeners.
			btn_back.TouchEnd += BackTouchEndHandler;
			btn_next.TouchEnd += NextTouchEndHandler;
			btn_previous.TouchEnd += PreviousTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();

			btn_back.TouchEnd -= BackTouchEndHandler;
			btn_next.TouchEnd -= NextTouchEndHandler;
			btn_previous.TouchEnd -= PreviousTouchEndHandler;
		}
		
		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);
			
			// The count is refreshed on every focus-in before the first draw, so the clamp in
			// RefreshDisplay uses the current total.
			LoadingHintCount = _loadingHintsBridge.DebugGetLoadingHintCount();
			
			RefreshDisplay();
		}
		
		private void BackTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			MenuStack.Pop();
		}

		private void NextTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			CurrentHint++;
		}

		private void PreviousTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
		{
			CurrentHint--;
		}
		
		private void RefreshDisplay()
		{
			// Clamps a stepped index, e.g. with 5 hints a step to 5 becomes 4 and a step to -1
			// becomes 0.
			if (_currentHint < 0)
			{
				_currentHint = 0;
			}
			else if (_currentHint >= LoadingHintCount)
			{
				_currentHint = LoadingHintCount - 1;
			}
			
			// Arrows stop taking input at the ends, so index 0 disables previous and the last
			// index disables next.
			btn_previous.MouseEnabled = _currentHint > 0;
			btn_next.MouseEnabled = _currentHint < LoadingHintCount - 1;
			
			// The old sprite is removed before the new one is built, so only one hint is ever
			// attached.
			if (mc_loadingHint != null)
			{
				RemoveChild(mc_loadingHint);
			}
			
			LoadingHintVO loadingHintVO = _loadingHintsBridge.DebugGetLoadingHintFromIndex(_currentHint);
			switch (loadingHintVO.Type)
			{
				case Game.LoadingHintType.NORMAL:
				// Types with no case of their own fall through to the plain LoadingHint view.
				default:
					{
						LoadingHint loadingHint = new LoadingHint();
						loadingHint.LoadingHintVO = loadingHintVO;
						mc_loadingHint = loadingHint;
					}
					break;
				case Game.LoadingHintType.CHAMPION:
					{
						LoadingHintChampion loadingHint = new LoadingHintChampion();
						loadingHint.LoadingHintVO = loadingHintVO;
						mc_loadingHint = loadingHint;
					}
					break;
			}
			
			mc_loadingHint.Name = "mc_loadingHint";
			// Index 0 puts the hint behind the arrows, label and back button, which Init already
			// added.
			AddChildAt(mc_loadingHint, 0);

			// Shows the hint id and a one-based position, e.g. index 2 of 7 reads "id (3/7)".
			tf_hintId.Text = string.Format("{0} ({1}/{2})", loadingHintVO.Id, _currentHint + 1, LoadingHintCount);
		}
	}
}
