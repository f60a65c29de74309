// Stand-in for UnityEngine.Quaternion: Unity's conventions, degrees, left-handed, Hamilton product.
using System;

namespace UnityEngine {

  /// <summary>
  /// Euler angles turn about Z, then X, then Y; LookRotation points Z forward with Y up.
  /// </summary>
  public struct Quaternion {
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      var m = axis.magnitude;
      if (m == 0) {
        return identity;
      }
      var half = angle * Math.PI / 360;
      var s = (float)Math.Sin(half) / m;
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
    }

    public static Quaternion Euler(float x, float y, float z) {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }

    public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

    /// <summary>
    /// The angles Euler would take to give this rotation, each in [0, 360).
    /// </summary>
    public Vector3 eulerAngles {
      get {
        double m12 = 2.0 * (y * z - w * x);
        double ex, ey, ez;
        if (Math.Abs(m12) < 0.999999) {
          ex = Math.Asin(-m12);
          ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
          ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
        } else {
          // Looking straight up or down: the roll folds into the yaw.
          ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
          ey = Math.Atan2(-2.0 * (x * z - w * y), 1 - 2.0 * (y * y + z * z));
          ez = 0;
        }
        return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
      }
      set { this = Euler(value); }
    }

    static float Degrees(double radians) {
      var d = radians * 180 / Math.PI % 360;
      return (float)(d < 0 ? d + 360 : d);
    }

    public static Quaternion Inverse(Quaternion q) {
      var n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
      if (n == 0) {
        return q;
      }
      return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }

    public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

    /// <summary>
    /// The rotation whose Z axis is forward and whose Y axis lies in the plane of forward and
    /// upwards; identity for a zero forward.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) {
      var f = forward.normalized;
      // A zero forward gives identity here without a message, whereas Unity also logs "Look
      // rotation viewing vector is zero".
      if (f.sqrMagnitude == 0) {
        return identity;
      }
      var r = Vector3.Cross(upwards, f);
      if (r.sqrMagnitude < 1e-12f) {
        return FromToRotation(Vector3.forward, f);
      }
      r = r.normalized;
      var u = Vector3.Cross(f, r);
      return FromAxes(r, u, f);
    }

    public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
      var a = fromDirection.normalized;
      var b = toDirection.normalized;
      var dot = Vector3.Dot(a, b);
      if (dot < -0.999999f) {
        var axis = Vector3.Cross(Vector3.right, a);
        if (axis.sqrMagnitude < 1e-12f) {
          axis = Vector3.Cross(Vector3.up, a);
        }
        return AngleAxis(180, axis);
      }
      var c = Vector3.Cross(a, b);
      return Normalize(new Quaternion(c.x, c.y, c.z, 1 + dot));
    }

    // The rotation taking X, Y and Z to the given orthonormal axes.
    static Quaternion FromAxes(Vector3 r, Vector3 u, Vector3 f) {
      float m00 = r.x, m01 = u.x, m02 = f.x;
      float m10 = r.y, m11 = u.y, m12 = f.y;
      float m20 = r.z, m21 = u.z, m22 = f.z;
      float trace = m00 + m11 + m22;
      Quaternion q;
      if (trace > 0) {
        var s = (float)Math.Sqrt(trace + 1) * 2;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4);
      } else if (m00 > m11 && m00 > m22) {
        var s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
        q = new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      } else if (m11 > m22) {
        var s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
        q = new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s);
      } else {
        var s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
      }
      return Normalize(q);
    }

    static Quaternion Normalize(Quaternion q) {
      var n = (float)Math.Sqrt(Dot(q, q));
      return n > 0 ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : identity;
    }

    public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

    /// <summary>
    /// Normalised linear blend along the shorter way, t clamped to [0, 1].
    /// </summary>
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      var sign = Dot(a, b) < 0 ? -1 : 1;
      return Normalize(new Quaternion(
        a.x + (sign * b.x - a.x) * t,
        a.y + (sign * b.y - a.y) * t,
        a.z + (sign * b.z - a.z) * t,
        a.w + (sign * b.w - a.w) * t));
    }

    /// <summary>
    /// Spherical blend along the shorter way, t clamped to [0, 1].
    /// </summary>
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      double dot = Dot(a, b);
      if (dot < 0) {
        dot = -dot;
        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      }
      if (dot > 0.9995) {
        return Lerp(a, b, t);
      }
      var theta = Math.Acos(dot);
      var sin = Math.Sin(theta);
      var wa = (float)(Math.Sin((1 - t) * theta) / sin);
      var wb = (float)(Math.Sin(t * theta) / sin);
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }

    /// <summary>
    /// The angle in degrees between two rotations.
    /// </summary>
    public static float Angle(Quaternion a, Quaternion b) {
      var dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
      return dot > 1 - 1e-6f ? 0 : (float)(Math.Acos(dot) * 2 * 180 / Math.PI);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      // v + 2w(u×v) + 2u×(u×v), with u the vector part.
      float tx = 2 * (q.y * v.z - q.z * v.y);
      float ty = 2 * (q.z * v.x - q.x * v.z);
      float tz = 2 * (q.x * v.y - q.y * v.x);
      return new Vector3(
        v.x + q.w * tx + q.y * tz - q.z * ty,
        v.y + q.w * ty + q.z * tx - q.x * tz,
        v.z + q.w * tz + q.x * ty - q.y * tx);
    }

    // Equal when the rotations agree to about 1e-6, as Unity compares them.
    public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 1 - 1e-6f; }
    public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

    public override bool Equals(object other) {
      if (!(other is Quaternion)) {
        return false;
      }
      var q = (Quaternion)other;
      return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
    }

    public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }

    public override string ToString() {
      return string.Format("({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
    }
  }

}
