/*
 * Pins a marker for an off-screen character to the edge of the visible area, with an arrow turned
 * toward the character's real position. The marker also carries a circular portrait, an optional
 * health bar, and a shake-and-pulse effect while the character is in danger. Assigning Data calls
 * RefreshDisplay, which does all the work and has to be repeated as the marker data changes. Art
 * and tweens are rebuilt only when the health description differs from the last one stored.
 * Position, arrow angle, health fill and visibility are recomputed on every call. The portrait
 * loads asynchronously on the first visible refresh, and fields are also reachable by token
 * through IFastAccess.
 */
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UserInterface.Assets;
using UserInterface.Config;

using Game;
using Ixtarex.Aspects;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDChampionOffScreenIndicator : Sprite, IFastAccess
    {
        /// <summary>
        /// Shake tuning shared by every indicator. The repeat count and the two time intervals are
        /// cast to int where the tweens use them, so any fraction is dropped; the two distances
        /// keep their fractions.
        /// </summary>
        public static float InDangerAnimationRepeat = -1;
        public static float InDangerAnimationDistanceX = 3;
        public static float InDangerAnimationDistanceY = 1.5f;
        public static float InDangerAnimationTimeIntervalX = 30;
        public static float InDangerAnimationTimeIntervalY = 10;

        private OffScreenMarkersComponent.OffscreenMarker _data;
        private OffscreenMarkerType _currentType;
        /// <summary>
        /// Nullable so that null means no state has been applied, which makes the next refresh
        /// rebuild the art whatever the data says.
        /// </summary>
        private OffscreenMarkerHealthDescription? _currentHealthDescription;
        /// <summary>
        /// Inset from each edge of Global.Master used when clamping the marker; it is set once in
        /// the constructor from the frame width.
        /// </summary>
        private float _offset;
        private TweenLite tween_pulse;
        private TweenLite tween_shakeX;
        private TweenLite tween_shakeY;

        private ImageLoaderBase mc_portraitLoader;
        private Sprite mc_holder;
        private BitmapBase mc_frame;
        private BitmapBase mc_arrow;
        private BitmapBase mc_pulse;
        private Sprite mc_portrait;
        private BitmapBase mc_healthBar;
        private BitmapBase mc_healthFill;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public OffScreenMarkersComponent.OffscreenMarker Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
                // Every assignment redraws, even of the same object, but the redraw does nothing
                // until the control has a parent.
                RefreshDisplay();
            }
        }

        public HUDChampionOffScreenIndicator()
        {
            mc_holder = new Sprite() { Name = "mc_holder" };

            // The health bar sits on this sprite rather than in mc_holder, so it doesn't shake. X
            // = -Width * 0.5 centres the scaled bar horizontally on the origin, and Y = 80 places
            // it below the portrait.
            mc_healthBar = new BitmapBase(menuHUD.hud_bar_life_empty01) { Name = "mc_healthBar", ScaleX = 0.8f };
            mc_healthBar.X = -mc_healthBar.Width * 0.5f;
            mc_healthBar.Y = 80;
            AddChild(mc_healthBar);

            // The fill is a child of the bar, so it inherits the 0.8 scale; its own ScaleX later
            // shows the health ratio.
            mc_healthFill = new BitmapBase(menuHUD.hud_bar_life_red) { Name = "mc_healthFill", X = 2, Y = 2 };
            mc_healthBar.AddChild(mc_healthFill);

            mc_portrait = new Sprite { Name = "mc_portrait" };
            mc_holder.AddChild(mc_portrait);

            // Hidden until the InDanger state starts its pulse.
            mc_pulse = new BitmapBase(menuHUD.hud_dmgIndicator_low_health) { Name = "mc_border" };

            mc_pulse.Center();
            mc_pulse.Visible = false;
            mc_holder.AddChild(mc_pulse);

            mc_frame = new BitmapBase(menuHUD.hud_dmgIndicator_frame_blue) { Name = "mc_frame" };
            mc_frame.Center();
            mc_holder.AddChild(mc_frame);

            mc_arrow = new BitmapBase(menuHUD.hud_dmgIndicator_arrow_blue) { Name = "mc_arrow" };
            mc_arrow.Center();
            // Shifts the arrow image 6 pixels along mc_arrow's own x axis, so when mc_arrow is
            // rotated the image stays pushed out in the pointing direction.
            mc_arrow.Bitmap.X = 6;
            mc_holder.AddChild(mc_arrow);
            AddChild(mc_holder);

            // Never added to the display list. It holds the loaded image and was created with a
            // 205 by 230 rectangle, whose Bounds LoadPortrait uses for the fill.
            mc_portraitLoader = new ImageLoaderBase(new Rectangle(0, 0, 205, 230)) { Name = "mc_portraitLoader" };

            // Half the frame width plus 20 pixels, so the clamped frame stays inside the area; a
            // 120-pixel frame gives an inset of 80.
            _offset = mc_frame.Width * 0.5f + 20;

            MouseEnabled = MouseChildren = false;
        }

        private void RefreshDisplay()
        {
            // Nothing happens until data is set and the control has a parent, because Parent is
            // needed for the coordinate conversion below.
            if (_data != null && Parent != null)
            {
                // Compared against the stored state so a steady danger state keeps its tweens
                // running instead of restarting them on every update. A description other than
                // NotInDanger or InDanger only stops the tweens and leaves the art as it is.
                if (_currentHealthDescription != _data.HealthDescription)
                {
                    KillTweens();

                    if (_data.HealthDescription == OffscreenMarkerHealthDescription.NotInDanger)
                    {
                        mc_frame.LoadBitmap(menuHUD.hud_dmgIndicator_frame_blue);
                        mc_frame.Center();
                        mc_arrow.LoadBitmap(menuHUD.hud_dmgIndicator_arrow_blue);
                        mc_arrow.Center();
                        mc_arrow.Bitmap.X = 6;
                    }
                    else if (_data.HealthDescription == OffscreenMarkerHealthDescription.InDanger)
                    {
                        mc_frame.LoadBitmap(menuHUD.hud_dmgIndicator_frame);
                        mc_frame.Center();

                        #region quick min max shake

                        // Starts the holder on a random side: Next(10) > 5 is true for 6 to 9, so
                        // each axis starts negative 4 times in 10. With the defaults the offset is
                        // 3 pixels in x and 1.5 in y.
                        Random r = new Random();
                        mc_holder.X = (r.Next(10) > 5) ? -InDangerAnimationDistanceX : InDangerAnimationDistanceX;
                        mc_holder.Y = (r.Next(10) > 5) ? -InDangerAnimationDistanceY : InDangerAnimationDistanceY;
                        // Shared by both shake tweens: whichever finishes first stops both and
                        // puts the holder back at 0,0.
                        TweenDelegate onComplete = delegate(ITween tween, object param)
                        {
                            if (tween_shakeX != null)
                            {
                                tween_shakeX.Kill();
                            }
                            if (tween_shakeY != null)
                            {
                                tween_shakeY.Kill();
                            }
                            mc_holder.X = 0;
                            mc_holder.Y = 0;
                            tween_shakeX = null;
                            tween_shakeY = null;
                        };

                        // Tweens x toward the opposite side with yoyo, so with the defaults the
                        // holder swings between -3 and +3 in x. The tween below swings y between
                        // -1.5 and +1.5 at a different interval, and the two mix into an uneven
                        // shake.
                        tween_shakeX = TweenLite.To(
                            mc_holder,
                            (int)InDangerAnimationTimeIntervalX,
                            new TweenLiteArgs(x: -mc_holder.X, repeat: (int)InDangerAnimationRepeat, yoyo: true, ease: Exponential.EaseIn, onComplete: onComplete)
                        );
                        tween_shakeY = TweenLite.To(
                            mc_holder,
                            (int)InDangerAnimationTimeIntervalY,
                            new TweenLiteArgs(y: -mc_holder.Y, repeat: (int)InDangerAnimationRepeat, yoyo: true, ease: Exponential.EaseIn, onComplete: onComplete)
                        );

                        #endregion


                        // Reset to full alpha first, because the pulse fades it to 0 and back with
                        // yoyo.
                        mc_pulse.Alpha = 1;
                        tween_pulse = TweenLite.To(
                            mc_pulse,
                            250,
                            new TweenLiteArgs(alpha: 0, repeat: -1, yoyo: true, ease: Exponential.EaseIn)
                        );
                        mc_pulse.Visible = true;
                        mc_arrow.LoadBitmap(menuHUD.hud_dmgIndicator_arrow);
                        mc_arrow.Center();
                        mc_arrow.Bitmap.X = 6;
                    }
                }

                // Stored on every refresh, after the comparison above, so the next call compares
                // against this call's state.
                _currentType = _data.Type;
                _currentHealthDescription = _data.HealthDescription;

                // Only Ally and Enemy markers show health. The fill bitmap is chosen by side, and
                // its ScaleX takes _data.Data directly, so 0.5 shows half of the fill.
                if (_currentType == OffscreenMarkerType.Ally || _currentType == OffscreenMarkerType.Enemy)
                {
                    mc_healthFill.Img = (_currentType == OffscreenMarkerType.Ally) ? menuHUD.hud_enemy_lifeBar_full : menuHUD.hud_bar_life_red;
                    mc_healthBar.Visible = true;
                    mc_healthFill.ScaleX = (float)_data.Data;
                }
                else
                {
                    mc_healthBar.Visible = false;
                }

                // ScreenPosition is scaled by the stage size, so (0.5, 0.5) on a 1920x1080 stage
                // becomes (960, 540), then converted into the parent's space. X and Y are then
                // clamped between the Global.Master edges moved in by _offset.
                Vector2 v = Parent.GlobalToLocal(_data.ScreenPosition * new Vector2(Stage.StageWidth, Stage.StageHeight));
                X = Math.Min(Math.Max(Global.Master.Left + _offset,v.X), Global.Master.Right - _offset);
                Y = Math.Min(Math.Max(Global.Master.Top + _offset, v.Y), Global.Master.Bottom - _offset);

                // dx and dy point from the clamped spot to the real one. Atan2 gives -180 to 180
                // degrees, and adding 360 when dy < 0 maps that to 0 to 360, so a target up and to
                // the left (Atan2 = -135) gives 225. A target inside the area gives dx = dy = 0
                // and an angle of 0.
                float dx = v.X - X, dy = v.Y - Y;
                mc_arrow.RotationZ = (float)(Math.Atan2( dy, dx ) * 180 / Math.PI ) + ((dy < 0) ? 360 : 0);

                // Loading starts only for a visible marker whose loader has no bitmap yet.
                if (_data.Visible && mc_portraitLoader.Bitmap.BitmapData == null)
                {
                    LoadPortrait();
                }
                Visible = _data.Visible;
                // A hidden marker stops its animations and forgets its danger state, so the next
                // update rebuilds the art and restarts the shake and pulse.
                if (!Visible)
                {
                    KillTweens();
                    _currentHealthDescription = null;
                }
            }
        }

        /// <summary>
        /// Stops all three tweens and hides the pulse; this method itself does not reset the holder
        /// offset or the frame art.
        /// </summary>
        private void KillTweens()
        {
            if (tween_pulse != null)
            {
                tween_pulse.Kill();
                tween_pulse = null;
            }
            if (tween_shakeX != null)
            {
                tween_shakeX.Kill();
                tween_shakeX = null;
            }
            if (tween_shakeY != null)
            {
                tween_shakeY.Kill();
                tween_shakeY = null;
            }
            mc_pulse.Visible = false;
        }

        /// <summary>
        /// Runs as async void, so RefreshDisplay carries on without waiting and the portrait is
        /// drawn once the load completes. After a failed load it loads the placeholder and draws
        /// whatever the loader then holds.
        /// </summary>
        private async void LoadPortrait()
        {
            ImageLoadingResult res = await mc_portraitLoader.Load(_data.ImagePath);
            if (!res.Success)
            {
                await mc_portraitLoader.Load(string.Format("{0}placeholder/default_water.png", "heroPortraits/"));
            }

            // Fills a 180-pixel circle at (2, 2) with the loaded image, then scales the sprite to
            // 136 pixels and moves it to -70. That puts the circle roughly centred on the holder
            // origin, where the frame and arrow are also centred.
            mc_portrait.Graphics.Clear();
            mc_portrait.Graphics.BeginBitmapFill(mc_portraitLoader.Bitmap.BitmapData, mc_portraitLoader.Bounds);
            mc_portrait.Graphics.DrawEllipse(2, 2, 180, 180);
            mc_portrait.Graphics.EndFill();
            mc_portrait.Width = 136;
            mc_portrait.Height = 136;
            mc_portrait.X = -70;
            mc_portrait.Y = -70;
        }

        #region Aspects

        /// <summary>
        /// Level 0 addresses this class's fields by token, and higher levels go to the base class
        /// with level - 1. Token 16 assigns through Data and so redraws, while token 1 sets _data
        /// without a refresh.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
                    switch (token)
                    {
                        case 1:
                            _data = (OffScreenMarkersComponent.OffscreenMarker)value;
                            break;
                        case 2:
                            _currentType = (OffscreenMarkerType)value;
                            break;
                        case 3:
                            _currentHealthDescription = (OffscreenMarkerHealthDescription)value;
                            break;
                        case 4:
                            _offset = (float)value;
                            break;
                        case 5:
                            tween_pulse = (TweenLite)value;
                            break;
                        case 6:
                            tween_shakeX = (TweenLite)value;
                            break;
                        case 7:
                            tween_shakeY = (TweenLite)value;
                            break;
                        case 8:
                            mc_portraitLoader = (ImageLoaderBase)value;
                            break;
                        case 9:
                            mc_holder = (Sprite)value;
                            break;
                        case 10:
                            mc_frame = (BitmapBase)value;
                            break;
                        case 11:
                            mc_arrow = (BitmapBase)value;
                            break;
                        case 12:
                            mc_pulse = (BitmapBase)value;
                            break;
                        case 13:
                            mc_portrait = (Sprite)value;
                            break;
                        case 14:
                            mc_healthBar = (BitmapBase)value;
                            break;
                        case 15:
                            mc_healthFill = (BitmapBase)value;
                            break;
                        case 16:
                            Data = (OffScreenMarkersComponent.OffscreenMarker)value;
                            break;
                        default:
                            throw new FastAccessException(token);
                    }
                    break;
                default:
                    base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
                    break;
            }
        }

        /// <summary>
        /// Uses the same tokens as SetFastValue. Token 3 returns the nullable description, which
        /// boxes to null when no state is stored.
        /// </summary>
        object IFastAccess.GetFastValue(int token, int level)
        {
            object result;
            switch (level)
            {
                case 0:
                    switch (token)
                    {
                        case 1:
                            result = _data;
                            break;
                        case 2:
                            result = _currentType;
                            break;
                        case 3:
                            result = _currentHealthDescription;
                            break;
                        case 4:
                            result = _offset;
                            break;
                        case 5:
                            result = tween_pulse;
                            break;
                        case 6:
                            result = tween_shakeX;
                            break;
                        case 7:
                            result = tween_shakeY;
                            break;
                        case 8:
                            result = mc_portraitLoader;
                            break;
                        case 9:
                            result = mc_holder;
                            break;
                        case 10:
                            result = mc_frame;
                            break;
                        case 11:
                            result = mc_arrow;
                            break;
                        case 12:
                            result = mc_pulse;
                            break;
                        case 13:
                            result = mc_portrait;
                            break;
                        case 14:
                            result = mc_healthBar;
                            break;
                        case 15:
                            result = mc_healthFill;
                            break;
                        case 16:
                            result = Data;
                            break;
                        default:
                            throw new FastAccessException(token);
                    }
                    break;
                default:
                    result = base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Builds the 16-entry name-to-token map on the first call, under the method lock. A found
        /// key returns its token with level shifted into bits 24 and up, so "Data" at level 1 gives
        /// 16 | (1 &lt;&lt; 24) = 16777232. An unknown key goes to Sprite's lookup with level + 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected static int AwfullyCompletedMethod(FastTokenKey fastTokenKey, int level)
        {
            if (__FastAccessMap == null)
            {
                __FastAccessMap = new Dictionary<FastTokenKey, int>(16)
				{

					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_data"),
						1
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_currentType"),
						2
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_currentHealthDescription"),
						3
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "_offset"),
						4
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "tween_pulse"),
						5
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "tween_shakeX"),
						6
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "tween_shakeY"),
						7
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_portraitLoader"),
						8
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_holder"),
						9
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_frame"),
						10
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_arrow"),
						11
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_pulse"),
						12
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_portrait"),
						13
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_healthBar"),
						14
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "mc_healthFill"),
						15
					},
					{
						new FastTokenKey("[UserInterface.dll]UserInterface.Menus.HUD.Controls.HUDChampionOffScreenIndicator", "Data"),
						16
					}
				};
            }
            int result;
            if (!__FastAccessMap.TryGetValue(fastTokenKey, out result))
            {
                result = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
            }
            else
            {
                result |= level << 24;
            }
            return result;
        }

        #endregion
    }
}
