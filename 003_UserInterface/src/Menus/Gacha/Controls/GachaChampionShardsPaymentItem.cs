/*
 * Shows one payment card with a hero portrait, a "have / cost" shard count, a summon button and a
 * red-dot badge. Assigning GachaVO runs RefreshData, which disables the button, loads the portrait
 * image named by PrimaryCurrencyId, and paints it into a polygon on the canvas. It then colours
 * and fills the count text, and enables the button and the red dot only when the held amount
 * reaches the cost. Pressing the button raises a static event that carries the pressed item. The
 * IFastAccess members read and write fields by numbered tokens, and bbt maps field names to those
 * tokens.
 */
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using UserInterface.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components.Interfaces;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaChampionShardsPaymentItem : Sprite, IHasRedDot, IFastAccess
    {
        public delegate void GachaChampionShardsSummonDelegate(GachaChampionShardsPaymentItem item);
        /// <summary>
        /// Static, so one subscription hears every instance; the handler tells items apart by the
        /// item passed in.
        /// </summary>
        internal static event GachaChampionShardsSummonDelegate OnChampionShardsSummon;

        /// <summary>
        /// Fixed local bounds, computed once in the constructor and returned by UpdateLocalBounds
        /// instead of being measured from the children.
        /// </summary>
        Rectangle _bounds;

        private GachaVO _gachaVO;
        public GachaVO GachaVO
        {
            get { return _gachaVO; }
            // Every assignment, including the same or a null value, triggers a refresh; with null
            // the only effect is that the summon button stays disabled.
            set
            {
                _gachaVO = value;
                RefreshData();
            }
        }

        private NewsIcon mc_newsIcon;

        private Sprite mc_background;
        private Sprite mc_portrait;
        private BitmapBase mc_labelBg;
        private BitmapBase mc_portraitFrame;
        private ImageLoaderBase mc_portraitLoader;
        private Sprite mc_portraitCanvas;
        private TextBase tf_amount;
        private SimpleButton btn_summon;

        /// <summary>
        /// Name-to-token table shared by all instances and filled on the first call of bbt.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        public NewsIcon AssetRedDot
        {
            get { return mc_newsIcon; }
            set { mc_newsIcon = value; }
        }

        public bool ShowRedDot
        {
            get { return mc_newsIcon.Visible; }
            // The early return keeps an unchanged value from playing the animation again or
            // releasing it twice.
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

        //	Constructor

        public GachaChampionShardsPaymentItem()
        {
            // The 220 by 220 card background with a 4-unit outline is ignored by the mouse, so
            // touches reach the button.
            mc_background = Draw.DrawRectangleWithOutline(0, 0, 220, 220, 0x11000000, 0x22ffffff, 4, true);
            mc_background.Name = "mc_background";
            mc_background.MouseChildren = false;
            mc_background.MouseEnabled = false;

            // The skew value is tan(π/40) negated, about -0.0787; the background and the mask get
            // the same value so their outlines line up.
            float skewAngle = (float)System.Math.PI / 40;
            skewAngle = -(float)System.Math.Tan(skewAngle);

            Matrix skewTrans = mc_background.Matrix;
            skewTrans.M12 = skewAngle;
            mc_background.Matrix = skewTrans;
            this.AddChild(mc_background);

            // clipping  mask
            Sprite bgMask = Draw.DrawRectangleWithOutline(0, 0, 220 - 4 - 3, 220, 0xffffffff, 0xffffffff, 1, true);
            bgMask.Name = "mc_mask";
            bgMask.X = 2;
            bgMask.Y = 2;

            skewTrans = bgMask.Matrix;
            skewTrans.M12 = skewAngle;
            bgMask.Matrix = skewTrans;
            this.AddChild(bgMask);

            //portraits
            mc_portrait = new Sprite();
            mc_portrait.Name = "mc_portrait";
            mc_portrait.MouseChildren = false;
            mc_portrait.MouseEnabled = false;
            this.AddChild(mc_portrait);

            // The loader is never added to the display list; only its bitmap is used, as a fill in
            // RefreshData.
            mc_portraitLoader = new ImageLoaderBase(160, 160);
            mc_portraitLoader.Name = "mc_portraitLoader";

            mc_portraitCanvas = new Sprite();
            mc_portraitCanvas.Name = "mc_portraitCanvas";
            mc_portraitCanvas.MouseChildren = false;
            mc_portraitCanvas.MouseEnabled = false;
            mc_portraitCanvas.X = 20;
            mc_portraitCanvas.Y = 18;
            mc_portrait.AddChild(mc_portraitCanvas);

            // The frame is added after the canvas, so it draws over the painted portrait.
            mc_portraitFrame = new BitmapBase(Assets.uiHeroPortrait.portrait_shard_bg);
            mc_portraitFrame.Name = "mc_portraitFrame";
            mc_portraitFrame.MouseChildren = false;
            mc_portraitFrame.MouseEnabled = false;
            mc_portraitFrame.ScaleX = 0.7f;
            mc_portraitFrame.ScaleY = 0.7f;
            mc_portraitFrame.X = 22;
            mc_portraitFrame.Y = 14;
            mc_portrait.AddChild(mc_portraitFrame);

            mc_labelBg = new BitmapBase(Assets.commonMisc.gradientMap_alpha_50);
            mc_labelBg.Name = "mc_labelBg";
            // The width is -240 (-(220 + 4 + 16)) and X is 224; the mask limits the visible strip
            // to the skewed background.
            mc_labelBg.Width = -(220 + 4 + 16);
            mc_labelBg.Height = 54;
            mc_labelBg.MouseChildren = false;
            mc_labelBg.MouseEnabled = false;
            mc_labelBg.X = 220 + 4;
            // The strip's bottom sits 4 units above the background's bottom; for a measured height
            // of 220 this gives Y = 220 - 54 - 4 = 162.
            mc_labelBg.Y = this.mc_background.Height - mc_labelBg.Height - 4;
            Colorize.Tint(mc_labelBg, 0xff000000, 100);
            mc_labelBg.Alpha = 0.5f;
            mc_labelBg.Mask = bgMask;
            this.AddChild(mc_labelBg);

            tf_amount = new TextBase();
            tf_amount.Name = "tf_amount";
            tf_amount.FontName = "BebasNeue";
            tf_amount.FontSize = 50;
            tf_amount.TextColor = 0x65FA23;
            tf_amount.Align = TextFormatAlign.Center;
            tf_amount.Width = 190;
            // At Y 189 the count text falls inside the darkened strip near the bottom of the card.
            tf_amount.Y = 189;
            this.AddChild(tf_amount);

            btn_summon = new SimpleButton(Assets.commonButton.btn_large, true);
            btn_summon.Name = "btn_summon";
            btn_summon.LabelID = "menu.summon_title";
            btn_summon.ScaleX = 0.6f;
            btn_summon.ScaleY = 0.6f;
            btn_summon.X = 90;
            // The button sits below the 220-high background, which is why _bounds is extended
            // further down.
            btn_summon.Y = 265;
            this.AddChild(btn_summon);

            mc_newsIcon = new NewsIcon(NewsIconType.New);
            mc_newsIcon.Name = "mc_newsIcon";
            mc_newsIcon.X = 209;
            mc_newsIcon.Y = 12;
            mc_newsIcon.ScaleX = 1;
            mc_newsIcon.ScaleY = 1;
            // The badge starts hidden, and ShowRedDot's no-change check depends on this starting
            // state.
            mc_newsIcon.Visible = false;
            this.AddChild(mc_newsIcon);

            // Only the background is measured, then 80 units are added to the height so the
            // reported area reaches down to the summon button.
            _bounds = mc_background.GetBounds(this);
            _bounds.Height += 80f;

            btn_summon.TouchEnd += SummonBtnTouchEnd;
            // Both handlers are removed together when the item leaves the stage. Nothing attaches
            // them again, so after a removal the button no longer raises OnChampionShardsSummon.
            this.RemovedFromStage += RemovedFromStageHandler;
        }

        void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            btn_summon.TouchEnd -= SummonBtnTouchEnd;
            this.RemovedFromStage -= RemovedFromStageHandler;
        }

        private void SummonBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            OnChampionShardsSummon?.Invoke(this);
        }

        public override Rectangle UpdateLocalBounds()
        {
            return _bounds;
        }

        private async void RefreshData()
        {
            // The button stays disabled through the await and is enabled only by the amount check
            // at the end.
            this.btn_summon.MouseEnabled = false;

            if (_gachaVO != null)
            {
                // The id is captured before the await so it can be compared afterwards.
                string currencyId = _gachaVO.PrimaryCurrencyId;
                ImageLoadingResult result = await this.mc_portraitLoader.Load("heroPortraits/" + currencyId + ".png");

                // If GachaVO was replaced while the image loaded, the ids differ and the older
                // portrait is not painted.
                if (result.Success && currencyId == _gachaVO.PrimaryCurrencyId)
                {
                    Graphics g = this.mc_portraitCanvas.Graphics;
                    // The 160-pixel image is scaled by 0.77, to about 123 units, and fills the
                    // six-point outline that the following MoveTo and LineTo calls trace.
                    g.BeginBitmapFill(this.mc_portraitLoader.Bitmap.BitmapData, Matrix.ScaleMatrix(new Vector3(0.77f, 0.77f, 1)), false);
                    g.MoveTo(6, 55);
                    g.LineTo(80, 6);
                    g.LineTo(150, 34);
                    g.LineTo(148, 123);
                    g.LineTo(97, 160);
                    g.LineTo(34, 140);
                    g.EndFill();
                }

                // Green when the amount covers the cost and grey otherwise. For example, 30 held
                // against a cost of 50 shows "30 / 50" in grey, and 50 against 50 shows it in
                // green. The text is set whether or not the image loaded.
                this.tf_amount.TextColor = _gachaVO.CurrencyAmount >= _gachaVO.PrimaryCurrencyQty ? 0x65FA23u : 0x5A646Au;
                this.tf_amount.Text = _gachaVO.CurrencyAmount + " / " + _gachaVO.PrimaryCurrencyQty;
                // One comparison sets both the button and the badge, so they are enabled together
                // or not at all.
                this.ShowRedDot = this.btn_summon.MouseEnabled = _gachaVO.CurrencyAmount >= _gachaVO.PrimaryCurrencyQty;
            }
        }

        /// <summary>
        /// A level above zero is passed to the base type with the level reduced by one. At level
        /// zero, tokens 1 to 11 write fields directly with no side effects. Tokens 12 to 14 go
        /// through the properties, so token 12 also runs RefreshData and token 14 plays or releases
        /// the badge animation. Any other token throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level > 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            switch (token)
            {
                case 1:
                    _bounds = (Rectangle)value;
                    break;
                case 2:
                    _gachaVO = (GachaVO)value;
                    break;
                case 3:
                    mc_newsIcon = (NewsIcon)value;
                    break;
                case 4:
                    mc_background = (Sprite)value;
                    break;
                case 5:
                    mc_portrait = (Sprite)value;
                    break;
                case 6:
                    mc_labelBg = (BitmapBase)value;
                    break;
                case 7:
                    mc_portraitFrame = (BitmapBase)value;
                    break;
                case 8:
                    mc_portraitLoader = (ImageLoaderBase)value;
                    break;
                case 9:
                    mc_portraitCanvas = (Sprite)value;
                    break;
                case 10:
                    tf_amount = (TextBase)value;
                    break;
                case 11:
                    btn_summon = (SimpleButton)value;
                    break;
                case 12:
                    this.GachaVO = (GachaVO)value;
                    break;
                case 13:
                    AssetRedDot = (NewsIcon)value;
                    break;
                case 14:
                    ShowRedDot = (bool)value;
                    break;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads mirror SetFastValue token for token, with the same forwarding for levels above
        /// zero and the same exception for unknown tokens.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object r;

            if (level > 0)
            {
                r = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            else
            {
                switch (token)
                {
                    case 1:
                        r = _bounds;
                        break;
                    case 2:
                        r = _gachaVO;
                        break;
                    case 3:
                        r = mc_newsIcon;
                        break;
                    case 4:
                        r = mc_background;
                        break;
                    case 5:
                        r = mc_portrait;
                        break;
                    case 6:
                        r = mc_labelBg;
                        break;
                    case 7:
                        r = mc_portraitFrame;
                        break;
                    case 8:
                        r = mc_portraitLoader;
                        break;
                    case 9:
                        r = mc_portraitCanvas;
                        break;
                    case 10:
                        r = tf_amount;
                        break;
                    case 11:
                        r = btn_summon;
                        break;
                    case 12:
                        r = this.GachaVO;
                        break;
                    case 13:
                        r = AssetRedDot;
                        break;
                    case 14:
                        r = ShowRedDot;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }

            return r;
        }

        /// <summary>
        /// Holds a lock on the type, so the table is built once even if several threads call at the
        /// same time.
        /// </summary>
        protected static new int bbt(FastTokenKey fastTokenKey, int level)
        {
            lock (typeof(GachaChampionShardsPaymentItem))
            {
                if (__FastAccessMap is null)
                {
                    __FastAccessMap = new global::System.Collections.Generic.Dictionary<FastTokenKey, int>();

                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "_bounds"), 1);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "_gachaVO"), 2);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_newsIcon"), 3);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_background"), 4);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_portrait"), 5);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_labelBg"), 6);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_portraitFrame"), 7);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_portraitLoader"), 8);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "mc_portraitCanvas"), 9);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "tf_amount"), 10);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "btn_summon"), 11);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "GachaVO"), 12);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "AssetRedDot"), 13);
                    __FastAccessMap.Add(new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Gacha.Controls.GachaChampionShardsPaymentItem", "ShowRedDot"), 14);
                }

                // A name this type does not list is asked of Sprite with the level raised by one.
                // A listed name returns its token with the level packed into the bits from 24
                // upwards. For example, "btn_summon" at level 2 gives 11 | (2 << 24) = 33554443.
                if (!__FastAccessMap.TryGetValue(fastTokenKey, out int r))
                {
                    r = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
                }
                else
                {
                    r = r | (level << 24);
                }

                return r;
            }
        }
    }
}
