/*
 * Shows one shop bundle entry as a sprite with an icon holder, an amount text field and a nearly
 * invisible hit zone, all built in the constructor. RefreshDisplay then picks the holder's
 * content, its position and the text from the bundle's Type and amounts. A tap or hold on the hit
 * zone finds the root manager on the stage and passes the bundle's rewards from the shop bridge to
 * the player profile bridge to show details. The Fast Access region reads and writes members by
 * integer token, and the shared token map turns a member key into a token.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Shop;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls.GearItem;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.Shop.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Menus.ActivityJournal.Controls
{
    public class ShopPromoItem : Sprite, IFastAccess
    {
        public ShopBundleItemVO BundleVO { get; set; }
        public Rectangle BoundsRect { get; private set; }
        
        private int _itemAmount;
        /// <summary>
        /// The setter prepends mc_icon.BasePath, so after setting "a.png" the getter returns
        /// BasePath + "a.png", not the value that was assigned.
        /// </summary>
        public string ItemIcon
        {
            get
            {
                return mc_icon.ImagePath;
            }
            set
            {
                mc_icon.ImagePath = mc_icon.BasePath + value;
            }
        }

        public int ItemAmount
        {
            get { return _itemAmount; }
            set { _itemAmount = value; }
        }

		private Sprite mc_iconHolder;
		/// <summary>
		/// RefreshDisplay replaces this holder's children by type, so its contents are not fixed
		/// after construction.
		/// </summary>
		public Sprite IconHolder
		{
			get { return mc_iconHolder; }
		}

		private ShopItemIcon mc_icon;

		private TextBase tf_amount;
		public TextBase TextAmount
		{
			get { return tf_amount; }
		}

		private Sprite mc_hitzone;

        public ShopPromoItem(ShopBundleItemVO vo)
        {
            // With a null vo the constructor returns before any child, bounds or touch handler is
            // created, so every child field stays null.
            if (vo == null) return;

			mc_iconHolder = new Sprite();
			mc_iconHolder.Name = "mc_iconHolder";
			AddChild(mc_iconHolder);

			// Created once at 95x95. The Energy case and the default case re-add it, and the other
			// cases remove it from the holder.
			mc_icon = new ShopItemIcon(95, 95);
			mc_icon.Name = "mc_icon";

			mc_iconHolder.AddChild(mc_icon);

            tf_amount = new TextBase();
			tf_amount.Name = "tf_amount";
			tf_amount.X = 100;
			tf_amount.Y = 75;
			tf_amount.Width = 265;
			tf_amount.FontName = "Roboto-Bold";
			tf_amount.FontSize = 30;
			tf_amount.TextColor = 0x8892C8;
			tf_amount.Multiline = false;
			tf_amount.Align = default(TextFormatAlign);
			tf_amount.IsUpperCase = false;
			tf_amount.UseDefaultShadow = false;
			AddChild(tf_amount);

            mc_hitzone = new Sprite();
            // The filled 350x90 rectangle, placed 35 down, is the area whose TouchTap and
            // TouchHold are handled; alpha 0.001 makes it practically invisible.
            mc_hitzone.Graphics.BeginFill(Color32.FromARGB(0xFF000055));
			mc_hitzone.Graphics.DrawRect(0, 0, 350, 90);
            mc_hitzone.Graphics.EndFill();
			mc_hitzone.Name = "mc_hitzone";
			mc_hitzone.Y = 35;
            mc_hitzone.Alpha = 0.001f;
            AddChild(mc_hitzone);

			BundleVO = vo;

			// Fixed at 396x150 whatever the children measure, and returned unchanged by
			// UpdateLocalBounds.
			BoundsRect = new Rectangle(0, 0, 396, 150);

            // Must run after BundleVO is assigned, because RefreshDisplay reads every value from
            // it.
            RefreshDisplay();

			// Tap and hold go to the same handler, so both open the reward details.
			mc_hitzone.TouchHold += TouchHoldHandler;
			mc_hitzone.TouchTap += TouchHoldHandler;
        }

        public override Rectangle UpdateLocalBounds()
        {
            return BoundsRect;
        }

        /// <summary>
        /// The handlers come off only after base disposal and are the ones added in the
        /// constructor.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            mc_hitzone.TouchHold -= TouchHoldHandler;
            mc_hitzone.TouchTap -= TouchHoldHandler;
        }

        protected void RefreshDisplay()
		{
		    // Copied first, because the cases below format _itemAmount rather than reading
		    // BundleVO.Amount.
		    ItemAmount = BundleVO.Amount;
            switch (BundleVO.Type)
			{
				case ShopItemViewTypes.Energy:
					// Energy shows the literal "Max" and, unlike the other icon cases, does not
					// clear the holder first.
					tf_amount.Text = "Max";
					mc_iconHolder.X = 60;
					mc_iconHolder.Y = 86;
					mc_iconHolder.AddChild(mc_icon);
					ItemIcon = BundleVO.Icon;
					break;

				case ShopItemViewTypes.Champion:
					// The portrait is scaled to 0.32 and the text is the localized name, with " x"
					// and the formatted amount added only above 1: amount 1 gives the name alone,
					// amount 3 gives the name plus " x" and the formatted 3.
					mc_iconHolder.RemoveAllChildren();
					ChampionPortraitItem portrait = new ChampionPortraitItem();
					portrait.Name = "mc_portrait";
					portrait.UseTapEvent = true;
					portrait.ChampionVO = BundleVO.AdditionalVO as ChampionVO;
					portrait.ScaleX = 0.32f;
					portrait.ScaleY = 0.32f;
					portrait.X = 59;
					portrait.Y = 90;
					tf_amount.Text = LocalizationManager.FromStringID(portrait.ChampionVO.NameStrId) + (_itemAmount > 1 ? " x" + TextUtilities.FormatNumber(_itemAmount, 4, 2, 1) : "");
					mc_iconHolder.AddChild(portrait);
					break;

				case ShopItemViewTypes.Gear:
					mc_iconHolder.RemoveAllChildren();
					// Gear shows a ShopGearItem at 2.2 scale and clears the text, so only the item
					// conveys the amount.
					GearFullInfoItem gi = new ShopGearItem();
					gi.Name = "mc_gear";
					gi.GearVO = BundleVO.AdditionalVO as GearVO;
					gi.ScaleX = 2.2f;
					gi.ScaleY = 2.2f;
					gi.X = 75;
					gi.Y = 72;
					mc_iconHolder.AddChild(gi);
					tf_amount.Text = "";
                    break;
				
				case ShopItemViewTypes.Essence:
					tf_amount.Text = "+" + TextUtilities.FormatNumber(_itemAmount, 4, 2, 1);
					mc_iconHolder.RemoveAllChildren();
					// The material item is looked up by the bundle Id, and its own amount label is
					// hidden so that only tf_amount shows the count.
					var amItem = new AwakeningMaterialItem(BundleVO.Id);
					amItem.CurrentAmount = 0;
					amItem.AssetAmount.Visible = false;
					mc_iconHolder.AddChild(amItem);
					amItem.X = 12;
					amItem.Y = 25;
					amItem.ScaleX = 0.85f;
					amItem.ScaleY = 0.85f;
					break;

				default:
					// Any other type shows the localized LocID, " +" and the formatted amount
					// beside the shared icon at 52,80.
					mc_iconHolder.RemoveAllChildren();

					tf_amount.Text = LocalizationManager.FromStringID(BundleVO.LocID) + " +" + TextUtilities.FormatNumber(_itemAmount, 4, 2, 1);
					mc_icon.X = 52;
					mc_icon.Y = 80;
					mc_iconHolder.AddChild(mc_icon);
					ItemIcon = BundleVO.Icon;
					break;
			}

			// A non-null AmountLocID overwrites whatever the switch wrote. An XPBooster with
			// Amount above 1 also gets the raw, unformatted amount appended, so 2 gives " x2".
			if (BundleVO.AmountLocID != null)
			{
                tf_amount.HtmlText = LocalizationManager.FromStringID(BundleVO.AmountLocID);
                if(BundleVO.Amount > 1 && BundleVO.Type == ShopItemViewTypes.XPBooster)
                    tf_amount.PlainText += " x" + BundleVO.Amount;
			}
		}

		void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
			// The cast throws if the named child is not a RootManager. Through the
			// null-conditional calls a missing root or profile bridge means nothing is shown,
			// while a missing shop bridge still calls ShowRewardDetails with null.
			RootManager rootManager = (RootManager)Stage.GetChildByName(Global.RootName);

			var playerProfileBridge = rootManager?.GetBridge<PlayerProfileBridge>();
			var shopBridge = rootManager?.GetBridge<ShopBridge>();

			playerProfileBridge?.ShowRewardDetails(shopBridge?.GetRewardsVoByShopBundleVO(BundleVO));
		}

        #region Fast Access

	    /// <summary>
	    /// A nonzero level is passed to the base class with one level removed. At level 0, tokens 1
	    /// to 9 write a member, and token 8 goes through the ItemIcon setter, so BasePath is
	    /// prepended. Tokens 10 and 11 are read-only properties and are ignored, and any other
	    /// token throws.
	    /// </summary>
	    void IFastAccess.SetFastValue(int token, int level, object value)
	    {
	        if (level != 0)
	            base.SetFastValue(token, level - 1, value);
	        else
	            switch (token)
	            {
                    case 1: _itemAmount = (int)value; break;
                    case 2: mc_iconHolder = (Sprite)value; break;
                    case 3: mc_icon = (ShopItemIcon)value; break;
                    case 4: tf_amount = (TextBase)value; break;
                    case 5: mc_hitzone = (Sprite)value; break;
	                case 6: BundleVO = (ShopBundleItemVO) value; break;
	                case 7: BoundsRect = (Rectangle) value; break;
	                case 8: ItemIcon = (string) value; break;
	                case 9: ItemAmount = (int) value; break;
                    case 10: break;
                    case 11: break;
                    default:
                        throw new FastAccessException(token);
	            }
	    }

	    /// <summary>
	    /// Mirrors the setter token for token, except that 10 and 11 return the IconHolder and
	    /// TextAmount properties.
	    /// </summary>
	    object IFastAccess.GetFastValue(int token, int level)
	    {
	        if (level != 0)
	            return base.GetFastValue(token, level - 1);

	        switch (token)
	        {
                case 1: return _itemAmount;
                case 2: return mc_iconHolder;
                case 3: return mc_icon;
                case 4: return tf_amount;
                case 5: return mc_hitzone;
	            case 6: return BundleVO;
	            case 7: return BoundsRect;
	            case 8: return ItemIcon;
	            case 9: return ItemAmount;
                case 10: return IconHolder;
                case 11: return TextAmount;
                default:
                    throw new FastAccessException(token);
	        }
	    }

        /// <summary>
        /// Maps each member key of this class to the token used by both switches, so the three
        /// lists have to stay in step.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>() 
           {
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "_itemAmount"), 1},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "mc_iconHolder"), 2},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "mc_icon"), 3},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "tf_amount"), 4},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "mc_hitzone"), 5},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "BundleVO"), 6},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "BoundsRect"), 7},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "ItemIcon"), 8},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "ItemAmount"), 9},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "IconHolder"), 10},
              { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActivityJournal.Controls.ShopPromoItem", "TextAmount"), 11},
           };

	    /// <summary>
	    /// Being synchronized and static, it locks on the type. A known key yields its token with
	    /// the level in bits 24 and up, since the shift binds before the OR: token 4 at level 1
	    /// gives 4 | 16777216 = 16777220. An unknown key is passed to Sprite.qj with level + 1.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.Synchronized)]
	    protected static int bhk(FastTokenKey fastTokenKey, int level)
	    {
	        var k = !__FastAccessMap.TryGetValue(fastTokenKey, out int token)
	            ? Sprite.qj(fastTokenKey, level + 1)
	            : token | level << 24;
	        return k;
	    }

        #endregion
    }
}
