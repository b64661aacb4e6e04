/*
 * Holds control hint images for the menuHint folder: D-pad, keyboard keys, mouse, controller
 * buttons and joystick actions, each as a static .png path. The field names copy each file name's
 * casing, so prefixes appear as D_PAD_, HINT_, Hint_, JOYSTICK_ and all-capitals button names.
 */
namespace UserInterface.Assets
{
    public class menuHint
    {
        /// <summary>
        /// C# identifiers are case-sensitive, so callers must write HINT_, Hint_ and the other
        /// prefixes exactly as declared. The path string keeps that same casing.
        /// </summary>
        public static string D_PAD_SPRITE_RL = "menuHint/D_PAD_SPRITE_RL.png";
        public static string D_PAD_SPRITE_UPDOWN = "menuHint/D_PAD_SPRITE_UPDOWN.png";
        public static string HINT_controller = "menuHint/HINT_controller.png";
        public static string HINT_highlight = "menuHint/HINT_highlight.png";
        public static string HINT_keyboard = "menuHint/HINT_keyboard.png";
        /// <summary>
        /// The Hint_KeyButton entries cover 2, A, Q, T, W and Z, one file for each key.
        /// </summary>
        public static string Hint_KeyButton2 = "menuHint/Hint_KeyButton2.png";
        public static string Hint_KeyButtonA = "menuHint/Hint_KeyButtonA.png";
        public static string Hint_KeyButtonQ = "menuHint/Hint_KeyButtonQ.png";
        public static string Hint_KeyButtonT = "menuHint/Hint_KeyButtonT.png";
        public static string Hint_KeyButtonW = "menuHint/Hint_KeyButtonW.png";
        public static string Hint_KeyButtonZ = "menuHint/Hint_KeyButtonZ.png";
        public static string Hint_Mouse = "menuHint/Hint_Mouse.png";
        public static string HINT_RMB = "menuHint/HINT_RMB.png";
        public static string HINT_Space = "menuHint/HINT_Space.png";
        public static string HINT_xbox = "menuHint/HINT_xbox.png";
        public static string JOYSTICK_PRESS = "menuHint/JOYSTICK_PRESS.png";
        public static string JOYSTICK_RL = "menuHint/JOYSTICK_RL.png";
        public static string JOYSTICK_TURN = "menuHint/JOYSTICK_TURN.png";
        /// <summary>
        /// The LT, RB and RT press images and SELECT_PRESS each name a single file. XBUTTONPRESS
        /// has no separator between its words.
        /// </summary>
        public static string LT_PRESS = "menuHint/LT_PRESS.png";
        public static string RB_PRESS = "menuHint/RB_PRESS.png";
        public static string RT_PRESS = "menuHint/RT_PRESS.png";
        public static string SELECT_PRESS = "menuHint/SELECT_PRESS.png";
        public static string XBUTTONPRESS = "menuHint/XBUTTONPRESS.png";
    }
}
