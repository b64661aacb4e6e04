/*
 * Holds the display and cost data of one gacha payment option, copied from a GachaData, plus
 * values the bridge fills in such as the pull count and tier range.
 */
using UserInterface.Bridges;
using Game;

namespace UserInterface.Bridges.Gacha.VO
{
	public class GachaVO : VariableObject
	{
		public GachaVO(){}
		/// <summary>
		/// Copies the gacha's fields and the currencies of the payment at paymentIndex; with a null
		/// gacha every property keeps its default.
		/// </summary>
		public GachaVO(GachaData gacha, int paymentIndex)
		{
			if (gacha != null)
			{
				Id 							= gacha.Id;
				PrimaryCurrencyId			= gacha.Payments[paymentIndex].PrimaryCurrencyId;
				PrimaryCurrencyQty			= gacha.Payments[paymentIndex].PrimaryCurrencyQty;
				SecondaryCurrencyId			= gacha.Payments[paymentIndex].SecondaryCurrencyId;
				SecondaryCurrencyQty 		= gacha.Payments[paymentIndex].SecondaryCurrencyQty;
				LootTableName 				= gacha.LootTableName;
				DisplayOrder 				= gacha.DisplayOrder;
				DisplayIfNoCurrency 		= gacha.DisplayIfNoCurrency;
				Icon 						= gacha.Icon;
				DebugName 					= gacha.DebugName;
				DescriptionId 				= gacha.Description;
				TitleId 					= gacha.TitleId;
				TipId 						= gacha.TipId;
				TabId 						= gacha.TabId;
				PaymentIndex 				= paymentIndex;
				Image 						= gacha.Image;
				IsDownloadedImage           = gacha.DownloadedImage;
				FrameColor 					= gacha.FrameColor;
				TextColor 					= gacha.TextColor;
				MinStar 					= gacha.MinStar;
				MaxStar 					= gacha.MaxStar;
			}
		}
		
		public string Id {get; set;}
		public string DebugName {get; set;}
		public string PrimaryCurrencyId {get ; set;}
		public int PrimaryCurrencyQty {get; set;}
		public string SecondaryCurrencyId {get ; set;}
		public int SecondaryCurrencyQty {get; set;}
		public string LootTableName {get; set;}
		public int DisplayOrder {get; set;}
		public bool DisplayIfNoCurrency {get; set;}
		/// <summary>
		/// Settable only within the assembly; GachaBridge fills it from the player's balance of the
		/// primary currency.
		/// </summary>
		public int CurrencyAmount { get; internal set; }
		public string Icon {get; set;}
		public string DescriptionId {get; set;}
		public string TitleId {get; set;}
		public string TipId {get; set;}
		public GachaTab TabId {get; set;}
		public string Image {get; set;}
		/// <summary>
		/// Set only by the constructor from the gacha's downloaded-image flag.
		/// </summary>
		public bool IsDownloadedImage {get; private set;}
		public string FrameColor {get ; set;}
		public string TextColor {get ; set;}
		public int MinStar {get; set;}
		public int MaxStar {get; set;}
		/// <summary>
		/// Number of pulls the player's currencies cover, zero when unaffordable or when the cost
		/// quantity is zero.
		/// </summary>
		public int ChanceNum { get; set; }
		public int TierMin { get; set; }
		public int TierMax { get; set; }
		/// <summary>
		/// False when the loot table has no row with a positive rate; TierMin and TierMax are then
		/// zero.
		/// </summary>
		public bool IsTableValid { get; set; }
		public int PaymentIndex { get; set; }
	}
}
