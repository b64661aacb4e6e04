/*
 * Pause control that shows one of three states on the tactical-mode frame: a play icon when
 * paused, a pause icon at full speed, or an "x0.5" label at half speed. Phase maps each
 * HUDPausePhase onto these visuals, reusing the IsPaused setter for the paused and full-speed
 * cases.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDPauseButton : SimpleButton
    {
        private bool _isPaused;
        private HUDPausePhase _phase;

        private BitmapBase mc_play;
        private BitmapBase mc_pause;
        private TextBase tf_half;

        public bool IsPaused
        {
            get { return _isPaused; }
            set
            {
                _isPaused = value;

                // Hiding the label here means leaving HALF_SPEED through either other phase, or
                // setting IsPaused directly, always clears "x0.5".
                tf_half.Visible = false;
                mc_play.Visible = _isPaused;
                mc_pause.Visible = !_isPaused;
            }
        }

        public HUDPausePhase Phase
        {
            get { return _phase; }
            set
            {
                _phase = value;
                // A value matching no case changes only the stored phase and leaves the visuals as
                // they were.
                switch (_phase)
                {
                    case HUDPausePhase.PAUSED:
                        IsPaused = true;
                        break;
                    case HUDPausePhase.HALF_SPEED:
                        // Half speed hides both icons and leaves _isPaused unchanged, so IsPaused
                        // still reports the previous value.
                        mc_play.Visible = false;
                        mc_pause.Visible = false;
                        tf_half.Visible = true;
                        break;
                    case HUDPausePhase.FULL_SPEED:
                        IsPaused = false;
                        break;
                }
            }
        }

        public HUDPauseButton()
                : base(Assets.menuHUD.hud_tacticalMode_frame)
        {
            mc_pause = new BitmapBase(Assets.menuHUD.hud_automod_off);
            mc_pause.Name = "mc_pause";
            mc_pause.X = 35.5f;
            mc_pause.Y = 35;
            mc_content.AddChild(mc_pause);

            mc_play = new BitmapBase(Assets.menuHUD.hud_automod_on);
            mc_play.Name = "mc_play";
            mc_play.X = 37;
            mc_play.Y = 34;
            mc_content.AddChild(mc_play);

            tf_half = new TextBase();
            tf_half.Name = "tf_half";
            tf_half.Width = 60;
            tf_half.Text = "x0.5";
            tf_half.X = 23;
            tf_half.Y = 50;
            tf_half.IsUpperCase = false;
            tf_half.Visible = false;
            mc_content.AddChild(tf_half);
        }
    }
}
