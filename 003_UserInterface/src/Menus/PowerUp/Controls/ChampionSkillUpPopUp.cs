/*
 * Shows a modal popup listing the skills a champion has just leveled up, one ChampionSkillUpItem
 * per SkillVO given. The constructor sizes the background from the skill count, sets the list to
 * build its cards through SkillUpItemCreationHandler and centers the content on screen. Show then
 * fills the list, starts each card's animation in turn 500 apart, and fades in the hidden OK
 * button after the last one. Pressing that button detaches the popup from its parent, and the
 * IFastAccess members expose the fields by token, passing other names to PopUp.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using static Ixtarex.Engine.UI.Controls.ListView;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Utilities;

namespace UserInterface.Menus.PowerUp.Controls
{
    public class ChampionSkillUpPopUp : PopUp, IFastAccess
    {
        #region Properties

        /// <summary>
        /// The leveled-up skills to show, and the champion whose Skills hold the earlier copies
        /// used to work out each level gain.
        /// </summary>
        List<SkillVO> _skillUps;
        ChampionVO _championVo;

        #endregion

        #region UI Elements

        private NineSliceBase mc_background;
        private TextBase tf_title;
        private SimpleButton btn_close;
        private ListBase list_skillUpItems;

        #endregion

        /// <summary>
        /// Name-to-token table shared by all instances, built on the first GetFastToken call.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// skillUps must not be null, since its Count sizes the background and later drives the
        /// item count.
        /// </summary>
        public ChampionSkillUpPopUp(ChampionVO championVo, List<SkillVO> skillUps)
        {
            BlockerAlpha = 0.9f;
            _skillUps = skillUps;
            _championVo = championVo;
            #region Background

            // Width grows past three skills: 5 skills give 5 * 332 = 1660, while up to 3 keep a
            // fixed 998.
            mc_background = new NineSliceBase(menuPopup.popup_strechable, skillUps.Count > 3 ? skillUps.Count * 332 : 998, 650, 2f)
            {
                Name = "mc_background"
            };
            mc_content.AddChild(mc_background);

            // Uses the background's width so the title spans the whole panel.
            tf_title = new TextBase
            {
                Name = "tf_title",
                FontName = "BebasNeue",
                FontSize = 60,
                Width = mc_background.Width,
                Y = 78,
                TextColor = 0xeaecf6,
                Filters = TextColors.DeepBlueShadowLarge,
                StringID = "menu.promotechampion_popup_skill_up_title"
            };
            mc_content.AddChild(tf_title);

            #endregion

            #region Skills

            // Cards come from SkillUpItemCreationHandler and ignore input, so they are
            // display-only; X here is replaced in Show once the item count is known.
            list_skillUpItems = new ListBase
            {
                Name = "list_skillUpItems",
                X = 310,
                Y = 210,
                MouseEnabled = false,
                MouseChildren = false,
                CreateItemFunction = SkillUpItemCreationHandler
            };
            mc_content.AddChild(list_skillUpItems);

            #endregion

            #region Close

            // Starts hidden and is only shown by onListAnimFinished, after all cards have started
            // animating; it is centered on the background's width.
            btn_close = new SimpleButton(commonButton.btn_large, true)
            {
                Name = "btn_close",
                LabelID = "menu.common_btn_ok",
                ScaleX = 0.75f,
                ScaleY = 0.75f,
                X = mc_background.Width * 0.5f,
                Y = 540,
                Visible = false,
                SfxTouchEnd = "sfx_ui_button_claim_reward"
            };
            mc_content.AddChild(btn_close);

            #endregion

            // Centers mc_content on the master center using the size measured after every child
            // was added, then moves it 30 lower; run before the AddChild calls, it would measure a
            // smaller box.
            mc_content.X = Global.Master.Center.X - (mc_content.Width * 0.5f);
            mc_content.Y = Global.Master.Center.Y - (mc_content.Height * 0.5f) + 30;
        }

        #region Handlers

        /// <summary>
        /// Passes the champion's copy of the same SkillID as the original; when several match the
        /// last one wins, and when none match the card shows "+1". Cards sit 305 apart, so index 2
        /// lands at X = 610.
        /// </summary>
        DisplayObject SkillUpItemCreationHandler(int itemIndex, object[] args)
        {
            SkillVO originalVo = null;
            var leveledUpVo = _skillUps[itemIndex];
            foreach (var skillVo in _championVo.Skills.Values)
            {
                if (skillVo.SkillID == leveledUpVo.SkillID)
                {
                    originalVo = skillVo;
                }
            }
            return new ChampionSkillUpItem(originalVo, leveledUpVo) { Name = "item_" + itemIndex, X = itemIndex * 305 };
        }

        
        #endregion

        #region Functionality

        /// <summary>
        /// Runs the staged reveal after the base Show: one timer per card, then a final timer for
        /// the OK button.
        /// </summary>
        public override void Show()
        {
            base.Show();
            
            //Play anim
            TweenDelegate onItemPlayFx = (ITween tween, object param) =>
            {
                var items = param as ChampionSkillUpItem;
                items.PlayAnimation(Root.GetBridge<SoundBridge>());
            };
            TweenDelegate onListAnimFinished = (ITween tween, object param) =>
            {
                //Show close btn
                btn_close.Alpha = 0;
                // Alpha is zeroed before the button is made visible so the fade starts from
                // transparent instead of flashing at full opacity.
                btn_close.Visible = true;
                
                TweenMax.To(btn_close, 500, new {Alpha = 1});
            };

            const int listItemAnimDelay = 500;
            
            // The loop reads each card back from the list after the count is set.
            list_skillUpItems.ItemCount = _skillUps.Count;
            for (int i = 0; i < list_skillUpItems.ItemCount; i++)
            {
                var item = list_skillUpItems.GetItemByDataIndex(i) as ChampionSkillUpItem;
                // A tween on this with no animated properties works as a timer: card i plays after
                // 500 * i, so card 0 starts at once and card 3 at 1500; the card travels in
                // OnCompleteParam.
                TweenMax.To(this, listItemAnimDelay * i, new {OnComplete = onItemPlayFx, OnCompleteParam = item});
            }

            // Centers the row of cards inside the background, plus 30, e.g. 2 cards: (998 - 610) *
            // 0.5 + 30 = 224.
            list_skillUpItems.X = (mc_background.Width - (list_skillUpItems.ItemCount * 305)) * 0.5f + 30;
            // Fires 1000 after the last card starts, e.g. 3 cards give 500 * 3 + 500 = 2000.
            TweenMax.To(this, listItemAnimDelay * list_skillUpItems.ItemCount + 500, new {OnComplete = onListAnimFinished});
        }

        #endregion

        #region Event Registration

        /// <summary>
        /// The close handler is added here and removed in UnregisterEventListeners; the two must
        /// stay paired.
        /// </summary>
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
        }

        #endregion
        
        #region Event Handlers

        /// <summary>
        /// Closes by removing itself from its display parent; does nothing when already detached.
        /// </summary>
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (Parent != null)
            {
                Parent.RemoveChild(this);
            }
        }

        #endregion

        #region IFastAccess Reflections

        /// <summary>
        /// Synchronized on a static method locks on the type, so concurrent first calls build the
        /// map only once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(6) {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpPopUp", "_skillUps"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpPopUp", "_championVo"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpPopUp", "mc_background"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpPopUp", "tf_title"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpPopUp", "btn_close"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.PowerUp.Controls.ChampionSkillUpPopUp", "list_skillUpItems"), 6},
                };
            }

            int token;
            // Same scheme as ChampionSkillUpItem: unknown names go to PopUp with level + 1, and
            // matches carry their level in bits 24 and up, e.g. list_skillUpItems at level 1 gives
            // 6 | 1 << 24 = 16777222.
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out token))
            {
                token = PopUp.GetFastToken(fastTokenKey, level + 1);
            }
            else
            {
                token |= level << 24;
            }

            return token;
        }

        /// <summary>
        /// At level 0 the token selects a field of this class; other levels go to the base with one
        /// level less, and unknown tokens at level 0 throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        _skillUps = (List<SkillVO>) value;
                        return;
                    case 2:
                        _championVo = (ChampionVO) value;
                        return;
                    case 3:
                        mc_background = (NineSliceBase) value;
                        return;
                    case 4:
                        tf_title = (TextBase) value;
                        return;
                    case 5:
                        btn_close = (SimpleButton) value;
                        return;
                    case 6:
                        list_skillUpItems = (ListBase) value;
                        return;
                    default:
                        throw new FastAccessException(token);
                }
            }
            base.SetFastValue(token, level - 1, value);
        }

        /// <summary>
        /// Reads by the same level and token rules as SetFastValue.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level == 0)
            {
                switch (token)
                {
                    case 1:
                        result = _skillUps;
                        break;
                    case 2:
                        result = _championVo;
                        break;
                    case 3:
                        result = mc_background;
                        break;
                    case 4:
                        result = tf_title;
                        break;
                    case 5:
                        result = btn_close;
                        break;
                    case 6:
                        result = list_skillUpItems;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            }
            else
            {
                result = base.GetFastValue(token, level - 1);
            }
            return result;
        }
        #endregion
    }
}
