/*
 * Line kinds in the credits list: title, category, sub-category or name.
 */
namespace UserInterface.Menus.Setting.Controls
{
	public enum CreditsType
	{
		Title,
		Category,
		SubCategory,
		Name,
		Count
	}
}
