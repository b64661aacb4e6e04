/*
 * Plays a one-shot unlock effect on a world-map scenario item. A timer schedule starts sparks that
 * converge on the lock, then a shake, a lock fade-in, a background fade, a glow wipe and a shatter
 * of the lock bitmap into triangles, and finally a completion callback. The constructor must run
 * before PlayAnimation, because it builds the particle holder and lists that the effect methods
 * rely on. The IFastAccess members read and write the six fields by numeric token, and pass tokens
 * from other levels to the Sprite base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation.Easing;
using static Ixtarex.Engine.UI.Animation.Tween;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.SOLO.WorldMap.Controls
{
	public class WorldMapUnlockAnimation : Sprite, IFastAccess
	{
		private Action<WorldMapScenarioItem> OnAnimationComplete;
		private Sprite mc_container;
		private WorldMapScenarioItem mc_source;
		private List<BitmapBase> list_particles;
		private List<TweenMax> list_tweens;
		private Sprite mc_particleHolder;
		/// <summary>
		/// Built on first use by ResolveFastAccessToken and shared by all instances; it maps each
		/// field's key to a token from 1 to 6.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Synchronized locks on the type, so the lazy map creation runs once even when several
		/// threads resolve tokens at the same time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected static int ResolveFastAccessToken(FastTokenKey fastTokenKey, int level)
		{
			if (__FastAccessMap == null)
			{
				__FastAccessMap = new Dictionary<FastTokenKey, int>(6)
				{
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapUnlockAnimation", "OnAnimationComplete")] = 1,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapUnlockAnimation", "mc_container")] = 2,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapUnlockAnimation", "mc_source")] = 3,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapUnlockAnimation", "list_particles")] = 4,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapUnlockAnimation", "list_tweens")] = 5,
					[new FastTokenKey("[UserInterface.dll]UserInterface.Menus.SOLO.WorldMap.Controls.WorldMapUnlockAnimation", "mc_particleHolder")] = 6
				};
			}
			int value;
			// Keys that are not in the map go to the base resolver with the level raised by one,
			// so each step up the class chain counts one level.
			if (!(__FastAccessMap.TryGetValue(fastTokenKey, out value)))
			{
				value = Sprite.__ne3d4c169e652bd281002979e(fastTokenKey, level + 1);
			}
			else
			{
				// The level is packed above the low 24 bits, so mc_source resolved at level 2
				// gives 3 | (2 << 24) = 33554435.
				value |= level << 24;
			}
			return value;
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// A nonzero level means the token belongs to a base class, so the call moves up one
			// level with level - 1; only level 0 reaches this switch.
			if (level != 0)
			{
				base.__n93c51a8a61f0a7dde6eca4fe(token, level - 1, value);
			}
			else
			{
				switch (token)
				{
					case 1:
						// Casts throw if the value has the wrong type, and an unknown token throws
						// FastAccessException instead of being ignored.
						OnAnimationComplete = (Action<WorldMapScenarioItem>)value;
						break;
					case 2:
						mc_container = (Sprite)value;
						break;
					case 3:
						mc_source = (WorldMapScenarioItem)value;
						break;
					case 4:
						list_particles = (List<BitmapBase>)value;
						break;
					case 5:
						list_tweens = (List<TweenMax>)value;
						break;
					case 6:
						mc_particleHolder = (Sprite)value;
						break;
					default:
						throw new FastAccessException(token);
				}
			}
		}

		object IFastAccess.GetFastValue(int token, int level)
		{
			// Same level rule as SetFastValue: only level 0 reads this class's fields.
			if (level != 0)
			{
				return base.__n7e112281d370f3d69a0cd4d1(token, level - 1);
			}
			switch (token)
			{
				case 1:
					return OnAnimationComplete;
				case 2:
					return mc_container;
				case 3:
					return mc_source;
				case 4:
					return list_particles;
				case 5:
					return list_tweens;
				case 6:
					return mc_particleHolder;
				default:
					throw new FastAccessException(token);
			}
		}

		/// <summary>
		/// A null source or container throws on first use. The disabled background is shown so
		/// PlayBackgroundFlash can fade it out later.
		/// </summary>
		public WorldMapUnlockAnimation(WorldMapScenarioItem source, Sprite container)
		{
			mc_source = source;
			mc_container = container;
			(mc_source.AssetDisabledBG as DisplayObject).Visible = true;

			mc_particleHolder = new Sprite();
			(mc_particleHolder as DisplayObject).Name = "mc_particleHolder";
			// The holder sits at the centre of the lock's bounds in container coordinates, so
			// spark offsets in PlayParticle are measured from the lock's centre.
			var rect = (mc_source.AssetLock as DisplayObject).GetBounds(mc_container as DisplayObject);
			(mc_particleHolder as DisplayObject).X = rect.Center.X;
			(mc_particleHolder as DisplayObject).Y = rect.Center.Y;
			(mc_container as DisplayObjectContainer).AddChild(mc_particleHolder as DisplayObject);

			list_particles = new List<BitmapBase>();
			list_tweens = new List<TweenMax>();
		}

		public void PlayAnimation(Action<WorldMapScenarioItem> callback)
		{
			OnAnimationComplete = callback;
			// Each wrapper discards the tween arguments so that the parameterless effect methods
			// fit TweenDelegate.
			TweenDelegate callPlayLockIconFlash = delegate
			{
				PlayLockIconFlash();
			};
			TweenDelegate callPlayParticle = delegate
			{
				PlayParticle();
			};
			TweenDelegate callPlayExplosion = delegate
			{
				PlayExplosion();
			};
			TweenDelegate callPlayShake = delegate
			{
				PlayShake();
			};
			TweenDelegate callPlayBackgroundFlash = delegate
			{
				PlayBackgroundFlash();
			};
			TweenDelegate callPlayBackgroundWipe = delegate
			{
				PlayBackgroundWipe();
			};
			// Tweens on this with no animated property act as timers. Their durations set the
			// start order: sparks at 0, shake at 350, lock fade at 400, background fade and
			// explosion at 1200, wipe at 1400 and completion at 2500.
			TweenMax.To(this, 0, new
			{
				OnComplete = callPlayParticle
			});
			TweenMax.To(this, 400, new
			{
				OnComplete = callPlayLockIconFlash
			});
			TweenMax.To(this, 350, new
			{
				OnComplete = callPlayShake
			});
			TweenMax.To(this, 1200, new
			{
				OnComplete = callPlayBackgroundFlash
			});
			TweenMax.To(this, 1400, new
			{
				OnComplete = callPlayBackgroundWipe
			});
			TweenMax.To(this, 1200, new
			{
				OnComplete = callPlayExplosion
			});
			TweenMax.To(this, 2500, new
			{
				OnComplete = new TweenDelegate(OnAllAnimationComplete)
			});
		}

		private void OnAllAnimationComplete(ITween tween, object param)
		{
			// The callback is read and then cleared, so one completion invokes it once; a later
			// PlayAnimation call must supply it again.
			TweenMax.KillAllByTag(int.MinValue);
			OnAnimationComplete?.Invoke(mc_source);
			OnAnimationComplete = null;
		}

		private void PlayShake()
		{
			// Each update picks new offsets from the fixed start position, so the jitter does not
			// drift. Next(-5, 5) returns -5 to 4, which gives scales from 0.98 to 1.025, X offsets
			// from -10 to 9 and Y offsets from -5 to 4.
			Random rand = new Random();
			var mc_lock = mc_source.AssetLock as BitmapBase;
			float iniX = mc_lock.X;
			float iniY = mc_lock.Y;
			TweenDelegate onUpdate = delegate
			{
				float s_a = rand.Next(-5, 5) * 0.01f * 0.5f;
				mc_lock.ScaleX = 1 - s_a;
				mc_lock.ScaleY = 1 - s_a;
				mc_lock.X = iniX + rand.Next(-10, 10);
				mc_lock.Y = iniY + rand.Next(-5, 5);
			};
			TweenMax.To(mc_lock, 800, new
			{
				Ease = new EaseDelegate(Exponential.EaseOut),
				OnUpdate = onUpdate
			});
		}

		private void PlayLockIconFlash()
		{
			// The fade-in to full alpha waits 0.45 before starting.
			var bitmap = mc_source.AssetLock as BitmapBase;
			TweenMax.To(bitmap, 800, new
			{
				Delay = 0.45f,
				alphaEnd = 1
			});
		}

		private void PlayBackgroundWipe()
		{
			// The glow is stretched 30 by 20 and turned 12 degrees into a broad diagonal band. The
			// item's mask limits it to the item's area.
			var mc_glow = new BitmapBase(Assets.commonMisc.line_glow_small);
			(mc_glow as DisplayObject).Name = "mc_glow";
			mc_glow.Center();
			(mc_glow as DisplayObject).ScaleX = 30;
			(mc_glow as DisplayObject).ScaleY = 20;
			(mc_glow as DisplayObject).RotationZ = 12;
			Colorize.Tint(mc_glow, 0xFFFFFF, 50);
			(mc_glow as DisplayObject).Mask = mc_source.AssetMask as DisplayObject;
			(mc_glow as DisplayObject).X = -400;
			(mc_glow as DisplayObject).Y = 570;
			(mc_glow as DisplayObject).Alpha = 0.5f;

			(mc_source as DisplayObjectContainer).AddChild(mc_glow as DisplayObject);

			TweenDelegate OnComplete = delegate
			{
				(mc_source as DisplayObjectContainer).RemoveChild(mc_glow as DisplayObject);
			};
			// The sweep from -400 to 800 lasts 500 and the fade lasts 600, so the glow is removed
			// by the fade's OnComplete after the sweep has ended.
			TweenMax.To(mc_glow, 500, new
			{
				X = 800
			});
			TweenMax.To(mc_glow, 600, new
			{
				alphaEnd = 0,
				OnComplete = OnComplete
			});
		}

		private void PlayBackgroundFlash()
		{
			var disabledBG = mc_source.AssetDisabledBG;
			var mc_holder = mc_source.AssetHolder;
			// Fading the disabled background that the constructor made visible reveals the
			// unlocked look beneath it.
			TweenMax.To(disabledBG, 300, new
			{
				alphaEnd = 0
			});
		}

		private void PlayExplosion()
		{
			var mc_lock = mc_source.AssetLock as BitmapBase;
			// Nothing happens unless the lock asset is a BitmapBase.
			if (mc_lock != null)
			{
				if ((mc_source as DisplayObjectContainer).GetChildByName("mc_parts") != null)
				{
					(mc_source as DisplayObjectContainer).RemoveChild((mc_source as DisplayObjectContainer).GetChildByName("mc_parts"));
				}
				// An 8 by 8 grid gives 64 cells, each cut into two triangles, so 128 fragments
				// replace the lock.
				Sprite spParts = BreakItAsParts(mc_lock.Bitmap, 8, 8);
				Colorize.Brightness(spParts, 30);
				// The fragments are placed at the lock's top-left corner in container coordinates
				// and inserted at the lock's child index, then the lock is hidden so only the
				// fragments remain visible.
				int index = (mc_source as DisplayObjectContainer).GetChildIndex(mc_lock as DisplayObject);
				Rectangle rect = (mc_lock as DisplayObject).GetBounds(mc_container as DisplayObject);
				(spParts as DisplayObject).X = rect.X;
				(spParts as DisplayObject).Y = rect.Y;
				(mc_container as DisplayObjectContainer).AddChildAt(spParts as DisplayObject, index);
				(mc_lock as DisplayObject).Visible = false;
			}
		}

		private void PlayParticle()
		{
			// A repeated call first detaches and kills the previous sparks.
			if (list_particles.Count > 0)
			{
				ClearParticles();
			}
			int count = 150;
			Random rand = new Random();
			for (int i = 0; i < count; i++)
			{
				// Each spark starts near the holder origin, within ±64 on X and ±128 on Y, at
				// scale 0.4 and alpha 0.3.
				var part = new BitmapBase(Assets.menuLevelUp.levelup_spark_02);
				part.Center();
				(part as DisplayObject).ScaleX = 0.4f;
				(part as DisplayObject).ScaleY = 0.4f;
				(part as DisplayObject).Alpha = 0.3f;
				(part as DisplayObject).X = rand.Next(-64, 64);
				(part as DisplayObject).Y = rand.Next(-128, 128);
				list_particles.Add(part);

				// A spark joins the holder only in OnRestart, which also clears its filters;
				// OnComplete takes it out again.
				TweenDelegate OnComplete = delegate(ITween targetTween, object param)
				{
					(mc_particleHolder as DisplayObjectContainer).RemoveChild(targetTween.Target);
				};
				TweenDelegate OnRestart = delegate(ITween targetTween, object param)
				{
					(mc_particleHolder as DisplayObjectContainer).AddChild(targetTween.Target);
					targetTween.Target.Filters = new Filter[0];
				};
				// From animates from these values back to the spark's current ones. Sparks start
				// up to about ±819 on X and ±519 on Y at scale 4, then fly inward, shrinking,
				// after a random delay of 0 to 899.
				TweenMax tween = TweenMax.From(part, 400, new
				{
					Delay = rand.Next(0, 15 * 60),
					Alpha = 1.0f,
					X = rand.Next(-1 * 1024, 1024) * 0.8f,
					Y = rand.Next(-1 * 577, 577) * 0.9f,
					ScaleX = 4f,
					ScaleY = 4f,
					rotation = 180,
					scaleStart = 0.4f,
					alphaStart = 0.5f,
					alphaEnd = 1.3f,
					Ease = new EaseDelegate(Sine.EaseOut),
					onRestart = OnRestart,
					OnComplete = OnComplete
				});
				list_tweens.Add(tween);
			}
		}

		/// <summary>
		/// Each spark is detached from whatever parent holds it before its tween is killed, so none
		/// is left on screen.
		/// </summary>
		private void ClearParticles()
		{
			foreach (var particle in list_particles)
			{
				if ((particle as DisplayObject).Parent != null)
				{
					(particle as DisplayObject).Parent.RemoveChild(particle as DisplayObject);
				}
			}
			list_particles.Clear();

			foreach (var tween in list_tweens)
			{
				tween.Kill();
			}
			list_particles.Clear();
			list_tweens.Clear();
		}

		private Sprite BreakItAsParts(Bitmap source, int vertexX, int vertexY)
		{
			// The outer sprite does not take mouse input, so the flying fragments do not intercept
			// clicks.
			Sprite spParts = new Sprite();
			(spParts as DisplayObject).Name = "mc_parts";
			(spParts as DisplayObjectContainer).MouseChildren = false;
			(spParts as InteractiveObject).MouseEnabled = false;
			Sprite mc_container = new Sprite();
			(mc_container as DisplayObject).Name = "mc_container";
			Random rand = new Random();
			// Shared by every fragment and by the inner container: it kills the finished tween and
			// detaches its target, so each piece removes itself.
			TweenDelegate OnComplete = delegate(ITween tween, object param)
			{
				tween.Kill();
				if ((tween.Target as DisplayObject).Parent != null)
				{
					(tween.Target as DisplayObject).Parent.RemoveChild(tween.Target as DisplayObject);
				}
			};
			// Cell size is the bitmap size divided by the grid count; for example, a 64 by 48
			// bitmap on an 8 by 8 grid gives 8 by 6 cells.
			float width = ((float)source.BitmapData.Width) / vertexX;
			float height = ((float)source.BitmapData.Height) / vertexY;
			float x = 0;
			float y = 0;
			(mc_container as DisplayObject).X = width * 0.5f;
			(mc_container as DisplayObject).Y = height * 0.5f;
			for (int i = 0; i < vertexX; i++)
			{
				for (int j = 0; j < vertexY; j++)
				{
					x = width * i;
					y = height * j;
					var mcTop = GenerateParticle(source, $"mc_part_{i}_{j}_A", x, y, width, height, true);
					// Every fragment gets its own random spin and scale timings plus a bezier
					// throw with random distance and angle, so the pieces scatter unevenly.
					TweenMax.To(mcTop, rand.Next(500, 1000), new
					{
						rotation = 359, repeats = 2, reflect = true,
					});
					TweenMax.To(mcTop, rand.Next(300, 500), new
					{
						scale = 359, scaleRepeats = 2, scaleReflect = true,
					});
					TweenMax.To(mcTop, 600, new
					{
						OnComplete = OnComplete,
						Delay = rand.Next(30, 100),
						X = 5f, Y = 5f, Alpha = 0.2f,
						Ease = new EaseDelegate(Exponential.EaseOut),
						BezierThrough = new { distance = rand.Next(500, 900), angle = rand.Next(0, 359), curviness = 3f },
					});
					(mc_container as DisplayObjectContainer).AddChild(mcTop);
					var mcBottom = GenerateParticle(source, $"mc_part_{i}_{j}_B", x, y, width, height, false);
					TweenMax.To(mcBottom, rand.Next(500, 1000), new
					{
						rotation = 359, repeats = 2, reflect = true,
					});
					TweenMax.To(mcBottom, rand.Next(300, 500), new
					{
						scale = 359, scaleRepeats = 2, scaleReflect = true,
					});

					TweenMax.To(mcBottom, 600, new
					{
						OnComplete = OnComplete,
						Delay = rand.Next(30, 100),
						X = 5f, Y = 5f, Alpha = 0.2f,
						Ease = new EaseDelegate(Exponential.EaseOut),
						BezierThrough = new { distance = rand.Next(500, 900), angle = rand.Next(0, 359), curviness = 3f },
					});
					(mc_container as DisplayObjectContainer).AddChild(mcBottom);
				}
			}

			// This tween animates nothing; it removes the inner container through OnComplete after
			// 2000.
			TweenMax.To(mc_container, 2000, new
			{
				OnComplete = OnComplete
			});
			(spParts as DisplayObjectContainer).AddChild(mc_container);
			return spParts;
		}

		private Sprite GenerateParticle(Bitmap source, string name, float x, float y, float width, float height, bool isTop = true)
		{
			// The bitmap is shifted by (-x, -y), so the cell's pixels at (x, y) fill the canvas
			// from its origin. The fill does not repeat outside the bitmap.
			var matrix = Matrix.ScaleRotationTranslationMatrix(new Vector3(1, 1, 1), new Vector3(0, 0, 0), new Vector3(-x, -y, 0));
			Sprite spParticle = new Sprite()
			{
				Name = name,
			};
			Sprite mc_canvas = new Sprite();
			(mc_canvas as DisplayObject).Name = "mc_canvas";
			Graphics g = mc_canvas.Graphics;
			g.BeginBitmapFill(source.BitmapData, matrix, false);
			// The top piece is the upper-left triangle (0,0), (w,0), (0,h). The bottom piece is
			// the lower-right triangle (w,0), (w,h), (0,h). Together they cover the cell.
			if (isTop)
			{
				g.MoveTo(0, 0);
				g.LineTo(width, 0);
				g.LineTo(0, height);
			}
			else
			{
				g.MoveTo(width, 0);
				g.LineTo(width, height);
				g.LineTo(0, height);
			}
			g.EndFill();
			(spParticle as DisplayObject).X = x;
			(spParticle as DisplayObject).Y = y;
			(spParticle as DisplayObjectContainer).AddChild(mc_canvas as DisplayObject);

			(mc_canvas as DisplayObject).X = -0.5f * width;
			(mc_canvas as DisplayObject).Y = -0.5f * height;

			return spParticle;
		}
	}
}
