/*
 * Displays an adventure's missions as nodes on a horizontally scrolling map and reveals the path
 * between unlocked missions. Show calls RefreshDisplay, which rebuilds one AdventureMapNode per
 * mission and one AdventureMapPathway per consecutive pair from ScenarioVO and AdventureMapVO. It
 * then calls DrawPathways, which strokes quadratic Bezier curves into a mask so the "on" path
 * image shows only along reached segments. On a mission newly reached, it animates that one
 * segment through a tween instead. Menu state is read and changed only through the
 * GetCurrentMenuState and UpdateMenuState delegates, which are also handed to every node and
 * pathway. When cheat menus are enabled, an edit mode shows the whole path and the pathway
 * handles. The FastAccess region maps member names to numeric tokens and reads or writes the
 * matching members by token.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Flash.Display;

using Game;

using UserInterface.Assets;
using UserInterface.Config;

using UserInterface.Controls.CommonButtons;
using UserInterface.Bridges;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Gameplay;

using UserInterface.Components;
using UserInterface.Menus.SOLO.Adventure.Controls;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.VFX;

using UserInterface;

using Vector2 = Ixtarex.Engine.UI.Flash.Geom.Vector2;

namespace UserInterface.Menus.SOLO.Adventure
{
    /// <summary>
    /// The map displaying the missions of an adventure
    /// </summary>
    public class AdventureMap : ContainerBase, IFastAccess
    {
        /// <summary>
        /// The function to call when trying to vehange the current selected menu state
        /// </summary>
        internal UpdateMenuState UpdateMenuState { get; set; }

        /// <summary>
        /// The function to call when getting the current menu state from the parent
        /// </summary>
        internal GetCurrentMenuState GetCurrentMenuState { get; set; }

        /// <summary>
        /// Supplies the ordered mission list that becomes the nodes. Both RefreshDisplay and
        /// DrawPathways do nothing while this or AdventureMapVO is null.
        /// </summary>
        public ScenarioVO ScenarioVO { get; set; }

        public AdventureMapVO AdventureMapVO { get; set; }

        /// <summary>
        /// Cast to int, this indexes each mission's Difficulties list. It is also passed to the
        /// mission-history calls in DrawPathways.
        /// </summary>
        public Difficulty Difficulty { get; set; }

        /// <summary>
        /// Duration passed to TweenLite.To when a newly reached segment is revealed. It defaults to
        /// 1400 in the tween's own time unit.
        /// </summary>
        private int _pathAnimationDuration { get; set; } = 1400;
        public ScrollPaneBase BackgroundPane
        {
            get { return mc_backgroundPane; }
            private set { }
        }
        private ScrollPaneBase mc_backgroundPane;
        private AssetBase mc_background;
        private AssetBase mc_pathwayBgOn;
        private AssetBase mc_pathwayBgOff;
        /// <summary>
        /// DrawPathways and OnPathwayUpdate stroke lines into this sprite's graphics. Because it
        /// masks mc_pathwayBgOn, only the stroked band of the "on" path image is visible.
        /// </summary>
        private Sprite mc_pathwayMask;
        /// <summary>
        /// Parent of the AdventureMapPathway controls. It is visible only in edit mode.
        /// </summary>
        private Sprite mc_pathwaysHolder;
        /// <summary>
        /// Taken from mc_nodes and re-added straight to the pane content after it, so the node
        /// sprites sit above the backgrounds and pathways.
        /// </summary>
        private Sprite mc_nodesHolder;
        private AdventureListNode mc_nodes;
        public AdventureListNode ListMissions => mc_nodes;
        /// <summary>
        /// Kept in mission order, with the same count as ScenarioVO.Missions after a full rebuild.
        /// list_pathways is one shorter: entry i-1 joins node i-1 to node i.
        /// </summary>
        private List<AdventureMapNode> list_nodes;
        private List<AdventureMapPathway> list_pathways;
        private SimpleButton btn_edit;
        private SimpleButton btn_clipboard;
        /// <summary>
        /// A 1-based node position, where -1 means nothing is selected. GetCurrentMissionIndex is
        /// 0-based by contrast.
        /// </summary>
        private int currentlySelectedNode = -1;

        /// <summary>
        /// The segment currently being drawn, laid out as [axis, 0, point]: axis 0 is X and axis 1
        /// is Y; points 0, 1 and 2 are start, control and end. InitBezierProp overwrites it for
        /// each segment, and GetNextPos reads it.
        /// </summary>
        private float[,,] beziers;

        /// <summary>
        /// Set by DrawPathways to the node that just played its completion effect. It keeps its
        /// last value otherwise.
        /// </summary>
        public AdventureMapNode PrevNode;

        public AdventureMap()
        {

        }

        /// <summary>
        /// Builds the pane content in stacking order: background, "off" path, masked "on" path, the
        /// mask, the pathway handles, the node list, then the node sprites on top.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            mc_backgroundPane = new ScrollPaneBase();
            mc_backgroundPane.Name = "mc_backgroundPane";
            // The pane scrolls horizontally only, with a strong throw. RefreshDisplay can later
            // turn scrolling off when the background fits the screen.
            mc_backgroundPane.ThrowMultiplier = 10.0f;
            mc_backgroundPane.ScrollVertically = false;
            mc_backgroundPane.Y = 0;

            var mc_mask = mc_backgroundPane.GetChildByName("mc_mask") as Sprite;
            mc_mask.Width = Global.Master.Width;
            mc_mask.Height = Global.Master.Height;

            var mc_bounds = mc_backgroundPane.GetChildByName("mc_bounds") as Sprite;
            mc_bounds.Y = 0;
            mc_bounds.Width = Global.Master.Width;
            mc_bounds.Height = Global.Master.Height;
            // The bounds sprite matches the master size and stays visible at near-zero alpha, so
            // it is present without showing.
            mc_bounds.Alpha = 0.0001f;
            mc_bounds.Visible = true;

            mc_mask.MouseChildren = false;
            mc_mask.MouseEnabled = false;
            mc_backgroundPane.AddChild(mc_mask);

            // The content is not clipped by mc_mask. That sprite stays as a transparent,
            // non-interactive child of the pane.
            mc_backgroundPane.Content.Mask = null;
            mc_mask.Alpha = 0;

            // Index 0 places the pane behind every other child of this container, including the
            // edit buttons.
            AddChildAt(mc_backgroundPane, 0);

            // Background (Purple or Blue, etc.)
            mc_background = new AssetBase();
            mc_background.Name = "mc_background";
            mc_backgroundPane.Content.AddChild(mc_background);

            // Main pathway (One for display under everyhting else)
            mc_pathwayBgOff = new AssetBase();
            mc_pathwayBgOff.Name = "mc_pathwayBgOff";
            mc_backgroundPane.Content.AddChild(mc_pathwayBgOff);

            // Main pathway (One displayed over
            mc_pathwayBgOn = new AssetBase();
            mc_pathwayBgOn.Name = "mc_pathwayBgOn";
            mc_backgroundPane.Content.AddChild(mc_pathwayBgOn);

            // Pathway mask used to reveal a pathway
            mc_pathwayMask = new Sprite();
            mc_pathwayMask.Name = "mc_pathwayMask";
            mc_pathwayMask.MouseChildren = false;
            mc_pathwayMask.MouseEnabled = false;
            mc_backgroundPane.Content.AddChild(mc_pathwayMask);
            // With this mask set, mc_pathwayBgOn draws only where mc_pathwayMask has strokes.
            mc_pathwayBgOn.Mask = mc_pathwayMask;

            // Pathways holder
            mc_pathwaysHolder = new Sprite();
            mc_pathwaysHolder.Name = "mc_pathwaysHolder";
            mc_backgroundPane.Content.AddChild(mc_pathwaysHolder);

            // Missions display
            mc_nodes = new AdventureListNode();
            mc_nodes.Name = "mc_nodes";
            mc_backgroundPane.Content.AddChild(mc_nodes);

            // Missions holder
            mc_nodesHolder = mc_nodes.GetChildByName("holder") as Sprite;
            mc_nodesHolder.Name = "mc_nodesHolder";
            mc_backgroundPane.Content.AddChild(mc_nodesHolder);

            // Adventure edit button
            btn_edit = new SimpleButton(commonButton.btn_large_blue);
            btn_edit.Name = "btn_edit";
            btn_edit.ScaleX = btn_edit.ScaleY = 0.5f;
            btn_edit.X = 50;
            btn_edit.Y = 950;
            // Both buttons are always created, so the listeners registered later have targets.
            // They are added to the display only when the profile shows cheat menus.
            if (Root.Profile.ShowCheatMenus) { mc_content.AddChild(btn_edit); }

            btn_clipboard = new SimpleButton(commonButton.btn_large_blue);
            btn_clipboard.Name = "btn_clipboard";
            btn_clipboard.X = 1650;
            btn_clipboard.Y = 930;
            btn_clipboard.Label = "Copy data to Clipboard";
            if (Root.Profile.ShowCheatMenus) { mc_content.AddChild(btn_clipboard); }
        }

        protected override void Destroy()
        {
            // Stops the path reveal tween, which uses this object as its cancellation token, so
            // OnPathwayUpdate is not called after teardown. It then drops the delegates from the
            // parent.
            TweenMax.KillAllByCancelationToken(this);
            UpdateMenuState = null;
            GetCurrentMenuState = null;
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // Listeners are attached even when the buttons are not displayed.
            btn_edit.TouchEnd += EditBtnTouchEndHandler;
            btn_clipboard.TouchEnd += ClipboardBtnTouchEndHandler;
        }
        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_edit.TouchEnd -= EditBtnTouchEndHandler;
            btn_clipboard.TouchEnd -= ClipboardBtnTouchEndHandler;
        }

        /// <summary>
        /// Builds one tab-separated line per node: the node X and Y, then the incoming pathway's X
        /// and Y. The first node has no incoming pathway and gets -1 -1. For example, two nodes
        /// give "10\t20\t-1\t-1\n30\t40\t25\t5".
        /// </summary>
        private void ClipboardBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            string str = "";

            for (int i = 0, length = list_nodes.Count; i < length; ++i)
            {
                AdventureMapNode node = list_nodes[i];
                if (i > 0)
                {
                    AdventureMapPathway pathway = list_pathways[i - 1];
                    str += $"{node.X}\t{node.Y}\t{pathway.X}\t{pathway.Y}\n";
                }
                else
                {
                    str += $"{node.X}\t{node.Y}\t-1\t-1\n";
                }
            }
            // Removes the final newline so the text ends on the last node's line.
            str = str.Substring(0, str.Length - 1);
        }

        private void EditBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            // Toggles only between NORMAL_IDLE and EDIT_IDLE. Any other state, or a null result
            // when no delegate is set, leaves everything unchanged.
            AdventureMenuState? state = GetCurrentMenuState?.Invoke();
            switch (state)
            {
                case AdventureMenuState.NORMAL_IDLE:
                    UpdateMenuState?.Invoke(AdventureMenuState.EDIT_START, null);
                    btn_edit.Label = "Edit Mode: On";
                    // Edit mode locks scrolling so nodes and pathways can be dragged without
                    // moving the map.
                    mc_backgroundPane.IsLocked = true;
                    btn_clipboard.Visible = true;
                    mc_pathwaysHolder.Visible = true;
                    // Without the mask the whole "on" path shows, including segments to locked
                    // missions.
                    mc_pathwayBgOn.Mask = null;
                    DrawPathways();
                    break;
                case AdventureMenuState.EDIT_IDLE:
                    btn_edit.Label = "Edit Mode: Off";
                    UpdateMenuState?.Invoke(AdventureMenuState.NORMAL_IDLE, null);
                    mc_backgroundPane.IsLocked = false;
                    btn_clipboard.Visible = false;
                    mc_pathwaysHolder.Visible = false;
                    // The mask is redrawn for normal mode before it is reattached, so it already
                    // covers only the reached segments when the "on" image is clipped again.
                    DrawPathways();
                    mc_pathwayBgOn.Mask = mc_pathwayMask;
                    break;
            }
        }

        /// <summary>
        /// Returns the index of the current mission. Will return -1 if none is found
        /// </summary>
        /// <returns></returns>
        public int GetCurrentMissionIndex()
        {
            // A 0-based position in list_nodes, which follows mission order, not the Y-sorted
            // display order.
            return list_nodes.FindIndex(x => x.IsCurrentMission);
        }

        public override void Show()
        {
            base.Show();
            // RefreshDisplay must run first, because DrawPathways reads list_nodes, list_pathways
            // and the node positions it builds.
            RefreshDisplay();
            DrawPathways();
        }

        public void HideNodeVFXs()
        {
            // The null check makes this a no-op before the first RefreshDisplay has built the
            // list.
            list_nodes?.ForEach(x => x.HideVFXs());
        }

        public void ShowNodeVFXs()
        {
            list_nodes?.ForEach(x => x.ShowVFXs());
        }

        /// <summary>
        /// Handed to every node and pathway as their UpdatePathways callback, so moving one redraws
        /// the mask.
        /// </summary>
        private void UpdatePathways()
        {
            DrawPathways();
        }

        private void DrawPathways()
        {
            // The child-count check ensures list_nodes[0] exists.
            if (ScenarioVO != null && AdventureMapVO != null && mc_nodesHolder.NumChildren > 0)
            {
                GameplayBridge gameBridge = Root.GetBridge<GameplayBridge>();

                Graphics graphics = mc_pathwayMask.Graphics;
                graphics.Clear();
                // A wide 100-unit stroke, so the revealed band of the "on" image is that wide
                // along each curve.
                graphics.LineStyle(0xFFFF0000u, 100);
                graphics.EnableAntiAliasing = true;

                AdventureMapNode prevNode;
                AdventureMapNode node = list_nodes[0];

                // The pen starts at the first node, and each segment then continues from where the
                // last one ended.
                graphics.MoveTo(node.X, node.Y);

                // This is invoked without a null check, so GetCurrentMenuState must be set before
                // pathways are drawn.
                AdventureMenuState adventureMenuState = GetCurrentMenuState.Invoke();

                for (int i = 1; i < list_nodes.Count; i++)
                {
                    prevNode = node;
                    node = list_nodes[i];

                    // In normal mode, drawing stops at the first locked mission, so later segments
                    // stay hidden. In edit mode every segment is drawn.
                    if (!node.IsUnlockedMission &&
                        adventureMenuState == AdventureMenuState.NORMAL_IDLE)
                    {
                        break;
                    }

                    AdventureMapPathway pathway = list_pathways[i - 1];

                    // The curve goes from the previous node to this node, with the pathway's
                    // position as the control point.
                    InitBezierProp(prevNode.X, prevNode.Y, new float[2, 2] { { pathway.X, pathway.Y }, { node.X, node.Y } });

                    // Liks to missions not completed by user
                    if (node.IsCurrentMission &&
                        adventureMenuState == AdventureMenuState.NORMAL_IDLE &&
                        gameBridge.IsNewMission(LevelType.SP_ADVENTURE, ScenarioVO.ScenarioID, node.MissionVO.Mission, Difficulty) &&
                        !gameBridge.Profile.DebugProgressionUnlocked)
                    {
                        // Recording the mission in history makes the next draw treat it as not
                        // new, so this segment is drawn complete instead of animated again.
                        gameBridge.AddScenarioMissionHistory(LevelType.SP_ADVENTURE, ScenarioVO.ScenarioID, node.MissionVO.Mission, Difficulty);

                        // The tween drives only OnPathwayUpdate, which extends the line from the
                        // previous node along the current beziers as the ratio grows.
                        TweenLite.To(this, _pathAnimationDuration, new TweenLiteArgs(
                            onUpdate: OnPathwayUpdate,
                            cancellationToken: this));

                        // When the previous mission is repeatable, the reveal runs but its
                        // completion effect and PrevNode update are skipped.
                        if (prevNode.MissionVO.IsRepeatable)
                        {
                            break;
                        }

                        // Picks the completion effect file by the previous node's colour, using
                        // the purple effect for yellow nodes.
                        string temp = prevNode.AdventureMapNodeVO.NodeColor == "yellow" ? "purple" : prevNode.AdventureMapNodeVO.NodeColor;

                        prevNode.PlayVFX($"3d/VFX/menus/worldmap/vfx_menus_worldmap_complete_{temp}.bdae", -22.0f, 5, 90, 0, 0);
                        prevNode.AssetDisc.Visible = false;

                        this.PrevNode = prevNode;

                        // Breaking here keeps beziers holding this segment while the tween reads
                        // it; a later segment would overwrite it.
                        break;
                    }
                    else // Display a complete path
                    {
                        // Approximates the curve with ten straight pieces at t = 0.1, 0.2 … 1.0.
                        // The last piece lands exactly on the node through GetNextPos's n == 1
                        // case.
                        for (int j = 1; j < 11; j++)
                        {
                            Vector2 point = GetNextPos(j * 0.1f);
                            graphics.LineTo(point.X, point.Y);
                        }
                    }
                }
            }
        }

        private void OnPathwayUpdate(ITween tween, object param)
        {
            // The tween's Ratio is used directly as the Bezier parameter, so the line grows from
            // start to end over the duration.
            TweenLite t = tween as TweenLite;
            Graphics graphics = mc_pathwayMask.Graphics;
            Vector2 nextPoint = GetNextPos(t.Ratio);
            graphics.LineTo(nextPoint.X, nextPoint.Y);
        }

        public void UpdateSelection(int index)
        {
            // Converts the 1-based index to a list position. For example, index 3 selects
            // list_nodes[2], and -1 only clears the old selection.
            if (currentlySelectedNode != -1)
            {
                list_nodes[currentlySelectedNode - 1].Deselect();
            }

            currentlySelectedNode = index;

            if (currentlySelectedNode != -1)
            {
                list_nodes[currentlySelectedNode - 1].Select();
            }
        }

        private void RefreshDisplay()
        {
            if (ScenarioVO != null && AdventureMapVO != null)
            {
                // Removes all children from the container
                mc_nodesHolder.RemoveAllChildren();
                // Both holders are emptied before nodes and pathways are rebuilt, so repeated
                // refreshes do not stack duplicates.
                mc_pathwaysHolder.RemoveAllChildren();

                mc_background.LoadBitmap(AdventureMapVO.BackgroundImg);
                mc_background.Y = -30;

                mc_pathwayBgOff.LoadBitmap(AdventureMapVO.PathOffImg);
                mc_pathwayBgOn.LoadBitmap(AdventureMapVO.PathOnImg);
                // The "on" and "off" path images share one offset so they overlay exactly.
                mc_pathwayBgOff.X = AdventureMapVO.PathOffsetX;
                mc_pathwayBgOff.Y = AdventureMapVO.PathOffsetY;
                mc_pathwayBgOn.X = AdventureMapVO.PathOffsetX;
                mc_pathwayBgOn.Y = AdventureMapVO.PathOffsetY;

                // Sorted order for display
                List<AdventureMapNode> displayList = new List<AdventureMapNode>();

                // mc_nodes receives the same list instance, so it sees the nodes as they are added
                // below.
                mc_nodes.NodeList = list_nodes = new List<AdventureMapNode>();
                list_pathways = new List<AdventureMapPathway>();

                int numMissions = ScenarioVO.Missions.Length;

                for (int i = 0; i < numMissions; i++)
                {
                    MissionVO missionVo = ScenarioVO.Missions[i];

                    var node = AddMissionNode(missionVo);

                    // A null node stops the rebuild there. This happens when difficulty data is
                    // invalid or a mission has no map entry, and the remaining missions are not
                    // added.
                    if (node == null)
                    {
                        return;
                    }

                    displayList.Add(node);
                    list_nodes.Add(node);

                    // The pathway for mission i joins it to mission i-1, which keeps
                    // list_pathways[i-1] aligned with list_nodes[i].
                    if (i > 0)
                    {
                        list_pathways.Add(AddMissionPathway(ScenarioVO.Missions[i - 1], missionVo));
                    }
                }

                // Sorting by map Y adds lower nodes later, so they stack above higher ones where
                // they overlap.
                displayList.Sort((x, y) => x.AdventureMapNodeVO.Y.CompareTo(y.AdventureMapNodeVO.Y));

                foreach (AdventureMapNode node in displayList)
                {
                    mc_nodesHolder.AddChild(node);
                    node.Show();
                }

                // Brings the edit button label, the clipboard button, the mask and the handle
                // visibility in line with the current state after the rebuild.
                AdventureMenuState? state = GetCurrentMenuState?.Invoke();

                btn_edit.Label = state == AdventureMenuState.EDIT_IDLE ? "Edit Mode: On" : "Edit Mode: Off";
                btn_clipboard.Visible = state == AdventureMenuState.EDIT_IDLE;
                mc_pathwayBgOn.Mask = state == AdventureMenuState.EDIT_IDLE ? null : mc_pathwayMask;
                mc_pathwaysHolder.Visible = state == AdventureMenuState.EDIT_IDLE;

                // When the background is no wider than the master width, the pane stops scrolling
                // and throwing.
                if (mc_background.Width <= Global.Master.Width)
                {
                    mc_backgroundPane.ThrowMultiplier = 0.0f;
                    mc_backgroundPane.ScrollVertically = false;
                    mc_backgroundPane.ScrollHorizontally = false;
                }
            }
        }

        private AdventureMapPathway AddMissionPathway(MissionVO firstMissionVo, MissionVO secondMissionVo)
        {
            // Map entries are matched to missions by mission id. A missing entry for either end
            // yields no pathway.
            AdventureMapNodeVO firstAdventureMapNodeVo = AdventureMapVO.MapNodes.Find(x => x.Mission == firstMissionVo.Mission);
            AdventureMapNodeVO secondAdventureMapNodeVo = AdventureMapVO.MapNodes.Find(x => x.Mission == secondMissionVo.Mission);

            AdventureMapPathway pathway = null;

            if (firstAdventureMapNodeVo != null &&
                secondAdventureMapNodeVo != null)
            {
                pathway = new AdventureMapPathway();
                pathway.Name = "pathway_mission" + secondAdventureMapNodeVo.Mission;
                pathway.FirstAdventureMapNodeVO = firstAdventureMapNodeVo;
                pathway.SecondAdventureMapNodeVO = secondAdventureMapNodeVo;
                pathway.AdventureMapVO = AdventureMapVO;
                pathway.ScenarioVO = ScenarioVO;
                pathway.MissionVO = secondMissionVo;
                // The pathway carries the destination mission's data for the selected difficulty.
                pathway.DifficultyVO = secondMissionVo.Difficulties[(int)Difficulty];
                // The parent's delegates are shared, so a pathway can change the menu state and
                // trigger a redraw.
                pathway.UpdateMenuState = UpdateMenuState;
                pathway.GetCurrentMenuState = GetCurrentMenuState;
                pathway.UpdatePathways = UpdatePathways;

                mc_pathwaysHolder.AddChild(pathway);
                pathway.Show();
            }

            return pathway;
        }

        private AdventureMapNode AddMissionNode(MissionVO missionVo)
        {
            // The map entry is looked up before the difficulty check, but it is used only after
            // that check passes.
            AdventureMapNodeVO adventureMapNodeVo = AdventureMapVO.MapNodes.Find(x => x.Mission == missionVo.Mission);

            // This requires an entry for the current difficulty. With difficulty index 2,
            // Difficulties must hold at least 3 items.
            if (missionVo.Difficulties == null || missionVo.Difficulties.Count <= (int)Difficulty)
            {
                // can happen when patch is refused and the launcer still run but data not correct anymore
                Root.UnknownAlert(false);
                Root.MenuStack.PopAllAbove(Root.RootClass);
                return null;
            }

            AdventureMapNode node = null;

            // With no map entry for the mission, no node is created and the caller receives null.
            if (adventureMapNodeVo != null)
            {
                node = new AdventureMapNode();
                node.Name = "node_mission" + adventureMapNodeVo.Mission;
                node.AdventureMapNodeVO = adventureMapNodeVo;
                node.AdventureMapVO = AdventureMapVO;
                node.ScenarioVO = ScenarioVO;
                node.MissionVO = missionVo;
                node.DifficultyVO = missionVo.Difficulties[(int)Difficulty];
                node.UpdateMenuState = UpdateMenuState;
                node.GetCurrentMenuState = GetCurrentMenuState;
                node.UpdatePathways = UpdatePathways;
            }

            return node;
        }

        protected void InitBezierProp(float startX, float startY, float[,] beziers)
        {
            // Stores the three points as [axis, point] before reshaping them into the beziers
            // field.
            float[,] pointsA = new float[2, 3];
            pointsA[0, 0] = startX;
            pointsA[1, 0] = startY;
            pointsA[0, 1] = beziers[0, 0];
            pointsA[1, 1] = beziers[0, 1];
            pointsA[0, 2] = beziers[1, 0];
            pointsA[1, 2] = beziers[1, 1];

            // The middle dimension has size 1, so every read uses index 0 there.
            this.beziers = new float[2, 1, 3]{{{ pointsA[0, 0], pointsA[0, 1], pointsA[0, 2] }},
                                              {{ pointsA[1, 0], pointsA[1, 1], pointsA[1, 2] }}};
        }

        private Vector2 GetNextPos(float n)
        {
            Vector2 r = new Vector2();

            // At exactly 1 the end point is returned as stored, so the curve closes on the node's
            // coordinates.
            if (n == 1)
            {
                r.X = beziers[0, 0, 2];
                r.Y = beziers[1, 0, 2];
            }
            else
            {
                // This is the quadratic Bezier (1-n)²P0 + 2n(1-n)P1 + n²P2, rearranged around P0.
                // With X points 0, 100 and 200 at n = 0.5, the result is 0 + 0.5·(2·0.5·100 +
                // 0.5·200) = 100.
                r.X = beziers[0, 0, 0] + n * (2 * (1 - n) * (beziers[0, 0, 1] - beziers[0, 0, 0]) + n * (beziers[0, 0, 2] - beziers[0, 0, 0]));
                r.Y = beziers[1, 0, 0] + n * (2 * (1 - n) * (beziers[1, 0, 1] - beziers[1, 0, 0]) + n * (beziers[1, 0, 2] - beziers[1, 0, 0]));
            }

            return r;
        }

        #region FastAccess

        /// <summary>
        /// Filled on the first call to amt. It maps a (type, member name) key to that member's
        /// token from 1 to 22.
        /// </summary>
        private static global::System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
        
        void IFastAccess.SetFastValue( int token, int level, object value )
        {
            // Level 0 addresses this class's members. Any higher level is forwarded to the base
            // class with level reduced by one.
            if(level != 0)
            {
                base.__n93c51a8a61f0a7dde6eca4fe( token, level-1, value );
            }
            else switch(token)
            {
                // Token 22 is the read-only ListMissions, so setting it is accepted and does
                // nothing.
                case 22:
                    break;
                case 1:
                    PrevNode = (global::UserInterface.Menus.SOLO.Adventure.AdventureMapNode)value;
                    break;
                case 2:
                    mc_backgroundPane = (global::UserInterface.Components.ScrollPaneBase)value;
                    break;
                case 3:
                    mc_background = (global::UserInterface.Components.AssetBase)value;
                    break;
                case 4:
                    mc_pathwayBgOn = (global::UserInterface.Components.AssetBase)value;
                    break;
                case 5:
                    mc_pathwayBgOff = (global::UserInterface.Components.AssetBase)value;
                    break;
                case 6:
                    mc_pathwayMask = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                    break;
                case 7:
                    mc_pathwaysHolder = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                    break;
                case 8:
                    mc_nodesHolder = (global::Ixtarex.Engine.UI.Flash.Display.Sprite)value;
                    break;
                case 9:
                    mc_nodes = (global::UserInterface.Menus.SOLO.Adventure.Controls.AdventureListNode)value;
                    break;
                case 10:
                    list_nodes = (global::System.Collections.Generic.List<global::UserInterface.Menus.SOLO.Adventure.AdventureMapNode>)value;
                    break;
                case 11:
                    list_pathways = (global::System.Collections.Generic.List<global::UserInterface.Menus.SOLO.Adventure.AdventureMapPathway>)value;
                    break;
                case 12:
                    btn_edit = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                    break;
                case 13:
                    btn_clipboard = (global::UserInterface.Controls.CommonButtons.SimpleButton)value;
                    break;
                case 14:
                    // The value is unboxed, so it must be a boxed int or the cast throws.
                    currentlySelectedNode = (int)value;
                    break;
                case 15:
                    UpdateMenuState = (global::UserInterface.Menus.SOLO.Adventure.UpdateMenuState)value;
                    break;
                case 16:
                    GetCurrentMenuState = (global::UserInterface.Menus.SOLO.Adventure.GetCurrentMenuState)value;
                    break;
                case 17:
                    _pathAnimationDuration = (int)value;
                    break;
                case 18:
                    ScenarioVO = (global::UserInterface.Bridges.Mission.VO.ScenarioVO)value;
                    break;
                case 19:
                    AdventureMapVO = (global::UserInterface.Bridges.Mission.VO.AdventureMapVO)value;
                    break;
                case 20:
                    Difficulty = (global::Game.Difficulty)value;
                    break;
                case 21:
                    BackgroundPane = (global::UserInterface.Components.ScrollPaneBase)value;
                    break;
                default:
                    throw new FastAccessException( token );
            }
        }
        
        object IFastAccess.GetFastValue( int token, int level )
        {
            if(level != 0)
            {
                // Reads follow the same level rule as writes, forwarding higher levels to the base
                // class with level reduced by one.
                return base.__n7e112281d370f3d69a0cd4d1( token, level-1 );
            }
            else switch(token)
            {
                case 1:
                    return PrevNode;
                case 2:
                    return mc_backgroundPane;
                case 3:
                    return mc_background;
                case 4:
                    return mc_pathwayBgOn;
                case 5:
                    return mc_pathwayBgOff;
                case 6:
                    return mc_pathwayMask;
                case 7:
                    return mc_pathwaysHolder;
                case 8:
                    return mc_nodesHolder;
                case 9:
                    return mc_nodes;
                case 10:
                    return list_nodes;
                case 11:
                    return list_pathways;
                case 12:
                    return btn_edit;
                case 13:
                    return btn_clipboard;
                case 14:
                    return currentlySelectedNode;
                case 15:
                    return UpdateMenuState;
                case 16:
                    return GetCurrentMenuState;
                case 17:
                    return _pathAnimationDuration;
                case 18:
                    return ScenarioVO;
                case 19:
                    return AdventureMapVO;
                case 20:
                    return Difficulty;
                case 21:
                    return BackgroundPane;
                case 22:
                    return ListMissions;
                default:
                    throw new FastAccessException( token );
            }
        }
        
        /// <summary>
        /// Synchronized on a static method serializes calls, so the lazy map is built only once
        /// even under concurrent calls.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected static int amt( FastTokenKey fastTokenKey, int level )
        {
            // All 22 keys use this class's assembly-qualified type name, so only this class's own
            // member names resolve here.
            if (__FastAccessMap == null) {__FastAccessMap = new global::System.Collections.Generic.Dictionary<FastTokenKey, int>(22){{new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "PrevNode"), 1}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_backgroundPane"), 2}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_background"), 3}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_pathwayBgOn"), 4}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_pathwayBgOff"), 5}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_pathwayMask"), 6}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_pathwaysHolder"), 7}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_nodesHolder"), 8}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "mc_nodes"), 9}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "list_nodes"), 10}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "list_pathways"), 11}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "btn_edit"), 12}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "btn_clipboard"), 13}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "currentlySelectedNode"), 14}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "UpdateMenuState"), 15}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "GetCurrentMenuState"), 16}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "_pathAnimationDuration"), 17}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "ScenarioVO"), 18}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "AdventureMapVO"), 19}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "Difficulty"), 20}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "BackgroundPane"), 21}, {new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.Adventure.AdventureMap", "ListMissions"), 22}};}
            // A found token carries the level in bits 24 and up. For example, Difficulty at level
            // 2 gives 20 | (2 << 24) = 33554452. Names not found here are looked up through
            // ContainerBase.brj with level + 1.
            int token; if(!__FastAccessMap.TryGetValue(fastTokenKey, out token)) token = global::UserInterface.Components.ContainerBase.brj(fastTokenKey, level+1); else token |= level<<24;
            return token;
        }
        
        #endregion
    }
}
