/*
 * Draws a speech-bubble shape, a rounded rectangle with one triangular pointer, as a single filled
 * polyline into this sprite's own Graphics. SetProperties only stores the size, colours and
 * pointer settings. Draw clears the graphics and traces the outline clockwise from the top-left
 * corner, inserting the pointer on its chosen side and recording the pointer tip in PivotX and
 * PivotY. The parameterless constructor does neither, so callers must call SetProperties and then
 * Draw, and Draw again after any change.
 */
using System;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash;
using global = System.Math;

namespace UserInterface.Controls.Background
{
	public class TooltipBackground : Sprite
	{
		public enum Pivot
		{
			TOP,
			RIGHT,
			BOTTOM,
			LEFT
		}

		#region Variables

		/// <summary>
		/// Stays 0 until Draw places the pointer; for TOP with width 200, ratio .25 and pointer
		/// height 20, the tip is at (50, -20).
		/// </summary>
		protected float _pivotX;
		/// <summary>
		/// Local x of the pivot body.
		/// </summary>
		public float PivotX { get { return _pivotX; } private set { _pivotX = value; } }

		protected float _pivotY;
		/// <summary>
		/// Local y of the pivot body.
		/// </summary>
		public float PivotY { get { return _pivotY; } private set { _pivotY = value; } }

		/// <summary>
		/// For TOP and BOTTOM, X is the pointer's base width and Y its height; for LEFT and RIGHT
		/// the two roles swap.
		/// </summary>
		protected float _pivotSizeX, _pivotSizeY;
		/// <summary>
		/// Fraction along the pointer's side, measured from the left or top, over the full width or
		/// height including the corners.
		/// </summary>
		protected float _pivotRatio;
		protected Pivot _pivot;

		protected Color32 _color, _lineColor;
		protected float _lineThickness;
		protected float _width, _height;
		/// <summary>
		/// Full width and height of the ellipse whose quarters form the corners, not radii.
		/// </summary>
		protected float _ellipseWidth, _ellipseHeight;

		protected Sprite _canvas;
		#endregion

		public TooltipBackground()
		{
			_canvas = this;
		}

		public TooltipBackground(float width, float height, float ellipseWidth, float ellipseHeight, uint color = 0xffffffff,
			uint lineColor = 0xff000000, float lineThickness = 2f, Pivot pivot = Pivot.TOP, float pivotSizeX = 20f,
			float pivotSizeY = 20f, float pivotRatio = .25f)
		{
			_canvas = this;

			// Passes the constructor's own pivotRatio default of .25, so the .5 default of
			// SetProperties applies only when it is called directly.
			SetProperties(width, height, ellipseWidth, ellipseHeight, color,
				lineColor, lineThickness, pivot, pivotSizeX, pivotSizeY, pivotRatio);

			Draw();
		}

		public void Clear()
		{
			_canvas.Graphics.Clear();
		}

		public void SetProperties(float width, float height, float ellipseWidth, float ellipseHeight,
			uint color = 0xffffffff,
			uint lineColor = 0xff000000, float lineThickness = 2f, Pivot pivot = Pivot.TOP, float pivotSizeX = 20f,
			float pivotSizeY = 20f, float pivotRatio = .5f)
		{

			_pivot = pivot;
			_color = Color32.FromARGB(color);
			_lineColor = Color32.FromARGB(lineColor);
			_lineThickness = lineThickness;

			_width = width;
			_height = height;

			_ellipseWidth = ellipseWidth;
			_ellipseHeight = ellipseHeight;

			_pivotSizeX = pivotSizeX;
			_pivotSizeY = pivotSizeY;
			_pivotRatio = pivotRatio;
			_canvas.Graphics.EnableAntiAliasing = true;
		}

