/*
 * Shows a modal pop-up telling the player they lack a currency, and offers a cancel button and a
 * button that sends them to a screen where they can get more. The constructor turns the currency
 * id string into a NotEnoughCurrencyType, builds the background, texts and buttons, then picks the
 * label, icon and localized text for that type. It can append the missing amount, and it centres
 * the content on Global.Master. RegisterEventListeners wires the two buttons. The link handler
 * detaches the pop-up and then, by type, either loads the hub (Action environment) or rebuilds the
 * menu stack toward a shop, mode or guild screen.
 */
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Shop;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Menus.BossDungeon;
using UserInterface.Menus.Guild;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.MOBA;
using UserInterface.Menus.Shop;
using UserInterface.Menus.SOLO;
using UserInterface.Menus.SOLO.Adventure;
using UserInterface.Utilities;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using System.Collections.Generic;
using Ixtarex.Aspects;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Controls.GenericAlert;
using UserInterface.Bridges.Sound;
using Ixtarex.Engine.UI.Flash.Events;
using Game;

namespace UserInterface.Controls.CommonMisc
{
    public class NotEnoughCurrencyPopUp : PopUp
    {
		/// <summary>
		/// Optional root passed by the caller. It may be null. The missing-amount suffix and the
		/// Essence redirect both need it; the handlers otherwise use the inherited Root.
		/// </summary>
		[FastAccess]
		private RootManager _root;
		/// <summary>
		/// Category derived once from _currencyId in the constructor. It drives both the layout
		/// switch and the redirect switch in LinkBtnTouchEndHandler.
		/// </summary>
		[FastAccess]
		private NotEnoughCurrencyType _type;
		[FastAccess]
		private MenuStack _menuStack;
		[FastAccess]
		private string _currencyId;
        /// <summary>
        /// Price the player tried to pay. When it has a value and _root is set, the constructor
        /// appends the shortfall to the message.
        /// </summary>
        [FastAccess]
		private int? _cost;
		[FastAccess]
        private CurrencyIcon mc_currencyIcon;
		[FastAccess]
        private NineSliceBase mc_background;
		[FastAccess]
        private SimpleButton btn_link;
		[FastAccess]
		private SimpleButton btn_close;
		[FastAccess]
        private TextBase tf_message;
		[FastAccess]
        private TextBase tf_title;
		/// <summary>
		/// Set only by the link handler for GuildCurrency, and read in the same handler to choose
		/// between GuildInfo and Guild.
		/// </summary>
		[FastAccess]
		private bool hasClan;

        /// <summary>
        /// The setters are empty, so assigning through these properties has no effect. The backing
        /// fields are set only in the constructor.
        /// </summary>
        public TextBase AssetTitle { get { return tf_title; } private set { } }
        public TextBase AssetMessage { get { return tf_message; } private set { } }

        public Sprite Content { get { return mc_content; } private set { } }

        /// <summary>
        /// currencyAmount overrides the profile lookup when the missing amount is computed. Without
        /// a cost and a root, no amount is shown.
        /// </summary>
        public NotEnoughCurrencyPopUp(string currencyId, MenuStack menuStack, int? cost = null, RootManager root = null, int? currencyAmount = null)
        {
            BlockerAlpha = 0.9f;
            _currencyId = currencyId;
            _cost = cost;
            // Exact ids are tested before the substring checks. For example, "SummoningStone"
            // matches none of the exact ids, then contains "Stone" and becomes Stone. A null
            // currencyId passes the equality tests and throws at the first Contains call.
            if(currencyId == "Soft")
            {
                _type = NotEnoughCurrencyType.Soft;
            }
            else if (currencyId == "Hard")
            {
                _type = NotEnoughCurrencyType.Hard;
            }
            else if (currencyId == "Pvp")
            {
                _type = NotEnoughCurrencyType.PVP;
            }
            else if(currencyId.Contains("Stone"))
            {
                _type = NotEnoughCurrencyType.Stone;
            }
            else if (currencyId.Contains("Shard"))
            {
                _type = NotEnoughCurrencyType.Shard;
            }
			else if (currencyId.Contains("Essence"))
			{
				_type = NotEnoughCurrencyType.Essence;
			}
            else if (currencyId == "Energy")
            {
                _type = NotEnoughCurrencyType.Energy;
            }
			else if(currencyId == "EnergyPVP")
			{
				_type = NotEnoughCurrencyType.EnergyPVP;
			}
			else if(currencyId == "GuildBankMoney")
			{
				_type = NotEnoughCurrencyType.GuildBank;
			}
			else if(currencyId == "GuildCurrency")
			{
				_type = NotEnoughCurrencyType.GuildCurrency;
			}
            else
            {
                // Any id not matched above falls back to Soft, so it gets the gold texts and the
                // shop redirect.
                _type = NotEnoughCurrencyType.Soft;
            }
            _menuStack = menuStack;
            _root = root;

            mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable);
            mc_background.Name = "mc_background";

