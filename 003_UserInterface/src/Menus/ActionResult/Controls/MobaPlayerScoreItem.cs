/*
 * Builds one player's row on a match result screen: a team-coloured background, a portrait that
 * loads asynchronously inside a frame, the player's name, kill, death and assist counts, and a
 * horizontal row of square action-item tiles. The constructor lays out every child at fixed pixel
 * positions, and the data appears only when a caller sets PlayerRecordVo and then calls
 * RefreshData. RefreshData copies the record into the text fields and assigns Portrait, whose
 * setter starts the image load. The IFastAccess region maps member names to numbered tokens so
 * members can be read and written by number, and it passes unknown names and non-zero levels to
 * the base Sprite.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.MOBA.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Menus.ActionResult.Controls
{
    /// <summary>
    /// A Sprite whose layout is fixed in the constructor and whose contents are filled from a
    /// PlayerRecordVO by RefreshData.
    /// </summary>
    public class MobaPlayerScoreItem : Sprite, global::Ixtarex.Aspects.IFastAccess
    {
        /// <summary>
        /// Record shown by RefreshData; assigning it alone changes nothing on screen.
        /// </summary>
        private PlayerRecordVO _playerRecordVo;
        /// <summary>
        /// Last portrait path passed to the loader, which the Portrait setter compares against to
        /// avoid reloading the same image.
        /// </summary>
        private string         _portrait;
        
        private BitmapBase     mc_background;
        private BitmapBase     mc_badge;
        private TextBase       tf_playerName;
        /// <summary>
        /// Frame behind the portrait; it stays hidden until a portrait load has finished.
        /// </summary>
        private Sprite         mc_portraitBg;
        private ImageLoaderBase mc_portrait;
        private ListBase        list_actionItems;
        private TextBase       tf_kill;
        private TextBase       tf_death;
        private TextBase       tf_assist;
        private TextBase       tf_gold;
        private SimpleButton   btn_addFriend;

        /// <summary>
        /// Token table for the IFastAccess members, shared by all instances and built on the first
        /// call to bin.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        public PlayerRecordVO PlayerRecordVo
        {
            get { return _playerRecordVo; }
            // Only stores the record; call RefreshData afterwards to update the display.
            set { _playerRecordVo = value; }
        }

        public string Portrait
        {
            get { return _portrait; }
            set
            {
                // An unchanged value, including null replacing null, returns early so the same
                // image is not loaded twice.
                if (_portrait == value)
                    return;
                _portrait = value;

                // LoadPortrait is not awaited, so the setter returns before the image has arrived.
                LoadPortrait();
            }
        }

        public MobaPlayerScoreItem()
        {
            // Starts with the left-side background; RefreshData swaps it according to the record's
            // team.
            this.mc_background = new BitmapBase(Assets.menuMoba.moba_resultScreen_bg_playerLeft);
            this.mc_background.Name = "mc_background";
            this.AddChild(this.mc_background);

            this.mc_badge = new BitmapBase(Assets._loaded.icon_leagues_veteran01);
            mc_badge.Name = "mc_badge";
            mc_badge.X = 20;
            mc_badge.Y = 30;
            mc_badge.ScaleX = 0.4f;
            mc_badge.ScaleY = 0.4f;

            // A 117 by 116 filled rectangle drawn behind the 109 by 108 portrait loader so that it
            // shows as a border. It starts invisible and LoadPortrait reveals it.
            this.mc_portraitBg = Draw.DrawRectangle(0, 0, 117, 116, 0x2E62B1);
            this.mc_portraitBg.Name = "mc_portraitBg";
            mc_portraitBg.X = 20;
            mc_portraitBg.Y = 19;
            this.mc_portraitBg.Visible = false;
            this.AddChild(mc_portraitBg);

            // The loader is created with a 109 by 108 size and placed at (23, 23), inside the
            // frame that sits at (20, 19).
            this.mc_portrait = new ImageLoaderBase(109, 108);
            this.mc_portrait.Name = "mc_portrait";
            mc_portrait.X = 23;
            mc_portrait.Y = 23;
            this.AddChild(this.mc_portrait);

            this.tf_playerName = new TextBase();
            this.tf_playerName.Name = "tf_playerName";
            this.tf_playerName.TextColor = 0x808CFE;
            this.tf_playerName.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            this.tf_playerName.FontName = "Roboto";
            this.tf_playerName.FontSize = 35;
            this.tf_playerName.Width = 300;
            this.tf_playerName.X = 153;
            this.tf_playerName.Y = 31;
            this.AddChild(this.tf_playerName);

            this.tf_kill = new TextBase();
            this.tf_kill.Name = "tf_kill";
            this.tf_kill.FontName = "Roboto";
            this.tf_kill.FontSize = 35;
            this.tf_kill.Width = 100;
            this.tf_kill.X = 543;
            this.tf_kill.Y = 30;
            this.AddChild(this.tf_kill);

            this.tf_death = new TextBase();
            this.tf_death.Name = "tf_death";
            this.tf_death.FontName = "Roboto";
            this.tf_death.FontSize = 35;
            this.tf_death.Width = 100;
            this.tf_death.X = 640;
            this.tf_death.Y = 30;
            this.AddChild(this.tf_death);

            this.tf_assist = new TextBase();
            this.tf_assist.Name = "tf_assist";
            this.tf_assist.FontName = "Roboto";
            this.tf_assist.FontSize = 35;
            this.tf_assist.Width = 100;
            this.tf_assist.X = 737;
            this.tf_assist.Y = 30;
            this.AddChild(this.tf_assist);

            this.tf_gold = new TextBase();
            this.tf_gold.Name = "tf_gold";
            this.tf_gold.FontName = "Roboto";
            this.tf_gold.FontSize = 35;
            this.tf_gold.Width = 100;
            this.tf_gold.X = 737;
            this.tf_gold.Y = 30;

            //---items container
            this.list_actionItems = new ListBase();
            this.list_actionItems.Name = "list_actionItems";
            this.list_actionItems.X = 263;
            this.list_actionItems.Y = 59;
            // The list calls ActionItemCreateHandler with each item index to build that item's
            // display object.
            this.list_actionItems.CreateItemFunction = ActionItemCreateHandler;
            this.AddChild(this.list_actionItems);

            this.btn_addFriend = new SimpleButton(Assets.menuMoba.moba_resultScreen_button_addFriend);
            this.btn_addFriend.Name = "btn_addFriend";
            this.btn_addFriend.X = 845;
            this.btn_addFriend.Y = 58;
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it and continue at once. The frame is made
        /// visible only after the loader's Load task completes.
        /// </summary>
        private async void LoadPortrait()
        {
            await mc_portrait.Load(_portrait);
            
            this.mc_portraitBg.Visible = true;
        }

        /// <summary>
        /// Builds one empty action-item tile. It is a 73-pixel outer square with a 67-pixel inner
        /// square offset by 3, which leaves a 3-pixel border on each side (3 + 67 + 3 = 73).
        /// </summary>
        private DisplayObject ActionItemCreateHandler(int itemIndex, object[] args)
        {
            var mc_borderOut = Draw.DrawRectangle(0, 0, 73, 73, 0x3D4284);
            mc_borderOut.Name = "mc_bg";
            
            var mc_borderIn = Draw.DrawRectangle(0, 0, 67, 67, 0x2C2B59);
            mc_borderIn.Name = "mc_bg";
            mc_borderIn.X = 3;
            mc_borderIn.Y = 3;

            var container = new Sprite();
            container.Name = "mc_actionItem_" + itemIndex;
            container.AddChild(mc_borderOut);
            container.AddChild(mc_borderIn);
            // Tiles are 73 wide with an 8-pixel gap, so each index moves 81 pixels along; index 2,
            // for example, sits at X = 162.
            container.X = itemIndex * (73 + 8);
            return container;
        }

        public void RefreshData()
        {
            // The tile list is emptied before the null check, so a row without a record also shows
            // no action items.
            this.list_actionItems.ItemCount = 0;

            if (_playerRecordVo == null)
                return;

            // Blue-team players get the left background and all other players get the right one.
            this.mc_background.Img = _playerRecordVo.IsBlueTeam 
                ? Assets.menuMoba.moba_resultScreen_bg_playerLeft
                : Assets.menuMoba.moba_resultScreen_bg_playerRight;
            // Assigned through the property rather than the field, so the portrait reloads only
            // when the path has changed.
            Portrait = _playerRecordVo.Portrait;
            // The name goes through LocalizationManager.ApplyIdealFont before display rather than
            // being assigned as raw text.
            this.tf_playerName.Text = LocalizationManager.ApplyIdealFont(_playerRecordVo.PlayerName);
            this.tf_kill.Text = _playerRecordVo.KillCount.ToString();
            this.tf_death.Text = _playerRecordVo.DeathCount.ToString();
            this.tf_assist.Text = _playerRecordVo.AssistCount.ToString();

            // Gold is passed through TextUtilities.FormatNumber with arguments 4, 2 and 1 instead
            // of a plain ToString like the counts above.
            this.tf_gold.Text = TextUtilities.FormatNumber(_playerRecordVo.GoldAmout, 4, 2, 1);
        }

        #region IFastAccess
        /// <summary>
        /// Writes a member by token. A non-zero level means the token belongs to an ancestor class,
        /// so the call is passed to the base with the level reduced by one until it reaches 0.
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
                // Tokens 1 to 13 write the backing fields directly and cause no side effects.
                case 1: _playerRecordVo = (UserInterface.Bridges.MOBA.VO.PlayerRecordVO) value; break;
                case 2: _portrait = (System.String) value; break;
                case 3: mc_background = (UserInterface.Components.BitmapBase) value; break;
                case 4: mc_badge = (UserInterface.Components.BitmapBase) value; break;
                case 5: tf_playerName = (UserInterface.Components.TextBase) value; break;
                case 6: mc_portraitBg = (Ixtarex.Engine.UI.Flash.Display.Sprite) value; break;
                case 7: mc_portrait = (UserInterface.Components.ImageLoaderBase) value; break;
                case 8: list_actionItems = (UserInterface.Components.ListBase) value; break;
                case 9: tf_kill = (UserInterface.Components.TextBase) value; break;
                case 10: tf_death = (UserInterface.Components.TextBase) value; break;
                case 11: tf_assist = (UserInterface.Components.TextBase) value; break;
                case 12: tf_gold = (UserInterface.Components.TextBase) value; break;
                case 13: btn_addFriend = (UserInterface.Controls.CommonButtons.SimpleButton) value; break;
                // Tokens 14 and 15 go through the properties, so writing token 15 can start a
                // portrait load, while token 2 only stores the string.
                case 14: PlayerRecordVo = (UserInterface.Bridges.MOBA.VO.PlayerRecordVO) value; break;
                case 15: Portrait = (System.String) value; break;
                // A token that is not in the table for this class raises FastAccessException.
                default: throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// Reads a member by token, using the same numbering and the same level forwarding as
        /// SetFastValue.
        /// </summary>
        object global::Ixtarex.Aspects.IFastAccess.GetFastValue(int token, int level)
        {
            if (level != 0)
            {
                return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
            }
            switch (token)
            {
                case 1: return _playerRecordVo;
                case 2: return _portrait;
                case 3: return mc_background;
                case 4: return mc_badge;
                case 5: return tf_playerName;
                case 6: return mc_portraitBg;
                case 7: return mc_portrait;
                case 8: return list_actionItems;
                case 9: return tf_kill;
                case 10: return tf_death;
                case 11: return tf_assist;
                case 12: return tf_gold;
                case 13: return btn_addFriend;
                case 14: return PlayerRecordVo;
                case 15: return Portrait;
                default: throw new Ixtarex.Aspects.FastAccessException(token);
            }
        }

        /// <summary>
        /// On a static method, Synchronized locks on the type, so the lazy creation of
        /// __FastAccessMap cannot run twice at the same time.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int bin(global::Ixtarex.Aspects.FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                // Keys combine the assembly-qualified type name with a member name, and the
                // numbers match the cases in SetFastValue and GetFastValue. The capacity of 15
                // equals the number of entries.
                __FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>(15)
                {
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "_playerRecordVo")] = 1,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "_portrait")] = 2,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "mc_background")] = 3,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "mc_badge")] = 4,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "tf_playerName")] = 5,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "mc_portraitBg")] = 6,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "mc_portrait")] = 7,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "list_actionItems")] = 8,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "tf_kill")] = 9,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "tf_death")] = 10,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "tf_assist")] = 11,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "tf_gold")] = 12,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "btn_addFriend")] = 13,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "PlayerRecordVo")] = 14,
                    [new global::Ixtarex.Aspects.FastTokenKey("[UserInterface.dll]UserInterface.Menus.ActionResult.Controls.MobaPlayerScoreItem", "Portrait")] = 15,
                };
            }
            global::System.Int32 token;
            // A name this class does not declare is passed to Sprite's resolver with level + 1,
            // counting one step further up the hierarchy.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = Ixtarex.Engine.UI.Flash.Display.Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                // The level is stored in the bits above bit 24, while the member number stays in
                // the low bits. For example, mc_badge (4) found at level 2 returns 4 | (2 << 24) =
                // 33554436.
                token |= level << 24;
            }
            return token;
        }
        #endregion
    }
}
