// Stand-in of the engine core: platform facts, profile events and routed events.
using System;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	public static class PlatformInfo
	{
		public enum PlatformType
		{
			Android,
			ANDROID,
			AndroidMarket,
			IOS,
			iOS,
			AppleCenter,
			TABLET,
			MAC,
			STEAM,
			STEAM_WIN,
		}

		/// <summary>The stand-in runs as a desktop (Steam) build unless a run says otherwise.</summary>
		public static PlatformType CurrentPlatform { get; set; } = PlatformType.STEAM;
	}

	/// <summary>An event raised on a world and handled by whoever registered for it (World.AddHandler).</summary>
	public class RoutedEvent
	{
		public RoutedEvent(string name) { Name = name; }
		public string Name { get; }
		public override string ToString() => Name;
	}

	public delegate void RoutedEventHandler<T>(IRoutedEventNode sender, T e);

	/// <summary>The player's profile component; the game's profile derives from it and raises ProfileLoaded once loaded.</summary>
	public class ProfileComponent : UserComponentBase, IRoutedEventNode
	{
		public class ProfileEventArgs : EventArgs
		{
			public ProfileEventArgs(ProfileComponent profile) { Profile = profile; }
			public ProfileComponent Profile { get; }
		}

		public static readonly RoutedEvent ProfileLoaded = new RoutedEvent("ProfileLoaded");
		public static readonly RoutedEvent ProfileUnloaded = new RoutedEvent("ProfileUnloaded");

		public bool IsLoaded { get; private set; }

		protected void RaiseProfileLoaded()
		{
			IsLoaded = true;
			World.RaiseEvent(ProfileLoaded, this, new ProfileEventArgs(this));
		}

		protected void RaiseProfileUnloaded()
		{
			IsLoaded = false;
			World.RaiseEvent(ProfileUnloaded, this, new ProfileEventArgs(this));
		}
	}
}
