/*
 * Builds and runs a menu where the player enters a guild name and a three-letter alias, then pays
 * to create the guild. Init builds the display tree once. OnPush fades the two input blocks and
 * the create button into place. The focus, text-change and keyboard handlers keep the placeholder
 * labels, the create button's enabled state and the content offset in step with the two text
 * fields. Pressing create checks the alias against a local word set, opens a throbber transaction
 * and sends a creation request. createGuildCallBack closes that transaction and shows the matching
 * alert, popup or follow-up screen. The IFastAccess members and ayk map each instance field to a
 * numeric token, so its value can be read or written by number.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.OnlinePlatform;
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Controls;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.GenericAlert;
using UserInterface.Controls.Throbber;
using UserInterface.Utilities;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using System.Collections.Generic;

namespace UserInterface.Menus.Guild
{
    /// <summary>
    /// Menu screen whose fields are also reachable by token through IFastAccess, using the
    /// numbering defined in ayk.
    /// </summary>
    internal class CreateGuild : MenuBase, IFastAccess
    {
        /// <summary>
        /// Built lazily on the first ayk call and never rebuilt afterwards; its 22 entries are the
        /// tokens that GetFastValue and SetFastValue switch on.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

         #region StaticFasAccess 
        /// <summary>
        /// Synchronized on a static method locks on the type, so two threads cannot both see a null
        /// map and build it twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]protected static int ayk(FastTokenKey fastTokenKey, int level) {
            // The keys pair this class's assembly-qualified type name with a field name, and each
            // value is the token used by the switch statements further down.
            if (__FastAccessMap == null) {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>(22) {
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","guildComponent") , 1},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","isAliasFocused") , 2},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","profanityAlias") , 3},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_content") , 4},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_guildNameHolder") , 5},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_guildNameLabel") , 6},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_NameBg") , 7},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_NameLabel") , 8},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_NameInputLabel") , 9},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_Nameinput") , 10},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_invalidNameLabel") , 11},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","btn_hint") , 12},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_aliasHolder") , 13},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_guildAliasLabel") , 14},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_AliasLabelBg") , 15},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_AliasLabel") , 16},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_AliasInputLabel") , 17},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_Aliasinput") , 18},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","tf_invalidAliasLabel") , 19},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","btn_AliasHint") , 20},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","btn_create") , 21},
                    { new FastTokenKey("[UserInterface.dll]UserInterface.Menus.Guild.CreateGuild","mc_tooltip") , 22},
                };
            }
            // For a known key, the level is packed above bit 24 of the token; for example,
            // btn_create at level 2 gives 21 | (2 << 24) = 33554453. An unknown key is passed to
            // MenuBase.brk with level + 1.
            int token;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
                token = MenuBase.brk(fastTokenKey, level + 1);
            else
                token |= level << 24;
            return token;
        }
#endregion


        /// <summary>
        /// Player's clan component, looked up in Init. While it is null, OnFocusIn leaves the cost
        /// unchanged and both the create handler and the callback return at once.
        /// </summary>
        private Game.GameClanComponent guildComponent;

        /// <summary>
        /// Set only when the alias field gains focus and cleared only when the device keyboard
        /// hides, so the keyboard handlers shift the content for the alias field only.
        /// </summary>
        private bool isAliasFocused;

        /// <summary>
        /// Root of every control except the tooltip; moving its Y in DeviceKeyboardWillShow shifts
        /// the whole form at once.
        /// </summary>
        private Sprite mc_content;
        private Sprite mc_guildNameHolder;
        private TextBase tf_guildNameLabel;
        private Sprite mc_NameBg;
        private Sprite mc_NameLabel;
        private TextBase tf_NameInputLabel;
        private TextBase tf_Nameinput;
        private TextBase tf_invalidNameLabel;
        private SimpleButton btn_hint;
        private Sprite mc_aliasHolder;
        private TextBase tf_guildAliasLabel;
        private Sprite mc_AliasLabelBg;
        private Sprite mc_AliasLabel;
        private TextBase tf_AliasInputLabel;
        private TextBase tf_Aliasinput;
        private TextBase tf_invalidAliasLabel;
        private SimpleButton btn_AliasHint;
        /// <summary>
        /// Starts with mouse input off; the refresh methods turn it on only once both fields are
        /// filled and the trimmed alias is exactly 3 characters long.
        /// </summary>
        private PurchaseButton2 btn_create;

        /// <summary>
        /// Created on the first hint press and then shared by both hint buttons, which only change
        /// its strings and position.
        /// </summary>
        private SimpleTooltip mc_tooltip;

        /// <summary>
        /// Only sets identifiers here; the display objects are built later in Init.
        /// </summary>
        public CreateGuild()
        {
            Name = "menu_createGuild";

            TitleStrId = "guild.create_guild_button";

            // Adds the guild currency to this menu's Currencies list.
            Currencies.Add("GuildCurrency");
            ViewId = "menu_createGuild";
        }
        #region Initialization

        /// <summary>
        /// base.Init runs first, so Stage and Root are set up before the component lookup and the
        /// MasterBounds-based layout below.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            // Keyed by the current profile's FedId; the result may be null, which the later
            // handlers check for.
            guildComponent = Stage.World.Clan.GetUserComponent<Game.GameClanComponent>(Root.Profile.FedId);

            // Copies the word array into the HashSet so the create handler can look words up
            // directly; Add ignores any repeated entry.
            foreach (string badWord in ProfanityAliasArray)
            {
                profanityAlias.Add(badWord);
            }


            // Everything from here to the end of Init builds the control tree in a fixed order,
            // and each child's position is relative to the holder it is added to.
            mc_content = new Sprite();
            mc_content.Name = "mc_content";
            AddChild(mc_content);

            mc_guildNameHolder = new Sprite();
            mc_guildNameHolder.Name = "mc_guildNameHolder";
            // Starts hidden and 10 px lower than its final place; OnPush tweens it to Alpha 1 and
            // Y 0.
            mc_guildNameHolder.Alpha = 0;
            mc_guildNameHolder.Y = 10;
            mc_content.AddChild(mc_guildNameHolder);

            tf_guildNameLabel = new TextBase();
            tf_guildNameLabel.Name = "tf_guildNameLabel";
            // Left edge sits 350 px left of the horizontal centre, so a 700-wide label is centred.
            tf_guildNameLabel.X = Root.MasterBounds.Width * 0.5f - 350;
            tf_guildNameLabel.Y = 210;
            tf_guildNameLabel.FontName = "BebasNeue";
            tf_guildNameLabel.FontSize = 50;
            tf_guildNameLabel.TextColor = 0xeaecf6;
            tf_guildNameLabel.Width = 700;
            tf_guildNameLabel.StringID = "guild.enter_guild_name_title";
            mc_guildNameHolder.AddChild(tf_guildNameLabel);

            var separator = new BitmapBase(Assets.menuGuild.guild_create_separator);
            separator.Name = "separator01";
            // Centring pattern used throughout: for a 1920-wide master bounds and a 400-wide
            // bitmap, X = 960 - 200 = 760.
            separator.X = Root.MasterBounds.Width * 0.5f - (float)(separator.Width * 0.5);
            separator.Y = 248;
            mc_guildNameHolder.AddChild(separator);

            // White 920x89 box behind the name field; the placeholder and the input below are
            // placed 30 px in from its X.
            mc_NameBg = Utilities.Draw.DrawRectangle(0, 0, 920, 89, 0xffffff, null);
            mc_NameBg.Name = "mc_NameBg";
            mc_NameBg.X = Root.MasterBounds.Width * 0.5f - (float)(mc_NameBg.Width * 0.5);
            mc_NameBg.Y = 276;
            mc_guildNameHolder.AddChild(mc_NameBg);

            // Placeholder shown while the name is empty. Its Visible flag is also what the refresh
            // methods read to decide whether a name has been entered.
            mc_NameLabel = new Sprite();
            mc_NameLabel.Name = "mc_NameLabel";
            mc_NameLabel.X = mc_NameBg.X + 30;
            mc_NameLabel.Y = 319;
            // Turning mouse input off lets touches on the placeholder reach the input field drawn
            // in the same place.
            mc_NameLabel.MouseChildren = false;
            mc_NameLabel.MouseEnabled = false;
            tf_NameInputLabel = new TextBase();
            tf_NameInputLabel.Name = "tf_NameInputLabel";
            tf_NameInputLabel.FontName = "Roboto";
            tf_NameInputLabel.FontSize = 30;
            tf_NameInputLabel.TextColor = 0x5d6c9f;
            tf_NameInputLabel.Width = 400;
            tf_NameInputLabel.Align = TextFormatAlign.Left;
            tf_NameInputLabel.StringID = "guild.enter_guild_name_space";
            mc_NameLabel.AddChild(tf_NameInputLabel);
            mc_guildNameHolder.AddChild(mc_NameLabel);

            tf_Nameinput = new TextBase();
            tf_Nameinput.Name = "tf_Nameinput";
            tf_Nameinput.FontName = "Roboto";
            tf_Nameinput.FontSize = 50;
            tf_Nameinput.TextColor = 0x3a3532;
            tf_Nameinput.Align = TextFormatAlign.Left;
            tf_Nameinput.X = mc_NameBg.X + 30;
            tf_Nameinput.Y = 298;
            tf_Nameinput.Width = 820;
            tf_Nameinput.Height = 39;
            // Names are limited to 12 characters as typed; creation is not gated on a minimum
            // length here, and a name that is too short comes back as ShortName in the callback.
            tf_Nameinput.MaxChars = 12;
            tf_Nameinput.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
            mc_guildNameHolder.AddChild(tf_Nameinput);

            tf_invalidNameLabel = new TextBase();
            tf_invalidNameLabel.Name = "tf_invalidNameLabel";
            tf_invalidNameLabel.Width = 400;
            tf_invalidNameLabel.X = Root.MasterBounds.Width * 0.5f - (float)(tf_invalidNameLabel.Width * 0.5);
            tf_invalidNameLabel.Y = 395;
            tf_invalidNameLabel.FontName = "Roboto";
            tf_invalidNameLabel.FontSize = 30;
            tf_invalidNameLabel.TextColor = 0x8aaeea;
            tf_invalidNameLabel.StringID = "!InvalidName";
            // Starts hidden, and nothing in this class makes it visible.
            tf_invalidNameLabel.Visible = false;
            mc_guildNameHolder.AddChild(tf_invalidNameLabel);

            btn_hint = new SimpleButton(UserInterface.Assets.commonButton.button_help, true);
            btn_hint.Name = "btn_hint";
            btn_hint.X = 1545;
            btn_hint.Y = 320;
            mc_guildNameHolder.AddChild(btn_hint);

            // Starts 10 px below its final Y of 500, which OnPush tweens to.
            mc_aliasHolder = new Sprite();
            mc_aliasHolder.Name = "mc_aliasHolder";
            mc_aliasHolder.Alpha = 0;
            mc_aliasHolder.Y = 510;
            mc_content.AddChild(mc_aliasHolder);

            tf_guildAliasLabel = new TextBase();
            tf_guildAliasLabel.Name = "tf_guildAliasLabel";
            tf_guildAliasLabel.X = Root.MasterBounds.Width * 0.5f - 350;
            tf_guildAliasLabel.Y = 10;
            tf_guildAliasLabel.FontName = "BebasNeue";
            tf_guildAliasLabel.FontSize = 50;
            tf_guildAliasLabel.TextColor = 0xeaecf6;
            tf_guildAliasLabel.Width = 700;
            tf_guildAliasLabel.StringID = "guild.enter_guild_alias_title";
            mc_aliasHolder.AddChild(tf_guildAliasLabel);

            var separator2 = new BitmapBase(UserInterface.Assets.menuGuild.guild_create_separator);
            separator2.Name = "separator02";
            separator2.X = Root.MasterBounds.Width * 0.5f - (float)(separator.Width * 0.5);
            separator2.Y = 45;
            mc_aliasHolder.AddChild(separator2);

            // A 200-wide box holds the alias field, since the alias is at most 3 characters.
            mc_AliasLabelBg = Utilities.Draw.DrawRectangle(0, 0, 200, 89, 0xffffff, null);
            mc_AliasLabelBg.Name = "mc_AliasLabelBg";
            mc_AliasLabelBg.X = Root.MasterBounds.Width * 0.5f - (float)(mc_AliasLabelBg.Width * 0.5);
            mc_AliasLabelBg.Y = 76;
            mc_aliasHolder.AddChild(mc_AliasLabelBg);

            mc_AliasLabel = new Sprite();
            mc_AliasLabel.Name = "mc_AliasLabel";
            mc_AliasLabel.X = mc_AliasLabelBg.X + 30;
            mc_AliasLabel.Y = 119;
            mc_AliasLabel.MouseChildren = false;
            mc_AliasLabel.MouseEnabled = false;
            tf_AliasInputLabel = new TextBase();
            tf_AliasInputLabel.Name = "tf_AliasInputLabel";
            tf_AliasInputLabel.FontName = "Roboto";
            tf_AliasInputLabel.FontSize = 30;
            tf_AliasInputLabel.TextColor = 0x5d6c9f;
            tf_AliasInputLabel.Align = TextFormatAlign.Left;
            tf_AliasInputLabel.StringID = "guild.enter_alias_space";
            mc_AliasLabel.AddChild(tf_AliasInputLabel);
            mc_aliasHolder.AddChild(mc_AliasLabel);

            tf_Aliasinput = new TextBase();
            tf_Aliasinput.Name = "tf_Aliasinput";
            tf_Aliasinput.FontName = "Roboto";
            tf_Aliasinput.FontSize = 50;
            tf_Aliasinput.TextColor = 0x3a3532;
            tf_Aliasinput.Align = TextFormatAlign.Left;
            tf_Aliasinput.X = mc_AliasLabelBg.X + 30;
            tf_Aliasinput.Y = 98;
            tf_Aliasinput.Width = 180;
            tf_Aliasinput.Height = 39;
            // Matches the three-letter entries in the word set and the length of exactly 3 that
            // the create button needs.
            tf_Aliasinput.MaxChars = 3;
            tf_Aliasinput.TextfieldType = Ixtarex.Engine.UI.Flash.Text.TextfieldType.Input;
            mc_aliasHolder.AddChild(tf_Aliasinput);

            tf_invalidAliasLabel = new TextBase();
            tf_invalidAliasLabel.Name = "tf_invalidAliasLabel";
            tf_invalidAliasLabel.Width = 400;
            tf_invalidAliasLabel.X = Root.MasterBounds.Width * 0.5f - (float)(tf_invalidNameLabel.Width * 0.5);
            tf_invalidAliasLabel.Y = 595;
            tf_invalidAliasLabel.FontName = "Roboto";
            tf_invalidAliasLabel.FontSize = 30;
            tf_invalidAliasLabel.TextColor = 0x8aaeea;
            tf_invalidAliasLabel.StringID = "!Invalid Alias";
            tf_invalidAliasLabel.Visible = false;
            mc_aliasHolder.AddChild(tf_invalidAliasLabel);

            btn_AliasHint = new SimpleButton(UserInterface.Assets.commonButton.button_help, true);
            btn_AliasHint.Name = "btn_AliasHint";
            btn_AliasHint.X = 1185;
            btn_AliasHint.Y = 120;
            mc_aliasHolder.AddChild(btn_AliasHint);

            //Add Create btn
            btn_create = new PurchaseButton2();
            // Shows the cost in the "Soft" currency; OnFocusIn fills in Cost from the clan specs.
            btn_create.Name = "btn_create";
            btn_create.X = 1508;
            btn_create.Y = 1006;
            btn_create.CurrencyId = "Soft";
            // Stays disabled until the input refresh logic finds both fields valid.
            btn_create.MouseEnabled = btn_create.MouseChildren = false;
            btn_create.LabelID = "guild.create_guild_button";
            btn_create.SfxTouchEnd = "sfx_ui_button_purchase";
            // Hidden and 10 px low so OnPush can fade it in to Y 996.
            btn_create.Alpha = 0;
            mc_content.AddChild(btn_create);

        }
        #endregion

        #region EventHandlers

        /// <summary>
        /// Every subscription made here has a matching removal in UnregisterFocusedListeners; a
        /// handler added to one list but not the other would stay attached after the menu loses
        /// focus.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            tf_Nameinput.FocusIn += InputNameTextFocusInHandler;
            tf_Nameinput.FocusOut += InputNameTextFocusOutHandler;
            tf_Nameinput.TextChanged += InputNameTextChangedHandler;

            tf_Aliasinput.FocusIn += InputAliasTextFocusInHandler;
            tf_Aliasinput.FocusOut += InputAliasTextFocusOutHandler;
            tf_Aliasinput.TextChanged += InputAliasTextChangedHandler;

            InputManager.KeyboardWillShow += DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide += DeviceKeyboardWillHide;
            
            btn_create.TouchEnd += CreateTouchEndHandler;
            btn_hint.TouchEnd += HintButtonTouchEndHandler;
            btn_AliasHint.TouchEnd += AliasHintButtonTouchEndHandler;

            // Lets the menu clean up a create request that is in progress when the app loses
            // focus.
            Stage.World.AppFocusLost += AppFocusLostHandler;
        }

        /// <summary>
        /// Removes exactly the handlers added in RegisterFocusedListeners, after the base class has
        /// removed its own.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            tf_Nameinput.FocusIn -= InputNameTextFocusInHandler;
            tf_Nameinput.FocusOut -= InputNameTextFocusOutHandler;
            tf_Nameinput.TextChanged -= InputNameTextChangedHandler;

            tf_Aliasinput.FocusIn -= InputAliasTextFocusInHandler;
            tf_Aliasinput.FocusOut -= InputAliasTextFocusOutHandler;
            tf_Aliasinput.TextChanged -= InputAliasTextChangedHandler;

            InputManager.KeyboardWillShow -= DeviceKeyboardWillShow;
            InputManager.KeyboardWillHide -= DeviceKeyboardWillHide;

            btn_create.TouchEnd -= CreateTouchEndHandler;
            btn_hint.TouchEnd -= HintButtonTouchEndHandler;
            btn_AliasHint.TouchEnd -= AliasHintButtonTouchEndHandler;

            Stage.World.AppFocusLost -= AppFocusLostHandler;
        }

        /// <summary>
        /// Re-reads the creation cost each time the menu gains focus, so the button shows the
        /// current clan specs value.
        /// </summary>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            if (guildComponent != null)
                btn_create.Cost = guildComponent.GetClanSpecs().CreationCost.Amount;
        }

        /// <summary>
        /// The three tweens all last 200 with staggered delays of 100, 150 and 200, so the name
        /// block, the alias block and the button appear one after another.
        /// </summary>
        protected override void OnPush(object sender, MenuEventArgs e)
        {
            base.OnPush(sender, e);
            TweenMax.To(mc_guildNameHolder, 200, new { Alpha = 1, Y = 0, Delay = 100 });
            TweenMax.To(mc_aliasHolder, 200, new { Alpha = 1, Y = 500, Delay = 150 });
            TweenMax.To(btn_create, 200, new { Alpha = 1, Y = 996, Delay = 200 });
        }

        /// <summary>
        /// The placeholder is shown only when the trimmed alias is empty. The button is enabled
        /// only when both placeholders are hidden and the trimmed alias has exactly 3 characters;
        /// "AB " trims to 2 and so leaves it disabled.
        /// </summary>
        private void RefreshAliasInputState()
        {
            mc_AliasLabel.Visible = tf_Aliasinput.PlainText.Trim().Length == 0;
            btn_create.MouseEnabled = btn_create.MouseChildren = !mc_NameLabel.Visible && !mc_AliasLabel.Visible && tf_Aliasinput.PlainText.Trim().Length == 3;
        }
        
        /// <summary>
        /// Same enable rule as RefreshAliasInputState, but this one updates the name placeholder
        /// from the name text.
        /// </summary>
        private void RefreshNameInputState()
        {
            mc_NameLabel.Visible = tf_Nameinput.PlainText.Trim().Length == 0;
            btn_create.MouseEnabled = btn_create.MouseChildren = !mc_NameLabel.Visible && !mc_AliasLabel.Visible && tf_Aliasinput.PlainText.Trim().Length == 3;
        }        

        /// <summary>
        /// Moves the form up only for the alias field, and only when the space left above the
        /// keyboard is under 800.
        /// </summary>
        private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
        {
            if (isAliasFocused)
            {
                // Example: with a master height of 1080 and a 400-high keyboard, 680 < 800, so the
                // content moves up by 260.
                if (UserInterface.Config.Global.Master.Height - e.KeyboardHeight < 800)
                {
                    mc_content.Y = -260;
                }
            }
        }

        /// <summary>
        /// Puts the content back and clears the alias flag, so the next time the keyboard opens for
        /// the name field nothing moves.
        /// </summary>
        private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
        {
            if (isAliasFocused)
            {
                mc_content.Y = 0;
                isAliasFocused = false;
            }
        }

        #endregion


        /// <summary>
        /// Places the shared tooltip to the right of the alias hint button, overlapping it by 15
        /// px, with its vertical offset taken from the button's centre.
        /// </summary>
        private void AliasHintButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            Rectangle bounds = (touchEvent.CurrentTarget as SimpleButton).GetBounds(this);
            // The constructor's last argument is false on this path. If the name hint button was
            // pressed first, the tooltip already exists, and that earlier instance is reused.
            if (mc_tooltip == null)
            {
                mc_tooltip = new SimpleTooltip(800, 550, 95, false);
                mc_tooltip.Name = "mc_tooltip";
                mc_tooltip.AutoSize = true;
                AddChild(mc_tooltip);
            }
            mc_tooltip.TitleAsset.StringID = "help.guild_create_alias_title";
            mc_tooltip.BodyTextAsset.StringID = "help.guild_create_alias_desc";
            mc_tooltip.Show();
            // Bounds come from GetBounds(this), so the coordinates are in this menu's space, which
            // is where the tooltip was added.
            mc_tooltip.X = bounds.Right - 15;
            mc_tooltip.Y = bounds.Center.Y - 95;
        }

        /// <summary>
        /// Places the shared tooltip to the left of the name hint button by subtracting the
        /// tooltip's width, overlapping the button by 15 px.
        /// </summary>
        private void HintButtonTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            Rectangle bounds = (touchEvent.CurrentTarget as SimpleButton).GetBounds(this);
            if (mc_tooltip == null)
            {
                // The last constructor argument is true on this path, but only when no tooltip has
                // been created yet.
                mc_tooltip = new SimpleTooltip(800, 550, 95, true);
                mc_tooltip.Name = "mc_tooltip";
                mc_tooltip.AutoSize = true;
                AddChild(mc_tooltip);
            }
            mc_tooltip.TitleAsset.StringID = "help.guild_create_name_title";
            mc_tooltip.BodyTextAsset.StringID = "help.guild_create_name_desc";
            mc_tooltip.Show();
            mc_tooltip.X = bounds.Left - mc_tooltip.Width + 15;
            mc_tooltip.Y = bounds.Center.Y - 95;
        }

        /// <summary>
        /// Acts only while the create button shows a throbber, meaning a create request is still
        /// waiting for its callback.
        /// </summary>
        private void AppFocusLostHandler()
        {
            if (btn_create.ShowThrobber == false)
                return;

            // The transaction key has to match the one used in TransactionBegin exactly. After
            // ending it, all menus above the root class are popped.
            Root.GetControl<Throbber>().TransactionEnd("CreatGuild");
            MenuStack.PopAllAbove(Root.RootClass);
        }

        #region Input Fields Handlers

        /// <summary>
        /// Hides the placeholder as soon as the field gains focus, even if it is still empty.
        /// RefreshNameInputState restores it on focus out.
        /// </summary>
        private void InputNameTextFocusInHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            mc_NameLabel.Visible = false;
        }

        private void InputNameTextFocusOutHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            RefreshNameInputState();
        }

        /// <summary>
        /// Updates the placeholder from the new text, then works out the button's enabled state
        /// again from that updated placeholder state.
        /// </summary>
        private void InputNameTextChangedHandler(object sender, System.EventArgs args)
        {

            RefreshNameInputState();
            btn_create.MouseEnabled = btn_create.MouseChildren = !mc_NameLabel.Visible && !mc_AliasLabel.Visible && tf_Aliasinput.PlainText.Trim().Length == 3;
        }

        /// <summary>
        /// Sets the flag before the keyboard-show event arrives, so DeviceKeyboardWillShow knows
        /// the alias field is the target.
        /// </summary>
        private void InputAliasTextFocusInHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            isAliasFocused = true;
            Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
            mc_AliasLabel.Visible = false;
        }

        private void InputAliasTextFocusOutHandler(object sender, Ixtarex.Engine.UI.Flash.Display.FocusEventArgs e)
        {
            RefreshAliasInputState();
        }

        /// <summary>
        /// Same as the name handler, applied to the alias placeholder.
        /// </summary>
        private void InputAliasTextChangedHandler(object sender, System.EventArgs args)
        {

            RefreshAliasInputState();
            btn_create.MouseEnabled = btn_create.MouseChildren = !mc_NameLabel.Visible && !mc_AliasLabel.Visible && tf_Aliasinput.PlainText.Trim().Length == 3;
        }

        #endregion


        /// <summary>
        /// Flow: check the alias locally, start the throbber transaction, build the creation data,
        /// and send the request. The transaction ends in createGuildCallBack or
        /// AppFocusLostHandler.
        /// </summary>
        private void CreateTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            if (Root == null || guildComponent == null)
                return;

            // The set holds upper-case three-letter strings, so the alias is upper-cased before
            // the lookup; for example, "abc" is looked up as "ABC". When it matches, no request is
            // sent.
            if (profanityAlias.Contains(tf_Aliasinput.PlainText.ToUpper()))
            {
                Root.GetControl<GenericAlert>().Alert("guild.create_guild_error_profanity_body", "guild.create_guild_error_not_enough_currency_title",
                            "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                return;
            }

            // Binds the throbber to btn_create; AppFocusLostHandler uses that button's
            // ShowThrobber to tell that a request is pending.
            Root.GetControl<Throbber>().TransactionBegin("CreatGuild", btn_create, true);

            Game.ClanCreationData clanData = new Game.ClanCreationData();
            // Name and alias are sent exactly as typed, untrimmed.
            clanData.Name = tf_Nameinput.PlainText;
            clanData.Avatar = string.Empty;
            clanData.Description = string.Empty;
            clanData.Membership = Ixtarex.OnlinePlatform.ClanMembership.Open;
            // The alias is sent as a custom property, along with a fixed location string and a
            // trophy requirement of 0.
            clanData.AddCustomProperty(new Dictionary<string, object>()
            {
                {"location", "location"},
                {"trophies_requirement",  0},
                {"alias",  tf_Aliasinput.PlainText}
            });

            // Completion comes back asynchronously through createGuildCallBack.
            guildComponent.CreateClan(clanData, createGuildCallBack);

        }

        /// <summary>
        /// Turns the request result into UI: a confirmation on OK, the shared timeout alert on
        /// Timeout, and a message chosen by ClanOperationResult on ERROR.
        /// </summary>
        private void createGuildCallBack(Game.ClanOperationRequestResponse obj)
        {
            if (Root == null || guildComponent == null)
                return;

            // Ends the same "CreatGuild" transaction that was opened in CreateTouchEndHandler.
            Root.GetControl<Throbber>().TransactionEnd("CreatGuild");

            // Any other status falls through with no UI shown.
            switch (obj.Status)
            {
                case UserInterfaceRequestResponse.RequestStatus.OK:
                    Root.GetControl<GenericAlert>().Alert(
                        "guild.create_guild_confirmation",
                        "guild.create_guild_confirmation_title",
                        "menu.common_btn_ok",
                        "menu.common_btn_cancel",
                        ShowResultScreenCallback,
                        false, false);
                // Closing the confirmation alert goes through ShowResultScreenCallback.
                break;
                case UserInterfaceRequestResponse.RequestStatus.Timeout:
                    Root.TimeoutAlert();
                    break;
                case UserInterfaceRequestResponse.RequestStatus.ERROR:
                    // Only the results checked below get a message; any other ERROR result shows
                    // nothing beyond the throbber closing.
                    if (obj.ClanOperationResult == GameClanOperationResult.InsufficientFunds)
                    {
                        // The popup gets the button's current cost, truncated to int, along with
                        // the "Soft" currency.
                        NotEnoughCurrencyPopUp popup = new NotEnoughCurrencyPopUp("Soft", MenuStack, (int)btn_create.Cost, Root);
                        popup.Name = "mc_popUp";
                        Root.LayerPopUps.AddChild(popup);
                        popup.Show();
                    }
                    else if (obj.ClanOperationResult == GameClanOperationResult.ShortName)
                    {
                         // A name rejected by the server as too short gets its own message.
                         Root.GetControl<GenericAlert>().Alert("guild.create_guild_error_short_name", "guild.create_guild_error_not_enough_currency_title",
                            "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                    }
                    else if (obj.ClanOperationResult == GameClanOperationResult.Restricted || obj.ClanOperationResult == GameClanOperationResult.Profanity)
                    {
                         // Restricted and Profanity results share the same text as the local alias
                         // check.
                         Root.GetControl<GenericAlert>().Alert("guild.create_guild_error_profanity_body", "guild.create_guild_error_not_enough_currency_title",
                            "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                    }
                    else if (obj.ClanOperationResult == GameClanOperationResult.NameTaken)
                    {
                        // Shown when the server reports the name as already taken.
                        Root.GetControl<GenericAlert>().Alert("guild.create_guild_error_name_taken", "guild.create_guild_error_not_enough_currency_title",
                            "menu.common_btn_ok", "menu.common_btn_cancel", null, false, false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Ignores the answer argument: whichever alert button is pressed, it returns to the root
        /// menu and opens GuildInfo.
        /// </summary>
        private void ShowResultScreenCallback(object sender, PopUpAnswer args)
        {
            if (Root == null)
                return;

            // The same stack is used for both the pop and the push, so GuildInfo ends up directly
            // above the root.
            MenuStack stack = MenuStack;
            stack.PopAllAbove(Root.RootClass);
            stack.Push(typeof(GuildInfo));
        }

        #region FastAccess

        /// <summary>
        /// A non-zero level goes to the base class with level - 1. Level 0 assigns the field whose
        /// number matches the token from ayk, and any other number throws FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                return;
            }

            // Each cast must match the field's type; a value of the wrong type throws
            // InvalidCastException instead of being stored.
            switch (token)
            {
                case 1: guildComponent = (Game.GameClanComponent)value; break;
                case 2: isAliasFocused = (bool)value; break;
                case 3: profanityAlias = (HashSet<string>)value; break;
                case 4: mc_content = (Sprite)value; break;
                case 5: mc_guildNameHolder = (Sprite)value; break;
                case 6: tf_guildNameLabel = (TextBase)value; break;
                case 7: mc_NameBg = (Sprite)value; break;
                case 8: mc_NameLabel = (Sprite)value; break;
                case 9: tf_NameInputLabel = (TextBase)value; break;
                case 10: tf_Nameinput = (TextBase)value; break;
                case 11: tf_invalidNameLabel = (TextBase)value; break;
                case 12: btn_hint = (SimpleButton)value; break;
                case 13: mc_aliasHolder = (Sprite)value; break;
                case 14: tf_guildAliasLabel = (TextBase)value; break;
                case 15: mc_AliasLabelBg = (Sprite)value; break;
                case 16: mc_AliasLabel = (Sprite)value; break;
                case 17: tf_AliasInputLabel = (TextBase)value; break;
                case 18: tf_Aliasinput = (TextBase)value; break;
                case 19: tf_invalidAliasLabel = (TextBase)value; break;
                case 20: btn_AliasHint = (SimpleButton)value; break;
                case 21: btn_create = (PurchaseButton2)value; break;
                case 22: mc_tooltip = (SimpleTooltip)value; break;
                default: throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// The read side of SetFastValue, with the same level handling and token numbering.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            // Levels above 0 belong to base-class fields, so one level is removed before passing
            // the call on.
            if (level != 0)
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);

            // Case 2 boxes the bool, so callers receive an object and must unbox it.
            switch (token)
            {
                case 1: return guildComponent;
                case 2: return isAliasFocused;
                case 3: return profanityAlias;
                case 4: return mc_content;
                case 5: return mc_guildNameHolder;
                case 6: return tf_guildNameLabel;
                case 7: return mc_NameBg;
                case 8: return mc_NameLabel;
                case 9: return tf_NameInputLabel;
                case 10: return tf_Nameinput;
                case 11: return tf_invalidNameLabel;
                case 12: return btn_hint;
                case 13: return mc_aliasHolder;
                case 14: return tf_guildAliasLabel;
                case 15: return mc_AliasLabelBg;
                case 16: return mc_AliasLabel;
                case 17: return tf_AliasInputLabel;
                case 18: return tf_Aliasinput;
                case 19: return tf_invalidAliasLabel;
                case 20: return btn_AliasHint;
                case 21: return btn_create;
                case 22: return mc_tooltip;
                default: throw new FastAccessException(token);
            }
        }

        #endregion

        #region badWords

        /// <summary>
        /// Upper-case three-letter strings, copied into profanityAlias in Init.
        /// </summary>
        string[] ProfanityAliasArray = new string[]{ 
        "LSD", "FUC", "DIK", "FUQ", "FUX", "COC", "COQ", "KOX", "KOC", "KOK", "KOQ", "CAC", "CAK", "CAQ", "KAC", "KAK", "KAQ", "DIC", "DIQ", "DIX", "DCK", "PNS", "PSY", "FGT", "NGR", "CNT", "KNT", "SHT", "DSH", "TWT", "BCH", "CLT", "KUM", "KLT", "SUC", "SUK", "SUQ", "SCK", "LIC", "LIK", "LIQ", "LCK", "JIZ", "JZZ", "GEY", "GEI", "GAI", "VGN", "SJV", "PRN", "LOL", "JOO", "GVR", "PUS", "PID", "PSS", "SNM", "FKU", "FCU", "FQV", "KIK", "KYK", "SLT", "HOR", "KYC", "KYQ", "DYK", "DYC", "KKK", "JYZ", "PRK", "PRC", "PRQ", "MIC", "MIK", "MIQ", "MYC", "MYQ", "GUC", "GUK", "GUQ", "GIZ", "GZZ", "SXE", "SXX", "SXI", "SXE", "SXY", "XXX", "WAC", "WAK", "WAQ", "WCK", "POT", "THC", "VAJ", "VJN", "NUT", "STD", "AZN", "PCP", "DMN", "ORL", "ANL", "ANS", "MUF", "MFF", "PHK", "PHC", "PHQ", "XTC", "TOK", "TOC", "TOQ", "MLF", "RAC", "RAK", "RAQ", "RCK", "SAC", "SAK", "SAQ", "PMS", "NAD", "NDZ", "NDS", "SOL", "SOB", "SFU", "PIS", "FQU", "DYQ", "MYK"
        };

        /// <summary>
        /// Filled in Init and checked by CreateTouchEndHandler. Because SetFastValue can replace it
        /// (token 3), the create handler uses whatever set is currently assigned.
        /// </summary>
        HashSet<string> profanityAlias = new HashSet<string>();

        #endregion
    }
}
