/*
 * Shows one player's profile in a pop-up and, when that profile is the local player's own, lets
 * them pick which inventory champion is their avatar. OnPush stores the pushed
 * MatcherPlayerProfileItem, and OnFocusIn calls RefreshData while IsDataUpToDate is false to fill
 * the name, level, battle rating, arena defence list, league ranks, guild details and
 * friend-button state. Init builds two sibling holders under mc_content, a profile view and an
 * inventory view, and the edit, back and select handlers swap which one is visible and change the
 * title string. The inventory is fetched into _champions the first time the picker opens, feeds
 * the inventory list's item-data handler, and the chosen champion goes through the inventory
 * bridge inside a throbber transaction. The friend button opens a confirmation alert that leads to
 * a social-bridge request and a callback that reports its outcome, while a token table maps each
 * field to a number for the IFastAccess get and set methods.
 */
namespace UserInterface.Controls.Social
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Text;
    using Controls;
    using CommonButtons;
    using ChampionPortraitItem;
    using Bridges.Social;
    using Bridges.PlayerProfile;
    using Bridges.PlayerProfile.VO;
    using Components;
    using Config;
    using FreemiumBar.Controls;
    using Game;
    using static Game.MatcherComponent;
    using static Game.GameSocialComponent;
    using Ixtarex.Aspects;
    using static Game.CharacterComponent;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Engine;
    using GenericAlert;
    using Managers;
    using Throbber;
    using Utilities;

    /// <summary>
    /// PlayerProfilePopUp class
    /// </summary>
    public class PlayerProfilePopUp : PopUpMenu, IFastAccess
    {
        /// <summary>
        /// Instance of the inventory bridge
        /// </summary>
        InventoryBridge _inventoryBridge;

        /// <summary>
        /// Reference to the player profile item
        /// </summary>
        MatcherPlayerProfileItem _playerProfile;

        /// <summary>
        /// List of champion in the player inventory
        /// </summary>
        List<ChampionVO> _champions;

        #region Node references

        /// <summary>
        /// Reference to the background
        /// </summary>
        NineSliceBase mc_background;

        /// <summary>
        /// Reference to the inventory background
        /// </summary>
        NineSliceBase mc_inventoryBg;

        /// <summary>
        /// Reference to the arena background
        /// </summary>
        AssetBase mc_arenaBg;

        /// <summary>
        /// Reference to the vertical separator 1
        /// </summary>
        AssetBase mc_separatorV1;

        /// <summary>
        /// Reference to the vertical separator 2
        /// </summary>
        AssetBase mc_separatorV2;

        /// <summary>
        /// Reference to the horizontal separator 1
        /// </summary>
        AssetBase mc_separatorH1;
        
        /// <summary>
        /// Reference to the horizontal separator 2
        /// </summary>
        AssetBase mc_separatorH2;

        /// <summary>
        /// Reference to the Guild Icon
        /// </summary>
        BitmapBase mc_guildIcon;

        /// <summary>
        /// Reference to the Arena League
        /// </summary>
        BitmapBase mc_arenaLeagueIcon;

        /// <summary>
        /// Reference to the MOBA League
        /// </summary>
        BitmapBase mc_mobaLeagueIcon;

        /// <summary>
        /// Reference to the title
        /// </summary>
        TextBase tf_title;

        /// <summary>
        /// Reference to the username
        /// </summary>
        TextBase tf_userName;

        /// <summary>
        /// Reference to the user level
        /// </summary>
        TextBase tf_userLevel;

        /// <summary>
        /// Reference to the area team
        /// </summary>
        TextBase tf_areaTeam;

        /// <summary>
        /// Reference to the guild name
        /// </summary>
        TextBase tf_guildName;

        /// <summary>
        /// Reference to the guild alias
        /// </summary>
        TextBase tf_guildAlias;

        /// <summary>
        /// Reference to the guild level
        /// </summary>
        TextBase tf_guildLevel;

        /// <summary>
        /// Reference to the arena label
        /// </summary>
        TextBase tf_arenaLabel;

        /// <summary>
        /// Reference to the arena ranking
        /// </summary>
        TextBase tf_arenaRank;

        /// <summary>
        /// Reference to the MOBA label
        /// </summary>
        TextBase tf_mobaLabel;

        /// <summary>
        /// Reference to the MOBA ranking
        /// </summary>
        TextBase tf_mobaRank;

        /// <summary>
        /// Reference to the arena empty loadout
        /// </summary>
        TextBase tf_emptyLoadout;

        /// <summary>
        /// Reference to the avatar description
        /// </summary>
        TextBase tf_avatarDesc;

        /// <summary>
        /// Reference to the add friend button
        /// </summary>
        SimpleButton btn_friend;

        /// <summary>
        /// Reference to the add guild button
        /// </summary>
        SimpleButton btn_guild;

        /// <summary>
        /// Reference to the select button
        /// </summary>
        SimpleButton btn_select;

        /// <summary>
        /// Reference to the edit button
        /// </summary>
        SimpleButton btn_edit;

        /// <summary>
        /// Reference to the back button
        /// </summary>
        SimpleButton btn_back;

        /// <summary>
        /// Reference to the close button
        /// </summary>
        CloseButton btn_close;

        /// <summary>
        /// Instance of the player level progress bar
        /// </summary>
        ProgressBar cmp_playerLevel;

        /// <summary>
        /// Instance of the player battle rating
        /// </summary>
        BattleRating mc_battleRating;

        /// <summary>
        /// Reference to the player inventory list
        /// </summary>
        ScrollableListBase list_inventoryChampions;

        /// <summary>
        /// Reference to the arena champions list
        /// </summary>
        ScrollableListBase list_arenaChampions;

        /// <summary>
        /// Reference to the main player portrait
        /// </summary>
        ChampionPortraitBase mc_playerPortrait;

        /// <summary>
        /// Reference to the profile holder
        /// </summary>
        Sprite mc_profileHolder;

        /// <summary>
        /// Reference to the inventory holder
        /// </summary>
        Sprite mc_inventoryHolder;

        #endregion

        #region Overrided methods

        /// <summary>
        /// Initial sets up for PlayerProfilePopUp in this method.
        /// </summary>
        public PlayerProfilePopUp()
        {
            // The menu name set here is also passed to SendFriendRequest in FriendRequestConfirm,
            // so friend requests sent from this pop-up carry "menu_playerProfile" unless Name is
            // changed elsewhere.
            Name = "menu_playerProfile";
        }

        /// <summary>
        /// The overrided init method in PlayerProfilePopUp.
        /// </summary>
        /// <returns>Nonvalue.</returns>
        protected override void Init()
        {
            // Base initialisation runs before anything is added to mc_content. Every position
            // below is in mc_content coordinates, and mc_content itself is shifted at the end of
            // Init so the background sits in the middle of the stage.
            base.Init();

            // ===============================================================
            // : PROFILE HOLDER

            // Background
            mc_background = new NineSliceBase(Assets.menuPopup.popup_strechable, 1466, 935, 2);
            mc_background.Name = "mc_background";

            // Deactivate touch
            mc_background.MouseChildren = false;
            // The stretched background takes no touches on itself or its children, so it does not
            // intercept taps meant for the buttons and lists laid over it.
            mc_background.MouseEnabled = false;

            // The background is added before both holders, so it is drawn beneath them; children
            // added later stack above earlier ones.
            mc_content.AddChild(mc_background);


            // The profile holder groups every node of the main profile view, so one Visible flag
            // hides or shows the whole view when switching to the inventory picker.
            mc_profileHolder = new Sprite();
            mc_profileHolder.Name = "mc_profileHolder";
            mc_content.AddChild(mc_profileHolder);

            mc_inventoryHolder = new Sprite();
            mc_inventoryHolder.Name = "mc_inventoryHolder";
            // The inventory holder is the second view. EditTouchEndHandler, BackBtnTouchEndHandler
            // and ChampionUpdateCallback always set the two holders' Visible flags to opposite
            // values.
            mc_content.AddChild(mc_inventoryHolder);

            // Arena asset BG
            mc_arenaBg = new AssetBase(Assets.menuPlayerProfile.playerProfile_frame_arena);
            mc_arenaBg.Name = "mc_arenaBg";
            mc_arenaBg.X = 110;
            mc_arenaBg.Y = 455;
            // The arena frame's position and size also anchor tf_emptyLoadout, which copies its X
            // and Width and starts at its vertical midpoint.
            mc_profileHolder.AddChild(mc_arenaBg);

            // ===============================================================
            // : CHAMPIONS LIST

            // List of champions for the Arena
            Rectangle viewReact = new Rectangle(-50, -28, 1355, 875);
            // This grid shows the viewed player's defence champions and is filled by
            // ArenaChampionItemDataHandler from HeroesDefenseList. Scrolling is off, so only what
            // fits in the 1355 x 875 view rectangle is reachable; at 0.8 scale that is about 1084
            // x 700 on screen. The same rectangle is passed for both view arguments.
            list_arenaChampions = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Grid, typeof(ChampionPortraitItem), viewReact, viewReact) 
            {
                Name = "list_arenaChampions",
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                X = 188,
                Y = 565,
                IsScrollable = false,
            };
            mc_profileHolder.AddChild(list_arenaChampions);

            // Vertical separator
            mc_separatorV1 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator01);
            // V1 at X 900 divides the left profile column from the right-hand column of guild,
            // arena and MOBA blocks, whose icons and texts start at X 918 and beyond.
            mc_separatorV1.Name = "mc_separatorV1";
            mc_separatorV1.X = 900;
            mc_separatorV1.Y = 180;
            mc_profileHolder.AddChild(mc_separatorV1);

            // Vertical separator (user description)
            mc_separatorV2 = new AssetBase(Assets.menuHeroInventory.infos_separator02);
            mc_separatorV2.Name = "mc_separatorV2";
            mc_separatorV2.X = 495;
            mc_separatorV2.Y = 312;
            // The height is forced to 60. Its X and Y are only starting values, because
            // RefreshData recomputes X from the measured level text and picks Y by whether the
            // profile is the local player's.
            mc_separatorV2.Height = 60;
            mc_profileHolder.AddChild(mc_separatorV2);

            // Horizontal separator 1
            mc_separatorH1 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator02);
            mc_separatorH1.Name = "mc_separatorH1";
            mc_separatorH1.X = 940;
            // Both horizontal separators share X 940 and split the right-hand column at Y 367 and
            // 554. This gives a guild block above (icon at Y 265), an arena block between (icon at
            // 464) and a MOBA block below (icon at 650).
            mc_separatorH1.Y = 367;
            mc_profileHolder.AddChild(mc_separatorH1);

            // Horizontal separator 2
            mc_separatorH2 = new AssetBase(Assets.menuPlayerProfile.playerProfile_separator02);
            mc_separatorH2.Name = "mc_separatorH2";
            mc_separatorH2.X = 940;
            mc_separatorH2.Y = 554;
            mc_profileHolder.AddChild(mc_separatorH2);

            // Title
            tf_title = new TextBase()
            {
                Name = "tf_title",
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0xD0D6F5,
                Filters = new [] { new GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0xAA473DC7), 28, 24, 2.0f, false) },
                MouseEnabled = false,
                Y = 80,
                StringID = "menu.playerprofile_title",
                Width = mc_background.Width,
            };
            // The title spans the full background width. Its StringID is switched between the
            // profile title and the inventory title by the view-switching handlers.
            mc_content.AddChild(tf_title);

            // ----------------------

            // Main player profile portrait
            mc_playerPortrait = new ChampionPortraitBase() 
            { 
                Name = "mc_playerPortrait",
                ScaleX = 0.94f,
                ScaleY = 0.94f,
                X = 110,
                Y = 190,
            };
            // Only the portrait art is stretched vertically by 1.06 on top of the 0.94 container
            // scale, which gives about 0.996 vertically against 0.94 horizontally. The star
            // backdrop is hidden.
            mc_playerPortrait.AssetPortrait.ScaleY = 1.06f;
            mc_playerPortrait.AssetStarBG.Visible = false;
            mc_profileHolder.AddChild(mc_playerPortrait);

            // The edit button starts hidden. RefreshData shows it only when the displayed
            // profile's FedId equals the local player's.
            btn_edit = new SimpleButton(Assets.menuPlayerProfile.playerProfile_avatar_edit) 
            {
                Name = "btn_edit",
                X = 268, 
                Y = 362, 
                Visible = false,
            };
            // The hit area is a portrait-sized rectangle whose bottom-right corner sits at the
            // button's own bottom-right corner (Width, Height), so it reaches up and left over the
            // avatar and a tap on the avatar opens the picker. It reads the portrait's Width and
            // Height, so it must come after the portrait's scale is set.
            btn_edit.HitRect = new Rectangle(btn_edit.Width - mc_playerPortrait.Width, btn_edit.Height - mc_playerPortrait.Height, mc_playerPortrait.Width, mc_playerPortrait.Height);
            mc_profileHolder.AddChild(btn_edit);

            // Player level progress bar
            cmp_playerLevel = new ProgressBar(Assets.uiFreemiumBar.main_xpBar_empty, Assets.uiFreemiumBar.main_xpBar_full, 0)
            {
                Name = "cmp_level",
                X = 376,
                Y = 370
            };
            // The XP bar is hidden by default. RefreshData sets Percent and shows the bar only on
            // the local player's own profile.
            cmp_playerLevel.SetSize(320, 32);
            cmp_playerLevel.Visible = false;
            mc_profileHolder.AddChild(cmp_playerLevel);

            // Username
            tf_userName = new TextBase()
            {
                Name = "tf_userName",
                X = mc_playerPortrait.X + mc_playerPortrait.Width + 40,
                Y = 260,
                Width = 400,
                FontName = "BebasNeue",
                FontSize = 100,
                TextColor = 0xEAECF6,
                Filters = TextColors.LightSkyBlueShadowLarge,
                UseDefaultShadow = false,
                IsUpperCase = true,
                Align = TextFormatAlign.Left,
            };
            // The name's X follows the portrait: the portrait's X of 110, plus its width, plus 40.
            // This keeps a 40-unit gap right of the avatar whatever the portrait's size;
            // tf_userLevel then copies this X.
            mc_profileHolder.AddChild(tf_userName);

            // Player level
            tf_userLevel = new TextBase()
            {
                Name = "tf_userLevel",
                X = tf_userName.X,
                Y = 342,
                Width = 400,
                FontName = "BebasNeue",
                FontSize = 50,
                TextColor = 0xA1BFFE,
                UseDefaultShadow = false,
                IsUpperCase = false,
                Align =  LocalizationManager.CurrentLanguage.LanguageCode == LanguageInfo.ArabicModernStandard.LanguageCode
                    ? TextFormatAlign.Right
                    : TextFormatAlign.Left,
            };
            // Arabic (Modern Standard) aligns the level text right and every other language aligns
            // it left. The measured width of this text later places the separator and the battle
            // rating to its right.
            mc_profileHolder.AddChild(tf_userLevel);

            // Player Battle Rating
            mc_battleRating = new BattleRating()
            {
                Name = "mc_battleRating",
                ScaleX = 0.8f,
                ScaleY = 0.8f,
                X = 520,
                Y = 310
            };
            // X and Y here are starting values. RefreshData moves the rating horizontally after
            // the level text and vertically by whether the profile is the local player's; the Y of
            // 310 here equals the other-player position.
            mc_profileHolder.AddChild(mc_battleRating);

            // Area team label
            tf_areaTeam = new TextBase()
            {
                Name = "tf_areaTeam",
                FontName = "BebasNeue",
                FontSize = 50,
                X = 160,
                Y = 495,
                Align = TextFormatAlign.Left,
                Filters = TextColors.LightSkyBlueShadowLarge,
                StringID = "menu.playerprofile_arena_team",
            };
            mc_profileHolder.AddChild(tf_areaTeam);

            // ==================================================

            // Guild icon
            mc_guildIcon = new BitmapBase()
            {
                Name = "mc_guildIcon",
                MouseChildren = false,
                MouseEnabled = false,
                ScaleX = 0.65f,
                ScaleY = 0.65f,
                X = 1021,
                Y = 265,
            };
            // RefreshData loads the same guild banner asset into this icon on every refresh, with
            // or without a clan.
            mc_profileHolder.AddChild(mc_guildIcon);

            // Guild alias
            tf_guildAlias = new TextBase()
            {
                Name = "tf_guildAlias",
                X = 918,
                Y = 255,
                FontName = "BebasNeue",
                FontSize = 70,
                TextColor = 0xCEA7FF,
                Width = 205,
                Text = "AAA",
            };
            // "AAA" is only the initial text. RefreshData replaces it with the clan alias, or with
            // an empty string when there is no clan.
            mc_profileHolder.AddChild(tf_guildAlias);
 
            // Guild name
            tf_guildName = new TextBase()
            {
                Name = "tf_guildName",
                X = 1140,
                Y = 240,
                FontName = "BebasNeue",
                FontSize = 50,
                Align = TextFormatAlign.Left,
            };
            mc_profileHolder.AddChild(tf_guildName);

            // Guild level
            tf_guildLevel = new TextBase()
            {
                Name = "tf_guildLevel",
                X = 1140,
                Y = 285,
                FontName = "BebasNeue",
                FontSize = 40,
                TextColor = 0xA1BFFE,
                Align = TextFormatAlign.Left,
            };
            mc_profileHolder.AddChild(tf_guildLevel);

            // Arena icon
            mc_arenaLeagueIcon = new BitmapBase()
            {
                Name = "mc_arenaLeagueIcon",
                MouseChildren = false,
                MouseEnabled = false,
                ScaleX = 0.6f,
                ScaleY = 0.6f,
                X = 1021,
                Y = 464,
            };
            mc_profileHolder.AddChild(mc_arenaLeagueIcon);

            // Arena label 
            tf_arenaLabel = new TextBase()
            {
                Name = "tf_arenaLabel",
                X = 1140,
                Y = 430,
                FontName = "BebasNeue",
                FontSize = 40,
                TextColor = 0xA1BFFE,
                Align = TextFormatAlign.Left,
                StringID = "menu.multiplayer_mode_1vs1_title",
            };
            // The arena and MOBA labels use the 1vs1 and 5vs5 mode title strings. The rank line
            // under each label is filled from ArenaRank and MobaRank respectively.
            mc_profileHolder.AddChild(tf_arenaLabel);

            // Arena ranking
            tf_arenaRank = new TextBase()
            {
                Name = "tf_arenaRank",
                X = 1140,
                Y = 480,
                FontName = "BebasNeue",
                FontSize = 50,
                Align = TextFormatAlign.Left,
            };
            mc_profileHolder.AddChild(tf_arenaRank);

            // Moba icon
            mc_mobaLeagueIcon = new BitmapBase()
            {
                Name = "mc_mobaLeagueIcon",
                MouseChildren = false,
                MouseEnabled = false,
                ScaleX = 0.6f,
                ScaleY = 0.6f,
                X = 1021,
                Y = 650,
            };
            mc_profileHolder.AddChild(mc_mobaLeagueIcon);

            // Moba label 
            tf_mobaLabel = new TextBase()
            {
                Name = "tf_mobaLabel",
                X = 1140,
                Y = 620,
                FontName = "BebasNeue",
                FontSize = 40,
                TextColor = 0xA1BFFE,
                Align = TextFormatAlign.Left,
                StringID = "menu.multiplayer_mode_5vs5_title"
            };
            mc_profileHolder.AddChild(tf_mobaLabel);

            // Moba ranking
            tf_mobaRank = new TextBase()
            {
                Name = "tf_mobaRank",
                X = 1140,
                Y = 670,
                FontName = "BebasNeue",
                FontSize = 50,
                Align = TextFormatAlign.Left,
            };
            mc_profileHolder.AddChild(tf_mobaRank);

            // Empty space loadout label
            tf_emptyLoadout = new TextBase()
            {
                Name = "tf_emptyLoadout",
                X = mc_arenaBg.X,
                Y = mc_arenaBg.Y + (mc_arenaBg.Height * 0.5f),
                Width = mc_arenaBg.Width,
                FontName = "BebasNeue",
                FontSize = 80,
                TextColor = 0x8892C8,
                Alpha = 0.5f,
                Align = TextFormatAlign.Center,
                StringID = "menu.playerprofile_empty_arena_loadout",
            };
            // Y is the arena frame's top plus half its height; for example, a frame 300 tall gives
            // 455 + 150 = 605. RefreshData makes this label visible only when the defence list has
            // zero entries.
            mc_profileHolder.AddChild(tf_emptyLoadout);

            // Add friend button
            btn_friend = new SimpleButton(Assets.commonButton.btn_large, true)
            {
                Name = "btn_friend",
                LabelID = "menu.playerprofile_friend_invite",
                X = mc_background.ResizedWidth * 0.5f,
                Y = 822,
            };
            // The X set above, ResizedWidth * 0.5, places the friend button at the horizontal
            // middle of the background, which is 733 for a 1466-wide frame.
            btn_friend.Textfield.Filters = TextColors.BasicShadow;
            mc_profileHolder.AddChild(btn_friend);

            // Add guild button
            btn_guild = new SimpleButton(Assets.commonButton.btn_large, true)
            {
                Name = "btn_guild",
                LabelID = "menu.playerprofile_guild_invite",
                Y = 822,
            };
            // The guild button's X is half the background width, plus half its own width, plus a
            // 20 gap; a 1466-wide frame and a 300-wide button give 733 + 150 + 20 = 903. The X
            // needs the button's own Width, so it is set after construction rather than in the
            // initializer.
            btn_guild.X = mc_background.ResizedWidth * 0.5f + (btn_guild.Width * 0.5f) + 20;
            btn_guild.Textfield.Filters = TextColors.BasicShadow;

            // Close button
            btn_close = new CloseButton() 
            { 
                Name = "btn_close", 
                ScaleX = 1.2f, 
                ScaleY = 1.2f, 
                X = 1382, 
                Y = 83, 
            };
            // The close button belongs to the profile holder and the back button to the inventory
            // holder. Both sit near (1382, 83), so one of them occupies that corner in each view.
            mc_profileHolder.AddChild(btn_close); 

            // ========================================
            // : INVENTORY HOLDER

            // Back button
            btn_back = new SimpleButton(Assets.commonButton.button_back, true)
            {
                Name = "btn_back",
                Width = 90,
                Height = 90,
                X = 1381.5f,
                Y = 82.5f,
            };
            mc_inventoryHolder.AddChild(btn_back);

            // Inventory background
            mc_inventoryBg = new NineSliceBase(Assets.menuPlayerProfile.playerProfile_frame_arena, 1198, 523, 2);
            mc_inventoryBg.Name = "mc_inventoryBg";
            mc_inventoryBg.X = 138;
            mc_inventoryBg.Y = 181;
            // The inventory frame reuses the arena frame art as a nine-slice stretched to 1198 x
            // 523.
            mc_inventoryHolder.AddChild(mc_inventoryBg);

            // List of champions for the inventory holder
            viewReact = new Rectangle(-50, -28, 1270, 550);
            // This horizontal list shows _champions through ChampionsItemDataHandler. Its
            // ItemCount is set only in EditTouchEndHandler, so it has no items until the picker is
            // first opened.
            list_inventoryChampions = new ScrollableListBase(Ixtarex.Engine.UI.Controls.ListStrategies.Horizontal, typeof(ChampionPortraitItem), viewReact, viewReact, 1f, 5, 26f, 36f) 
            {
                Name = "list_inventoryChampions",
                X = 247,
                Y = 243,
            };
            // The mask origin is the list's view origin (-50, -28) offset by a further (-25, -30),
            // which gives (-75, -58). Its size of 1242 x 515 is smaller than the 1270 x 550 view,
            // so portraits outside it are clipped.
            list_inventoryChampions.AddMask(new Rectangle(-25 - 50, -30 - 28, 1242, 515));
            mc_inventoryHolder.AddChild(list_inventoryChampions);

            // The inventory view starts hidden, so the first display shows the profile view.
            mc_inventoryHolder.Visible = false;

            // Player description label
            tf_avatarDesc = new TextBase()
            {
                Name = "tf_avatarDesc",
                FontName = "Roboto",
                FontSize = 30,
                Width = 800,
                Height = 100,
                TextColor = 0x8892C8,
                Align = TextFormatAlign.Left,
                AntiSpillType = AntiSpillType.Normal,
                X = 134,
                Y = 738,
                StringID = "menu.playerprofile_desc_inventory_champions",
            };

            // Selected item button
            btn_select = new SimpleButton(Assets.commonButton.btn_large)
            {
                Name = "btn_select",
                LabelID = "menu.playerprofile_button_change_avatar",
                X = 966,
                Y = 738,
            };
            // btn_select confirms the highlighted inventory champion through SelectTouchEndHandler
            // and lives only in the inventory holder.
            btn_select.Textfield.Filters = TextColors.BasicShadow;
            mc_inventoryHolder.AddChild(btn_select);

            // ==================================================

            // Make sure content is centered
            mc_content.X = Config.Global.Master.Center.X - mc_background.ResizedWidth * 0.5f;
            // This line and the X line above centre the background on the master stage: each
            // coordinate is the stage centre minus half the resized size. For example, a centre X
            // of 960 and a width of 1466 give 960 - 733 = 227.
            mc_content.Y = Config.Global.Master.Center.Y - mc_background.ResizedHeight * 0.5f;

            // The cached inventory bridge is used by RefreshData, both list data handlers and the
            // select handler, so Init must have run before the pop-up gains focus.
            _inventoryBridge = Root.GetBridge<InventoryBridge>();
        }

        /// <summary>
        /// The overrided method to destroy objects in the PlayerProfilePopUp.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
        }

        /// <summary>
        /// The overrided method to register the focused listeners.
        /// </summary>
        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            btn_back.TouchEnd += BackBtnTouchEndHandler;
            btn_friend.TouchEnd += FriendBtnTouchEndHandler;
            btn_guild.TouchEnd += GuildBtnTouchEndHandler;
            btn_edit.TouchEnd += EditTouchEndHandler;
            btn_select.TouchEnd += SelectTouchEndHandler;
            
            // The lists request content through ItemData: for each index they raise the event and
            // the handler fills the display item. Setting ItemCount elsewhere therefore produces
            // items only through these handlers.
            list_inventoryChampions.ItemData += ChampionsItemDataHandler;
            // Select and deselect share one handler, which compares the item's index with the
            // list's current SelectedIndex. The newly selected item gains the main-selection mark
            // and the previous one loses it.
            list_inventoryChampions.ItemSelect += ChampionsItemSelectionHandler;
            list_inventoryChampions.ItemDeselect += ChampionsItemSelectionHandler;
            // The arena list only has a data handler; selection on it is not tracked here.
            list_arenaChampions.ItemData += ArenaChampionItemDataHandler;
        }

        /// <summary>
        /// The method to unregistered the focused listeners.
        /// </summary>
        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
            btn_friend.TouchEnd -= FriendBtnTouchEndHandler;
            btn_guild.TouchEnd -= GuildBtnTouchEndHandler;
            btn_edit.TouchEnd -= EditTouchEndHandler;
            btn_select.TouchEnd -= SelectTouchEndHandler;

            list_inventoryChampions.ItemData -= ChampionsItemDataHandler;
            list_inventoryChampions.ItemSelect -= ChampionsItemSelectionHandler;
            list_inventoryChampions.ItemDeselect -= ChampionsItemSelectionHandler;
            list_arenaChampions.ItemData -= ArenaChampionItemDataHandler;
        }

        /// <summary>
        /// The overrided method when the status changes to "OnPush".
        /// </summary>
        /// <param name="sender">Who sends this method.</param>
        /// <param name="e">The event parameters/arguments.</param>
        protected override void OnPush(object sender, Ixtarex.Engine.UI.Controls.MenuEventArgs e)
        {
            base.OnPush(sender, e);

            // The push parameter is read with 'as', so anything other than a
            // MatcherPlayerProfileItem leaves _playerProfile null, and RefreshData then changes
            // nothing on screen.
            _playerProfile = e.Param as MatcherPlayerProfileItem;
        }

        /// <summary>
        /// The overrided method when changed status to "OnFocusIn".
        /// </summary>
        /// <param name="sender">Who sends this method.</param>
        /// <param name="e">The event parameters/arguments.</param>
        protected override void OnFocusIn(object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
            // RefreshData runs only while IsDataUpToDate is false, and the flag is then set, so
            // later focus gains reuse what is already shown until the flag is cleared again.
            if (!IsDataUpToDate)
            {
                RefreshData();
                IsDataUpToDate = true;
            }
        }
       
        #endregion

        #region Controls handler
