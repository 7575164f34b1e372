// Stand-in for the Unity engine's math types (Vector2, Vector3, Quaternion, Rect, Color, Mathf,
// Random), with only the members the game's scripts call. Not Unity's code.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2( float x, float y ) {
			this.x = x;
			this.y = y;
		}
		public static Vector2 operator -( Vector2 a, Vector2 b ) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3( float x, float y, float z ) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}
		public void Normalize() {
			float m = magnitude;
			this = m > 1e-5f ? this * (1f / m) : new Vector3(0, 0, 0);
		}
		public static Vector3 Cross( Vector3 a, Vector3 b ) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		public static Vector3 operator +( Vector3 a, Vector3 b ) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator -( Vector3 a, Vector3 b ) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public static Vector3 operator *( Vector3 a, float d ) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		public static Vector3 operator *( float d, Vector3 a ) {
			return a * d;
		}
		// Equal when closer than 1e-5, as in the engine.
		public static bool operator ==( Vector3 a, Vector3 b ) {
			Vector3 d = a - b;
			return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
		}
		public static bool operator !=( Vector3 a, Vector3 b ) {
			return !(a == b);
		}
		public override string ToString() {
			return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
		}
	}

	public struct Quaternion {
		public static Quaternion identity {
			// Holds no parts at all, so identity is only a placeholder, unlike Unity's (0, 0, 0,
			// 1).
			get { return new Quaternion(); }
		}
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect( float x, float y, float width, float height ) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color( float r, float g, float b, float a = 1f ) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public static class Mathf {
		public static float Abs( float f ) {
			return Math.Abs(f);
		}
		// 1 for zero too, as in the engine.
		public static float Sign( float f ) {
			return f >= 0f ? 1f : -1f;
		}
		public static float Floor( float f ) {
			return (float)Math.Floor(f);
		}
		public static int Min( int a, int b ) {
			return Math.Min(a, b);
		}
		public static float Min( float a, float b ) {
			return Math.Min(a, b);
		}
		public static float Lerp( float a, float b, float t ) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}
		public static float MoveTowards( float current, float target, float maxDelta ) {
			return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
		}
	}

	public static class Random {
		static System.Random random = new System.Random();
		// The maximum is excluded, as in the engine.
		public static int Range( int min, int max ) {
			return max > min ? random.Next(min, max) : min;
		}
		/// <summary>
		/// Never returns max itself, unlike Unity's float Range, which includes both ends.
		/// </summary>
		public static float Range( float min, float max ) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}
}
