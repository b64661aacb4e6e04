/*
 * Supported UI languages, English and Chinese. Count equals 2.
 */
namespace UserInterface.Bridges.Setting
{
	public enum LanguageType
	{
		English,
		Chinese,
		Count
	}
}
