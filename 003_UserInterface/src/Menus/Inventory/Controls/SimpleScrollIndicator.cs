/*
 * Draws a scroll indicator: a thumb sprite over a track sprite, placed by a position clamped to a
 * min–max range. Callers set the range and thumb size with SetProperties, set the position with
 * SetPosition, and then call RefreshThumb, the only step that moves or resizes the thumb.
 */
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using System;

namespace UserInterface.Menus.Inventory.Controls
{
	public class SimpleScrollIndicator : Sprite
	{
		private float _position;

		private float _minPosition;

		private Sprite mc_track;

		private Sprite mc_thumb;

		private float _maxPosition = 100f;

		private float _thumbPercent = 100f;

		public float Position
		{
			get
			{
				return this._position;
			}
			private set
			{
				this._position = value;
			}
		}

		public Sprite Track
		{
			get
			{
				return this.mc_track;
			}
			set
			{
				if (this.mc_track != null)
				{
					base.RemoveChild(this.mc_track);
				}
				this.mc_track = value;
				base.AddChild(this.mc_track);
				// The thumb is added again after the new track so that it stays drawn above it.
				base.AddChild(this.mc_thumb);
			}
		}

		public Sprite Thumb
		{
			get
			{
				return this.mc_thumb;
			}
			set
			{
				if (this.mc_thumb != null)
				{
					base.RemoveChild(this.mc_thumb);
				}
				this.mc_thumb = value;
				base.AddChild(this.mc_thumb);
			}
		}

		/// <summary>
		/// When this is true, RefreshThumb keeps the thumb's current height and does not scale it
		/// to the track.
		/// </summary>
		public bool FixesThumbHeight
		{
			get;
			set;
		}

		public SimpleScrollIndicator(float trackWidth = 9f, float trackHeight = 9f)
		{
			this.mc_track = Draw.DrawRectangle(0f, 0f, trackWidth, trackHeight, 2567493u, null);
			this.mc_thumb = Draw.DrawRectangle(0f, 0f, trackWidth, trackHeight, 10600446u, null);
			base.AddChild(this.mc_track);
			base.AddChild(this.mc_thumb);
		}

		public void SetProperties(float minPos, float maxPos, float thumbPercent)
		{
			this._minPosition = minPos;
			this._maxPosition = maxPos;
			this._thumbPercent = thumbPercent;
		}

		public void SetPosition(float position)
		{
			// Input outside the range is clamped to it; for example, 250 with a max of 200 becomes
			// 200.
			this._position = Math.Min(Math.Max(position, this._minPosition), this._maxPosition);
		}

		public void RefreshThumb()
		{
			float trackHeight = this.mc_track.Height;
			if (!this.FixesThumbHeight)
			{
				// thumbPercent is a fraction of the track height: 0.25 on a 300-tall track gives a
				// thumb 75 tall.
				this.mc_thumb.Height = this._thumbPercent * trackHeight;
			}
			float thumbHeight = this.mc_thumb.Height;
			float travel = trackHeight - thumbHeight;
			// With min 0, max 200 and position 50, the ratio is 0.25; on a 300 track with a 75
			// thumb the travel is 225, so Y is 56.25.
			float ratio = (this._position - this._minPosition) / (this._maxPosition - this._minPosition);
			this.mc_thumb.Y = ratio * travel;
		}
	}
}
