// Stand-in of the engine's Flash geometry (Ixtarex.Engine.UI.Flash.Geom): vectors, affine matrix, rectangle, colour transform, ray and plane.
using System;

namespace Ixtarex.Engine.UI.Flash.Geom
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public float X;
		public float Y;

		public Vector2(float x, float y) { X = x; Y = y; }

		public static readonly Vector2 Zero = new Vector2(0, 0);

		public float Length => (float)System.Math.Sqrt(X * X + Y * Y);

		public static float Distance(Vector2 a, Vector2 b) => (a - b).Length;

		public static Vector2 Rotate(Vector2 v, Angle angle)
		{
			double r = angle.Radians;
			float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
			return new Vector2(v.X * c - v.Y * s, v.X * s + v.Y * c);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.X, -a.Y);
		public static Vector2 operator *(Vector2 a, float f) => new Vector2(a.X * f, a.Y * f);
		public static Vector2 operator *(float f, Vector2 a) => new Vector2(a.X * f, a.Y * f);
		public static Vector2 operator /(Vector2 a, float f) => new Vector2(a.X / f, a.Y / f);
		public static Vector2 operator *(Vector2 a, Vector2 b) => new Vector2(a.X * b.X, a.Y * b.Y);
		public static Vector2 operator /(Vector2 a, Vector2 b) => new Vector2(a.X / b.X, a.Y / b.Y);
		public static bool operator ==(Vector2 a, Vector2 b) => a.X == b.X && a.Y == b.Y;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public bool Equals(Vector2 o) => this == o;
		public override bool Equals(object obj) => obj is Vector2 v && this == v;
		public override int GetHashCode() => HashCode.Combine(X, Y);
		public override string ToString() => $"({X}, {Y})";
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float X;
		public float Y;
		public float Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

		public static readonly Vector3 Zero = new Vector3(0, 0, 0);

		public bool IsNaN => float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z);

		/// <summary>Component selections (XY...).</summary>
		public Swizzle Sizzle => new Swizzle(this);

		public struct Swizzle
		{
			readonly Vector3 v;
			public Swizzle(Vector3 v) { this.v = v; }
			public Vector2 XY => new Vector2(v.X, v.Y);
		}
		public float Length => (float)System.Math.Sqrt(X * X + Y * Y + Z * Z);

		public void Normalize()
		{
			float l = Length;
			if (l > 0) { X /= l; Y /= l; Z /= l; }
		}

		public static float Dot(Vector3 a, Vector3 b) => a.X * b.X + a.Y * b.Y + a.Z * b.Z;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.X * f, a.Y * f, a.Z * f);
		public static bool operator ==(Vector3 a, Vector3 b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public bool Equals(Vector3 o) => this == o;
		public override bool Equals(object obj) => obj is Vector3 v && this == v;
		public override int GetHashCode() => HashCode.Combine(X, Y, Z);
		public override string ToString() => $"({X}, {Y}, {Z})";
	}

	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
	}

	/// <summary>An angle (Vector2.Rotate takes one).</summary>
	public struct Angle
	{
		public double Radians;
		public static Angle FromDegrees(double degrees) => new Angle { Radians = degrees * System.Math.PI / 180.0 };
	}

	/// <summary>
	/// Affine 4x4 matrix for row vectors: a point p maps to p * M, so A * B applies A first, then B.
	/// </summary>
	public struct Matrix
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		public static readonly Matrix Identity = new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 };

		public Matrix(float m11, float m12, float m13, float m14, float m21, float m22, float m23, float m24,
			float m31, float m32, float m33, float m34, float m41, float m42, float m43, float m44)
		{
			M11 = m11; M12 = m12; M13 = m13; M14 = m14;
			M21 = m21; M22 = m22; M23 = m23; M24 = m24;
			M31 = m31; M32 = m32; M33 = m33; M34 = m34;
			M41 = m41; M42 = m42; M43 = m43; M44 = m44;
		}

		public static float Deg2Rad(float deg) => deg * (float)System.Math.PI / 180f;
		public static float Rad2Deg(float rad) => rad * 180f / (float)System.Math.PI;
		public static Vector3 Deg2Rad(Vector3 v) => new Vector3(Deg2Rad(v.X), Deg2Rad(v.Y), Deg2Rad(v.Z));
		public static Vector3 Rad2Deg(Vector3 v) => new Vector3(Rad2Deg(v.X), Rad2Deg(v.Y), Rad2Deg(v.Z));

		public static Matrix TranslationMatrix(Vector3 t)
		{
			var m = Identity;
			m.M41 = t.X; m.M42 = t.Y; m.M43 = t.Z;
			return m;
		}

		public static Matrix ScaleMatrix(Vector3 s)
		{
			var m = Identity;
			m.M11 = s.X; m.M22 = s.Y; m.M33 = s.Z;
			return m;
		}

		public static Matrix ScaleMatrix(float sx, float sy) => ScaleMatrix(new Vector3(sx, sy, 1));

		static Matrix RotationX(float r)
		{
			float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
			var m = Identity; m.M22 = c; m.M23 = s; m.M32 = -s; m.M33 = c; return m;
		}

		static Matrix RotationY(float r)
		{
			float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
			var m = Identity; m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c; return m;
		}

		static Matrix RotationZ(float r)
		{
			float c = (float)System.Math.Cos(r), s = (float)System.Math.Sin(r);
			var m = Identity; m.M11 = c; m.M12 = s; m.M21 = -s; m.M22 = c; return m;
		}

		/// <summary>Scale, then rotation about X, Y and Z (radians), then translation.</summary>
		public static Matrix ScaleRotationTranslationMatrix(Vector3 scale, Vector3 rotation, Vector3 translation)
		{
			var m = ScaleMatrix(scale);
			if (rotation.X != 0) m = m * RotationX(rotation.X);
			if (rotation.Y != 0) m = m * RotationY(rotation.Y);
			if (rotation.Z != 0) m = m * RotationZ(rotation.Z);
			m.M41 = translation.X; m.M42 = translation.Y; m.M43 = translation.Z;
			return m;
		}

		public static Matrix ScaleTranslationMatrix(Vector3 scale, Vector3 translation)
			=> ScaleRotationTranslationMatrix(scale, Vector3.Zero, translation);

		public Vector3 GetTranslation() => new Vector3(M41, M42, M43);

		public Vector3 GetScale()
			=> new Vector3(new Vector3(M11, M12, M13).Length, new Vector3(M21, M22, M23).Length, new Vector3(M31, M32, M33).Length);

		/// <summary>Euler angles (radians) of the rotation part, in the order ScaleRotationTranslationMatrix composes them.</summary>
		public Vector3 GetRotation()
		{
			var s = GetScale();
			float r11 = s.X != 0 ? M11 / s.X : 1, r12 = s.X != 0 ? M12 / s.X : 0, r13 = s.X != 0 ? M13 / s.X : 0;
			float r23 = s.Y != 0 ? M23 / s.Y : 0, r33 = s.Z != 0 ? M33 / s.Z : 1;
			// R = Rx * Ry * Rz: r13 = -sin(y); r12/r11 = tan(z); r23/r33 = tan(x)
			float y = (float)System.Math.Asin(System.Math.Clamp(-r13, -1f, 1f));
			float z = (float)System.Math.Atan2(r12, r11);
			float x = (float)System.Math.Atan2(r23, r33);
			return new Vector3(x, y, z);
		}

		public void ToParams(out Vector3 scale, out Vector3 rotation, out Vector3 translation)
		{
			scale = GetScale();
			rotation = GetRotation();
			translation = GetTranslation();
		}

		public Vector3 TransformNoTranslate(Vector3 v)
			=> new Vector3(v.X * M11 + v.Y * M21 + v.Z * M31, v.X * M12 + v.Y * M22 + v.Z * M32, v.X * M13 + v.Y * M23 + v.Z * M33);

		public float Determinant()
		{
			float a = M11 * (M22 * M33 - M23 * M32) - M12 * (M21 * M33 - M23 * M31) + M13 * (M21 * M32 - M22 * M31);
			return a;
		}

		/// <summary>Inverse of the affine matrix; NaN entries when it cannot be inverted.</summary>
		public Matrix Inverse()
		{
			float det = Determinant();
			var r = Identity;
			if (det == 0)
			{
				r.M11 = r.M22 = r.M33 = r.M41 = r.M42 = r.M43 = float.NaN;
				return r;
			}
			float inv = 1f / det;
			r.M11 = (M22 * M33 - M23 * M32) * inv;
			r.M12 = (M13 * M32 - M12 * M33) * inv;
			r.M13 = (M12 * M23 - M13 * M22) * inv;
			r.M21 = (M23 * M31 - M21 * M33) * inv;
			r.M22 = (M11 * M33 - M13 * M31) * inv;
			r.M23 = (M13 * M21 - M11 * M23) * inv;
			r.M31 = (M21 * M32 - M22 * M31) * inv;
			r.M32 = (M12 * M31 - M11 * M32) * inv;
			r.M33 = (M11 * M22 - M12 * M21) * inv;
			var t = new Vector3(M41, M42, M43);
			r.M41 = -(t.X * r.M11 + t.Y * r.M21 + t.Z * r.M31);
			r.M42 = -(t.X * r.M12 + t.Y * r.M22 + t.Z * r.M32);
			r.M43 = -(t.X * r.M13 + t.Y * r.M23 + t.Z * r.M33);
			return r;
		}

		public static Matrix operator *(Matrix a, Matrix b)
		{
			var r = new Matrix();
			r.M11 = a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41;
			r.M12 = a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42;
			r.M13 = a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43;
			r.M14 = a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44;
			r.M21 = a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41;
			r.M22 = a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42;
			r.M23 = a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43;
			r.M24 = a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44;
			r.M31 = a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41;
			r.M32 = a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42;
			r.M33 = a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43;
			r.M34 = a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44;
			r.M41 = a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41;
			r.M42 = a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42;
			r.M43 = a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43;
			r.M44 = a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44;
			return r;
		}

		public static Vector3 operator *(Matrix m, Vector3 v)
			=> new Vector3(v.X * m.M11 + v.Y * m.M21 + v.Z * m.M31 + m.M41, v.X * m.M12 + v.Y * m.M22 + v.Z * m.M32 + m.M42, v.X * m.M13 + v.Y * m.M23 + v.Z * m.M33 + m.M43);

		public static Vector2 operator *(Matrix m, Vector2 v)
		{
			var r = m * new Vector3(v.X, v.Y, 0);
			return new Vector2(r.X, r.Y);
		}

		/// <summary>The axis-aligned box around the four transformed corners.</summary>
		public static Rectangle operator *(Matrix m, Rectangle rect)
		{
			if (!rect.IsValid)
			{
				return rect;
			}
			var p1 = m * new Vector2(rect.Left, rect.Top);
			var p2 = m * new Vector2(rect.Right, rect.Top);
			var p3 = m * new Vector2(rect.Left, rect.Bottom);
			var p4 = m * new Vector2(rect.Right, rect.Bottom);
			float minX = System.Math.Min(System.Math.Min(p1.X, p2.X), System.Math.Min(p3.X, p4.X));
			float minY = System.Math.Min(System.Math.Min(p1.Y, p2.Y), System.Math.Min(p3.Y, p4.Y));
			float maxX = System.Math.Max(System.Math.Max(p1.X, p2.X), System.Math.Max(p3.X, p4.X));
			float maxY = System.Math.Max(System.Math.Max(p1.Y, p2.Y), System.Math.Max(p3.Y, p4.Y));
			return new Rectangle(minX, minY, maxX - minX, maxY - minY);
		}
	}

	public struct Rectangle : IEquatable<Rectangle>
	{
		public float X { get; set; }
		public float Y { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }

		public Rectangle(float x, float y, float width, float height)
		{
			X = x; Y = y; Width = width; Height = height;
		}

		/// <summary>A rectangle that holds nothing (negative size).</summary>
		public static readonly Rectangle Invalid = new Rectangle(0, 0, -1, -1);

		public bool IsValid => Width >= 0 && Height >= 0 && !float.IsNaN(X) && !float.IsNaN(Y);

		/// <summary>Moving the left edge keeps the right edge (the width changes).</summary>
		public float Left
		{
			get => X;
			set { Width += X - value; X = value; }
		}

		/// <summary>Moving the top edge keeps the bottom edge (the height changes).</summary>
		public float Top
		{
			get => Y;
			set { Height += Y - value; Y = value; }
		}

		public float Right
		{
			get => X + Width;
			set => Width = value - X;
		}

		public float Bottom
		{
			get => Y + Height;
			set => Height = value - Y;
		}
		public Vector2 Center => new Vector2(X + Width / 2, Y + Height / 2);
		public Vector2 Size => new Vector2(Width, Height);

		public bool ContainsPoint(Vector2 p) => p.X >= Left && p.X <= Right && p.Y >= Top && p.Y <= Bottom;
		public bool ContainsPoint(float x, float y) => ContainsPoint(new Vector2(x, y));

		/// <summary>Grows the rectangle so that it also holds the point (x, y).</summary>
		public void Expand(float x, float y)
		{
			float l = System.Math.Min(Left, x), t = System.Math.Min(Top, y);
			float r = System.Math.Max(Right, x), b = System.Math.Max(Bottom, y);
			X = l; Y = t; Width = r - l; Height = b - t;
		}

		/// <summary>The smallest rectangle holding both; an invalid side is ignored.</summary>
		public static Rectangle Union(Rectangle a, Rectangle b)
		{
			if (!a.IsValid) return b;
			if (!b.IsValid) return a;
			float l = System.Math.Min(a.Left, b.Left), t = System.Math.Min(a.Top, b.Top);
			float r = System.Math.Max(a.Right, b.Right), bo = System.Math.Max(a.Bottom, b.Bottom);
			return new Rectangle(l, t, r - l, bo - t);
		}

		public bool Intersects(Rectangle o) => Left <= o.Right && o.Left <= Right && Top <= o.Bottom && o.Top <= Bottom;

		public static bool operator ==(Rectangle a, Rectangle b) => a.X == b.X && a.Y == b.Y && a.Width == b.Width && a.Height == b.Height;
		public static bool operator !=(Rectangle a, Rectangle b) => !(a == b);
		public bool Equals(Rectangle o) => this == o;
		public override bool Equals(object obj) => obj is Rectangle r && this == r;
		public override int GetHashCode() => HashCode.Combine(X, Y, Width, Height);
		public override string ToString() => $"({X}, {Y}, {Width}, {Height})";
	}

	/// <summary>Colour multipliers and offsets; Alpha is the alpha multiplier.</summary>
	public struct ColorTransform
	{
		public float RedMultiplier, GreenMultiplier, BlueMultiplier, AlphaMultiplier;
		public float RedOffset, GreenOffset, BlueOffset, AlphaOffset;

		public ColorTransform(float r, float g, float b, float a, float ro = 0, float go = 0, float bo = 0, float ao = 0)
		{
			RedMultiplier = r; GreenMultiplier = g; BlueMultiplier = b; AlphaMultiplier = a;
			RedOffset = ro; GreenOffset = go; BlueOffset = bo; AlphaOffset = ao;
		}

		/// <summary>Each vector is (multiplier, offset) of one channel.</summary>
		public ColorTransform(Vector2 red, Vector2 green, Vector2 blue, Vector2 alpha)
			: this(red.X, green.X, blue.X, alpha.X, red.Y, green.Y, blue.Y, alpha.Y) { }

		public static readonly ColorTransform Identity = new ColorTransform(1, 1, 1, 1);

		public float Alpha
		{
			get => AlphaMultiplier;
			set => AlphaMultiplier = value;
		}

		public static ColorTransform operator *(ColorTransform a, ColorTransform b)
			=> new ColorTransform(a.RedMultiplier * b.RedMultiplier, a.GreenMultiplier * b.GreenMultiplier, a.BlueMultiplier * b.BlueMultiplier, a.AlphaMultiplier * b.AlphaMultiplier,
				a.RedOffset * b.RedMultiplier + b.RedOffset, a.GreenOffset * b.GreenMultiplier + b.GreenOffset, a.BlueOffset * b.BlueMultiplier + b.BlueOffset, a.AlphaOffset * b.AlphaMultiplier + b.AlphaOffset);
	}

	/// <summary>A line through Start and End.</summary>
	public struct Line3
	{
		public Vector3 Start;
		public Vector3 End;

		public Line3(Vector3 start, Vector3 end) { Start = start; End = end; }

		public Vector3 Direction => End - Start;
	}

	public struct Plane
	{
		public Vector3 Normal;
		public float D;

		public static Plane FromPointNormal(Vector3 point, Vector3 normal)
			=> new Plane { Normal = normal, D = -Vector3.Dot(point, normal) };

		/// <summary>The point where the line meets the plane; NaN when they are parallel.</summary>
		public Vector3 IntersectWithLine(Line3 line)
		{
			float denom = Vector3.Dot(Normal, line.Direction);
			if (denom == 0)
			{
				return new Vector3(float.NaN, float.NaN, float.NaN);
			}
			float t = -(Vector3.Dot(Normal, line.Start) + D) / denom;
			return line.Start + line.Direction * t;
		}
	}
}
