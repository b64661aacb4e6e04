/*
 * Holds one graphics configuration. A new instance carries the default values, which the settings
 * bridge uses as its starting state, as its preset base and as the reset source.
 */
using Game;

namespace UserInterface.Bridges.Setting
{
  public class GraphicsSettings : VariableObject
  {
    public GraphicsPreset graphicsPreset = GraphicsPreset.Custom;
    public float renderTargetSizeScale = 1f;
    public GraphicsQuality shadowQuality = GraphicsQuality.Medium;
    public bool enablePostEffects = true;
    public MSAALevel renderTargetMSAA = MSAALevel.Multisample1x;
    public GraphicsQuality environmentQuality = GraphicsQuality.High;
    public bool enableFullscreen = true;
    public Resolution windowResolution = new Resolution(1024, 768);
    public GraphicsQuality fpsLimiter = GraphicsQuality.Medium;
  }
}
