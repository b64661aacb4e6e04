/*
 * Builds a display tree, drives it through a console screen and checks how a tap travels through
 * it and how TweenLite.From animates a node. TestRoot logs every tap it receives on the stage, the
 * panel and the button, in arrival order. StartRoot registers the test assembly, lets a
 * SWFComponent create TestRoot from its full class name and starts the world. Screen wraps that
 * world, so screen commands such as wait advance it, and dump output is collected as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Xunit;

namespace Tests.EngineUI
{
	/// <summary>A root a SWFComponent creates by its class name: a panel holding a button and a label.</summary>
	public class TestRoot : MovieClip
	{
		public readonly List<string> Log = new List<string>();

		public TestRoot() : base(null)
		{
			var panel = new Sprite { Name = "panel", X = 100, Y = 50 };
			var button = new Sprite { Name = "btn" };
			button.Graphics.DrawRect(0, 0, 80, 40);
			panel.AddChild(button);
			panel.AddChild(new Textfield { Name = "tf_label", Text = "Play" });
			AddChild(panel);
			// The stage capture handler is attached only once the root is on the stage, since
			// Stage is only needed from then on.
			AddedToStage += (s, e) => Stage.CaptureTouchTap += (o, t) => Log.Add("stage capture " + ((DisplayObject)t.Target).Name);
			panel.CaptureTouchTap += (o, t) => Log.Add("panel capture");
			button.TouchTap += (o, t) => Log.Add("btn " + t.Phase);
			panel.TouchTap += (o, t) => Log.Add("panel " + t.Phase);
		}
	}

	[Collection("Engine")]
	public class DisplayListTests
	{
		static (ConsoleScreen screen, StringWriter output) Screen(World world)
		{
			var output = new StringWriter();
			// The screen's time step is world.Update, so screen commands advance this world.
			return (new ConsoleScreen(output, dt => world.Update(dt)), output);
		}

		static World StartRoot()
		{
			new GameApplication();
			ComponentAssemblies.Add(typeof(TestRoot).Assembly);
			var world = new World { IsServer = false };
			world.AddSceneComponent<SWFComponent>().RootClassName = typeof(TestRoot).FullName;
			world.Start();
			world.Update(TimeSpan.FromMilliseconds(16));
			return world;
		}

		[Fact]
		public void SWFComponentRootTakesATapThatBubblesToTheParent()
		{
			var world = StartRoot();
			var (screen, output) = Screen(world);
			var root = (TestRoot)ConsoleScreen.ActiveStage.GetChildByName("root");

			screen.Execute("tap panel/btn");
			screen.Execute("dump");

			// Both capture handlers run first, outermost first, then the button in its Target
			// phase and the panel in Bubbling.
			Assert.Equal(new[] { "stage capture btn", "panel capture", "btn Target", "panel Bubbling" }, root.Log);
			Assert.Contains("TestRoot root visible (0, 0)", output.ToString());
			Assert.Contains("Textfield tf_label visible (0, 0) \"Play\"", output.ToString());
		}

		/// <summary>TweenLite.From runs every property from the given value to the object's own: the panel slides, zooms and fades in.</summary>
		[Fact]
		public void TweenLiteFromRunsFromTheGivenValuesToTheObjectsOwn()
		{
			var world = StartRoot();
			var (screen, _) = Screen(world);
			var panel = ConsoleScreen.Find(ConsoleScreen.ActiveStage, "panel");
			// ScaleX is changed before the tween, so 1.5 rather than the default becomes the end
			// value.
			panel.ScaleX = 1.5f;

			UserInterface.Utilities.TweenLite.From(panel, 500, new UserInterface.Utilities.TweenLiteArgs(x: 0f, scaleX: 6f, alpha: 0f));
			// From applies the given values at once; after 600 ms, past the 500 ms duration, X,
			// ScaleX and Alpha are back at 100, 1.5 and 1.
			Assert.Equal((0f, 6f, 0f), (panel.X, panel.ScaleX, panel.Alpha));
			screen.Execute("wait 600");
			Assert.Equal((100f, 1.5f, 1f), (panel.X, panel.ScaleX, panel.Alpha));
		}
	}
}
