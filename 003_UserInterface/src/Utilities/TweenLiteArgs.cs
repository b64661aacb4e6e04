/*
 * Holds one tween's settings as a single object: target values, timing flags, four callback and
 * parameter pairs, and a cancellation token. The constructor copies each argument into its
 * matching property. Because every property is also settable, a caller can change values after
 * construction.
 */
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Utilities
{
    /// <summary>
    /// What a TweenLite animates and how. A null property is left alone; Delay is in the tween's
    /// time units (frames with UseFrame), Repeat -1 repeats until killed.
    /// </summary>
    public class TweenLiteArgs
    {
        public float? X { get; set; }
        public float? Y { get; set; }
        public float? ScaleX { get; set; }
        public float? ScaleY { get; set; }
        public float? Width { get; set; }
        public float? Height { get; set; }
        public float? RotationX { get; set; }
        public float? RotationY { get; set; }
        public float? RotationZ { get; set; }
        public float? Alpha { get; set; }
        public float? Brightness { get; set; }
        public float? Saturation { get; set; }
        public float? Contrast { get; set; }
        /// <summary>
        /// Tint is the only int target value; like the float ones, null leaves it alone.
        /// </summary>
        public int? Tint { get; set; }
        /// <summary>
        /// Control X, control Y, end X, end Y of a quadratic path.
        /// </summary>
        public float[] BezierProp { get; set; }

        /// <summary>
        /// Through the constructor, Delay and Repeat both default to 0, and UseFrame and UseYoyo
        /// default to false.
        /// </summary>
        public int Delay { get; set; }
        public int Repeat { get; set; }
        public bool UseFrame { get; set; }
        public bool UseYoyo { get; set; }
        public Tween.EaseDelegate Ease { get; set; }

        /// <summary>
        /// Each callback has its own parameter property. The constructor's plural-named
        /// onCompleteParams, onStartParams, onUpdateParams and onRepeatParams fill the singular
        /// OnCompleteParam, OnStartParam, OnUpdateParam and OnRepeatParam.
        /// </summary>
        public TweenDelegate OnComplete { get; set; }
        public object OnCompleteParam { get; set; }
        public TweenDelegate OnStart { get; set; }
        public object OnStartParam { get; set; }
        public TweenDelegate OnUpdate { get; set; }
        public object OnUpdateParam { get; set; }
        public TweenDelegate OnRepeat { get; set; }
        public object OnRepeatParam { get; set; }

        /// <summary>
        /// Typed as object, so any value can be given; the constructor stores it as received.
        /// </summary>
        public object CancellationToken { get; set; }

        /// <summary>
        /// Every parameter is optional and defaults to null, 0 or false. For example, new
        /// TweenLiteArgs(alpha: 0f, delay: 10, useFrame: true) sets only Alpha, Delay and UseFrame,
        /// and every other property keeps its default.
        /// </summary>
        public TweenLiteArgs(float? x = null, float? y = null, float? scaleX = null, float? scaleY = null,
                             float? width = null, float? height = null,
                             float? rotationX = null, float? rotationY = null, float? rotationZ = null,
                             float? alpha = null, float? brightness = null, float? saturation = null, float? contrast = null,
                             int? tint = null, float[] bezierProp = null,
                             int delay = 0, int repeat = 0, bool useFrame = false, bool yoyo = false,
                             Tween.EaseDelegate ease = null,
                             TweenDelegate onComplete = null, object onCompleteParams = null,
                             TweenDelegate onStart = null, object onStartParams = null,
                             TweenDelegate onUpdate = null, object onUpdateParams = null,
                             TweenDelegate onRepeat = null, object onRepeatParams = null,
                             object cancellationToken = null)
        {
            X = x;
            Y = y;
            ScaleX = scaleX;
            ScaleY = scaleY;
            Width = width;
            Height = height;
            RotationX = rotationX;
            RotationY = rotationY;
            RotationZ = rotationZ;
            Alpha = alpha;
            Brightness = brightness;
            Saturation = saturation;
            Contrast = contrast;
            Tint = tint;
            BezierProp = bezierProp;
            Delay = delay;
            Repeat = repeat;
            UseFrame = useFrame;
            // The argument is named yoyo rather than useYoyo, so a named call writes yoyo: true.
            UseYoyo = yoyo;
            Ease = ease;
            OnComplete = onComplete;
            OnCompleteParam = onCompleteParams;
            OnStart = onStart;
            OnStartParam = onStartParams;
            OnUpdate = onUpdate;
            OnUpdateParam = onUpdateParams;
            OnRepeat = onRepeat;
            OnRepeatParam = onRepeatParams;
            CancellationToken = cancellationToken;
        }
    }
}
