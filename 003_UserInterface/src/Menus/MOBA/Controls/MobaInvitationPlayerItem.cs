/*
 * Re-skins the lobby player item as a friend invitation entry. It replaces the inherited
 * background with the invitation nine-slice frame, moves the avatar, league icon, text fields and
 * separator to new positions, switches two fields to Roboto, and hides the invite button.
 */
namespace UserInterface.Menus.MOBA.Controls
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI.Flash.Geom;

	using UserInterface.Assets;
	using UserInterface.Components;

	public class MobaInvitationPlayerItem : MobaLobbyPlayerItem, IFastAccess
	{
		public MobaInvitationPlayerItem()
		{
			RemoveChild(mc_background);
			mc_background = null;
			mc_background = new NineSliceBase(menuMoba.moba_frame_friendInvitation);
			mc_background.Name = "mc_background";
			// Index 0 keeps the new frame behind every inherited child.
			AddChildAt(mc_background, 0);

			mc_playerAvatar.Bounds = new Rectangle(0, 0, 153, 153);
			mc_playerAvatar.X = 14;
			mc_playerAvatar.Y = 14;

			mc_mobaLeagueIcon.ScaleX = mc_mobaLeagueIcon.ScaleY = 0.55f;
			mc_mobaLeagueIcon.X = 180;
			mc_mobaLeagueIcon.Y = 27;

			tf_playerName.X = 360;
			tf_playerName.Y = 55;
			tf_playerLevel.X = 361;
			tf_playerLevel.Y = 95;
			tf_mobaScore.X = 361;
			tf_mobaScore.Y = 128;

			tf_playerLevel.FontName = "Roboto";
			tf_mobaScore.FontName = "Roboto";

			mc_separator.ScaleY = 1.4f;
			mc_separator.X = 333;
			mc_separator.Y = 30;

			btn_invite.Visible = false;
		}
	}
}
