namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// Easing curves the combat text can be tuned to (HUDCombatText.DebugGetEasing). The values
    /// are in the order of the game's combat text data, which HUDCombatText casts into these.
    /// </summary>
    public enum CombatTextEasingTypes
    {
        Back,
        Bounce,
        Circular,
        Cubic,
        Elastic,
        Exponential,
        Linear,
        Quadratic,
        Quartic,
        Quintic,
        Sine
    }

    public enum CombatTextEasingBehaviorTypes
    {
        In,
        InOut,
        Out
    }
}
