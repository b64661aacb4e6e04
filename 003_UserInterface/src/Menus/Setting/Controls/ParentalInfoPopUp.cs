/*
 * Displays a popup with a title, a scrollable list of text lines, a scroll indicator and an OK
 * button. Assigning TextLines measures each raw line in a text item built the same way as the
 * list's items. Entries that wrap are split into one string per rendered line, and the list's item
 * count is set from the result. The list then asks for each item through ItemData, which fills it
 * from those split lines. Scroll events move the indicator, and the OK button removes the popup
 * from its parent.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using static UserInterface.Config.Global;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;
using System.Collections.Generic;

namespace UserInterface.Menus.Setting.Controls
{
    public class ParentalInfoPopUp : PopUp
    {
        public string[] TextLines
        {
            get { return _rawLines; }
            // A null value only clears the raw lines and leaves the previous split lines and item
            // count unchanged.
            set
            {
                _rawLines = value;
                if (_rawLines != null)
                {
                    // The measuring item comes from the same create handler as the list items,
                    // with width 1240, font size 30 and multiline, so it wraps where a list row
                    // would.
                    TextBase tbase = TextItemCreateHandler(0, null) as TextBase;
                    _lines = new List<string>();
                    for (int i = 0; i < _rawLines.Length; i++)
                    {
                        tbase.HtmlText = _rawLines[i];
                        // A line that fits on one row is kept whole. Otherwise, for example, an
                        // entry that wraps to three rows becomes three list entries, each cut out
                        // with that row's CharIndex and CharCount.
                        if (tbase.NumLines == 1)
                        {
                            _lines.Add(_rawLines[i]);
                        }
                        else
                        {
                            for (int j = 0; j < tbase.NumLines; j++)
                            {
                                string tempLine = _rawLines[i].Substring(tbase.LineMetrics[j].CharIndex, tbase.LineMetrics[j].CharCount);
                                _lines.Add(tempLine);
                            }
                        }
                    }
                    // Each list row then holds exactly one rendered line, and TextItemDataHandler
                    // indexes the split lines by this count.
                    list_text.ItemCount = _lines.Count;
                }
            }
        }

        public ParentalInfoPopUp(string title = "menu.settings_parental_info")
        {
            BlockerAlpha = 0.85f;

            mc_background = new NineSliceBase(menuPopup.popup_strechable, 1400, 850, 2);
            mc_background.Name = "mc_background";
            mc_content.AddChild(mc_background);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 80;
            tf_title.TextColor = 0xD0D6F5u;
            tf_title.MouseEnabled = false;
            tf_title.Y = 80;
            tf_title.Width = mc_background.Width;
            tf_title.StringID = title;
            mc_content.AddChild(tf_title);

            Rectangle listBounds = new Rectangle(0, 0, 1300, 490);
            TopAlignedList strategy = new TopAlignedList();

            // A single column fills the 1300 by 490 bounds, with items stacked from the top.
            ListSettings l_settings = new ListSettings(strategy, typeof(TextBase), listBounds, listBounds, 1, 1, 0, 0, false, 0, 0, 0, 0);
            list_text = new ScrollableListBase(l_settings);
            list_text.Name = "list_text";
            list_text.X = 50;
            list_text.Y = 190;
            list_text.AddMask();
            // This must be set before TextLines is assigned, because the setter creates its
            // measuring item through this handler.
            list_text.CreateItemFunction = TextItemCreateHandler;
            mc_content.AddChild(list_text);

            btn_close = new SimpleButton(commonButton.btn_large, true);
            btn_close.Name = "btn_close";
            btn_close.LabelID = "menu.common_btn_ok";
            btn_close.SfxTouchEnd = "sfx_ui_confirm";
            btn_close.X = mc_background.Width * 0.5f;
            btn_close.Y = 760;
            mc_content.AddChild(btn_close);

            mc_scrollIndicator = new SimpleScrollIndicator(8, 9);
            mc_scrollIndicator.Name = "mc_scrollIndicator";
            // The track is 480 tall, which is the list height minus 10, and it starts at the same
            // Y as the list.
            mc_scrollIndicator.Track = Draw.DrawRectangle(0, 0, 8, list_text.ListBounds.Height - 10, 0x21273Du, null);
            mc_scrollIndicator.Thumb = new BitmapBase(commonMisc.scrolling01);
            mc_scrollIndicator.MouseChildren = false;
            mc_scrollIndicator.MouseEnabled = false;
            mc_scrollIndicator.X = 1320;
            mc_scrollIndicator.Y = 190;
            mc_scrollIndicator.FixesThumbHeight = true;
            mc_content.AddChild(mc_scrollIndicator);

            // The popup is centred on the screen only after all children are added, so the
            // content's Width and Height include them.
            mc_content.X = Master.Center.X - mc_content.Width * 0.5f;
            mc_content.Y = Master.Center.Y - mc_content.Height * 0.5f;
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            list_text.Scroll += TextScrollHandler;
            list_text.ItemData += TextItemDataHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
            list_text.Scroll -= TextScrollHandler;
            list_text.ItemData -= TextItemDataHandler;
        }

        /// <summary>
        /// Builds each list row from the list's default item with left-aligned, multiline Roboto
        /// text 1240 wide.
        /// </summary>
        private DisplayObject TextItemCreateHandler(int itemIndex, object[] args)
        {
            TextBase item = list_text.DefaultCreateItemFunction(itemIndex, args) as TextBase;
            item.Align = TextFormatAlign.Left;
            item.FontName = "Roboto";
            item.FontSize = 30;
            item.Multiline = true;
            item.AntiSpillType = AntiSpillType.Local;
            item.Width = 1240;
            return item;
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Parent != null)
                Parent.RemoveChild(this);
        }

        private void TextScrollHandler(object sender, ScrollEventArgs e)
        {
            // The indicator is hidden once Percent reaches 1 or the list is empty.
            if (e.Percent >= 1 || list_text.ItemCount == 0)
            {
                mc_scrollIndicator.Visible = false;
            }
            else
            {
                mc_scrollIndicator.SetProperties(0, e.MaxPosition, e.Percent);
                // At either end the thumb snaps to 0 or MaxPosition. Otherwise it moves opposite
                // to the vertical scroll delta.
                if (list_text.AtBeginning)
                    mc_scrollIndicator.SetPosition(0);
                else if (list_text.AtEnd)
                    mc_scrollIndicator.SetPosition(e.MaxPosition);
                else
                    mc_scrollIndicator.SetPosition(mc_scrollIndicator.Position - e.DeltaPos.Y);
                mc_scrollIndicator.RefreshThumb();
                mc_scrollIndicator.Visible = true;
            }
        }

        protected void TextItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            TextBase item = e.DisplayItem as TextBase;
            item.HtmlText = _lines[e.ItemIndex];
            e.DisplayItem = item;
        }

        private string[] _rawLines;
        private List<string> _lines;
        private NineSliceBase mc_background;
        private TextBase tf_title;
        private ScrollableListBase list_text;
        private SimpleScrollIndicator mc_scrollIndicator;
        private SimpleButton btn_close;
    }
}
