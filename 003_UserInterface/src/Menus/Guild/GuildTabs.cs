/*
 * Guild screen tabs: home, members, stats and ranking.
 */
namespace UserInterface.Menus.Guild
{
	public enum GuildTabs
	{
		Home,
		Members,
		Stats,
		Ranking
	}
}
