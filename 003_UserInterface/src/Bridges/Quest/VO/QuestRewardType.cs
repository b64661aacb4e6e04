/*
 * Quest reward kinds. Count is set to 6, which matches None through Stone (0 to 5).
 */
namespace UserInterface.Bridges.Quest.VO
{
	public enum QuestRewardType
	{
		None,
		SoloEnergy,
		Hard,
		Soft,
		XP,
		Stone,
		Count = 6
	}
}
