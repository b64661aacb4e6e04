/*
 * Shows a pop-up preview of one reward currency: its icon, a localized title and description, and
 * how much of it the player holds. Init builds the fixed layout once. OnPush takes the RewardVO
 * from the push parameters, or pops the menu at once if there are none. OnFocusIn fills the
 * portrait, picks localization keys by reward type and reads the held amount through
 * PlayerProfileBridge. rewardVO and amountInInventory are shared between these steps, and
 * amountInInventory is sometimes set as a side effect of GetStringIDPrefix; the IFastAccess
 * members expose the eight instance fields by integer token.
 */
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.Rewards;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// Tokens 1 to 8 address this class's own fields; a token the class does not know is resolved
    /// through PopUpMenu one level further up.
    /// </summary>
    internal class CurrencyPreview : PopUpMenu, IFastAccess
    {
        /// <summary>
        /// Set in OnPush (or through fast token 1) and read without a null check in OnFocusIn and
        /// GetStringIDPrefix, so focus must follow a push that carried parameters.
        /// </summary>
        private RewardVO rewardVO;
        /// <summary>
        /// Written only by the type branches in OnFocusIn and GetStringIDPrefix and never cleared,
        /// so a branch that skips the lookup keeps the value from the previous focus; the three
        /// types that skip it also hide tf_inventory.
        /// </summary>
        private int amountInInventory;

        private RewardPortrait mc_currency;

        private BitmapBase mc_background;
        private SimpleButton btn_close;
        private TextBase tf_title;
        private TextBase tf_inventory;
        private TextBase tf_description;

        /// <summary>
        /// Static and shared by every instance; built lazily on the first GetFastToken call with
        /// one entry per field, mapping type and field name to tokens 1 to 8.
        /// </summary>
        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;

        // constructor

        public CurrencyPreview()
        {
            TitleStrId = "";
            Name = "menu_currency_preview";
            ViewId = "ui_currency_preview";
        }

        protected override void Init()
        {
            base.Init();
            Colorize.Tint(mc_blocker, 0x1E2136, 100);
            BlockerAlpha = 0.9f;

            // All children use absolute positions inside mc_content; this frame covers x 525 to
            // 1525 and y 270 to 830, and the other elements are placed within that area.
            mc_background = new BitmapBase(Assets.commonMisc.frame_background01)
            {
                Name = "mc_background",
                X = 525,
                Y = 270,
                Width = 1000,
                Height = 560
            };
            mc_content.AddChild(mc_background);

            // The shadow filters are left out when the current language is Arabic Modern Standard.
            // The StringID given here is always replaced in OnFocusIn, because every switch branch
            // assigns tf_title.StringID.
            tf_title = new TextBase()
            {
                Name = "tf_title",
                X = 878,
                Y = 402,
                Width = 540,
                TextColor = 0xEAECF6,
                FontName = "BebasNeue",
                FontSize = 80,
                UseDefaultShadow = false,
                Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left,
                Filters = LocalizationManager.CurrentLanguage.LanguageCode ==
                          Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode
                    ? new Ixtarex.Engine.UI.Flash.Filters.Filter[0]
                    : Config.TextColors.DeepBlueShadowLarge,
                IsUpperCase = true,
                StringID = "menu.battle_report_title"
            };
            mc_content.AddChild(tf_title);

            var mc_separator = new BitmapBase(Assets.menuArena.arena_leagues_separator)
            {
                Name = "mc_separator",
                X = 880,
                Y = 457,
                Width = 600
            };
            mc_content.AddChild(mc_separator);

            // The initial text is always overwritten at the end of OnFocusIn with the localized
            // label and the formatted amount.
            tf_inventory = new TextBase()
            {
                Name = "tf_inventory",
                X = 878,
                Y = 495,
                Width = 600,
                TextColor = 0x9698F4,
                FontName = "Roboto",
                FontSize = 30,
                UseDefaultShadow = false,
                Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left,
                Text = "Amoount in inventory : 9,000",
            };
            mc_content.AddChild(tf_inventory);

            // Every branch in OnFocusIn replaces this content, either with Text (shards) or with a
            // StringID (all other types).
            tf_description = new TextBase()
            {
                Name = "tf_description",
                X = 595,
                Y = 550,
                Width = 870,
                Height = 200,
                TextColor = 0xA1BFFE,
                FontName = "Roboto",
                FontSize = 33,
                Multiline = true,
                UseDefaultShadow = false,
                Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Justify,
                Text = "Lorem Ipsum dolor sit amet, consectetuer adispidpsocing"
            };
            mc_content.AddChild(tf_description);
            var mc_currencyBackground = new BitmapBase(Assets.commonMisc.frame_reward)
            {
                Name = "mc_currencyBackground",
                X = 595,
                Y = 310
            };
            // The amount label on the portrait is hidden because the count is shown in
            // tf_inventory instead.
            mc_currency = new RewardPortrait()
            {
                Name = "mc_currency",
                ScaleX = 1.1f,
                ScaleY = 1.1f,
                X = 723,
                Y = 443,
                IsHoldDisabled = true
            };
            mc_currency.AmountTextField.Visible = false;
            mc_content.AddChild(mc_currency);
            // Inserted after the portrait so the child order becomes background, currency frame,
            // title, separator, inventory text, description, portrait; the frame therefore draws
            // above mc_background but below the text and the portrait.
            mc_content.AddChildAt(mc_currencyBackground, 1);

            // Scaled to 0.8 and placed at (1410, 295), inside the frame's top-right area, which
            // ends at x 1525.
            btn_close = new SimpleButton(Assets.commonButton.button_close)
            {
                Name = "btn_close",
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                X = 1410,
                Y = 295
            };
            mc_content.AddChild(btn_close);
        }

        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // A direct cast, so a Param of another type throws; a null Param passes the cast and
            // makes the menu pop itself before anything is stored or registered.
            var param = (CurrencyPreviewParams)e.Param;
            if (param == null)
            {
                MenuStack.Pop();
                return;
            }

            // Only stored here; the visuals are filled in OnFocusIn.
            rewardVO = param.CurrencyType;

            // Registered while the menu is on the stack; OnPop unregisters it before the base pop
            // runs.
            TutorialBridgeRef.RegisterExceptionTarget(this);
        }

        protected override void OnPop(object sender, System.EventArgs e)
        {
            TutorialBridgeRef.UnregisterExceptionTarget(this);
            base.OnPop(sender, e);
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();
            // Attached on focus and removed in UnregisterFocusedListeners, so the close button
            // only reacts while this menu has focus; the two methods must stay paired to avoid
            // duplicate subscriptions.
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
        }

        protected override void OnFocusIn(object sender, System.EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // The RewardVO is assigned before Show and ShowIconOnly so the portrait displays the
            // current reward.
            mc_currency.RewardVO = rewardVO;
            mc_currency.Show();
            mc_currency.ShowIconOnly();

            // type specific assets & data
            switch (rewardVO.Type)
            {
                case RewardType.Shard:
                    {
                        // The checks run in order and a later match overrides an earlier one, and
                        // only legendary raises the cost. For example, "Shard_LightDark_01"
                        // becomes "light_and_dark" with cost 50, and an id containing both "rare"
                        // and "legendary" ends as "legendary" with cost 100; with no keyword the
                        // whole lowercased id goes into the key.
                        var shardId = rewardVO.Id.ToLower();
                        var cost = 50;
                        if (shardId.Contains("rare"))
                            shardId = "rare";
                        if (shardId.Contains("lightdark"))
                            shardId = "light_and_dark";
                        if (shardId.Contains("legendary"))
                        {
                            shardId = "legendary";
                            cost = 100;
                        }

                        tf_title.StringID = string.Format("menu.common_currency_shard_{0}", shardId);
                        // Unlike the other branches, the description is resolved here with
                        // ParseStringID so that cost can be passed into the localized string.
                        tf_description.Text = LocalizationManager.ParseStringID(
                            string.Format("menu.common_currencypreview_shard_{0}_desc", shardId), cost);

                        amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                        break;
                    }
                case RewardType.Essence:
                    {
                        // For example, "essence_fire_mid" yields "fire_med", giving the key
                        // "menu.common_currency_elixir_fire_med".
                        var essenceShardType = GetEssenceStringId(rewardVO.Id.ToLower());
                        tf_title.StringID = string.Format("menu.common_currency_elixir_{0}", essenceShardType);
                        tf_description.StringID = string.Format("menu.common_currencypreview_elixir_{0}_desc",
                            essenceShardType);

                        // Only this branch changes the portrait icon's position and size, setting
                        // it to 182 by 182 at (6, 2.5).
                        mc_currency.AssetIcon.X = 6;
                        mc_currency.AssetIcon.Y = 2.5f;
                        mc_currency.AssetIcon.Width = 182;
                        mc_currency.AssetIcon.Height = 182;
                        amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                        break;
                    }
                case RewardType.HealthPotion:
                    {
                        tf_title.StringID = "menu.common_currency_healthpotion";
                        tf_description.StringID = "menu.common_currencypreview_healthpotion_desc";
                        amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                        break;
                    }

                default:
                    {
                        // GetStringIDPrefix runs twice here and also sets amountInInventory. For
                        // RewardType.Hard it returns "gems", giving
                        // "menu.common_currencypreview_gems_title", and reads the amount keyed by
                        // the enum name "Hard".
                        tf_title.StringID = string.Format("menu.common_currencypreview_{0}_title",
                            GetStringIDPrefix(rewardVO));
                        tf_description.StringID = string.Format("menu.common_currencypreview_{0}_desc",
                            GetStringIDPrefix(rewardVO));
                        break;
                    }
            }


            // Hidden for the XP and boost types, the same types whose GetStringIDPrefix cases do
            // no amount lookup.
            tf_inventory.Visible = rewardVO.Type != RewardType.XpBoost && rewardVO.Type != RewardType.PlayerXP &&
                                   rewardVO.Type != RewardType.GoldBoost;
            // Energy gets its own label key; every other type uses the common amount label
            // followed by the formatted count.
            tf_inventory.Text =
                (rewardVO.Type != RewardType.Energy
                    ? LocalizationManager.FromStringID("menu.common_currencypreview_amount")
                    : LocalizationManager.FromStringID("menu.common_currencypreview_amount_energy")) + " " +
                TextUtilities.FormatNumber(amountInInventory, 4, 2, 1);
        }


        // event handlers only

        private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            // Plays the back sound and then pops this menu.
            Root.GetBridge<Bridges.Sound.SoundBridge>().PlaySFX("sfx_ui_back");
            MenuStack.Pop();
        }


        // support methods

        private string GetEssenceStringId(string essenceType)
        {
            // Each chain takes its first match, so an id with both "light" and "dark" gives
            // "dark". "mid" maps to "med", and a missing match leaves that part empty:
            // "essence_water" gives "water_".
            var fastId = "";
            var levelId = "";

            if (essenceType.Contains("fire"))
                fastId = "fire";
            else if (essenceType.Contains("water"))
                fastId = "water";
            else if (essenceType.Contains("nature"))
                fastId = "nature";
            else if (essenceType.Contains("dark"))
                fastId = "dark";
            else if (essenceType.Contains("light"))
                fastId = "light";
            else if (essenceType.Contains("generic"))
                fastId = "generic";

            if (essenceType.Contains("low"))
                levelId = "low";
            else if (essenceType.Contains("mid"))
                levelId = "med";
            else if (essenceType.Contains("high"))
                levelId = "high";

            return string.Format("{0}_{1}", fastId, levelId);
        }

        private string GetStringIDPrefix(RewardVO rewardVo)
        {
            // Returns the key fragment for OnFocusIn's default branch and, as a side effect, sets
            // amountInInventory. Hard, Soft, guild and stone types look up the amount by the enum
            // name, Id-based types by rewardVO.Id, and PlayerXP, XpBoost, GoldBoost and unlisted
            // types do no lookup.
            switch (rewardVo.Type)
            {
                case RewardType.Hard:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "gems";

                case RewardType.Soft:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "gold";

                case RewardType.GuildCurrency:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "guild";

                case RewardType.FireStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_fire";

                case RewardType.LegendaryStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_legendary";

                case RewardType.LightDarkStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_light_and_dark";

                case RewardType.NatureStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_nature";

                case RewardType.SummoningStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_common";

                case RewardType.WaterStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_water";

                case RewardType.RareStone:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Type.ToString());
                    return "disc_rare";

                case RewardType.PlayerXP:
                    return "player_xp";

                case RewardType.XpBoost:
                    return "XP_boost";

                case RewardType.GoldBoost:
                    return "gold_boost";

                case RewardType.PvpCurrency:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                    return "battle_emblems";

                case RewardType.HealthPotion:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                    return "healthpotion";

                case RewardType.Shard:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                    return "light_and_dark";

                case RewardType.Energy:
                    amountInInventory = Root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(rewardVO.Id);
                    // The energy fragment is the lowercased Id, so the keys depend on the Id text.
                    return rewardVO.Id.ToLower();

                default:
                    return "";
            }
        }

        // IFastAccess interface implementation
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0 addresses this class's fields; a higher level is passed to the base class
            // with the level reduced by one. The casts throw if the value's type does not match,
            // and token 2 needs a boxed int.
            if (level != 0) base.__setFastValue(token, level - 1, value);
            else
                switch (token)
                {
                    case 1:
                        rewardVO = (RewardVO)value;
                        break;
                    case 2:
                        amountInInventory = (int)value;
                        break;
                    case 3:
                        mc_currency = (RewardPortrait)value;
                        break;
                    case 4:
                        mc_background = (BitmapBase)value;
                        break;
                    case 5:
                        btn_close = (SimpleButton)value;
                        break;
                    case 6:
                        tf_title = (TextBase)value;
                        break;
                    case 7:
                        tf_inventory = (TextBase)value;
                        break;
                    case 8:
                        tf_description = (TextBase)value;
                        break;
                    // Token numbers must stay in step with GetOwnFastValue and the __FastAccessMap
                    // entries.
                    default:
                        throw new FastAccessException(token);
                }
        }
        object IFastAccess.GetFastValue(int token, int level)
        {
            // Mirrors SetFastValue: level 0 reads this class's field for the token, and any other
            // level is handed down to the base with the level reduced by one.
            return (level != 0) ? base.__getFastValue(token, level - 1) : GetOwnFastValue(token);
        }
        private object GetOwnFastValue(int token)
        {
            switch (token)
            {
                case 1:
                    return rewardVO;
                case 2:
                    return amountInInventory;
                case 3:
                    return mc_currency;
                case 4:
                    return mc_background;
                case 5:
                    return btn_close;
                case 6:
                    return tf_title;
                case 7:
                    return tf_inventory;
                case 8:
                    return tf_description;
                default:
                    throw new FastAccessException(token);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(
            System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected new static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            // Synchronized on a static method locks on the type, so the map is built only once
            // even if several threads call this first.
            if (__FastAccessMap == null) __FastAccessMap = new 
            System.Collections.Generic.Dictionary<FastTokenKey, int>(8)
            {
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "rewardVO")] = 1,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "amountInInventory")] = 2,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "mc_currency")] = 3,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "mc_background")] = 4,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "btn_close")] = 5,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "tf_title")] = 6,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "tf_inventory")] = 7,
                [new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.CurrencyPreview", "tf_description")] = 8
            };

            int fid;
            // A key that is not in this map is resolved by PopUpMenu with level plus one.
            // Otherwise the level is packed into bits 24 and above: token 3 at level 0 stays 3,
            // and at level 1 it becomes 3 | 1<<24, which is 16777219.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fid)) fid = PopUpMenu.GetFastToken(fastTokenKey, level + 1);
            else fid |= level << 24;

            return fid;
        }
    }
}