		public void Draw()
		{
			float x = 0;
			float y = 0;

			Graphics g = _canvas.Graphics;

			g.Clear();
			g.BeginFill(_color);

			g.LineStyle(_lineColor, _lineThickness);
			// With y pointing down, rising angles run clockwise on screen; this arc starts the
			// path at (0, ellipseHeight/2) and ends near (ellipseWidth/2, 0).
			DrawEllipseRegion(x, y, _ellipseWidth, _ellipseHeight, 180, 270, true);

			if (_pivot == Pivot.TOP)
				DrawTopPivot(g);

			g.LineTo(x + _width - _ellipseWidth, y);

			DrawEllipseRegion(x + _width - _ellipseWidth, y, _ellipseWidth, _ellipseHeight, 270, 360, false);

			if (_pivot == Pivot.RIGHT)
				DrawRightPivot(g);

			g.LineTo(x + _width, y + _height - _ellipseHeight);

			DrawEllipseRegion(x + _width - _ellipseWidth, y + _height - _ellipseHeight, _ellipseWidth, _ellipseHeight, 0, 90, false);

			if (_pivot == Pivot.BOTTOM)
				DrawBottomPivot(g);

			g.LineTo(x + _ellipseWidth, y + _height);

			DrawEllipseRegion(x, y + _height - _ellipseHeight, _ellipseWidth, _ellipseHeight, 90, 180, false);

			if (_pivot == Pivot.LEFT)
				DrawLeftPivot(g);

			g.LineTo(x, y + _ellipseHeight);

			g.EndFill();
		}

		private void DrawTopPivot(Graphics tool)
		{
			float pivotPos = _width * _pivotRatio;

			tool.LineTo(pivotPos - (_pivotSizeX * 0.5f), 0);
			tool.LineTo(pivotPos, -_pivotSizeY);

			tool.LineTo(pivotPos + (_pivotSizeX * 0.5f), 0);

			_pivotX = pivotPos;
			_pivotY = -_pivotSizeY;
		}

		private void DrawBottomPivot(Graphics tool)
		{
			float pivotPos = _width * _pivotRatio;

			// Drawn right to left because the path runs clockwise along the bottom edge; with
			// height 100 and pointer height 20, the tip lands at y 120.
			tool.LineTo(pivotPos + (_pivotSizeX * 0.5f), _height);
			tool.LineTo(pivotPos, _height + _pivotSizeY);
			tool.LineTo(pivotPos - (_pivotSizeX * 0.5f), _height);

			_pivotX = pivotPos;
			_pivotY = _height + _pivotSizeY;
		}

		private void DrawLeftPivot(Graphics tool)
		{
			float pivotPos = _height * _pivotRatio;

			tool.LineTo(0, pivotPos + (_pivotSizeY * 0.5f));
			tool.LineTo(-_pivotSizeX, pivotPos);
			tool.LineTo(0, pivotPos - (_pivotSizeY * 0.5f));

			_pivotX = -_pivotSizeX;
			_pivotY = pivotPos;
		}

		private void DrawRightPivot(Graphics tool)
		{
			float pivotPos = _height * _pivotRatio;

			// With height 100, ratio .5 and pointer base 20, the base spans y 40 to 60 and the tip
			// sits pivotSizeX beyond the right edge.
			tool.LineTo(_width, pivotPos - (_pivotSizeY * 0.5f));
			tool.LineTo(_width + _pivotSizeX, pivotPos);
			tool.LineTo(_width, pivotPos + (_pivotSizeY * 0.5f));

			_pivotX = _width + _pivotSizeX;
			_pivotY = pivotPos;
		}

		private void DrawEllipseRegion(float x, float y, float width, float height, float startAngleDeg, float endAngleDeg, bool moveTo)
		{
			Graphics g = _canvas.Graphics;

			double startAngle = startAngleDeg * global.PI / 180;
			double endAngle = endAngleDeg * global.PI / 180;

			float halfWidth = width / 2;
			float halfHeight = height / 2;

			float xCenter = x + halfWidth;
			float yCenter = y + halfHeight;

			// A 5-degree step gives about 18 segments per quarter arc; the end point is plotted
			// only if the accumulated angle does not overshoot it, and the next LineTo joins from
			// whichever point came last.
			float delta = (float)(5 * global.PI / 180);

			if (moveTo)
				g.MoveTo((float)(xCenter + (halfWidth * global.Cos(startAngle))), (float)(yCenter + (halfHeight * global.Sin(startAngle))));

			for (double i = startAngle; i <= endAngle; i += delta)
			{
				g.LineTo((float)(xCenter + (halfWidth * global.Cos(i))), (float)(yCenter + (halfHeight * global.Sin(i))));
			}
		}
	}
}
