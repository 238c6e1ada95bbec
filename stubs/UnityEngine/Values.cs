// Stand-in for Unity's value types (Vector2/3/4, Quaternion, Color, Color32, Rect), Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 one => new Vector2(1, 1);
		public static Vector2 up => new Vector2(0, 1);
		public static Vector2 right => new Vector2(1, 0);
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);
		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 left => new Vector3(-1, 0, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => (float)Math.Sqrt(sqrMagnitude);
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Vector4
	{
		public float x, y, z, w;
		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Vector4 zero => new Vector4(0, 0, 0, 0);
		public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
		public static implicit operator Vector4(Vector2 v) => new Vector4(v.x, v.y, 0, 0);
		public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
		public static implicit operator Vector2(Vector4 v) => new Vector2(v.x, v.y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 n = axis.normalized;
			double h = angle * Mathf.Deg2Rad * 0.5, s = Math.Sin(h);
			return new Quaternion((float)(n.x * s), (float)(n.y * s), (float)(n.z * s), (float)Math.Cos(h));
		}
		// Unity rotates about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
		public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
		public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public Vector3 eulerAngles
		{
			get
			{
				double m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
				double m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z), m00 = 1 - 2 * (y * y + z * z), m20 = 2 * (x * z - w * y);
				double ex = Math.Asin(Math.Clamp(-m12, -1, 1)), ey, ez;
				if (Math.Abs(m12) < 0.99999) { ey = Math.Atan2(m02, m22); ez = Math.Atan2(m10, m11); }
				else { ey = Math.Atan2(-m20, m00); ez = 0; }
				return new Vector3(Deg(ex), Deg(ey), Deg(ez));
			}
			set { this = Euler(value); }
		}
		static float Deg(double r) { float d = (float)(r * 180 / Math.PI) % 360f; return d < 0 ? d + 360f : d; }

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
		public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
		public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color black => new Color(0, 0, 0, 1);
		public static Color clear => new Color(0, 0, 0, 0);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		public static Color blue => new Color(0, 0, 1, 1);
		public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
		public static Color grey => gray;
		public static Color Lerp(Color a, Color b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
		public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
		public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
		public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
		public static Color operator *(Color a, float d) => new Color(a.r * d, a.g * d, a.b * d, a.a * d);
		public static Color operator *(float d, Color a) => a * d;
		public static Color operator /(Color a, float d) => new Color(a.r / d, a.g / d, a.b / d, a.a / d);
		public static bool operator ==(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
		public static bool operator !=(Color a, Color b) => !(a == b);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		public override string ToString() => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
	}

	public struct Rect
	{
		float m_x, m_y, m_w, m_h;
		public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public static Rect zero => new Rect(0, 0, 0, 0);
		public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) => new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
		public void Set(float x, float y, float width, float height) { m_x = x; m_y = y; m_w = width; m_h = height; }
		public float x { get => m_x; set => m_x = value; }
		public float y { get => m_y; set => m_y = value; }
		public float width { get => m_w; set => m_w = value; }
		public float height { get => m_h; set => m_h = value; }
		public Vector2 position { get => new Vector2(m_x, m_y); set { m_x = value.x; m_y = value.y; } }
		public Vector2 size { get => new Vector2(m_w, m_h); set { m_w = value.x; m_h = value.y; } }
		public Vector2 center { get => new Vector2(m_x + m_w / 2f, m_y + m_h / 2f); set { m_x = value.x - m_w / 2f; m_y = value.y - m_h / 2f; } }
		public Vector2 min => new Vector2(xMin, yMin);
		public Vector2 max => new Vector2(xMax, yMax);
		public float xMin { get => m_x; set { float xm = xMax; m_x = value; m_w = xm - m_x; } }
		public float yMin { get => m_y; set { float ym = yMax; m_y = value; m_h = ym - m_y; } }
		public float xMax { get => m_x + m_w; set => m_w = value - m_x; }
		public float yMax { get => m_y + m_h; set => m_h = value - m_y; }
		public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
		public bool Contains(Vector3 p) => Contains((Vector2)p);
		public bool Overlaps(Rect o) => o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax;
		public static bool operator ==(Rect a, Rect b) => a.m_x == b.m_x && a.m_y == b.m_y && a.m_w == b.m_w && a.m_h == b.m_h;
		public static bool operator !=(Rect a, Rect b) => !(a == b);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_w, m_h);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public const float Epsilon = float.Epsilon;
		public const float Infinity = float.PositiveInfinity;
		public static float Abs(float f) => Math.Abs(f);
		public static int Abs(int i) => Math.Abs(i);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static float Ceil(float f) => (float)Math.Ceiling(f);
		public static float Round(float f) => (float)Math.Round(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Sign(float f) => f >= 0f ? 1f : -1f;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1.1754944e-38f * 8);
	}

	public static class Random
	{
		static System.Random rnd = new System.Random();
		public static void InitState(int seed) { rnd = new System.Random(seed); }
		// Both ends included, as in Unity.
		public static float value => rnd.Next(0, 16777217) / 16777216f;
		public static float Range(float min, float max) => min + (max - min) * value;
		// The maximum is excluded; min > max gives (max, min].
		public static int Range(int min, int max) => min < max ? rnd.Next(min, max) : min == max ? min : rnd.Next(max + 1, min + 1);
	}
}
