/*
 * A numeric stepper: a value text flanked by down and up buttons, with a label text above. A tap
 * moves Value by Interval, clamped to Min and Max, rewrites the value text and raises OnChange
 * only when the value actually moved. Holding a button starts one shared tween that calls the same
 * step method, and each further hold event shortens that tween's duration. A touch-out or
 * touch-end kills the tween and clears tween_hold, so the next hold starts a new one.
 */
using System.Dynamic;
using System.Collections.Concurrent;
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface;
using UserInterface.Assets;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc {
    public class NumericUpDown : ContainerBase {
        /// <summary>
        /// Receives the value after the step first, then the value before it.
        /// </summary>
        public delegate void ChangeHandler(float newValue,float prevValue);
        public ChangeHandler OnChange;
        /// <summary>
        /// Shared by both buttons; it is non-null only after a hold has started a tween, and
        /// OnBtnTouchOut sets it back to null.
        /// </summary>
        private ITween tween_hold;
        public float Interval = 1;
        public float Min;
        public float Max = 1000;
        public float Value;
        public string Unit = "ms";
        public string Format = "F2";
        private SimpleButton btn_up;
        private SimpleButton btn_down;
        private TextBase tf_label;
        private TextBase tf_value;
        private NumericUpDown() {
        }
        /// <summary>
        /// defaultValue is an int, so a fractional starting value can't be passed here; the first
        /// text uses Value's default formatting, while later steps use Format.
        /// </summary>
        public NumericUpDown(float min=0, float max=1000, float interval=100,string label="",int defaultValue=1000,string unit="ms",string format="F2") {
            Min = min;
            Max = max;
            Value = defaultValue;
            Interval = interval;
            Unit = unit;
            Format = format;
            btn_up = new SimpleButton(commonButton.btn_square_small,true);
            btn_up.Name = "btn_up";
            btn_up.Label = "UP";
            btn_down = new SimpleButton(commonButton.btn_square_small,true);
            btn_down.Name = "btn_down";
            btn_down.Label = "Down";
            tf_value = new TextBase();
            tf_value.Name = "tf_label";
            tf_value.FontSize = 50;
            tf_value.Width = 200;
            // Centers the 200-wide value text on the control's origin by shifting it left by half
            // its width, to X = -100.
            tf_value.X = tf_value.Width *-0.5f;
            tf_value.Text = Value.ToString() + " " +unit;
            tf_label = new TextBase();
            tf_label.Name = "tf_label";
            tf_label.FontSize = 50;
            tf_label.Width = 300;
            tf_label.X = tf_label.Width *-0.5f;
            tf_label.Y = -80;
            tf_label.Text = label;
            // The buttons sit just outside the value text: up's X is 100 plus half its width, and
            // down mirrors it on the left.
            btn_up.X = tf_value.Width*0.5f+btn_up.Width*0.5f;
            btn_down.X = tf_value.Width*-0.5f-btn_down.Width*0.5f;
            
            AddChild(tf_label);
            AddChild(tf_value);
            AddChild(btn_up);
            AddChild(btn_down);
        }
		
        protected override void OnAdded()
        {
            base.OnAdded();
            Visible = true;
        }
        
        protected override void OnRemoved()
        {
            base.OnRemoved();
        }
		
        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            btn_up.TouchEnd += OnUpBtnTouchEnd;
            btn_down.TouchEnd += OnDownBtnTouchEnd;
            btn_up.TouchHold += OnUpBtnTouchHold;
            btn_down.TouchHold += OnDownBtnTouchHold;
            btn_up.TouchOut += OnBtnTouchOut;
            btn_down.TouchOut += OnBtnTouchOut;
        }
        
        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            btn_up.TouchEnd -= OnUpBtnTouchEnd;
            btn_down.TouchEnd -= OnDownBtnTouchEnd;
            btn_up.TouchHold -= OnUpBtnTouchHold;
            btn_down.TouchHold -= OnDownBtnTouchHold;
            btn_up.TouchOut -= OnBtnTouchOut;
            btn_down.TouchOut -= OnBtnTouchOut;
        }
        
        private void OnDownBtnTouchEnd(object sender,TouchEventArgs touchEvent) {
            // Kills any hold tween and clears tween_hold before applying the single step of the
            // tap.
            OnBtnTouchOut(sender,touchEvent);
            ProcessDown();
        }
        
        private void OnUpBtnTouchEnd(object sender,TouchEventArgs touchEvent) {
            OnBtnTouchOut(sender,touchEvent);
            ProcessUp();
        }
        
        private void ProcessDown(ITween tween=null,object param=null) {
            float prevValue = Value;
            // Clamped at Min: with Min 0, Value 50 and Interval 100 this gives 0 and raises
            // OnChange(0, 50); a second press leaves 0, so no event fires.
            Value = Math.Max(Min,Value-Interval);
            tf_value.Text = Value.ToString(Format) + " " + Unit;
            if(prevValue != Value) {
                OnChange?.Invoke(Value,prevValue);
            }
        }
        
        private void ProcessUp(ITween tween=null,object param=null) {
            float prevValue = Value;
            // Clamped at Max: at the defaults Value 1000 and Max 1000, 1100 becomes 1000,
            // prevValue equals Value and OnChange is skipped, though the text is still rewritten.
            Value = Math.Min(Max,Value+Interval);
            tf_value.Text = Value.ToString(Format) + " " + Unit;
            if(prevValue != Value) {
                OnChange?.Invoke(Value,prevValue);
            }
        }
        
        private void OnUpBtnTouchHold(object sender,TouchEventArgs touchEvent) {
            if(tween_hold != null) {
                TweenMax tween = tween_hold as TweenMax;
                // Each repeated hold event shortens the running tween by 50 while it is above 50:
                // 300, 250, 200, 150, 100, 50, after which further holds change nothing.
                if(tween.Duration > 50) {
                    tween.Duration -= 50;
                    return;
                }
            }
            else {
                // The optional ITween and object parameters let ProcessUp serve directly as the
                // tween callback.
                tween_hold = TweenMax.To(this,300,ProcessUp,int.MinValue);
            }
        }
        
        private void OnDownBtnTouchHold(object sender,TouchEventArgs touchEvent) {
            if(tween_hold != null) {
                TweenMax tween = tween_hold as TweenMax;
                if(tween.Duration > 50) {
                    tween.Duration -= 50;
                    return;
                }
            }
            else {
                tween_hold = TweenMax.To(this,300,ProcessDown,int.MinValue);
            }
        }
        
        private void OnBtnTouchOut(object sender,TouchEventArgs touchEvent) {
            // Kills every tween registered with this control as its token, which covers the hold
            // tween of either button.
            TweenMax.KillAllByCancelationToken(this);
            tween_hold = null;
        }
    }
}
