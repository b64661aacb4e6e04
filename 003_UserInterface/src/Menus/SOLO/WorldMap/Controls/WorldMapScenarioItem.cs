/*
 * Builds and drives one scenario card on the solo world map. The card is a skewed, masked
 * background with title texts and a lock overlay for locked scenarios; once opened, it shows
 * mission nodes laid out along a pathway with coloured bars drawn between them. Callers set
 * ScenarioVO and IsOpen, then call RefreshControls. Opening fills the mission list, whose ItemData
 * event binds each node to its mission, and attaches the button handlers; closing empties the list
 * and detaches them. SetDifficulty stores the chosen difficulty in the ScenarioVO, which bar
 * colours, current-mission selection and mission launch all read back. Background VFX instances
 * come from the assigned VFXManager and are tracked so they can be returned.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using System.Collections.Generic;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Mission;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Components;
using UserInterface.Components.Interfaces;
using UserInterface.Config;
using UserInterface.Controls.StarComponent;
using UserInterface.Managers;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class WorldMapScenarioItem : Sprite, IVFXPlayable
    {
		internal static float BG_WIDTH_MAX = 1866;
		internal static float BG_WIDTH_MIN = 576;

		/// <summary>
		/// Pool that PlayVFX takes instances from and ReleaseVFX returns them to; while it is null
		/// neither method does anything.
		/// </summary>
		private VFXManager _vfxManager;

		/// <summary>
		/// Mission node positions, filled lazily by the Pathway getter from WorldMapPathway or
		/// assigned directly, and read as stored by RefreshMissionItemPositions.
		/// </summary>
		private Vector2[] _pathway;

		/// <summary>
		/// Difficulty shown on btn_difficulty; cycled by DifficultyTouchEndHandler and copied into
		/// ScenarioVO.Difficulty by SetDifficulty.
		/// </summary>
		protected Difficulty _difficulty = Difficulty.Normal;
		private bool _isOpen = false;
        protected ScenarioVO _scenarioVO;

        #region MovieClip content

        private Sprite mc_paths;
        private Sprite mc_holder;
        private Sprite mc_background;
        private Sprite mc_mask;
        private Sprite mc_frame;
		private Sprite mc_disabled;
		private Sprite mc_lock;
		protected BitmapBase mc_bitmap;
		private TextBase tf_scenarioName;
        private TextBase tf_missionName;
        private TextBase tf_missionDesc;
        private ListBase list_missions;
        private LinearStarComponent mc_starComp;
		private UserInterface.Controls.CommonButtons.RedDotButton btn_difficulty;

        private UserInterface.Controls.CommonButtons.RedDotButton btn_dropInfos;

        private UserInterface.Controls.CommonMisc.NewsIcon mc_somethingNewIcon;

        private WorldDisplay mc_vfxHolder;
        /// <summary>
        /// Instances taken from VfxManager, kept so ReleaseVFX can hand each one back; PlayVFX
        /// releases first, so after it at most one remains.
        /// </summary>
        private List<VFX> list_vfxInstances = new List<VFX>();

		private Sprite btn_close;

		protected ButtonBase btn_lore;

        #endregion

        #region Local Variable
        /// <summary>
        /// Default card size; the width changes through BgWidth, while the height stays fixed and
        /// also drives lock centring and the reported bounds.
        /// </summary>
        private float _bgWidth = 576;
        private float _bgHeight = 1010;

        protected uint _bgColor = 0xFFFFFF;

        /// <summary>
        /// Label ids indexed by (int)Difficulty in Init and SetDifficulty, so every difficulty
        /// applied to this card must cast to 0 through 3.
        /// </summary>
        private string[] _difficullyLocIds = new string[] { "menu.adventure_difficulty_normal", "menu.adventure_difficulty_epic", "menu.adventure_difficulty_legendary", "" };
        #endregion

        public WorldMapScenarioItem()
        {
            // Init is virtual, so a subclass override runs from here before that subclass's own
            // constructor body.
            Init();
        }

		~WorldMapScenarioItem()
        {
            // Detaches the handlers wired at the end of Init and returns any VFX instances to the
            // manager.
            btn_close.TouchEnd -= CloseBtnTouchEndHandler;
            CaptureTouchTap -= TouchTapBlocker;

            if (list_missions != null)
            {
                list_missions.ItemData -= MissionItemDataHandler;
                list_missions.ItemSelect -= MissionItemSelectHandler;
                list_missions.ItemTouchEnd -= MissionItemTouchEndHandler;
            }

            ReleaseVFX();
        }

        protected virtual void Init()
        {
            // The card itself takes no hits; children such as btn_close, the list and the buttons
            // remain the touch targets.
            MouseEnabled = false;
            _difficulty = Difficulty.Normal;

            #region MC_HOLDER
            mc_holder = new Sprite();
            mc_holder.MouseEnabled = false;
            mc_holder.Name = "mc_holder";
            AddChild(mc_holder);
            #endregion
            #region MC_MASK
            // The mask shares the background size and is skewed later, so everything masked by it
            // is clipped to the same slanted shape.
            mc_mask = Utilities.Draw.DrawRectangle(_bgWidth, _bgHeight, 0, null);
            mc_mask.MouseEnabled = false;
            mc_mask.MouseChildren = false;
            mc_mask.Name = "mc_mask";

            mc_holder.AddChild(mc_mask);
            #endregion

            #region MC_BACKGROUND

            // Drawn with colour 0 here; BgWidth redraws it with _bgColor at the new width.
            mc_background = Utilities.Draw.DrawRectangle(_bgWidth, _bgHeight, 0, null);
			mc_background.Name = "mc_background";
            mc_background.MouseEnabled = false;
            mc_background.MouseChildren = false;
            mc_background.Mask = mc_mask;
            mc_holder.AddChild(mc_background);

			mc_bitmap = new BitmapBase();
			// Initial offset; RefreshBackground moves the image to Y 0 once a ScenarioVO is
			// assigned.
			mc_bitmap.X = -90;
			mc_bitmap.Y = 95;
			mc_bitmap.Name = "mc_image";
			mc_bitmap.Mask = mc_mask;
			mc_bitmap.MouseChildren = false;
			mc_bitmap.MouseEnabled = false;

            mc_holder.AddChild(mc_bitmap);


            #region MC_VFX_HOLDER
            // Holder for background effects; PlayVFX adds instances here and ReleaseVFX empties
            // it.
            mc_vfxHolder = new WorldDisplay();
            mc_vfxHolder.Name = "mc_vfxHolder";
            mc_holder.AddChild(mc_vfxHolder);
            #endregion

            Sprite l_worldTile = new BitmapBase(Assets.menuGacha.gacha_separator);

            l_worldTile.Name = "mc_separator";
            l_worldTile.X = 70;
            l_worldTile.Y = 170;

            mc_holder.AddChild(l_worldTile);

            #endregion

            #region TF_SCENARIO_NAME

            tf_scenarioName = new TextBase();
            tf_scenarioName.Name = "tf_scenarioName";
            tf_scenarioName.Width = _bgWidth;
            tf_scenarioName.X = 5;
            tf_scenarioName.Y = 80;
            tf_scenarioName.FontName = "BebasNeue";
            tf_scenarioName.FontSize = 70;
            tf_scenarioName.TextColor = 0xEAECF6;
            // Width is assigned twice; this second value, the drawn background width, is the one
            // kept.
            tf_scenarioName.Width = mc_background.Width;
            tf_scenarioName.IsUpperCase = true;
            mc_holder.AddChild(tf_scenarioName);

            #endregion

            #region TF_MISSION_NAME

            tf_missionName = new TextBase();
            tf_missionName.Name = "tf_missionName";
            tf_missionName.Width = _bgWidth;
            tf_missionName.X = 5;
            tf_missionName.Y = 130;
            tf_missionName.FontName = "Roboto";
            tf_missionName.FontSize = 30;
            tf_missionName.TextColor = 0xEAECF6;
            tf_missionName.Width = mc_background.Width;
			tf_missionName.IsUpperCase = false;
            // Default text; RefreshControls replaces it with the localized world label built from
            // the scenario ID.
            tf_missionName.Text = "World";

            mc_holder.AddChild(tf_missionName);

            #endregion

            #region TF_MISSION_DESC

            tf_missionDesc = new TextBase();
            tf_missionDesc.Name = "tf_missionDesc";
            tf_missionDesc.Width = 900;
            tf_missionDesc.Height = 100;
            tf_missionDesc.X = 840;
            tf_missionDesc.Y = 50;
            tf_missionDesc.FontName = "Roboto";
            tf_missionDesc.FontSize = 30;
            tf_missionDesc.TextColor = 0xEAECF6;
            tf_missionDesc.IsUpperCase = false;
            tf_missionDesc.Multiline = true;
            tf_missionDesc.AntiSpillType = AntiSpillType.Recalculate;
            tf_missionDesc.Align = TextFormatAlign.Left;
            tf_missionDesc.VAlign = TextFormatVAlign.Center;

            // Placeholder stays hidden; RefreshControls replaces it with the localized world
            // description and shows it only when an unlocked card is opened.
            tf_missionDesc.Text = "Lorem ipsum dolor sit amet, consectetuer adipiscing elit. \nAenean commodo ligula eget dolor.Aenean massa.";
            tf_missionDesc.Visible = false;

            tf_missionDesc.Mask = mc_mask;
            mc_holder.AddChild(tf_missionDesc);

            #endregion
            #region MC_STAR_COMP

            // Star row capped at three tiers; the Tier property reads and writes its current tier.
            mc_starComp = new LinearStarComponent(61, true, false);
            mc_starComp.MouseEnabled = false;
            mc_starComp.MouseChildren = false;
            mc_starComp.Name = "mc_starComp";
			mc_starComp.ScaleX = 1.1f;
			mc_starComp.ScaleY = 1.1f;
			mc_starComp.Tier = 1;
            mc_starComp.TierMax = 3;

            mc_starComp.X = 160;
            mc_starComp.Y = 920;

            mc_holder.AddChild(mc_starComp);
            #endregion

            #region MC_DISABLED

            // Overlay spans x -80 to the background's right edge and is clipped by mc_mask;
            // RefreshControls shows it together with mc_lock for locked scenarios.
            mc_disabled = Utilities.Draw.DrawRectangleWithOutline(-80, 0, _bgWidth + 80, _bgHeight, 0xDD282A35, 0xDD282A35, 0, true, null);
            mc_disabled.Name = "mc_disabled";
            mc_disabled.Mask = mc_mask;
            mc_disabled.MouseEnabled = false;
            mc_disabled.MouseChildren = false;

            AddChild(mc_disabled);

			mc_lock = new BitmapBase(Assets.commonIcons.icon_lock_large);

            mc_lock.Name = "mc_lock";
            mc_lock.MouseChildren = false;
            mc_lock.MouseEnabled = false;

            // Centres the lock on the card, then nudges it up and left: with the default 576 x
            // 1010 size, X = 288 - halfWidth - 36 and Y = 505 - halfHeight - 30.
            mc_lock.X = _bgWidth * 0.5f - mc_lock.Width * 0.5f - 36;
            mc_lock.Y = _bgHeight * 0.5f - mc_lock.Height * 0.5f - 30;
			mc_lock.Alpha = 0.5f;

            AddChild(mc_lock);

            #endregion

            #region MC_COVER
            // Frame spans x -82 to _bgWidth + 2; BgWidth keeps its width at _bgWidth + 84 when the
            // card is resized.
            mc_frame = new NineSliceBase(Assets.menuWorldMap.worldMap_frame_border, _bgWidth + 84, _bgHeight, 2);
            mc_frame.Name = "mc_cover";
            mc_frame.X = -82;

            mc_frame.MouseChildren = false;
            mc_frame.MouseEnabled = false;

            Utilities.Colorize.Tint(mc_frame, 0x4B7393, 100);

			AddChild(mc_frame);
            #endregion

            #region BTN_CLOSE
            // Invisible hit area over the whole card, added to mc_holder before the path clip,
            // mission list and buttons, so those sit above it and take their own touches.
            btn_close = Utilities.Draw.DrawRectangleWithOutline(0, 0, _bgWidth, _bgHeight, 0, 0, 0, false, null);

            btn_close.Name = "btn_close";
            mc_holder.AddChild(btn_close);
            #endregion

            btn_lore = new UserInterface.Controls.CommonButtons.SimpleButton(Assets.commonButton.btn_square_small);
            btn_lore.Name = "btn_lore";

            Sprite l_btnLore = new BitmapBase(Assets.menuWorldMap.worldMap_icon_lore);

            l_btnLore.Name = "icon_lore";
            l_btnLore.MouseChildren = false;
            l_btnLore.MouseEnabled = false;

            l_btnLore.X = 25;
            l_btnLore.Y = 25;

            btn_lore.Content.AddChild(l_btnLore);

            btn_lore.ScaleX = 0.8f;
            btn_lore.ScaleY = 0.8f;
            btn_lore.X = 1680;
            btn_lore.Y = 165;

            btn_lore.Visible = false;

			#region PathwayClip
			// Path clip shares the list's origin, so bars drawn from node coordinates line up with
			// the nodes.
			mc_paths = new Sprite();
			mc_paths.Name = "mc_paths";
			mc_paths.X = 710;
			mc_paths.Y = 440;
			mc_paths.MouseEnabled = false;
			mc_paths.MouseChildren = false;
			mc_holder.AddChild(mc_paths);
			#endregion

			#region LIST_MISSIONS

			list_missions = new ListBase();
			list_missions.Name = "list_missions";

			list_missions.X = 710;
			list_missions.Y = 440;

			// Single selection: a new selection drops the oldest one, and touching the selected
			// node does not deselect it.
			list_missions.MaxSelectableItems = 1;
			list_missions.DeselectWhenSelected = false;
			list_missions.DeselectOldest = true;

			// Nodes are created and positioned by MissionItemCreateFunction; their mission data is
			// bound afterwards in MissionItemDataHandler.
			list_missions.CreateItemFunction = MissionItemCreateFunction;

			mc_holder.AddChild(list_missions);
			#endregion

			double l_tan;
			// Skew of PI * 0.025 radians (4.5 degrees); its negated tangent, about -0.0787, goes
			// into M12 of the background, mask and hit area so all three slant alike.
			float l_skewAngle = (float)System.Math.PI * 0.025f;

			l_tan = System.Math.Tan(-l_skewAngle);
			Matrix l_m = mc_background.Matrix;

			l_m.M12 = (float)l_tan;
			mc_background.Matrix = l_m;

			l_m = mc_mask.Matrix;
			l_m.M12 = (float)l_tan;
			mc_mask.Matrix = l_m;

			l_m = btn_close.Matrix;
			l_m.M12 = (float)l_tan;
			btn_close.Matrix = l_m;


			#region BTN_INFOS
			btn_dropInfos = new UserInterface.Controls.CommonButtons.RedDotButton(Assets.commonButton.btn_large);
			btn_dropInfos.Name = "btn_infos";
			btn_dropInfos.X = 1260;
			btn_dropInfos.Y = 165;

			btn_dropInfos.AssetRedDot.X = 364;
			btn_dropInfos.AssetRedDot.Y = 12;

			btn_dropInfos.Textfield.Y = btn_dropInfos.AssetBackground.Height * 0.5f;
			btn_dropInfos.Textfield.Width = btn_dropInfos.AssetBackground.Width;
			btn_dropInfos.Textfield.FontName = "BebasNeue";
			btn_dropInfos.Textfield.FontSize = 50;
			btn_dropInfos.LabelID = "menu.adventure_loot_information";
			btn_dropInfos.SfxTouchEnd = "sfx_ui_confirm";

			btn_dropInfos.Textfield.Filters = TextColors.BasicShadow;

			btn_dropInfos.Visible = false;
			mc_holder.AddChild(btn_dropInfos);
			#endregion

			#region BTN_DIFFICULTY

			btn_difficulty = new UserInterface.Controls.CommonButtons.RedDotButton(Assets.commonButton.btn_large);
			btn_difficulty.Name = "btn_difficulty";

			btn_difficulty.AssetRedDot.X = 364;
			btn_difficulty.AssetRedDot.Y = 12;

			btn_difficulty.Textfield.Y = btn_difficulty.AssetBackground.Height * 0.5f - 2;
			btn_difficulty.Textfield.Align = TextFormatAlign.Center;
			btn_difficulty.Textfield.Width = 320;
			btn_difficulty.Textfield.TextColor = 0xEAECF6;
			btn_difficulty.Textfield.FontName = "BebasNeue";
			btn_difficulty.Textfield.FontSize = 50;
			btn_difficulty.SfxTouchEnd = "sfx_ui_tabs";

			btn_difficulty.X = 840;
			btn_difficulty.Y = 165;

			btn_difficulty.Textfield.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { new Ixtarex.Engine.UI.Flash.Filters.GlowFilter(Ixtarex.Engine.UI.Flash.Color32.FromARGB(0x66000000), 6, 6, 2) };
			// Starts on the Normal label, matching the _difficulty reset at the top of Init.
			btn_difficulty.LabelID = _difficullyLocIds[(int)Difficulty.Normal];

			var l_leveltext = new TextBase();
			l_leveltext.Name = "tf_level";
			l_leveltext.X = 21;
			l_leveltext.Y = btn_difficulty.AssetBackground.Height * 0.5f - 2;
			l_leveltext.Align = TextFormatAlign.Left;
			l_leveltext.Width = 320;
			l_leveltext.TextColor = 0xA1BFFE;
			l_leveltext.FontName = "BebasNeue";
			l_leveltext.FontSize = 41;
			l_leveltext.StringID = "menu.adventure_btn_difficulty";
			btn_difficulty.Content.AddChild(l_leveltext);

			btn_difficulty.Visible = false;

			mc_holder.AddChild(btn_difficulty);

			// Arabic text gets its own offsets: the level label moves up 10, and the difficulty
			// label moves up 18 and to X 15.
			if (LocalizationManager.CurrentLanguage.LanguageCode == Ixtarex.Engine.LanguageInfo.ArabicModernStandard.LanguageCode)
			{
				l_leveltext.Y -= 10;
				btn_difficulty.Textfield.X = 15;
				btn_difficulty.Textfield.Y -= 18;
			}

			#endregion

			#region MC_SOMETHINGNEW_ICON
			// Hidden until RefreshNewsIcon shows it; added to the card after the frame, so it
			// draws above it.
			mc_somethingNewIcon = new UserInterface.Controls.CommonMisc.NewsIcon(UserInterface.Controls.CommonMisc.NewsIconType.New);
            mc_somethingNewIcon.Name = "mc_somethingNewIcon";

            mc_somethingNewIcon.ScaleX = 1.35f;
            mc_somethingNewIcon.ScaleY = 1.35f;
            mc_somethingNewIcon.X = 565 + 6;
            mc_somethingNewIcon.Y = 0 + 5;

            mc_somethingNewIcon.Visible = false;

            AddChild(mc_somethingNewIcon);
            #endregion

            // Wired once for the card's lifetime; the difficulty, drop-info and lore buttons are
            // wired separately by AddHandlers, only while the card is open.
            btn_close.TouchEnd += CloseBtnTouchEndHandler;
            CaptureTouchTap += TouchTapBlocker;

            list_missions.ItemData += MissionItemDataHandler;
            list_missions.ItemSelect += MissionItemSelectHandler;
            list_missions.ItemTouchEnd += MissionItemTouchEndHandler;
        }

		/// <summary>
		/// Walks every node and sets IsSelected true only for the one at SelectedIndex, so the
		/// newly selected node shows as selected and all others are cleared.
		/// </summary>
		private void MissionItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
			for (int i = 0; i < list_missions.ItemCount; i++)
			{
				WorldMapMissionItem l_item = list_missions.GetItemByDataIndex(i) as WorldMapMissionItem;

				l_item.IsSelected = list_missions.SelectedIndex == i;
			}
		}

		private void MissionItemTouchEndHandler(object sender, ListViewItemEventArgs e)
		{
			// Touches on anything other than a mission node are ignored.
			WorldMapMissionItem l_missionItem = e.DisplayItem as WorldMapMissionItem;
			if (l_missionItem != null)
			{
				RootManager l_rootMng = (RootManager)Stage.GetChildByName(Config.Global.RootName);
				GameplayBridge.ScenarioID = ScenarioVO.ScenarioID;
				GameplayBridge.MissionID = l_missionItem.MissionVO.Mission;
				// The level comes from the mission's Difficulties entry at index
				// (int)ScenarioVO.Difficulty, the value SetDifficulty last stored.
				GameplayBridge.Difficulty = l_missionItem.MissionVO.Difficulties[(int)ScenarioVO.Difficulty].Level;
				l_rootMng.ActiveGameMode = RootManager.MenuGameMode.Scenario;
				l_rootMng.GetBridge<SoundBridge>().PlaySFX("sfx_ui_confirm");

				// Shows the connection dialog first when the mission bridge reports a new dialog
				// for the unassigned ids and at least one OnConnected dialog; otherwise goes
				// straight to team selection.
				if (l_rootMng.GetBridge<MissionBridge>().HasNewDialog("unassigned", "unassigned") &&
					l_rootMng.GetBridge<MissionBridge>().GetMissionDialogs("unassigned", "unassigned", Game.DialogComponent.DialogTrigger.OnConnected).Count > 0)
				{
					l_rootMng.MenuStack.Push(typeof(UserInterface.Menus.SOLO.Controls.Dialog),
					Game.DialogComponent.DialogTrigger.OnConnected);
				}
				else
				{
					l_rootMng.MenuStack.Push(typeof(TeamSelection.TeamSelection), null);
				}
			}
		}

		/// <summary>
		/// Called by the list for each new node. ScenarioID must parse as an integer, and int.Parse
		/// throws otherwise; for example, ID 3 reads pathway 2 at position p_itemIndex.
		/// </summary>
		protected DisplayObject MissionItemCreateFunction(int p_itemIndex, object[] p_args)
		{
			WorldMapMissionItem l_missionItem = new WorldMapMissionItem()
			{
				Name = "item_" + p_itemIndex
			};

			Vector2 l_position = WorldMapPathway.GetPathway(int.Parse(ScenarioVO.ScenarioID) - 1)[p_itemIndex];

			l_missionItem.X = l_position.X;
			l_missionItem.Y = l_position.Y;
			return l_missionItem;
		}

		/// <summary>
		/// Advances the difficulty by one, wrapping from Hell back to Normal, and records it as
		/// exposed. The advance sits inside the bridge call, so with no root manager _difficulty
		/// stays unchanged and SetDifficulty only reapplies it.
		/// </summary>
		protected virtual void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
		{
			var l_rootMng = (RootManager)Stage?.GetChildByName(Config.Global.RootName);
			if (l_rootMng != null)
			{
				var l_gamePlayBridge = l_rootMng.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>();
				l_gamePlayBridge.SetDifficulyExposed(LevelType.SP_ADVENTURE, ScenarioVO.ScenarioID, (_difficulty = _difficulty != Difficulty.Hell ? _difficulty + 1 : Difficulty.Normal));
			}

            SetDifficulty(_difficulty);
		}

		/// <summary>
		/// Shows a generic alert with OK and cancel labels.
		/// </summary>
		private void LoreBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager l_rootManager = (RootManager)Stage.GetChildByName(Config.Global.RootName);

			l_rootManager.GetControl<UserInterface.Controls.GenericAlert.GenericAlert>().Alert("COMING SOON", "", "menu.common_btn_ok", "menu.common_btn_cancel",
																null, false, false, null, null, true, true);
		}

		/// <summary>
		/// Opens a popup of the scenario's drop table, marks the loot table as exposed and hides
		/// the red dot; RefreshControls later reads the same exposure from local storage to decide
		/// the dot.
		/// </summary>
		private void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RootManager l_rootManager = (RootManager)Stage.GetChildByName(Config.Global.RootName);

			if (l_rootManager != null)
			{
				var l_gameplayBridge = l_rootManager.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>();

				var l_info = new Menus.SOLO.Controls.DropInfosPopUp(l_gameplayBridge.GetDropTableInfo(LevelType.SP_ADVENTURE, _scenarioVO.ScenarioID, "", null));

				l_rootManager.LayerPopUps.AddChild(l_info);
				l_info.Show();

                l_gameplayBridge.SetLootTableExposed(_scenarioVO.LevelType, _scenarioVO.ScenarioID);

                btn_dropInfos.ShowRedDot = false;
            }
		}

		/// <summary>
		/// Runs when the list binds a node to a data index, including after each ItemCount change.
		/// The index must be valid in _scenarioVO.Missions, and each node starts deselected until
		/// SetCurrentMission or a touch selects one.
		/// </summary>
		private void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			WorldMapMissionItem l_item = (WorldMapMissionItem)e.DisplayItem;

			l_item.ScenarioVO = _scenarioVO;
			l_item.MissionVO = _scenarioVO.Missions[e.ItemIndex];

			l_item.RefreshDisplay();
			l_item.IsSelected = false;
		}

        /// <summary>
        /// When the card is open, a tap on the full-card hit area raises OnClose; when closed, the
        /// tap is passed on through DispatchTouchTap instead.
        /// </summary>
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (IsOpen)
            {
                OnClose?.Invoke(this, new Event(false, false));
            }
            else
            {
                DispatchTouchTap(touchEvent);
            }
        }

        /// <summary>
        /// Capture-phase filter: a tap coming from any other object stops here unless it is a
        /// mission node or a direct child of one.
        /// </summary>
        private void TouchTapBlocker(object sender, TouchEventArgs touchEvent)
        {
            if (sender != this)
            {
                DisplayObject l_dObject = sender as DisplayObject;

                if (l_dObject != null)
                {
                    if (l_dObject is WorldMapMissionItem || l_dObject.Parent is WorldMapMissionItem)
                    {
                        return;
                    }
                }

                touchEvent.StopImmediatePropaggation();
            }
        }

		/// <summary>
		/// Virtual so subclasses can lay out their own background; here it only moves mc_bitmap
		/// from its Init offset of Y 95 to Y 0 once a scenario is set.
		/// </summary>
		protected virtual void RefreshBackground()
		{
			if (_scenarioVO != null)
			{
				mc_bitmap.X = -90;
				mc_bitmap.Y = 0;
			}
		}

		/// <summary>
		/// Picks the looping background effect by scenario ID; IDs other than 2 through 5 all use
		/// the dragon shrine file. Every case uses position 890, 450 and scale 100, and PlayVFX
		/// releases the previous effect first.
		/// </summary>
		public void PlayBackgroundVFX()
		{
			if (_scenarioVO != null)
			{
				string l_scenarioID = _scenarioVO.ScenarioID;

				switch (l_scenarioID)
				{
					case "1":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890, 450, 100);
						break;
					case "2":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_train.bdae", 890, 450, 100);
						break;
					case "3":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_ancient_temple.bdae", 890, 450, 100);
						break;
					case "4":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_arena.bdae", 890, 450, 100);
						break;
					case "5":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_leviathan.bdae", 890, 450, 100);
						break;
					case "6":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890, 450, 100);
						break;
					case "7":
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890, 450, 100);
						break;
					default:
						PlayVFX("3d/VFX/menus/adventure/vfx_menus_adventure_dragon_shrine.bdae", 890, 450, 100);
						break;
				}

			}
		}

		/// <summary>
		/// Affects only the first tracked instance; with none tracked it does nothing.
		/// </summary>
		public void ChangeVFXClip(string clipName, bool isLoop)
		{
			if (list_vfxInstances.Count > 0)
			{
				list_vfxInstances[0].AnimatorComponent.CurrentClipName = clipName;
				list_vfxInstances[0].AnimatorComponent.Loop = isLoop;
			}
		}

		private void AddHandlers()
        {
            btn_difficulty.TouchEnd += DifficultyTouchEndHandler;
            btn_dropInfos.TouchEnd += DropInfoBtnTouchEndHandler;
            btn_lore.TouchEnd += LoreBtnTouchEndHandler;
        }

        private void RemoveHandlers()
        {
            btn_difficulty.TouchEnd -= DifficultyTouchEndHandler;
            btn_dropInfos.TouchEnd -= DropInfoBtnTouchEndHandler;
			btn_lore.TouchEnd -= LoreBtnTouchEndHandler;
        }

        /// <summary>
        /// The animation runs only while the icon is shown and is released when it is hidden.
        /// </summary>
        public void RefreshNewsIcon(bool isShown)
        {
            mc_somethingNewIcon.Visible = isShown;
            if (mc_somethingNewIcon.Visible)
            {
                mc_somethingNewIcon.PlayAnimation();
            }
            else
            {
                mc_somethingNewIcon.ReleaseAnimation();
            }
        }

        /// <summary>
        /// Call after ScenarioVO and IsOpen are set. Texts are always refreshed, and the rest
        /// depends on lock and open state. Setting ItemCount makes the list create and bind nodes,
        /// so DrawPaths can read their positions right after.
        /// </summary>
        public void RefreshControls()
        {
            if (_scenarioVO != null)
            {
				tf_scenarioName.StringID = _scenarioVO.ScenarioNameStrID;
                tf_missionDesc.Text = LocalizationManager.FromStringID("menu.world_desc_" + _scenarioVO.ScenarioID);
				tf_missionName.Text = LocalizationManager.ParseStringID("menu.adventure_world", _scenarioVO.ScenarioID);


				if (_scenarioVO.IsUnlocked)
                {
					if (IsOpen)
					{
						list_missions.ItemCount = _scenarioVO.MissionCount;
						DrawPaths();

						// UpdatesDisplay is true only when the latest IsOpen assignment came from
						// a closed state; only then are the open-state controls revealed and the
						// button handlers attached.
						if (UpdatesDisplay)
						{
							tf_missionDesc.Visible = true;

							// Challenge scenarios hide and disable the difficulty button.
							btn_difficulty.Visible = btn_difficulty.MouseChildren = btn_difficulty.MouseEnabled = (_scenarioVO.LevelType == LevelType.CHALLENGE) ? false : true;

							mc_paths.Visible = list_missions.Visible = list_missions.MouseChildren = list_missions.MouseEnabled = true;
							btn_lore.Visible = btn_lore.MouseChildren = btn_lore.MouseEnabled = true;

							btn_dropInfos.Visible = btn_dropInfos.MouseChildren = btn_dropInfos.MouseEnabled = true;
							// Skipped while the card is off stage, leaving the red dot in its
							// previous state.
							if (Stage != null)
							{
								var l_exposedLootTable = LocalStorageManager.GetData<List<string>>(LocalStorageManager.KEY_SOLO_EXPOSED_LOOT_TABLE);
								// The local storage key has the form "<LevelType>_<ScenarioID>",
								// for example "SP_ADVENTURE_3". The red dot shows until that key is
								// stored.
								btn_dropInfos.ShowRedDot = !l_exposedLootTable.Contains(ScenarioVO.LevelType.ToString() + "_" + ScenarioVO.ScenarioID);
							}
							AddHandlers();
						}
					}
					else
					{
						// Closing empties the list, clears the selection, hides the open-state
						// controls and detaches the button handlers.
						list_missions.ItemCount = 0;
						tf_missionDesc.Visible = false;
						btn_difficulty.Visible = btn_difficulty.MouseChildren = btn_difficulty.MouseEnabled = false;
						mc_paths.Visible = list_missions.Visible = list_missions.MouseChildren = list_missions.MouseEnabled = false;
						list_missions.SelectedIndex = -1;
						btn_lore.Visible = btn_lore.MouseChildren = btn_lore.MouseEnabled = false;
						btn_dropInfos.Visible = btn_dropInfos.MouseChildren = btn_dropInfos.MouseEnabled = false;
						btn_dropInfos.ShowRedDot = false;
						RemoveHandlers();
					}

					mc_lock.Visible = mc_disabled.Visible = false;
                }
                else
                {
                    // Locked cards only show the lock and the dimming overlay; the list and
                    // buttons keep whatever state they had.
                    mc_lock.Visible = mc_disabled.Visible = true;
                }
            }
        }

		/// <summary>
		/// Rebuilds one bar per consecutive pair of nodes, so n nodes give n - 1 bars; with fewer
		/// than two nodes the clip is only emptied.
		/// </summary>
		private void DrawPaths()
		{
			mc_paths.RemoveAllChildren();

			if (list_missions.ItemCount >= 2)
			{
				for (int i = 0; i < list_missions.ItemCount - 1; i++)
				{
					WorldMapMissionItem l_htItemSrc = list_missions.GetItemByDataIndex(i) as WorldMapMissionItem;
					WorldMapMissionItem l_htItemDst = list_missions.GetItemByDataIndex(i + 1) as WorldMapMissionItem;


					float l_distance = Utilities.PositionUtilities.GetDistance(l_htItemSrc.X, l_htItemSrc.Y, l_htItemDst.X, l_htItemDst.Y);
					float l_angle = Utilities.PositionUtilities.GetRotationAngle(l_htItemSrc.X, l_htItemSrc.Y, l_htItemDst.X, l_htItemDst.Y);

					// Bar colour depends on whether the source mission is unlocked at the
					// scenario's current difficulty.
					uint l_colour = (uint)(l_htItemSrc.MissionVO.Unlocked[(int)ScenarioVO.Difficulty] ? 0xFFEDA25F : 0xFF8066EC);

					// Each bar is 4 high, centred on y 0 and as long as the distance, then placed
					// at the source node and rotated towards the destination; for example, nodes
					// at (0,0) and (30,40) give a bar 50 long.
					Sprite l_path = Utilities.Draw.DrawRectangleWithOutline(0, -2, l_distance, 4, l_colour, l_colour, 5, true, null);
					l_path.X = l_htItemSrc.X;
					l_path.Y = l_htItemSrc.Y;
					l_path.RotationZ = l_angle;
					mc_paths.AddChild(l_path);
				}
			}
		}

		/// <summary>
		/// Scans from the last node down and selects the highest index unlocked at the current
		/// difficulty; with none unlocked, the selection is left unchanged.
		/// </summary>
		public void SetCurrentMission()
		{
			for (int i = list_missions.ItemCount - 1; i >= 0; i--)
			{
				var l_item = list_missions.GetItemByDataIndex(i) as WorldMapMissionItem;
				if (l_item.MissionVO.Unlocked[(int)ScenarioVO.Difficulty])
				{
					list_missions.SelectedIndex = i;
					return;
				}
			}
			
		}

		/// <summary>
		/// Expects a filled list and a DrawPaths run, since bar i is read as child i of mc_paths.
		/// Node i fades in after a delay of 150 * i, and bar i at 150 * i + 150, when node i + 1
		/// starts; with three nodes, nodes start at 0, 150 and 300 and bars at 150 and 300.
		/// </summary>
		public void PlayFirstEntranceAnimation()
		{
			// Update callback of each node's second tween; every call starts a short yoyo scale
			// tween on that node.
			Utilities.TweenDelegate l_tweenTextDelegate = delegate (Utilities.ITween p_tween, object param)
			{
				Utilities.TweenMax.To(p_tween.Target, 200, new { scale = 0.25f, Repeat = 1, UseYoyo = true });
			};

			for (int i = 0; i < list_missions.ItemCount; i++)
			{
				DisplayObject l_item = list_missions.GetItemByDataIndex(i);

				l_item.Alpha = 0;
				Utilities.TweenMax.To(l_item, 50, new { Delay = 150 * i, Alpha = 1 });
				Utilities.TweenMax.To(l_item, 150 * i + 150, new { OnUpdate = l_tweenTextDelegate });
			}

			for (int i = 0; i < list_missions.ItemCount - 1; i++)
			{
				DisplayObject l_item = (DisplayObject)mc_paths.GetChildAt(i);

				l_item.Alpha = 0;
				Utilities.TweenMax.To(l_item, 150, new { Delay = 150 * i + 150, Alpha = 1 });
			}
		}

        #region GET / SET
		/// <summary>
		/// Built on first read from ScenarioID - 1 and cached; assigning replaces the cache. The
		/// Category attribute groups it with ReDrawTrigger for property grids.
		/// </summary>
		[System.ComponentModel.Category("_PATHWAY_")]
		public Vector2[] Pathway
		{
			get
			{
				if (_pathway == null)
				{
					_pathway = WorldMapPathway.GetPathway(int.Parse(_scenarioVO.ScenarioID) - 1);
				}
				return _pathway;
			}
			set
			{
				_pathway = value;
			}
		}

        /// <summary>
        /// Always reads false; any assignment reapplies the pathway positions to the nodes and
        /// redraws the bars.
        /// </summary>
        [System.ComponentModel.Category("_PATHWAY_")]
        public bool ReDrawTrigger

        {
            get
            {
                return false;
            }
            set
            {
                RefreshMissionItemPositions();
            }
        }

		/// <summary>
		/// Uses _pathway as stored, so Pathway must have been read or set first, and it must hold
		/// at least MissionCount positions for that many list nodes.
		/// </summary>
		private void RefreshMissionItemPositions()
		{
			for (int i = 0; i < _scenarioVO.MissionCount; i++)
			{
				DisplayObject l_item = list_missions.GetItemByDataIndex(i) as WorldMapMissionItem;
				Vector2 l_position = _pathway[i];

				l_item.X = l_position.X;
				l_item.Y = l_position.Y;
			}
			DrawPaths();
		}

		/// <summary>
		/// Redraws the background and mask at the new width with _bgColor and resizes the frame to
		/// width + 84. The background itself is then hidden, and the card is made visible.
		/// </summary>
		public float BgWidth
        {
            get
            {
                return _bgWidth;
            }
            set
            {
                _bgWidth = value;

                mc_background.Graphics.Clear();
                mc_mask.Graphics.Clear();

                Utilities.Draw.DrawRectangle(_bgWidth, _bgHeight, _bgColor, mc_background);
                Utilities.Draw.DrawRectangle(_bgWidth, _bgHeight, 0, mc_mask);

                mc_background.Visible = false;

				((NineSliceBase)mc_frame).ResizedWidth = (_bgWidth + 84);

                Visible = true;
            }
        }

        public bool IsOpen
        {
            get
            {
                return _isOpen;
            }
            // UpdatesDisplay takes the inverse of the previous state before it changes: opening
            // from closed sets it true, while closing or setting true again while open sets it
            // false, so no second AddHandlers follows a repeated open.
            set
            {
                UpdatesDisplay = !_isOpen;
                _isOpen = value;
            }
        }

        public ScenarioVO ScenarioVO
        {
            get
            {
                return _scenarioVO;
            }
            // Assigning a scenario only repositions the background image; RefreshControls must be
            // called to update the texts and state.
            set
            {
                _scenarioVO = value;
                RefreshBackground();
            }
        }

        public Sprite AssetLock
        {
            get
            {
                return mc_lock;
            }

            private set
            {

            }
        }

        public Sprite AssetDisabledBG
        {
            get
            {
                return mc_disabled;
            }

            private set
            {

            }
        }

        public Sprite AssetHolder
        {
            get
            {
                return mc_holder;
            }

            private set
            {

            }
        }

        public Sprite AssetMask
        {
            get
            {
                return mc_mask;
            }

            private set
            {

            }
        }

		public int Tier
		{
			get
			{
				return mc_starComp.Tier;
			}
			set
			{
				mc_starComp.Tier = value;
			}
		}

		public VFXManager VfxManager
		{
			get
			{
				return _vfxManager;
			}
			set
			{
				_vfxManager = value;
			}
		}

		/// <summary>
		/// Set only by the IsOpen setter and read by RefreshControls.
		/// </summary>
		public bool UpdatesDisplay
		{
			get;
			private set;
		}


		public ListBase ListMissions
		{
			get
			{
				return list_missions;
			}
		}

		public ButtonBase ButtonDifficulty
		{
			get
			{
				return btn_difficulty;
			}
		}

		/// <summary>
		/// Raised by CloseBtnTouchEndHandler when the open card's hit area is tapped.
		/// </summary>
		public event Ixtarex.Engine.UI.Flash.Events.EventDelegate OnClose;

        #endregion

        #region VFX

		/// <summary>
		/// Requires ScenarioVO. It updates the label and, when on stage, shows the red dot if the
		/// bridge reports the difficulty as new and not yet exposed. It then stores the difficulty
		/// in ScenarioVO and rebinds nodes by resetting ItemCount. Only after that does it select
		/// the current mission and redraw bars, since both read the newly bound node data.
		/// </summary>
		public void SetDifficulty(Difficulty diff)
		{
			_difficulty = diff;

			btn_difficulty.LabelID = _difficullyLocIds[(int)_difficulty];

			var l_rootMng = (RootManager)Stage?.GetChildByName(Config.Global.RootName);
			if (l_rootMng != null)
			{
				var l_gamePlayBridge = l_rootMng.GetBridge<UserInterface.Bridges.Gameplay.GameplayBridge>();
				btn_difficulty.ShowRedDot = !l_gamePlayBridge.IsDifficulyExposed(LevelType.SP_ADVENTURE, ScenarioVO.ScenarioID, _difficulty) &&
										l_gamePlayBridge.IsNewDifficulty(LevelType.SP_ADVENTURE, ScenarioVO.ScenarioID, _difficulty);
			}

            ScenarioVO.Difficulty = _difficulty;
			list_missions.ItemCount = _scenarioVO.MissionCount;
			
			SetCurrentMission();
			DrawPaths();
		}

		/// <summary>
		/// Signature with defaults; forwards the filename, position and scale to the four-argument
		/// overload.
		/// </summary>
		public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100, float rotationX = 0, float rotationY = 0, VFXManager vfxManager = null)
		{
			PlayVFX(filename, posX, posY, scale);
		}

		/// <summary>
		/// Releases any previous effect first, then adds one looping instance at the given position
		/// and scale; nothing is added while VfxManager is null.
		/// </summary>
		public void PlayVFX(string filename, float posX, float posY, float scale)
		{
			ReleaseVFX();

			if (VfxManager != null)
			{
				VFX l_vfx = VfxManager.GetInstance(filename, VFXManager.ReleaseMode.None);
				l_vfx.Name = "mc_instance";
				l_vfx.UniformScale = scale;
				l_vfx.Loop = true;
				l_vfx.X = posX;
				l_vfx.Y = posY;

				mc_vfxHolder.AddChild(l_vfx);
				list_vfxInstances.Add(l_vfx);
			}
		}

		/// <summary>
		/// With no VfxManager, the instance list and the holder are left as they are.
		/// </summary>
		public void ReleaseVFX()
		{
			if (VfxManager != null)
			{
				foreach (var l_vfxInstance in list_vfxInstances)
				{
					VfxManager.ReleaseInstance(l_vfxInstance);
				}
				list_vfxInstances.Clear();
				mc_vfxHolder.RemoveAllChildren();
			}
		}
		#endregion

		/// <summary>
		/// Bounds come from the stored size, starting at x -135, rather than from the children.
		/// </summary>
		public override Rectangle UpdateLocalBounds()
		{
			return new Rectangle(-135, 0, _bgWidth, _bgHeight);
		}
	}
}
