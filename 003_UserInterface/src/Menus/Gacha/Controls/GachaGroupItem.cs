/*
 * Builds and runs one slanted panel for a group of GachaVO entries: artwork, title and description
 * texts, a chance badge, currency and shard counters, a countdown timer and two payment lists. The
 * constructor builds the whole display tree once. Assigning GachaGroupVO runs RefreshData, which
 * fills texts, images, tints and the chance total from the group's first entry. Setting IsOpen and
 * then calling RefreshDisplay switches between the collapsed and expanded layouts, sets list item
 * counts and restarts or stops the timer. The BgWidth setter redraws the size-dependent shapes,
 * and taps on the transparent close surface either raise OnClose or are sent on as a tap from the
 * item.
 */
namespace UserInterface.Menus.Gacha.Controls
{
    using System;
    using System.Linq;
    using Game;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Controls.List;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Assets;
    using UserInterface.Bridges.Gacha;
    using UserInterface.Bridges.Gacha.VO;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Components;
    using UserInterface.Config;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Managers;
    using UserInterface.Menus.Controls.CommonMisc;
    using UserInterface.Utilities;

    public class GachaGroupItem : Sprite
    {
        /// <summary>
        /// Width limits for the panel; _bgWidth starts at the minimum, and the constructor sizes
        /// every shape from that value before any BgWidth assignment.
        /// </summary>
        internal static float BG_WIDTH_MAX = 1484;
        internal static float BG_WIDTH_MIN = 576;
        public event EventDelegate OnClose;
        private bool _isOpen;
        private float _bgWidth = BG_WIDTH_MIN;
        /// <summary>
        /// Panel height, fixed at 846; the background is drawn 18 larger (864) to leave a 9-pixel
        /// margin.
        /// </summary>
        private float _bgHeight = 846;
        private GachaGroupVO _gachaGroupVO;
        private Sprite mc_holder;
        private Sprite mc_background;
        private Sprite mc_mask;
        private Sprite mc_frame;
        private Sprite mc_notice;
        private BitmapBase mc_bitmap;
        private BitmapBase mc_noticeBg;
        private TextBase tf_chanceNum;
        private TextBase tf_groupDesc;
        private TextBase tf_gachaName;
        private TextBase tf_gachaDesc;
        private Sprite mc_mainCurrencyHolder;
        private ImageLoaderBase mc_mainCurrency;
        private TextBase tf_mainCurrencyLabel;
        private TextBase tf_mainCurrencyValue;
        private ScrollableListBase list_gachaPayment;
        private ScrollableListBase list_championShardsGachaPayment;
        private Sprite mc_shardAmountHolder;
        private ImageLoaderBase mc_shardIcon;
        private TextBase tf_shardAmount;
        private BitmapBase mc_shardBackground;
        private Sprite btn_close;
        private GachaStarDisplay mc_gachaStarDisplay;
        private SimpleButton btn_hint;
        private TextBase tf_reset;
        private Sprite mc_timerHolder;
        private TimerText tf_timer;
        private BitmapBase mc_timerLabelBg;
        
        /// <summary>
        /// Setting the width clears and redraws the background and mask, stretches the frame, moves
        /// the chance badge, shears the background again and makes the item visible.
        /// </summary>
        public float BgWidth
        {
            get { return _bgWidth; }
            set
            {
                _bgWidth = value;
                mc_background.Graphics.Clear();
                mc_mask.Graphics.Clear();
                // Drawn 18 wider and taller; with the -9 offset from the constructor this leaves 9
                // pixels on each side, e.g. width 576 gives a 594 by 864 background.
                Draw.DrawRectangleWithOutline(0, 0, _bgWidth + 18, _bgHeight + 18, 0xCC231A3B, 0xCC231A3B, 2, true, mc_background);

                Draw.DrawRectangle(_bgWidth, _bgHeight, 0x00000000, mc_mask);
                
                ((NineSliceBase)mc_frame).ResizedWidth = _bgWidth + 70;
                // Keeps the badge at the right edge, e.g. width 576 puts it at X 571.
                mc_notice.X = _bgWidth - 5;

                Matrix matrix;

                // The shear factor is tan(-0.07853982), about -0.0787, written into M12; the
                // constructor applies the same factor to the mask, close surface and list masks,
                // but this setter re-applies it only to the background.
                float angleRad = 0.07853982f;
                angleRad = (float)Math.Tan((-angleRad));
                matrix = mc_background.Matrix;
                matrix.M12 = angleRad;
                mc_background.Matrix = matrix;
                Visible = true;
            }
        }

