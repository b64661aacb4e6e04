/*
 * Bitmap fonts used for combat numbers (normal, critical and heal) and for combos.
 */
namespace UserInterface.Components
{
	public enum BitmapFont
	{
		CombatNormal,
		CombatCrit,
		CombatHeal,
		ComboNormal
	}
}
