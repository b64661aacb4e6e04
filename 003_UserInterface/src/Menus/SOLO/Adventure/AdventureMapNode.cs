/*
 * Draws one mission node on the adventure map (a disc image, a number, an optional upper disc,
 * VFX, 3D champion models, portraits and images) from the node, mission and difficulty value
 * objects. Show calls RefreshDisplay, which first releases the previous VFX and icons and then
 * rebuilds the visuals from the mission's unlocked and completed flags at the current difficulty.
 * Touch handlers play scale tweens on mc_discAnimationHolder. Through delegates supplied by the
 * owning menu, they either start the mission or, in edit mode, drag the node using stage-captured
 * touch events and then ask for the pathways to be redrawn. Every VFX comes from VfxManager and is
 * kept in list_vfxInstances until ReleaseVFX, Deselect or Dispose hands it back.
 */
namespace UserInterface.Menus.SOLO.Adventure
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Aspects;
    using Game;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.VFX;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Geom;
    using Ixtarex.Engine.UI.Flash.Media;
    using UserInterface.Bridges.Gameplay;
    using UserInterface.Bridges.Mission;
    using UserInterface.Bridges.Mission.VO;
    using UserInterface.Bridges.PlayerProfile;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Bridges.Sound;
    using UserInterface.Bridges.Tutorial;
    using UserInterface.Components;
    using UserInterface.Components.Interfaces;
    using UserInterface.Managers;
    using UserInterface.Utilities;

    using Colorize = UserInterface.Utilities.Colorize;
    using NodeAssetTrigger = Game.AdventureMapNodeAssetData.NodeAssetTrigger;
    using NodeAssetCategory = Game.AdventureMapNodeAssetData.NodeAssetCategory;

    /// <summary>
    ///     Represents a single node in the scenario mission map.
    /// </summary>
    public class AdventureMapNode : ContainerBase, IVFXPlayable
    {
        #region [Constants]

        /// <summary>
        /// The {0} slot takes the node number as two digits, so NodeNum 7 gives
        /// "menuWorldMap_v2/node_mission_07.png".
        /// </summary>
        private const string ICON_NUMBER_IMG_FORMAT_STRING = "menuWorldMap_v2/node_mission_{0}.png";
        /// <summary>
        /// The {0} slot takes the colour string built in RefreshDisplay, where yellow and purple
        /// are already mapped to "blue".
        /// </summary>
        private const string TEMPLATE_GLOW_VFX_STRING = "Templates/vfx/menus/worldmap/visual/v_vfx_menus_worldmap_progression_{0}_glow.tx";
        private const string TEMPLATE_NODE_VFX_STRING = "Templates/vfx/menus/worldmap/visual/v_vfx_menus_worldmap_progression_{0}_node.tx";

        #endregion

        #region [Delegates]

        /// <summary>
        /// The owning menu sets these callbacks. Every call goes through ?.Invoke, so a node with
        /// no callbacks never changes menu state or pathways, and GetCurrentMenuState then yields
        /// null, which matches no state.
        /// </summary>
        internal GetCurrentMenuState GetCurrentMenuState { get; set; }
        internal UpdateMenuState UpdateMenuState { get; set; }
        internal UpdatePathways UpdatePathways { get; set; }

        #endregion

        #region [Public Fields]

        /// <summary>
        /// When set, this replaces the measured bounds of mc_discAnimationHolder in the press and
        /// release offset maths.
        /// </summary>
        public Rectangle? AnimationBounds { get; set; }
        public bool AnimationEnabled { get; set; } = true;

        public ScenarioVO ScenarioVO { get; set; }
        public MissionVO MissionVO { get; set; }
        public AdventureMapVO AdventureMapVO { get; set; }
        public AdventureMapNodeVO AdventureMapNodeVO { get; set; }
        public DifficultyVO DifficultyVO { get; set; }
        public VFXManager VfxManager { get; set; }

        /// <summary>
        /// These durations are passed unchanged to TweenLite.To for the matching animation. Over
        /// reuses the press duration, because OverAnimation calls PressAnimation.
        /// </summary>
        public int PressAnimationDuration { get; set; } = 200;
        public int ReleaseAnimationDuration { get; set; } = 80;
        public int OverAnimationDuration { get; set; } = 200;
        public int OutAnimationDuration { get; set; } = 80;

        /// <summary>
        /// Press shrinks the disc to 95% and release grows it to 105%. Both scale around the disc's
        /// centre using the offsets computed in the animation methods.
        /// </summary>
        public float PressAnimationScale { get; set; } = .95f;
        public float ReleaseAnimationScale { get; set; } = 1.05f;

        public AssetBase AssetDisc
        {
            get { return this.mc_disc; }

            set { }
        }

        public bool IsCurrentMission
        {
            // True only while the mission is unlocked and not yet completed at the selected
            // difficulty level. RefreshDisplay, HideVFXs and ShowVFXs use this to decide whether
            // the disc is replaced by VFX.
            get { return this.MissionVO.Unlocked[(int)this.DifficultyVO.Level] && !this.MissionVO.IsCompleted[(int)this.DifficultyVO.Level]; }

            set { }
        }

        public bool IsUnlockedMission
        {
            get { return this.MissionVO.Unlocked[(int)this.DifficultyVO.Level]; }

            set { }
        }

        #endregion

        #region [Private Fields]

        /// <summary>
        /// Each animation method kills and clears all four of these before starting its own tween,
        /// so at most one of them runs at a time.
        /// </summary>
        private ITween tween_press;
        private ITween tween_release;
        private ITween tween_over;
        private ITween tween_out;

        private Sprite mc_discHolder;
        private WorldDisplay mc_discVfxHolder;
        private Sprite mc_discAnimationHolder;
        private AssetBase mc_disc;
        private AssetBase mc_upperDisc;
        private AssetBase mc_discNumber;
        private Sprite mc_iconsHolder;

        /// <summary>
        /// Holds the selection effect from Select. It is also in list_vfxInstances, so ReleaseVFX
        /// returns it as well.
        /// </summary>
        private VFX selectedVFX = null;
        private WorldDisplay mc_underBaseVfxHolder;
        private WorldDisplay mc_championModelHolder;
        private WorldDisplay mc_onIconVfxHolder;
        private WorldDisplay mc_underIconVfxHolder;
        /// <summary>
        /// Collects every VFX created by CreateVFX. The list's count also supplies the index in
        /// each new instance's name.
        /// </summary>
        private List<VFX> list_vfxInstances = new List<VFX>();

        #endregion

        #region [Lifeline & Event Listeners]

        /// <summary>
        ///     Initializes a new instance of the <see cref="AdventureMapNode"/> class.
        /// </summary>
        public AdventureMapNode()
        {
            // Children are added in drawing order, from the under-base VFX layer up to the on-icon
            // VFX layer. The disc holder and the disc VFX holder both sit inside
            // mc_discAnimationHolder, so the press and release tweens scale them together.
            this.mc_underBaseVfxHolder = new WorldDisplay { Name = "mc_underBaseVfxHolder" };
            this.mc_content.AddChild(this.mc_underBaseVfxHolder);

            this.mc_discAnimationHolder = new Sprite { Name = "mc_discAnimationHolder" };
            this.mc_content.AddChild(this.mc_discAnimationHolder);

            this.mc_discHolder = new Sprite { Name = "discHolder" };
            this.mc_discAnimationHolder.AddChild(this.mc_discHolder);

            this.mc_discVfxHolder = new WorldDisplay { Name = "mc_discVfxHolder" };
            this.mc_discAnimationHolder.AddChild(this.mc_discVfxHolder);

            this.mc_disc = new AssetBase { Name = "mc_disc" };
            this.mc_discHolder.AddChild(this.mc_disc);

            this.mc_upperDisc = new AssetBase { Name = "mc_upperDisc" };
            this.mc_discHolder.AddChild(this.mc_upperDisc);

            this.mc_discNumber = new AssetBase { Name = "mc_discNumber" };
            this.mc_discHolder.AddChild(this.mc_discNumber);

            this.mc_championModelHolder = new WorldDisplay { Name = "mc_championModelHolder" };
            this.mc_content.AddChild(this.mc_championModelHolder);

            this.mc_underIconVfxHolder = new WorldDisplay { Name = "mc_underIconVfxHolder" };
            this.mc_content.AddChild(this.mc_underIconVfxHolder);

            // Touch is disabled on the icons layer and its children, so portraits and images
            // placed there do not take the node's touch events.
            this.mc_iconsHolder = new Sprite { Name = "mc_iconsHolder", MouseChildren = false, MouseEnabled = false };
            this.mc_content.AddChild(this.mc_iconsHolder);

            this.mc_onIconVfxHolder = new WorldDisplay { Name = "mc_onIconVfxHolder" };
            this.mc_content.AddChild(this.mc_onIconVfxHolder);
        }

        protected override void Init()
        {
            base.Init();
            // The manager is taken from Root here. A later PlayVFX or Play3DCharacter call that
            // passes its own manager replaces it for all following calls.
            this.VfxManager = this.Root.VfxManager;
        }

        protected override void Destroy()
        {
            base.Destroy();
        }

        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();

            this.TouchBegin += this.TouchBeginHandler;
            this.TouchEnd += this.TouchEndHandler;
            this.TouchOver += this.TouchOverHandler;
            this.TouchOut += this.TouchOutHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();

            // The stage capture handlers are removed too, so that unregistering while a drag is
            // still running does not leave the stage calling back into this node.
            this.Stage.CaptureTouchMove -= this.StageTouchMoveHandler;
            this.Stage.CaptureTouchEnd -= this.StageTouchEndHandler;

            this.TouchBegin -= this.TouchBeginHandler;
            this.TouchEnd -= this.TouchEndHandler;
            this.TouchOver -= this.TouchOverHandler;
            this.TouchOut -= this.TouchOutHandler;
        }

        private void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.AnimationEnabled)
            {
                this.OverAnimation();
            }
        }

        private void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {
            if (this.AnimationEnabled)
            {
                this.OutAnimation();
            }
        }

        private void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {
            // In edit idle, a touch starts dragging. The menu is told the move has started, and
            // the stage capture events are subscribed so moves and the release are still seen
            // after the pointer leaves the node.
            if (this.GetCurrentMenuState?.Invoke() == AdventureMenuState.EDIT_IDLE)
            {
                this.UpdateMenuState?.Invoke(AdventureMenuState.EDIT_NODE_MOVING_START, null);
                this.Stage.CaptureTouchMove += this.StageTouchMoveHandler;
                this.Stage.CaptureTouchEnd += this.StageTouchEndHandler;
            }

            if (this.AnimationEnabled)
            {
                this.PressAnimation();
            }
        }

        private void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {
            // The stage point is converted into the parent's space and used directly as the node's
            // position, so the node's origin jumps to the pointer rather than keeping the grab
            // offset.
            var newPosition = this.Parent.GlobalToLocal(touchEvent.StagePos);
            this.X = newPosition.X;
            this.Y = newPosition.Y;
        }

        private void StageTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            this.Stage.CaptureTouchMove -= this.StageTouchMoveHandler;
            this.Stage.CaptureTouchEnd -= this.StageTouchEndHandler;

            // The stage handlers are always removed. Only when the menu has moved on to
            // EDIT_NODE_MOVING_RUN is the state returned to edit idle and the pathways redrawn, so
            // a touch without a move changes nothing else.
            if (this.GetCurrentMenuState?.Invoke() == AdventureMenuState.EDIT_NODE_MOVING_RUN)
            {

                this.UpdateMenuState?.Invoke(AdventureMenuState.EDIT_IDLE, null);
                this.UpdatePathways?.Invoke();
            }
        }

        private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            var menuState = this.GetCurrentMenuState?.Invoke();

            // Missions are launched only from the normal map or while a mission popup is open.
            // Edit states and a null state from a missing callback fall through to the release
            // animation.
            if (menuState == AdventureMenuState.NORMAL_IDLE || menuState == AdventureMenuState.MISSION_POPUP_IDLE)
            {
                // A completed mission can be entered again only when it is repeatable.
                if (!this.MissionVO.IsCompleted[(this.DifficultyVO.Level).ToInt()] || this.MissionVO.IsRepeatable)
                {
                    // Set Gameplay bridge to this mission
                    GameplayBridge.ScenarioID = this.ScenarioVO.ScenarioID;
                    GameplayBridge.MissionID = this.MissionVO.Mission;
                    GameplayBridge.Difficulty = this.DifficultyVO.Level;
                    // The bridge fields and the scenario game mode are set before any branch is
                    // taken. They are therefore set even when a Rewards node ends up opening
                    // nothing.
                    this.Root.ActiveGameMode = RootManager.MenuGameMode.Scenario;

                    var missionBridge = this.Root.GetBridge<MissionBridge>();

                    // A Rewards stage opens no popup. Only the current mission reacts: pending
                    // dialogs take priority, otherwise a claimable reward opens the chest, and if
                    // neither applies nothing happens.
                    if (this.DifficultyVO.StageType == StageType.Rewards)
                    {
                        if (this.IsCurrentMission)
                        {
                            if (missionBridge.HasNewDialog() && missionBridge.GetMissionDialogs().Count > 0)
                            {
                                this.UpdateMenuState?.Invoke(AdventureMenuState.DIALOG_START, null);
                            }
                            else if (missionBridge.IsMissionClaimable(this.ScenarioVO.ScenarioID,
                                this.MissionVO.Mission, this.DifficultyVO.Level))
                            {
                                this.UpdateMenuState?.Invoke(AdventureMenuState.OPEN_CHEST_START, null);
                            }
                        }
                    }
                    else
                    {
                        // Every other stage type plays the confirm sound and passes this node
                        // along with the popup request, so the menu knows which mission to show.
                        this.Root.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");
                        this.UpdateMenuState?.Invoke(AdventureMenuState.MISSION_POPUP_START, this);
                    }
                }
            }

            // The release bounce plays whatever the menu state was, including during an edit drag.
            if (this.AnimationEnabled)
            {
                this.ReleaseAnimation();
            }
        }

        public override void Show()
        {
            base.Show();
            this.RefreshDisplay();

            // When GetRoot returns null, this counts as no tutorial. During a tutorial the layer
            // that holds the Select highlight is hidden.
            var isTutorialRunning = this.GetRoot()?.GetBridge<TutorialBridge>().IsTutorialRunning ?? false;
            if (isTutorialRunning)
            {
                this.mc_underBaseVfxHolder.Visible = false;
            }
        }

        #endregion

        #region [Methods]

        /// <summary>
        ///     Returns the hit area of this map node as its local bounds.
        /// </summary>
        public override Rectangle UpdateLocalBounds()
        {
            // HitRect is set from the disc's bounds by RefreshDisplay for nodes that are not done.
            // A done node keeps whatever HitRect it had before.
            return this.HitRect;
        }

        public void Select()
        {
            // The selection effect plays on the lowest VFX layer at scale 100 without looping. If
            // no VfxManager is available, PlayVFX returns null and a later Deselect does nothing.
            this.selectedVFX = this.PlayVFX(
                "3d/VFX/menus/worldmap/vfx_menus_worldmap_selection.bdae",
                this.mc_underBaseVfxHolder,
                -13,
                -10,
                100,
                0,
                0,
                false);
        }

        public void Deselect()
        {
            // Removing the effect from list_vfxInstances after handing it back stops a later
            // ReleaseVFX from releasing the same instance a second time.
            if ((this.Stage != null) && (this.Root != null) && (this.VfxManager != null) && (this.selectedVFX != null))
            {
                this.VfxManager.ReleaseInstance(this.selectedVFX);
                this.mc_underBaseVfxHolder.RemoveChild(this.selectedVFX);
                this.list_vfxInstances.Remove(this.selectedVFX);

                this.selectedVFX = null;
            }
        }

        public VFX PlayVFX(string filename, WorldDisplay parent, float posX, float posY, float scale, float rotationX, float rotationY, bool loop, VFXManager vfxManager = null)
        {
            // A non-null vfxManager argument permanently replaces the stored manager, not just for
            // this call.
            this.VfxManager = vfxManager ?? this.VfxManager;

            VFX vfx = null;

            // Without a manager nothing is created and null is returned. With a null parent the
            // effect is still created and tracked, but it is not attached to anything.
            if (this.VfxManager != null)
            {
                vfx = this.CreateVFX(filename, posX, posY, scale, rotationX, rotationY, loop);
                vfx.Visible = true;
                parent?.AddChild(vfx);
            }

            return vfx;
        }

        public void PlayVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            // This overload always targets the on-icon layer, never loops, and discards the
            // created effect.
            this.PlayVFX(filename, mc_onIconVfxHolder, posX, posY, scale, rotationX, rotationY, false, vfxManager);
        }

        public void HideVFXs()
        {
            // This hides the parent layer of each VFX rather than the effect itself, so everything
            // else in those holders is hidden too. For the current mission the disc and upper
            // disc, which RefreshDisplay hid behind the effects, are shown again in their place.
            this.list_vfxInstances.ForEach(x => { ((DisplayObject)x.Parent).Visible = false; });

            if (this.IsCurrentMission)
            {
                this.mc_disc.Visible = true;
                this.mc_upperDisc.Visible = true;
            }
        }

        public void ShowVFXs()
        {
            // This reverses HideVFXs: the VFX layers are shown again, and for the current mission
            // the disc images are hidden so they do not show behind the effects.
            this.list_vfxInstances.ForEach(x => { ((DisplayObject)x.Parent).Visible = true; });

            // makes sure the disc was hidden by the assets
            if (this.IsCurrentMission)
            {
                this.mc_disc.Visible = false;
                this.mc_upperDisc.Visible = false;
            }
        }

        public void Play3DCharacter(string filename, WorldDisplay parent, float posX, float posY, float scale, float rotationX, float rotationY, VFXManager vfxManager = null)
        {
            this.VfxManager = vfxManager ?? this.VfxManager;
            // The model is created through the same path as effects, so it is tracked in
            // list_vfxInstances and released with them. It never loops.
            var vfx = this.CreateVFX(filename, posX, posY, scale, rotationX, rotationY, false);
            parent?.AddChild(vfx);
            vfx.Visible = true;

            // The model's game object is passed to MainMenuRoomComponent to be set up for display
            // inside the menu hierarchy.
            MainMenuRoomComponent.SetupSkinAndVFXForMenuHierarchy(vfx.GameObject, true);
        }

        public void AddIconImage(string assetPath, float offsetX, float offsetY, float scale, float rotationX, float rotationY)
        {
            var image = new AssetBase(assetPath) { Name = "mc_icon" };
            // The image is anchored at its bottom centre before scaling is applied. For example, a
            // width of 40 with offsetX 10 gives X = -20 + 10 = -10. Scale is a percentage, so 100
            // gives 1.0.
            image.X = image.Width * -0.5f + offsetX;
            image.Y = image.Height * -1 + offsetY;
            image.ScaleX = scale * 0.01f;
            image.ScaleY = scale * 0.01f;
            image.RotationX = rotationX;
            image.RotationY = rotationY;
            this.mc_iconsHolder.AddChild(image);
        }

        private AdventureChampionPortrait AddChampionPortrait(string heroId, float posX, float posY, float scale, float rotationX, float rotationY)
        {
            ChampionVO championVO = this.Root.GetBridge<InventoryBridge>().GetPreviewChampion(heroId);
            var championPortrait = new AdventureChampionPortrait { Name = "mc_portrait" };

            championPortrait.ChampionVO = championVO;
            // Unlike AddIconImage, the scale is applied here before Width and Height are read for
            // the bottom-centre anchor.
            championPortrait.ScaleX = scale * 0.01f;
            championPortrait.ScaleY = scale * 0.01f;
            championPortrait.X = championPortrait.Width * -0.5f + posX;
            championPortrait.Y = championPortrait.Height * -1 + posY;
            championPortrait.RotationX = rotationX;
            championPortrait.RotationY = rotationY;
            this.mc_iconsHolder.AddChild(championPortrait);

            return championPortrait;
        }

        public void ReleaseVFX()
        {
            // Nothing is released unless the node is on stage with a Root and a manager. In any
            // other case the list and selectedVFX are kept as they are.
            if ((this.Stage != null) && (this.Root != null) && (this.VfxManager != null))
            {
                foreach (var vfx in this.list_vfxInstances)
                {
                    this.VfxManager.ReleaseInstance(vfx);
                    vfx.Parent?.RemoveChild(vfx);
                }

                this.list_vfxInstances.Clear();

                this.selectedVFX = null;
            }
        }

        public void ReleaseIcons()
        {
            // This removes every image and champion portrait added by AddIconImage and
            // AddChampionPortrait.
            this.mc_iconsHolder.RemoveAllChildren();
        }

        private void OverAnimation()
        {
            this.PressAnimation();
        }

        private void OutAnimation()
        {
            // All running tweens are stopped first, so a hover-out interrupts a press or release
            // midway. The holder is then tweened back to position 0,0 at scale 1, with no
            // completion callback.
            this.tween_release?.Kill();
            this.tween_release = null;
            this.tween_press?.Kill();
            this.tween_press = null;
            this.tween_out?.Kill();
            this.tween_out = null;
            this.tween_over?.Kill();
            this.tween_over = null;

            this.tween_out = TweenLite.To(
                this.mc_discAnimationHolder,
                this.OutAnimationDuration,
                new TweenLiteArgs()
                {
                    X = 0,
                    Y = 0,
                    ScaleX = 1,
                    ScaleY = 1,
                    OnComplete = null,
                    CancellationToken = this
                });
        }

        private void PressAnimation()
        {
            this.tween_press?.Kill();
            this.tween_press = null;
            this.tween_release?.Kill();
            this.tween_release = null;
            this.tween_out?.Kill();
            this.tween_out = null;
            this.tween_over?.Kill();
            this.tween_over = null;

            // The holder is reset to scale 1 before it is measured, so a tween stopped midway does
            // not distort the bounds used for the offset.
            this.mc_discAnimationHolder.ScaleX = 1;
            this.mc_discAnimationHolder.ScaleY = 1;
            this.mc_discAnimationHolder.X = 1;
            this.mc_discAnimationHolder.Y = 1;
            var bounds = this.AnimationBounds ?? this.mc_discAnimationHolder.GetBounds(this);
            var scale = this.PressAnimationScale;
            // This offset keeps the disc's centre fixed while scaling from the holder's top-left
            // origin. With width 100, left 0 and scale 0.95, the offset is 100 × 0.05 × 0.5 = 2.5.
            // With left -50 the content is already centred, so the offset is 0.
            var posX = (this.mc_discAnimationHolder.Width + (bounds.Left * 2)) * (1 - this.PressAnimationScale) * .5f;
            var posY = (this.mc_discAnimationHolder.Height + (bounds.Top * 2)) * (1 - this.PressAnimationScale) * .5f;

            // Clearing the field when the tween finishes stops a later call from killing a tween
            // that has already ended.
            TweenDelegate onCompleteDelegate = (tween, param) =>
            {
                this.tween_press = null;
            };

            this.tween_press = TweenLite.To(
                this.mc_discAnimationHolder,
                this.PressAnimationDuration,
                new TweenLiteArgs()
                {
                    X = posX,
                    Y = posY,
                    ScaleX = scale,
                    ScaleY = scale,
                    OnComplete = onCompleteDelegate,
                    CancellationToken = this
                });
        }

        private void ReleaseAnimation()
        {
            this.tween_release?.Kill();
            this.tween_release = null;
            this.tween_press?.Kill();
            this.tween_press = null;
            this.tween_out?.Kill();
            this.tween_out = null;
            this.tween_over?.Kill();
            this.tween_over = null;

            this.mc_discAnimationHolder.ScaleX = 1;
            this.mc_discAnimationHolder.ScaleY = 1;
            this.mc_discAnimationHolder.X = 1;
            this.mc_discAnimationHolder.Y = 1;
            var bounds = this.AnimationBounds ?? this.mc_discAnimationHolder.GetBounds(this);
            var scale = this.ReleaseAnimationScale;
            // This is the same centring offset as for press, but with scale 1.05 the factor turns
            // negative. Width 100 and left 0 give -2.5.
            var posX = (this.mc_discAnimationHolder.Width + (bounds.Left * 2)) * (1 - scale) * .5f;
            var posY = (this.mc_discAnimationHolder.Height + (bounds.Top * 2)) * (1 - scale) * .5f;

            TweenDelegate onCompleteDelegate = (tween, param) =>
            {
                this.tween_release = null;
            };

            // With UseYoyo and one repeat, the tween runs out to the enlarged state and then plays
            // back once, ending where it started.
            this.tween_release = TweenLite.To(
                this.mc_discAnimationHolder,
                this.ReleaseAnimationDuration,
                new TweenLiteArgs()
                {
                    X = posX,
                    Y = posY,
                    ScaleX = scale,
                    ScaleY = scale,
                    UseYoyo = true,
                    Repeat = 1,
                    OnComplete = onCompleteDelegate,
                    CancellationToken = this
                });
        }

        /// <summary>
        ///     Relinquish references to anything that needs to be cleaned up.
        /// </summary>
        public override void Dispose()
        {
            // VFX are released while the manager reference is still set, because ReleaseVFX does
            // nothing without one. The delegates are then cleared so the disposed node can no
            // longer call into the menu.
            this.ReleaseVFX();
            this.VfxManager = null;

            this.GetCurrentMenuState = null;
            this.UpdateMenuState = null;
            this.UpdatePathways = null;

            base.Dispose();
        }

        #endregion

        #region [Utils]

        private VFX CreateVFX(string filename, float posX, float posY, float scale, float rotationX, float rotationY, bool loop)
        {
            // Instances are handed back explicitly through ReleaseInstance in ReleaseVFX and
            // Deselect. The name index is read before the add, so the first effect is named
            // "mc_vfx_0".
            var vfx = this.VfxManager.GetInstance(filename, VFXManager.ReleaseMode.MANUAL_NO_VERSIONING);
            vfx.Name = "mc_vfx_" + this.list_vfxInstances.Count;
            vfx.UniformScale = scale;
            vfx.X = posX;
            vfx.Y = posY;
            vfx.Loop = loop;
            vfx.RotationX = rotationX;
            vfx.RotationY = rotationY;
            this.list_vfxInstances.Add(vfx);

            return vfx;
        }

        /// <summary>
        ///     Updates visual elements according to properties.
        /// </summary>
        private void RefreshDisplay()
        {
            // Effects and icons from an earlier Show are cleared first, so showing the node again
            // rebuilds it instead of stacking duplicates.
            this.ReleaseVFX();
            this.ReleaseIcons();

            // DifficultyVO is read without a null check from here on, so it must be set whenever
            // both of these are set.
            if ((this.AdventureMapNodeVO != null) && (this.MissionVO != null))
            {
                this.X = this.AdventureMapNodeVO.X;
                this.Y = this.AdventureMapNodeVO.Y;

                // This string only picks the glow and node VFX templates. For example, "red"
                // selects the _red_glow.tx and _red_node.tx templates.
                var colorString = (this.AdventureMapNodeVO.NodeColor == "yellow")
                                      || (this.AdventureMapNodeVO.NodeColor == "purple")
                                      ? "blue"
                                      : this.AdventureMapNodeVO.NodeColor;

                // A completed mission that is repeatable is not treated as done, so it keeps the
                // full interactive layout.
                var isMissionDone = this.MissionVO.IsCompleted[(this.DifficultyVO.Level).ToInt()] && !this.MissionVO.IsRepeatable;
                var isMissionUnlocked = this.MissionVO.Unlocked[(int)this.DifficultyVO.Level];

                var nodeImgPath = isMissionDone ? this.AdventureMapNodeVO.NodeOffImg : this.AdventureMapNodeVO.NodeOnImg;

                // A locked, unfinished mission uses the "_off" variant, so "node.png" becomes
                // "node_off.png". The last mission keeps its normal image even while locked.
                if ((!isMissionUnlocked) && (!isMissionDone) && (!this.MissionVO.IsLastMission))
                {
                    nodeImgPath = nodeImgPath.Replace(".png", "_off.png");
                }

                // Disc
                this.mc_disc.LoadBitmap(nodeImgPath);

                // A done node shows only the base disc at a fixed offset, with no animation. The
                // early return skips the HitRect update and all node assets.
                if (isMissionDone)
                {
                    this.AnimationEnabled = false;

                    this.mc_upperDisc.Visible = false;
                    this.mc_discNumber.Visible = false;

                    if (this.MissionVO.IsLastMission)
                    {
                        this.mc_disc.X = -14f;
                        this.mc_disc.Y = -58;
                    }
                    else
                    {
                        this.mc_disc.X = -9;
                        this.mc_disc.Y = -39;
                    }

                    // Shifting the holder by half its size centres the disc on the node's own
                    // position.
                    this.mc_discHolder.X = this.mc_discHolder.Width * -0.5f;
                    this.mc_discHolder.Y = this.mc_discHolder.Height * -0.5f;
                    return;
                }
                else
                {
                    var missionBridge = this.Root.GetBridge<MissionBridge>();
                    // The animation stays on unless the mission is claimable and still locked.
                    this.AnimationEnabled = !missionBridge.IsMissionClaimable(this.ScenarioVO.ScenarioID, this.MissionVO.Mission, this.DifficultyVO.Level) ? true : isMissionUnlocked;

                    // The "D2" format pads the node number to two digits, for example 3 becomes
                    // "03".
                    this.mc_discNumber.LoadBitmap(string.Format(ICON_NUMBER_IMG_FORMAT_STRING, this.AdventureMapNodeVO.NodeNum.ToString("D2")));

                    nodeImgPath = this.AdventureMapNodeVO.NodeUpperImg;

                    if ((!isMissionUnlocked) && (!isMissionDone) && (this.AdventureMapNodeVO.NodeUpperImg != null))
                    {
                        nodeImgPath = nodeImgPath.Replace(".png", "_off.png");
                    }

                    this.mc_upperDisc.LoadBitmap(nodeImgPath);

                    // position
                    this.mc_upperDisc.X = 6f;
                    this.mc_upperDisc.Y = -8;

                    this.mc_discNumber.Visible = true;
                    // The last mission moves the number to a different spot and hides the upper
                    // disc.
                    if (this.MissionVO.IsLastMission)
                    {
                        this.mc_discNumber.X = 80f;
                        this.mc_discNumber.Y = 41;
                        this.mc_upperDisc.Visible = false;
                    }
                    else
                    {
                        this.mc_discNumber.X = 32f;
                        this.mc_discNumber.Y = 13;
                        this.mc_upperDisc.Visible = true;
                    }

                    this.mc_discHolder.X = this.mc_discHolder.Width * -0.5f;
                    this.mc_discHolder.Y = this.mc_discHolder.Height * -0.5f;

                    // The current mission gets a glow on the under-icon layer and a node effect
                    // beside the disc, both at scale 90 without looping. The disc images are then
                    // hidden, and ShowVFXs and HideVFXs switch them back and forth.
                    if (this.IsCurrentMission)
                    {
                        var gameplayBridge = this.Root.GetBridge<GameplayBridge>();
                        this.PlayVFX(
                            string.Format(TEMPLATE_GLOW_VFX_STRING, colorString),
                            this.mc_underIconVfxHolder,
                            -13,
                            -2,
                            90,
                            0,
                            0,
                            false);

                        this.PlayVFX(
                            string.Format(TEMPLATE_NODE_VFX_STRING, colorString),
                            this.mc_discVfxHolder,
                            -13,
                            -2,
                            90,
                            0,
                            0,
                            false);

                        this.mc_discAnimationHolder.AddChild(this.mc_discHolder);

                        // hide it for now, to not appear behind the vfxs
                        this.mc_disc.Visible = false;
                        this.mc_upperDisc.Visible = false;
                    }

                    // Red nodes get their own tint value. Yellow nodes hide the number. All other
                    // colours share the default tint. The tint is applied with strength 30.
                    if (this.mc_discNumber.Visible)
                    {
                        uint color;

                        switch (this.AdventureMapNodeVO.NodeColor)
                        {
                            case "red":
                                color = 13379627;
                                break;
                            case "yellow":
                                this.mc_discNumber.Visible = false;
                                color = 2132420;
                                break;
                            default:
                                color = 2132420;
                                break;
                        }

                        Colorize.Tint(this.mc_discNumber, color, 30);
                    }

                    // The hit area is measured from the base disc in the node's own coordinates,
                    // and UpdateLocalBounds returns it.
                    this.HitRect = this.mc_disc.GetBounds(this);
                }

                // Assets
                foreach (var nodeAsset in this.AdventureMapNodeVO.NodeAssets)
                {
                    NodeAssetTrigger nodeAssetTrigger;

                    // Unlocked missions match COMPLETED or UNLOCKED assets depending on
                    // completion. Locked missions match only ALWAYS assets. A match needs exactly
                    // this trigger, so an ALWAYS asset appears only while the mission is locked.
                    if (isMissionUnlocked)
                    {
                        nodeAssetTrigger = this.MissionVO.IsCompleted[(int)this.DifficultyVO.Level] ? NodeAssetTrigger.COMPLETED : NodeAssetTrigger.UNLOCKED;
                    }
                    else
                    {
                        nodeAssetTrigger = NodeAssetTrigger.ALWAYS;
                    }

                    if ((this.DifficultyVO.Level == nodeAsset.DifficultyType) && (nodeAssetTrigger == nodeAsset.TriggerCondition))
                    {
                        // Models go to the champion layer. PORTRAIT and ICON both create a
                        // champion portrait on the icons layer. VFX go above or below the icons
                        // according to IsOnIcon, with their own loop flag. IMAGE adds a
                        // bottom-centre anchored image.
                        switch (nodeAsset.AssetType)
                        {
                            case NodeAssetCategory.CHAMPION_MODEL:
                                this.Play3DCharacter(
                                    nodeAsset.AssetPath,
                                    this.mc_championModelHolder,
                                    nodeAsset.OffsetX,
                                    nodeAsset.OffsetY,
                                    nodeAsset.Scale,
                                    nodeAsset.RotationX,
                                    nodeAsset.RotationY);
                                break;
                            case NodeAssetCategory.PORTRAIT:
                                this.AddChampionPortrait(nodeAsset.AssetPath, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                                break;
                            case NodeAssetCategory.ICON:
                                this.AddChampionPortrait(nodeAsset.AssetPath, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                                break;
                            case NodeAssetCategory.VFX:
                                this.PlayVFX(
                                    nodeAsset.AssetPath,
                                    nodeAsset.IsOnIcon ? this.mc_onIconVfxHolder : this.mc_underIconVfxHolder,
                                    nodeAsset.OffsetX,
                                    nodeAsset.OffsetY,
                                    nodeAsset.Scale,
                                    nodeAsset.RotationX,
                                    nodeAsset.RotationY,
                                    nodeAsset.AnimationLoop);
                                break;
                            case NodeAssetCategory.IMAGE:
                                this.AddIconImage(nodeAsset.AssetPath, nodeAsset.OffsetX, nodeAsset.OffsetY, nodeAsset.Scale, nodeAsset.RotationX, nodeAsset.RotationY);
                                break;
                        }
                    }
                }

            }
        }

        #endregion
    }

}