            mc_content.AddChild(mc_background);

            tf_title = new TextBase();
            tf_title.Name = "tf_title";
            tf_title.FontName = "BebasNeue";
            tf_title.FontSize = 60;
            tf_title.Width = mc_background.Width;
            tf_title.Y = 78;
            tf_title.TextColor = 0xEAECF6u;
            tf_title.Filters = TextColors.DeepBlueShadowLarge;
            mc_content.AddChild(tf_title);

            tf_message = new TextBase();
            tf_message.Name = "tf_message";
            tf_message.FontName = "Roboto";
            tf_message.FontSize = 30;
            tf_message.TextColor = 0xD0D6F5u;
            tf_message.Align = TextFormatAlign.Center;
            tf_message.Multiline = true;
            tf_message.MouseEnabled =false;
            tf_message.Width = 750;
            tf_message.Height = 150;
            tf_message.X = 50;
            tf_message.Y = 205;
            mc_content.AddChild(tf_message);
            
            btn_link = new SimpleButton(Assets.commonButton.btn_large, true);  
            btn_link.Name = "btn_link";
            btn_link.ScaleX = 0.75f;
            btn_link.ScaleY = 0.75f;
            // The link button sits 155 units right of the background's centre and the close button
            // 155 units left, so the pair is symmetric about the middle.
            btn_link.X = mc_background.Width * 0.5f + 155f;
            btn_link.Y = 450;
            mc_content.AddChild(btn_link);

			btn_close = new SimpleButton(Assets.commonButton.btn_large_red, true);
			// The red asset is given the link button's bitmap size, then Center and
			// RefreshTextField run on that matched size, so both buttons look alike.
			btn_close.AssetBackground.Bitmap.Width = btn_link.AssetBackground.Bitmap.Width;
			btn_close.AssetBackground.Bitmap.Height = btn_link.AssetBackground.Bitmap.Height;
			btn_close.Center();
			btn_close.RefreshTextField();
			btn_close.Name = "btn_close";			            
			btn_close.ScaleX = 0.75f;
			btn_close.ScaleY = 0.75f;
			btn_close.X = mc_background.Width * 0.5f - 155f;
			btn_close.Y = 450;
			btn_close.LabelID = "menu.common_btn_cancel";
			// The close handler plays "sfx_ui_back" itself.
			btn_close.SfxTouchEnd = string.Empty;
			mc_content.AddChild(btn_close);

            string curId = CurrencyData.GetCurrencyLocId(currencyId);
            // When the currency has no localization id, a single space fills the "currencyname"
            // placeholder in the parameterized texts.
            string currencyName = string.IsNullOrEmpty(curId) ? " " : LocalizationManager.FromStringID(curId);
            
