/*
 * Animates one DisplayObject from start values to end values over Duration, counted in frames when
 * UseFrame is set and otherwise in the ticker's elapsed time. To and From build the tween.
 * InitProperties snapshots a start, end and difference for each property given in the args, with
 * From swapping start and end. Start resets the clock, applies one Update at once and registers
 * the tween with TweenMax. Each Update turns elapsed time into an eased Ratio, writes start +
 * Ratio × difference into each enabled property, drives the bezier path, tint and colour matrix,
 * and fires callbacks; completion, repeats and Kill are handled around that.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;

namespace UserInterface.Utilities
{
    public class TweenLite : ITween
    {        
        public bool IsComplete;

        bool ITween.IsComplete { get { return IsComplete; } set { IsComplete = value; } }             

        // TagNum
        private int tagNum = int.MinValue;
        /// <summary>
        /// Defaults to int.MinValue, the same default that To and From pass for tagNum.
        /// </summary>
        public int TagNum { get { return tagNum; } set { tagNum = value; } }        
               
        /// <summary>
        /// Lets ITween callers write Repeat, whose public setter stays private.
        /// </summary>
        int ITween.Repeat { get { return Repeat; } set { Repeat = value; } }

        /// <summary>
        /// Target
        /// </summary>
        private DisplayObject target;
        public DisplayObject Target { get { return target; } set { target = value; } }        
        /// <summary>
        /// CancellationToken
        /// </summary>
        private object cancellationToken;
        public object CancellationToken { get { return cancellationToken; } set { cancellationToken = value; } }
        
        /// <summary>
        /// Duration
        /// </summary>
        public float Duration { get; set; }
        
        /// <summary>
        /// CurrentTime
        /// </summary>
        public float CurrentTime { get; private set; }
        
        /// <summary>
        /// Ratio (CurrentTime / Duration)
        /// </summary>
        public float Ratio { get; set; }

        /// <summary>
        /// Repeat
        /// </summary>
        public int Repeat { get; private set; }

        /// <summary>
        /// FrameCount
        /// </summary>
        public int FrameCount { get; private set; }

        /// <summary>
        /// Counts restarts of the cycle; its parity decides whether yoyo plays the current cycle
        /// backwards.
        /// </summary>
        private int repeatCount;
        /// <summary>
        /// Added to the start time, so CurrentTime only rises above zero once the delay has passed;
        /// in frame mode it counts frames.
        /// </summary>
        private long delay;

        private long startTime;
        /// <summary>
        /// Reference point for CurrentTime = now − startAndDelayTime, which stays at or below zero
        /// while the delay is still running.
        /// </summary>
        private long startAndDelayTime;
        private bool isBackward;

        private bool useFrame;
        private bool useYoyo;
        private bool useBezier;

        private bool useBrightness;
        private bool useSaturation;
        private bool useContrast;
        private bool useTint;

        private bool useX;
        private bool useY;
        private bool useScaleX;
        private bool useScaleY;
        private bool useWidth;
        private bool useHeight;
        private bool useRotationX;
        private bool useRotationY;
        private bool useRotationZ;
        private bool useAlpha;

        /// <summary>
        /// Each enabled property keeps start, end and factor = end − start and is written as start
        /// + Ratio × factor; e.g. startX 100 and endX 300 give factorX 200, and Ratio 0.25 places X
        /// at 150.
        /// </summary>
        private float startX;
        private float factorX;
        private float endX;
        private float startY;
        private float factorY;
        private float endY;
        private float startScaleX;
        private float factorScaleX;
        private float endScaleX;
        private float startScaleY;
        private float factorScaleY;
        private float endScaleY;
        private float startWidth;
        private float factorWidth;
        private float endWidth;
        private float startHeight;
        private float factorHeight;
        private float endHeight;
        private float startRotationX;
        private float factorRotationX;
        private float endRotationX;
        private float startRotationY;
        private float factorRotationY;
        private float endRotationY;
        private float startRotationZ;
        private float factorRotationZ;
        private float endRotationZ;
        private float startAlpha;
        private float factorAlpha;
        private float endAlpha;

        private float[] bezierProp;
        /// <summary>
        /// Row 0 holds the x coordinates and row 1 the y coordinates of the start, control and end
        /// points, in that column order.
        /// </summary>
        private float[,] beziers;

        private int tintColor;
        private float tintR;
        private float tintG;
        private float tintB;

        private float factorBrightness;
        private float endBrightness;
        private float factorContrast;
        private float endContrast;
        private float factorSaturation;
        private float endSaturation;

        /// <summary>
        /// isStartFrame is true only on the first Update whose time falls inside the tween;
        /// isUpdateFrame turns on with it and then stays on.
        /// </summary>
        private bool isStartFrame;
        private bool isUpdateFrame;

        /// <summary>
        /// Called as ease(time, 0, 1, Duration), so it maps elapsed time onto a Ratio that starts
        /// at 0 and changes by 1 over Duration.
        /// </summary>
        private Tween.EaseDelegate ease;

        /// <summary>
        /// OnStart
        /// </summary>
        public TweenDelegate OnStart;
        public object OnStartParam;

        /// <summary>
        /// OnUpdate
        /// </summary>
        public TweenDelegate OnUpdate;
        public object OnUpdateParam;

        /// <summary>
        /// OnComplete
        /// </summary>
        public TweenDelegate OnComplete;
        public object OnCompleteParam;

        /// <summary>
        /// OnRepeat
        /// </summary>
        public TweenDelegate OnRepeat;
        public object OnRepeatParam;

        public TweenLite(DisplayObject target, int duration, TweenLiteArgs args, bool isBackward, int tagNum, object cancellationToken)
        {
            this.tagNum = tagNum;            
            this.target = target;            
            this.Duration = duration;
            
            this.InitProperties(args, isBackward);
            
            // Runs after InitProperties, which copied args.CancellationToken; a non-null
            // constructor argument overrides that value, while a null one keeps it.
            this.cancellationToken = cancellationToken != null ? cancellationToken : this.cancellationToken;         
        
            FlashEngine.Instance.OnObjectCreated(this);
        }

        ~TweenLite()
        {
            this.target = null;
        }        

        #region public API
        /// <summary>
        /// Animates the properties of target object from their current values to the new values defined in vars object.
        /// </summary>
        public static TweenLite To(DisplayObject target, int duration, TweenLiteArgs vars, int tagNum = int.MinValue, object cancellationToken = null)
        {
            // Because Start runs here, the first Update has already written the start values
            // before the caller receives the tween.
            TweenLite tl = new TweenLite(target, duration, vars, false, tagNum, cancellationToken);
            tl.Start();            
            return tl;
        }

        /// <summary>
        /// Animates the properties of the target object from the specified values to the current target values.
        /// </summary>
        public static TweenLite From(DisplayObject target, int duration, TweenLiteArgs vars, int tagNum = int.MinValue, object cancellationToken = null)
        {
            // With no delay, the first Update in Start already puts the target at or near the
            // given values, so it then animates back to where it was.
            TweenLite tween = new TweenLite(target, duration, vars, true, tagNum, cancellationToken);            
            tween.Start();
            return tween;
        }
        #endregion

        private void InitProperties(TweenLiteArgs args, bool isBackward)
        {
            this.isBackward = isBackward;
            delay = args.Delay;

            this.useX = args.X != null;
            this.useY = args.Y != null;
            this.useScaleX = args.ScaleX != null;
            this.useScaleY = args.ScaleY != null;
            this.useWidth = args.Width != null;
            this.useHeight = args.Height != null;
            this.useRotationX = args.RotationX != null;
            this.useRotationY = args.RotationY != null;
            this.useRotationZ = args.RotationZ != null;
            this.useAlpha = args.Alpha != null;
            this.useFrame = args.UseFrame;
            this.useYoyo = args.UseYoyo;
            // A negative Repeat never reaches zero in Update and so repeats without end; a
            // positive one counts down by one per restart.
            this.Repeat = args.Repeat;

            this.useBrightness = args.Brightness != null;
            this.useSaturation = args.Saturation != null;
            this.useContrast = args.Contrast != null;

            this.useBezier = args.BezierProp != null;

            this.useTint = args.Tint != null;
            
            this.OnComplete = args.OnComplete;
            this.OnCompleteParam = args.OnCompleteParam;
            
            this.OnStart = args.OnStart;
            this.OnStartParam = args.OnStartParam;

            this.OnUpdate = args.OnUpdate;
            this.OnUpdateParam = args.OnUpdateParam;
            
            this.OnRepeat = args.OnRepeat;
            this.OnRepeatParam = args.OnRepeatParam;

            this.cancellationToken = args.CancellationToken;

            if (this.useX)
            {
                // For From, start and end swap so that the object animates from the given value
                // back to where it currently is. Every property below and the bezier path honour
                // this; brightness, saturation, contrast and tint have no start value to swap.
                this.endX = (this.isBackward) ? this.target.X : (float)args.X.Value;
                this.startX = (this.isBackward) ? (float)args.X.Value : this.target.X;
                this.factorX = this.endX - this.startX;
            }
            if (this.useY)
            {
                this.endY = (this.isBackward) ? this.target.Y : (float)args.Y.Value;
                this.startY = (this.isBackward) ? (float)args.Y.Value : this.target.Y;
                this.factorY = this.endY - this.startY;
            }            
            if (this.useScaleX)
            {
                this.endScaleX = (this.isBackward) ? this.target.ScaleX : (float)args.ScaleX.Value;
                this.startScaleX = (this.isBackward) ? (float)args.ScaleX.Value : this.target.ScaleX;
                this.factorScaleX = this.endScaleX - this.startScaleX;
            }
            if (this.useScaleY)
            {
                this.endScaleY = (this.isBackward) ? this.target.ScaleY : (float)args.ScaleY.Value;
                this.startScaleY = (this.isBackward) ? (float)args.ScaleY.Value : this.target.ScaleY;
                this.factorScaleY = this.endScaleY - this.startScaleY;
            }
            if (this.useWidth)
            {
                this.endWidth = (this.isBackward) ? this.target.Width : (float)args.Width.Value;
                this.startWidth = (this.isBackward) ? (float)args.Width.Value : this.target.Width;
                this.factorWidth = this.endWidth - this.startWidth;
            }
            if (this.useHeight)
            {
                this.endHeight = (this.isBackward) ? this.target.Height : (float)args.Height.Value;
                this.startHeight = (this.isBackward) ? (float)args.Height.Value : this.target.Height;
                this.factorHeight = this.endHeight - this.startHeight;
            }
            if (this.useRotationX)
            {
                this.endRotationX = (this.isBackward) ? this.target.RotationX : (float)args.RotationX.Value;
                this.startRotationX = (this.isBackward) ? (float)args.RotationX.Value : this.target.RotationX;
                this.factorRotationX = this.endRotationX - this.startRotationX;
            }
            if (this.useRotationY)
            {
                this.endRotationY = (this.isBackward) ? this.target.RotationY : (float)args.RotationY.Value;
                this.startRotationY = (this.isBackward) ? (float)args.RotationY.Value : this.target.RotationY;
                this.factorRotationY = this.endRotationY - this.startRotationY;
            }
            if (this.useRotationZ)
            {
                this.endRotationZ = (this.isBackward) ? this.target.RotationZ : (float)args.RotationZ.Value;
                this.startRotationZ = (this.isBackward) ? (float)args.RotationZ.Value : this.target.RotationZ;
                this.factorRotationZ = this.endRotationZ - this.startRotationZ;
            }
            if (this.useAlpha)
            {
                this.endAlpha = (this.isBackward) ? this.target.Alpha : (float)args.Alpha.Value;
                this.startAlpha = (this.isBackward) ? (float)args.Alpha.Value : this.target.Alpha;
                this.factorAlpha = this.endAlpha - this.startAlpha;
            }

            if (this.useBezier)
            {
                bezierProp = args.BezierProp;
                // Reads BezierProp[0] to [3] as control x, control y, end x and end y; the path
                // starts at the target's current position.
                InitBezierProp(target.X, target.Y, new float[2, 2] { { args.BezierProp[0], args.BezierProp[1] }, { args.BezierProp[2], args.BezierProp[3] } });
            }

            if (this.useBrightness)
            {
                // Factor and end both take the given value, so the filter ramps from 0 at Ratio 0
                // to that value at Ratio 1.
                this.factorBrightness = (float)args.Brightness.Value;
                this.endBrightness = (float)args.Brightness.Value;
            }
            if (this.useSaturation)
            {
                this.factorSaturation = (float)args.Saturation.Value;
                this.endSaturation = (float)args.Saturation.Value;
            }
            if (this.useContrast)
            {
                this.factorContrast = (float)args.Contrast.Value;
                this.endContrast = (float)args.Contrast.Value;
            }

            if (this.useTint)
            {
                tintColor = args.Tint.Value;
            }

            this.ease = (args.Ease == null) ? new Tween.EaseDelegate(Tween.DefaultEase) : args.Ease;        
        }

        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="beziers">{controlX,controlY},{endX,endY}</param>
        protected void InitBezierProp(float startX, float startY, float[,] beziers)
        {
            // For From the path is reversed: it starts at the given end point, keeps the same
            // control point and ends at the target's current position.
            if (this.isBackward)
            {
                startX = bezierProp[2];
                startY = bezierProp[3];

                beziers[0, 0] = bezierProp[0];
                beziers[0, 1] = bezierProp[1];
                beziers[1, 0] = target.X;
                beziers[1, 1] = target.Y;
            }
            this.beziers = new float[2, 3] { { startX, beziers[0,0], beziers[1,0] }, { startY, beziers[0,1], beziers[1,1] } };
        }

        private void Start()
        {
            FrameCount = 0;

            // FrameCount is reset first so frame mode starts counting from 0; time mode records
            // the ticker's current elapsed time instead.
            this.startTime = (useFrame) ? (long)FrameCount : TweenMax.ticker.GetElapsedTime();
            this.startAndDelayTime = startTime + delay;
            this.isStartFrame = false;
            this.isUpdateFrame = false;
            this.IsComplete = false;
            // Running one Update before registering makes the initial values take effect at once
            // rather than on the next tick.
            this.Update();

            TweenMax.Add(this);
        }

        public void Update()
        {
            // target is destroyed
            if (target == null)
            {
                // Kill marks the tween complete and removes it from TweenMax, and the early return
                // skips every callback.
                Kill();
                return;
            }

            if (IsComplete)
            {                
                // Reached on the call after the final frame set IsComplete; a nonzero Repeat
                // restarts the timing, and a negative Repeat is never decremented.
                if (Repeat != 0)
                {
                    FrameCount = 0;

                    repeatCount++;
                    this.startTime = (useFrame) ? (long)FrameCount : TweenMax.ticker.GetElapsedTime();
                    this.startAndDelayTime = startTime + delay;
                    IsComplete = false;
                    
                    if (Repeat > 0)
                    {
                        Repeat--;
                    }
                    
                    if (OnRepeat != null)
                        OnRepeat(this, OnRepeatParam);
                }
                else
                {
                    // OnComplete fires here, one Update after the last property write, not on the
                    // frame that reached Duration.
                    if (OnComplete != null)
                        OnComplete(this, OnCompleteParam);

                    return;
                }
            }

            // In frame mode FrameCount is pre-incremented, so the Update run by Start already
            // counts as frame 1: with no delay, CurrentTime is 1 there.
            CurrentTime = ((this.useFrame) ? ++FrameCount : (long)TweenMax.ticker.GetElapsedTime()) - startAndDelayTime;

            // Clamps an overshoot to Duration and forces Ratio to exactly 1 so each property lands
            // on its end value; a Duration of 0 completes on the first Update.
            if (CurrentTime >= this.Duration)
            {
                IsComplete = true;
                CurrentTime = Duration;
                Ratio = 1.0f;
            }
            else if (CurrentTime <= 0.0f)
            {
                Ratio = 0.0f;
                // While a delay is pending, properties are left untouched; with no delay, Ratio 0
                // is applied and the target is set to its start values.
                if (delay > 0)
                {
                    return;
                }
            }
            else
            {
                // OnStart fires at most once per tween, since repeats never reset these flags; a
                // tween that jumps straight past Duration fires neither OnStart nor OnUpdate.
                if (!isStartFrame && !isUpdateFrame)
                {
                    isStartFrame = true;
                    isUpdateFrame = true;
                }
                else if (isStartFrame && isUpdateFrame)
                {
                    isStartFrame = false;
                }

                Ratio = (float)ease(CurrentTime, 0.0, 1.0, Duration);
            }

            if (useYoyo && repeatCount % 2 == 1) //在重复时的递增、递减
            {
                // Example: on the first repeat (repeatCount 1) an eased Ratio of 0.25 becomes
                // 0.75, so odd cycles run from end back to start.
                Ratio = 1.0f - Ratio;
            }

            if (this.useX)
            {
                target.X = this.startX + this.Ratio * this.factorX;
            }
            if (this.useY)
            {
                target.Y = this.startY + this.Ratio * this.factorY; ;
            }
            if (this.useScaleX)
            {
                target.ScaleX = this.startScaleX + this.Ratio * this.factorScaleX;
            }
            if (this.useScaleY)
            {
                target.ScaleY = this.startScaleY + this.Ratio * this.factorScaleY;
            }
            if (this.useWidth)
            {
                target.Width = this.startWidth + this.Ratio * this.factorWidth;
            }
            if (this.useHeight)
            {
                target.Height = this.startHeight + this.Ratio * this.factorHeight;
            }
            if (this.useRotationX)
            {
                target.RotationX = this.startRotationX + this.Ratio * this.factorRotationX;
            }
            if (this.useRotationY)
            {
                target.RotationY = this.startRotationY + this.Ratio * this.factorRotationY;
            }
            if (this.useRotationZ)
            {
                target.RotationZ = this.startRotationZ + this.Ratio * this.factorRotationZ;
            }
            if (this.useAlpha)
            {
                target.Alpha = this.startAlpha + this.Ratio * this.factorAlpha;
            }
            if (this.useBezier)
            {
                // Runs after the X and Y writes, so when both are set the bezier path decides the
                // final position.
                ChangeBezierFactor(this.Ratio);
            }
            if (this.useTint)
            {
                // The tint colour's channels are scaled by Ratio, so the tint follows progress.
                ChangeTintFactor(this.Ratio);
                TweenMax.Tint(this.target, tintR, tintG, tintB);
                
            }
            if (this.useBrightness || this.useContrast || this.useSaturation)
            {               
                // Brightness, contrast and saturation are sent together; one that was not given
                // has factor 0 and is passed as 0.
                TweenMax.SetColorMatrix(this.target, factorBrightness * this.Ratio,
                                                        factorContrast * this.Ratio,
                                                        factorSaturation * this.Ratio);
            }            

            if (isStartFrame && OnStart != null)
            {
                OnStart(this, OnStartParam);
            }
            if (isUpdateFrame && OnUpdate != null)
            {
                OnUpdate(this, OnUpdateParam);
            }
        }

        private void ChangeTintFactor(float n)
        {
            // Takes the 8-bit red, green and blue channels of a 0xRRGGBB colour and scales them;
            // e.g. 0x336699 at n 0.5 gives 25.5, 51 and 76.5.
            this.tintR = ((tintColor >> 16) & 0xff) * n;
            this.tintG = ((tintColor >> 8) & 0xff) * n;
            this.tintB = ((tintColor >> 0) & 0xff) * n;
        }

        private void ChangeBezierFactor(float n)
        {
            // Snaps exactly to the end point at Ratio 1, so float rounding in the formula below
            // cannot leave the target short of it.
            if (n == 1)
            {
                this.target.X = this.beziers[0, 2];
                this.target.Y = this.beziers[1, 2];
                return;
            }
            // Quadratic Bezier P0 + n(2(1 − n)(P1 − P0) + n(P2 − P0)), equal to (1 − n)²P0 + 2n(1
            // − n)P1 + n²P2; e.g. P0 0, P1 100 and P2 0 at n 0.5 give 50.
            this.target.X = beziers[0, 0] + n * (2 * (1 - n) * (beziers[0, 1] - beziers[0, 0]) + n * (beziers[0, 2] - beziers[0, 0]));
            this.target.Y = beziers[1, 0] + n * (2 * (1 - n) * (beziers[1, 1] - beziers[1, 0]) + n * (beziers[1, 2] - beziers[1, 0]));
        }        

        public void Kill()
        {
            IsComplete = true;            
            // Repeat is zeroed so a later Update cannot restart the cycle.
            Repeat = 0;
            TweenMax.Remove(this);                        
        }        
    }
}
