/*
 * Builds one row of a champion's stat list: a background sprite with a stat-name text field and a
 * value text field, whose value text is rebuilt from the stat value and an optional positive
 * modifier. Setting StatValue or StatModifier calls the overridable RefreshData, which formats
 * both numbers through InventoryBridge according to StatType. The IFastAccess members read and
 * write this class's fields and properties by integer token. The static bdx turns a FastTokenKey
 * into such a token and tags it with the class depth, so requests at a nonzero depth are passed on
 * to the Sprite base.
 */
namespace UserInterface.Menus.Inventory.Controls
{
    using Ixtarex.Aspects;
    using Game;
    using System.Collections.Generic;
    using System;
    using Ixtarex.Engine.UI;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using UserInterface.Bridges;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Components;
    using UserInterface.Managers;

    /// <summary>
    /// Layout and hit testing use the stored HitBounds through UpdateLocalBounds rather than the
    /// combined bounds of the children.
    /// </summary>
    public class ChampionStatItem : Sprite, IFastAccess
    {
        private string _statName;                          //Flags: Private | ReadWrite
        private float _statValue;                          //Flags: Private | ReadWrite
        private float _statModifier;                       //Flags: Private | ReadWrite
        protected TextBase tf_statName;                    //Flags: Protected | ReadWrite
        protected TextBase tf_statValue;                   //Flags: Protected | ReadWrite
        protected Sprite mc_background;                    //Flags: Protected | ReadWrite
        /// <summary>
        /// Built on the first bdx call and shared by every instance; each key pairs the
        /// assembly-qualified type name with a member name.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public string StatName
        {
            get { return _statName; }
            set
            {
                _statName = value;
                // The field gets a localization ID rather than raw text, so a name of Armor yields
                // the ID statsName.Armor.
                tf_statName.StringID = "statsName." + _statName;
            }
        }

        public float StatValue
        {
            get { return _statValue; }
            set
            {
                _statValue = value;
                // Every assignment reformats the text, even when the new value equals the old one.
                RefreshData();
            }
        }

        public float StatModifier
        {
            get { return _statModifier; }
            set
            {
                _statModifier = value;
                // Same refresh as StatValue, so setting both reformats twice; only the final text
                // is visible.
                RefreshData();
            }
        }

        /// <summary>
        /// RefreshData reads this to format both numbers, but assigning it does not refresh the
        /// text, so set it before StatValue or StatModifier.
        /// </summary>
        public Stats.Type StatType
        {
            get;
            set;
        }

        public Rectangle HitBounds
        {
            get;
            set;
        }

        public TextBase TextfieldStatName
        {
            get { return tf_statName; }
        }

        public TextBase TextfieldStatValue
        {
            get { return tf_statValue; }
        }

        public ChampionStatItem() : this(UserInterface.Assets.menuHeroInventory.infos_stats_bg)
        {
        }