#pragma warning disable 1591
        private void ChampionsItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            // This indexes _champions directly, so it relies on ItemCount having been set from
            // _champions.Count in EditTouchEndHandler, which keeps list indexes and list positions
            // aligned.
            var championVo = _champions[e.ItemIndex];
            var portrait = e.DisplayItem as ChampionPortraitItem;
            portrait.SfxTouchEnd = null;
            portrait.IsLocked = championVo.IsLocked;
            portrait.IsLending = championVo.IsLending;
            portrait.ChampionVO = championVo;       
            // The mark is recomputed from SelectedIndex on every data request, so it follows the
            // index rather than the display item that happens to show it.
            portrait.IsMainSelected = list_inventoryChampions.SelectedIndex == e.ItemIndex;
        }

        private void ChampionsItemSelectionHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var portraitItem = e.DisplayItem as ChampionPortraitItem;
            // A null DisplayItem, or one that is not a ChampionPortraitItem, is skipped without
            // change.
            if (portraitItem != null)
            {
                portraitItem.IsMainSelected = list_inventoryChampions.SelectedIndex == e.ItemIndex;
            }
        }

        private void SelectTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The champion is read at the list's current selection, which EditTouchEndHandler
            // first set to the IsRep champion or to index 0.
            var championVo = _champions[list_inventoryChampions.SelectedIndex];
            // The same transaction string ends this throbber transaction in
            // ChampionUpdateCallback, so the two literals must stay identical.
            Root.GetControl<Throbber>().TransactionBegin("PlayerProfilePopUpUpdateChampionOptions");
            
            // The avatar portrait changes at once, before the bridge replies, and the callback
            // does not change it back whatever the response.
            mc_playerPortrait.ChampionVO = championVo;
            // The champion's own IsLocked and IsLending values are sent back unchanged alongside a
            // literal true, and ChampionUpdateCallback runs when the bridge answers.
            _inventoryBridge.UpdateChampionOptions(championVo.UniqueID, championVo.IsLocked, true, championVo.IsLending, ChampionUpdateCallback);
        }

        private void ChampionUpdateCallback(SetHeroPropertiesResponse obj)
        {
            // The response object is not inspected. The throbber transaction is ended and the view
            // returns to the profile, with the same three view changes as BackBtnTouchEndHandler.
            Root.GetControl<Throbber>().TransactionEnd("PlayerProfilePopUpUpdateChampionOptions");
            tf_title.StringID = "menu.playerprofile_title";
            mc_profileHolder.Visible = true;
            mc_inventoryHolder.Visible = false;
        }

        private void EditTouchEndHandler(object sender, TouchEventArgs touchEvent)
        { 
            // Switching to the picker swaps the title to the inventory string and hides the
            // profile holder, close button included.
            tf_title.StringID = "menu.playerprofile_title_inventory_champions";
            mc_profileHolder.Visible = false;
            mc_inventoryHolder.Visible = true;

            // The inventory is fetched only the first time the picker opens. Later opens reuse
            // _champions and keep whatever selection the list has.
            if (_champions == null)
            {
                _champions = _inventoryBridge.GetInventory(new ChampionFilter(-1, -1, null, true, true, null, null, -1, null, null, null, null));
                // ItemCount comes from the returned list's Count, which keeps list indexes equal
                // to _champions indexes for both item handlers and SelectTouchEndHandler.
                list_inventoryChampions.ItemCount = _champions.Count;  

                // FindIndex returns -1 when no champion has IsRep set, and Math.Max turns that
                // into 0, so the first champion is preselected. IsRep on the fourth entry gives
                // index 3.
                var repChampionIndex = Math.Max(0, _champions.FindIndex(x => x.IsRep));
                list_inventoryChampions.SelectedIndex = repChampionIndex;
            }
        }

        private void ArenaChampionItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            var portraitItem = e.DisplayItem as ChampionPortraitItem;
            // e.ItemIndex maps straight into HeroesDefenseList, whose Count became
            // list_arenaChampions.ItemCount in RefreshData.
            var loadoutData = _playerProfile.HeroesDefenseList[e.ItemIndex];
            // The returned value object has its Star, Level and IsChampion set from the loadout
            // entry before it is given to the portrait.
            var championVo = _inventoryBridge.GetPreviewChampion(loadoutData.ChampionID);
            // Star is Tier minus one: a tier 3 loadout entry becomes Star 2, and tier 1 becomes 0.
            championVo.Star = loadoutData.Tier - 1;
            championVo.Level = loadoutData.Level;
            championVo.IsChampion = false;
            portraitItem.ChampionVO = championVo;
            portraitItem.UseTapEvent = true;       
        }

        private void BackBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Leaving the picker sends nothing. _champions and the list selection stay as they are
            // for the next edit.
            tf_title.StringID = "menu.playerprofile_title";
            mc_profileHolder.Visible = true;
            mc_inventoryHolder.Visible = false;
        }

        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        { 
            // The pop-up pops only when it is the top menu, so a close tap or back key while
            // another menu is stacked above it does nothing.
            if (MenuStack.Top == this)
            {
                MenuStack.Pop();
            }
        }

        private void FriendBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // The body string has {name} replaced by the viewed player's name. The FedId passed as
            // the last argument is the value FriendRequestConfirm expects back in args.Params as
            // the request target.
            Root.GetControl<GenericAlert>().Alert(LocalizationManager.ParseStringID("menu.social_friend_request_body", 
                new Dictionary<string, object>()
                {
                    { "name", _playerProfile.PlayerName }
                }), 
                "menu.social_tab_add_friend", 
                "menu.common_btn_yes", 
                "menu.common_btn_no", 
                FriendRequestConfirm,
                true,
                false,
                null,
                _playerProfile.FedId);
        }

        private void GuildBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void GuildInviteConfirm(object sender, PopUpAnswer args)
        {
        }

        private void FriendRequestConfirm(object sender, PopUpAnswer args)
        {
            // Only a confirmed answer with parameters sends the request. args.Params is read with
            // 'as string', so a value that is not a string reaches SendFriendRequest as null.
            if (args != null && args.Action == PopUpAnswer.PopUpAction.Confirm && args.Params != null)
            {
                // Root is null-checked here, so without a Root neither the throbber nor the
                // request starts. The AddFriendRequest transaction begun here is ended at the end
                // of FriendRequestCallback.
                Root?.GetControl<Throbber>().TransactionBegin("AddFriendRequest");
                Root?.GetBridge<SocialBridge>().SendFriendRequest(args.Params as string, FriendRequestCallback, Name);
            }
        }

        private void FriendRequestCallback(SocialRequestResponse obj)
        {
            // Timeout and error both remove this player's FedId from the social bridge's
            // sent-request record before showing their alert.
            if (obj.Status == UserInterfaceRequestResponse.RequestStatus.Timeout)
            {
                Root?.GetBridge<SocialBridge>().RemoveSentFriendRequestId(_playerProfile.FedId);
                Root.TimeoutAlert(false);
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.ERROR)
            {
                Root?.GetBridge<SocialBridge>().RemoveSentFriendRequestId(_playerProfile.FedId);
                // In the ERROR branch the response is cast to FriendRequestResponse to read
                // SubStatus. Too-many-sent and cannot-add-more get their own alerts, and any other
                // sub-status falls back to the generic unknown alert.
                if (((FriendRequestResponse)obj).SubStatus == FriendRequestStatus.TOO_MANY_REQUESTS_SENT)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_request_already_sent", "menu.error_friend_request_title");
                }
                else if (((FriendRequestResponse)obj).SubStatus == FriendRequestStatus.CANNOT_ADD_MORE_FRIENDS)
                {
                    Root.GetControl<GenericAlert>().Alert("menu.error_friends_too_many_friends", "menu.error_friend_request_title");
                }
                else
                {
                    Root.UnknownAlert(false);
                }
            }
            else if (obj.Status == UserInterfaceRequestResponse.RequestStatus.OK)
            {
                // On success the friend button stops taking touches at once, without waiting for
                // the next RefreshData.
                Root.GetControl<GenericAlert>().Alert("menu.social_friend_request_sent_body", "menu.social_friend_request_sent_title");
                btn_friend.MouseEnabled = false;
            }

            // This runs after every branch, including a status that matches none of the three, so
            // the AddFriendRequest transaction ends whatever the outcome.
            Root.GetControl<Throbber>().TransactionEnd("AddFriendRequest");
        }

        /// <summary>
        /// Key handler for the menu
        /// </summary>
        public override void OnBackKeyPress()
        {
            // The back key follows the close button's path. That handler does not read its
            // arguments, so nulls are passed.
            CloseBtnTouchEndHandler(null, null);
        }
