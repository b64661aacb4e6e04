/*
 * Gives the shop's image paths as static strings of the form "menuShop/<field name>.png", covering
 * the black market, bundles, promos and refill.
 */
namespace UserInterface.Assets
{
    public class menuShop
    {
        public static string shop_blackMarket_bg = "menuShop/shop_blackMarket_bg.png";
        public static string shop_bundle_itemFrame = "menuShop/shop_bundle_itemFrame.png";
        public static string shop_bundle_separator = "menuShop/shop_bundle_separator.png";
        /// <summary>
        /// The bundle separator has a second version under _02, and shop frames are numbered 01 and
        /// 02.
        /// </summary>
        public static string shop_bundle_separator_02 = "menuShop/shop_bundle_separator_02.png";
        public static string shop_frame_01 = "menuShop/shop_frame_01.png";
        public static string shop_frame_02 = "menuShop/shop_frame_02.png";
        public static string shop_item_glow = "menuShop/shop_item_glow.png";
        /// <summary>
        /// Promo images include a banner, a frame, a glow and a struck-through text image.
        /// </summary>
        public static string shop_promo_banner = "menuShop/shop_promo_banner.png";
        public static string shop_promo_frame = "menuShop/shop_promo_frame.png";
        public static string shop_promo_glow = "menuShop/shop_promo_glow.png";
        public static string shop_promo_textStriked = "menuShop/shop_promo_textStriked.png";
        public static string shop_refill_bg = "menuShop/shop_refill_bg.png";
        public static string shop_refill_separator = "menuShop/shop_refill_separator.png";
    }
}
