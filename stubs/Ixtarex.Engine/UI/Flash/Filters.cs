// Stand-in of the engine's Flash filters (Ixtarex.Engine.UI.Flash.Filters): their parameters, serialised as the native renderer took them.
using System;
using System.IO;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Flash.Filters
{
	public enum FilterID
	{
		DropShadow = 0,
		Blur = 1,
		Glow = 2,
		ColorMatrix = 6,
		ColorMap = 8,
	}

	public abstract class Filter
	{
		public abstract FilterID ID { get; }

		public byte[] ToByteArray()
		{
			using var ms = new MemoryStream();
			using (var w = new BinaryWriter(ms))
			{
				w.Write((int)ID);
				Write(w);
			}
			return ms.ToArray();
		}

		protected abstract void Write(BinaryWriter w);
	}

	public class BlurFilter : Filter
	{
		public BlurFilter() : this(4, 4, 1) { }
		public BlurFilter(float blurX, float blurY, int quality = 1) { BlurX = blurX; BlurY = blurY; Quality = quality; }

		public float BlurX { get; set; }
		public float BlurY { get; set; }
		public int Quality { get; set; }

		public override FilterID ID => FilterID.Blur;

		protected override void Write(BinaryWriter w) { w.Write(BlurX); w.Write(BlurY); w.Write(Quality); }

		public byte[] BlurParamsToByteArray()
		{
			using var ms = new MemoryStream();
			using (var w = new BinaryWriter(ms)) Write(w);
			return ms.ToArray();
		}
	}

	public class GlowFilter : Filter
	{
		public GlowFilter(Color32 color, float blurX = 6, float blurY = 6, float strength = 2, bool inner = false, bool knockout = false)
		{
			Color = color; BlurX = blurX; BlurY = blurY; Strength = strength; Inner = inner; Knockout = knockout;
		}

		public Color32 Color { get; set; }
		public float BlurX { get; set; }
		public float BlurY { get; set; }
		public float Strength { get; set; }
		public bool Inner { get; set; }
		public bool Knockout { get; set; }

		public override FilterID ID => FilterID.Glow;

		protected override void Write(BinaryWriter w) { w.Write(Color.ToARGB()); w.Write(BlurX); w.Write(BlurY); w.Write(Strength); w.Write(Inner); w.Write(Knockout); }
	}

	public class DropShadowFilter : Filter
	{
		public DropShadowFilter(float distance, float angle, float strength, bool inner)
			: this(Color32.Black, distance, angle, strength, inner) { }

		public DropShadowFilter(Color32 color, float distance, float angle, float strength, bool inner)
		{
			Color = color; Distance = distance; Angle = angle; Strength = strength; Inner = inner;
		}

		public Color32 Color { get; set; }
		public float Distance { get; set; }
		public float Angle { get; set; }
		public float Strength { get; set; }
		public bool Inner { get; set; }

		public override FilterID ID => FilterID.DropShadow;

		protected override void Write(BinaryWriter w) { w.Write(Color.ToARGB()); w.Write(Distance); w.Write(Angle); w.Write(Strength); w.Write(Inner); }
	}

	/// <summary>A colour matrix: the 4x4 part (identity by default) and the offsets (Matrix4).</summary>
	public class ColorMatrixFilter : Filter
	{
		public Matrix Matrix { get; set; } = Matrix.Identity;
		public Vector4 Matrix4 { get; set; }

		public override FilterID ID => FilterID.ColorMatrix;

		protected override void Write(BinaryWriter w)
		{
			var m = Matrix;
			foreach (var f in new[] { m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24, m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44, Matrix4.X, Matrix4.Y, Matrix4.Z, Matrix4.W })
			{
				w.Write(f);
			}
		}
	}

	/// <summary>Maps colours through a gradient bitmap.</summary>
	public class ColorMapFilter : Filter
	{
		public ColorMapFilter(BitmapData map) { Map = map; }

		public BitmapData Map { get; set; }

		public override FilterID ID => FilterID.ColorMap;

		protected override void Write(BinaryWriter w) { w.Write(Map?.Width ?? 0); w.Write(Map?.Height ?? 0); }
	}
}