#pragma warning restore 1591

        #endregion

        /// <summary>
        /// Update the information on this menu
        /// </summary>
        private void RefreshData()
        {
            // Without a pushed profile nothing is updated, and every field keeps its previous
            // content.
            if (_playerProfile != null)
            {
                tf_userName.Text = LocalizationManager.ApplyIdealFont(_playerProfile.PlayerName);
                // The level line is the localized level label, a space, and the number; for
                // example, label L and level 12 give "L 12".
                tf_userLevel.Text = $"{LocalizationManager.FromStringID("menu.arena_level")} {_playerProfile.Level}";
                // The separator goes 32 units after the measured level text and the battle rating
                // 32 units after the separator. With the text at X 400 and 150 wide and a 4-wide
                // separator, that is 582 and 618. This must follow the level text assignment so
                // TextWidth is current.
                mc_separatorV2.X = tf_userLevel.X + (tf_userLevel.TextWidth) + 32;
                mc_battleRating.X = mc_separatorV2.X + mc_separatorV2.Width + 32;

                if (_playerProfile.Avatar != null)
                {
                    // The avatar id is the last path segment with ".png" removed:
                    // "icons/avatar_7.png" gives "avatar_7". With no '/', LastIndexOf returns -1,
                    // so the whole string is kept; a null Avatar leaves the previous portrait.
                    var avatarId = _playerProfile.Avatar.Substring(_playerProfile.Avatar.LastIndexOf('/') + 1).Replace(".png", "");
                    mc_playerPortrait.ChampionVO = _inventoryBridge.GetPreviewChampion(avatarId);
                }
                
                mc_battleRating.BattleRatingAmount = _playerProfile.BattleRating;

                // A null HeroesDefenseList gives zero items. The empty-loadout label compares a
                // null-conditional count with 0, so it shows for an empty list but stays hidden
                // when the list is null.
                list_arenaChampions.ItemCount = _playerProfile.HeroesDefenseList?.Count ?? 0;
                tf_emptyLoadout.Visible = _playerProfile.HeroesDefenseList?.Count == 0;

                // League images are loaded from the profile's image path with "_loaded/"
                // prepended, and Center is called on each icon after the load.
                mc_arenaLeagueIcon.LoadBitmap(@"_loaded/" + _playerProfile.ArenaLeagueImagePath);
                mc_arenaLeagueIcon.Center();
                // A rank of zero or below shows "-". ArenaRank 57 gives the uppercased rank label,
                // a colon and 57, while 0 gives the label, a colon and "-".
                tf_arenaRank.Text = $"{TextUtilities.ToUpper(LocalizationManager.FromStringID("menu.arena_rank"))}: {(_playerProfile.ArenaRank > 0 ? _playerProfile.ArenaRank.ToString() : "-")}";

                mc_mobaLeagueIcon.LoadBitmap(@"_loaded/" + _playerProfile.MobaLeagueImagePath);
                mc_mobaLeagueIcon.Center();
                tf_mobaRank.Text = $"{TextUtilities.ToUpper(LocalizationManager.FromStringID("menu.arena_rank"))}: {(_playerProfile.MobaRank > 0 ? _playerProfile.MobaRank.ToString() : "-")}";

                mc_guildIcon.LoadBitmap(Assets.menuGuild.guild_home_frame_banner);
                mc_guildIcon.Center();
                // With a clan, name, level and alias come from ClanInfoItem. Without one, the name
                // shows the no-guild string, the level shows a dash and the alias is emptied,
                // which replaces the text set in Init.
                if (_playerProfile.ClanInfoItem != null)
                {
                    tf_guildName.Text = LocalizationManager.ApplyIdealFont(_playerProfile.ClanInfoItem.Name);
                    tf_guildLevel.Text = $"{LocalizationManager.FromStringID("menu.arena_level")} {_playerProfile.ClanInfoItem.GetClanLevel()}";
                    tf_guildAlias.Text = LocalizationManager.ApplyIdealFont(_playerProfile.ClanInfoItem.GetClanAlias());
                }
                else
                {
                    tf_guildName.StringID = "menu.playerprofile_no_guild";
                    tf_guildLevel.Text = "-";
                    tf_guildAlias.Text = "";
                }

                var profile = Root.GetBridge<PlayerProfileBridge>();
                var socialBridge = Root.GetBridge<SocialBridge>();
                // The local player is recognised by matching FedIds against the player profile
                // bridge. Their own profile shows the edit button and XP bar and lifts the text
                // block by 13 to 15 units (260 to 247, 342 to 327, 312 to 297, 310 to 295). The
                // else branch restores exactly the Init positions for other players.
                if (_playerProfile.FedId == profile.Profile.FedId)
                {
                    btn_edit.Visible = true;
                    cmp_playerLevel.Percent = profile.GetPlayerLevelPercent();
                    cmp_playerLevel.Visible = true;
                    tf_userName.Y = 247;
                    tf_userLevel.Y = 327;
                    mc_separatorV2.Y = 297;
                    mc_battleRating.Y = 295;
                }
                else
                {
                    btn_edit.Visible = false;
                    cmp_playerLevel.Visible = false;
                    tf_userName.Y = 260;
                    tf_userLevel.Y = 342;
                    mc_separatorV2.Y = 312;
                    mc_battleRating.Y = 310;
                }

                // The friend button is hidden on one's own profile. Otherwise it stays visible but
                // takes no touches when the social bridge reports a pending request, an existing
                // friendship or a full friend list.
                btn_friend.Visible = _playerProfile.FedId != profile.Profile.FedId;
                btn_friend.MouseEnabled = !(socialBridge.HasFriendRequestSent(_playerProfile.FedId) || socialBridge.IsFriend(_playerProfile.FedId) || socialBridge.HasMaximumFriends());
            }
        }
        