        /// <summary>
        /// Open state, read by RefreshDisplay and the close handler; changing it has no visible
        /// effect until RefreshDisplay runs.
        /// </summary>
        public bool IsOpen
        {
            set
            {
                // Reads the old value before it is replaced, so UpdatesDisplay is true only when
                // the item was closed before this assignment: closed to open gives true, open to
                // closed or open to open gives false.
                UpdatesDisplay = !_isOpen;
                _isOpen = value;
            }
            get { return _isOpen; }
        }
        
        /// <summary>
        /// The setter refreshes the texts and images at once, so the value must not be null and its
        /// GachaList must exist.
        /// </summary>
        public GachaGroupVO GachaGroupVO
        {
            set
            {
                _gachaGroupVO = value;
                RefreshData();
            }
            get { return _gachaGroupVO; }
        }

        public Sprite CloseButton
        {
            get { return btn_close; }
            set { btn_close = value; }
        }

        /// <summary>
        /// Only the IsOpen setter writes this.
        /// </summary>
        public bool UpdatesDisplay { get; private set; }

        /// <summary>
        /// Exposes the description text field on the right side of the panel.
        /// </summary>
        public TextBase AssetGachaTip
        {
            get
            {
                return this.tf_gachaDesc;
            }
            private set
            {
                
            }
        }

