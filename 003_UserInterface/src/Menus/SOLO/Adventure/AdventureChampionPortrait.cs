/*
 * The adventure menu's champion portrait turns off asynchronous portrait loading and sets the
 * portrait scale to 1 before running the base setup.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Controls;

namespace UserInterface.Menus.SOLO.Adventure
{
	internal class AdventureChampionPortrait : ChampionPortraitBase
	{
		[DuplicateModify]
		public AdventureChampionPortrait()
		{
		}

		public override void Init()
		{
			this.AsyncPortraitLoading = false;
			this.PortraitScale = 1f;
			base.Init();
		}
	}
}