        public ChampionStatItem(string backgroundImg)
        {
            // With no image a 384 by 54 rectangle is drawn and shown at 0.25 alpha; with an image
            // a bitmap is shown fully opaque.
            mc_background = backgroundImg == null ? Utilities.Draw.DrawRectangle(384, 54, 0x445482) : new BitmapBase(backgroundImg);
            mc_background.Name = "mc_background";
            mc_background.Alpha = backgroundImg == null ? 0.25f : 1;
            // Both kinds of background are forced to a height of 56, and HitBounds below is taken
            // after this resize.
            mc_background.Height = 56;
            AddChild(mc_background);

            tf_statValue = new TextBase();
            tf_statValue.Name = "tf_statValue";
            tf_statValue.X = 188;
            tf_statValue.Y = 25;
            tf_statValue.FontName = "Roboto";
            tf_statValue.FontSize = 35;
            tf_statValue.TextColor = 0xececf6;
            tf_statValue.Width = 203;
            tf_statValue.Align = TextFormatAlign.Center;
            AddChild(tf_statValue);

            tf_statName = new TextBase();
            tf_statName.Name = "tf_statName";
            tf_statName.X = 15;
            tf_statName.Y = 25;
            tf_statName.FontName = "Roboto";
            tf_statName.FontSize = 35;
            tf_statName.TextColor = 0x9698f4;
            tf_statName.Width = 233;
            // The language is checked only here, so a language change after construction leaves
            // the existing alignment as it was.
            tf_statName.Align = LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode ? TextFormatAlign.Center : TextFormatAlign.Left;
            AddChild(tf_statName);

            // Measured after the background is added, in this sprite's own coordinates, so the
            // text fields do not widen the hit area.
            HitBounds = mc_background.GetBounds(this);
        }
        public override Rectangle UpdateLocalBounds()
        {
            return HitBounds;
        }
        /// <summary>
        /// Subclasses can override this to change the value text, and both setters call it.
        /// </summary>
        protected virtual void RefreshData()
        {
            string statValueText = InventoryBridge.GetFormattedStatValue(StatType, _statValue);
            // Only a positive modifier is appended; for example, value 120 with modifier 15 gives
            // the formatted 120 followed by a colored " +15", while a modifier of 0 or below shows
            // the value alone.
            if (_statModifier > 0)
                statValueText += string.Format("<font color='{0}'> +{1}</font>", "#65fa23", InventoryBridge.GetFormattedStatValue(StatType, _statModifier));

            tf_statValue.Text = statValueText;
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // A nonzero level addresses an ancestor class, so the level is decreased by one and
            // the call is passed to the base.
            if (level != 0)
            {
                base.SetFastValue(token, level - 1, value);
                return;
            }
            switch (token)
            {
                // Tokens 1 to 6 write backing fields directly and skip the setters, so the text is
                // not refreshed and the name's localization ID is not updated.
                case 1: /* Private _statName */
                    this._statName = (string)value;
                    break;
                case 2: /* Private _statValue */
                    this._statValue = (float)value;
                    break;
                case 3: /* Private _statModifier */
                    this._statModifier = (float)value;
                    break;
                case 4: /* Protected tf_statName */
                    this.tf_statName = (TextBase)value;
                    break;
                case 5: /* Protected tf_statValue */
                    this.tf_statValue = (TextBase)value;
                    break;
                case 6: /* Protected mc_background */
                    this.mc_background = (Sprite)value;
                    break;
                // Tokens 7 to 9 go through the property setters and so trigger the same refresh as
                // normal assignments.
                case 7: /* StatName */
                    this.StatName = (string)value;
                    break;
                case 8: /* StatValue */
                    this.StatValue = (float)value;
                    break;
                case 9: /* StatModifier */
                    this.StatModifier = (float)value;
                    break;
                case 10: /* StatType */
                    this.StatType = (Stats.Type)value;
                    break;
                case 11: /* HitBounds */
                    this.HitBounds = (Rectangle)value;
                    break;
                // The two text field properties have no setter, so writes to tokens 12 and 13 are
                // silently ignored.
                case 12: /* TextfieldStatName */
                    break;
                case 13: /* TextfieldStatValue */
                    break;
                // Any token outside 1 to 13 is rejected with an exception rather than ignored.
                default:
                    throw new FastAccessException(token);
            }
        }

        object IFastAccess.GetFastValue(int token, int level)
        {
            // Reads mirror writes: a nonzero level is passed to the base with one level less.
            if (level != 0)
            {
                return base.GetFastValue(token, level - 1);
            }
            switch (token)
            {
                // Tokens 1 to 6 and 7 to 13 return the same values here, since the getters only
                // return their fields.
                case 1: /* Private _statName */
                    return this._statName;
                case 2: /* Private _statValue */
                    return this._statValue;
                case 3: /* Private _statModifier */
                    return this._statModifier;
                case 4: /* Protected tf_statName */
                    return this.tf_statName;
                case 5: /* Protected tf_statValue */
                    return this.tf_statValue;
                case 6: /* Protected mc_background */
                    return this.mc_background;
                case 7: /* StatName */
                    return this.StatName;
                case 8: /* StatValue */
                    return this.StatValue;
                case 9: /* StatModifier */
                    return this.StatModifier;
                case 10: /* StatType */
                    return this.StatType;
                case 11: /* HitBounds */
                    return this.HitBounds;
                case 12: /* TextfieldStatName */
                    return this.TextfieldStatName;
                case 13: /* TextfieldStatValue */
                    return this.TextfieldStatValue;
                default:
                    throw new FastAccessException(token);
            }
        }
#pragma warning disable
        /// <summary>
        /// Synchronized makes concurrent first calls wait on one another, so the map is filled once
        /// before any lookup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected new static int bdx(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                /*This is an aspects-compiler hack since standar static initialization is not triggered due to the right access. 
                it might be tackled at a later stage but as for now we can see if we have no throble with ignoring it. */
                __FastAccessMap = new Dictionary<FastTokenKey, int>(13){
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","_statName"),1},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","_statValue"),2},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","_statModifier"),3},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","tf_statName"),4},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","tf_statValue"),5},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","mc_background"),6},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","StatName"),7},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","StatValue"),8},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","StatModifier"),9},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","StatType"),10},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","HitBounds"),11},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","TextfieldStatName"),12},
					{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Inventory.Controls.ChampionStatItem","TextfieldStatValue"),13},
				};
            }
            int token;
            // A name unknown to this class is looked up in Sprite with level plus one; a known one
            // gets the level in its high bits, so StatValue at level 1 gives 8 | (1 << 24), which
            // is 16777224.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
                token = Sprite.__bdx(fastTokenKey, level + 1);
            else
                token |= level << 24;
            // The low bits hold the member token and the bits from 24 up hold the level;
            // SetFastValue and GetFastValue receive these as separate token and level arguments.
            return token;
        }
#pragma warning restore
    }
}
