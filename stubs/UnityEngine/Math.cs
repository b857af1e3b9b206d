// Stand-in for the Unity engine: value types and math (vectors, Quaternion, Color, Rect, Bounds, Mathf, Random, LayerMask).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override bool Equals(object other) { return other is Vector2 && x.Equals(((Vector2)other).x) && y.Equals(((Vector2)other).y); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	[Serializable]
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { float m = magnitude; return m > 1E-05f ? this / m : zero; } }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	[Serializable]
	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static bool operator ==(Vector4 a, Vector4 b)
		{
			float dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z, dw = a.w - b.w;
			return dx * dx + dy * dy + dz * dz + dw * dw < 9.99999944E-11f;
		}
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Vector4)) return false;
			Vector4 v = (Vector4)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double half = angle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
		}

		// Unity's order: z, then x, then y (degrees).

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
			// v' = v + 2w(q x v) + 2 q x (q x v)
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion)) return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
	}

	[Serializable]
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; this.a = 1f; }

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }

		public static Color Lerp(Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static bool operator ==(Color a, Color b) { return new Vector4(a.r, a.g, a.b, a.a) == new Vector4(b.r, b.g, b.b, b.a); }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Color)) return false;
			Color c = (Color)other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	[Serializable]
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }

		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect && this == (Rect)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	[Serializable]
	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public bool Intersects(Bounds o)
		{
			Vector3 lo = min, hi = max, olo = o.min, ohi = o.max;
			return lo.x <= ohi.x && hi.x >= olo.x && lo.y <= ohi.y && hi.y >= olo.y && lo.z <= ohi.z && hi.z >= olo.z;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public override bool Equals(object other) { return other is Bounds && m_Center.Equals(((Bounds)other).m_Center) && m_Extents.Equals(((Bounds)other).m_Extents); }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }
		public override string ToString() { return string.Format("Center: {0}, Extents: {1}", m_Center, m_Extents); }
	}

	public static class Mathf
	{
		public const float PI = 3.14159274f;
		public const float Deg2Rad = PI / 180f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int v) { return Math.Abs(v); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Ceil(float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		// Unity rounds halves to even, as Math.Round does.
		public static float Round(float f) { return (float)Math.Round(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public static class Random
	{
		// The host may reseed this for a repeatable run.
		internal static System.Random s_Rng = new System.Random();

		// Max is exclusive for ints (min when both are equal), inclusive for floats.
		public static int Range(int min, int max) { return min >= max ? min : s_Rng.Next(min, max); }
		/// <summary>
		/// When min &lt; max, this stub's result always stays below max, because
		/// System.Random.NextDouble is always below 1; Unity's float Range can return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }
		/// <summary>
		/// This stub never gives exactly 1, for the same reason, while Unity's value range includes
		/// 1.
		/// </summary>
		public static float value { get { return (float)s_Rng.NextDouble(); } }
	}

	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

		// Unity's built-in layers, and the user layer the game's scripts name ("Gui").
		static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", null, null, null, "Gui" };

		public static int NameToLayer(string layerName) { return layerName == null ? -1 : Array.IndexOf(s_Names, layerName); }
	}
}
