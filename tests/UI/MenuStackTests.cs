using System.Linq;
using UserInterface.Bridges.Sound;
using UserInterface.Loading;
using UserInterface.Menus.Setting;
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

			root.MenuStack.Push(typeof(AgeGatingEnterBirthday));
			ui.RunFrames(2);
			var popUp = UiTestRoot.FindAll(root, "menu_ageGatingEnterBirthday").Single();
			Assert.Same(popUp, root.MenuStack.Top);
			Assert.True(popUp.Visible);

			root.MenuStack.Pop();
			Assert.Empty(UiTestRoot.FindAll(root, "menu_ageGatingEnterBirthday"));
			Assert.IsType<FirstLoading>(root.MenuStack.Top);
		}
	}
}
