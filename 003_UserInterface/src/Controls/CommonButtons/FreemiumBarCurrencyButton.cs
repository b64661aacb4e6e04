/*
 * A freemium bar button that shows a currency amount, or amount/maximum, with a refill countdown
 * panel that taps fade in and out. Setting CurrencyValue or MaxEnergyValue redraws the label
 * through RefreshDisplay, and EnergyRefillTime drives the countdown. The touch handler is attached
 * in Init and removed in Destroy, and it only acts when a maximum above zero is set.
 * VictoryIncentivizeCurrency reuses the same parts as a display-only label with a different frame
 * and text style.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Assets;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonButtons
{
    public class FreemiumBarCurrencyButton : ButtonBase
    {
        /// <summary>
        /// Holds the latest fade-in tween so HideRefillTimer can kill it. It stays null until the
        /// first fade-in.
        /// </summary>
        private Tween _tween;
        private string _currency;
        private int _currencyValue = 0;
        /// <summary>
        /// A value of zero or less gives a plain amount display and turns off the refill panel
        /// toggle.
        /// </summary>
        private int _maxEnergyValue = 0;

        protected CurrencyIcon mc_currency;
        protected Sprite mc_refillHolder;
        protected TimerText mc_refillTimer;
        protected BitmapBase mc_background;

        public string IconPath
        {
            get { return mc_currency.IconPath; }
            set { mc_currency.IconPath = value; }
        }

        public string Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        public int CurrencyValue
        {
            get { return _currencyValue; }
            set
            {
                _currencyValue = value;
                RefreshDisplay();
            }
        }

        public int MaxEnergyValue
        {
            get { return _maxEnergyValue; }
            set
            {
                _maxEnergyValue = value;
                RefreshDisplay();
            }
        }

        public Time EnergyRefillTime
        {
            set
            {
                // A zero time only stops the countdown and leaves Timer unassigned. Any other time
                // restarts the countdown from that value.
                if (value == Time.Zero)
                {
                    mc_refillTimer.StopTimer();
                    return;
                }

                mc_refillTimer.Timer = value;
                mc_refillTimer.ResumeTimer();
            }
        }

        public FreemiumBarCurrencyButton() : this("")
        {
            
        }

        public FreemiumBarCurrencyButton(string currency)
        {
            mc_background = new BitmapBase(uiFreemiumBar.background_currency)
            {
                Alpha = 0.7f,
                Name = "mc_background"
            };
            mc_content.AddChild(mc_background);


            mc_currency = new CurrencyIcon
            {
                Name = "mc_currency",
                X = -42f,
                Y = -16f,
                Bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 90, 90),
                Currency = currency
            };
            mc_content.AddChild(mc_currency);

            tf.X = 18f;
            tf.Y = 25f;
            Textfield.FontName = "LatinTitle";
            Textfield.Align = TextFormatAlign.Right;
            Textfield.FontSize = 40;
            Textfield.TextColor = 0xEAECF6;
            tf.Width = 130;
            Textfield.Multiline = false;
            mc_content.AddChild(tf);

            // The refill panel is added to the button itself, not mc_content. It starts fully
            // transparent with mouse input off, and its Alpha serves as the shown/hidden state in
            // the touch handler.
            mc_refillHolder = new Sprite
            {
                Name = "mc_refillHolder",
                X = -40,
                Y = 30f,
                Alpha = 0f,
                MouseEnabled = false
            };
            AddChild(mc_refillHolder);

            NineSliceBase refillBackground = new NineSliceBase(menuTutorial.tutorial_bark, 240, 100, 2)
            {
                Name = "mc_background",
                Alpha = 0.6f
            };
            mc_refillHolder.AddChild(refillBackground);

            // This countdown runs in reverse and halts at zero. It stays stopped until
            // EnergyRefillTime supplies a non-zero time.
            mc_refillTimer = new TimerText
            {
                Name = "mc_refill",
                X = 5f,
                Y = 30f,
                Textfield =
                {
                    Width = refillBackground.Width - 10,
                    FontName = "LatinRegular",
                    FontSize = 30,
                    TextColor = 0xFFDD76
                },
                IsRewinding = true,
                StopsAtZero = true
            };
            mc_refillTimer.StopTimer();
            mc_refillHolder.AddChild(mc_refillTimer);

            // HitRect is taken after all children are added. The property setters below then draw
            // the initial amount and stop the timer.
            HitRect = LocalBounds;
            PressAnimationScale = 0.85f;
            CurrencyValue = 0;
            EnergyRefillTime = Time.Zero;
            AnimationEnabled = false;
            SfxTouchEnd = null;
        }

        protected override void Init()
        {
            base.Init();
            TouchEnd += CurrencyTouchEndHandler;
        }

        protected override void Destroy()
        {
            base.Destroy();
            TouchEnd -= CurrencyTouchEndHandler;
        }

        private void RefreshDisplay()
        {
            tf.Text = " ";
            if (MaxEnergyValue > 0)
            {
                // With a maximum set, the label reads value/max. For example, CurrencyValue 12 and
                // MaxEnergyValue 30 give the two formatted numbers joined by a slash.
                tf.Text = TextUtilities.FormatNumber(_currencyValue, 3, 2, 1) + "/" + TextUtilities.FormatNumber(MaxEnergyValue, 3, 2, 1);
            }
            else
            {
                tf.Text = TextUtilities.FormatNumber(_currencyValue, 4, 2, 1);
            }
        }

        private void CurrencyTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            if (MaxEnergyValue > 0)
            {
                // Alpha 0 means the panel is hidden, so this tap fades it to full opacity over
                // 350. A paused timer shows the localized maxed text in place of a countdown.
                if (mc_refillHolder.Alpha == 0)
                {
                    if (mc_refillTimer.IsPaused)
                        mc_refillTimer.Textfield.Text = LocalizationManager.FromStringID("menu.common_maxed");
                    _tween = Tween.To(mc_refillHolder, 350, new
                    {
                        Alpha = 1
                    }, null);
                }
                else
                {
                    // Any non-zero alpha counts as shown, including a fade still in progress, so
                    // this tap hides the panel.
                    HideRefillTimer();
                }
            }
        }

        public void HideRefillTimer()
        {
            // The running fade is killed before Alpha is zeroed, so the tween cannot raise it
            // again afterwards.
            _tween?.Kill(false);
            mc_refillHolder.Alpha = 0;
        }
    }

    /// <summary>
    /// A non-interactive variant built through the empty-currency constructor. It swaps the
    /// background image, enlarges and moves the icon, and left-aligns larger text whose colour
    /// depends on isIncreased. With MouseEnabled off, the inherited tap toggle is not reached.
    /// </summary>
    public class VictoryIncentivizeCurrency : FreemiumBarCurrencyButton
    {
        public VictoryIncentivizeCurrency(bool isIncreased) : base()
        {
            mc_background.Img = menuPopup.popup_doubleReward_frame_currency;
            mc_background.Alpha = 0.6f;

            mc_currency.X = -50;
            mc_currency.Y = -16;
            mc_currency.Bounds = new Ixtarex.Engine.UI.Flash.Geom.Rectangle(0, 0, 120, 120);

            tf.X = 75;
            tf.Y = 40;
            tf.Width = 130;
            Textfield.FontName = "BebasNeue";
            Textfield.FontSize = 50;
            Textfield.TextColor = isIncreased ? 0x65FA23u : 0xEAECF6u;
            Textfield.Align = TextFormatAlign.Left;
            MouseEnabled = false;
        }
    }
}