        /// <summary>
        /// Needs GachaGroupVO to be set. Any type other than Regular returns the shard list, not
        /// only ChampionShards.
        /// </summary>
        public ScrollableListBase ListGachaPayModes
        {
            get
            {
                if (_gachaGroupVO.Type != GachaGroupType.Regular)
                {
                    return list_championShardsGachaPayment;
                }
                return list_gachaPayment;
            }
        }

        
        /// <summary>
        /// Builds the display tree once. Children added later draw above earlier ones, which is why
        /// the order of AddChild calls matters.
        /// </summary>
        public GachaGroupItem()
        {
            mc_holder = new Sprite();
            mc_holder.Name = "mc_holder";
            // Panel content goes into mc_holder. The frame and the chance badge are added to the
            // item itself after it, so they always draw above everything in mc_holder.
            AddChild(mc_holder);
            
            // draw background

            mc_mask = Draw.DrawRectangle(_bgWidth, _bgHeight, 0x00000000);
            // The mask never takes input, so taps pass through it to the close surface and lists.
            mc_mask.MouseEnabled = false;
            mc_mask.MouseChildren = false;
            mc_mask.Name = "mc_mask";
            mc_holder.AddChild(mc_mask);
            
            mc_background = Draw.DrawRectangleWithOutline(0, 0, _bgWidth + 18, _bgHeight + 18, 0xCC231A3B, 0xCC231A3B, 2, true);
            mc_background.Name = "mc_background";
            // The -9 offset centers the 18-pixel-larger background on the 0,0 origin of the mask.
            mc_background.X = -9;
            mc_background.Y = -9;
            mc_holder.AddChild(mc_background);

            mc_bitmap = new BitmapBase();
            mc_bitmap.Name = "mc_bitmap";
            mc_bitmap.X = -60;
            mc_bitmap.Y = -10;
            // Clips the artwork to the sheared panel rectangle; btn_hint uses the same mask.
            mc_bitmap.Mask = mc_mask;
            mc_bitmap.MouseChildren = false;
            mc_bitmap.MouseEnabled = false;
            mc_holder.AddChild(mc_bitmap);
            
            Sprite mc_separator = new BitmapBase(Assets.menuGacha.gacha_separator);
            mc_separator.Name = "mc_separator";
            mc_separator.X = 57;
            mc_separator.Y = 137;
            mc_holder.AddChild(mc_separator);

            tf_groupDesc = new TextBase();
            tf_groupDesc.Name = "tf_groupDesc";
            tf_groupDesc.X = 20;
            tf_groupDesc.Y = 150;
            tf_groupDesc.Width = 520;
            tf_groupDesc.Height = 100;
            tf_groupDesc.Align = TextFormatAlign.Center;
            tf_groupDesc.FontName = "Roboto-Bold";
            tf_groupDesc.FontSize = 30;
            tf_groupDesc.TextColor = 0x808CFE;
            tf_groupDesc.Text = "Lorem ipsum dolor sit amet, \n consectetuer adipiscing.";
            tf_groupDesc.Multiline = true;
            mc_holder.AddChild(tf_groupDesc);

            tf_gachaName = new TextBase();
            tf_gachaName.Name = "tf_gachaName";
            tf_gachaName.Width = _bgWidth;
            tf_gachaName.X = -11;
            tf_gachaName.Y = 82;
            // Arabic text is raised 18 pixels, from Y 82 to 64.
            if (LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode)
            {
                tf_gachaName.Y -= 18;
            }
            tf_gachaName.FontName = "BebasNeue";
            tf_gachaName.FontSize = 80;
            tf_gachaName.TextColor = 0xEAECF6;
            // Replaces the width set above with the background width, 594 at construction.
            tf_gachaName.Width = mc_background.Width;
            tf_gachaName.IsUpperCase = true;
            mc_holder.AddChild(tf_gachaName);

            tf_gachaDesc = new TextBase();
            tf_gachaDesc.Name = "tf_gachaDesc";
            tf_gachaDesc.X = 650;
            tf_gachaDesc.Y = 112;
            tf_gachaDesc.Width = 700;
            tf_gachaDesc.Height = 100;
            tf_gachaDesc.Align = TextFormatAlign.Left;
            tf_gachaDesc.FontName = "Roboto-Bold";
            tf_gachaDesc.FontSize = 30;
            tf_gachaDesc.TextColor = 0x808CFE;
            tf_gachaDesc.Multiline = true;
            mc_holder.AddChild(tf_gachaDesc);

            mc_gachaStarDisplay = new GachaStarDisplay();
            mc_gachaStarDisplay.Name = "mc_gachaStarDisplay";
            mc_gachaStarDisplay.Visible = false;
            mc_holder.AddChild(mc_gachaStarDisplay);

            // The frame is 70 wider than the panel and shifted 68 left, and it is added to the
            // item, not to mc_holder, so it overlays the content.
            mc_frame = new NineSliceBase(Assets.menuGacha.gacha_img_border, _bgWidth + 70, _bgHeight, 2);
            mc_frame.Name = "mc_cover";
            mc_frame.X = -68;
            mc_frame.MouseChildren = false;
            mc_frame.MouseEnabled = false;
            // This first tint is replaced by the entry's FrameColor in RefreshData.
            Colorize.Tint(mc_frame, 0x44428A, 100);
            AddChild(mc_frame);

            // ------- Shard related UI -------

            mc_shardAmountHolder = new Sprite();
            mc_shardAmountHolder.Name = "mc_shardAmountHolder";
            mc_shardAmountHolder.X = 10;
            mc_shardAmountHolder.Y = 730;
            // Only the collapsed branch of RefreshDisplay shows this holder, and only for Regular
            // groups whose first entry uses a shard currency.
            mc_shardAmountHolder.Visible = false;
            mc_holder.AddChild(mc_shardAmountHolder);

            mc_shardBackground = new BitmapBase(Assets.menuGacha.gacha_bg_token);
            mc_shardBackground.Name = "mc_shardBg";
            mc_shardBackground.X = -78;
            mc_shardBackground.Y = -50;
            mc_shardBackground.Width = 600;
            mc_shardAmountHolder.AddChild(mc_shardBackground);

            tf_shardAmount = new TextBase();
            tf_shardAmount.Name = "tf_shardAmount";
            tf_shardAmount.X = 210;
            tf_shardAmount.Y = 56;
            tf_shardAmount.Width = 250;
            tf_shardAmount.FontName = "BebasNeue";
            tf_shardAmount.FontSize = 50;
            tf_shardAmount.TextColor = 0xEAECF6;
            tf_shardAmount.Align = TextFormatAlign.Left;
            mc_shardAmountHolder.AddChild(tf_shardAmount);
            
            mc_shardIcon = new ImageLoaderBase(120, 120);
            mc_shardIcon.Name = "mc_shardIcon";
            mc_shardIcon.X = 90;
            mc_shardIcon.Y = -10;
            mc_shardAmountHolder.AddChild(mc_shardIcon);

            // ------- Main currency -------
            mc_mainCurrencyHolder = new Sprite();
            mc_mainCurrencyHolder.Name = "mc_mainCurrencyHolder";
            mc_mainCurrencyHolder.X = 810;
            mc_mainCurrencyHolder.Y = 268;
            mc_holder.AddChild(mc_mainCurrencyHolder);
            
            BitmapBase mc_mainCurrencyBg = new BitmapBase(Assets.menuGacha.gacha_bg_currency);
            mc_mainCurrencyBg.Name = "mc_mainCurrencyBg";
            mc_mainCurrencyHolder.AddChild(mc_mainCurrencyBg);

            tf_mainCurrencyValue = new TextBase();
            tf_mainCurrencyValue.Name = "tf_mainCurrencyValue";
            tf_mainCurrencyValue.X = 345;
            tf_mainCurrencyValue.Y = 56;
            tf_mainCurrencyValue.Width = 110;
            tf_mainCurrencyValue.FontName = "BebasNeue";
            tf_mainCurrencyValue.FontSize = 80;
            tf_mainCurrencyValue.TextColor = 0xEAECF6;
            tf_mainCurrencyValue.Align = TextFormatAlign.Left;
            mc_mainCurrencyHolder.AddChild(tf_mainCurrencyValue);

            tf_mainCurrencyLabel = new TextBase();
            tf_mainCurrencyLabel.Name = "tf_mainCurrencyLabel";
            tf_mainCurrencyLabel.X = 20;
            tf_mainCurrencyLabel.Y = 53;
            tf_mainCurrencyLabel.Width = 210;
            tf_mainCurrencyLabel.FontName = "Roboto";
            tf_mainCurrencyLabel.FontSize = 30;
            tf_mainCurrencyLabel.TextColor = 0xEAECF6;
            tf_mainCurrencyLabel.Align = TextFormatAlign.Right;
            // Text comes from the string id, and RefreshData sets its color.
            tf_mainCurrencyLabel.StringID = "menu.summon_you_have";
            mc_mainCurrencyHolder.AddChild(tf_mainCurrencyLabel);

            mc_mainCurrency = new ImageLoaderBase(-70, -70, 140, 140);
            mc_mainCurrency.Name = "mc_mainCurrency";
            mc_mainCurrency.X = 290;
            mc_mainCurrency.Y = 50;
            mc_mainCurrencyHolder.AddChild(mc_mainCurrency);

            // A transparent rectangle the size of the panel, used as the tap surface for open and
            // close. It is added before the lists, so the lists sit above it and get their own
            // taps.
            btn_close = Draw.DrawRectangleWithOutline(0, 0, _bgWidth, _bgHeight, 0x00000000, 0x00000000, 0, false);
            btn_close.Name = "btn_close";
            mc_holder.AddChild(btn_close);
            
            Matrix m;
            // Same shear factor as in BgWidth, about -0.0787, applied to the mask, background and
            // close surface so that they slant together.
            float angle = 0.07853982f;
            angle = (float)Math.Tan((-angle));
             
            m = mc_background.Matrix;
            m.M12 = angle;
            mc_background.Matrix = m;
            
            m = mc_mask.Matrix;
            m.M12 = angle;
            mc_mask.Matrix = m;

            m = btn_close.Matrix;
            m.M12 = angle;
            btn_close.Matrix = m;

            SlidingListAlignStrategy listGachaItemStrategy = new SlidingListAlignStrategy();
            listGachaItemStrategy.SlidingFactor = -0.09f;
            ListSettings listSettings = new ListSettings(listGachaItemStrategy, typeof(GachaPaymentItem),
                new Rectangle(120, 0, 910, 441), new Rectangle(120, 0, 910, 441), 1, 1, -5, 0, false,
                0.1f, 0.1f, 0.75f, 20);
            list_gachaPayment = new ScrollableListBase(listSettings);
            list_gachaPayment.PreventsTouchEndPropagation = false;
            list_gachaPayment.Name = "list_gachaPayment";
            list_gachaPayment.X = 520;
            list_gachaPayment.Y = 399;
            // Each list item is filled with GachaList at its index, so ItemCount, set in
            // RefreshDisplay, must not exceed GachaList.Count.
            list_gachaPayment.ItemData += GachaPaymentItemDataHandler;

            // The list's "hitzone" child is redrawn and sheared like the panel, then used as the
            // mask for its "holder" child, so scrolled items are clipped along the slant.
            Sprite mc_mask2 = (Sprite) list_gachaPayment.GetChildByName("hitzone");
            Draw.DrawRectangle(110, 0, 910, 701, 0x00000000, mc_mask2);
            mc_mask2.MouseEnabled = false;
            mc_mask2.MouseChildren = false;
            mc_mask2.Name = "mc_mask";

            m = mc_mask2.Matrix;
            m.M12 = angle;
            mc_mask2.Matrix = m;

            ((Sprite) list_gachaPayment.GetChildByName("holder")).Mask = mc_mask2;
            mc_holder.AddChild(list_gachaPayment);
            // Both lists start hidden; RefreshDisplay shows the one that matches the group type
            // when the panel is open.
            list_gachaPayment.Visible = false;

            SlidingListAlignStrategy listGachaChampionShardsItemStrategy = new SlidingListAlignStrategy();
            listGachaChampionShardsItemStrategy.SlidingFactor = -0.09f;
            // A second list for ChampionShards groups, with its own item type and layout values,
            // fed from the same GachaList.
            listSettings = new ListSettings(listGachaChampionShardsItemStrategy,
                typeof(GachaChampionShardsPaymentItem), new Rectangle(0, 0, 910, 580),
                new Rectangle(0, 0, 910, 580), 1, 3, 20, 50, false,
                0.1f, 0.1f, 0.75f, 20);
            list_championShardsGachaPayment = new ScrollableListBase(listSettings);
            list_championShardsGachaPayment.PreventsTouchEndPropagation = false;
            list_championShardsGachaPayment.Name = "list_championShardsGachaPayment";
            list_championShardsGachaPayment.X = 580;
            list_championShardsGachaPayment.Y = 240;
            list_championShardsGachaPayment.ItemData += ChampionShardsGachaItemDataHandler;

            mc_mask2 = (Sprite) list_championShardsGachaPayment.GetChildByName("hitzone");
            Draw.DrawRectangle(-20, -10, 910, 572, 0x00000000, mc_mask2);
            mc_mask2.MouseEnabled = false;
            mc_mask2.MouseChildren = false;
            mc_mask2.Name = "mc_mask";

            m = mc_mask2.Matrix;
            m.M12 = angle;
            mc_mask2.Matrix = m;

            ((Sprite) list_championShardsGachaPayment.GetChildByName("holder")).Mask = mc_mask2;
            mc_holder.AddChild(list_championShardsGachaPayment);
            list_championShardsGachaPayment.Visible = false;
            
            // Timer UI
            mc_timerHolder = new Sprite();
            mc_timerHolder.Name = "mc_timerHolder";
            mc_holder.AddChild(mc_timerHolder);

            mc_timerLabelBg = new BitmapBase(Assets.menuGacha.gacha_timer_banner);
            mc_timerLabelBg.Name = "mc_timerLabelBg";
            mc_timerLabelBg.X = -57;
            mc_timerLabelBg.Y = 565;
            // The banner is shown only while a countdown is running and the panel is collapsed.
            mc_timerLabelBg.ScaleX = mc_timerLabelBg.ScaleY = 1.04f;
            mc_timerLabelBg.Visible = false;
            mc_timerHolder.AddChild(mc_timerLabelBg);

            tf_timer = new TimerText();
            tf_timer.Name = "tf_timer";
            // These positions match the expanded layout; RefreshDisplay resets them to 1055/828
            // when open and moves them to 195/-48 when collapsed.
            tf_timer.X = 1055;
            tf_timer.Y = 630;
            tf_timer.Textfield.Width = 250;
            tf_timer.Textfield.Height = 50;
            tf_timer.Textfield.FontName = "BebasNeue";
            tf_timer.Textfield.FontSize = 80;
            tf_timer.Textfield.TextColor = 0x71491D;
            tf_timer.IsRewinding = true;
            mc_timerHolder.AddChild(tf_timer);

            tf_reset = new TextBase();
            tf_reset.Name = "tf_reset";
            tf_reset.X = 828;
            tf_reset.Y = 630;
            tf_reset.Width = 250;
            tf_reset.Height = 50;
            tf_reset.FontName = "BebasNeue";
            tf_reset.FontSize = 50;
            tf_reset.TextColor = 0x8892C8;
            tf_reset.Align = TextFormatAlign.Right;
            tf_reset.StringID = "menu.main_left";
            mc_timerHolder.AddChild(tf_reset);

            mc_notice = new Sprite();
            mc_notice.Name = "mc_notice";
            mc_notice.ScaleX = 1.2f;
            mc_notice.ScaleY = 1.2f;
            // Starting badge position; the BgWidth setter moves it to the new width minus 5.
            mc_notice.X = 575;
            mc_notice.Y = 15;
            AddChild(mc_notice);
            
            mc_noticeBg = new BitmapBase(Assets.menuGacha.gacha_notification);
            mc_noticeBg.ScaleX = mc_noticeBg.ScaleY = .6f;
            mc_noticeBg.Center();
            mc_noticeBg.Name = "mc_noticeBg";
            mc_noticeBg.MouseChildren = false;
            mc_noticeBg.MouseEnabled = false;
            mc_notice.AddChild(mc_noticeBg);

            tf_chanceNum = new TextBase();
            tf_chanceNum.Name = "tf_chanceNum";
            tf_chanceNum.Width = mc_noticeBg.Width;
            // The badge bitmap is centered on mc_notice, so starting the text box at minus half
            // its width lines the text up over the bitmap.
            tf_chanceNum.X = mc_noticeBg.Width * -0.5f;
            tf_chanceNum.Y = -3.5f;
            tf_chanceNum.FontName = "Roboto";
            tf_chanceNum.FontSize = 30;
            tf_chanceNum.TextColor = 0xFEBDB9;
            tf_chanceNum.Width = mc_noticeBg.Width;
            mc_notice.AddChild(tf_chanceNum);

            btn_hint = new SimpleButton(commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 1345;
            btn_hint.Y = 80;
            btn_hint.Visible = false;
            // Shares mc_mask with the artwork, so the hint button is clipped to the sheared panel.
            btn_hint.Mask = mc_mask;
            mc_holder.AddChild(btn_hint);

            // The capture handler runs before the close surface and hint handlers get the event.
            CaptureTouchTap += TouchTapBlocker;
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            btn_hint.TouchEnd += HelpTouchEndHandler;
        }
                
        /// <summary>
        /// Called by the list for each visible item and gives it the entry at the item's index.
        /// </summary>
        private void GachaPaymentItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((GachaPaymentItem)e.DisplayItem).GachaVO = GachaGroupVO.GachaList[e.ItemIndex];
        }
        
