// Stand-ins for the Unity engine's vectors, rotations, colours, Mathf and Random.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }

		public static Vector2 one { get { return new Vector2(1, 1); } }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }

		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }

		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public Vector3(float x, float y) : this(x, y, 0) { }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 one { get { return new Vector3(1, 1, 1); } }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public static Vector3 down { get { return new Vector3(0, -1, 0); } }

		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public static Vector3 back { get { return new Vector3(0, 0, -1); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public static Vector3 operator *(float d, Vector3 a) { return a * d; }

		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 1e-10f; }

		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other) { return other is Vector3 v && this == v; }

		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			return m <= maxDistanceDelta || m == 0f ? target : current + d / m * maxDistanceDelta;
		}

		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>Keeps the Euler angles it was made from; that is the state the code reads back.</summary>
	public struct Quaternion
	{
		Vector3 euler;

		public static Quaternion identity { get { return new Quaternion(); } }

		/// <summary>
		/// Returns the angles as set, even negative or above 360, while Unity returns them in 0 to
		/// 360.
		/// </summary>
		public Vector3 eulerAngles { get { return euler; } set { euler = value; } }

		public static Quaternion Euler(Vector3 angles) { return new Quaternion { euler = angles }; }

		public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

		/// <summary>
		/// Adding angles matches Unity's product only for turns about a single axis; Unity composes
		/// the two rotations.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) { return Euler(a.euler + b.euler); }

		/// <summary>Turns a vector by the angles, around z, then x, then y, as the engine does.</summary>
		internal Vector3 Rotate(Vector3 v)
		{
			float r = Mathf.PI / 180f, cz = Mathf.Cos(euler.z * r), sz = Mathf.Sin(euler.z * r);
			float cx = Mathf.Cos(euler.x * r), sx = Mathf.Sin(euler.x * r), cy = Mathf.Cos(euler.y * r), sy = Mathf.Sin(euler.y * r);
			v = new Vector3(v.x * cz - v.y * sz, v.x * sz + v.y * cz, v.z);
			v = new Vector3(v.x, v.y * cx - v.z * sx, v.y * sx + v.z * cx);
			return new Vector3(v.x * cy + v.z * sy, v.y, v.z * cy - v.x * sy);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1); } }

		public static Color black { get { return new Color(0, 0, 0); } }

		public static Color clear { get { return new Color(0, 0, 0, 0); } }

		public static Color red { get { return new Color(1, 0, 0); } }

		public static Color green { get { return new Color(0, 1, 0); } }

		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

		public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }

		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }

		public static bool operator !=(Color x, Color y) { return !(x == y); }

		public override bool Equals(object other) { return other is Color c && this == c; }

		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode() >> 1; }

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public const float Infinity = float.PositiveInfinity;

		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }

		public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }

		public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }

		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		public static float Abs(float v) { return Math.Abs(v); }

		public static int Abs(int v) { return Math.Abs(v); }

		public static float Max(float a, float b) { return Math.Max(a, b); }

		public static int Max(int a, int b) { return Math.Max(a, b); }

		public static float Min(float a, float b) { return Math.Min(a, b); }

		public static int Min(int a, int b) { return Math.Min(a, b); }

		public static int FloorToInt(float v) { return (int)Math.Floor(v); }

		public static int RoundToInt(float v) { return (int)Math.Round(v, MidpointRounding.ToEven); }

		public static float Sqrt(float v) { return (float)Math.Sqrt(v); }

		public static float Sin(float v) { return (float)Math.Sin(v); }

		public static float Cos(float v) { return (float)Math.Cos(v); }

		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	}

	/// <summary>Seeded, so that runs repeat.</summary>
	public static class Random
	{
		/// <summary>
		/// Every run draws the same sequence, while Unity seeds its generator differently each run
		/// unless InitState is called.
		/// </summary>
		static System.Random random = new System.Random(1);

		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		/// <summary>
		/// NextDouble stays below 1, so max itself never comes out, while Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

		/// <summary>
		/// Always below 1 here; Unity's value can be exactly 1.
		/// </summary>
		public static float value { get { return (float)random.NextDouble(); } }
	}
}
