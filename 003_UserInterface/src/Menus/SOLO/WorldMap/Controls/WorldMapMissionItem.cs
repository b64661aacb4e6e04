/*
 * Draws one round world-map node for a mission. The constructor stacks child layers (circle-masked
 * portrait, background, icon, lock badge, glow, number label) and hooks up touch handlers.
 * RefreshDisplay picks which layers show and which bitmaps they use from MissionVO and the
 * scenario's difficulty, and it needs ScenarioVO set whenever MissionVO is. IsSelected shows the
 * glow and runs an endless rotation tween, which is killed on deselect, on removal from stage and
 * in the finalizer. The touch handlers shrink the node to 0.9 and back, but only when the mission
 * is unlocked at that difficulty.
 */
using UC = UserInterface.Components;
using UU = UserInterface.Utilities;
using B = UserInterface.Assets.menuWorldMap;
using VO = UserInterface.Bridges.Mission.VO;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Aspects;
using System;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
    public class WorldMapMissionItem : Sprite
    {
        /// <summary>
        /// The setter compares against this, so assigning the current value again does nothing and
        /// never starts a second tween.
        /// </summary>
        private bool _isSelected = false;
        private UC.BitmapBase mc_background;
        private UC.BitmapBase mc_selected;
        private UC.BitmapBase mc_locked;
        private UC.BitmapBase mc_icon;
        private UC.ImageLoaderBase mc_portrait;
        private Sprite mc_mask;
        private UC.TextBase tf_missionNum;
        /// <summary>
        /// The glow's rotation tween, or null when none runs; cleared by the IsSelected setter,
        /// RemovedFromStageHandler and the finalizer.
        /// </summary>
        private UU.TweenMax tween_selected;

        public VO.ScenarioVO ScenarioVO { get; set; }
        public VO.MissionVO MissionVO { get; set; }
        public bool IsSelected 
        {
            get { return _isSelected; }
            set
            {
                if (_isSelected == value) return;
                _isSelected = value;

                mc_selected.Visible = this._isSelected;

                // On deselect, rotation is reset to 0 before killing the tween so the glow does
                // not reappear tilted at its last angle.
                if (!value && this.tween_selected != null)
                {
                    this.mc_selected.RotationZ = 0;
                    this.tween_selected.Kill();
                    this.tween_selected = null;

                    return;
                }

                // The glow swings to 45 over a duration of 16000 and yoyos back; Repeat -1 repeats
                // it endlessly in TweenMax convention.
                this.tween_selected = UU.TweenMax.To(
                    this.mc_selected,
                    16000,
                    new { rotationZ = 45, Repeat = -1, UseYoyo = true }
                );
            }
        }

        public WorldMapMissionItem()
        {
            //
            // Portrait
            //
            this.mc_portrait = new UC.ImageLoaderBase(220, 220);
            mc_portrait.Name = "mc_portrait";
            // The 220x220 portrait is offset by -110 so its centre sits on the node origin,
            // matching the radius-110 circle mask.
            mc_portrait.X = -110;
            mc_portrait.Y = -110;
            this.AddChild(this.mc_portrait);

            //
            // Mask
            //
            this.mc_mask = UU.Draw.DrawCircle(110);
            this.mc_mask.Name = "mc_mask";
            this.AddChild(this.mc_mask);

            // The mask is also a child, so it moves and scales with the node and clips the
            // portrait to a circle.
            this.mc_portrait.Mask = this.mc_mask;

            //
            // Background
            //
            this.mc_background = new UC.BitmapBase(B.worldMap_path_blue);
            this.mc_background.Center();
            this.mc_background.Name = "mc_background";
            // Add order sets stacking: the portrait is lowest and the background is drawn over it.
            this.AddChild(this.mc_background);

            //
            // Icon
            //
            this.mc_icon = new UC.BitmapBase(B.worldMap_path_icon_lock);
            this.mc_icon.Name = "mc_icon";
            this.mc_icon.Center();
            this.AddChild(this.mc_icon);

            //
            // Locked
            //
            this.mc_locked = new UC.BitmapBase(B.worldMap_path_blue_boss_locked);
            this.mc_locked.Name = "mc_locked";
            this.mc_locked.Visible = false;
            this.mc_locked.Center();
            // The lock badge sits 110 below centre, on the lower edge of the radius-110 portrait
            // circle.
            this.mc_locked.Y += 110;
            this.AddChild(this.mc_locked);

            //
            // Selected
            //
            this.mc_selected = new UC.BitmapBase(B.worldMap_path_glow);
            this.mc_selected.Name = "mc_selected";
            this.mc_selected.Center();
            // Added after the icon and lock badge, so the glow draws above them.
            this.AddChild(this.mc_selected);

            //
            // Label
            //
            this.tf_missionNum = new UC.TextBase();
            this.tf_missionNum.Name = "tf_missionNum";
            this.tf_missionNum.Width = 50;
            // Width 50 with X -25 centres the label horizontally; Y 79 places it low inside the
            // node.
            this.tf_missionNum.X = -25;
            this.tf_missionNum.Y = 79;
            this.tf_missionNum.FontName = "Roboto";
            this.tf_missionNum.FontSize = 30;
            this.tf_missionNum.TextColor = 0xEAECF6;
            this.tf_missionNum.IsUpperCase = false;
            this.AddChild(this.tf_missionNum);

            //
            // Event Handlers
            //
            this.RemovedFromStage += this.RemovedFromStageHandler;
            // Begin and over shrink the node, while out and end restore it.
            this.TouchBegin += this.AnimateIn;
            this.TouchOver += this.AnimateIn;
            this.TouchOut += this.AnimateOut;
            this.TouchEnd += this.AnimateOut;
        }

        ~WorldMapMissionItem()
        {
            // The finalizer repeats the tween cleanup in case the node is collected while still
            // selected.
            this.RemovedFromStage -= this.RemovedFromStageHandler;

            if (this.tween_selected != null)
            {
                this.tween_selected.Kill();
                this.tween_selected = null;
            }
        }

        /// <summary>
        /// Stops the glow tween when leaving stage; _isSelected and mc_selected.Visible are left as
        /// they were.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            if (this.tween_selected != null)
            {
                this.tween_selected.Kill();
                this.tween_selected = null;
            }
        }

        private void AnimateIn(object sender, TouchEventArgs touchEvent)
        {
            // Nodes with no data, or locked at the current difficulty, do not react; the
            // Difficulty value cast to int indexes Unlocked, e.g. value 1 reads Unlocked[1].
            if (this.MissionVO == null || this.ScenarioVO == null)
                return;

            if (!this.MissionVO.Unlocked[(int)ScenarioVO.Difficulty])
                return;

            // Shrinks to 90% over a duration of 300; AnimateOut restores scale 1.
            Tween.To(this, 300, new { scaleX = .9f, scaleY = .9f });
        }

        private void AnimateOut(object sender, TouchEventArgs touchEvent)
        {
            if (this.MissionVO == null || this.ScenarioVO == null)
                return;

            if (!this.MissionVO.Unlocked[(int)ScenarioVO.Difficulty])
                return;

            Tween.To(this, 300, new { scaleX = 1, scaleY = 1 });
        }

        /// <summary>
        /// Being async void, callers cannot await it: layers set before the portrait load show at
        /// once, and the load finishes after return.
        /// </summary>
        public async void RefreshDisplay()
        {
            if (this.MissionVO != null)
            {
                var yOffset = 0f;

                // First resets every layer to a plain default; the branches below then switch
                // layers on or off.
                this.tf_missionNum.Visible = false;
                this.mc_portrait.Visible = false;
                this.mc_icon.Visible = true;
                this.mc_locked.Visible = false;
                // This hides the glow without touching _isSelected or tween_selected.
                this.mc_selected.Visible = false;

                var unlocked = MissionVO.Unlocked[(int)ScenarioVO.Difficulty];
                // A locked node ignores mouse input for itself and its children.
                this.MouseEnabled = unlocked;
                this.MouseChildren = unlocked;

                if (unlocked)
                {
                    if (this.MissionVO.IsLastMission)
                    {
                        // The boss portrait comes from the first loadout entry's hero, e.g. HeroID
                        // 12 gives "heroPortraits/12.png".
                        var heroPortraitPath = "heroPortraits/" + string.Format("{0}.png", this.MissionVO.Difficulties[(int)this.ScenarioVO.Difficulty].LoadoutVO[0].HeroID);

                        this.mc_background.Img = B.worldMap_path_orange_boss;
                        this.mc_portrait.Visible = true;
                        this.mc_icon.Visible = false;

                        // Skips the load when that image is already shown, so a repeated refresh
                        // does not reload it.
                        if (this.mc_portrait.ImagePath != heroPortraitPath)
                            await this.mc_portrait.Load(heroPortraitPath);

                    }
                    else
                    {
                        // "1" to "6" get their own slot icons; "7", "8" and any other string use
                        // slot 01.
                        switch (this.MissionVO.Mission)
                        {
                            case "1": this.mc_icon.Img = B.worldMap_path_icon_slot_01; break;
                            case "2": this.mc_icon.Img = B.worldMap_path_icon_slot_02; break;
                            case "3": this.mc_icon.Img = B.worldMap_path_icon_slot_03; break;
                            case "4": this.mc_icon.Img = B.worldMap_path_icon_slot_04; break;
                            case "5": this.mc_icon.Img = B.worldMap_path_icon_slot_05; break;
                            case "6": this.mc_icon.Img = B.worldMap_path_icon_slot_06; break;
                            case "7": this.mc_icon.Img = B.worldMap_path_icon_slot_01; break;
                            case "8": this.mc_icon.Img = B.worldMap_path_icon_slot_01; break;
                            default: this.mc_icon.Img = B.worldMap_path_icon_slot_01; break;
                        }

                        this.tf_missionNum.Text = this.MissionVO.Mission;
                        this.tf_missionNum.Visible = true;

                        // Background nudge after centring: 3 for unlocked regular nodes, 5 for
                        // locked bosses, 8 for locked regular nodes, 0 for unlocked bosses.
                        yOffset = 3;
                        this.mc_background.Img = B.worldMap_path_orange;
                    }
                }
                else
                {
                    if (this.MissionVO.IsLastMission)
                    {
                        // With an empty loadout, only the defaults above apply, and mc_icon and
                        // mc_background keep whatever images they last had.
                        if (this.MissionVO.Difficulties[(int)ScenarioVO.Difficulty].LoadoutVO.Count > 0)
                        {
                            var heroPortraitPath = "heroPortraits/" + string.Format("{0}.png", this.MissionVO.Difficulties[(int)this.ScenarioVO.Difficulty].LoadoutVO[0].HeroID);
                            this.mc_portrait.Visible = true;
                            this.mc_background.Img = B.worldMap_path_blue_boss;
                            yOffset = 5;
                            this.mc_icon.Visible = false;
                            this.mc_locked.Visible = true;

                            if (this.mc_portrait.ImagePath != heroPortraitPath)
                                await this.mc_portrait.Load(heroPortraitPath);

                        }
                    }
                    else
                    {
                        this.mc_icon.Img = B.worldMap_path_icon_lock;
                        this.mc_background.Img = B.worldMap_path_blue;
                        yOffset = 8;
                    }
                }

                // Boss nodes get a full-size glow; regular nodes scale it to 0.75.
                if (this.MissionVO.IsLastMission) 
                {
                    this.mc_selected.ScaleX = 1;
                    this.mc_selected.ScaleY = 1;
                } 
                else 
                {
                    this.mc_selected.ScaleX = .75f;
                    this.mc_selected.ScaleY = .75f;
                }

                // Re-centres after the image swaps, since bitmaps can differ in size; the yOffset
                // is added to the inner Bitmap only after centring.
                this.mc_icon.Center();
                this.mc_background.Center();
                this.mc_background.Bitmap.Y += yOffset;
            }
        }
    }
}
