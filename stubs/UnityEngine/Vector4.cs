// Stand-in for UnityEngine.Vector4: a float 4D vector, convertible to and from Vector2 and Vector3.
using System;

namespace UnityEngine {

  public struct Vector4 {
    public float x, y, z, w;

    public Vector4(float x, float y, float z, float w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public Vector4(float x, float y, float z) : this(x, y, z, 0) {
    }

    public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
    public static Vector4 one { get { return new Vector4(1, 1, 1, 1); } }

    public float sqrMagnitude { get { return x * x + y * y + z * z + w * w; } }
    public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

    public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
    public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
    public static Vector4 operator -(Vector4 a) { return new Vector4(-a.x, -a.y, -a.z, -a.w); }
    public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
    public static Vector4 operator *(float d, Vector4 a) { return a * d; }
    public static Vector4 operator /(Vector4 a, float d) { return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d); }

    // Equal when closer than 1e-5, as Unity compares vectors.
    public static bool operator ==(Vector4 a, Vector4 b) { return (a - b).sqrMagnitude < 1e-10f; }
    public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

    public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0); }
    public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
    public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0, 0); }
    public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }

    public override bool Equals(object other) {
      if (!(other is Vector4)) {
        return false;
      }
      var v = (Vector4)other;
      return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
    }

    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }

    public override string ToString() {
      return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
  }

}