#region Fast Access generated code
        /// <summary>
        /// Map of the fast access tokens
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Set value by fast access
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Level 0 addresses this class's own fields, which are the tokens bmd returns without
            // a level shift. Any other level is forwarded to __n93c51a8a61f0a7dde6eca4fe with the
            // level reduced by one.
            if (level != 0)
                __n93c51a8a61f0a7dde6eca4fe(token, level-1, value);
            else switch (token)
            {
                // Tokens 1 to 39 follow the field declaration order and match the numbers in bmd's
                // map. A value of another type makes the cast throw, while null is accepted.
                case 1:
                    {
                        _inventoryBridge = (InventoryBridge)value;
                        break;
                    }
                case 2:
                    {
                        _playerProfile = (MatcherPlayerProfileItem)value;
                        break;
                    }
                case 3:
                    {
                        _champions = (List<ChampionVO>)value;
                        break;
                    }
                case 4:
                    {
                        mc_background = (NineSliceBase)value;
                        break;
                    }
                case 5:
                    {
                        mc_inventoryBg = (NineSliceBase)value;
                        break;
                    }
                case 6:
                    {
                        mc_arenaBg = (AssetBase)value;
                        break;
                    }
                case 7:
                    {
                        mc_separatorV1 = (AssetBase)value;
                        break;
                    }
                case 8:
                    {
                        mc_separatorV2 = (AssetBase)value;
                        break;
                    }
                case 9:
                    {
                        mc_separatorH1 = (AssetBase)value;
                        break;
                    }
                case 10:
                    {
                        mc_separatorH2 = (AssetBase)value;
                        break;
                    }
                case 11:
                    {
                        mc_guildIcon = (BitmapBase)value;
                        break;
                    }
                case 12:
                    {
                        mc_arenaLeagueIcon = (BitmapBase)value;
                        break;
                    }
                case 13:
                    {
                        mc_mobaLeagueIcon = (BitmapBase)value;
                        break;
                    }
                case 14:
                    {
                        tf_title = (TextBase)value;
                        break;
                    }
                case 15:
                    {
                        tf_userName = (TextBase)value;
                        break;
                    }
                case 16:
                    {
                        tf_userLevel = (TextBase)value;
                        break;
                    }
                case 17:
                    {
                        tf_areaTeam = (TextBase)value;
                        break;
                    }
                case 18:
                    {
                        tf_guildName = (TextBase)value;
                        break;
                    }
                case 19:
                    {
                        tf_guildAlias = (TextBase)value;
                        break;
                    }
                case 20:
                    {
                        tf_guildLevel = (TextBase)value;
                        break;
                    }
                case 21:
                    {
                        tf_arenaLabel = (TextBase)value;
                        break;
                    }
                case 22:
                    {
                        tf_arenaRank = (TextBase)value;
                        break;
                    }
                case 23:
                    {
                        tf_mobaLabel = (TextBase)value;
                        break;
                    }
                case 24:
                    {
                        tf_mobaRank = (TextBase)value;
                        break;
                    }
                case 25:
                    {
                        tf_emptyLoadout = (TextBase)value;
                        break;
                    }
                case 26:
                    {
                        tf_avatarDesc = (TextBase)value;
                        break;
                    }
                case 27:
                    {
                        btn_friend = (SimpleButton)value;
                        break;
                    }
                case 28:
                    {
                        btn_guild = (SimpleButton)value;
                        break;
                    }
                case 29:
                    {
                        btn_select = (SimpleButton)value;
                        break;
                    }
                case 30:
                    {
                        btn_edit = (SimpleButton)value;
                        break;
                    }
                case 31:
                    {
                        btn_back = (SimpleButton)value;
                        break;
                    }
                case 32:
                    {
                        btn_close = (CloseButton)value;
                        break;
                    }
                case 33:
                    {
                        cmp_playerLevel = (ProgressBar)value;
                        break;
                    }
                case 34:
                    {
                        mc_battleRating = (BattleRating)value;
                        break;
                    }
                case 35:
                    {
                        list_inventoryChampions = (ScrollableListBase)value;
                        break;
                    }
                case 36:
                    {
                        list_arenaChampions = (ScrollableListBase)value;
                        break;
                    }
                case 37:
                    {
                        mc_playerPortrait = (ChampionPortraitBase)value;
                        break;
                    }
                case 38:
                    {
                        mc_profileHolder = (Sprite)value;
                        break;
                    }
                case 39:
                    {
                        mc_inventoryHolder = (Sprite)value;
                        break;
                    }
                default:
                    // An unknown token at level 0 throws rather than being ignored.
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Get value by fast access
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            // Reads mirror SetFastValue: they use the same token numbers and forward nonzero
            // levels to __n7e112281d370f3d69a0cd4d1 with the level reduced by one.
            if (level != 0)
                return __n7e112281d370f3d69a0cd4d1(token, level-1);
            switch (token)
            {
                case 1:
                    return _inventoryBridge;
                case 2:
                    return _playerProfile;
                case 3:
                    return _champions;
                case 4:
                    return mc_background;
                case 5:
                    return mc_inventoryBg;
                case 6:
                    return mc_arenaBg;
                case 7:
                    return mc_separatorV1;
                case 8:
                    return mc_separatorV2;
                case 9:
                    return mc_separatorH1;
                case 10:
                    return mc_separatorH2;
                case 11:
                    return mc_guildIcon;
                case 12:
                    return mc_arenaLeagueIcon;
                case 13:
                    return mc_mobaLeagueIcon;
                case 14:
                    return tf_title;
                case 15:
                    return tf_userName;
                case 16:
                    return tf_userLevel;
                case 17:
                    return tf_areaTeam;
                case 18:
                    return tf_guildName;
                case 19:
                    return tf_guildAlias;
                case 20:
                    return tf_guildLevel;
                case 21:
                    return tf_arenaLabel;
                case 22:
                    return tf_arenaRank;
                case 23:
                    return tf_mobaLabel;
                case 24:
                    return tf_mobaRank;
                case 25:
                    return tf_emptyLoadout;
                case 26:
                    return tf_avatarDesc;
                case 27:
                    return btn_friend;
                case 28:
                    return btn_guild;
                case 29:
                    return btn_select;
                case 30:
                    return btn_edit;
                case 31:
                    return btn_back;
                case 32:
                    return btn_close;
                case 33:
                    return cmp_playerLevel;
                case 34:
                    return mc_battleRating;
                case 35:
                    return list_inventoryChampions;
                case 36:
                    return list_arenaChampions;
                case 37:
                    return mc_playerPortrait;
                case 38:
                    return mc_profileHolder;
                case 39:
                    return mc_inventoryHolder;
                default:
                    throw new FastAccessException(token);
            }
        }

        /// <summary>
        /// Map token of the PlayerProfilePopUp class
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static new int bmd(FastTokenKey fastTokenKey, int level)
        {
            // The map is built on the first call. The Synchronized attribute locks the whole
            // static method, so concurrent first calls cannot build it twice; its capacity of 39
            // equals its entry count.
            if (__FastAccessMap == null)
                __FastAccessMap = new Dictionary<FastTokenKey, int>(39)
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","_inventoryBridge"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","_playerProfile"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","_champions"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_background"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_inventoryBg"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_arenaBg"), 6},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_separatorV1"), 7},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_separatorV2"), 8},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_separatorH1"), 9},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_separatorH2"), 10},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_guildIcon"), 11},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_arenaLeagueIcon"), 12},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_mobaLeagueIcon"), 13},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_title"), 14},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_userName"), 15},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_userLevel"), 16},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_areaTeam"), 17},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_guildName"), 18},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_guildAlias"), 19},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_guildLevel"), 20},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_arenaLabel"), 21},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_arenaRank"), 22},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_mobaLabel"), 23},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_mobaRank"), 24},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_emptyLoadout"), 25},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","tf_avatarDesc"), 26},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","btn_friend"), 27},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","btn_guild"), 28},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","btn_select"), 29},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","btn_edit"), 30},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","btn_back"), 31},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","btn_close"), 32},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","cmp_playerLevel"), 33},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_battleRating"), 34},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","list_inventoryChampions"), 35},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","list_arenaChampions"), 36},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_playerPortrait"), 37},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_profileHolder"), 38},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.Social.PlayerProfilePopUp","mc_inventoryHolder"), 39},
                };
            int result;
            // A key missing from this class's map is passed to PopUpMenu.brm with the level raised
            // by one. A hit has the level packed into bits 24 and up; for example, token 14 at
            // level 1 gives 14 | 1 << 24 = 16777230, so token numbers must stay below 2^24.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
                result = PopUpMenu.brm(fastTokenKey, level+1);
            else
                result |= level << 24;
            return result;
        }
#endregion
    }
}
