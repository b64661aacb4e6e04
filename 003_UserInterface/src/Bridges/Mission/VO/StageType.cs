/*
 * A mission stage is either a regular stage or a rewards stage.
 */
namespace UserInterface.Bridges.Mission.VO
{
	public enum StageType
	{
		Regular,
		Rewards
	}
}
