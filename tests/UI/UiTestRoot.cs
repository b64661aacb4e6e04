using System;
using System.Collections.Generic;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Managers;

namespace Tests.UI
{
	/// <summary>
	/// Starts a UI root the way the program does: a world with the host's components from the data files,
	/// an SWFComponent naming the root class, and frames until the root has built its menu stack.
	/// </summary>
	sealed class UiTestRoot : IDisposable
	{
		public World World { get; }
		public SWFComponent Host { get; }

		public UiTestRoot(string rootClass)
		{
			if (!ComponentAssemblies.Assemblies.Contains(typeof(RootManager).Assembly))
			{
				ComponentAssemblies.Assemblies.Add(typeof(RootManager).Assembly);
			}
			new GameApplication();
			World = new World("UiTest");
			GameHost.Load(GameHost.DefaultDataDir, World);
			Host = World.AddSceneComponent<SWFComponent>();
			Host.RootClassName = "UserInterface." + rootClass;
			World.Start();
			Tests.Engine.Frames.RunUntil(() => Root?.MenuStack?.Top != null);
		}

		public RootManager Root => Host.Stage?.GetChildByName("root") as RootManager;

		public void RunFrames(int count)
		{
			for (int i = 0; i < count; i++)
			{
				GameApplication.Instance.RunFrame(TimeSpan.FromMilliseconds(33));
			}
		}

		/// <summary>Every display object named name under container, in draw order.</summary>
		public static List<DisplayObject> FindAll(DisplayObjectContainer container, string name)
		{
			var found = new List<DisplayObject>();
			foreach (DisplayObject child in container.Children)
			{
				if (child.Name == name) found.Add(child);
				if (child is DisplayObjectContainer inner) found.AddRange(FindAll(inner, name));
			}
			return found;
		}

		public void Dispose()
		{
			World.Dispose();
		}
	}
}
