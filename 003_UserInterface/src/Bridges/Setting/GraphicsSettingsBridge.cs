/*
 * Connects the graphics settings menu to the world's GraphicsSettingsComponent. The constructor
 * builds fixed high and low reference settings and copies device facts from the component.
 * GetSetting reloads the user settings and, when a config exists, parses each stored value by key
 * into one shared GraphicsSettings. Save hands a GraphicsSettings back as a keyed dictionary whose
 * keys match those GetSetting reads, then marks the config available. The preset helpers compare
 * against, or copy, only four quality fields of the references.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Game;
using UserInterface;
using UserInterface.Managers;




namespace UserInterface.Bridges.Setting
{
  public class GraphicsSettingsBridge : Bridge
  {
    private GraphicsSettingsComponent _settingGraphicsComponent;

    /// <summary>
    /// One instance is reused by every GetSetting call, so a caller holding an earlier result sees
    /// it change on the next call.
    /// </summary>
    private GraphicsSettings CurrentSettings;
    private GraphicsSettings MaxSettings;
    private GraphicsSettings MinSettings;

    public Resolution DevicePhysicalResolution;
    public string     DeviceProfile { get;set; } 
    public string     DeviceGPUName { get;set; }

    public bool IsConfigAvailable { get;set; }
    
    public GraphicsSettingsBridge(RootManager root) : base(root)
    {
      _settingGraphicsComponent = Stage.World.GetGlobalComponent<GraphicsSettingsComponent>();
      CurrentSettings = new GraphicsSettings();   
      MaxSettings = new GraphicsSettings();
      MaxSettings.environmentQuality = GraphicsQuality.High;
      MaxSettings.renderTargetMSAA = MSAALevel.Multisample4x;
      MaxSettings.enablePostEffects = true;
      MaxSettings.renderTargetSizeScale = 1f;
      MaxSettings.shadowQuality = GraphicsQuality.High;
      MaxSettings.graphicsPreset = GraphicsPreset.High;

      MinSettings = new GraphicsSettings();
      MinSettings.environmentQuality = GraphicsQuality.Low;
      MinSettings.renderTargetMSAA = MSAALevel.Multisample1x;
      MinSettings.enablePostEffects = false;
      MinSettings.renderTargetSizeScale = 1f;
      MinSettings.shadowQuality = GraphicsQuality.Low;
      MinSettings.graphicsPreset = GraphicsPreset.Low;

      DeviceProfile = _settingGraphicsComponent.DeviceProfile;
      DevicePhysicalResolution.Width = _settingGraphicsComponent.DevicePhysicalPixelWidth;
      DevicePhysicalResolution.Height = _settingGraphicsComponent.DevicePhysicalPixelHeight;
      DeviceGPUName = _settingGraphicsComponent.DeviceGPUName;
      
      // Decides whether GetSetting parses stored values or returns CurrentSettings unchanged.
      IsConfigAvailable = _settingGraphicsComponent.isConfigFileAvailable;
    }

    public override void Destroy()
    {
      base.Destroy();
    }
    
    /// <summary>
    /// Gets Current Setting in Graphics
    /// </summary>
    /// <returns>GraphicsSettings</returns>
    public GraphicsSettings GetSetting()
    {
      // Reloading runs before the availability check on every call. With no config, the result
      // keeps its construction defaults or whatever an earlier call wrote.
      LoadGraphicsSettings();
      if (IsConfigAvailable)
      {
        // Each stored value is converted with the invariant culture, so number parsing does not
        // vary by locale. Enum fields go through int, so a stored 2 becomes the member whose value
        // is 2. A malformed string makes Convert throw.
        CurrentSettings.graphicsPreset = (GraphicsPreset)Convert.ToInt32(_settingGraphicsComponent.GetValue("graphicsPreset"), CultureInfo.InvariantCulture);
        CurrentSettings.renderTargetSizeScale = Convert.ToSingle(_settingGraphicsComponent.GetValue("renderTargetSizeScale"), CultureInfo.InvariantCulture);
        CurrentSettings.shadowQuality = (GraphicsQuality)Convert.ToInt32(_settingGraphicsComponent.GetValue("shadowQuality"), CultureInfo.InvariantCulture);
        CurrentSettings.enablePostEffects = Convert.ToBoolean(_settingGraphicsComponent.GetValue("enablePostEffects"), CultureInfo.InvariantCulture);
        CurrentSettings.renderTargetMSAA = (MSAALevel)Convert.ToInt32(_settingGraphicsComponent.GetValue("renderTargetMSAA"), CultureInfo.InvariantCulture);
        CurrentSettings.environmentQuality = (GraphicsQuality)Convert.ToInt32(_settingGraphicsComponent.GetValue("environmentQuality"), CultureInfo.InvariantCulture);
        CurrentSettings.enableFullscreen = Convert.ToBoolean(_settingGraphicsComponent.GetValue("enableFullscreen"), CultureInfo.InvariantCulture);
        // The resolution is stored under two separate keys, the same ones Save writes.
        CurrentSettings.windowResolution.Width = Convert.ToInt32(_settingGraphicsComponent.GetValue("windowResolutionWidth"), CultureInfo.InvariantCulture);
        CurrentSettings.windowResolution.Height = Convert.ToInt32(_settingGraphicsComponent.GetValue("windowResolutionHeight"), CultureInfo.InvariantCulture);
        CurrentSettings.fpsLimiter = (GraphicsQuality)Convert.ToInt32(_settingGraphicsComponent.GetValue("fpsLimiter"), CultureInfo.InvariantCulture);

      }
     
      return CurrentSettings;
    }

    /// <summary>
    /// Sets a specific setting in Graphics - NOT SAVED YET - SAVE THE SETTINGS WITH THE SAVE METHOD OF THIS BRIDGE
    /// </summary>
    /// <param name="name">name of the setting</param>
    /// <param name="value">object value and must be of type int or bool</param>
    public void SetValue(string name, object value)
    {
      _settingGraphicsComponent.SetValue(name, value);
    }
    
    /// <summary>
    /// A scratch dictionary reused by Save. Dictionary.Add throws on an existing key, so it is
    /// cleared before and after each save.
    /// </summary>
    Dictionary<string, object> UserGraphicSettings_inBridge = new Dictionary<string, object>();

    /// <summary>
    /// Use to save your settings to the user profile 
    /// </summary>
    public void Save(GraphicsSettings settings)
    {
      if(UserGraphicSettings_inBridge.Count != 0 ) 
        UserGraphicSettings_inBridge.Clear();
      
      // These keys must match the ones GetSetting reads. Enum fields are added as enum values, not
      // ints.
      UserGraphicSettings_inBridge.Add("graphicsPreset", settings.graphicsPreset);
      UserGraphicSettings_inBridge.Add("renderTargetSizeScale", settings.renderTargetSizeScale);
      UserGraphicSettings_inBridge.Add("shadowQuality", settings.shadowQuality);
      UserGraphicSettings_inBridge.Add("enablePostEffects", settings.enablePostEffects);
      UserGraphicSettings_inBridge.Add("renderTargetMSAA", settings.renderTargetMSAA);
      UserGraphicSettings_inBridge.Add("environmentQuality", settings.environmentQuality);
      UserGraphicSettings_inBridge.Add("enableFullscreen", settings.enableFullscreen);
      UserGraphicSettings_inBridge.Add("windowResolutionWidth", settings.windowResolution.Width);
      UserGraphicSettings_inBridge.Add("windowResolutionHeight", settings.windowResolution.Height);
      UserGraphicSettings_inBridge.Add("fpsLimiter", settings.fpsLimiter);
      
      _settingGraphicsComponent.InputGraphicsSettings(UserGraphicSettings_inBridge);
      
      UserGraphicSettings_inBridge.Clear();
      IsConfigAvailable = true; //Since the settings have been saved, the config file is now availables
    }
    
    public void LoadGraphicsSettings()
    {
      _settingGraphicsComponent.LoadUserSettings();
    }

    /// <summary>
    /// Compares only environment quality, shadow quality, post effects and MSAA, checking High
    /// first. Scale, fullscreen, resolution, fps limit and the stored preset are ignored. For
    /// example, Low, Low, post effects off and 1x gives Low, while the same with 4x MSAA gives
    /// Custom.
    /// </summary>
    public GraphicsPreset ValidateCurrentPreset(GraphicsSettings settings)
    {
      if (settings.environmentQuality == MaxSettings.environmentQuality && settings.shadowQuality == MaxSettings.shadowQuality && settings.enablePostEffects == MaxSettings.enablePostEffects
          && settings.renderTargetMSAA == MaxSettings.renderTargetMSAA)
      {
        return GraphicsPreset.High;
      }
      else if (settings.environmentQuality == MinSettings.environmentQuality && settings.shadowQuality == MinSettings.shadowQuality && settings.enablePostEffects == MinSettings.enablePostEffects
          && settings.renderTargetMSAA == MinSettings.renderTargetMSAA)
      {
        return GraphicsPreset.Low;
      }
      else
      {
        return GraphicsPreset.Custom;
      }
    }

    /// <summary>
    /// Overwrites only the four compared fields on the given object and leaves graphicsPreset for
    /// the caller to set.
    /// </summary>
    public void GetHighPreset(GraphicsSettings settings)
    {
      settings.environmentQuality = MaxSettings.environmentQuality;
      settings.shadowQuality = MaxSettings.shadowQuality;
      settings.enablePostEffects = MaxSettings.enablePostEffects;
      settings.renderTargetMSAA = MaxSettings.renderTargetMSAA;
    }

    /// <summary>
    /// Mirrors GetHighPreset using the low reference values.
    /// </summary>
    public void GetLowPreset(GraphicsSettings settings)
    {
      settings.environmentQuality = MinSettings.environmentQuality;
      settings.shadowQuality = MinSettings.shadowQuality;
      settings.enablePostEffects = MinSettings.enablePostEffects;
      settings.renderTargetMSAA = MinSettings.renderTargetMSAA;
    }
    
    /// <summary>
    /// Copies defaults from a fresh GraphicsSettings, but enableFullscreen and windowResolution
    /// keep their current values.
    /// </summary>
    public void ResetSettingsToDefault(GraphicsSettings settings)
    {
      GraphicsSettings _defaultsettings = new GraphicsSettings();

      settings.graphicsPreset = _defaultsettings.graphicsPreset;
      settings.renderTargetSizeScale = _defaultsettings.renderTargetSizeScale;
      settings.shadowQuality = _defaultsettings.shadowQuality;
      settings.enablePostEffects = _defaultsettings.enablePostEffects;
      settings.renderTargetMSAA = _defaultsettings.renderTargetMSAA;
      settings.environmentQuality = _defaultsettings.environmentQuality;
      settings.fpsLimiter = _defaultsettings.fpsLimiter;
    }
  }
}
