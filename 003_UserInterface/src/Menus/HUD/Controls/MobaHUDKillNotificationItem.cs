/*
 * Builds one kill-feed entry: a centered sword icon with a shadow copy beneath it, a killer
 * portrait on the left and a victim portrait on the right. RefreshData fills it by tinting the
 * sword shadow and passing each character to its portrait, which loads its own image and tint.
 */
namespace UserInterface.Menus.HUD.Controls
{
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Components;
    using Ixtarex.Engine.UI.Controls;
    using Game;
    using UserInterface.Utilities;
    
    [ComponentTemplate("UserInterface.Menus.HUD.Controls.MobaHUDKillNotificationItem")]
    internal class MobaHUDKillNotificationItem : Sprite
    {
        private CharacterComponent _killerCharacterComponent;
        private CharacterComponent _victimCharacterComponent;
        private MobaHUDKillNotificationPortrait mc_killerPortrait;
        private MobaHUDKillNotificationPortrait mc_victimPortrait;
        private Sprite mc_sword;
        private BitmapBase mc_swordShadow;

        public MobaHUDKillNotificationItem()
        {
            mc_sword = new Sprite();
            mc_sword.Name = "mc_sword";
            mc_sword.ScaleX = 1.4f;
            mc_sword.ScaleY = 1.4f;
            
            mc_swordShadow = new BitmapBase(UserInterface.Assets.menuHUDmoba.hudmoba_icon_playerStats_kills);
            mc_swordShadow.Name = "mc_swordShadow";
            mc_swordShadow.Center();
            // The shadow sits one pixel right and down from the centered top copy and is added
            // first, so it shows as an edge behind it.
            mc_swordShadow.X = 1;
            mc_swordShadow.Y = 1;
            mc_sword.AddChild(mc_swordShadow);

            BitmapBase mc_swordAssest = new BitmapBase(UserInterface.Assets.menuHUDmoba.hudmoba_icon_playerStats_kills);
            mc_swordAssest.Name = "mc_swordAsset";
            mc_swordAssest.Center();
            mc_sword.AddChild(mc_swordAssest);

            AddChild(mc_sword);

            mc_killerPortrait = new MobaHUDKillNotificationPortrait();
            mc_killerPortrait.Name = "mc_killerPortrait";
            // Each portrait centers itself on its own origin in its RefreshData, so these X values
            // are center-to-center distances from the sword.
            mc_killerPortrait.X = -160.0f;
            AddChild(mc_killerPortrait);

            mc_victimPortrait = new MobaHUDKillNotificationPortrait();
            mc_victimPortrait.Name = "mc_victimPortrait";
            mc_victimPortrait.X = 160.0f;
            AddChild(mc_victimPortrait);
        }

        /// <summary>
        /// Neither character may be null: the killer's Faction is read here and the victim's in the
        /// victim portrait.
        /// </summary>
        public void RefreshData(CharacterComponent killerCharacter, CharacterComponent victimCharacter, bool killerIsPlayer, bool victimIsPlayer)
        {
            _killerCharacterComponent = killerCharacter;
            _victimCharacterComponent = victimCharacter;

            // The victim's faction may be null as well; such a victim counts as not allied with the
            // player.
            if (killerCharacter.Faction != null)
            {
				// Player kills are checked first and take 0x00ff00 whatever the victim. Otherwise
				// a victim that is not allied gives 0x0000ff, the portraits' ally tint, and an
				// allied victim gives 0xff0000, their enemy tint.
				if(killerIsPlayer)
				{
					Colorize.Tint(mc_swordShadow, 0x00ff00, 80);
				}
                else if (victimCharacter.Faction == null || !victimCharacter.Faction.IsAllyWithPlayer())
                {
                    Colorize.Tint(mc_swordShadow, 0x0000ff, 60);
                }
                else
                {
                    Colorize.Tint(mc_swordShadow, 0xff0000, 65);
                }
            }

            mc_killerPortrait.RefreshData(killerCharacter, killerIsPlayer);
            mc_victimPortrait.RefreshData(victimCharacter, victimIsPlayer);
        }
    }
}
