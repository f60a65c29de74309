using System;
using UnityEngine;

namespace Evrerel.MathLib {
  /// <summary>
  /// A double-precision quaternion. Angles are in radians; the product is Hamilton's, as in
  /// Unity's Quaternion.
  /// </summary>
  public struct QuaternionD {
    public double x, y, z, w;

    public QuaternionD(double x, double y, double z, double w) {
      this.x = x;
      this.y = y;
      this.z = z;
      this.w = w;
    }

    public static readonly QuaternionD identity = new QuaternionD(0, 0, 0, 1);

    /// <summary>
    /// Right-hand rotation by an angle in radians about the axis.
    /// </summary>
    public static QuaternionD AngleAxis(double angle, Vector3D axis) {
      var m = axis.magnitude;
      if (m == 0) {
        return identity;
      }
      var s = Math.Sin(angle / 2) / m;
      return new QuaternionD(axis.x * s, axis.y * s, axis.z * s, Math.Cos(angle / 2));
    }

    public static QuaternionD Conjugate(QuaternionD q) {
      return new QuaternionD(-q.x, -q.y, -q.z, q.w);
    }

    /// <summary>
    /// Changes the handedness of a rotation by mirroring the x axis: M·q·M.
    /// </summary>
    public static QuaternionD Rh2Lh(QuaternionD q) {
      return new QuaternionD(q.x, -q.y, -q.z, q.w);
    }

    /// <summary>
    /// The shortest rotation that turns the direction of from into the direction of to.
    /// </summary>
    public static QuaternionD FromToRotation(Vector3D from, Vector3D to) {
      var a = from.normalized;
      var b = to.normalized;
      var d = Vector3D.Dot(a, b);
      if (d < -1 + 1e-12) {
        return AngleAxis(Math.PI, a.orthogonal);
      }
      var c = Vector3D.Cross(a, b);
      return Normalize(new QuaternionD(c.x, c.y, c.z, 1 + d));
    }

    public static QuaternionD LookRotation(Vector3D forward) {
      return LookRotation(forward, Vector3D.up);
    }

    /// <summary>
    /// The rotation whose z axis looks along forward and whose y axis is as close to up as it can be.
    /// </summary>
    public static QuaternionD LookRotation(Vector3D forward, Vector3D up) {
      var f = forward.normalized;
      if (f == Vector3D.zero) {
        return identity;
      }
      var r = Vector3D.Cross(up, f).normalized;
      if (r == Vector3D.zero) {
        return FromToRotation(Vector3D.forward, f);
      }
      var u = Vector3D.Cross(f, r);
      double m00 = r.x, m01 = u.x, m02 = f.x;
      double m10 = r.y, m11 = u.y, m12 = f.y;
      double m20 = r.z, m21 = u.z, m22 = f.z;
      var trace = m00 + m11 + m22;
      QuaternionD q;
      if (trace > 0) {
        var s = 0.5 / Math.Sqrt(trace + 1);
        q = new QuaternionD((m21 - m12) * s, (m02 - m20) * s, (m10 - m01) * s, 0.25 / s);
      } else if (m00 > m11 && m00 > m22) {
        var s = 2 * Math.Sqrt(1 + m00 - m11 - m22);
        q = new QuaternionD(0.25 * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      } else if (m11 > m22) {
        var s = 2 * Math.Sqrt(1 + m11 - m00 - m22);
        q = new QuaternionD((m01 + m10) / s, 0.25 * s, (m12 + m21) / s, (m02 - m20) / s);
      } else {
        var s = 2 * Math.Sqrt(1 + m22 - m00 - m11);
        q = new QuaternionD((m02 + m20) / s, (m12 + m21) / s, 0.25 * s, (m10 - m01) / s);
      }
      return Normalize(q);
    }

    /// <summary>
    /// Spherical interpolation along the shorter arc, t from 0 to 1.
    /// </summary>
    public static QuaternionD Slerp(QuaternionD a, QuaternionD b, double t) {
      var d = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      if (d < 0) {
        d = -d;
        b = new QuaternionD(-b.x, -b.y, -b.z, -b.w);
      }
      double ka, kb;
      if (d > 0.9999999) {
        ka = 1 - t;
        kb = t;
      } else {
        var angle = Math.Acos(d);
        var s = Math.Sin(angle);
        ka = Math.Sin((1 - t) * angle) / s;
        kb = Math.Sin(t * angle) / s;
      }
      return Normalize(new QuaternionD(a.x * ka + b.x * kb, a.y * ka + b.y * kb, a.z * ka + b.z * kb, a.w * ka + b.w * kb));
    }

    static QuaternionD Normalize(QuaternionD q) {
      var m = Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new QuaternionD(q.x / m, q.y / m, q.z / m, q.w / m);
    }

    public static QuaternionD operator *(QuaternionD a, QuaternionD b) {
      return new QuaternionD(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public static Vector3D operator *(QuaternionD q, Vector3D v) {
      // v + 2w(u×v) + 2u×(u×v), with u the vector part.
      var tx = 2 * (q.y * v.z - q.z * v.y);
      var ty = 2 * (q.z * v.x - q.x * v.z);
      var tz = 2 * (q.x * v.y - q.y * v.x);
      return new Vector3D(
        v.x + q.w * tx + q.y * tz - q.z * ty,
        v.y + q.w * ty + q.z * tx - q.x * tz,
        v.z + q.w * tz + q.x * ty - q.y * tx);
    }

    public static implicit operator Quaternion(QuaternionD q) {
      return new Quaternion((float)q.x, (float)q.y, (float)q.z, (float)q.w);
    }

    public static implicit operator QuaternionD(Quaternion q) {
      return new QuaternionD(q.x, q.y, q.z, q.w);
    }

    public override string ToString() {
      return string.Format("({0}, {1}, {2}, {3})", x, y, z, w);
    }
  }
}
