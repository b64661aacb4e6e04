/*
 * Shows gacha rewards as a popup grid. The constructor sets the title, name and view ids, and Init
 * lays out the scroll pane and list. RefreshData sorts the rewards by champion star rating,
 * highest first, before the base class fills the list. PlayRays starts looping ray and triangle
 * effects, then staggers each portrait's reveal with its own numbered sound. Loading music stops
 * when the menu is pushed and resumes when it is popped.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Utilities;
namespace UserInterface.Controls.Rewards
{
	internal class GachaRewards : Rewards, IFastAccess
	{
		public GachaRewards()
			: base()
		{
			TitleStrId = "Gacha Rewards";
			Name = "menu_gacha_rewards";
			ViewId = "menu_gacha_rewardPopup";
		}

		protected override void Init()
		{
			base.Init();

			mc_scrollPane.X = 200;
			var bounds = mc_scrollPane.GetChildByName("mc_bounds") as Sprite;
			// Bounds width follows the master width, so a width of 1920 gives 1470.
			bounds.Width = Config.Global.Master.Width - 450;
			bounds.Height = 300;
			AddChild(mc_scrollPane);

			list_rewardItems.Y = 30;
			list_rewardItems.ScaleX = list_rewardItems.ScaleY = 0.85f;
			btn_close.Y = 200;
			mc_scrollPane.ScrollHorizontally = false;
		}

		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
			Root.GetBridge<SoundBridge>().PlayLoadingMusic(Root.RootMusic);
		}

		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender, e);
			Root.GetBridge<SoundBridge>().StopLoadingMusic();
		}

		protected override void RefreshData()
		{
			// Comparing y to x gives descending star order, and sorting before base.RefreshData
			// means the list is built in that order.
			_rewards.Sort((RewardVO x, RewardVO y) => y.ChampionVO.Star.CompareTo(x.ChampionVO.Star));
			base.RefreshData();
			list_rewardItems.X = 270;
			mc_scrollPane.Content.X = 0;
			mc_scrollPane.ScrollHorizontally = false;
		}

		protected override DisplayObject RewardPortraitCreateHandler(int itemIndex, object[] args)
		{
			// Five portraits per row, 320 apart across and 350 down, so item 7 lands at (640,
			// 350).
			return new RewardPortrait()
			{
				Name = "item_" + itemIndex,
				X = 320 * (itemIndex % 5),
				Y = 350 * (itemIndex / 5)
			};
		}

		protected override void PlayRays()
		{
			VFX vfx = null;
			vfx = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_rays.bdae", VFXManager.ReleaseMode.SparseRealtimeMesh);
			vfx.X = Config.Global.Master.Center.X;
			vfx.Y = Config.Global.Master.Center.Y;
			vfx.UniformScale = 100;
			vfx.Loop = true;
			mc_vfxRay.AddChild(vfx);

			vfx = Root.VfxManager.GetInstance("3d/VFX/menus/reward/vfx_menus_reward_screen_triangles.bdae", VFXManager.ReleaseMode.SparseRealtimeMesh);
			vfx.X = Config.Global.Master.Center.X;
			vfx.Y = Config.Global.Master.Center.Y;
			vfx.UniformScale = 100;
			vfx.Loop = true;
			mc_vfxTriangle.AddChild(vfx);

			float delay = 0f;
			for(int i = 0; i < list_rewardItems.ItemCount; i++)
			{
				var rewardPortrait = list_rewardItems.GetItemByDataIndex(i) as RewardPortrait;
				if(rewardPortrait != null)
				{
					// The first nine sound names are zero-padded: i = 0 gives suffix 01, and i = 9
					// gives suffix 10.
					rewardPortrait.PlayAnimation(Root.VfxManager, (int)delay, i < 9 ? string.Format("sfx_ui_summon_champion_0{0}", i+1) : string.Format("sfx_ui_summon_champion_{0}", i+1));
				}

				// The gap shrinks by 50 per item: 650 after item 0, 600 after item 1 (total 1250),
				// and 150 after item 10.
				delay += 500f * ((10f - i) / 10f) + 150f;
			}
		}
	}
}
