/*
 * Builds a results-screen container that holds two ArenaScoreItem panels side by side, one for the
 * player and one for the opponent. Init creates both panels, names them and adds them to the
 * inherited content child, with the opponent panel shifted 900 units right. The properties then
 * hand the panels out, so other code can set their opponent data and score changes. The lifecycle
 * overrides only pass through to the base class.
 */
using UserInterface.Bridges.AsyncPVP;
using UserInterface.Bridges.AsyncPVP.VO;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using UserInterface.Controls.CommonMisc;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class ArenaScore : ContainerBase
    {
        AsyncPVPBridge _arenaBridge;
        ArenaScoreItem mc_playerArenaScoreItem;
        ArenaScoreItem mc_opponentArenaScoreItem;

        #region Properties

        /// <summary>
        /// This holds null until Init has run. The setter only replaces the field, so an item
        /// assigned here is not added to the display.
        /// </summary>
        public ArenaScoreItem PlayerArenaScoreItem
        {
            get { return mc_playerArenaScoreItem; }
            set { mc_playerArenaScoreItem = value; }
        }
        public ArenaScoreItem OpponentArenaScoreItem
        {
            get { return mc_opponentArenaScoreItem; }
            set { mc_opponentArenaScoreItem = value; }
        }
        #endregion

        public ArenaScore() : base() { }

        #region Init
        protected override void Init()
        {
            base.Init();
            _arenaBridge = Root.GetBridge<AsyncPVPBridge>();

            mc_playerArenaScoreItem = new ArenaScoreItem();
            mc_playerArenaScoreItem.Name = "mc_playerArenaScoreItem";
            mc_content.AddChild(mc_playerArenaScoreItem);

            mc_opponentArenaScoreItem = new ArenaScoreItem();
            mc_opponentArenaScoreItem.Name = "mc_opponentArenaScoreItem";
            // The player panel stays at the origin, so this puts the opponent panel 900 units to
            // its right.
            mc_opponentArenaScoreItem.X = 900;
            mc_content.AddChild(mc_opponentArenaScoreItem);
        }
        #endregion

        protected override void Destroy()
        {
            base.Destroy();
        }

        #region Registration Methods
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
        }
        #endregion

        public override void Show()
        {

            base.Show();
        }
    }
}
