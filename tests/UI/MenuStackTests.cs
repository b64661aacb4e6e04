/*
 * Checks that a pre-loading root shows its first-loading menu exactly once with the splash loading
 * music, and that a pop-up pushed on the menu stack becomes the visible top until popped.
 */
using System.Linq;
using UserInterface.Bridges.Sound;
using UserInterface.Loading;
using UserInterface.Menus.Settings;
using Xunit;

namespace Tests.UI
{
	[Collection("Engine")]
	public class MenuStackTests
	{
		[Fact]
		public void PreLoadingRootShowsItsFirstMenuAndAPushedPopUpInTheDisplayTree()
		{
			using var ui = new UiTestRoot("RootPreLoading");
			var root = ui.Root;

			Assert.Single(UiTestRoot.FindAll(ui.Host.Stage, "menu_firstLoading"));
			Assert.Equal("m_mainmenu_splash", root.GetBridge<SoundBridge>().LoadingMusic);

			root.MenuStack.Push(typeof(AgeGating));
			// Two frames let the pushed menu enter the display tree before it is searched.
			ui.RunFrames(2);
			var popUp = UiTestRoot.FindAll(root, "menu_ageGating").Single();
			Assert.Same(popUp, root.MenuStack.Top);
			Assert.True(popUp.Visible);

			// The asserts right after show that popping removes the pop-up at once, with no frames
			// run.
			root.MenuStack.Pop();
			Assert.Empty(UiTestRoot.FindAll(root, "menu_ageGating"));
			Assert.IsType<FirstLoading>(root.MenuStack.Top);
		}
	}
}
