namespace UserInterface.Utilities
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Reflection;
	using Ixtarex.Engine;
	using Ixtarex.Engine.UI.Animation;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Flash.Filters;
	using Ixtarex.Engine.UI.Flash.Geom;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.Flash;
	using Math = System.Math;

	public class TweenMax : ITween
	{
		public const int NO_TAG = int.MinValue;
		internal static Ticker ticker = Ticker.Instance;

		/// <summary>
		/// Shared by all tweens and guarded by locking the list itself.
		/// </summary>
		private static List<ITween> tweens = new List<ITween> ();

		private static HashSet<ITween> targetsRemoved = new HashSet<ITween> ();

		private static bool isRunning = false;

		public bool IsComplete;

		private int tagNum = NO_TAG;

		private Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease;

		private object cancellationToken;

		private int repeatCount;

		private long delay;

		private long startTime;

		private long startAndDelayTime;

		private bool isBackward;

		private bool useFrame;

		private bool useYoyo;

		private bool useColorMatrix;

		private bool useBezier;

		private bool usePhysics2d;

		private bool releaseFilters;

		private float[] bezierProp;

		private float[,] beziers;

		private int tintColor;

		private float tintR;

		private float tintG;

		private float tintB;

		private float brightness;

		private float contrast;

		private float saturation;

		private Physics2DProp physicsX;

		private Physics2DProp physicsY;

		private float physicsFriction = 1f;

		private float physicsTimeScale = 1f;

		private int step;

		private int stepsPerTimeUnit;

		private bool isStartFrame;

		private bool isUpdateFrame;

		public TweenDelegate OnStart;

		public object OnStartParam;

		public TweenDelegate OnUpdate;

		public object OnUpdateParam;

		public TweenDelegate OnComplete;

		public object OnCompleteParam;

		public TweenDelegate OnRepeat;

		public object OnRepeatParam;

		/// <summary>
		/// Animate object property
		/// Change brightness, contrast and saturation using: UserInterface.Utilities.TweenMax.SetColorMatrix(target, brightness, contrast, saturation);
		/// Change tint with RGB value using: UserInterface.Utilities.TweenMax.Tint(sprite, r, g, b);
		/// </summary>
		/// <param name="vars">VARS.</param>
		/// <param name="isBackward">Whether the tween runs from the given values to the current ones.</param>
		private void InitProperties (object vars, bool isBackward)
		{
			this.isBackward = isBackward;

			// Only public properties of vars are read, which covers anonymous objects. Fields are
			// ignored.
			FieldOrPropertyInfo[] res = MoreReflection.GetFieldsOrProperties (vars.GetType (),
				BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public).Where (x => x.IsProperty).ToArray ();

			object originalValue = null;

			object factor = null;

			object value = null;

			object physicsVars = null;

			FieldOrPropertyInfo pi;

			for (int i = 0; i < res.Length; i++) {
				string s = char.ToUpperInvariant (res [i].Name [0]) + res [i].Name.Substring (1);

				switch (s) {
				case str_useFrame:
					useFrame = (bool)res [i].GetValue (vars);
					continue;
				case str_delay:
					delay = Convert.ToInt32 (res [i].GetValue (vars));
					continue;
				case str_onComplete:
					OnComplete = (TweenDelegate)res [i].GetValue (vars);
					continue;
				case str_onCompleteParam:
					OnCompleteParam = res [i].GetValue (vars);
					continue;
				case str_onStart:
					OnStart = (TweenDelegate)res [i].GetValue (vars);
					continue;
				case str_onStartParam:
					OnStartParam = res [i].GetValue (vars);
					continue;
				case str_onUpdate:
					OnUpdate = (TweenDelegate)res [i].GetValue (vars);
					continue;
				case str_onUpdateParam:
					OnUpdateParam = res [i].GetValue (vars);
					continue;
				case str_onRepeat:
					OnRepeat = (TweenDelegate)res [i].GetValue (vars);
					continue;
				case str_onRepeatParam:
					OnRepeatParam = res [i].GetValue (vars);
					continue;
				case str_ease:
					ease = (Ixtarex.Engine.UI.Animation.Tween.EaseDelegate)res [i].GetValue (vars);
					continue;
				case str_repeat:
					Repeat = (int)res [i].GetValue (vars);
					continue;
				case str_useYoyo:
					useYoyo = (bool)res [i].GetValue (vars);
					continue;
				case str_releaseFilters:
					releaseFilters = (bool)res [i].GetValue (vars);
					continue;
				case str_brightness:
					// Colour adjustments animate from 0 to the given value. Update collects them
					// and applies one colour matrix.
					list_tpi.Add (new TweenPropertyInfo (res [i],
                        0f,
						Convert.ToSingle (res [i].GetValue (vars))));
					useColorMatrix = true;
					continue;
				case str_saturation:
					list_tpi.Add (new TweenPropertyInfo (res [i],
                        0f,
						Convert.ToSingle (res [i].GetValue (vars))));
					useColorMatrix = true;
					continue;
				case str_contrast:
					list_tpi.Add (new TweenPropertyInfo (res [i],
                        0f,
						Convert.ToSingle (res [i].GetValue (vars))));
					useColorMatrix = true;
					continue;
				case str_tint:
					list_tpi.Add (new TweenPropertyInfo (res [i],
                        0,
                        tintColor = Convert.ToInt32(res[i].GetValue(vars))));
					continue;
				case str_bezier:
					bezierProp = (float[])res [i].GetValue (vars);
					useBezier = true;
					continue;
				case str_physics2d:
					usePhysics2d = true;
					physicsVars = res [i].GetValue (vars);
					continue;
				case str_cancellationToken:
					cancellationToken = res [i].GetValue (vars);
					continue;
				}

				// Any other name must match a public field or property of the target. Only int,
				// float and double get a start-to-end delta.
				pi = MoreReflection.GetFieldOrProperty (target.GetType (),
					res [i].Name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public);
				
				originalValue = pi.GetValue (target);

				factor = res [i].GetValue (vars);

				if (pi.FieldOrPropertyType == typeof(int)) {
					value = Convert.ToInt32 (factor) - Convert.ToInt32 (originalValue);
				} else if (pi.FieldOrPropertyType == typeof(float)) {
					value = Convert.ToSingle (factor) - Convert.ToSingle (originalValue);
				} else if (pi.FieldOrPropertyType == typeof(double)) {
					value = Convert.ToDouble (factor) - Convert.ToDouble (originalValue);
				} else {
					value = factor;
				}
					
				list_tpi.Add (new TweenPropertyInfo (pi, originalValue, value));
			}

			// Runs after the loop, so UseFrame is already known when the step rate is chosen.
			if (usePhysics2d) {
				InitPhysics2dProp(physicsVars);
			}

			// Bezier needs four values: control X, control Y, end X and end Y. The start is the
			// target's current position.
			if (useBezier) {
				InitBezierProp (target.X, target.Y, new float[,] {
					{ bezierProp [0],	bezierProp [1] },
					{ bezierProp [2],	bezierProp [3] },
				});
			}

			if (isBackward) {

				foreach (TweenPropertyInfo tpi in list_tpi) {

					pi = tpi.pi;

					if (tpi.factor is int) {
						// From tweens swap the ends: start becomes start plus delta, and the delta
						// is negated. Example: X is 100 and vars give X = 300, so original 100 and
						// factor 200 become original 300 and factor -200, which animates 300 to
						// 100.
						tpi.originalValue = (int)tpi.originalValue + (int)tpi.factor;
						tpi.factor = (int)tpi.factor * -1;
					} else if (tpi.factor is float) {
						tpi.originalValue = (float)tpi.originalValue + (float)tpi.factor;
						tpi.factor = (float)tpi.factor * -1;
					} else if (tpi.factor is double) {
						tpi.originalValue = (double)tpi.originalValue + (double)tpi.factor;
						tpi.factor = (double)tpi.factor * -1;
					}
				}

			}
                
			ease = ease == null ? DefaultEase : ease;
		}

		bool ITween.IsComplete {
			get { return IsComplete; }
			set { IsComplete = value; }
		}
		/// <summary>
		/// Gets or sets the tag identifier.
		/// </summary>
		/// <value>The tag identifier.</value>
		public int TagNum {
			get {
				return tagNum;
			}
			set {
				tagNum = value;
			}
		}

		int ITween.Repeat {
			get {
				return Repeat;
			}
			set {
				Repeat = value;
			}
		}

		Ixtarex.Engine.UI.Flash.Display.DisplayObject target;

		public DisplayObject Target {
			get { return target; }
			set { target = value; }
		}

		public object CancellationToken {
			set { cancellationToken = value; }
			get { return cancellationToken; }
		}

		/// <summary>
		/// How long the tween will run in milliseconds
		/// </summary>
		/// <value>The duration.</value>
		public float Duration { get; set; }

		/// <summary>
		/// How long has the Tween been running in milliseconds
		/// </summary>
		/// <value>The current time.</value>
		public float CurrentTime { get; private set; }

		/// <summary>
		/// The ratio (from 0 to 1) to which the tween's properties have changed)
		/// </summary>
		/// <value>The ratio.</value>
		public float Ratio { get; private set; }

		/// <summary>
		/// How many times the tween should repeat (negative for forever)
		/// </summary>
		/// <value>The repeat.</value>
		public int Repeat { get; private set; }

		/// <summary>
		/// Number of frames counted since the tween (re)started
		/// </summary>
		/// <value>The frame count.</value>
		public int FrameCount { get; private set; }

		public TweenMax (DisplayObject target, int duration, object vars, bool isBackward, int tagNum, object cancellationToken)
		{
			this.tagNum = tagNum;

			this.target = target;

			Duration = duration;
			InitProperties (vars, isBackward);
			// A non-null argument takes precedence over a CancellationToken given in vars.
			this.cancellationToken = (cancellationToken != null) ? cancellationToken : this.cancellationToken;

			FlashEngine.Instance.OnObjectCreated (this);
		}

		~TweenMax ()
		{
			target = null;
		}


		/// <summary>
		/// Animate the object property from the current value to a specified value.
		/// Any public int, float or double property of the target can be animated by naming it in vars.
		/// Example: TweenMax tweenMax = TweenMax.To (sprite, 1200, new { X = 500, Y = 300,
		/// 	Ease = TweenUtil.BounceEaseInOut,
		/// 	OnStart = OnStart });
		/// </summary>
		/// <returns>The to.</returns>
		/// <param name="target">Target.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="vars">Variables.
		/// vars:
		/// 	Repeat(int): How many times the tween should repeat
		/// 	UseYoyo(Boolean): If true, the tween will animate to and from given values when using the Repeat property
		/// 	Ease(Type:EaseDelegate with 4 params(double t, double b, double c, double d)): the easing method to use.
		/// 	UseFrame(bool):Whether or not the tween's timing is based on frames(true) or milliseconds(false)
		/// 	Delay(int): Delay before the tween starts
		/// 	ReleaseFilters(bool): Clears the target's filters when the tween completes
		/// 	OnStartParam(object): A parameter that you'd like passed to your OnStart function
		/// 	OnUpdateParam(object): A parameter that you'd like passed to your OnUpdate function
		/// 	OnCompleteParam(object): A parameter that you'd like passed to your OnComplete function
		/// 	OnRepeatParam(object): A parameter that you'd like passed to your OnRepeat function
		/// 	OnStart(Type:TweenDelegate): A function to call when the tween begins(not including any delay).
		/// 	OnUpdate(Type:TweenDelegate): A function to call every time the tween updates.
		/// 	OnComplete(Type:TweenDelegate): A function to call when the tween has finished.
		/// 	OnRepeat(Type:TweenDelegate): A function to call every time the tween repeats.
		/// 	CancellationToken(object): Token used to kill the tween with KillAllByCancelationToken
		/// 
		/// 	Goals:
		/// 	Brightness(float):
		/// 	Saturation(float):
		/// 	Contrast(float):
		/// 	Tint(int): RGB color,
		/// 	Bezier(float[]): Control point and end point of a quadratic bezier path,
		/// 	Physics2D(object): Angle, Velocity, Acceleration, AccelerationAngle, Gravity, Friction, TimeScale
		/// </param>
		/// <param name="tagNum">Tag number.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static TweenMax To (object target, int duration, object vars, int tagNum = NO_TAG, object cancellationToken = null)
		{
			TweenMax tween = new TweenMax (target as DisplayObject, duration, vars, false, tagNum, cancellationToken);

			tween.Start ();

			return tween;
		}

		/// <summary>A tween of no property: calls onComplete with onCompleteParam once duration has passed.</summary>
		public static TweenMax To (object target, int duration, TweenDelegate onComplete, object onCompleteParam = null)
		{
			return To (target, duration, new { OnComplete = onComplete, OnCompleteParam = onCompleteParam });
		}

		/// <summary>A tween of no property with a tag: calls onComplete once duration has passed.</summary>
		public static TweenMax To (object target, int duration, TweenDelegate onComplete, int tagNum, object cancellationToken)
		{
			return To (target, duration, new { OnComplete = onComplete }, tagNum, cancellationToken);
		}

		/// <summary>A tween of no property: after delay, calls onUpdate on every update for duration.</summary>
		public static TweenMax To (object target, int duration, int delay, TweenDelegate onUpdate, object cancellationToken, Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease)
		{
			return To (target, duration, new { Delay = delay, OnUpdate = onUpdate, Ease = ease }, NO_TAG, cancellationToken);
		}

		/// <summary>
		/// Animate the object property from a specified value to the current value.
		/// </summary>
		/// <returns>The from.</returns>
		/// <param name="target">Target.</param>
		/// <param name="duration">Duration.</param>
		/// <param name="vars">Variables.</param>
		/// <param name="tagNum">Tag number.</param>
		/// <param name="cancellationToken">Cancellation token.</param>
		public static TweenMax From (object target, int duration, object vars, int tagNum = NO_TAG, object cancellationToken = null)
		{
			TweenMax tween = new TweenMax (target as DisplayObject, duration, vars, true, tagNum, cancellationToken);
            
			tween.Start ();

			return tween;
		}

		private const string str_useFrame = "UseFrame";
		private const string str_delay = "Delay";
		private const string str_onComplete = "OnComplete";
		private const string str_onCompleteParam = "OnCompleteParam";
		private const string str_onStart = "OnStart";
		private const string str_onStartParam = "OnStartParam";
		private const string str_onUpdate = "OnUpdate";
		private const string str_onUpdateParam = "OnUpdateParam";
		private const string str_onRepeat = "OnRepeat";
		private const string str_onRepeatParam = "OnRepeatParam";
		private const string str_ease = "Ease";
		private const string str_brightness = "Brightness";
		private const string str_saturation = "Saturation";
		private const string str_contrast = "Contrast";
		private const string str_releaseFilters = "ReleaseFilters";
		private const string str_repeat = "Repeat";
		private const string str_useYoyo = "UseYoyo";
		private const string str_tint = "Tint";
		private const string str_bezier = "Bezier";
		private const string str_physics2d = "Physics2D";
		private const string str_cancellationToken = "CancellationToken";

		private const string str_angle = "Angle";
		private const string str_velocity = "Velocity";
		private const string str_gravity = "Gravity";
		private const string str_acceleration = "Acceleration";
		private const string str_friction = "Friction";
		private const string str_aAngle = "AccelerationAngle";
		private const string str_timeScale = "TimeScale";

		private List<TweenPropertyInfo> list_tpi = new List<TweenPropertyInfo> ();

		/// <summary>
		/// 静态的Update方法
		/// </summary>
		private static void UpdateAll (object sender, EventArgs e)
		{
			lock (tweens) {
				int count = tweens.Count;
				ITween tween;

				try {
					if (count > 0)
					{
						// Flush queued removals before updating. A tween queued by Kill is removed
						// here before its Update runs again, so a killed tween never reaches
						// OnComplete.
						lock (targetsRemoved)
						{
							foreach (ITween currentTween in targetsRemoved)
							{
								if (tweens.Contains(currentTween))
								{
									tweens.Remove(currentTween);
								}
							}

							targetsRemoved.Clear();
						}
					}
				} catch {

				}

				count = tweens.Count;

				// Walks backwards and never removes from the list inside the loop; removals are
				// queued in targetsRemoved and flushed at the start of the next tick, so indices
				// stay valid even when a callback adds a new tween.
				while ((count = --count) > -1) {
					tween = tweens [count];

					// A finished tween with no repeats left is queued for removal but still
					// updated in this pass. That Update call runs OnComplete, and the flush on the
					// next tick drops the tween, so OnComplete fires once.
					if (tween.IsComplete && tween.Repeat == 0) {
						Remove (tween);
					}

					tween.Update ();
				}

				// Unsubscribes from the ticker when nothing is left. Add subscribes again.
				if (tweens.Count == 0 && isRunning) {
					isRunning = false;
					ticker.Tick -= UpdateAll;
				}
			}
		}

		internal static void Add (ITween tween)
		{
			lock (tweens) {
				tweens.Add (tween);

				if (!isRunning) {
					isRunning = true;
					ticker.Tick += UpdateAll;
				}
			}
		}

		internal static void Remove (ITween tween)
		{
			lock (targetsRemoved)
			{
				targetsRemoved.Add(tween);
			}
		}

		/// <summary>
		/// Clears without calling Kill, so no OnComplete fires. The ticker handler unsubscribes on
		/// its next tick.
		/// </summary>
		public static void KillAll ()
		{
			lock (tweens)
			{
				tweens.Clear();
			}

			lock (targetsRemoved)
			{
				targetsRemoved.Clear();
			}
		}

		/// <summary>
		/// Kills all tweens by tag number.
        /// </summary>
        /// <param name="tagNum">Tag number.</param>
        public static void KillAllByTag(int tagNum = NO_TAG)
        {
	        // Kill only marks and queues the tween, and removal happens on the next tick. The
	        // default tag, NO_TAG, matches every untagged tween.
	        lock (tweens)
	        {
		        ITween[] tempList = tweens.ToArray();

				if (tempList != null && tempList.Length !=0)
				{
					foreach (ITween tween in tempList)
					{
						if (tween != null && tween.TagNum == tagNum)
						{
							tween.Kill();
						}
					}
				}
	        }
		}

		public static void KillAllByCancelationToken(object token)
		{
			lock (tweens)
			{
				ITween[] tempList = tweens.ToArray();

				if (tempList != null && tempList.Length != 0)
				{
					foreach (ITween tween in tempList)
					{
						// Tokens are compared by reference identity.
						if (tween?.CancellationToken == token)
						{
							tween.Kill();
						}
					}
				}
			}
		}

		private void Start ()
		{
			FrameCount = 0;

			startTime = useFrame ? FrameCount : ticker.GetElapsedTime ();
			startAndDelayTime = startTime + delay;

			isStartFrame = false;
			isUpdateFrame = false;
			IsComplete = false;

			// A running tween of the same target loses the properties this one tweens, and is
			// killed (no OnComplete) when it tweened only those.
			lock (tweens) {
				foreach (TweenMax other in tweens.OfType<TweenMax> ().Where (t => target != null && t.target == target && !t.IsComplete && t.list_tpi.Count > 0)) {
					other.list_tpi.RemoveAll (o => list_tpi.Exists (n => n.pi.Name == o.pi.Name));
					if (other.list_tpi.Count == 0) other.Kill ();
				}
			}

			// Updated once before being added, so the first values apply immediately. In frame
			// mode that first update counts as frame 1.
			Update ();
			Add (this);
		}

		/// <summary>
		/// 动画
		/// </summary>
		public void Update ()
		{
			if (IsComplete) {
				// A negative Repeat is never decremented, so the tween repeats forever. Each
				// repeat waits the Delay again.
				if (Repeat != 0) {
					FrameCount = 0;
					repeatCount++;

					startTime = useFrame ? FrameCount : ticker.GetElapsedTime ();
					startAndDelayTime = startTime + delay;
					IsComplete = false;

					if (Repeat > 0) {
						Repeat--;
					}

					if (OnRepeat != null) {
						OnRepeat (this, OnRepeatParam);
					}

				} else {
					// Clears every filter on the target, not only the colour matrix.
					if (releaseFilters && target != null) {
						target.Filters = new Filter[0];
					}

					if (OnComplete != null) {
						OnComplete (this, OnCompleteParam);
					}
					return;
				}
			}

			// In frame mode startTime is 0 and FrameCount rises by one per Update, so Delay and
			// Duration count frames. Otherwise they count ticker milliseconds.
			CurrentTime = (useFrame ? ++FrameCount : ticker.GetElapsedTime ()) - startAndDelayTime;
			if (CurrentTime >= Duration) {

				IsComplete = true;
				CurrentTime = Duration;
				Ratio = 1;
			} else if (CurrentTime <= 0) {
				Ratio = 0;
				// During a delay nothing is written, so the target keeps its value. Without a
				// delay, Ratio 0 is applied at once, which puts a From tween at its start value on
				// the first call.
				if (delay > 0) {
					return;
				}
			} else {
				// isStartFrame is true only on the first update with positive time, and
				// isUpdateFrame stays true after that. The repeat branch does not reset them, so
				// OnStart fires only on the first run.
				if (!isStartFrame && !isUpdateFrame) {
					isStartFrame = isUpdateFrame = true;
				} else if (isStartFrame && isUpdateFrame) {
					isStartFrame = false;
				}

				// Called with begin 0 and change 1, so the result is a 0 to 1 ratio.
				Ratio = (float)ease (CurrentTime, 0, 1, Duration);
			}

			// With UseYoyo, every odd-numbered run plays in reverse.
			if (useYoyo && repeatCount % 2 == 1) {
				Ratio = 1 - Ratio;
			}

			FieldOrPropertyInfo pi;

			foreach (TweenPropertyInfo tpi in list_tpi) {
				pi = tpi.pi;

				switch (pi.Name) {
				case str_brightness:
					brightness = (float)tpi.originalValue + (float)tpi.factor * Ratio;
					continue;
				case str_saturation:
					saturation = (float)tpi.originalValue + (float)tpi.factor * Ratio;
					continue;
				case str_contrast:
					contrast = (float)tpi.originalValue + (float)tpi.factor * Ratio;
					continue;
				case str_tint:
					ChangeTintFactor (Ratio);
					Tint (target, tintR, tintG, tintB);
					continue;
				}

				if (pi.FieldOrPropertyType == typeof(int)) {
					// The int result is truncated. Example: start 0, delta 10 and Ratio 0.55 give
					// 5.
					pi.SetValue (target, (int)((int)tpi.originalValue + (int)tpi.factor * Ratio));
				} else if (pi.FieldOrPropertyType == typeof(float)) {
					pi.SetValue (target, (float)tpi.originalValue + (float)tpi.factor * Ratio);
				} else if (pi.FieldOrPropertyType == typeof(double)) {
					pi.SetValue (target, (double)tpi.originalValue + (double)tpi.factor * Ratio);
				} else {
					// Non-numeric properties get the vars value written as-is on every update.
					pi.SetValue (target, tpi.factor);
				}
			}

			if (useColorMatrix) {
				SetColorMatrix (target, brightness, contrast, saturation);
			}

			if (useBezier) {
				ChangeBezierFactor (Ratio);
			}

			if (usePhysics2d) {
				ChangePhysicsFactor (Ratio);
			}

			if (isStartFrame && OnStart != null) {
				OnStart (this, OnStartParam);
			}

			if (isUpdateFrame && OnUpdate != null) {
				OnUpdate (this, OnUpdateParam);
			}
		}

		private void ChangeTintFactor (float n)
		{
			// Splits the RGB value and scales each channel. Example: 0xFF8000 at n = 0.5 gives R
			// 127.5, G 64 and B 0.
			tintR = ((tintColor >> 16) & 0xff) * n;
			tintG = ((tintColor >> 8) & 0xff) * n;
			tintB = (tintColor & 0xff) * n;
		}

		private void ChangeBezierFactor (float n)
		{
			// At n = 1 the target is placed exactly on the end point instead of relying on the
			// float formula.
			if (n == 1) {
				target.X = beziers [0, 2];
				target.Y = beziers [1, 2];
			} else {
				// Expanded quadratic Bezier, equal to (1-n)²·P0 + 2n(1-n)·P1 + n²·P2. Example: P0
				// = 0, P1 = 100, P2 = 0 and n = 0.5 give 0 + 0.5·(2·0.5·100 + 0) = 50.
				target.X = beziers [0, 0] + n * (2 * (1 - n) * (beziers [0, 1] - beziers [0, 0]) + n * (beziers [0, 2] - beziers [0, 0]));
				target.Y = beziers [1, 0] + n * (2 * (1 - n) * (beziers [1, 1] - beziers [1, 0]) + n * (beziers [1, 2] - beziers [1, 0]));
			}
		}

		private void ChangePhysicsFactor (float n)
		{
			// CurrentTime is scaled by TimeScale, and in millisecond mode by 0.001 to give
			// seconds. Backward tweens run time from Duration down to 0.
			float t = isBackward ? Duration - CurrentTime : CurrentTime;
			t *= (useFrame ? 1f : 0.001f) * physicsTimeScale;

			float tt;

			// physicsFriction is 1 - Friction, so it is 1 only when Friction is 0 or absent. Then
			// the closed form x = x0 + v·t + a·t²/2 is used.
			if (physicsFriction == 1) {
				tt = t * t * 0.5f;
				target.X = physicsX.start + (physicsX.velocity * t + physicsX.acceleration * tt);
				target.Y = physicsY.start + (physicsY.velocity * t + physicsY.acceleration * tt);
			} else {
				// With friction, motion is integrated in whole steps. step is the count already
				// applied, so only the difference is run. Example: t = 0.1 s at 30 steps per
				// second is 3 steps; if step is 2, one step runs. The fractional part, time,
				// interpolates between steps.
				int steps = (int)(t * stepsPerTimeUnit - step);
				float time = t * stepsPerTimeUnit % 1;

				int i;

				if (steps >= 0) {
					i = steps;
					while (i-- > 0) {
						physicsX.v += physicsX.a;
						physicsY.v += physicsY.a;

						physicsX.v *= physicsFriction;
						physicsY.v *= physicsFriction;

						physicsX.value += physicsX.v;
						physicsY.value += physicsY.v;
					}
				} else {
					// Undoes steps in exact reverse order of the forward loop, so scrubbing
					// backwards retraces the same positions.
					i = -steps;
					while (i-- > 0) {
						physicsX.value -= physicsX.v;
						physicsY.value -= physicsY.v;

						physicsX.v /= physicsFriction;
						physicsY.v /= physicsFriction;

						physicsX.v -= physicsX.a;
						physicsY.v -= physicsY.a;
					}
				}

				target.X = physicsX.value + physicsX.v * time;
				target.Y = physicsY.value + physicsY.v * time;
				step += steps;
			}
		}

		/// <summary>
		/// kill Tween
		/// </summary>
		public void Kill ()
		{
			IsComplete = true;
			Repeat = 0;
			Remove (this);
		}

		protected void InitBezierProp (float startX, float startY, float[,] beziers)
		{
			// Backward runs the path from the given end point to the target's current position.
			// The control point stays the same.
			if (isBackward) {
				startX = 	bezierProp [2]; 
				startY = 	bezierProp [3];

				beziers [0, 0] = 	bezierProp [0];
				beziers [0, 1] = 	bezierProp [1];
                      
				beziers [1, 0] = 	target.X;
				beziers [1, 1] = 	target.Y; 
			}

			// Row 0 holds X and row 1 holds Y. The columns are start, control and end.
			float[,] matrix = new float[2, 3];

			matrix [0, 0] = 	startX;
			matrix [1, 0] = 	startY;

			matrix [0, 1] = 	beziers [0, 0];
			matrix [1, 1] = 	beziers [0, 1];
                      
			matrix [0, 2] = 	beziers [1, 0];
			matrix [1, 2] = 	beziers [1, 1];

			this.beziers = matrix;
		}

		private void InitPhysics2dProp (object vars)
		{
			float angle = 0;
			float velocity = 0;
			float acceleration = 0;
			float aAngle = float.NaN;
			float gravity = float.NaN;
			float timeScale = 1;

			PropertyInfo[] res = vars.GetType ().GetProperties ();

			for (int i = 0; i < res.Length; ++i) {
				switch (res [i].Name) {
				case str_angle:
					angle = Convert.ToSingle (res [i].GetValue (vars));
					continue;
				case str_velocity:
					velocity = Convert.ToSingle (res [i].GetValue (vars));
					continue;
				case str_acceleration:
					acceleration = Convert.ToSingle (res [i].GetValue (vars));
					continue;
				case str_gravity:
					gravity = Convert.ToSingle (res [i].GetValue (vars));
					continue; 
				case str_friction:
					// Stored as the fraction of velocity kept per step. Example: Friction 0.1
					// keeps 0.9.
					physicsFriction = 1 - Convert.ToSingle (res [i].GetValue (vars));
					continue;
				case str_aAngle:
					aAngle = Convert.ToSingle (res [i].GetValue (vars));
					continue;
				case str_timeScale:
					timeScale = Convert.ToSingle (res [i].GetValue (vars));
					break;
				}
			}
			                    
			// AccelerationAngle defaults to Angle. Gravity replaces Acceleration and forces the
			// angle to 90 degrees, so all of it goes to Y, since Sin(90°) is 1 and Cos(90°) is 0.
			aAngle = float.IsNaN (aAngle) ? angle : aAngle;
			if (!float.IsNaN (gravity)) {
				acceleration = gravity;
				aAngle = 90;
			}

			angle = Matrix.Deg2Rad (angle);
			aAngle = Matrix.Deg2Rad (aAngle);

			physicsTimeScale = timeScale;
			// Integration runs 30 steps per second in time mode and one step per frame in frame
			// mode.
			stepsPerTimeUnit = useFrame ? 1 : 30;

			physicsX = new Physics2DProp (target.X, (float)Math.Cos (angle) * velocity, (float)Math.Cos (aAngle) * acceleration, stepsPerTimeUnit);
			physicsY = new Physics2DProp (target.Y, (float)Math.Sin (angle) * velocity, (float)Math.Sin (aAngle) * acceleration, stepsPerTimeUnit);
		}


		/// <summary>
		/// Quadratic ease-out, -(t/d)(t/d - 2). It ignores b and c, so it only fits calls with b =
		/// 0 and c = 1. Example: t/d = 0.5 gives 0.75.
		/// </summary>
		protected static double DefaultEase (double t, double b, double c, double d)
		{
			double sign = -1;

			t /= d;

			return sign * t * (t - 2);
		}

		/// <summary>
		/// Sets the color matrix.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="brightness">Brightness.</param>
		/// <param name="contrast">Contrast.</param>
		/// <param name="saturation">Saturation.</param>
		internal static void SetColorMatrix (DisplayObject target, float brightness = 0, float contrast = 0, float saturation = 0)
		{
			ColorMatrixFilter colorMatrixFilter = GetColorMatrixFilter (target);

			float[] rawMatrix = new float[20] { 
				1, 0, 0, 0, 0, 	/* red   */
				0, 1, 0, 0, 0, 	/* green */
				0, 0, 1, 0, 0, 	/* blue  */
				0, 0, 0, 1, 0   /* alpha */
			};

			// Saturation is applied first, then brightness, then contrast.
			rawMatrix = SetContrast (
				SetBrightness (
					SetSaturation (rawMatrix, saturation), brightness), contrast);
			
			CopyRawToCMF (rawMatrix, colorMatrixFilter);

			// Replaces all filters on the target with this one colour matrix filter.
			target.Filters = new Filter[] { colorMatrixFilter };
		}

		internal static void CopyRawToCMF (float[] rawMatrix, ColorMatrixFilter colorMatrixFilter)
		{
			// Each group of four arguments is one column of the raw 4x4 part. The fifth column
			// goes to the offsets.
			Matrix matrix = new Matrix (rawMatrix [0], rawMatrix [5], rawMatrix [10], rawMatrix [15],
				rawMatrix [1], rawMatrix [6], rawMatrix [11], rawMatrix [16],
				rawMatrix [2], rawMatrix [7], rawMatrix [12], rawMatrix [17],
				rawMatrix [3], rawMatrix [8], rawMatrix [13], rawMatrix [18]) {
			};
			Vector4 offsets = new Vector4 (rawMatrix [4], rawMatrix [9], rawMatrix [14], rawMatrix [19]);

			colorMatrixFilter.Matrix = matrix;
			colorMatrixFilter.Matrix4 = offsets;
		}


		internal static ColorMatrixFilter GetColorMatrixFilter (DisplayObject target)
		{
			ColorMatrixFilter cmf = null;

			if (target != null) {
				foreach (Filter f in target.Filters) {
					if (f is ColorMatrixFilter) {
						// If several colour matrix filters exist, the last one is reused.
						cmf = f as ColorMatrixFilter;
					}
				}
			}

			if (cmf != null) {
				return cmf;
			} else {
				return new ColorMatrixFilter ();
			}
		}


		internal static float[] SetSaturation (float[] sourceMatrix, float factor)
		{
			//Parameter ranges from -1 to 1.-1 is fully desaturate 0 is no change.
			factor++;

			// Uses luminance weights. Factor -1 becomes 0, which gives full greyscale; factor 0
			// becomes 1, which leaves inv at 0 and gives the identity.
			float inv = 1f - factor;
			float r = inv * 0.212671f;
			float g = inv * 0.71516f;
			float b = inv * 0.072169f;

			return MixMatrix (new float[20] { 
				r + factor, g, b, 0, 0,
				r, g + factor, b, 0, 0,
				r, g, b + factor, 0, 0,
				0, 0, 0, 1, 0
			}, sourceMatrix);
		}


		internal static float[] SetBrightness (float[] sourceMatrix, float factor)
		{
			//factor ranges from -1 to 1, 0 is no change.
			factor++;

			// Net effect leaves factor unchanged. Example: 0.2 becomes 1.2, then 20, then 0.2,
			// which is added to each colour channel.
			factor = factor * 100 - 100;
			factor *= 0.01f;

			return MixMatrix (new float[] {
				1, 0, 0, 0, factor,
				0, 1, 0, 0, factor,
				0, 0, 1, 0, factor,
				0, 0, 0, 1, 0
			}, sourceMatrix);
		}


		internal static float[] SetContrast (float[] sourceMatrix, float factor)
		{
			factor++;

			// Contrast 0 gives scale 1.01 and offset (1 - 1.01)·128·0.001 = -0.00128.
			factor += 0.01f;
			float o = (1 - factor) * 128;
			o *= 0.001f;

			return MixMatrix (new float[20] { 
				factor, 0, 0, 0, o, 
				0, factor, 0, 0, o,
				0, 0, factor, 0, o,
				0, 0, 0, 1, 0 
			}, sourceMatrix);

		}

		/// <summary>
		/// Multiplies two 4x5 colour matrices as if each had an implicit last row 0 0 0 0 1. The
		/// result applies matrix2 first, then matrix1.
		/// </summary>
		internal static float[] MixMatrix (float[] matrix1, float[] matrix2)
		{
			float[] value = new float[20];
			int p = 0;
			float c;

			for (int j = 0; j < 4; j++) {
				for (int i = 0; i < 5; i++) {
					c = i == 4 ? matrix1 [p + 4] : 0;
					value [p + i] = matrix1 [p] * matrix2 [i] + matrix1 [p + 1] * matrix2 [i + 5] + matrix1 [p + 2] * matrix2 [i + 10] + matrix1 [p + 3] * matrix2 [i + 15] + c;
				}

				p += 5;
			}

			return value;
		}

		/// <summary>
		/// Tint the specified target with r, g and b.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="r">The red component.</param>
		/// <param name="g">The green component.</param>
		/// <param name="b">The blue component.</param>
		internal static void Tint (DisplayObject target, float r, float g, float b)
		{
			float factor = 1;
			// Multipliers stay at 1 and the channels become offsets, so the tint is added to the
			// colours. Alpha is left unchanged.
			Advanced (target, factor, (int)r, factor, (int)g, factor, (int)b, factor, 0);
		}

		/// <summary> 
		/// Advanced Tint:Sets the red, green, blue and alpha transformation values for a display objects color.
		/// </summary>
		/// <param name="target">Target.</param>
		/// <param name="redMultiplier">Red multiplier value.</param>
		/// <param name="redOffset">Red offset value.</param>
		/// <param name="greenMultiplier">Green multiplier value.</param>
		/// <param name="greenOffset">Green offset value.</param>
		/// <param name="blueMultiplier">Blue multiplier value.</param>
		/// <param name="blueOffset">Blue offset value.</param>
		/// <param name="alphaMultiplier">Alpha multiplier value.</param>
		/// <param name="alphaOffset">Alpha offset value.</param>
		internal static void Advanced (DisplayObject target, float redMultiplier, int redOffset, float greenMultiplier, int greenOffset, float blueMultiplier, int blueOffset, float alphaMultiplier, int alphaOffset)
		{

			ColorTransform colorTransform = new ColorTransform (new Vector2 (redMultiplier, redOffset),
				                                new Vector2 (greenMultiplier, greenOffset),
				                                new Vector2 (blueMultiplier, blueOffset),
				                                new Vector2 (alphaMultiplier, alphaOffset));
			target.ColorTransform = colorTransform;
		}
	}
}
