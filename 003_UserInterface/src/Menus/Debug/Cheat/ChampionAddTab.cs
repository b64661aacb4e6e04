/*
 * A debug cheat tab that grants champions to the account: one selected champion, every hero, or
 * only heroes the inventory bridge treats as MOBA-compatible. Init puts a tier filter inside the
 * inherited tier filter button and adds two bulk buttons. InitSubMenu builds a sub-menu holding
 * the single Add button. Each button handler opens a named throbber transaction and calls a debug
 * method on the inventory bridge with a callback, and that callback ends the transaction of the
 * same name. RefreshData reloads the champion list through the bridge using the current filter and
 * resizes the list to match.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Controls.Background;
using UserInterface.Controls.CommonButtons;
using UserInterface.Controls.StarComponent;
using UserInterface.Controls.Throbber;

namespace UserInterface.Menus.Debug.Cheat
{
    /// <summary>
    /// Members used here but not declared, such as _targetChampion, _inventoryBridge,
    /// list_champions, mc_content and mc_subMenu, come from the base tab.
    /// </summary>
    internal class ChampionAddTab : AbstractChampionTab, IFastAccess
    {
        #region Components
        protected SimpleButton btn_add;
        protected SimpleButton btn_addAll;
        protected SimpleButton btn_addMobaChamps;
        #endregion

        #region Constructor

        public ChampionAddTab()
        {
            Name = "mc_championEditTab";
        }

        protected override void Init()
        {
            base.Init();

            // The star filter is a child of btn_tierFilter's content, so X 64 and Y 50 are
            // relative to that button; TierMax caps it at five tiers.
            list_tierFilter = new LinearStarComponent(61, true, false);
            list_tierFilter.Name = "list_tierFilter";
            list_tierFilter.X = 64;
            list_tierFilter.Y = 50;
            list_tierFilter.TierMax = 5;
            list_tierFilter.HitRect = new Rectangle(0f, 0f, 1f, 1f);
            btn_tierFilter.Content.AddChild(list_tierFilter);

            // The two bulk buttons share Y 1060 and 60% scale, with this one at X 1430 to the left
            // of Take All at X 1730.
            btn_addMobaChamps = new SimpleButton(Assets.commonButton.btn_large_red);
            btn_addMobaChamps.Name = "btn_takeAll";
            btn_addMobaChamps.Label = "Add Moba Champs";
            btn_addMobaChamps.X = 1430;
            btn_addMobaChamps.Y = 1060;
            btn_addMobaChamps.ScaleX = 0.6f;
            btn_addMobaChamps.ScaleY = 0.6f;
            mc_content.AddChild(btn_addMobaChamps);

            btn_addAll = new SimpleButton(Assets.commonButton.btn_large_red);
            btn_addAll.Name = "btn_addAll";
            btn_addAll.Label = "Take All";
            btn_addAll.X = 1730;
            btn_addAll.Y = 1060;
            btn_addAll.ScaleX = 0.6f;
            btn_addAll.ScaleY = 0.6f;
            mc_content.AddChild(btn_addAll);
        }

        protected override void InitSubMenu()
        {
            base.InitSubMenu();

            // Draw runs before X is set so that Width is the drawn width; X then shifts the
            // background left by half that width, plus 10.
            var bg = new TooltipBackground(290, 105, 15, 15, 0x88000000, 0xAAFFFFFF, 2f, TooltipBackground.Pivot.LEFT, 20f,20f,0.5f);
            bg.Name = "mc_background";
            bg.Draw();
            bg.X = -bg.Width * 0.5f + 10f;
            mc_subMenu.AddChild(bg);


            btn_add = new SimpleButton(Assets.commonButton.btn_large_blue, true);
            btn_add.Name = "btn_add";
            btn_add.Label = "Add";
            btn_add.AssetBackground.ScaleX = 0.6f;
            btn_add.AssetBackground.ScaleY = 0.6f;
            btn_add.Center();
            btn_add.Y = 50;
            mc_subMenu.AddChild(btn_add);

            // The sub-menu is attached to the tab itself, not to mc_content, so the
            // RemoveAllChildren call in Destroy does not detach it.
            AddChild(mc_subMenu);
        }

        protected override void Destroy()
        {
            // Content children are cleared before the base teardown runs.
            mc_content.RemoveAllChildren();

            base.Destroy();
        }
        #endregion

        #region Event Handlers

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // The same method groups must be removed in UnregisterEventListeners, otherwise the
            // buttons keep calling into a torn-down tab.
            btn_add.TouchEnd += OnAddBtnTouchEnd;
            btn_addAll.TouchEnd += OnAddAllTouchEnd;
            btn_addMobaChamps.TouchEnd += OnAddMobaChampsTouchEnd;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_add.TouchEnd -= OnAddBtnTouchEnd;
            btn_addAll.TouchEnd -= OnAddAllTouchEnd;
            btn_addMobaChamps.TouchEnd -= OnAddMobaChampsTouchEnd;
        }

        private void OnAddBtnTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // With no champion selected the tap does nothing and no throbber transaction starts.
            if (_targetChampion == null)
            {
                return;
            }
            var t = Root.GetControl<Throbber>();
            // The transaction name must match the one ended in OnDebugChampionAdded, or the
            // throbber never closes.
            t.TransactionBegin("CheatAddChampion", null, true);

            _inventoryBridge.DebugAddChampion(_targetChampion.HeroID, OnDebugChampionAdded);
            // The selection is cleared at once, before the server response arrives, so a second
            // tap does nothing until a new champion is picked.
            _targetChampion = null;
            list_champions.SelectedIndex = -1;
        }

        private void OnDebugChampionAdded(Game.UserInterfaceRequestResponse obj)
        {
            // The null-conditional skips ending the transaction if the tab has no Root by the time
            // the response comes back.
            Root?.GetControl<Throbber>().TransactionEnd("CheatAddChampion");
        }

        private void OnAddAllTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            var t = Root.GetControl<Throbber>();
            t.TransactionBegin("CheatAddAllChampions", null, true);
            // Unlike Add, this needs no selection; the bridge adds every hero and the callback
            // closes the throbber.
            _inventoryBridge.DebugAddAllHeroes(OnAllChampionsAdded);
        }

        private void OnAllChampionsAdded(Game.UserInterfaceRequestResponse obj)
        {
            Root?.GetControl<Throbber>().TransactionEnd("CheatAddAllChampions");
        }

        private void OnAddMobaChampsTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            var t = Root.GetControl<Throbber>();
            t.TransactionBegin("CheatAddMobaChampions", null, true);
            _inventoryBridge.DebugAddAllMOBACompatibleHeroes(OnMobaChampionsAdded);
        }

        private void OnMobaChampionsAdded(Game.UserInterfaceRequestResponse obj)
        {
            Root?.GetControl<Throbber>().TransactionEnd("CheatAddMobaChampions");
        }

        public override void RefreshData()
        {
            // The list is replaced rather than merged, and ItemCount is set from its new count so
            // the list shows one row per champion.
            _championList = _inventoryBridge.DebugGetAllChampions(_championFilter);

            list_champions.ItemCount = _championList.Count;
        }
        #endregion
    }
}
