// Stand-in of the engine core: the device's graphics option profiles, its secure preferences and crash-report keys.
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>Graphics option profiles, from lowest to highest; the device's optimal GPU profile is OptimalIndex, moved by the player's override.</summary>
	public static class GameOptionManager
	{
		static readonly string[] gpuProfiles = { "GPU_0_LOWEST", "GPU_1_LOW", "GPU_2_MEDIUM", "GPU_2.5_HIGH_MINUS", "GPU_3_HIGH", "GPU_4_VERY_HIGH", "GPU_4.5_HIGHEST_MINUS", "GPU_5_HIGHEST" };

		public static int OptimalIndex { get; set; } = 4;
		public static int GPUOverride { get; private set; }
		public static int ReachedStage { get; private set; } = -1;

		public static void MarkApplicationReachedToStage(int stage) => ReachedStage = stage;
		public static string GetOptimalProfileName(string option) => option == "GPU" ? gpuProfiles[OptimalIndex] : "";
		public static string ConvertToString(string profileName) => profileName ?? "";
		public static bool HasBetterQuality(string option) => option == "GPU" && OptimalIndex < gpuProfiles.Length - 1;
		public static bool HasBetterPerformance(string option) => option == "GPU" && OptimalIndex > 0;
		public static void SetGPUOverriddenProfile(int offset) => GPUOverride = offset;
		public static void RemoveGPUOverriddenProfile() => GPUOverride = 0;
	}

	/// <summary>Preferences kept in the device's secure store.</summary>
	public static class AppPreferences
	{
		public static readonly Dictionary<string, object> Secure = new Dictionary<string, object>();

		public static void SetSecurePreference(string key, bool value) { lock (Secure) Secure[key] = value; }
	}

	/// <summary>Keys attached to crash reports (the stand-in sends none).</summary>
	public static class Crashlytics
	{
		public static readonly Dictionary<string, string> Values = new Dictionary<string, string>();

		public static void SetStringValue(string value, string key) { lock (Values) Values[key] = value; }
	}
}
