/*
 * Builds and runs a journal guide screen with a vertical list of topics, a horizontal strip of
 * tabs for the chosen topic, and a scrolling list of hint paragraphs with optional reward images
 * and a redirect button. Control runs as a chain: focusing in loads the topic count and selects
 * row 0, a topic selection calls RefreshTabs, which loads CurrentTopic and selects tab 0, and a
 * tab selection calls RefreshGuide, which sets CurrentTab and rebuilds the hints list. Item data
 * handlers fill labels from PlayerGuideBridge and keep the selection visuals in step with the
 * selected indexes. The hints list is recreated on every tab change, so RefreshGuide moves its
 * handlers from the old instance to the new one.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using static Game.PlayerGuideComponent;
using UserInterface.Assets;
using UserInterface.Bridges.LiveOps;
using UserInterface.Bridges.Lore;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.ActivityJournal.Controls;

namespace UserInterface.Menus.ActivityJournal
{
	public class JournalGuide : JournalMenu
	{
		[FastAccess]
		private ScrollableListBase list_topics;
		[FastAccess]
		private ScrollableListBase list_tabs;
		[FastAccess]
		private BitmapBase mc_rightArrow;
		[FastAccess]
		private Sprite mc_guideHolder;
		[FastAccess]
		private ScrollableListBase list_hints;
		[FastAccess]
		private BitmapBase mc_arrowTop;
		[FastAccess]
		private BitmapBase mc_arrowBottom;
		[FastAccess]
		private SimpleButton btn_redirection;
		[FastAccess]
		private Sprite mc_rewardsHolder;
		[FastAccess]
		private TextBase tf_rewards;
		[FastAccess]
		private ImageLoaderBase mc_reward_01;
		[FastAccess]
		private ImageLoaderBase mc_reward_02;

		/// <summary>
		/// Starts invalid, so no topic row shows as selected until TopicsItemSelectHandler stores
		/// an index; TopicsItemDataHandler compares rebound rows against this value.
		/// </summary>
		[FastAccess]
		private int _selectedTopicIndex = ScrollableListView.INVALID_INDEX;

		[FastAccess]
		public PlayerGuideTopic CurrentTopic { get; private set; }

		[FastAccess]
		public PlayerGuideTab CurrentTab { get; private set; }

		[FastAccess]
		public ScrollableListBase ListTopics
		{
			get { return list_topics; }
		}

		[FastAccess]
		public ScrollableListBase ListTabs
		{
			get { return list_tabs; }
		}

		public JournalGuide()
		{
			Name = "menu_journalGuide";
			TitleStrId = "menu.journal_title_guide";
			Tab = Controls.JournalTab.Guide;
			Mockup = "dh6_guide_01.png";
			ViewId = "menu_guide";
		}

		/// <summary>
		/// Children of mc_guideHolder use its local coordinates, offset by (530, 248) from the
		/// menu. The order of AddChild calls sets the stacking, with the background at the bottom.
		/// </summary>
		protected override void Init()
		{
			base.Init();

			mc_guideHolder = new Sprite
			{
				Name = "mc_guideHolder",
				X = 530f,
				Y = 248f
			};
			AddChild(mc_guideHolder);

			var background = new NineSliceBase(menuGuide.guide_bg, 1470f, 780f, 2f) { Name = "mc_background" };
			mc_guideHolder.AddChild(background);

			mc_rewardsHolder = new Sprite { Name = "mc_rewardsHolder" };
			mc_guideHolder.AddChild(mc_rewardsHolder);

			var separator = new BitmapBase(menuMoba.moba_partyRoom_leftFrame_separator)
			{
				Name = "mc_separator",
				X = 975,
				Y = 115,
				RotationZ = 90
			};
			mc_rewardsHolder.AddChild(separator);

			mc_reward_02 = new ImageLoaderBase(-95f, -95f, 190f, 190f)
			{
				Name = "mc_reward_02",
				X = 1220f,
				Y = 565f
			};
			mc_rewardsHolder.AddChild(mc_reward_02);

			mc_reward_01 = new ImageLoaderBase(-95f, -95f, 190f, 190f)
			{
				Name = "mc_reward_01",
				X = 1220f,
				Y = 350f
			};
			mc_rewardsHolder.AddChild(mc_reward_01);

			tf_rewards = new TextBase
			{
				Name = "tf_rewards",
				X = 985f,
				Y = 160f,
				Width = 465f,
				FontName = "BebasNeue",
				FontSize = 80,
				TextColor = 0xEA9AF6u,
				StringID = "menu.common_rewards",
				Filters = TextColors.LightBlueShadowLarge
			};
			mc_rewardsHolder.AddChild(tf_rewards);

			btn_redirection = new SimpleButton(commonButton.btn_large)
			{
				Name = "btn_redirection",
				X = 335,
				Y = 640,
				LabelID = "menu.common_btn_go"
			};
			mc_guideHolder.AddChild(btn_redirection);

			mc_rightArrow = new BitmapBase(commonButton.btn_right_arrow)
			{
				Name = "mc_rightArrow",
				X = 1998,
				Y = 154,
				ScaleX = 0.5f,
				ScaleY = 0.5f
			};
			AddChild(mc_rightArrow);

			// The mask starts 20 px into the 1490-wide view rectangle and is 1470 wide, the same
			// width as the guide background.
			var tabsMask = new Rectangle(20f, 0f, 1470f, 203f);
			var tabsViewRect = new Rectangle(0f, 0f, 1490f, 203f);
			list_tabs = new ScrollableListBase(ListStrategies.Horizontal, typeof(CommonTabButton), tabsMask, tabsViewRect, 1f, 1, 0f, -5f)
			{
				Name = "list_tabs",
				PreventsTouchEndPropagation = false,
				X = 510,
				Y = 118
			};
			list_tabs.AddMask(tabsMask);
			list_tabs.CreateItemFunction = TabsItemCreationHandler;
			AddChild(list_tabs);

			mc_arrowTop = new BitmapBase(menuGacha.gacha_separator) { Name = "mc_arrowTop", X = 519, Y = 85 };
			mc_arrowTop.Center();
			// Both arrows use the same separator bitmap, and the 180-degree turn makes this one
			// point the other way.
			mc_arrowTop.RotationZ = 180;
			mc_guideHolder.AddChild(mc_arrowTop);

			mc_arrowBottom = new BitmapBase(menuGacha.gacha_separator) { Name = "mc_arrowBottom" };
			mc_arrowBottom.Center();
			mc_arrowBottom.X = 519;
			// This is the default position with no redirect button; RefreshGuide moves it to 625
			// when the button is shown.
			mc_arrowBottom.Y = 745;
			mc_guideHolder.AddChild(mc_arrowBottom);

			var mask = new Rectangle(0, -38, 480, 975);
			list_topics = new ScrollableListBase(ListStrategies.Vertical, typeof(CommonTabButton), mask, mask, verticalSpacing: -10)
			{
				Name = "list_topics",
				PreventsTouchEndPropagation = false,
				X = 11,
				Y = 172
			};
			list_topics.AddMask(mask);
			list_topics.CreateItemFunction = TopicsItemCreationHandler;
			AddChild(list_topics);
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		/// <summary>
		/// list_hints is null until the first RefreshGuide, hence the check. Its Scroll handler is
		/// not attached here; RefreshGuide attaches it to each new list and leaves it attached.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
			list_tabs.ItemData += TabsItemDataHandler;
			list_tabs.TouchMove += TabsTouchMoveHandler;
			list_tabs.ItemSelect += TabsItemSelectHandler;
			list_tabs.ItemDeselect += TabsItemDeselectHandler;
			list_topics.ItemSelect += TopicsItemSelectHandler;
			list_topics.ItemDeselect += TopicsItemDeselectHandler;
			list_topics.ItemData += TopicsItemDataHandler;
			if (list_hints != null)
				list_hints.ItemData += HintsItemDataHandler;
			btn_redirection.TouchEnd += RedirectionTouchEndHandler;
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
			list_tabs.ItemData -= TabsItemDataHandler;
			list_tabs.TouchMove -= TabsTouchMoveHandler;
			list_tabs.ItemSelect -= TabsItemSelectHandler;
			list_tabs.ItemDeselect -= TabsItemDeselectHandler;
			list_topics.ItemSelect -= TopicsItemSelectHandler;
			list_topics.ItemDeselect -= TopicsItemDeselectHandler;
			list_topics.ItemData -= TopicsItemDataHandler;
			if (list_hints != null)
				list_hints.ItemData -= HintsItemDataHandler;
			btn_redirection.TouchEnd -= RedirectionTouchEndHandler;
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);

			// Topics are loaded only once while IsDataUpToDate stays true. With zero topics
			// nothing is selected, so the tabs and hints are never built.
			if (!IsDataUpToDate)
			{
				list_topics.ItemCount = Root.GetBridge<PlayerGuideBridge>().GetGuideTopicsCount();

				if (list_topics.ItemCount > 0)
					list_topics.SelectedIndex = 0;

				IsDataUpToDate = true;
			}
		}


		/// <summary>
		/// Builds one topic row. Its label is "guide." plus the title string of the bridge topic at
		/// the same index.
		/// </summary>
		private DisplayObject TopicsItemCreationHandler(int itemIndex, object[] args)
		{
			var itemView = new CommonTabButton(menuGuide.guide_frame_topic, menuGuide.guide_frame_topic_selected)
			{
				Name = "item_" + itemIndex
			};
			itemView.AssetSelected.X = -20;
			itemView.AssetSelected.Y = -24;
			itemView.RefreshText();
			itemView.Textfield.FontName = "BebasNeue";
			itemView.Textfield.FontSize = 60;
			itemView.Textfield.TextColor = 0xEA9AF6u;
			itemView.Textfield.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Center;
			itemView.Textfield.X = 43;
			itemView.Textfield.Width = 400;
			itemView.LabelID = "guide." + Root.GetBridge<PlayerGuideBridge>().GetGuideTopicByIndex(itemIndex).TopicTitleString;

			// The touch area is set to the selected frame's bounds, including its (-20, -24)
			// offset, so the whole highlighted frame responds to touches.
			itemView.HitBounds = itemView.AssetSelected.GetBounds(itemView);
			itemView.SfxTouchEnd = "sfx_ui_tabs";

			return itemView;
		}

		private void TopicsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton tabButton)
				tabButton.IsSelected = true;

			_selectedTopicIndex = e.ItemIndex;
			RefreshTabs();
		}

		private void TopicsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton tabButton)
			{
				tabButton.IsSelected = false;
				// Puts back the text color the row was created with.
				tabButton.Textfield.TextColor = 0xEA9AF6U;
			}
		}

		private void TopicsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton tabButton)
				tabButton.IsSelected = _selectedTopicIndex == e.ItemIndex;
		}

		private DisplayObject TabsItemCreationHandler(int itemIndex, object[] args)
		{
			var itemView = new CommonTabButton(commonMisc.tab_normal, commonMisc.tab_selected)
			{
				Name = "item_" + itemIndex
			};

			// Both tab bitmaps are flipped by a 180-degree X rotation, then shifted by their own
			// width and height so they still cover the button's area. The selected bitmap also
			// subtracts its container's offset.
			itemView.AssetBackground.Bitmap.RotationX = itemView.AssetSelected.Bitmap.RotationX = 180;
			itemView.AssetBackground.Bitmap.X = itemView.AssetBackground.Bitmap.Width;
			itemView.AssetBackground.Bitmap.Y = itemView.AssetBackground.Bitmap.Height;
			itemView.AssetSelected.Bitmap.X = itemView.AssetSelected.Bitmap.Width - itemView.AssetSelected.X;
			itemView.AssetSelected.Bitmap.Y = itemView.AssetSelected.Bitmap.Height - itemView.AssetSelected.Y;

			itemView.SfxTouchEnd = "sfx_ui_tabs";

			return itemView;
		}

		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			var itemView = e.DisplayItem as CommonTabButton;
			itemView.LabelID = "guide." + CurrentTopic.Tabs.ElementAtOrDefault(e.ItemIndex)?.TabTitleString ??
			                   string.Concat(CurrentTopic.Id, e.ItemIndex);
			// Selection is read from list_tabs.SelectedIndex, not from a stored field, so recycled
			// rows match the list's current state.
			itemView.IsSelected = list_tabs.SelectedIndex == e.ItemIndex;
		}

		/// <summary>
		/// Every tab selection rebuilds the hints panel for the newly selected tab.
		/// </summary>
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton tabButton)
				tabButton.IsSelected = true;

			RefreshGuide();
		}

		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
			if (e.DisplayItem is CommonTabButton tabButton)
				tabButton.IsSelected = false;
		}

		private void TabsTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
			// Dims the right arrow to 40% once the tab strip has scrolled to its end.
			mc_rightArrow.Alpha = list_tabs.AtEnd ? 0.4f : 1f;
		}

		/// <summary>
		/// Row i shows paragraph i of CurrentTab, prefixed with "guide.". Rows are left unchanged
		/// when there is no tab or it has no paragraphs.
		/// </summary>
		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			if (!(e.DisplayItem is PlayerGuideHintItem hintItem))
				return;

			if (CurrentTab == null)
				return;

			if (CurrentTab.ParagraphStrIds == null || CurrentTab.ParagraphStrIds.Length == 0)
				return;

			var strId = CurrentTab.ParagraphStrIds.ElementAtOrDefault(e.ItemIndex);
			hintItem.SetText("guide." + strId);
		}

		/// <summary>
		/// The button is shown only when CurrentTab.Redirect is non-empty, as set in RefreshGuide.
		/// </summary>
		private void RedirectionTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.GetBridge<LiveOpsBridge>().Redirect(CurrentTab.Redirect);
		}

		/// <summary>
		/// When the content is shorter than the mask, both arrows are hidden. Otherwise each arrow
		/// shows while more content lies in its direction; for example, 900 px of text in a 630 px
		/// mask at the top shows only the bottom arrow.
		/// </summary>
		private void TextScrollHandler(object sender, ScrollEventArgs e)
		{
			if (list_hints.Holder.Height < list_hints.ListMask.Height)
			{
				mc_arrowBottom.Visible = mc_arrowTop.Visible = false;
				return;
			}

			mc_arrowTop.Visible = !list_hints.AtBeginning;
			mc_arrowBottom.Visible = !list_hints.AtEnd;
		}

		/// <summary>
		/// The index is cleared first so that setting 0 again counts as a new selection even when
		/// the previous topic also had tab 0 selected. This lets the tab select handler rebuild the
		/// guide for the new topic.
		/// </summary>
		private void RefreshTabs()
		{
			list_tabs.SelectedIndex = -1;
			CurrentTopic = Root.GetBridge<PlayerGuideBridge>().GetGuideTopicByIndex(list_topics.SelectedIndex);
			list_tabs.ItemCount = CurrentTopic.Tabs.Count;
			list_tabs.SelectedIndex = 0;

			// The arrow appears only when the tabs overflow the strip; for example, 7 tabs with 5
			// visible shows it.
			mc_rightArrow.Visible = list_tabs.ItemCount > list_tabs.VisibleItems;
			mc_rightArrow.Alpha = list_tabs.AtEnd ? 0.4f : 1f;
		}

		private void RefreshGuide()
		{
			// ElementAtOrDefault gives null for a negative or out-of-range index, and the else
			// branch below then hides the panel.
			CurrentTab = CurrentTopic.Tabs.ElementAtOrDefault(list_tabs.SelectedIndex);


			if (list_hints != null)
			{
				// The old list is detached from the display tree and its handlers are removed, so
				// it no longer responds once the new list replaces it.
				list_hints.Parent?.RemoveChild(list_hints);
				list_hints.ItemData -= HintsItemDataHandler;
				list_hints.Scroll -= TextScrollHandler;
			}

			// The 8192-tall rectangle centered on y = 0 lets content grow in height; hintsMask
			// sets the visible 830 x 630 area.
			var mask = new Rectangle(0, -4096, 830, 8192);
			var hintsMask = new Rectangle(0, 0, 830, 630);
			var viewRectangle = new Rectangle(-100, 0, 900, 630);
			list_hints = new ScrollableListBase(ListStrategies.Vertical, typeof(PlayerGuideHintItem),
				mask, hintsMask, verticalSpacing: 35)
			{
				Name = "list_hints",
				X = 162,
				Y = 100
			};

			list_hints.AddMask(viewRectangle);
			list_hints.ItemData += HintsItemDataHandler;
			list_hints.Scroll += TextScrollHandler;

			// Index 1 places the hints directly above the background, which was the first child
			// added to mc_guideHolder.
			mc_guideHolder.AddChildAt(list_hints, 1);

			if (CurrentTab != null)
			{
				list_hints.Visible = true;
				// Creates one row per paragraph id.
				list_hints.ItemCount = CurrentTab.ParagraphStrIds.Length;

				mc_reward_01.ImagePath = CurrentTab.ImgPath1;
				mc_reward_02.ImagePath = CurrentTab.ImgPath2;
				tf_rewards.StringID = CurrentTab.TabImgTitleString;
				// Rewards are shown only when both image paths are set.
				mc_rewardsHolder.Visible = !string.IsNullOrEmpty(CurrentTab.ImgPath1) &&
				                           !string.IsNullOrEmpty(CurrentTab.ImgPath2);

				if (!string.IsNullOrEmpty(CurrentTab.Redirect))
				{
					btn_redirection.Visible = true;
					// With the button shown, the viewport shrinks from 630 to 510. The bottom
					// arrow moves up by the same 120 px, from 745 to 625, leaving room for the
					// button at y = 640.
					list_hints.ViewBounds = new Rectangle(0, 0, list_hints.ListBounds.Width, 510);
					list_hints.ListMask.Height = list_hints.Hitzone.Height = 510;
					mc_arrowBottom.Y = 625;
				}
				else
				{
					btn_redirection.Visible = false;
					list_hints.ViewBounds = new Rectangle(0, 0, list_hints.ListBounds.Width, 630);
					list_hints.ListMask.Height = list_hints.Hitzone.Height = 630;
					mc_arrowBottom.Y = 745;
				}
			}
			else
			{
				list_hints.Visible = btn_redirection.Visible = mc_rewardsHolder.Visible = false;
			}

			// A new list starts at its top, so the top arrow is hidden. The bottom arrow shows
			// only when the content is taller than the mask; for example, 800 px of content in a
			// 510 px mask shows it.
			mc_arrowTop.Visible = false;
			mc_arrowBottom.Visible = list_hints.Holder.Height > list_hints.ListMask.Height;
		}
	}
}
