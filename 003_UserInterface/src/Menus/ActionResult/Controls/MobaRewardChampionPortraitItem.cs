/*
 * Extends ChampionPortraitItem with a player-name label placed above the portrait and turns off
 * mouse input for the whole item. The name is kept only in the label's text, so the PlayerName
 * property reads and writes that text directly. The IFastAccess region numbers the label and the
 * property, and it passes unknown names to ChampionPortraitItem's resolver and non-zero levels to
 * the base methods.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class MobaRewardChampionPortraitItem : ChampionPortraitItem, global::Ixtarex.Aspects.IFastAccess
    {
        private TextBase tf_playerName;

        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Has no backing field; the label's Text is the only place the name is stored.
        /// </summary>
        public string PlayerName
        {
            get { return tf_playerName.Text; }
            set { tf_playerName.Text = value; }
        }
        
        public MobaRewardChampionPortraitItem()
        {
            this.tf_playerName = new TextBase();
            this.tf_playerName.Name = "tf_playerName";
            this.tf_playerName.FontName = "BebasNeue";
            this.tf_playerName.FontSize = 40;
            this.tf_playerName.Align = TextFormatAlign.Left;
            this.tf_playerName.TextColor = 0xEAECF6;
            this.tf_playerName.Width = 220;
            this.tf_playerName.X = 80;
            // A negative Y draws the name 100 pixels above the item's origin, outside the
            // portrait's own area.
            this.tf_playerName.Y = -100;

            this.AddChild(tf_playerName);
            // Mouse input is disabled for the whole item, so it does not react to the pointer.
            this.MouseEnabled = false;
        }

        #region IFastAccess
        /// <summary>
        /// Level 0 handles this class's two tokens; a higher level is passed down to the base with
        /// one level fewer.
        /// </summary>
        void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }
            switch (token)
            {
                case 1: tf_playerName = (UserInterface.Components.TextBase) value; break;
                // Token 2 goes through PlayerName and so writes straight into the label's text.
                case 2: PlayerName = (System.String) value; break;
                default: throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1: return tf_playerName;
                case 2: return PlayerName;
                default: throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Builds the two-entry table under the type lock on first use. Names that are not found
        /// are resolved by ChampionPortraitItem.bqi at level + 1, and names that are found get the
        /// level packed above bit 24.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bis(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(2)
                {
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaRewardChampionPortraitItem", "tf_playerName")] = 1,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaRewardChampionPortraitItem", "PlayerName")] = 2,
                };
            }
            global::System.Int32 token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = UserInterface.Controls.ChampionPortraitItem.ChampionPortraitItem.bqi(fastTokenKey, level + 1);
            }
            else
            {
                // For example, PlayerName (2) found at level 1 returns 2 | (1 << 24) = 16777218.
                token |= level << 24;
            }
            return token;
        }
        #endregion
    }
}
