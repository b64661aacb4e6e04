/*
 * Builds one gacha payment row: a frame, a right-aligned currency caption, a hidden summon-count
 * line, a currency icon and a purchase button. Assigning GachaVO fills both texts, hands the same
 * VO to the button and then loads the currency icon. The button's touch handler is attached while
 * the row is on stage and detached when it leaves. A touch raises the shared static
 * OnGachaPurchase event with this row as the argument.
 */
#region

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Bridges;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;

#endregion

namespace UserInterface.Menus.Gacha.Controls
{
    public class GachaPaymentItem : Sprite
    {
        public delegate void GachaPurchaseDelegate(GachaPaymentItem item);

        private Rectangle _bounds;
        private GachaVO _gachaVO;
        private BitmapBase mc_background;
        private TextBase tf_currency;
        private TextBase tf_currencyCount;
        private ImageLoaderBase icon_currency;
        private GachaButton btn_gacha;

        #region Delegates

        /// <summary>
        /// Static, so one subscriber list serves every row, and listeners tell rows apart by the
        /// GachaPaymentItem passed in.
        /// </summary>
        internal static event GachaPaymentItem.GachaPurchaseDelegate OnGachaPurchase;

        #endregion

        #region Properties

        /// <summary>
        /// Returns the frame's bounds captured in the constructor, so layout sizes the row by its
        /// background alone and ignores children such as the icon placed at negative Y.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            return _bounds;
        }

        public GachaVO GachaVO
        {
            get { return _gachaVO; }
            set
            {
                _gachaVO = value;
                // Every assignment, even of the same VO, re-runs RefreshData, and the value must
                // be non-null because RefreshData reads its fields directly.
                RefreshData();
            }
        }

        public GachaButton ButtonGacha => btn_gacha;

        #endregion

        public GachaPaymentItem()
        {
            mc_background = new BitmapBase(menuGacha.gacha_img_common_frame);
            mc_background.Name = ("mc_background");
            mc_background.MouseEnabled = (false);
            mc_background.X = (118);
            AddChild(mc_background);

            tf_currency = new TextBase();
            tf_currency.MouseEnabled = (false);
            tf_currency.Name = ("tf_currency");
            tf_currency.X = (360);
            tf_currency.Y = (40);
            tf_currency.FontName = ("BebasNeue");
            tf_currency.FontSize = (50);
            tf_currency.TextColor = (0xEAECF6);
            tf_currency.Width = (480);
            tf_currency.Align = (TextFormatAlign.Right);
            AddChild(tf_currency);

            tf_currencyCount = new TextBase();
            tf_currencyCount.MouseEnabled = (false);
            tf_currencyCount.Name = ("tf_currencyCount");
            tf_currencyCount.X = (540);
            tf_currencyCount.Y = (80);
            tf_currencyCount.FontName = ("Roboto");
            tf_currencyCount.FontSize = (26);
            tf_currencyCount.TextColor = (0x7A6DB4);
            tf_currencyCount.Width = (300);
            tf_currencyCount.Align = (TextFormatAlign.Right);
            tf_currencyCount.Visible = (false);
            AddChild(tf_currencyCount);

            icon_currency = new ImageLoaderBase(210, 210);
            icon_currency.Name = ("icon_currency");
            icon_currency.X = (170);
            icon_currency.Y = (-10);
            AddChild(icon_currency);

            btn_gacha = new GachaButton();
            btn_gacha.Name = ("btn_gacha");
            btn_gacha.X = (475);
            btn_gacha.Y = (75);
            btn_gacha.Label = "";
            AddChild(btn_gacha);

            this.AddedToStage += AddedFromStageHandler;
            // Measured after all children are added and in this sprite's own coordinates, so the
            // frame's X offset of 118 is part of the bounds.
            _bounds = mc_background.GetBounds(this);
        }

        ~GachaPaymentItem()
        {
            this.AddedToStage -= AddedFromStageHandler;
        }

        #region Event Handlers

        /// <summary>
        /// Runs on every add to stage, and the paired RemovedFromStage handler removes both itself
        /// and the touch handler, so repeated add and remove cycles never stack duplicate handlers.
        /// </summary>
        private void AddedFromStageHandler(object sender, EventArgs e)
        {
            btn_gacha.TouchEnd += GachaBtnTouchEnd;

            RemovedFromStage += RemovedFromStageHandler;
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            btn_gacha.TouchEnd -= GachaBtnTouchEnd;

            RemovedFromStage -= RemovedFromStageHandler;
        }

        private void GachaBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            if (OnGachaPurchase != null)
                OnGachaPurchase(this);
        }

        #endregion

        /// <summary>
        /// Returns to the caller at the icon await, so the texts and the button already show the
        /// new VO while the icon is still loading.
        /// </summary>
        private async void RefreshData()
        {
            string currencyName = Bridges.PlayerProfile.CurrencyData.GetCurrencyLocId(_gachaVO.PrimaryCurrencyId);
            // Shard currencies use the plural string id, so a loc id "gem_shard" is looked up as
            // "gem_shard_pl".
            if (!string.IsNullOrEmpty(currencyName) && currencyName.ToLower().Contains("shard"))
                currencyName = string.Format("{0}_pl", currencyName);

            // A missing loc id becomes a single space instead of being passed to FromStringID.
            string currencyNameText = string.IsNullOrEmpty(currencyName) ? " " : LocalizationManager.FromStringID(currencyName);
            tf_currency.Text = LocalizationManager.ParseStringID("menu.summon_summon_using",
                new Dictionary<string, object>
                {
                    {"item_or_currency_name", currencyNameText}
                });
            tf_currencyCount.Text =
                LocalizationManager.ParseStringID("menu.summon_you_can_summon",
                    new Dictionary<string, object>
                    {
                        {"number", TextUtilities.FormatNumber(_gachaVO.ChanceNum, 4, 2, 1)}
                    });
            btn_gacha.GachaVO = _gachaVO;

            string path = "";

            var primaryCurrency = _gachaVO.PrimaryCurrencyId.ToLower();
            // The shard test must run before the hard test, because an id such as "gem_shard" also
            // contains "hard" and would otherwise get the hard-currency icon.
            if (primaryCurrency.Contains("shard"))
            {
                path = Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
            }
            else if (primaryCurrency.Contains("hard"))
            {
                path = "shop/icon_hard.png";
            }
            else if (primaryCurrency.Contains("soft"))
            {
                path = "shop/icon_soft.png";
            }
            else
            {
                // Ids that match none of the tests take their icon path from the profile's
                // currency data, the same way shards do.
                path = Bridges.PlayerProfile.CurrencyData.GetCurrencyIconPath(_gachaVO.PrimaryCurrencyId);
            }

            await icon_currency.Load(path);
        }
    }
}