            switch (_type)
            {
                // Stone and Shard share this layout. Only "SummoningStone" labels the link as
                // adventure, matching the redirect to SoloModes and Adventure in the link handler.
                case NotEnoughCurrencyType.Stone:
                case NotEnoughCurrencyType.Shard:
                   
                    if (_currencyId.Equals("SummoningStone"))
                    {
                        btn_link.LabelID = "menu.adventure_title";
                    }
                    else
                    {
                        btn_link.LabelID = "menu.shop_title";
                    }
                    mc_currencyIcon = new CurrencyIcon(currencyId);
                    mc_currencyIcon.ScaleX = 0.6f;
                    mc_currencyIcon.ScaleY = 0.6f;
                    mc_currencyIcon.Y = 275;
                    break;
                // Each case gives its icon its own scale and Y, so differently sized currency art
                // lines up near the message.
                case NotEnoughCurrencyType.Soft:
                    btn_link.LabelID = "menu.shop_title";
                    mc_currencyIcon = new CurrencyIcon(currencyId);
                    mc_currencyIcon.ScaleX = 1.5f;
                    mc_currencyIcon.ScaleY = 1.5f;
                    mc_currencyIcon.Y = 275;
                    tf_title.Text = LocalizationManager.ParseStringID("menu.error_not_enough_gold_title", new Dictionary<string, object> { { "currencyname", currencyName } });
                    tf_message.Text = LocalizationManager.ParseStringID("menu.error_not_enough_gold_body", new Dictionary<string, object> { { "currencyname", currencyName } });
                    break;
                case NotEnoughCurrencyType.Hard:
                    btn_link.LabelID = "menu.shop_title";
                    mc_currencyIcon = new CurrencyIcon(currencyId);
                    mc_currencyIcon.ScaleX = 1.25f;
                    mc_currencyIcon.ScaleY = 1.25f;
                    mc_currencyIcon.Y = 295;
                    tf_title.Text = LocalizationManager.ParseStringID("menu.error_not_enough_gems_title", new Dictionary<string, object> { { "currencyname", currencyName } });
                    tf_message.Text = LocalizationManager.ParseStringID("menu.error_not_enough_gems_body", new Dictionary<string, object> { { "currencyname", currencyName } });
                    break;
                case NotEnoughCurrencyType.PVP:
                    btn_link.LabelID = "menu.multiplayer_challengers_title";
                    mc_currencyIcon = new CurrencyIcon(currencyId);
                    mc_currencyIcon.ScaleX = 1f;
                    mc_currencyIcon.ScaleY = 1f;
                    mc_currencyIcon.Y = 285;
                    tf_title.Text = LocalizationManager.FromStringID("menu.error_not_enough_battle_emblems_title");
                    tf_message.Text = LocalizationManager.FromStringID("menu.error_not_enough_battle_emblems_body");
                    break;
                case NotEnoughCurrencyType.Energy:
                    btn_link.LabelID = "menu.shop_title";
                    mc_currencyIcon = new CurrencyIcon(currencyId);
                    mc_currencyIcon.ScaleX = .5f;
                    mc_currencyIcon.ScaleY = .5f;
                    mc_currencyIcon.Y = 295;
					tf_title.Text = LocalizationManager.ParseStringID("menu.common_not_enough_currency", new Dictionary<string, object> { { "currencyname", currencyName } });
					tf_message.Text = LocalizationManager.ParseStringID("menu.common_not_enough_energy_desc", new Dictionary<string, object> { { "currencyname", currencyName } });
                    break;
				// GuildBank keeps the icon's default scale.
				case NotEnoughCurrencyType.GuildBank:
					{
						btn_link.LabelID = "menu.endscenario_adventure";
						mc_currencyIcon = new CurrencyIcon(currencyId);
						mc_currencyIcon.Y = 285;
						tf_title.Text = LocalizationManager.FromStringID("guild.upgrade_button");
                        tf_message.Text = LocalizationManager.FromStringID("guild.upgrade_not_enough");
                     break;
					}
				case NotEnoughCurrencyType.GuildCurrency:
					{
						btn_link.LabelID = "guild.guild";
						mc_currencyIcon = new CurrencyIcon(currencyId);
						mc_currencyIcon.ScaleX = .25f;
						mc_currencyIcon.ScaleY = .25f;
						mc_currencyIcon.Y = 285;
						tf_title.Text = LocalizationManager.FromStringID("guild.error_not_enough_currency_guild_title");
						tf_message.Text = LocalizationManager.FromStringID("guild.error_not_enough_currency_guild_body");
						break;
					}
				case NotEnoughCurrencyType.EnergyPVP:
					{
						btn_link.LabelID = "menu.shop_title";
						mc_currencyIcon = new CurrencyIcon(currencyId);
						mc_currencyIcon.ScaleX = .5f;
						mc_currencyIcon.ScaleY = .5f;
						mc_currencyIcon.Y = 295;
						tf_title.Text = LocalizationManager.ParseStringID("menu.common_not_enough_currency", new Dictionary<string, object> { { "currencyname", currencyName } });
						tf_message.Text = LocalizationManager.ParseStringID("menu.common_not_enough_energy_desc", new Dictionary<string, object> { { "currencyname", currencyName } });
						break;
					}
				// Essence shows an AwakeningMaterialItem instead of a CurrencyIcon, so
				// mc_currencyIcon stays null and the later AddChild and AlignText step is skipped.
				// The message is instead shifted right of the item at X 280 and widened to 650.
				case NotEnoughCurrencyType.Essence:
				{
					var icon = new AwakeningMaterialItem(currencyId);
					icon.CurrentAmount = 0;
					icon.AssetAmount.Visible = false;
					icon.X = 140f;
					icon.Y = 220;
					Content.AddChild(icon);
					
					AssetMessage.TextColor = 0x8892C8u;
					AssetMessage.X = 280f;
					AssetMessage.Multiline = true;
					AssetMessage.Width = 650;
					
					AssetTitle.StringID = "menu.error_not_enough_elixir_title"; 
					AssetMessage.StringID = "menu.error_not_enough_elixir_body";
					
					btn_link.LabelID = "menu.bossraids_title";
					break;
				}
            }

