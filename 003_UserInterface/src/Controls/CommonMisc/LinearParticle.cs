/*
 * Animates a cloud of small circles that fade and grow along randomized tween paths. The
 * constructor only stores settings. Start creates particleNum circles, adds them as children and
 * records one tween per circle. Kill stops those tweens and clears the children; it runs when the
 * sprite leaves the stage and again from the finalizer. Mouse input is turned off for the sprite
 * and its children, so the effect takes no touches.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Utilities;

namespace UserInterface.Controls.CommonMisc
{
    public class LinearParticle : Sprite, IFastAccess
    {
        /// <summary>
        /// Number of circles created by each Start call.
        /// </summary>
        private int particleNum;
        private string emitterUri;
        private uint color;
        /// <summary>
        /// Exclusive upper limits for random values in Start: boundsX for the bezier x, boundsY for
        /// a circle's starting Y.
        /// </summary>
        private int boundsX;
        private int boundsY;

        /// <summary>
        /// Every tween Start creates; Kill walks this list.
        /// </summary>
        private List<TweenMax> tweens;

        /// <summary>
        /// distanceX and distanceY become boundsX and boundsY. distanceX must be at least 3 and
        /// distanceY at least 0, otherwise Random.Next in Start throws ArgumentOutOfRangeException.
        /// </summary>
        public LinearParticle(string emitter,int particleNum = 40, uint color = 0xFFFFFF, int distanceX = 15, int distanceY = 43)
        {
            tweens = new List<TweenMax>();
            this.emitterUri = emitter;
            this.particleNum = particleNum;
            this.MouseChildren = false;
            this.MouseEnabled = false;
            this.color = color;
            boundsX = distanceX;
            boundsY = distanceY;
            this.RemovedFromStage += RemovedFromStageHandler;
        }
        /// <summary>
        /// If the object is collected while its tweens are still recorded, Kill runs once more from
        /// here.
        /// </summary>
        ~LinearParticle()
        {
            Kill();
        }
        /// <summary>
        /// Unsubscribes itself first, so later removals from the stage do not run Kill again
        /// through this handler.
        /// </summary>
        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            this.RemovedFromStage -= RemovedFromStageHandler;
            Kill();
        }

        /// <summary>
        /// Each call adds particleNum new circles and tweens on top of any from earlier calls, and
        /// uses a freshly created Random. With the defaults, 40 circles each start at a Y from 0 to
        /// 42 and tween over a duration from 400 to 799, after a delay from 0 to 99. Each ends at
        /// alpha 0.1 and scale 2, along a bezier point with x from 3 to 14 and y from 160 to 199.
        /// </summary>
        public void Start()
        {
            Random r = new Random();
            for (int i = 0; i < particleNum; i++)
            {
                Sprite ball = Draw.DrawCircle(1, color);
                TweenMax twm;

                ball.Y = r.Next(0, boundsY);

                AddChild(ball);
                twm = TweenMax.To(ball,
                    r.Next(400, 800),
                    new
                    {
                        Delay = r.Next(0, 100),
                        Alpha = 0.1f,
                        ScaleX = 2f,
                        ScaleY = 2f,
                        bezierVector = new { x = r.Next(3, boundsX), y = r.Next(160, 200), scaleX = 2f },
                        Repeat = -1
                    }, int.MinValue
                );

                tweens.Add(twm);
            }
        }
        /// <summary>
        /// Stops each recorded tween and removes all children. The tweens list keeps its entries,
        /// so a later call kills the same tweens again.
        /// </summary>
        public void Kill()
        {
            foreach (var item in tweens)
            {
                item.Kill();
            }
            RemoveAllChildren();
        }

        /// <summary>
        /// Writes fields only, so changing particleNum or the bounds affects the next Start and not
        /// the tweens already running. A nonzero level defers to the base with one level fewer, and
        /// unknown tokens throw FastAccessException.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level != 0)
                base.SetFastValue(token, level - 1, value);
            else
                switch (token)
                {
                    case 1:
                        particleNum = (int)value;
                        break;
                    case 2:
                        emitterUri = (string)value;
                        break;
                    case 3:
                        color = (uint)value;
                        break;
                    case 4:
                        boundsX = (int)value;
                        break;
                    case 5:
                        boundsY = (int)value;
                        break;
                    case 6:
                        tweens = (List<TweenMax>)value;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
        }

        /// <summary>
        /// Returns the field for each token; particleNum, color and the bounds come back boxed.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            if (level != 0)
                result = base.GetFastValue(token, level - 1);
            else
                switch (token)
                {
                    case 1:
                        result = particleNum;
                        break;
                    case 2:
                        result = emitterUri;
                        break;
                    case 3:
                        result = color;
                        break;
                    case 4:
                        result = boundsX;
                        break;
                    case 5:
                        result = boundsY;
                        break;
                    case 6:
                        result = tweens;
                        break;
                    default:
                        throw new FastAccessException(token);
                }
            return result;
        }

        /// <summary>
        /// Filled once by GetFastToken and shared by all instances.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Builds the map under the type lock on first use. A hit ORs the level into bits 24 and
        /// up, so tweens at level 1 gives 6 | (1 &lt;&lt; 24) = 16777222. A miss asks Sprite with
        /// level plus one.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int GetFastToken(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>
                {
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.LinearParticle", "particleNum"), 1},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.LinearParticle", "emitterUri"), 2},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.LinearParticle", "color"), 3},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.LinearParticle", "boundsX"), 4},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.LinearParticle", "boundsY"), 5},
                    {new FastTokenKey("[UserInterface.dll]UserInterface.Controls.CommonMisc.LinearParticle", "tweens"), 6}
                };
            }
            int fastAccessToken;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out fastAccessToken))
                fastAccessToken = Sprite.GetFastToken(fastTokenKey, level + 1);
            else
                fastAccessToken |= level <<24;
            return fastAccessToken;
        }
    }
}
