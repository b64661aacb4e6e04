/*
 * A text control that counts time up or down. Each Advance adds the frame delta, scaled by
 * TimeModifier, to Timer; a negative modifier runs it backwards. The text is redrawn only after
 * more than a second of accumulated elapsed time, or when the timer is resumed. A rewinding timer
 * with StopsAtZero clamps at zero, stops and raises TimerComplete. StartTimer and StopTimer reset
 * both counters, while PauseTimer and ResumeTimer keep them.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Utilities;

namespace UserInterface.Components
{
    public class TimerText : Ixtarex.Engine.UI.Controls.Control
    {
        private TextBase tf_timer;
        private Time elapsedTime;

        public delegate void TimerEventDelegate(object sender, object param);
        public event TimerEventDelegate TimerComplete;

        public string Delimiter { get; set; }
        public bool IsPaused { get; private set; }
        public Time Timer { get; set; }
        /// <summary>
        /// Setting this flips the sign only when the direction changes, keeping the magnitude (2
        /// becomes -2). With a modifier of 0 the flip has no effect, and the timer never counts as
        /// rewinding.
        /// </summary>
        public bool IsRewinding { get => TimeModifier < 0f; set { if (value != IsRewinding) { TimeModifier *= -1f; } } }
        public TextBase Textfield { get => tf_timer; }
        public float TimeModifier { get; set; } = 1f;
        public bool StopsAtZero { get; set; } = true;

        private readonly Time oneSecond = Time.FromSeconds(1f);

        public TimerText()
        {
            this.tf_timer = new TextBase();
            this.tf_timer.Name = "tf_timer";
            this.tf_timer.Text = "00:00:00";
            this.tf_timer.Height = 34f;
            this.tf_timer.AntiSpillType = 0;
            this.AddChild(this.tf_timer);
            Timer = Time.Zero;
            elapsedTime = Time.Zero;
            // Together with the UpdateNeedsAdvance override, this keeps Advance running every
            // frame, even while paused.
            NeedsAdvance = true;
        }

        public override Ixtarex.Engine.UI.Flash.Geom.Rectangle UpdateLocalBounds()
        {
            return this.tf_timer.GetBounds(this);
        }

        public override void Advance(ref TimeSpan dt)
        {
            base.Advance(ref dt);

            if (IsPaused)
            {
                return;
            }

            // For example, a 16 ms frame with a modifier of -0.5 takes 8 ms off Timer.
            Timer += Time.FromMilliseconds((float)(dt.TotalMilliseconds * TimeModifier));
            // This uses the world delta and the absolute modifier, so rewinding still counts
            // toward a redraw. With a modifier of -2, the text refreshes about every half second.
            elapsedTime += Stage.World.DeltaTime * Math.Abs(TimeModifier);

            if (IsRewinding && StopsAtZero)
            {
                if (Timer.Milliseconds < 0)
                {
                    // StopTimer resets and pauses before the event fires, so handlers see a paused
                    // timer at zero.
                    Timer = Time.Zero;
                    StopTimer();
                    TimerComplete?.Invoke(this, null);
                }
            }

            // The check is strictly greater than one second, and the counter then restarts from
            // zero, dropping any excess.
            if (elapsedTime > oneSecond)
            {
                // Without a Delimiter the plain format is used; otherwise fields are joined by the
                // delimiter with two-digit padding.
                RefreshText(Delimiter == null ? TextUtilities.FormatTime(Timer, true) : TextUtilities.FormatTimeWithDelemiter(Timer, Delimiter, true, "D2"));
                elapsedTime = Time.Zero;
            }
        }

        private void RefreshText(string text)
        {
            tf_timer.Text = text;
        }

        public void StartTimer()
        {
            Timer = Time.Zero;
            elapsedTime = Time.Zero;
            ResumeTimer();
        }

        public void StopTimer()
        {
            Timer = Time.Zero;
            elapsedTime = Time.Zero;
            PauseTimer();
        }

        public void PauseTimer()
        {
            if (IsPaused)
            {
                return;
            }

            IsPaused = true;
        }

        public void ResumeTimer()
        {
            // The text is redrawn even if the timer is already running, so ResumeTimer also forces
            // an immediate refresh.
            RefreshText(Delimiter == null ? TextUtilities.FormatTime(Timer, true) : TextUtilities.FormatTimeWithDelemiter(Timer, Delimiter, true, "D2"));

            if (!IsPaused)
            {
                return;
            }

            IsPaused = false;
        }

        protected override void UpdateNeedsAdvance()
        {
            NeedsAdvance = true;
        }
    }
}
