/*
 * Displays one entry of a shop bundle as a sprite: an icon, champion portrait, gear or material
 * image, a name, an amount and, when a bonus applies, the old amount struck through in red. The
 * constructor builds every child once. Assigning BundleItemVO runs RefreshDisplay, which picks the
 * image and amount text by item type and then places the name and amount by language and by the
 * name's line count. A tap or hold on the invisible hit zone asks the player profile bridge to
 * show reward details for the current item. Dispose unhooks both touch handlers.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Utilities;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Assets;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.Shop.Controls
{
    public class ShopBundleSubItemView : Sprite
    {
		#region PublicProperties
		/// <summary>
		/// Setting the item stores it and rebuilds the display at once. A null value leaves the
		/// current display unchanged, because RefreshDisplay does nothing on null.
		/// </summary>
		public ShopBundleItemVO BundleItemVO
		{
			get
			{
				return _itemVO;
			}
			set
			{
				_itemVO = value;
				RefreshDisplay();
			}
		}
		public string ItemIcon
		{
			get
			{
				return mc_icon.ImagePath;
			}
			set
			{
				// The stored path is BasePath plus the given value, so the getter returns the
				// combined path, not the value that was set.
				mc_icon.ImagePath = mc_icon.BasePath + value;
			}
		}
		public string ItemName
		{
			get
			{
				return tf_name.StringID;
			}
			set
			{
				// The font is reset to 30 first so a size shrunk for an earlier name does not
				// carry over. Only names without a space are shrunk. Such a word loses one point
				// per pass until it fits on one line. Text is cleared and the string reassigned on
				// each pass so the field lays out again at the new size.
				tf_name.FontSize = 30;
                tf_name.StringID = value;
                if (!tf_name.Text.Contains(" "))
                {
                    while (tf_name.NumLines > 1)
                    {
                        tf_name.FontSize -= 1;
                        tf_name.Text = "";
                        tf_name.StringID = value;
                    }
                } 
			}
		}
		[FastAccess]
		public int ItemAmount
		{
			get
			{
				return _itemAmount;
			}
			set
			{
				_itemAmount = value;
			}
		}
		public bool IsFirstItem
		{
			get
			{
				return mc_firstItemGlow.Visible;
			}
			set
			{
				mc_firstItemGlow.Visible = value;
			}
		}
		public bool IsLastItem
		{
			get
			{
				return mc_separator.Visible;
			}
			set
			{
				// The last item shows no separator, so the setter stores the inverse of its value.
				mc_separator.Visible = !value;
			}
		}

		/// <summary>
		/// A fixed 396 by 150 rectangle that matches the hit zone. UpdateLocalBounds returns it
		/// instead of measuring the children, so the glow at X = -28 does not widen the reported
		/// bounds.
		/// </summary>
		public Rectangle BoundsRect 
		{ 
			get; 
			private set;
		}
		#endregion

		protected ShopBundleItemVO _itemVO;
		
		[FastAccess]
		private int _itemAmount;
		

		private Sprite mc_hitzone;
		private BitmapBase mc_firstItemGlow;
		private ImageLoaderBase mc_icon;
		private Sprite mc_iconHolder;

		#region Texts
		private TextBase tf_name;
		private TextBase tf_amount;
		private TextBase tf_oldAmount;
		#endregion

		private Sprite mc_redLine; //red line that goes through txt TF_oldAmount

		private BitmapBase mc_separator;
		private Sprite mc_background;
		
		/// <summary>
		/// Children are added in draw order. The background is at the bottom, and the hit zone and
		/// red line are near the top, above the text and glow.
		/// </summary>
		public ShopBundleSubItemView()
		{
			mc_background = new Sprite { Name = "mc_background" };
            AddChild(mc_background);

			mc_separator = new BitmapBase(menuShop.shop_bundle_separator_02) {
				Name = "mc_separator",
                X = -5,
                Y = 132
			};
			AddChild(mc_separator);

			mc_iconHolder = new Sprite { Name = "mc_iconHolder" };
			AddChild(mc_iconHolder);

			mc_icon = new ShopItemIcon(115, 118) {
				Name = "mc_icon"
			};
			mc_iconHolder.AddChild(mc_icon);

			tf_name = new TextBase {
				Name = "tf_name",
				X = 120,
				Width = 230,
				Height = 80,
                FontName = "Roboto-Bold",
                FontSize = 30,
				Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left,
				VAlign = TextFormatVAlign.Center,
			};
            // Line spacing of the name depends on the language: -8 for Thai, 5 for Korean and -14
            // for all others.
            if (LocalizationManager.CurrentLanguage == Ixtarex.Engine.LanguageInfo.Thai)
            {
                tf_name.Leading = -8;
            }
            else if (LocalizationManager.CurrentLanguage == Ixtarex.Engine.LanguageInfo.Korean)
            {
                tf_name.Leading = 5;
            }
            else
            {
                tf_name.Leading = -14;
            }
            tf_name.Multiline = true;
            tf_name.UseDefaultShadow = false;
            AddChild(tf_name);

			tf_amount = new TextBase {
				Name = "tf_amount",
				X = 120,
				Width = 210,
				FontName = "BebasNeue",
				FontSize = 50,
				TextColor = 0xEAECF6,
				Multiline = false,
				Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left,
				IsUpperCase = false,
				AntiSpillType = AntiSpillType.Aggressive,
                UseDefaultShadow = false
			};
			AddChild(tf_amount);

			tf_oldAmount = new TextBase
			{
				Name = "tf_oldAmount",
				X = 120,
				FontName = "LatinTitle",
				FontSize = 35,
				TextColor = 0x8892C8,
				Multiline = false,
				Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left,
				IsUpperCase = false,
                UseDefaultShadow = false,
                Visible = false
			};
			
			AddChild(tf_oldAmount);

			mc_firstItemGlow = new BitmapBase(menuShop.shop_bundle_itemFrame) {
                Name = "mc_firstItemGlow",
                X = -28,
                Height = 148
			};
			AddChild(mc_firstItemGlow);

			// The fill at almost zero alpha keeps the zone invisible while giving it a drawn area
			// of 396 by 150 to take touches.
			mc_hitzone = new Sprite { Name = "mc_hitzone", Alpha = 0.001f };
			mc_hitzone.Graphics.BeginFill(Color32.FromARGB(0xFF000055));
			mc_hitzone.Graphics.DrawRect(0, 0, 396, 150);
			mc_hitzone.Graphics.EndFill();
			AddChild(mc_hitzone);

			mc_redLine = new Sprite();
			AddChild(mc_redLine);

            BoundsRect = new Rectangle(0, 0, 396, 150);

			// Tap and hold both go to the same handler.
			mc_hitzone.TouchHold += TouchHoldHandler;
            mc_hitzone.TouchTap += TouchHoldHandler;
		}
        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }
        public void SetBackground(int index)
        {
            
        }

        public override void Dispose()
        {
            base.Dispose();
            mc_hitzone.TouchHold -= TouchHoldHandler;
            mc_hitzone.TouchTap -= TouchHoldHandler;
        }

        #region PrivateMethods
		protected void RefreshDisplay() 
		{
            if (_itemVO != null) 
			{
                ItemName = _itemVO.LocID;
				
				// Bonus is added to the base amount. For example, Amount 100 with BonusAmount 20
				// gives 120, and Amount 100 with no bonus gives 100.
				ItemAmount = _itemVO.BonusAmount.HasValue ?  _itemVO.Amount + _itemVO.BonusAmount.Value :  _itemVO.Amount;

				
                switch (_itemVO.Type) 
				{
					case UserInterface.Bridges.Shop.ShopItemViewTypes.Energy:
						// Energy shows the label "Max". mc_icon is added back to the holder
						// because other cases may have cleared it.
						tf_amount.Text = "Max";
                        mc_iconHolder.X = 62;
                        mc_iconHolder.Y = 72;
                        mc_iconHolder.AddChild(mc_icon);
						ItemIcon = _itemVO.Icon;
						break;
					case UserInterface.Bridges.Shop.ShopItemViewTypes.Champion:
                        // A champion portrait replaces the icon, and the name switches to the
                        // champion's own name string. The amount shows only above 1, for example
                        // "x2".
                        mc_iconHolder.RemoveAllChildren();
                        ChampionPortraitItem championLogo = new ChampionPortraitItem();
						championLogo.Name = "mc_portrait";
                        championLogo.UseTapEvent = true;
						championLogo.ChampionVO = _itemVO.AdditionalVO as ChampionVO;
						championLogo.ScaleX = .5f;
						championLogo.ScaleY = .5f;
                        championLogo.X = 75;
                        championLogo.Y = 89;
						ItemName = championLogo.ChampionVO.NameStrId;
						tf_amount.Text = _itemAmount > 1 ? "x" + TextUtilities.FormatNumber(_itemAmount, 4, 2, 1) : "";
						mc_iconHolder.AddChild(championLogo);
						break;
                    case UserInterface.Bridges.Shop.ShopItemViewTypes.Gear:
                        // Gear shows its own item image and no amount text.
                        mc_iconHolder.RemoveAllChildren();
                        ShopGearItem gearLogo = new ShopGearItem();
						gearLogo.Name = "mc_gear";
						gearLogo.GearVO = _itemVO.AdditionalVO as GearVO;
						gearLogo.ScaleX = 2.2f;
                        gearLogo.ScaleY = 2.2f;
                        gearLogo.X = 75;
                        gearLogo.Y = 72;
						mc_iconHolder.AddChild(gearLogo);
						tf_amount.Text = "";
						break;
					case UserInterface.Bridges.Shop.ShopItemViewTypes.Essence:
						// Essence uses a material item built from the bundle item's Id. Its own
						// amount display is hidden, since tf_amount shows the amount as "+n".
						tf_amount.Text = "+" + TextUtilities.FormatNumber(_itemAmount, 4, 2, 1);
                        mc_iconHolder.RemoveAllChildren();
                        AwakeningMaterialItem material = new AwakeningMaterialItem(BundleItemVO.Id);
						material.CurrentAmount = 0;
						material.AssetAmount.Visible = false;
                        mc_iconHolder.AddChild(material);
                        material.X = 12;
						material.Y = 22;
						material.ScaleX = 0.85f;
						material.ScaleY = 0.85f;
						break;
					default:
                        mc_iconHolder.RemoveAllChildren();
						// Other types show "+n" with the standard icon at 67, 72.
						tf_amount.Text = "+" + TextUtilities.FormatNumber(_itemAmount, 4, 2, 1);
						mc_icon.X = 67;
						mc_icon.Y = 72;
						mc_iconHolder.AddChild(mc_icon);
						ItemIcon = _itemVO.Icon;
						break;
                }

				// A localized amount string replaces the text set above. For an XP booster with
				// Amount 3, " x3" is appended to it.
				if (_itemVO.AmountLocID != null)
				{
					tf_amount.HtmlText = LocalizationManager.FromStringID(_itemVO.AmountLocID);
					if (_itemVO.Amount > 1 && _itemVO.Type == UserInterface.Bridges.Shop.ShopItemViewTypes.XPBooster)
					{
						tf_amount.PlainText += " x" + _itemVO.Amount;
					}
				}
				else
				{
					// Without a localized string, the amount text set above is kept and given the
					// language's preferred font.
					tf_amount.HtmlText = LocalizationManager.ApplyIdealFont(tf_amount.PlainText);
				}
				
				// A name on more than one line moves the name and amount down by 11. A one-line
				// Essence name moves them up by 14. For example, Thai with a two-line name gives
				// name Y = -8 + 11 = 3 and amount Y = 101.
				float yAdjust = 0;
                if (tf_name.NumLines > 1)
                {
                    yAdjust = 11;
                }
				else if (_itemVO.Type == UserInterface.Bridges.Shop.ShopItemViewTypes.Essence)
                {
					yAdjust = -14;
				}

				if (LocalizationManager.CurrentLanguage == Ixtarex.Engine.LanguageInfo.Thai)
				{
                    tf_name.Y = -8 + yAdjust;
                }
                else if (LocalizationManager.CurrentLanguage == Ixtarex.Engine.LanguageInfo.Japanese)
                {
                    tf_name.Y = -20 + yAdjust;
                }
                else if (LocalizationManager.CurrentLanguage == Ixtarex.Engine.LanguageInfo.Korean)
                {
                    tf_name.Y = -6 + yAdjust;
                }
                else
                {
                    tf_name.Y = -30 + yAdjust;
                }
				tf_amount.Y = 90 + yAdjust;

				// The strike line is cleared on every refresh so it does not remain when the new
				// item has no bonus.
				mc_redLine.Graphics.Clear();
                // The assignment sets the old amount's visibility and tests it in one step. The
                // old base amount is placed 25 px right of the rendered amount. A red line runs
                // across it, from 4 px above its Y to 4 px below, ending 10 px past its text
                // width. The amount field narrows to 210 to make room; without a bonus it is 250
                // wide.
                if (tf_oldAmount.Visible = _itemVO.BonusAmount.HasValue) 
				{
                    tf_oldAmount.X = tf_amount.X + tf_amount.TextWidth + 25;
                    tf_oldAmount.Y = tf_amount.Y;
                    tf_oldAmount.Text = TextUtilities.FormatNumber(_itemVO.Amount, 4, 2, 1);
					mc_redLine.Graphics.EnableAntiAliasing = true;
					mc_redLine.Graphics.LineStyle(Color32.Red, 2.8f);
					mc_redLine.Graphics.MoveTo(tf_oldAmount.X, tf_oldAmount.Y - 4);
					mc_redLine.Graphics.LineTo(tf_oldAmount.X + tf_oldAmount.TextWidth + 10, tf_oldAmount.Y + 4);
					tf_amount.Width = 210;
				}
				else 
                {
					tf_amount.Width = 250;
				}
			}
		}
		
		/// <summary>
		/// The root manager is found by name on the stage. If the root or the profile bridge is
		/// missing, nothing is shown. A missing shop bridge passes null to ShowRewardDetails.
		/// </summary>
		private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager rootMgr = (RootManager)Stage.GetChildByName(Global.RootName);
            PlayerProfileBridge ppBridge = rootMgr?.GetBridge<PlayerProfileBridge>();
            ShopBridge shopBridge = rootMgr?.GetBridge<ShopBridge>();

            ppBridge?.ShowRewardDetails(shopBridge?.GetRewardsVoByShopBundleVO(_itemVO));
		}
		#endregion
    }
}
