/*
 * Builds and runs a pop-up where the player picks a team leader from champions that have a leader
 * skill. A caller sets RawChampions, OriginalIndex and Callback, then calls RefreshData after Init
 * has built the controls; RefreshData filters RawChampions into Champions and sizes, preselects
 * and positions the list. The list builds one portrait per Champions entry through the creation
 * handler. Selecting a portrait marks it as leader and shows its leader skill. Confirm reports the
 * chosen champion's position in RawChampions, close reports -1, and both then pop the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.SkillIcon;
using UserInterface.Menus.Inventory;
using UserInterface.Menus.TeamSelection.Controls;
using UserInterface.Config;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.TeamSelection
{

    public class SetTeamLeader : PopUpMenu
    {
        #region Private Members

        /// <summary>
        /// Unfiltered input, which may hold null entries; the indexes passed to Callback and read
        /// from OriginalIndex both refer to this list.
        /// </summary>
        public List<ChampionVO> RawChampions { get; set; }

        private CloseButton btn_close;

        private TextBase tf_title;

        private TextBase tf_description;

        private TextBase tf_championsLabel;

        private ListBase list_champions;

        private SkillIcon mc_leaderSkill;

        private TextBase tf_leaderSkillLabel;

        private TextBase tf_leaderSkillValue;

        private SimpleButton btn_confirm;

        private NineSliceBase mc_background;

        #endregion

        #region Public Properties

        /// <summary>
        /// RawChampions filtered to non-null champions with a leader skill; list item i shows
        /// Champions[i].
        /// </summary>
        public List<ChampionVO> Champions { get; private set; }
        /// <summary>
        /// Receives the chosen champion's index in RawChampions on confirm, or -1 on close.
        /// </summary>
        public Action<int> Callback { get; set; }
        /// <summary>
        /// Index into RawChampions of the champion that RefreshData preselects.
        /// </summary>
        public  int OriginalIndex { get; set; }

        #endregion
		
		#region Constructor

        public SetTeamLeader()
        {

            Name = "menu_setTeamLeader";

            Mockup = "dh6_team_leader";
        }
		
		#endregion

		#region Method Overrides
        protected override void Init()
        {
            base.Init();

            // The background's width and height drive the text widths below and the centering of
            // mc_content at the end of Init.
            mc_background = new NineSliceBase(menuPopup.popup_strechable, 1330, 890, 2) { Name = "mc_background" };
            mc_content.AddChild(mc_background);

            BitmapBase mc_leaderBg = new BitmapBase(menuPopup.popup_leader) { Name = "mc_leaderBg", X = 65, Y = 308 };
            mc_content.AddChild(mc_leaderBg);

            btn_confirm = new SimpleButton(commonButton.btn_large) { Name = "btn_confirm", X = 896, Y = 732, LabelID = "menu.set_leader_btn_confirm" };
            mc_content.AddChild(btn_confirm);

            #region tf_leaderSkillValue

            // Shows the no-leader-trait string until a selection makes RefreshLeaderSkill
            // overwrite Text.
            tf_leaderSkillValue = new TextBase()
            {
                Name = "tf_leaderSkillValue",
                Width = 650,
                Height = 100,
                X = 213,
                Y = 775,
                FontName = commonFonts.Roboto,
                FontSize = 30,
                TextColor = 0x8892C8,
                Align = TextFormatAlign.Left,
                VAlign = TextFormatVAlign.Center,
                Leading = -10,
                Multiline = true,
                IsUpperCase = false,
                StringID = "menu.common_no_leader_trait"
            };

            mc_content.AddChild(tf_leaderSkillValue);

            #endregion

            #region tf_leaderSkillLabel

            tf_leaderSkillLabel = new TextBase()
            {
                Name = "tf_leaderSkillLabel",
                Width = 650,
                X = 212,
                Y = 748,
                Align = TextFormatAlign.Left,
                FontName = commonFonts.BebasNeue,
                FontSize = 50,
                TextColor = 0xEAECF6,
                IsUpperCase = true,
                StringID = "menu.common_leader_trait"
            };

            mc_content.AddChild(tf_leaderSkillLabel);

            #endregion

            #region mc_leaderSkill

            mc_leaderSkill = new SkillIcon(125) { Name = "mc_leaderSkill", X = 65, Y = 720 };
            mc_content.AddChild(mc_leaderSkill);

            #endregion

            #region list_champions

            // The list allows only one selected item, and items are built on demand by
            // ChampionsItemCreationHandler.
            list_champions = new ListBase()
            {
                Name = "list_champions",
                X = 312,
                Y = 472,
                MaxSelectableItems = 1,
                DeselectOldest = true,
                DeselectWhenSelected = false,
                CreateItemFunction = ChampionsItemCreationHandler
            };
            mc_content.AddChild(list_champions);

            #endregion

            #region tf_championsLabel

            tf_championsLabel = new TextBase()
            {
                Name = "tf_championsLabel",
                X = 100,
                Y = 352,
                FontName = commonFonts.BebasNeue,
                FontSize = 50,
                TextColor = 0xEAECF6,
                Filters = TextColors.LightBlueShadow,
                StringID = "menu.set_leader_eligible_champions"
            };
            // Leaves equal margins on both sides: with a 1330-wide background and X of 100, the
            // width is 1130.
            tf_championsLabel.Width = mc_background.Width - tf_championsLabel.X * 2;

            mc_content.AddChild(tf_championsLabel);

            #endregion

            #region tf_description

            tf_description = new TextBase()
            {
                Name = "tf_description",
                X = 100,
                Y = 155,
                Height = 138,
                FontName = commonFonts.Roboto,
                FontSize = 35,
                TextColor = 0x8892C8,
                Multiline = true,
                StringID = "menu.set_leader_description"
            };
            tf_description.Width = mc_background.Width - tf_description.X * 2;

            mc_content.AddChild(tf_description);

            #endregion

            #region tf_title

            tf_title = new TextBase()
            {
                Name = "tf_title",
                X = 150,
                Y = 76,
                FontName = commonFonts.BebasNeue,
                FontSize = 60,
                TextColor = 0xEAECF6,
                Filters = TextColors.DeepBlueShadowLarge,
                StringID = "menu.set_leader_title"
            };
            tf_title.Width = mc_background.Width - tf_title.X * 2;

            mc_content.AddChild(tf_title);

            #endregion

            btn_close = new CloseButton() { Name = "btn_close", X = 1242, Y = 82 };
            mc_content.AddChild(btn_close);

            // Centers the pop-up on screen: a 1330-wide background on a 1920-wide master gives an
            // X of 295.
            mc_content.X = (Global.Master.Width - mc_background.Width) * .5f;
            mc_content.Y = (Global.Master.Height - mc_background.Height) * .5f;
        }

        protected override void RegisterFocusedListeners()
        {
            base.RegisterFocusedListeners();

            // Each handler added here is removed in UnregisterFocusedListeners, so the two lists
            // must stay in step.
            btn_confirm.TouchEnd += ConfirmTouchEndHandler;
            btn_close.TouchEnd += CloseTouchEndHandler;
            list_champions.ItemSelect += ChampionsItemSelectHandler;
            list_champions.ItemDeselect += ChampionsItemDeselectHandler;
            list_champions.ItemHold += ChampionsItemHoldHandler;
        }

        protected override void UnregisterFocusedListeners()
        {
            base.UnregisterFocusedListeners();

            btn_confirm.TouchEnd -= ConfirmTouchEndHandler;
            btn_close.TouchEnd -= CloseTouchEndHandler;
            list_champions.ItemSelect -= ChampionsItemSelectHandler;
            list_champions.ItemDeselect -= ChampionsItemDeselectHandler;
            list_champions.ItemHold -= ChampionsItemHoldHandler;
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// A held portrait opens ChampionPreview for its champion on the root menu stack, which
        /// leaves the selection unchanged.
        /// </summary>
        private void ChampionsItemHoldHandler(object sender, ListViewItemEventArgs e)
        {
            TeamSelectionChampionPortrait championPortrait = e.DisplayItem as TeamSelectionChampionPortrait;
            if (championPortrait != null && Root != null)
            {
                Root.MenuStack.Push(typeof(ChampionPreview), new ChampionPreviewParams(championPortrait.ChampionVO));
            }
        }

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // -1 tells the caller that no leader was chosen.
            Callback?.Invoke(-1);
            MenuStack.Pop();
        }

        private void ConfirmTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Confirm does nothing when no portrait is selected.
            var selcted = list_champions.GetItemByDataIndex(list_champions.SelectedIndex) as TeamSelectionChampionPortrait;
            if (selcted == null)
            {
                return;
            }

            // Reports the first position of the selected ChampionVO in RawChampions, not its list
            // index. With RawChampions [A (no skill), B, null, C], Champions is [B, C], so picking
            // C at list index 1 reports 3.
            Callback?.Invoke(RawChampions.IndexOf(selcted.ChampionVO));

            MenuStack.Pop();
        }

        /// <summary>
        /// Portraits sit in one row 240 apart, so item 2 lands at X 580. ElementAtOrDefault gives a
        /// null ChampionVO for an index past the end of Champions.
        /// </summary>
        private DisplayObject ChampionsItemCreationHandler(int itemIndex, object[] args)
        {
            TeamSelectionChampionPortrait portrait = new TeamSelectionChampionPortrait()
            {
                Name = "item_" + itemIndex,
                X = 100 + 240 * itemIndex,
                Y = 100,
                ChampionVO = Champions.ElementAtOrDefault(itemIndex)
            };
            // Hides the portrait features that do not apply when choosing a leader.
            portrait.MobaIconVisible = portrait.SocialRepVisible = false;
            portrait.IsLending = false;
            return portrait;
        }

        private void ChampionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            TeamSelectionChampionPortrait championPortrait = e.DisplayItem as TeamSelectionChampionPortrait;
            if (championPortrait != null)
            {
                // Sets both leader flags and then updates the skill panel from the list's current
                // selection.
                championPortrait.IsLeader = true;
                championPortrait.IsLeaderSelected = true;
                RefreshLeaderSkill();
            }
                       
        }

        private void ChampionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            TeamSelectionChampionPortrait championPortrait = e.DisplayItem as TeamSelectionChampionPortrait;
            // Clears the flags set in ChampionsItemSelectHandler so only the current pick looks
            // like the leader.
            championPortrait.IsLeader = false;
            championPortrait.IsLeaderSelected = false;
        }

        public void RefreshData()
        {
            // Needs RawChampions set and list_champions built by Init. The list count follows the
            // filtered list, so it excludes nulls and champions without a leader skill.
            Champions = RawChampions.Where(x => x != null && x.HasLeaderSkill).ToList();
            list_champions.ItemCount = Champions.Count;
            // Matches the current leader by UniqueID, so the preselection holds even though
            // filtering shifts indexes. An out-of-range OriginalIndex makes ElementAtOrDefault
            // return null, and the comparison is then against null. FindIndex gives -1 when
            // nothing matches.
            list_champions.SelectedIndex = Champions.FindIndex(x => x.UniqueID == RawChampions.ElementAtOrDefault(OriginalIndex)?.UniqueID);
            // Shifts the row by 125 for each slot below four: 4 items start at 237, 2 at 487 and 1
            // at 612. More than four shift it left, so 5 items start at 112.
            list_champions.X = 237 + (4 - list_champions.ItemCount) * 125;
        }

        private void RefreshLeaderSkill()
        {           
            // Reads the champion from the list's selected item rather than from the event
            // argument.
            ChampionVO selected = (list_champions.GetItemByDataIndex(list_champions.SelectedIndex) as TeamSelectionChampionPortrait).ChampionVO;        


            // Fills the skill icon and description from the selected champion.
            mc_leaderSkill.Element = selected.Element;
            mc_leaderSkill.IsLeader = true;
            tf_leaderSkillValue.Text = selected.GetLeaderSkillDescriptionText();
        }

        #endregion
    }
}
