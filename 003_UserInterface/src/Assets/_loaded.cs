/*
 * Maps names to image paths through public static string fields that are read directly off the
 * class. The instance constructor sets nothing, so creating an object adds no state. Since the
 * fields are not readonly, assigning one changes the path for every later reader.
 */
namespace UserInterface.Assets
{
	/// <summary>
	/// Static paths to the images kept loaded for the whole session (currency, energy and reward
	/// icons), all under _loaded/. Fields are static and writable; each field name matches its
	/// file name.
	/// </summary>
	public class _loaded
	{
		/// <summary>
		/// Empty, because all the data is static and an instance holds nothing.
		/// </summary>
		public _loaded()
		{
		}
		/// <summary>
		/// This path and the one for previewHighGenericEssence are the only two nested two folders
		/// below _loaded. This one sits under currencies/Pvp, and the other under liveOps/essence.
		/// </summary>
		public static string AsyncPVPTrophy = "_loaded/currencies/Pvp/AsyncPVPTrophy.png";
		public static string Energy = "_loaded/currencies/Energy.png";
		public static string EnergyPVP = "_loaded/currencies/EnergyPVP.png";
		/// <summary>
		/// Images that are not currencies sit directly in _loaded, like this one and the icon_ and
		/// portrait_default fields.
		/// </summary>
		public static string gear_slot_01_4 = "_loaded/gear_slot_01_4.png";
		public static string GuildCurrency = "_loaded/currencies/GuildCurrency.png";
		public static string GuildCurrency_small = "_loaded/currencies/GuildCurrency_small.png";
		public static string Hard = "_loaded/currencies/Hard.png";
		public static string icon_doubleGold = "_loaded/icon_doubleGold.png";
		public static string icon_doubleXP = "_loaded/icon_doubleXP.png";
		public static string icon_energy_pve = "_loaded/icon_energy_pve.png";
		public static string icon_energy_pvp = "_loaded/icon_energy_pvp.png";
		public static string icon_hard = "_loaded/icon_hard.png";
		public static string icon_leagues_veteran01 = "_loaded/icon_leagues_veteran01.png";
		public static string icon_soft = "_loaded/icon_soft.png";
		public static string icon_xp = "_loaded/icon_xp.png";
		public static string LegendaryShard = "_loaded/currencies/LegendaryShard.png";
		public static string LegendaryStone = "_loaded/currencies/LegendaryStone.png";
		public static string LightDarkShard = "_loaded/currencies/LightDarkShard.png";
		public static string LightDarkStone = "_loaded/currencies/LightDarkStone.png";
		public static string portrait_default = "_loaded/portrait_default.png";
		public static string previewHighGenericEssence = "_loaded/liveOps/essence/previewHighGenericEssence.png";
		/// <summary>
		/// Unlike AsyncPVPTrophy, this file sits directly in currencies, beside its Pvp subfolder.
		/// </summary>
		public static string Pvp = "_loaded/currencies/Pvp.png";
		public static string RareShard = "_loaded/currencies/RareShard.png";
		public static string RareStone = "_loaded/currencies/RareStone.png";
		public static string Soft = "_loaded/currencies/Soft.png";
	}
}
