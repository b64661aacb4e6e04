/*
 * Builds the graphics tab of the settings menu and keeps its widgets in step with a
 * GraphicsSettings object that is read and saved through GraphicsSettingsBridge. The constructor
 * only lays out the controls. Init must run before RegisterFocusedListeners or
 * UnregisterFocusedListeners, since those read the bridge's device profile. Touch handlers write
 * each choice into the settings object at once. Choosing a High or Low preset fills the settings
 * from the bridge and refreshes the widgets, while changing a single quality or checkbox asks the
 * bridge which preset now fits. Nothing is persisted until Apply or Reset calls Save, and Apply
 * may first warn that a restart is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Managers;
using ListViewItemEventArgs = Ixtarex.Engine.UI.Controls.ListViewItemEventArgs;
using TextFormatAlign = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign;
using Game;

namespace UserInterface.Menus.Setting
{
    /// <summary>
    /// The options sit in a column on the left and the checkbox lists and buttons on the right. On
    /// a "LOW_END" device profile only resolution, FPS limiter, fullscreen and the two buttons stay
    /// interactive.
    /// </summary>
    public class SettingTabGraphics : Sprite
    {
        /// <summary>
        /// Each SelectionMenu maps its selected index straight onto an enum value of the settings
        /// object, so the order of each string array must match that enum.
        /// </summary>
        SelectionMenu Opt_GraphicsPreset;
        SelectionMenu Opt_ShadowQuality;
        SelectionMenu Opt_EnvironmentQuality;
        SelectionMenu Opt_WindowResolution;
        SelectionMenu Opt_FPSLimiter;
        /// <summary>
        /// Written only by WindowResolutionTouchEnd and UpdateWindowResolutionOptionToCustom,
        /// always together with the settings object's windowResolution.
        /// </summary>
        Resolution CurrentResolution;
        Resolution MaxResolution;
        /// <summary>
        /// Fixed candidate window sizes in ascending order. An option index of Opt_WindowResolution
        /// is used directly as an index into this list.
        /// </summary>
        List<Resolution> ResolutionList = new List<Resolution>();

        SimpleButton Btn_ApplySave;
        SimpleButton Btn_Reset;

        private const float ResolutionScaleSlider_StartValue = 0.5f;
        /// <summary>
        /// Added to each stage dimension before comparing with ResolutionList, so a stage of
        /// 1919x1079 is matched as 1920x1080.
        /// </summary>
        private const int StageOffset = 1;

        private SettingBridge _settingBridge;
        private SettingVO _settingVo;
        private GraphicsSettingsBridge GraphicsSettingBridge;
        private GraphicsSettings GraphicsSettingsVO;
        private TextBase tf_graphicsLabel;
        private TextBase tf_displayGraphicsLabel;
        private ListBase list_boolGraphicsOptions;
        private ListBase list_boolMiscOptions;
        /// <summary>
        /// Fullscreen value captured by Init and SetOptionsItemValue. SetBoolGraphicsOptions writes
        /// it back into the settings object.
        /// </summary>
        bool isFullScreen;

        public SettingTabGraphics()
        {
            // Nine entries. ReinitWindowResolutionOption later keeps only those that fit the
            // device's physical resolution.
            ResolutionList.Add(new Resolution(1024, 576));
            ResolutionList.Add(new Resolution(1152, 684));
            ResolutionList.Add(new Resolution(1280, 720));
            ResolutionList.Add(new Resolution(1360, 768));
            ResolutionList.Add(new Resolution(1366, 768));
            ResolutionList.Add(new Resolution(1600, 900));
            ResolutionList.Add(new Resolution(1920, 1080));
            ResolutionList.Add(new Resolution(2560, 1440));
            ResolutionList.Add(new Resolution(3840, 2160));
            
            Name = "menu_GraphicsSettings";
            tf_graphicsLabel = new TextBase();
            tf_graphicsLabel.Name = "tf_graphicsLabel";
            tf_graphicsLabel.MouseEnabled = false;
            tf_graphicsLabel.FontName = "BebasNeue";
            tf_graphicsLabel.FontSize = 80;
            tf_graphicsLabel.X = 875;
            tf_graphicsLabel.Y = 204;
            tf_graphicsLabel.StringID = "android.GRAPHICS";
            tf_graphicsLabel.Filters = TextColors.LightBlueShadowLarge;
            AddChild(tf_graphicsLabel);

            // Vertical step between option rows. The rows land at Y 390, 520, 650, 780 and 910.
            int VSpace = 130;

            //Option create from Top
            string[] arrWindowResolutions = new string[ResolutionList.Count];

            // Builds labels such as "1920x1080". SetCurrentOption later selects by this exact
            // text, so the format must stay the same everywhere.
            for(int i = 0; i < ResolutionList.Count; i++)
            {
                String str = ResolutionList[i].Width + "x" + ResolutionList[i].Height;
                arrWindowResolutions[i] = str;
            }

            // Starts with all nine sizes. Init replaces them with the filtered list.
            Opt_WindowResolution = new SelectionMenu(arrWindowResolutions, true);
            Opt_WindowResolution.MenuTitle = LocalizationManager.FromStringID("windows.WINDOW_RESOLUTION");
            Opt_WindowResolution.X = 97;
            Opt_WindowResolution.Y = 390;
            AddChild(Opt_WindowResolution);

            // Index 0, 1 and 2 are cast straight to GraphicsPreset, and ApplyGraphicsPreset relies
            // on that mapping.
            string[] arrGraphicsPresets = new string[] { "Low", "High", "Custom" };
            Opt_GraphicsPreset = new SelectionMenu(arrGraphicsPresets, false);
            Opt_GraphicsPreset.MenuTitle = LocalizationManager.FromStringID("windows.Graphic_Preset");
            Opt_GraphicsPreset.X = 97;
            Opt_GraphicsPreset.Y = Opt_WindowResolution.Y + VSpace;
            AddChild(Opt_GraphicsPreset);

            string[] arrqualitySettings = new string[] { "Low", "Medium", "High" };
            Opt_ShadowQuality = new SelectionMenu(arrqualitySettings, false);
            Opt_ShadowQuality.MenuTitle = LocalizationManager.FromStringID("windows.Shadow_Quality");
            Opt_ShadowQuality.X = 97;
            Opt_ShadowQuality.Y = Opt_GraphicsPreset.Y + VSpace;
            AddChild(Opt_ShadowQuality);

            // Shares the quality array with shadow quality, so both menus use the same
            // index-to-GraphicsQuality mapping.
            Opt_EnvironmentQuality = new SelectionMenu(arrqualitySettings, false);
            Opt_EnvironmentQuality.MenuTitle = LocalizationManager.FromStringID("windows.ENVIRONMENT_QUALITY");
            Opt_EnvironmentQuality.X = 97;
            Opt_EnvironmentQuality.Y = Opt_ShadowQuality.Y + VSpace;
            AddChild(Opt_EnvironmentQuality);

            string[] arrFpsLimiterSettings = new string[] { "30hz", "60hz", "Disable" };
            Opt_FPSLimiter = new SelectionMenu(arrFpsLimiterSettings, false);
            Opt_FPSLimiter.MenuTitle = LocalizationManager.FromStringID("windows.FPS_LIMITER");
            Opt_FPSLimiter.X = 97;
            Opt_FPSLimiter.Y = Opt_EnvironmentQuality.Y + VSpace;
            AddChild(Opt_FPSLimiter);

            //Option Create from bottom
            tf_displayGraphicsLabel = new TextBase();
            // Its text is replaced in Init with the bridge's GPU name.
            tf_displayGraphicsLabel.Name = "tf_displayGraphicsLabel";
            tf_displayGraphicsLabel.Align = TextFormatAlign.Right;
            tf_displayGraphicsLabel.MouseEnabled = false;
            tf_displayGraphicsLabel.IsUpperCase = true;
            tf_displayGraphicsLabel.FontName = "BebasNeue";
            tf_displayGraphicsLabel.FontSize = 60;
            tf_displayGraphicsLabel.TextColor = 0x9698F4;
            tf_displayGraphicsLabel.X = 1375;
            tf_displayGraphicsLabel.Y = 361;
            tf_displayGraphicsLabel.Width = 600;
            tf_displayGraphicsLabel.StringID = "GPU Model";
            AddChild(tf_displayGraphicsLabel); 

            list_boolGraphicsOptions = new ListBase();
            list_boolGraphicsOptions.Name = "list_boolGraphicsOptions";
            list_boolGraphicsOptions.X = 1475;
            list_boolGraphicsOptions.Y = 480;
            // Tapping a selected item deselects it, so each item acts as an on/off checkbox that
            // raises ItemSelect or ItemDeselect.
            list_boolGraphicsOptions.DeselectWhenSelected = true;
            // The list builds each row through this callback. The data, select and deselect
            // handlers then locate the row's "mc_full" child by name.
            list_boolGraphicsOptions.CreateItemFunction = GraphicsOptionsItemCreateHandler;
            list_boolGraphicsOptions.SfxItemTouchEnd = "sfx_ui_move";
            AddChild(list_boolGraphicsOptions);

            list_boolMiscOptions = new ListBase();
            list_boolMiscOptions.Name = "list_boolMiscOptions";
            list_boolMiscOptions.X = 1475;
            list_boolMiscOptions.Y = 756;
            list_boolMiscOptions.DeselectWhenSelected = true;
            list_boolMiscOptions.CreateItemFunction = MiscOptionsItemCreateHandler;
            list_boolMiscOptions.SfxItemTouchEnd = "sfx_ui_move";
            AddChild(list_boolMiscOptions);

            // Both buttons are scaled to 0.8 and placed side by side at Y 900.
            Btn_ApplySave = new SimpleButton(commonButton.btn_large);
            Btn_ApplySave.Name = "btn_ApplySave";
            Btn_ApplySave.LabelID = "windows.APPLY";
            Btn_ApplySave.SfxTouchEnd = "sfx_ui_move";
            Btn_ApplySave.X = 1350;
            Btn_ApplySave.Y = 900;
            Btn_ApplySave.ScaleX = 0.8f;
            Btn_ApplySave.ScaleY = 0.8f;
            AddChild(Btn_ApplySave);

            Btn_Reset = new SimpleButton(commonButton.btn_large);
            Btn_Reset.Name = "btn_Reset";
            Btn_Reset.LabelID = "android.RESET";
            Btn_Reset.SfxTouchEnd = "sfx_ui_move";
            Btn_Reset.X = 1675;
            Btn_Reset.Y = 900;
            Btn_Reset.ScaleX = 0.8f;
            Btn_Reset.ScaleY = 0.8f;
            AddChild(Btn_Reset);

            // Both flags start false. isNeedToRestart is set only by CheckIfNeedToRestart and
            // cleared after the warning popup is shown.
            isOptionAppliedByUser = false;
            isNeedToRestart = false;
        }

        /// <summary>
        /// Set by Apply and Reset. The next call to UpdateWindowResolutionOptionToCustom clears it
        /// and skips its work once.
        /// </summary>
        bool isOptionAppliedByUser;
        bool isNeedToRestart;

        /// <summary>
        /// Stores the bridges and the settings object, then pushes the stored values into every
        /// widget. On a low-end profile the restricted widgets are dimmed and the preset is forced
        /// to index 0.
        /// </summary>
        public void Init(GraphicsSettings newGraphicsSettingVo, GraphicsSettingsBridge newGraphicsSettingBridge, SettingBridge newSettingBridge, SettingVO newSettingVO)
        {
            GraphicsSettingBridge = newGraphicsSettingBridge;
            GraphicsSettingsVO = newGraphicsSettingVo;
            _settingBridge = newSettingBridge;
            _settingVo = newSettingVO;
            isFullScreen = GraphicsSettingsVO.enableFullscreen;

            if (GraphicsSettingBridge.DeviceProfile == "LOW_END")
            {
                RestrictSettings();
                Opt_GraphicsPreset.SetCurrentOptionByIndex(0);
            }
            else
            {
                Opt_GraphicsPreset.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.graphicsPreset));
            }

            // MaxSelectableItems equals ItemCount, so every checkbox can be on at once.
            list_boolGraphicsOptions.ItemCount = 2;
            list_boolGraphicsOptions.MaxSelectableItems = 2;
            list_boolMiscOptions.ItemCount = 1;
            list_boolMiscOptions.MaxSelectableItems = 1;
            tf_displayGraphicsLabel.Text = GraphicsSettingBridge.DeviceGPUName;

            Opt_ShadowQuality.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.shadowQuality));
            Opt_EnvironmentQuality.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.environmentQuality));

            // Must run before the current resolution is selected, because SetCurrentOption matches
            // against the rebuilt option strings.
            ReinitWindowResolutionOption();

            // Example: on a 1920x1080 stage (1919x1079 plus the offset), "1920x1080" is selected.
            // Otherwise the settings take the stage size and the "Custom" entry is chosen, and the
            // result is saved.
            if (IsCurrentResolutionAvailable())
            {
                string str = GetCurrentResolution().Width + "x" + GetCurrentResolution().Height;
                Opt_WindowResolution.SetCurrentOption(str);
            }
            else
            {
                UpdateWindowResolutionOptionToCustom();
            }

            Opt_FPSLimiter.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.fpsLimiter));
            // With a High or Low preset selected, this overwrites the quality fields with the
            // bridge's preset values. With Custom the stored values are kept.
            ApplyGraphicsPreset();
        }

        /// <summary>
        /// Subscribes handlers while the tab has focus. The preset, quality and graphics-checkbox
        /// handlers are skipped on "LOW_END", matching what RestrictSettings removes.
        /// </summary>
        public void RegisterFocusedListeners()
        {
            list_boolMiscOptions.ItemData += MiscOptionsItemDataHandler;
            list_boolMiscOptions.ItemSelect += MiscOptionsItemSelectHandler;
            list_boolMiscOptions.ItemDeselect += MiscOptionsItemDeselectHandler;
            // Reads GraphicsSettingBridge, so Init must already have run.
            if (GraphicsSettingBridge.DeviceProfile != "LOW_END")
            {
                list_boolGraphicsOptions.ItemData += GraphicsOptionsItemDataHandler;
                list_boolGraphicsOptions.ItemSelect += GraphicsOptionsItemSelectHandler;
                list_boolGraphicsOptions.ItemDeselect += GraphicsOptionsItemDeselectHandler;
                Opt_GraphicsPreset.TouchEnd += GraphicsPresetTouchEnd;
                Opt_ShadowQuality.TouchEnd += ShadowQualityTouchEnd;
                Opt_EnvironmentQuality.TouchEnd += EnvironmentQualityTouchEnd;
            }
            Opt_WindowResolution.TouchEnd += WindowResolutionTouchEnd;
            Opt_FPSLimiter.TouchEnd += FPSLimiterTouchEnd;
            Btn_ApplySave.TouchEnd += OnApplySaveButtonTouchEnd;
            Btn_Reset.TouchEnd += OnResetButtonTouchEnd;
        }

        /// <summary>
        /// Mirrors RegisterFocusedListeners, including the same profile check.
        /// </summary>
        public void UnregisterFocusedListeners()
        {
            Opt_WindowResolution.TouchEnd -= WindowResolutionTouchEnd;

            Btn_ApplySave.TouchEnd -= OnApplySaveButtonTouchEnd;
            Btn_Reset.TouchEnd -= OnResetButtonTouchEnd;
            list_boolMiscOptions.ItemData -= MiscOptionsItemDataHandler;
            list_boolMiscOptions.ItemSelect -= MiscOptionsItemSelectHandler;
            list_boolMiscOptions.ItemDeselect -= MiscOptionsItemDeselectHandler;
            // On low-end devices these handlers are not registered.
            if (GraphicsSettingBridge.DeviceProfile != "LOW_END")
            {
                list_boolGraphicsOptions.ItemData -= GraphicsOptionsItemDataHandler;
                list_boolGraphicsOptions.ItemSelect -= GraphicsOptionsItemSelectHandler;
                list_boolGraphicsOptions.ItemDeselect -= GraphicsOptionsItemDeselectHandler;
                Opt_GraphicsPreset.TouchEnd -= GraphicsPresetTouchEnd;
                Opt_ShadowQuality.TouchEnd -= ShadowQualityTouchEnd;
                Opt_EnvironmentQuality.TouchEnd -= EnvironmentQualityTouchEnd;
            }
            Opt_FPSLimiter.TouchEnd -= FPSLimiterTouchEnd;
        }

        /// <summary>
        /// Same widget refresh as Init, without rebuilding the resolution list or the list counts.
        /// Used by Reset with isResetMode true, which passes that mode to the resolution and preset
        /// steps.
        /// </summary>
        private void SetOptionsItemValue(bool isResetMode = false)
        {
            // Captures the fullscreen value again, so the fullscreen checkbox shows the reset
            // value once SetBoolGraphicsOptions runs.
            isFullScreen = GraphicsSettingsVO.enableFullscreen;
            if (GraphicsSettingBridge.DeviceProfile == "LOW_END")
            {
                RestrictSettings();
                Opt_GraphicsPreset.SetCurrentOptionByIndex(0);
            }
            else
            {
                Opt_GraphicsPreset.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.graphicsPreset));
            }

            Opt_ShadowQuality.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.shadowQuality));
            Opt_EnvironmentQuality.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.environmentQuality));

            if (IsCurrentResolutionAvailable())
            {
                string str = GetCurrentResolution().Width + "x" + GetCurrentResolution().Height;
                Opt_WindowResolution.SetCurrentOption(str);
            }
            else
            {
                UpdateWindowResolutionOptionToCustom(isResetMode);
            }
            
            Opt_FPSLimiter.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.fpsLimiter));
            // In reset mode the widgets and checkboxes are refreshed even when the preset is
            // Custom.
            ApplyGraphicsPreset(isResetMode);
        }

        /// <summary>
        /// Stores the chosen index, then reapplies the current preset. With High or Low selected,
        /// this refills the settings from the bridge.
        /// </summary>
        protected void FPSLimiterTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            GraphicsSettingsVO.fpsLimiter = (GraphicsQuality)(Opt_FPSLimiter.GetCurrentOptionIndex());
            ApplyGraphicsPreset();
        }

        /// <summary>
        /// Copies the chosen size into both the settings object and CurrentResolution. The change
        /// takes effect only when Apply saves it.
        /// </summary>
        protected void WindowResolutionTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // The last option is "Custom" and has no entry in ResolutionList.
            if (Opt_WindowResolution.GetCurrentOptionIndex() >= Opt_WindowResolution.ContentMaxIndex)
            {
                return;
            }
            // Indexes ResolutionList by option position, which relies on the filtered options
            // keeping the list's order from index 0.
            int newWidth = ResolutionList[Opt_WindowResolution.GetCurrentOptionIndex()].Width;
            int newHeight = ResolutionList[Opt_WindowResolution.GetCurrentOptionIndex()].Height;
            GraphicsSettingsVO.windowResolution.Width = CurrentResolution.Width = newWidth;
            GraphicsSettingsVO.windowResolution.Height = CurrentResolution.Height = newHeight;
        }

        /// <summary>
        /// Stores the preset, then applies it to the quality options and checkboxes. Custom leaves
        /// them as they are.
        /// </summary>
        protected void GraphicsPresetTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            GraphicsSettingsVO.graphicsPreset = (GraphicsPreset)(Opt_GraphicsPreset.GetCurrentOptionIndex());
            ApplyGraphicsPreset();
        }

        /// <summary>
        /// CheckIfNeedToRestart runs before the settings object is updated, so the stored value
        /// still differs from the new menu index and a change is detected.
        /// </summary>
        protected void ShadowQualityTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            CheckIfNeedToRestart();
            GraphicsSettingsVO.shadowQuality = (GraphicsQuality)(Opt_ShadowQuality.GetCurrentOptionIndex());
            CheckforGraphicsPreset();
        }

        protected void EnvironmentQualityTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            CheckIfNeedToRestart();
            GraphicsSettingsVO.environmentQuality = (GraphicsQuality)Opt_EnvironmentQuality.GetCurrentOptionIndex();
            CheckforGraphicsPreset();
        }

        /// <summary>
        /// Called as each row's data is bound. Pre-selects a row whose setting is on (index 0 post
        /// effects, index 1 MSAA at 4x) and shows its filled box.
        /// </summary>
        private void GraphicsOptionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite listItem = e.DisplayItem as Sprite;
            bool arg = false;
            switch (e.ItemIndex)
            {
                case 0:
                    arg = GraphicsSettingsVO.enablePostEffects;
                    break;
                case 1:
                    arg = GraphicsSettingsVO.renderTargetMSAA == MSAALevel.Multisample4x;
                    break;
            }

            // When the setting is off nothing is changed here, so the row keeps the hidden
            // "mc_full" it was created with.
            if (arg)
            {
                list_boolGraphicsOptions.SelectedIndexes.Add(e.ItemIndex);
                listItem.GetChildByName("mc_full").Visible = true;
            }
        }

        /// <summary>
        /// Turns the setting on, then lets the bridge decide whether the preset should now read
        /// differently.
        /// </summary>
        private void GraphicsOptionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite listItem = e.DisplayItem as Sprite;

            // For MSAA, on means Multisample4x. The deselect handler sets Multisample1x.
            switch (e.ItemIndex)
            {
                case 0:
                    GraphicsSettingsVO.enablePostEffects = true;
                    break;
                case 1:
                    GraphicsSettingsVO.renderTargetMSAA = MSAALevel.Multisample4x;
                    break;
            }
            listItem.GetChildByName("mc_full").Visible = true;
            CheckforGraphicsPreset();
        }

        /// <summary>
        /// The reverse of the select handler. It also ends with CheckforGraphicsPreset, so turning
        /// off a checkbox can move the preset as well.
        /// </summary>
        private void GraphicsOptionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite listItem = e.DisplayItem as Sprite;
            
            switch (e.ItemIndex)
            {
                case 0:
                    GraphicsSettingsVO.enablePostEffects = false;
                    break;
                case 1:
                    GraphicsSettingsVO.renderTargetMSAA = MSAALevel.Multisample1x;
                    break;
            }

            listItem.GetChildByName("mc_full").Visible = false;
            CheckforGraphicsPreset();
        }

        /// <summary>
        /// Builds one checkbox row from an empty and a filled bitmap stacked at the same spot. Only
        /// "mc_full" is toggled afterwards.
        /// </summary>
        private DisplayObject GraphicsOptionsItemCreateHandler(int itemIndex, object[] args)
        {
            Sprite container = new Sprite();
            container.Name = "mc_checkBox" + itemIndex;

            BitmapBase mc_empty = new BitmapBase(menuSettings.settings_checkbox_empty);
            mc_empty.Name = "mc_empty";
            container.AddChild(mc_empty);

            // Hidden at creation. The data handler and SetBoolGraphicsOptions set the real state.
            BitmapBase mc_full = new BitmapBase(menuSettings.settings_checkbox_full);
            mc_full.Name = "mc_full";
            mc_full.Visible = false;
            container.AddChild(mc_full);

            TextBase tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.X = 115;
            tf_label.Y = 40;
            tf_label.TextColor = 0x9698F4;
            tf_label.FontName = "Roboto";
            tf_label.IsUpperCase = false;
            tf_label.Align = TextFormatAlign.Left;
            container.AddChild(tf_label);

            switch (itemIndex)
            {
                case 0:
                    tf_label.Text = LocalizationManager.FromStringID("windows.Post_Effect");
                    break;
                case 1:
                    tf_label.Text = LocalizationManager.FromStringID("windows.AntiAlliasing");
                    break;
            }
            // Stacks rows 138 pixels apart, so item 1 sits at Y 138.
            container.Y = 138 * itemIndex;

            return container;
        }

        /// <summary>
        /// Follows the same pattern as GraphicsOptionsItemDataHandler but reads no setting.
        /// Fullscreen is shown through SetBoolGraphicsOptions instead.
        /// </summary>
        private void MiscOptionsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite listItem = e.DisplayItem as Sprite;
            bool arg = false;

            if (arg)
            {
                list_boolMiscOptions.SelectedIndexes.Add(e.ItemIndex);
                listItem.GetChildByName("mc_full").Visible = true;
            }
        }

        /// <summary>
        /// Only toggles the filled box and does not write to the settings object.
        /// </summary>
        private void MiscOptionsItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite listItem = e.DisplayItem as Sprite;
            int optionIndex = e.ItemIndex;

            listItem.GetChildByName("mc_full").Visible = true;
        }

        private void MiscOptionsItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite listItem = e.DisplayItem as Sprite;
            int itemIndex = e.ItemIndex;

            listItem.GetChildByName("mc_full").Visible = false;
        }

        /// <summary>
        /// Same row layout as GraphicsOptionsItemCreateHandler, with a single "windows.FULLSCREEN"
        /// row at index 0.
        /// </summary>
        private DisplayObject MiscOptionsItemCreateHandler(int itemIndex, object[] args)
        {
            Sprite container = new Sprite();
            container.Name = "mc_checkBox" + itemIndex;

            BitmapBase mc_empty = new BitmapBase(menuSettings.settings_checkbox_empty);
            mc_empty.Name = "mc_empty";
            container.AddChild(mc_empty);

            BitmapBase mc_full = new BitmapBase(menuSettings.settings_checkbox_full);
            mc_full.Name = "mc_full";
            mc_full.Visible = false;
            container.AddChild(mc_full);

            TextBase tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.X = 115;
            tf_label.Y = 40;
            tf_label.TextColor = 0x9698F4;
            tf_label.FontName = "Roboto";
            tf_label.IsUpperCase = false;
            tf_label.Align = TextFormatAlign.Left;
            container.AddChild(tf_label);

            switch (itemIndex)
            {
                case 0:
                    tf_label.Text = LocalizationManager.FromStringID("windows.FULLSCREEN");
                    break;
            }
            container.Y = 138 * itemIndex;

            return container;
        }

        /// <summary>
        /// Sets the window resolution to the current stage size and selects it, or the trailing
        /// "Custom" entry, then saves unless in reset mode.
        /// </summary>
        public void UpdateWindowResolutionOptionToCustom(bool isResetMode = false)
        {
            // After Apply or Reset this call only clears the flag and returns, leaving the
            // resolution untouched.
            if (isOptionAppliedByUser)
            {
                isOptionAppliedByUser = false;
                return;
            }

            // Example: a 1599x899 stage stores 1600x900 and selects "1600x900". A 1700x950 stage
            // stores 1701x951 and selects "Custom".
            GraphicsSettingsVO.windowResolution.Width = CurrentResolution.Width = Stage.StageWidth + StageOffset;
            GraphicsSettingsVO.windowResolution.Height = CurrentResolution.Height = Stage.StageHeight + StageOffset;

            if (IsCurrentResolutionAvailable())
            {
                string str = GraphicsSettingsVO.windowResolution.Width.ToString() + "x" + GraphicsSettingsVO.windowResolution.Height.ToString();
                Opt_WindowResolution.SetCurrentOption(str);
            }
            else
            {
                // ContentMaxIndex is the last option, which ReinitWindowResolutionOption fills
                // with "Custom" when it is empty.
                Opt_WindowResolution.SetCurrentOptionByIndex(Opt_WindowResolution.ContentMaxIndex);
            }

            // Reset mode skips both the low-end preset fallback and the save, because the Reset
            // handler saves once itself.
            if(!isResetMode)
            {
                // A low-end device without an available config falls back to preset 0 and applies
                // it before saving.
                if (GraphicsSettingBridge.DeviceProfile == "LOW_END" && !GraphicsSettingBridge.IsConfigAvailable)
                {
                    Opt_GraphicsPreset.SetCurrentOptionByIndex(0);
                    ApplyGraphicsPreset();
                }

                // Persists the stage-derived resolution together with every other current setting.
                GraphicsSettingBridge.Save(GraphicsSettingsVO);
            }

            isOptionAppliedByUser = false;
        }

        /// <summary>
        /// Shows the restart warning at most once per flagged change, then saves the current
        /// settings.
        /// </summary>
        private void OnApplySaveButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            // The flag is set by CheckIfNeedToRestart when a quality value changed since the
            // widgets last showed it.
            if(isNeedToRestart)
            {
                ShowWarningToRestartPopup();
                isNeedToRestart = false;
            }

            // Makes the next UpdateWindowResolutionOptionToCustom call skip its work.
            isOptionAppliedByUser = true;
            GraphicsSettingBridge.Save(GraphicsSettingsVO);
        }

        /// <summary>
        /// Resets the settings object through the bridge, refreshes every widget from it in reset
        /// mode, then saves.
        /// </summary>
        private void OnResetButtonTouchEnd(object sender, TouchEventArgs touchEvent)
        {
            isOptionAppliedByUser = true;
            // Runs before SetOptionsItemValue so the widgets show the default values.
            GraphicsSettingBridge.ResetSettingsToDefault(GraphicsSettingsVO);
            // Because isOptionAppliedByUser is true, a stage size not in the list leaves the reset
            // resolution as it is.
            SetOptionsItemValue(true);
            GraphicsSettingBridge.Save(GraphicsSettingsVO);
        }

        /// <summary>
        /// Rebuilds the resolution options from the sizes that fit the device, with one extra slot
        /// at the end.
        /// </summary>
        protected void ReinitWindowResolutionOption()
        {
            int count = 0;
            // First pass counts the fitting sizes to size the array.
            for(int i = 0; i < ResolutionList.Count; i++)
            {
                if(GraphicsSettingBridge.DevicePhysicalResolution.Width >= ResolutionList[i].Width && GraphicsSettingBridge.DevicePhysicalResolution.Height >= ResolutionList[i].Height)
                {
                    count++;
                }
            }

            // Example: a 1920x1080 device fits the first seven sizes, so the array has 8 slots.
            string[] arrResolutions = new string[count+1];

            // Second pass writes each fitting size at its ResolutionList position, which keeps
            // option index and list index aligned.
            for (int i = 0; i < ResolutionList.Count; i++)
            {
                if (GraphicsSettingBridge.DevicePhysicalResolution.Width >= ResolutionList[i].Width && GraphicsSettingBridge.DevicePhysicalResolution.Height >= ResolutionList[i].Height)
                {
                    String str = ResolutionList[i].Width + "x" + ResolutionList[i].Height;
                    arrResolutions[i] = str; 
                }
            }

            // In the 1920x1080 example, slot 7 is still null and becomes "Custom". A 3840x2160
            // device fills slots 0 to 8 and gets "Custom" in slot 9.
            if(arrResolutions[arrResolutions.Length-1] == null)
            {
                arrResolutions[arrResolutions.Length-1] = "Custom";
            }

            // Replaces the options shown by the menu.
            Opt_WindowResolution.ReinitOptions(arrResolutions);
        }

        /// <summary>
        /// Dims the preset, quality and graphics-checkbox controls to half opacity and detaches
        /// their handlers, leaving them visible but inactive.
        /// </summary>
        protected void RestrictSettings()
        {
            list_boolGraphicsOptions.Alpha = 0.5f;
            Opt_GraphicsPreset.Alpha = 0.5f;
            Opt_ShadowQuality.Alpha = 0.5f;
            Opt_EnvironmentQuality.Alpha = 0.5f;

            // Stops the menus' own buttons from reacting, so the displayed index cannot change.
            Opt_GraphicsPreset.UnregisterButtonTouchEnds();
            Opt_ShadowQuality.UnregisterButtonTouchEnds();
            Opt_EnvironmentQuality.UnregisterButtonTouchEnds();

            // Removes the handlers RegisterFocusedListeners would have added for these controls.
            Opt_GraphicsPreset.TouchEnd -= GraphicsPresetTouchEnd;
            Opt_ShadowQuality.TouchEnd -= ShadowQualityTouchEnd;
            Opt_EnvironmentQuality.TouchEnd -= EnvironmentQualityTouchEnd;
            list_boolGraphicsOptions.ItemData -= GraphicsOptionsItemDataHandler;
            list_boolGraphicsOptions.ItemSelect -= GraphicsOptionsItemSelectHandler;
            list_boolGraphicsOptions.ItemDeselect -= GraphicsOptionsItemDeselectHandler;
        }

        /// <summary>
        /// Asks the bridge which preset matches the current settings and, if it differs, updates
        /// both the menu and the settings object. The menu is set by index, so no TouchEnd runs and
        /// ApplyGraphicsPreset is not triggered.
        /// </summary>
        protected void CheckforGraphicsPreset()
        {
            // The result is cast to an index of Opt_GraphicsPreset, so it must be one of the three
            // presets listed there.
            GraphicsPreset currentPreset = GraphicsSettingBridge.ValidateCurrentPreset(GraphicsSettingsVO);
            if (currentPreset != GraphicsSettingsVO.graphicsPreset)
            {
                Opt_GraphicsPreset.SetCurrentOptionByIndex((int)(currentPreset));
                GraphicsSettingsVO.graphicsPreset = currentPreset;
            }
        }

        /// <summary>
        /// Reads the preset from the menu, not from the settings object, so callers set the menu
        /// first.
        /// </summary>
        protected void ApplyGraphicsPreset(bool isResetMode = false)
        {
            // Index 0 is Low, 1 is High and 2 is Custom, matching the menu's string order.
            GraphicsPreset preset = (GraphicsPreset)(Opt_GraphicsPreset.GetCurrentOptionIndex());
            // Custom keeps the user's own values, except in reset mode, where the widgets still
            // need refreshing.
            if (preset == GraphicsPreset.Custom && !isResetMode)
            {
                return;
            }

            // The bridge writes the preset's values into the settings object.
            if (preset == GraphicsPreset.High)
            {
                GraphicsSettingBridge.GetHighPreset(GraphicsSettingsVO);
            }
            else if (preset == GraphicsPreset.Low)
            {
                GraphicsSettingBridge.GetLowPreset(GraphicsSettingsVO);
            }
            // Must run before the quality menus are updated. Otherwise the menus would already
            // match the new values and no change would be detected.
            CheckIfNeedToRestart();
            // Setting by index keeps these menus from raising TouchEnd, so the quality handlers do
            // not run again.
            Opt_ShadowQuality.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.shadowQuality));
            Opt_EnvironmentQuality.SetCurrentOptionByIndex((int)(GraphicsSettingsVO.environmentQuality));
            // Also refreshes the checkboxes the preset may have changed.
            SetBoolGraphicsOptions();
        }

        /// <summary>
        /// Sets isNeedToRestart when either stored quality differs from what its menu shows. It
        /// never clears the flag. Only Apply does.
        /// </summary>
        private void CheckIfNeedToRestart()
        {
            // Example: shadow stored as High (2) while the menu still shows Medium (1) sets the
            // flag.
            if((int)GraphicsSettingsVO.shadowQuality != Opt_ShadowQuality.GetCurrentOptionIndex() ||
                (int)GraphicsSettingsVO.environmentQuality != Opt_EnvironmentQuality.GetCurrentOptionIndex())
            {
                isNeedToRestart = true;
            }
        }

        /// <summary>
        /// Redraws both checkbox lists from the settings object and rebuilds their selection sets
        /// so later taps select or deselect correctly.
        /// </summary>
        protected void SetBoolGraphicsOptions()
        {
            // Cleared first so the selection holds only the indices that are on.
            list_boolGraphicsOptions.SelectedIndexes.Clear();
            for (int i = 0; i <= list_boolGraphicsOptions.ItemCount - 1; i++)
            {
                // Rows are looked up by data index and cast to Sprite, which assumes each row has
                // already been created through the create handlers.
                Sprite checkBox = list_boolGraphicsOptions.GetItemByDataIndex(i) as Sprite;
                bool isFull = false;

                switch (i)
                {
                    case 0:
                        isFull = GraphicsSettingsVO.enablePostEffects;
                        break;
                    case 1:
                        isFull = GraphicsSettingsVO.renderTargetMSAA == MSAALevel.Multisample4x;
                        break;
                }

                // Shows or hides the filled box to match the setting, using the same "mc_full"
                // name the create handler gave it.
                checkBox.GetChildByName("mc_full").Visible = isFull;

                if (isFull)
                {
                    list_boolGraphicsOptions.SelectedIndexes.Add(i);
                }
                else
                {
                    list_boolGraphicsOptions.SelectedIndexes.Remove(i);
                }
            }

            // Same rebuild for the single fullscreen row.
            list_boolMiscOptions.SelectedIndexes.Clear();
            for (int i = 0; i <= list_boolMiscOptions.ItemCount - 1; i++)
            {
                Sprite checkBox = list_boolMiscOptions.GetItemByDataIndex(i) as Sprite;
                bool isFull = false;

                if (i == 0)
                {
                    // Reverts enableFullscreen to the value captured in isFullScreen, so a preset
                    // applied through ApplyGraphicsPreset leaves fullscreen unchanged.
                    if(isFullScreen != GraphicsSettingsVO.enableFullscreen)
                    {
                        GraphicsSettingsVO.enableFullscreen = isFullScreen;
                    }

                    isFull = GraphicsSettingsVO.enableFullscreen;
                }

                checkBox.GetChildByName("mc_full").Visible = isFull;

                if (isFull)
                {
                    list_boolMiscOptions.SelectedIndexes.Add(i);
                }
                else
                {
                    list_boolMiscOptions.SelectedIndexes.Remove(i);
                }
            }
        }

        /// <summary>
        /// Stage size plus StageOffset in each dimension, built fresh on every call.
        /// </summary>
        private Resolution GetCurrentResolution()
        {
            return new Resolution(Stage.StageWidth + StageOffset, Stage.StageHeight + StageOffset);
        }

        /// <summary>
        /// True only when the offset stage size matches one of the nine ResolutionList entries
        /// exactly. It does not check whether that entry survived the device filter.
        /// </summary>
        private bool IsCurrentResolutionAvailable()
        {
            Resolution res = GetCurrentResolution();

            for(int i = 0; i < ResolutionList.Count; i++)
            {
                if(res.Width == ResolutionList[i].Width && res.Height == ResolutionList[i].Height)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks the HUD component to show a popup with the power-warning title and text and a
        /// single OK button whose callback does nothing.
        /// </summary>
        private void ShowWarningToRestartPopup()
        {
            // The HUD component is looked up on every call, so it must exist on the stage's world
            // when Apply is pressed.
            Stage.World.GetGlobalComponent<HudComponent>().OnShowErrorPopup.Invoke("menu.settings_power_warning", "menu.settings_power_warning_text", true,
                     new List<HudComponent.ButtonAction>(){
                    new HudComponent.ButtonAction
                    {
                        TextId = "menu.common_btn_ok",
                        Callback = (r) =>
                        {
                        },
                    }
                                         }, null, true);
        }
    }
}