			// Example: cost 500 and currencyAmount 320 give 180, so " (180)" is appended. With
			// currencyAmount null, the amount comes from PlayerProfileBridge for _currencyId. A
			// result of zero or less appends nothing.
			if (_cost.HasValue && _root != null)
			{
				int missingAmount = 0;

				if (currencyAmount != null)
				{
					missingAmount = _cost.Value - currencyAmount.Value;
				}
                else
				{
					missingAmount = _cost.Value - _root.GetBridge<PlayerProfileBridge>().GetCurrencyAmount(_currencyId);
				}

				if (missingAmount > 0)
				{
					tf_message.Text += " (" + missingAmount + ")";
				}
			}
			
            // AlignText reads mc_currencyIcon, so it is only called once an icon exists and the
            // message text has been set.
            if(mc_currencyIcon!=null)
            {
                mc_currencyIcon.Name = "mc_icon";
                Content.AddChild(mc_currencyIcon);
                AlignText();
            }
            
            // Centres the content on the master stage and pushes it 25 units down. Example: stage
            // width 1920 and background width 900 give X 510.
            mc_content.X = (Global.Master.Width - mc_background.Width) * 0.5f;
            mc_content.Y = (Global.Master.Height - mc_background.Height) * 0.5f + 25;

        }

        /// <summary>
        /// Places the icon and message as one group around the background's centre. Example:
        /// background width 900 gives centre 450; text width 400 puts the icon at 250; icon width
        /// 100 puts the message at 300. An icon of width 0 is treated as 125 wide. Calling this
        /// while mc_currencyIcon is null throws.
        /// </summary>
        public void AlignText()
        {            
            float X = (mc_background.Width / 2.0f);
            float w = mc_currencyIcon.Width > 0 ? mc_currencyIcon.Width : 125;                
            if(w > 0)
            {
                mc_currencyIcon.X = X - tf_message.TextWidth / 2;
                tf_message.X = mc_currencyIcon.X + w / 2;
            }
            else
            {
                tf_message.X = X - tf_message.TextWidth / 2;
            }
        }

        /// <summary>
        /// Hooks both buttons after the base listeners. UnregisterEventListeners mirrors this, so
        /// each handler is attached once and removed again.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();            
            btn_close.TouchEnd += CloseBtnTouchEndHandler;

            btn_link.TouchEnd += LinkBtnTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();            
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;

