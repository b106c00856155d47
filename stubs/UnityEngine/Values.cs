// Stand-in for the Unity engine: the value types and maths that the game calls.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return a + (b - a) * t;
		}

		internal float Dot(Vector3 b) { return x * b.x + y * b.y + z * b.z; }
		/// <summary>
		/// Unity's normalized gives the zero vector when the length is very small, but this stub
		/// divides by the length, so a zero vector yields NaN components.
		/// </summary>
		internal Vector3 normalized { get { return this * (1 / (float)Math.Sqrt(Dot(this))); } }
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", x, y, z); }
	}

	/// <summary>Rotations in the engine's order: z, then x, then y, angles in degrees.</summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		static Quaternion Axis(float degrees, float ax, float ay, float az)
		{
			double half = degrees * Math.PI / 360;
			float s = (float)Math.Sin(half);
			return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(half));
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		internal Quaternion inverse { get { return new Quaternion(-x, -y, -z, w); } }

		public Vector3 eulerAngles
		{
			get
			{
				// Inverse of Euler: the rotated forward gives y and x, the rotated right gives z.
				Vector3 f = this * new Vector3(0, 0, 1);
				float ex = (float)(-Math.Asin(Mathf.Clamp(f.y, -1, 1)) * 180 / Math.PI);
				float ey = (float)(Math.Atan2(f.x, f.z) * 180 / Math.PI);
				Vector3 r = Euler(ex, ey, 0).inverse * (this * new Vector3(1, 0, 0));
				float ez = (float)(Math.Atan2(r.y, r.x) * 180 / Math.PI);
				return new Vector3(Repeat(ex), Repeat(ey), Repeat(ez));
			}
		}

		static float Repeat(float angle) { angle %= 360; return angle < 0 ? angle + 360 : angle; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		/// <summary>
		/// Unity prints a Color as RGBA with all four channels to three decimals, but this stub
		/// prints only r, g and b in brackets to two decimals, the form the tests compare against,
		/// such as (1.30, 1.30, 1.30).
		/// </summary>
		public override string ToString() { return string.Format("({0:0.00}, {1:0.00}, {2:0.00})", r, g, b); }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
		public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();
		/// <summary>An int between min and max, max excluded.</summary>
		public static int Range(int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, MiddleCenter = 4 }
	public enum KeyCode { H = 104 }
	public enum EventType { MouseDown = 0, Repaint = 7 }
}
