// Stand-in for Unity's math value types; only what the project uses.
using System;

namespace UnityEngine {
  public struct Vector2 : IEquatable<Vector2> {
    public float x;
    public float y;

    public Vector2(float x, float y) {
      this.x = x;
      this.y = y;
    }

    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);

    public static Vector2 Scale(Vector2 a, Vector2 b) => new Vector2(a.x * b.x, a.y * b.y);

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    /// <summary>
    /// Components are compared exactly here, unlike Unity, whose == counts vectors within a tiny
    /// distance of each other as equal.
    /// </summary>
    public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

    public bool Equals(Vector2 other) => this == other;
    public override bool Equals(object obj) => obj is Vector2 v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y);
    /// <summary>
    /// Trailing zeros are dropped here, giving (1, 2.5), unlike Unity, which prints two fixed
    /// decimals, giving (1.00, 2.50).
    /// </summary>
    public override string ToString() => $"({x:0.##}, {y:0.##})";
  }

  public struct Vector3 : IEquatable<Vector3> {
    public float x;
    public float y;
    public float z;

    public Vector3(float x, float y, float z) {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);

    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    /// <summary>
    /// Exact comparison here, unlike Unity's Vector3 ==, which treats vectors closer than about
    /// 1e-5 as equal; exact float equality can fail after arithmetic that Unity would accept.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

    public bool Equals(Vector3 other) => this == other;
    public override bool Equals(object obj) => obj is Vector3 v && this == v;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
  }

  public struct Quaternion {
    public float x;
    public float y;
    public float z;
    public float w;

    public Quaternion(float x, float y, float z, float w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##}, {w:0.##})";
  }

  public struct Color {
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a = 1f) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    public static Color white => new Color(1, 1, 1);
    public static Color black => new Color(0, 0, 0);
    public static Color clear => new Color(0, 0, 0, 0);

    /// <summary>
    /// Trailing zeros are dropped here, giving RGBA(1, 1, 1, 1), unlike Unity, which prints three
    /// fixed decimals.
    /// </summary>
    public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
  }

  public struct Rect {
    public float x;
    public float y;
    public float width;
    public float height;

    public Rect(float x, float y, float width, float height) {
      this.x = x;
      this.y = y;
      this.width = width;
      this.height = height;
    }

    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;
    public Vector2 size => new Vector2(width, height);

    public bool Contains(Vector2 point) => point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;

    public override string ToString() => $"(x:{x:0.##}, y:{y:0.##}, width:{width:0.##}, height:{height:0.##})";
  }

  public struct Bounds {
    public Vector3 center;
    public Vector3 size;

    public Bounds(Vector3 center, Vector3 size) {
      this.center = center;
      this.size = size;
    }

    public Vector3 extents => size * 0.5f;
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;

    public void Encapsulate(Vector3 point) => setMinMax(Vector3.Min(min, point), Vector3.Max(max, point));

    public void Encapsulate(Bounds bounds) {
      Encapsulate(bounds.min);
      Encapsulate(bounds.max);
    }

    private void setMinMax(Vector3 newMin, Vector3 newMax) {
      size = newMax - newMin;
      center = newMin + size * 0.5f;
    }

    public override string ToString() => $"Center: {center}, Extents: {extents}";
  }

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;

    /// <summary>
    /// Math.Clamp throws when min is greater than max, unlike Unity's Mathf.Clamp, which never
    /// throws and just tests value against min first, then max.
    /// </summary>
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

    /// <summary>
    /// Moves toward the target like a critically damped spring over Time.deltaTime (Unity's formula).
    /// </summary>
    public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime) {
      float deltaTime = Time.deltaTime;
      smoothTime = Math.Max(0.0001f, smoothTime);
      float omega = 2f / smoothTime;
      float x = omega * deltaTime;
      float exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
      float change = current - target;
      float temp = (currentVelocity + omega * change) * deltaTime;
      currentVelocity = (currentVelocity - omega * temp) * exp;
      float output = target + (change + temp) * exp;
      if (target - current > 0f == output > target) {
        output = target;
        currentVelocity = (output - target) / deltaTime;
      }
      return output;
    }
  }
}