            btn_link.TouchEnd -= LinkBtnTouchEndHandler;

        }

        /// <summary>
        /// Cancel only detaches the pop-up when it has a parent. The menu stack is left untouched.
        /// </summary>
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_back");

            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
        }

        /// <summary>
        /// The root is copied into a local at entry and used for the rest of the handler.
        /// </summary>
        private void LinkBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
			RootManager root = Root;
			root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            
            // In the Action environment the pop-up never touches the menu stack. It removes itself
            // and loads the hub instead.
            if (Root.Environment == RootManager.EnvironmentTypes.Action)
            {            
                // Only Soft and Energy store a redirection: the ShopView type plus the refill tab
                // index, under two keys in the world's temporary cache, before LoadHUB runs.
                if (_type == NotEnoughCurrencyType.Soft || _type == NotEnoughCurrencyType.Energy)
                {
                    Stage.World.TemporaryCache.SetData("UI_Redirection", typeof(ShopView));
                    Stage.World.TemporaryCache.SetData("UI_RedirectionTabIndex", ShopBridge.TAB_INDEX_REFILL);
                }

                if (Parent != null)
                {
                    Parent.RemoveChild(this);
                }

                root.GetBridge<GameplayBridge>().LoadHUB();
                return;
            }

            if (_type == NotEnoughCurrencyType.GuildCurrency)
            {
                // Clan membership is read before the popup detaches, while Stage and Root are
                // still reachable. The root read at the start of this handler is used, so the
                // optional constructor argument is not needed for GuildCurrency.
                hasClan = Stage.World.Clan.GetUserComponent<Game.GameClanComponent>(root.Profile.FedId).HasClan;
            }

            // The pop-up detaches before any screen is pushed, whatever the type.
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }

            // Most cases first pop everything above root.RootClass and then push the target.
            // GuildBank and GuildCurrency push on top of the current stack without popping.
            switch (_type)
            {
                // A summoning stone pushes SoloModes then Adventure, leaving Adventure on top.
                // Other stones open the shop on a tab chosen from the id.
                case NotEnoughCurrencyType.Stone:
                    _menuStack.PopAllAbove(root.RootClass);

                    if (_currencyId.Equals("SummoningStone"))
                    {
                        _menuStack.Push(typeof(SoloModes));
                        _menuStack.Push(typeof(Adventure));
                    }
                    else
                    {
                        Dictionary<string, object> tmpDict = new Dictionary<string, object>();
                        // "Rare" is tested first, so an id containing both "Rare" and "Dark" opens
                        // the special tab. An id with none of the three substrings opens the pvp
                        // tab.
                        if (_currencyId.Contains("Rare"))
                        {
                            tmpDict.Add("tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_special"));
                        }
                        else if (_currencyId.Contains("Legendary") || _currencyId.Contains("Dark"))
                        {
                            tmpDict.Add("tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket"));
                        }
                        else
                        {
                            tmpDict.Add("tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_pvp"));
                        }
                        _menuStack.Push(typeof(ShopView), tmpDict);
                    }
                    break;
                // Shards always open the blackmarket tab, whatever their id.
                case NotEnoughCurrencyType.Shard:
                    _menuStack.PopAllAbove(root.RootClass);

                    Dictionary<string, object> tD = new Dictionary<string, object>();
                    tD.Add("tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_blackmarket"));
                    _menuStack.Push(typeof(ShopView), tD);
                    break;
                // Hard opens the refill tab and also passes the type under "NotEnoughCurrencyType"
                // in the same argument dictionary as the tab index.
                case NotEnoughCurrencyType.Hard:
                    _menuStack.PopAllAbove(root.RootClass);

                    Dictionary<string, object> tmpDict2 = new Dictionary<string, object>();
                    tmpDict2.Add("tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_refill"));
                    tmpDict2.Add("NotEnoughCurrencyType", NotEnoughCurrencyType.Hard);
                    _menuStack.Push(typeof(ShopView), tmpDict2);
                    break;
                // Soft, Energy and EnergyPVP share the refill tab. This is the menu-stack path,
                // taken outside the Action environment.
                case NotEnoughCurrencyType.Soft:
                case NotEnoughCurrencyType.Energy:
			case NotEnoughCurrencyType.EnergyPVP:
                    _menuStack.PopAllAbove(root.RootClass);
                    Dictionary<string, object> tmpDict3 = new Dictionary<string, object>();
                    tmpDict3.Add("tabIndex", root.GetBridge<ShopBridge>().GetCategoryIndex("menu.shop_tab_refill"));
                    _menuStack.Push(typeof(ShopView), tmpDict3);
                    break;
                // PVP currency leads to the MOBA mode selection rather than the shop.
                case NotEnoughCurrencyType.PVP:
                    _menuStack.PopAllAbove(root.RootClass);
                    _menuStack.Push(typeof(MobaModeSelection));
                    break;
				case NotEnoughCurrencyType.GuildBank:
					{
						_menuStack.Push(typeof(SoloModes));
						_menuStack.Push(typeof(Adventure));
						break;
					}
				// Uses hasClan, read just before the pop-up detached, to pick the member screen or
				// the general guild screen.
				case NotEnoughCurrencyType.GuildCurrency:
				{
					if (hasClan)
					{
						_menuStack.Push(typeof(GuildInfo));
					}
					else
					{
						_menuStack.Push(typeof(Menus.Guild.Guild));
					}
					break;
				}
				// Essence relies on the constructor's _root. When it is null, the pop-up has
				// already detached and nothing else happens.
				case NotEnoughCurrencyType.Essence:
					{
						if (_root != null)
						{
							// When dungeons are unlocked, the stack is rebuilt as SoloModes then
							// BossDungeon. Otherwise an alert is shown and the menu stack is left
							// unchanged.
							if (_root.GetBridge<GameplayBridge>().IsModeUnlocked(LevelType.Dungeon))
							{
								_menuStack.PopAllAbove(root.RootClass);
								_menuStack.Push(typeof(SoloModes));
								_menuStack.Push(typeof(BossDungeon));
							}
							else
							{
								// The message id joins the enum name into the key, giving
								// "menu.unlock_condition_Dungeon_long".
								_root.GetControl<GenericAlert.GenericAlert>().Alert("menu.unlock_condition_" + LevelType.Dungeon + "_long", "menu.bossraids_title", "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false, null, null, true, true);
							}
						}
						break;
					}
            }
        }
    }
}
