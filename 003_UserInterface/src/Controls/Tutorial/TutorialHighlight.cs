/*
 * Shows a repeating pulse at a chosen point. Show starts a delayed call that spawns one pulse
 * sprite and then schedules itself again every PulseInterval. Each pulse runs two chained tweens:
 * a fade-in with partial growth, then growth to full size while fading out. The finished sprite
 * goes back into a pool for reuse. ClearPulse stops only the rescheduling call, so pulses already
 * on screen finish their tweens and return to the pool.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using System;
using System.Collections.Generic;
using UserInterface.Components;
using UserInterface.Config;
using UserInterface.Managers;
using UserInterface.Utilities;

namespace UserInterface.Controls.Tutorial
{
	public class TutorialHighlight : Control
	{
		private Tween _highlightTween;
		private List<Sprite> _highlightPulsePool;
		public Sprite mc_highlightAssets;
		public float PulseInitialScale { get; set; } = 0.8f;
		public float PulseFinalScale { get; set; } = 1.8f;
		public float PulseDuration { get; set; } = 1550f;
		public float PulseFadeDuration { get; set; } = 0.3f;
		public float PulseInterval { get; set; } = 500f;

		public TutorialHighlight()
		{

			this.Visible = true;
			this.mc_highlightAssets = new Sprite();
			this.mc_highlightAssets.Name = "mc_highlightAssets";
			this.AddChild(this.mc_highlightAssets);
			this._highlightPulsePool = new List<Sprite>();

			// The highlight takes no input, so touches pass through to whatever it marks; the tiny
			// fixed HitRect keeps its own bounds small.
			this.MouseEnabled = this.MouseChildren = false;
			this.HitRect = new Rectangle(0f, 0f, 2f, 2f);

			this.RemovedFromStage += OnRemoved;
		}

		private void OnRemoved(object sender, EventArgs e)
		{
			// Show subscribes again, so a control that is removed, added and shown again still
			// clears its pulses on removal.
			this.RemovedFromStage -= OnRemoved;
			this.ClearPulse();
		}

		public override void Show()
		{
			this.Visible = true;
			// Removing the handler before adding it keeps repeated Show calls from subscribing it
			// twice.
			this.RemovedFromStage -= OnRemoved;
			this.RemovedFromStage += OnRemoved;
			this.ClearPulse();
			this.Pulse();

		}

		public override void Hide()
		{
			// Hide resets the position to the origin, so the next Show depends on SetPosition
			// being called again.
			this.X = 0f;
			this.Y = 0f;
			this.Visible = false;
			this.ClearPulse();
		}

		private void Pulse(object param = null)
		{
			
			this.InstanciatePulse();
			// With the defaults, a pulse lives 1550 and a new one starts every 500, so up to four
			// sprites can be active at once; the pool grows to that size.
			this._highlightTween = Tween.DelayedCall(this.PulseInterval, this.Pulse, null, null);

		}

		private void InstanciatePulse()
		{
			Sprite sprite;
			if (this._highlightPulsePool.Count > 0)
			{
				// Pooled sprites keep their bitmap child, so only newly created sprites build one.
				sprite = ListExtensions.Pop(this._highlightPulsePool);
			}
			else
			{
				sprite = new Sprite();
				var bitmapBase = new BitmapBase(Assets.menuTutorial.tutorial_highlight_rounded);
				bitmapBase.ScaleX = bitmapBase.ScaleY = this.PulseInitialScale;
				bitmapBase.Center();
				sprite.AddChild((DisplayObject)bitmapBase);
			}

			this.mc_highlightAssets.AddChild(sprite);

			sprite.Alpha = 0f;

			sprite.ScaleX = sprite.ScaleY = this.PulseInitialScale;
			// With the defaults: 0.8 + (1.8 − 0.8) × 0.3 = 1.1. The first tween takes 1550 × 0.3 =
			// 465, and the second takes the remaining 1085.
			float fadeScale = this.PulseInitialScale + (this.PulseFinalScale - this.PulseInitialScale) * this.PulseFadeDuration;
			Tween.To(sprite, this.PulseDuration * this.PulseFadeDuration, new { alpha = 1, scaleX = fadeScale, scaleY = fadeScale }, 0, Linear.EaseNone, null).Complete += this.PulseExpandCompleteHandler;
		}

		private void PulseExpandCompleteHandler(object sender)
		{
			(sender as Tween).Complete -= this.PulseExpandCompleteHandler;

			Tween.To((sender as Tween).Target, this.PulseDuration * (1f - this.PulseFadeDuration), new
			{
				scaleX = this.PulseFinalScale,
				scaleY = this.PulseFinalScale,
				alpha = 0
			}, 0, Linear.EaseNone, null).Complete += PulseFadeCompleteHandler;
		}

		private void PulseFadeCompleteHandler(object sender)
		{
			(sender as Tween).Complete -= this.PulseFadeCompleteHandler;
			Sprite sprite = (sender as Tween).Target as Sprite;
			// The sprite is detached before pooling; InstanciatePulse adds it back to
			// mc_highlightAssets when it is reused.
			sprite.Parent.RemoveChild(sprite);
			this._highlightPulsePool.Add(sprite);
		}

		private void ClearPulse()
		{
			if (this._highlightTween != null)
			{
				this._highlightTween.Kill(false);
				this._highlightTween = null;
			}
		}

		public void SetPosition(TutorialHighlightTarget target)
		{
			// The centre of the target's bounds in its parent's space is converted to global
			// coordinates and then into this control's space, and the target's offsets are added.
			Vector2 vector = target.DisplayObject.Parent.LocalToGlobal(target.DisplayObject.GetBounds(target.DisplayObject.Parent).Center);
			Vector2 vector2 = this.GlobalToLocal(vector);
			base.X = vector2.X + target.OffsetX;
			base.Y = vector2.Y + target.OffsetY;
		}
	}
}
