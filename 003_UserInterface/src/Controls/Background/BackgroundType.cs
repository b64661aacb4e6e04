/*
 * Background styles for a screen, starting from none or see-through.
 */
namespace UserInterface.Controls.Background
{
	public enum BackgroundType
	{
		None,
		SeeThrough,
		Default,
		LoadingHint,
		MobaLoading,
		SocialHub
	}
}
