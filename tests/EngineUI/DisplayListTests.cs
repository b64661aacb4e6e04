using System;
using System.Collections.Generic;
using System.IO;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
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

			Assert.Equal(new[] { "stage capture btn", "panel capture", "btn Target", "panel Bubbling" }, root.Log);
			Assert.Contains("TestRoot root visible (0, 0)", output.ToString());
			Assert.Contains("Textfield tf_label visible (0, 0) \"Play\"", output.ToString());
		}

		[Fact]
		public void TweensMoveWithRunningFramesAndHoldWhilePlayingIsPaused()
		{
			var world = StartRoot();
			var panel = ((TestRoot)ConsoleScreen.ActiveStage.GetChildByName("root")).GetChildByName("panel");
			Ixtarex.Engine.UI.Animation.Tween.To(panel, 100, new { x = 300 }, 0, Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone);

			world.Update(TimeSpan.FromMilliseconds(50));
			float halfWay = panel.X;
			world.PlayMode = PlayMode.PlayingPaused;
			world.Update(TimeSpan.FromMilliseconds(50));
			float paused = panel.X;
			world.ResumeGame();
			world.Update(TimeSpan.FromMilliseconds(60));

			Assert.Equal(200, halfWay, 1);
			Assert.Equal(halfWay, paused);
			Assert.Equal(300, panel.X);
		}

		[Fact]
		public void AHiddenBranchIsFoldedAndTakesNoTap()
		{
			var world = StartRoot();
			var (screen, output) = Screen(world);
			var root = (TestRoot)ConsoleScreen.ActiveStage.GetChildByName("root");
			root.GetChildByName("panel").Visible = false;

			screen.Execute("tap btn");
			screen.Execute("dump");

			Assert.Empty(root.Log);
			Assert.Contains("error: no visible object btn", output.ToString());
			Assert.Contains("Sprite panel hidden (100, 50) [2 children folded]", output.ToString());
			Assert.DoesNotContain("tf_label", output.ToString());
		}

		[Fact]
		public void AListMakesItsItemsFromItsDataAndReportsTheTappedItem()
		{
			var data = new[] { "Alpha", "Bravo", "Charlie" };
			var stage = new Stage(null);
			FlashEngine.Instance.TouchManager.ActiveStage = stage;
			var list = new ScrollableListView(new ListSettings(new TopAlignedList(), typeof(Textfield), new Rectangle(0, 0, 300, 600), null, 1, 1, 10)) { Name = "list" };
			list.CreateItemFunction = (i, args) => new Textfield { Name = "item" + i, FontSize = 20 };
			list.ItemData += (s, e) => ((Textfield)e.DisplayItem).Text = data[e.ItemIndex];
			var taps = new List<string>();
			list.ItemTap += (s, e) => taps.Add(e.ItemIndex + " " + ((Textfield)e.DisplayItem).Text);
			stage.AddChild(list);

			list.ItemCount = data.Length;
			new ConsoleScreen(TextWriter.Null, dt => { }).Execute("tap list/item1");

			Assert.Equal(new[] { "1 Bravo" }, taps);
			Assert.Equal(1, list.SelectedIndex);
			Assert.True(list.GetItemByDataIndex(2).Y > list.GetItemByDataIndex(1).Y);
		}

		[Fact]
		public void AnInputFieldTakesTypedTextAndAHtmlLinkAnswersItsTap()
		{
			var stage = new Stage(null);
			FlashEngine.Instance.TouchManager.ActiveStage = stage;
			var input = new Textfield { Name = "tf_input", TextfieldType = TextfieldType.Input, MaxChars = 5 };
			var link = new Textfield { Name = "tf_link", FontSize = 20, Width = 24, HtmlText = "<a href=\"https://example.invalid/terms\">Go</a>", Y = 100 };
			stage.AddChild(input);
			stage.AddChild(link);
			var changes = new List<string>();
			input.TextChanged += (s, e) => changes.Add(input.Text);
			input.FocusOut += (s, e) => changes.Add("focus out");
			string opened = null;
			link.Hyperlink += (s, e) => opened = e.Url;

			var screen = new ConsoleScreen(TextWriter.Null, dt => { });
			screen.Execute("type tf_input hello world");
			screen.Execute("tap tf_link");

			Assert.Equal(new[] { "hello", "focus out" }, changes);
			Assert.Equal("Go", link.Text);
			Assert.Equal("https://example.invalid/terms", opened);
		}
	}
}
