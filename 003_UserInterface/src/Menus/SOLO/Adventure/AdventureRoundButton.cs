/*
 * A round button adds a locked overlay made of a dimmed background, two lock icons and a multiline
 * caption. It shows the overlay and desaturates the background whenever the button is not
 * mouse-enabled. When the button is enabled again, the overlay is hidden and all background
 * filters are removed. The caption's text comes from LockedStrID.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Menus.Main.Controls;
using UserInterface.Utilities;
using UserInterface.Assets;

namespace UserInterface.Menus.SOLO.Adventure
{
	internal class AdventureRoundButton : SocialHubRoundButton
	{
		private Sprite mc_locked;
		
		private TextBase tf_locked;

		/// <summary>
		/// The getter and setter read and write the caption's string ID directly. The caption
		/// exists from the constructor onward, so the property is usable right after construction.
		/// </summary>
		public string LockedStrID
		{
			get
			{
				return tf_locked.StringID;
			}
			set
			{
				tf_locked.StringID = value;
			}
		}

		[DuplicateModify]
		public AdventureRoundButton(string background) : base(background)
		{
			mc_locked = new Sprite();
			mc_locked.Name = "mc_locked";
			mc_locked.Visible = false;
			// Inserting at one past the background's index draws the overlay above the background
			// but below the children added after it.
			mc_content.AddChildAt(mc_locked, mc_content.GetChildIndex(mc_background) + 1);
			
			BitmapBase mc_lockedBackground = new BitmapBase(UserInterface.Assets.menuWorldMap_v2.worldmap_btn_empty);
			mc_lockedBackground.Name = "lockedBackground";
			// The size is forced to 200 by 200 and then shifted by half (-100, -100), so the
			// overlay is centered on the button origin.
			mc_lockedBackground.Width = mc_lockedBackground.Height = 200;
			mc_lockedBackground.X = mc_lockedBackground.Width * -0.5f;
			mc_lockedBackground.Y = mc_lockedBackground.Height * -0.5f;
			mc_lockedBackground.Alpha = 0.85f;
			mc_locked.AddChild(mc_lockedBackground);

			BitmapBase mc_lockedIcon1 = new BitmapBase(UserInterface.Assets.menuRivals.rivals_icon_locked);
			mc_lockedIcon1.Name = "mc_lockecIcon";
            mc_lockedIcon1.ScaleX = mc_lockedIcon1.ScaleY = 0.8f;
			mc_lockedIcon1.X = -25;
			mc_lockedIcon1.Y = -80;
			mc_locked.AddChild(mc_lockedIcon1);

			BitmapBase mc_lockedIcon2 = new BitmapBase(UserInterface.Assets.menuRivals.rivals_icon_locked);
			mc_lockedIcon2.Name = "mc_lockecIcon";
			mc_lockedIcon2.ScaleX = mc_lockedIcon2.ScaleY = 0.8f;
			mc_lockedIcon2.X = -25;
			mc_lockedIcon2.Y = -80;
			mc_locked.AddChild(mc_lockedIcon2);
			
			tf_locked = new TextBase();
			tf_locked.Name = "tf_locked";
			tf_locked.X = -90;
			tf_locked.Y = -60;
			tf_locked.Width = 180;
			// The caption height follows the background height minus 40, so it is fixed by the
			// background at construction.
			tf_locked.Height = mc_background.Height - 40;
			// Negative leading packs the lines of the multiline locked text closer together.
			tf_locked.Leading = -10;
			tf_locked.FontName = "Roboto-Bold";
			tf_locked.FontSize = 30;
			tf_locked.TextColor = 0x73B01A;
			tf_locked.Multiline = true;
			tf_locked.UseDefaultShadow = true;
			mc_locked.AddChild(tf_locked);
		}

		public override void RefreshText()
		{
			base.RefreshText();
		}
		
		[DuplicateModify]
		protected override void SetDisabledState()
		{
			base.SetDisabledState();
			// This runs after the base disabled-state logic, so the overlay follows whatever
			// MouseEnabled value that logic leaves.
			mc_locked.Visible = !MouseEnabled;
			if (!MouseEnabled)
			{
				Colorize.Desaturate(mc_background);
			}
			else
			{
				// An empty filter array removes the desaturation applied while the button was
				// disabled.
				mc_background.Filters = new Filter[0];
			}
		}
	}
}
