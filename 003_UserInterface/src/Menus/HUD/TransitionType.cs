/*
 * Transition kinds into or out of the HUD, including intros and the result screen.
 */
namespace UserInterface.Menus.HUD
{
	public enum TransitionType
	{
		None,
		Default,
		CharacterIntroSkip,
		CharacterIntroNoSkip,
		ResultScreen
	}
}