        /// <summary>
        /// Same as above for the shard list; the index must stay within GachaList.
        /// </summary>
        private void ChampionShardsGachaItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            ((GachaChampionShardsPaymentItem)e.DisplayItem).GachaVO = GachaGroupVO.GachaList[e.ItemIndex];
        }
        
        /// <summary>
        /// When open, a tap on the surface raises OnClose with a non-bubbling, non-cancelable
        /// Event; when closed, it is sent on as a tap whose target is this item.
        /// </summary>
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (IsOpen)
            {
                this.OnClose?.Invoke(this, new Event(false, false));
            }
            else
            {
                DispatchTouchTap(touchEvent);
            }
        }
        
        /// <summary>
        /// During capture, this stops every tap whose target is not the item itself, so tap
        /// listeners further on get only the taps sent from the item, such as the one the close
        /// handler dispatches.
        /// </summary>
        private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
        {
            if (touchEvent.Target != this)
            {
                touchEvent.StopImmediatePropaggation();
            }
        }

        /// <summary>
        /// Opens the help page in the world's browser with the current web language code put into
        /// the address; if there is no browser, nothing happens.
        /// </summary>
        private void HelpTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            GameApplication.Instance.World.Browser?.OpenUrl(
                "https://www.games.example/{LanguageCode}/game/dungeon-hunter-champions/gacha/".Replace("{LanguageCode}",
                    LocalizationManager.GetWebLanguageCode(LocalizationManager.CurrentLanguage.LanguageCode)),
                true);
        }

        /// <summary>
        /// Fills the panel from the group, mostly from its first entry; an empty GachaList leaves
        /// the texts and images as they were, with a total of zero.
        /// </summary>
        private void RefreshData()
        {
            int totalChance = 0;
            GachaVO gachaVOToUse = _gachaGroupVO.GachaList.FirstOrDefault();

            if (_gachaGroupVO.Type == GachaGroupType.Regular)
            {
                // Regular groups start from the first entry's chance. A later entry with a
                // different currency adds its chance; one with the same currency as the first only
                // raises the total to its own chance if that is larger. Example: gold 5, gold 8,
                // gems 3 gives max(5,8)=8, then 8+3=11.
                totalChance = gachaVOToUse?.ChanceNum ?? 0;
                for (int i = 1; i < _gachaGroupVO.GachaList.Count; i++)
                {
                    GachaVO gachaVO = _gachaGroupVO.GachaList[i];
                    if (gachaVOToUse.PrimaryCurrencyId != gachaVO.PrimaryCurrencyId)
                    {
                        totalChance += gachaVO.ChanceNum;
                    }
                    else
                    {
                        totalChance = totalChance > gachaVO.ChanceNum ? totalChance : gachaVO.ChanceNum;
                    }
                }

                // For an empty Regular list the loop above does not run, so this guard only skips
                // the display updates.
                if (gachaVOToUse != null)
                {
                    // The case-insensitive "shard" test on the currency id decides whether the
                    // shard counter is filled.
                    if (gachaVOToUse.PrimaryCurrencyId.ToLower().Contains("shard"))
                    {
                        mc_shardIcon.ImagePath =
                            CurrencyData.GetCurrencyIconPath(gachaVOToUse.PrimaryCurrencyId);
                        string currencyAmountColor =
                            gachaVOToUse.CurrencyAmount >= gachaVOToUse.PrimaryCurrencyQty ? "00ff00" : "ff0000";
                        tf_shardAmount.Text =
                            $"<font color='#{currencyAmountColor}'>{gachaVOToUse.CurrencyAmount}</font>/{gachaVOToUse.PrimaryCurrencyQty}";
                    }

                    tf_gachaName.StringID = gachaVOToUse.TitleId;
                    tf_chanceNum.Text = TextUtilities.FormatNumber(totalChance, 4, 2);
                    tf_gachaDesc.StringID = gachaVOToUse.TipId;
                    tf_groupDesc.StringID = gachaVOToUse.DescriptionId;
                    tf_mainCurrencyValue.Text = gachaVOToUse.CurrencyAmount.ToString();
                    mc_mainCurrency.ImagePath =
                        CurrencyData.GetCurrencyIconPath(gachaVOToUse.PrimaryCurrencyId);

                    mc_notice.Visible = totalChance > 0;
                    // Downloaded images load by their own path; other images load from the local
                    // menu asset folder.
                    mc_bitmap.BasePath = gachaVOToUse.IsDownloadedImage ? "" : "./Menus/assets/png/";
                    mc_bitmap.LoadBitmap(gachaVOToUse.Image);
                    // FrameColor and TextColor are hex strings parsed with base 16; text that is
                    // not hex makes Convert throw.
                    Colorize.Tint(mc_frame, Convert.ToUInt32(gachaVOToUse.FrameColor, 16), 100);
                    Colorize.Tint(mc_shardBackground, Convert.ToUInt32(gachaVOToUse.FrameColor, 16), 100);
                    tf_gachaDesc.TextColor = tf_groupDesc.TextColor = tf_mainCurrencyLabel.TextColor = Convert.ToUInt32(gachaVOToUse.TextColor, 16);
                    // Replaces the -60 set in the constructor.
                    mc_bitmap.X = -95;
                    // These three ids get an extra tint of the text color, at strength 15, on top
                    // of the artwork.
                    if (gachaVOToUse.Id == "Fire" || gachaVOToUse.Id == "Nature" || gachaVOToUse.Id == "Water")
                    {
                        Colorize.Tint(mc_bitmap, Convert.ToUInt32(gachaVOToUse.TextColor, 16), 15);
                    }
                }
                
            }
            else if (gachaVOToUse != null && _gachaGroupVO.Type == GachaGroupType.ChampionShards)
            {
                // ChampionShards groups add every entry's chance with no currency check, e.g. 5, 8
                // and 3 give 16.
                totalChance = gachaVOToUse?.ChanceNum ?? 0;
                for (int i = 1; i < _gachaGroupVO.GachaList.Count; i++)
                {
                    GachaVO gachaVO = _gachaGroupVO.GachaList[i];
                    totalChance += gachaVO.ChanceNum;
                }
                
                tf_chanceNum.Text = TextUtilities.FormatNumber(totalChance, 4, 2);
                mc_notice.Visible = totalChance > 0;
                tf_gachaName.StringID = gachaVOToUse.TitleId;
                tf_gachaDesc.StringID = gachaVOToUse.TipId;
                tf_groupDesc.StringID = gachaVOToUse.DescriptionId;
                // A fixed shard image is loaded; BasePath and the currency texts keep their
                // previous values.
                mc_bitmap.LoadBitmap(Assets.menuGacha.gacha_img_shards);
                Colorize.Tint(mc_frame, Convert.ToUInt32(gachaVOToUse.FrameColor, 16), 100);
                Colorize.Tint(mc_shardBackground, Convert.ToUInt32(gachaVOToUse.FrameColor, 16), 100);
                tf_gachaDesc.TextColor = tf_groupDesc.TextColor = tf_mainCurrencyLabel.TextColor = Convert.ToUInt32(gachaVOToUse.TextColor, 16);
                mc_bitmap.X = -95;
            }

            // Stars come from the first entry for any group type, but RefreshDisplay shows them
            // only for Regular groups when open.
            if (gachaVOToUse != null)
            {
                mc_gachaStarDisplay.SetStars(gachaVOToUse.MinStar, gachaVOToUse.MaxStar);
            }
        }

        /// <summary>
        /// Applies the open or closed layout and the event timer. root is optional; without it the
        /// root manager is looked up on the stage by name.
        /// </summary>
        public void RefreshDisplay(RootManager root = null)
        {
            if (_gachaGroupVO != null)
            {
                // The hint button is shown and takes input only when open and the "gacha" hint
                // list has at least one description id; a null id list gives false.
                btn_hint.MouseChildren = btn_hint.MouseEnabled = btn_hint.Visible = IsOpen && (LocalizationManager.GetHintStringIdsList("gacha").DescID?.Count > 0);
                if (IsOpen)
                {
                    mc_gachaStarDisplay.Visible = _gachaGroupVO.Type == GachaGroupType.Regular;
                    
                    // The list that does not match the type gets zero items, so its data handler
                    // is never called.
                    list_gachaPayment.ItemCount = _gachaGroupVO.Type == GachaGroupType.Regular ? _gachaGroupVO.GachaList.Count : 0;
                    list_gachaPayment.Visible = _gachaGroupVO.Type == GachaGroupType.Regular;
                    
                    list_championShardsGachaPayment.ItemCount = _gachaGroupVO.Type == GachaGroupType.ChampionShards
                        ? _gachaGroupVO.GachaList.Count
                        : 0;
                    list_championShardsGachaPayment.Visible = _gachaGroupVO.Type == GachaGroupType.ChampionShards;
                    
                    tf_gachaDesc.Visible = true;

                    mc_mainCurrencyHolder.Visible = _gachaGroupVO.Type == GachaGroupType.Regular;
                    // The shard counter shows only in the collapsed layout.
                    mc_shardAmountHolder.Visible = false;
                    
                    tf_timer.X = 1055;
                    tf_reset.X = 828;
                    tf_timer.Textfield.TextColor = 0xFFFFFF;
                }
                else
                {
                    // The timer is hidden and stopped here; the event check below can show and
                    // resume it again.
                    mc_timerHolder.Visible = false;
                    tf_timer.StopTimer();
                        
                    mc_gachaStarDisplay.Visible = false;
                    list_gachaPayment.Visible = false;
                    tf_gachaDesc.Visible = false;
                    list_championShardsGachaPayment.Visible = false;
                    mc_mainCurrencyHolder.Visible = false;
                    // This reads the first entry, so a Regular group with an empty list shows no
                    // shard counter.
                    mc_shardAmountHolder.Visible = _gachaGroupVO.Type == GachaGroupType.Regular && _gachaGroupVO.GachaList.FirstOrDefault()?.PrimaryCurrencyId.ToLower().Contains("shard") == true;

                    // The collapsed layout moves the timer and its label left and colors the timer
                    // text to match the banner.
                    tf_timer.X = 195;
                    tf_reset.X = -48;
                    tf_timer.Textfield.TextColor = 0x71491D;
                }

                // If the item is not on a stage, root stays null and the timer section is skipped.
                if (root == null)
                {
                    root = (RootManager)Stage?.GetChildByName(Global.RootName);
                }
                
                if (root != null)
                {
                    GachaVO fgachavo = _gachaGroupVO.GachaList.FirstOrDefault();
                    GachaBridge gachaBridge = root.GetBridge<GachaBridge>();
                    // The first entry's Id is used to find a time-limited event. A group with no
                    // entries has no event.
                    TimeLimitedExclusiveSummon timeLimitedExclusiveSummon = fgachavo == null ? null : gachaBridge.Profile.GetEventById<TimeLimitedExclusiveSummon>(fgachavo.Id);

                    if (timeLimitedExclusiveSummon != null)
                    {
                        // Time left is the event end minus server time; e.g. 90 seconds left
                        // starts a 90-second countdown.
                        TimeSpan ts = timeLimitedExclusiveSummon.EndDate - gachaBridge.Profile.GetServerTime();
                        if (ts.TotalSeconds > 0)
                        {
                            mc_timerHolder.Visible = true;
                            // The banner background appears only in the collapsed layout.
                            mc_timerLabelBg.Visible = !IsOpen;
                            tf_timer.Timer = Time.FromSeconds((float) ts.TotalSeconds);
                            tf_timer.ResumeTimer();
                        }
                        else
                        {
                            // An expired event hides and stops the timer. With no matching event,
                            // the timer keeps the visibility the branch above set.
                            mc_timerHolder.Visible = false;
                            tf_timer.StopTimer();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the chance badge until the next RefreshData sets its visibility again.
        /// </summary>
        public void HideNewsIcons()
        {
            mc_notice.Visible = false;
        }
        
        /// <summary>
        /// Bounds start 135 left of the origin and span the width plus 25, e.g. width 576 covers X
        /// -135 to 466 and the full 846 height.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return new Rectangle(-135, 0, _bgWidth + 25, _bgHeight);
        }
    }
}
