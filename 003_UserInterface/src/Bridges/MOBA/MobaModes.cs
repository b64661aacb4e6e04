/*
 * Four MOBA match modes: duel, death match, practice and rivals.
 */
namespace UserInterface.Bridges.MOBA
{
	public enum MobaModes
	{
		Duel,
		DeathMatch,
		Practice,
		Rivals
	}
}
