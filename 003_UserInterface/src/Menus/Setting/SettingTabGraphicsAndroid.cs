/*
 * Builds the Android graphics settings tab: two option pickers, one for screen density and one for
 * visual quality, plus a row of Reset and Apply buttons, all laid out in the constructor. Init
 * creates a GraphicSettingsAndroid helper. It loads the stored or device-derived choices, and the
 * tab uses them to set each picker's current index and its allowed min/max range. Touch handlers
 * pass picker changes to the helper, which keeps them in a static dictionary. Reset or Apply first
 * shows a warning popup; confirming it resets or saves the settings, sets a shader-cache flag and
 * restarts the app.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.Setting
{ 
    /// <summary>
    /// Display sprite for the graphics tab; Init must run before any touch handler fires, because
    /// SettingTabGraphicsHandler stays null until then.
    /// </summary>
    public class SettingTabGraphicsAndroid : Ixtarex.Engine.UI.Flash.Display.Sprite
    {
        /// <summary>
        /// Item indices of list_configureButton; ItemCount is set to 2 in Init so that only these
        /// two items exist.
        /// </summary>
        private const int IDX_RESET_BTN = 0, IDX_APPLY_BTN = 1;

        private TextBase tf_graphicsLabel;
        private TextBase tf_ScreenDensityLabel;
        private TextBase tf_VisualQualityLabel;
        private SelectionMenu Opt_ScreenDensityPreset;
        private SelectionMenu Opt_VisualQualityPreset;
        private ListBase list_configureButton;
       
        /// <summary>
        /// Helper that holds the pending choices and writes them to the graphics component;
        /// assigned only in Init.
        /// </summary>
        public GraphicSettingsAndroid SettingTabGraphicsHandler; 

        public SettingTabGraphicsAndroid()
        {
            Name = "menu_GraphicsSettings";

            // Vertical gap between the density row and the visual quality row; the quality picker
            // also gets an extra 10 so it sits 160 below the density picker.
            int spaceOptions = 150;

            // ***************graphics Label*********************
            tf_graphicsLabel = new TextBase();
            tf_graphicsLabel.Name = "tf_graphicsLabel";
            tf_graphicsLabel.MouseEnabled = false;
            tf_graphicsLabel.FontName = "BebasNeue";
            tf_graphicsLabel.FontSize = 80;
            tf_graphicsLabel.X = 875f;
            tf_graphicsLabel.Y = 204;
            tf_graphicsLabel.StringID = "android.GRAPHICS";
            tf_graphicsLabel.Filters = TextColors.LightBlueShadowLarge;

            AddChild(tf_graphicsLabel);
            

            // ********** Screen Density ***********
            tf_ScreenDensityLabel = new TextBase();
            tf_ScreenDensityLabel.Name = "tf_menuTitle";
            tf_ScreenDensityLabel.MouseEnabled = false;
            tf_ScreenDensityLabel.FontName = "Roboto";
            tf_ScreenDensityLabel.FontSize = 35;
            tf_ScreenDensityLabel.X = 250f;
            tf_ScreenDensityLabel.Y = 400;
            tf_ScreenDensityLabel.StringID = "android.SCREEN_DENSITY";
            tf_ScreenDensityLabel.IsUpperCase = true;
            tf_ScreenDensityLabel.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_ScreenDensityLabel.TextColor = 0x9698F4;

            AddChild(tf_ScreenDensityLabel);


            // Entry order must match the ScreenDensity enum (Low, Medium, High, Ultra), because
            // picker indices are passed straight to ScreenDensityChange.
            string[] screenDensityName = { "android.LOW", "android.MEDIUM", "android.HIGH", "android.VERY_HIGH" };
            Opt_ScreenDensityPreset = new SelectionMenu(screenDensityName, false);
            Opt_ScreenDensityPreset.MenuTitle = "";
            Opt_ScreenDensityPreset.X = 100f;
            Opt_ScreenDensityPreset.Y = 410f;

            AddChild(Opt_ScreenDensityPreset);

            // ****************Visual Quality **************

            tf_VisualQualityLabel = new TextBase();
            tf_VisualQualityLabel.Name = "tf_menuTitle";
            tf_VisualQualityLabel.MouseEnabled = false;
            tf_VisualQualityLabel.FontName = "Roboto";
            tf_VisualQualityLabel.FontSize = 35;
            tf_VisualQualityLabel.X = 250f;
            // Placed relative to the density picker, so moving that picker moves this label too:
            // 410 + 150 = 560.
            tf_VisualQualityLabel.Y = Opt_ScreenDensityPreset.Y + spaceOptions;
            tf_VisualQualityLabel.StringID = "android.VISUAL_QUALITY";
            tf_VisualQualityLabel.IsUpperCase = true;
            tf_VisualQualityLabel.Align = Ixtarex.Engine.UI.Flash.Text.TextFormatAlign.Left;
            tf_VisualQualityLabel.TextColor = 0x9698F4;

            AddChild(tf_VisualQualityLabel);


            // Entry order must match the VisualQuality enum (BetterPerformance, Optimal,
            // BetterVisual), since the picker index is stored as the quality value.
            string[] visualQualityName = { "android.BETTER_PERFORMANCE", "android.OPTIMAL", "android.BETTER_VISUALS"};
            Opt_VisualQualityPreset = new SelectionMenu(visualQualityName, false);
            Opt_VisualQualityPreset.MenuTitle = "";
            Opt_VisualQualityPreset.X = 100f;
            Opt_VisualQualityPreset.Y = Opt_ScreenDensityPreset.Y + spaceOptions + 10;

            AddChild(Opt_VisualQualityPreset);

            list_configureButton = new ListBase();
            list_configureButton.Name = "list_configureButton";
            list_configureButton.X = 720f;
            list_configureButton.Y = 900f;
            // The list creates its buttons through ConfigureItemCreateHandler, once for each index
            // below ItemCount.
            list_configureButton.CreateItemFunction = new Ixtarex.Engine.UI.Controls.ListView.CreateItemDelegate(ConfigureItemCreateHandler);

            AddChild(list_configureButton);
        }

        /// <summary>
        /// Must be called after construction and before RegisterFocusedListeners; every later
        /// handler relies on the helper created here.
        /// </summary>
        public void Init(Game.GraphicsSettingsComponent Graphics)
        {
            SettingTabGraphicsHandler = new GraphicSettingsAndroid();
            SettingTabGraphicsHandler.Init(Graphics);

            // Two items, matching IDX_RESET_BTN and IDX_APPLY_BTN.
            list_configureButton.ItemCount = 2;
            list_configureButton.MaxSelectableItems = 0;
            list_configureButton.SelectedIndex = 0;
            list_configureButton.Y = 900f;

            //Screen density
            Opt_ScreenDensityPreset.SetCurrentOptionByIndex(SettingTabGraphicsHandler.CurrentScreenDensity());
            // For a device whose GPU profile maps to High (2), the density range becomes
            // Medium..Ultra, that is 1..3.
            Opt_ScreenDensityPreset.ContentMaxIndex = SettingTabGraphicsHandler.IndexScreenDensityMax();
            Opt_ScreenDensityPreset.ContentMinIndex = SettingTabGraphicsHandler.IndexScreenDensityMin();

            //Visual Quality
            Opt_VisualQualityPreset.SetCurrentOptionByIndex(SettingTabGraphicsHandler.CurrentVisualQuality());
            // Min is Optimal (1) when the GPU has no better-performance profile, and max is
            // Optimal when it has no better-quality profile, so either end can be locked.
            Opt_VisualQualityPreset.ContentMinIndex = SettingTabGraphicsHandler.IndexVisualQualityMin();
            Opt_VisualQualityPreset.ContentMaxIndex = SettingTabGraphicsHandler.IndexVisualQualityMax();
        }

        // Listeners Enable on display
        public void RegisterFocusedListeners()
        {
            // Pair each call with UnregisterFocusedListeners; registering twice would attach each
            // handler twice and run it twice per touch.
            Opt_ScreenDensityPreset.TouchEnd += ScreenDensityPresetTouchEnd;
            Opt_VisualQualityPreset.TouchEnd += VisualQualityTouchEnd;
            list_configureButton.ItemTouchEnd += ConfigureItemTouchEndHandler;
        }

        public void UnregisterFocusedListeners()
        {
            Opt_ScreenDensityPreset.TouchEnd -= ScreenDensityPresetTouchEnd;
            Opt_VisualQualityPreset.TouchEnd -= VisualQualityTouchEnd;
            list_configureButton.ItemTouchEnd -= ConfigureItemTouchEndHandler;
        }

        /// <summary>
        /// Forwards the picker's index to the helper when a touch ends; the new density values are
        /// written to the graphics component at once, while saving waits for Apply.
        /// </summary>
        protected void ScreenDensityPresetTouchEnd(object sender, TouchEventArgs touchEvent)
        {                   
            SettingTabGraphicsHandler.ScreenDensityChange(Opt_ScreenDensityPreset.GetCurrentOptionIndex());
        }

        /// <summary>
        /// Only records the index in the helper's dictionary; nothing reaches the GPU profile until
        /// Apply.
        /// </summary>
        protected void VisualQualityTouchEnd(object sender, TouchEventArgs touchEvent)
        {            
            SettingTabGraphicsHandler.VisualQualityChange(Opt_VisualQualityPreset.GetCurrentOptionIndex());
        }

        /// <summary>
        /// Builds one button per list index; an index that matches neither constant gets no label
        /// but is still created and positioned.
        /// </summary>
        private DisplayObject ConfigureItemCreateHandler(int itemIndex, object[] args)
        {
            SimpleButton item = new SimpleButton(commonButton.btn_large);
            item.Name = "btn_configure" + itemIndex;
            item.SfxTouchEnd = "sfx_ui_confirm";
            item.Textfield.Filters = TextColors.BasicShadow;
            item.ScaleX = 0.8f;
            item.ScaleY = 0.8f;

            switch (itemIndex)
            {
                case IDX_RESET_BTN:
                    item.LabelID = "android.RESET"; //"Reset";
                    break;
                case IDX_APPLY_BTN:
                    item.LabelID = "android.APPLY"; //"Apply";
                    break;                
            }

            // Lays the buttons out side by side: index 0 at X 0, index 1 at 1.05 button widths,
            // which leaves a gap of 5% of a width.
            item.X = item.Width * itemIndex * 1.05f;

            return item;
        }

        /// <summary>
        /// Maps the touched list index to the reset or apply action; other indices are ignored.
        /// </summary>
        private void ConfigureItemTouchEndHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
            DisplayObject item = e.DisplayItem;
            switch (e.ItemIndex)
            {
                case IDX_RESET_BTN:
                    Console.WriteLine("ConfigureItemTouchEndHandler: IDX_RESET_BTN");
                    this.ResetButtonTouchEndHandler();
                    break;
                case IDX_APPLY_BTN:
                    Console.WriteLine("ConfigureItemTouchEndHandler: IDX_APPLY_BTN");
                    this.ApplyButtonTouchEndHandler();
                    break;
            }
        }

        /// <summary>
        /// Reset happens only after the user confirms the warning popup; closing it any other way
        /// does nothing.
        /// </summary>
        private void ResetButtonTouchEndHandler()
        {
            ShowWarningMessageToRestart(result => {
                // Reset restores defaults, sets the shader-cache flag and only then restarts, so
                // the flag is stored before the restart call.
                SettingTabGraphicsHandler.ResetSettings();      
                AppPreferences.SetSecurePreference("ShouldRemoveFolder_shader_info_cache", true);
                Ixtarex.Engine.MenuManager.RestartAppAndroid();            

            });

        }

        /// <summary>
        /// Same confirm-then-restart flow as reset, but it saves the current choices instead of
        /// restoring defaults.
        /// </summary>
        private void ApplyButtonTouchEndHandler()
        {
            ShowWarningMessageToRestart(result => {
                //Save the information and close
                SettingTabGraphicsHandler.ApplySettings();
                AppPreferences.SetSecurePreference("ShouldRemoveFolder_shader_info_cache", true);
                Ixtarex.Engine.MenuManager.RestartAppAndroid();            

            });
        }

        /// <summary>
        /// Shows a warning popup with a single OK button; action is called with true only from that
        /// button's callback, and callers ignore the bool.
        /// </summary>
        private void ShowWarningMessageToRestart(Action<bool> action)
        {
            string tit_txt = Stage.World.Localization.FormatString(new LocId("menu.common_alert_title_warning"));
            string str_description = Stage.World.Localization.FormatString(new LocId("android.MODIFY_VISUAL_QUALITY"));
            Stage.World.GetGlobalComponent<Game.HudComponent>().OnShowErrorPopup(tit_txt, str_description, true, new List<Game.HudComponent.ButtonAction>() {
                        new Game.HudComponent.ButtonAction(){ TextId = "menu.common_btn_ok", Callback = result => {
                                  action(true);                       
                            }                            
                        }
                    }, null, true);
        }
    }


    /// <summary>
    /// Keeps the screen density and visual quality choices in a string-keyed dictionary and turns
    /// them into graphics component values and GPU profile overrides.
    /// </summary>
    public class GraphicSettingsAndroid
    {
        /// <summary>
        /// Static, so every instance shares it, and it outlives the tab; LoadExternalSetting
        /// replaces it whenever a config file is present.
        /// </summary>
        private static Dictionary<string, object> ExternalSettings = new Dictionary<string, object>();
        private Game.GraphicsSettingsComponent GraphicsSettingsComponent;
        /// <summary>
        /// COUNT marks the number of real entries and is used as an upper bound, not as a
        /// selectable value.
        /// </summary>
        private enum ScreenDensity : int { Low = 0, Medium, High, Ultra, COUNT };
        private enum VisualQuality : int { BetterPerformance = 0, Optimal, BetterVisual, COUNT };

        public void Init(Game.GraphicsSettingsComponent graphics)
        {
            GraphicsSettingsComponent = graphics;
            LoadExternalSetting();
        }

        /// <summary>
        /// With no config file, density comes from the device's GPU profile and quality is set to
        /// Optimal. With a config file, both come from the stored "externalSettings" entry.
        /// </summary>
        private void LoadExternalSetting()
        {
            if (!GraphicsSettingsComponent.isConfigFileAvailable)
            {
                // Add is used on first load and the indexer after that, because Add throws on a
                // key that is already present in the shared dictionary.
                if(!ExternalSettings.ContainsKey("screenDensity"))
                    ExternalSettings.Add("screenDensity", IndexScreenDensityDevice());
                else
                    ExternalSettings["screenDensity"] = IndexScreenDensityDevice();

                if (!ExternalSettings.ContainsKey("visualQuality"))
                    ExternalSettings.Add("visualQuality", VisualQuality.Optimal);
                else
                    ExternalSettings["visualQuality"] = GraphicSettingsAndroid.VisualQuality.Optimal;
            }
            else
            {
                // Copies the stored inner dictionary. The cast throws InvalidCastException if
                // UserExternalSettings is not that exact type, and a missing "externalSettings"
                // key throws KeyNotFoundException.
                ExternalSettings = new Dictionary<string, object>(((Dictionary<string, Dictionary<string, object>>)GraphicsSettingsComponent.UserExternalSettings)["externalSettings"]);
            }
        }

        /// <summary>
        /// Convert.ToInt32 handles values stored either as int or as a boxed VisualQuality/int, as
        /// LoadExternalSetting and ScreenDensityChange store them.
        /// </summary>
        public int CurrentScreenDensity()
        {
            return Convert.ToInt32(ExternalSettings["screenDensity"]);
        }

        /// <summary>
        /// Maps the device's optimal GPU profile name to a density index; for example
        /// "GPU_2_MEDIUM" gives 1, and any name not listed falls back to 0 (Low).
        /// </summary>
        public int IndexScreenDensityDevice()
        {
            int index = 0;
            switch (GameOptionManager.ConvertToString(GameOptionManager.GetOptimalProfileName("GPU")))
            {
                case "GPU_0_LOWEST":
                    index = 0;
                    break;
                case "GPU_1_LOW":
                case "GPU_2_MEDIUM":
                    index = 1;
                    break;
                case "GPU_2.5_HIGH_MINUS":
                case "GPU_3_HIGH":
                    index = 2;
                    break;
                case "GPU_4_VERY_HIGH":
                case "GPU_4.5_HIGHEST_MINUS":
                case "GPU_5_HIGHEST":
                    index = 3;
                    break;
            }

            return index;
        }

        /// <summary>
        /// One step above the device index, capped at Ultra: a "GPU_3_HIGH" device gives 2 + 1 = 3;
        /// a "GPU_5_HIGHEST" device gives 4, which equals COUNT, so it becomes 3.
        /// </summary>
        public int IndexScreenDensityMax()
        {
            var indexMax = IndexScreenDensityDevice() + 1;
            if (indexMax == (int)GraphicSettingsAndroid.ScreenDensity.COUNT)
            {
                indexMax -= 1;
            }
            return indexMax;
        }

        /// <summary>
        /// One step below the device index for High and Ultra (2 becomes 1, 3 becomes 2); Low and
        /// Medium devices keep their own index as the minimum.
        /// </summary>
        public int IndexScreenDensityMin()
        {
            var indexMin = IndexScreenDensityDevice();
            switch (indexMin)
            {
                case (int)GraphicSettingsAndroid.ScreenDensity.High:
                    indexMin = (int)GraphicSettingsAndroid.ScreenDensity.Medium;
                    break;
                case (int)GraphicSettingsAndroid.ScreenDensity.Ultra:
                    indexMin = (int)GraphicSettingsAndroid.ScreenDensity.High;
                    break;
            }

            return indexMin;
        }

        /// <summary>
        /// BetterVisual (COUNT - 1 = 2) unless the GPU reports no better-quality profile, in which
        /// case it is Optimal (1).
        /// </summary>
        public int IndexVisualQualityMax()
        {
            var index = (int)GraphicSettingsAndroid.VisualQuality.COUNT - 1; 
            if (GameOptionManager.HasBetterQuality("GPU") == false)
            {
                index = (int)GraphicSettingsAndroid.VisualQuality.Optimal;
            }
            return index;
        }

        /// <summary>
        /// BetterPerformance (0) unless the GPU reports no better-performance profile, in which
        /// case it is Optimal (1).
        /// </summary>
        public int IndexVisualQualityMin()
        {
            var index = 0;
            if (GameOptionManager.HasBetterPerformance("GPU") == false)
            {
                index = (int)GraphicSettingsAndroid.VisualQuality.Optimal;
            }
            return index;
        }

        /// <summary>
        /// Writes phone and tablet DPI values for the chosen level; an index outside 0..3 changes
        /// no DPI but is still stored below.
        /// </summary>
        public void ScreenDensityChange(int idx)
        {
            switch (idx)
            {
                case (int)GraphicSettingsAndroid.ScreenDensity.Low:
                    GraphicsSettingsComponent.SetValue("dpiPhone", 196);
                    GraphicsSettingsComponent.SetValue("dpiTablet", 132);
                    break;
                case (int)GraphicSettingsAndroid.ScreenDensity.Medium:
                    GraphicsSettingsComponent.SetValue("dpiPhone", 264);
                    GraphicsSettingsComponent.SetValue("dpiTablet", 196);
                    break;
                case (int)GraphicSettingsAndroid.ScreenDensity.High:
                    GraphicsSettingsComponent.SetValue("dpiPhone", 290);
                    GraphicsSettingsComponent.SetValue("dpiTablet", 264);
                    break;
                case (int)GraphicSettingsAndroid.ScreenDensity.Ultra:
                    GraphicsSettingsComponent.SetValue("dpiPhone", 336);
                    GraphicsSettingsComponent.SetValue("dpiTablet", 290);
                    break;
            }

            // Stored whatever idx is, so a later CurrentScreenDensity returns the raw index.
            ExternalSettings["screenDensity"] = idx;
        }

        public void VisualQualityChange(int idx)
        {
            ExternalSettings["visualQuality"] = idx;
        }

        /// <summary>
        /// Clears the GPU override and resets the graphics component; the dictionary of pending
        /// choices is left as it is.
        /// </summary>
        public void ResetSettings()
        {
            GameOptionManager.RemoveGPUOverriddenProfile();
            GraphicsSettingsComponent.ResetSettings();
        }

        /// <summary>
        /// Puts the choices on the component under "externalSettings", saves them to file, then
        /// applies the quality choice to the GPU profile.
        /// </summary>
        public void ApplySettings()
        {
            Dictionary<string, Dictionary<string, object>> UserExternalSettings = new Dictionary<string, Dictionary<string, object>>();
            // Adds the static dictionary itself, so later changes made through this helper also
            // show up in the component's UserExternalSettings.
            UserExternalSettings.Add("externalSettings", ExternalSettings);
            GraphicsSettingsComponent.UserExternalSettings = UserExternalSettings;

            GraphicsSettingsComponent.SaveUserSettingsToFile();

            ApplyVisualQuality();
        }

        /// <summary>
        /// Turns the quality choice into a GPU profile override: 1 for BetterVisual, -1 for
        /// BetterPerformance, 0 otherwise.
        /// </summary>
        private void ApplyVisualQuality()
        {
            int visualQuality = CurrentVisualQuality();
            if (visualQuality == (int)GraphicSettingsAndroid.VisualQuality.BetterVisual)
            {
                // If BetterVisual is chosen but the GPU has no better-quality profile, no override
                // is set and any earlier one stays.
                if (GameOptionManager.HasBetterQuality("GPU"))
                {
                    GameOptionManager.SetGPUOverriddenProfile(1);
                } 
            }
            else if (visualQuality == (int)GraphicSettingsAndroid.VisualQuality.BetterPerformance)
            {
                if (GameOptionManager.HasBetterPerformance("GPU"))
                {
                    GameOptionManager.SetGPUOverriddenProfile(-1);
                } 
            }
            else
            {
                // Optimal, and any value outside the enum, clears the override to 0.
                GameOptionManager.SetGPUOverriddenProfile(0);
            }
        }

        /// <summary>
        /// Reads the stored quality index the same way CurrentScreenDensity reads density; it
        /// throws KeyNotFoundException if no load has filled the dictionary.
        /// </summary>
        internal int CurrentVisualQuality()
        {
            return Convert.ToInt32(ExternalSettings["visualQuality"]);
        }
    }
}
