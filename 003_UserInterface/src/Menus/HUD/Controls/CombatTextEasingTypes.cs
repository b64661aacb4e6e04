namespace UserInterface.Menus.HUD.Controls
{
    /// <summary>
    /// Easing curves the combat text can be tuned to (HUDCombatText.DebugGetEasing).
    /// </summary>
    public enum CombatTextEasingTypes
    {
        Linear,
        Sine,
        Quadratic,
        Cubic,
        Quartic,
        Quintic,
        Exponential,
        Circular,
        Elastic,
        Back,
        Bounce
    }

    public enum CombatTextEasingBehaviorTypes
    {
        In,
        Out,
        InOut
    }
}
