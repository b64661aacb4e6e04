/*
 * Full-screen loading view for a team match: two mirrored loadout panels, a central versus icon, a
 * localized tip and a throbber. Init builds the layout once. On each focus-in where IsDataUpToDate
 * is false, the team rosters are pulled from the Root cache under UI_MobaTeam1 and UI_MobaTeam2.
 * Their counts then drive the two lists, whose creation handlers read those same rosters by index.
 * The throbber transaction begun on focus-in is ended under the same key on focus-out, and pointer
 * input and back navigation are both disabled.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using static Ixtarex.Engine.UI.Controls.ListView;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.Background;
using UserInterface.Controls.Throbber;
using UserInterface.Managers;
using UserInterface.Menus.Loading.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.Loading
{
	public class MobaLoadingScreen : MenuBase
	{
		#region 

		public MobaLoadingScreen() {
			base.Name = "menu_mobaLoadingScreen";
			Mockup = "dh6_moba_loading01.png";
			ShowFreemiumBar = false;

			BackgroundType = BackgroundType.MobaLoading;
		}

		#endregion

		
		
		#region Variables

		/// <summary>
		/// RefreshData fills these rosters. The item creation handlers index into them, so they
		/// must be assigned before ItemCount is set.
		/// </summary>
		private List<PlayerVO> _userTeamPlayers;
		private List<PlayerVO> _opponentTeamPlayers;

		private Sprite mc_teamLoadout;
		private Sprite mc_opponentLoadout;

		private ListBase list_team;
		private ListBase list_opponent;

		private Sprite mc_vs;
		private Throbber mc_throbber;
		private TextBase tf_tip;

		#endregion

		#region Init

		protected override void Init()
		{
			base.Init();
			//ignore Global.HudHeight
			Y = -16;

			#region Left

			mc_teamLoadout = new Sprite();
			mc_teamLoadout.Name = "mc_teamLoadout";
			AddChild(mc_teamLoadout);

			var mc_loadoutBackground = new BitmapBase(menuMoba.moba_loading_circle);
			mc_loadoutBackground.Name = "mc_loadoutBackground";
			mc_loadoutBackground.X          = 0;
			mc_loadoutBackground.Y = 90;
			mc_teamLoadout.AddChild(mc_loadoutBackground);

			list_team = new ListBase();
			list_team.Name = "list_team";
			list_team.X = 84;
			list_team.Y = 58;
			list_team.CreateItemFunction = PlayerTeamItemCreateHandler;
			mc_teamLoadout.AddChild(list_team);

			#endregion

			#region Right

			mc_opponentLoadout = new Sprite();
			mc_opponentLoadout.Name = "mc_opponentLoadout";
			AddChild(mc_opponentLoadout);

			// The opponent background reuses the same bitmap, flipped with RotationY 180 and
			// placed at X 2048, to mirror the left panel.
			mc_loadoutBackground = new BitmapBase(menuMoba.moba_loading_circle);
			mc_loadoutBackground.Name = "mc_loadoutBackground";
			mc_loadoutBackground.RotationY  = 180;
			mc_loadoutBackground.X          = 2048;
			mc_loadoutBackground.Y = 90;
			mc_opponentLoadout.AddChild(mc_loadoutBackground);

			#endregion

			#region VS

			mc_vs = new Sprite();
			mc_vs.Name = "mc_vs";

			BitmapBase bmp_vs = new BitmapBase(Assets.menuTeamSelection.icon_vs);
			bmp_vs.ScaleX = 0.85f;
			bmp_vs.ScaleY = 0.85f;
			mc_vs.AddChild(bmp_vs);

			// Centers the scaled icon on X 1024. The +30 added after AddChild then shifts it to
			// the right.
			mc_vs.X = 1024 - bmp_vs.Width * 0.5f;
			mc_vs.Y          = 205;

			AddChild(mc_vs);

			mc_vs.X              += 30;

			list_opponent = new ListBase();
			list_opponent.Name = "list_opponent";
			list_opponent.X = 1398;
			list_opponent.Y = 58;
			list_opponent.CreateItemFunction = OpponentTeamItemCreateHandler;
			mc_opponentLoadout.AddChild(list_opponent);

			#endregion

			// The whole screen ignores pointer input, children included.
			MouseChildren = false;
			MouseEnabled = false;

			//tf_tip
			tf_tip = new TextBase();
			tf_tip.Name = "tf_tip";
			// Both the tip and the throbber are positioned from mc_vs.Y. With a value of 205, the
			// tip lands at Y 840 and the throbber at Y 775.
			tf_tip.X = UserInterface.Config.Global.Master.Width * 0.5f - 290;
			tf_tip.Y = mc_vs.Y + 635;
			tf_tip.Width = 600;
			tf_tip.Height = 60;
			
			tf_tip.FontName = "Roboto";
			tf_tip.FontSize = 30;
			tf_tip.TextColor = 0xd0d6f5;
			tf_tip.Multiline = true;

			tf_tip.UseDefaultShadow = false;
			
			tf_tip.AntiSpillType = Ixtarex.Engine.UI.Flash.Text.AntiSpillType.Vertical;
			
			AddChild(tf_tip);

			//mc_throbber
			mc_throbber = new Throbber();
			mc_throbber.Name = "mc_throbber";
			
			mc_throbber.ScaleX = 0.5f;
			mc_throbber.ScaleY = 0.5f;
			mc_throbber.X = 505;
			mc_throbber.Y = mc_vs.Y + 570;
			AddChild(mc_throbber);
		}

		protected override void Destroy()
		{
			base.Destroy();
		}

		#endregion

		#region Focus

		protected override void OnFocusIn(object sender, System.EventArgs e)
		{
			base.OnFocusIn(sender, e);

			if(!IsDataUpToDate)//refresh if the data needs an update
			{
				RefreshData();
				IsDataUpToDate = true;			//prevent redundant updates, don't forget to invalidate the data when needed
			}
			
			// The tip text is rebuilt on every focus-in from two localized strings joined by a
			// space.
			tf_tip.HtmlText = LocalizationManager.FromStringID("loadingHints.moba_tip_title") + " " + LocalizationManager.FromStringID("loadingHints.moba_tip_elemental_advantages");
			
			// Begun under the same key that OnFocusOut ends, so each focus-in and focus-out pair
			// opens and closes one transaction.
			mc_throbber.TransactionBegin("MobaLoadingScreen", null, true);
			mc_throbber.ShowBlocker = false;
		}

		protected override void OnFocusOut(object sender, System.EventArgs e)
		{
			mc_throbber.TransactionEnd("MobaLoadingScreen");
		}		

		protected override void RegisterFocusedListeners()
		{
			base.RegisterFocusedListeners();
		}

		protected override void UnregisterFocusedListeners()
		{
			base.UnregisterFocusedListeners();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Lays the team rows out in an arc. The X offsets for indices 0 to 4 are 0, 50, 100, 50
		/// and 0, and each row steps down 211 units. The item's data comes from _userTeamPlayers at
		/// the same index.
		/// </summary>
		private DisplayObject PlayerTeamItemCreateHandler(int itemIndex, params object[] args)
		{
			MobaLoadingLoadoutItem itemInstance = new MobaLoadingLoadoutItem();
			itemInstance.Name = "item_" + itemIndex;

			if(itemIndex < 3)
				itemInstance.X = 50 * itemIndex;
			else
				itemInstance.X = 50 * (4-itemIndex);

			itemInstance.Y = 211 * itemIndex;

            itemInstance.RefreshDisplay(true);
            itemInstance.RefreshData(_userTeamPlayers[itemIndex]);

			return itemInstance;
		}

		/// <summary>
		/// Mirror of the team handler, using negative X offsets (0, -50, -100, -50, 0) and
		/// RefreshDisplay(false) for the opposing side.
		/// </summary>
		private DisplayObject OpponentTeamItemCreateHandler(int itemIndex, params object[] args)
		{
			MobaLoadingLoadoutItem itemInstance = new MobaLoadingLoadoutItem();
			itemInstance.Name = "item_" + itemIndex;

			if(itemIndex < 3)
				itemInstance.X = -50 * itemIndex;
			else
				itemInstance.X = -50 * (4-itemIndex);

			itemInstance.Y = 211 * itemIndex;

            itemInstance.RefreshDisplay(false);
            itemInstance.RefreshData(_opponentTeamPlayers[itemIndex]);

			return itemInstance;
		}

		#endregion

		#region Navigation

		/// <summary>
		/// Back navigation is refused while loading, and the menu manager is asked to show that
		/// going back is not possible.
		/// </summary>
		public override void OnBackKeyPress()
		{
			Ixtarex.Engine.MenuManager.ShowCannotGoBack();
		}

		#endregion
		
		#region Data

		/// <summary>
		/// The cached lists are fetched first so the creation handlers can read them when ItemCount
		/// is set. A missing roster comes back as null and leaves that list's ItemCount unchanged.
		/// </summary>
		private void RefreshData() {
			
			_userTeamPlayers = Root.GetAndReleaseCachedData<List<PlayerVO>>("UI_MobaTeam1", null);
			_opponentTeamPlayers = Root.GetAndReleaseCachedData<List<PlayerVO>>("UI_MobaTeam2", null);
						
			if(_userTeamPlayers != null)
				list_team.ItemCount = _userTeamPlayers.Count;
			
			if(_opponentTeamPlayers != null)
				list_opponent.ItemCount = _opponentTeamPlayers.Count;
		}


		#endregion
	}
}
