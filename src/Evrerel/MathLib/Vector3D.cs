/*
 * A double-precision 3D vector with Unity-style members and arithmetic. Conversions to and from
 * Unity's float Vector3 are implicit, so positions can pass to engine calls without a cast, at the
 * cost of precision on the way out. Equality compares exact component values.
 */
using System;
using UnityEngine;

namespace Evrerel.MathLib {
  /// <summary>
  /// A double-precision vector for body positions.
  /// </summary>
  public struct Vector3D {
    public double x, y, z;

    public Vector3D(double x, double y, double z) {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public static readonly Vector3D
      zero = new Vector3D(0, 0, 0),
      one = new Vector3D(1, 1, 1),
      up = new Vector3D(0, 1, 0),
      right = new Vector3D(1, 0, 0),
      forward = new Vector3D(0, 0, 1),
      back = new Vector3D(0, 0, -1);

    public double sqrMagnitude {
      get { return x * x + y * y + z * z; }
    }

    public double magnitude {
      get { return Math.Sqrt(sqrMagnitude); }
    }

    public Vector3D normalized {
      get {
        var m = magnitude;
        // A zero vector stays zero here, where dividing by its zero length would give NaN
        // components.
        return m > 0 ? this / m : zero;
      }
    }

    /// <summary>
    /// A unit vector perpendicular to this one, across the up axis; it turns continuously with the
    /// vector everywhere but along that axis, where the right axis is used instead.
    /// </summary>
    public Vector3D orthogonal {
      get {
        var ret = Cross(this, up);
        // The cross product with up has squared length |v|²·sin²θ, so this test is relative to the
        // vector's own length and trips only when sinθ is below 1e-6. A zero vector gives 0 < 0,
        // which is false, so it falls through and ends as zero.
        if (ret.sqrMagnitude < 1e-12 * sqrMagnitude) {
          ret = Cross(this, right);
        }
        return ret.normalized;
      }
    }

    public Vector3 ToVector3() {
      return new Vector3((float)x, (float)y, (float)z);
    }

    public static double Dot(Vector3D a, Vector3D b) {
      return a.x * b.x + a.y * b.y + a.z * b.z;
    }

    public static Vector3D Cross(Vector3D a, Vector3D b) {
      return new Vector3D(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    public static double Distance(Vector3D a, Vector3D b) {
      return (a - b).magnitude;
    }

    /// <summary>
    /// The angle between two vectors in radians, from 0 to π.
    /// </summary>
    public static double Angle(Vector3D a, Vector3D b) {
      // Atan2 of |a×b| = |a||b|sinθ against a·b = |a||b|cosθ needs no normalising and keeps
      // precision near 0 and π. Both lengths cancel, and a zero vector gives 0.
      return Math.Atan2(Cross(a, b).magnitude, Dot(a, b));
    }

    public static Vector3D operator +(Vector3D a, Vector3D b) { return new Vector3D(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3D operator -(Vector3D a, Vector3D b) { return new Vector3D(a.x - b.x, a.y - b.y, a.z - b.z); }
    /// <summary>
    /// Subtracting a Vector3 keeps the result in double precision rather than narrowing through the
    /// implicit conversion.
    /// </summary>
    public static Vector3D operator -(Vector3D a, Vector3 b) { return new Vector3D(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3D operator -(Vector3D a) { return new Vector3D(-a.x, -a.y, -a.z); }
    public static Vector3D operator *(Vector3D a, double d) { return new Vector3D(a.x * d, a.y * d, a.z * d); }
    public static Vector3D operator *(Vector3D a, float d) { return new Vector3D(a.x * d, a.y * d, a.z * d); }
    public static Vector3D operator *(double d, Vector3D a) { return new Vector3D(a.x * d, a.y * d, a.z * d); }
    public static Vector3D operator /(Vector3D a, double d) { return new Vector3D(a.x / d, a.y / d, a.z / d); }
    /// <summary>
    /// The int divisor is widened to double, so (3,4,5)/2 gives (1.5,2,2.5).
    /// </summary>
    public static Vector3D operator /(Vector3D a, int d) { return new Vector3D(a.x / d, a.y / d, a.z / d); }

    /// <summary>
    /// Comparison is exact with no tolerance, so vectors differing by rounding are unequal, and a
    /// vector holding NaN is not equal to itself.
    /// </summary>
    public static bool operator ==(Vector3D a, Vector3D b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
    public static bool operator !=(Vector3D a, Vector3D b) { return !(a == b); }

    public override bool Equals(object obj) {
      return obj is Vector3D && this == (Vector3D)obj;
    }

    public override int GetHashCode() {
      return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
    }

    /// <summary>
    /// Each component is cast to float, so values beyond about seven significant digits are
    /// rounded.
    /// </summary>
    public static implicit operator Vector3(Vector3D v) {
      return v.ToVector3();
    }

    public static implicit operator Vector3D(Vector3 v) {
      return new Vector3D(v.x, v.y, v.z);
    }

    public override string ToString() {
      // The components are formatted with the current culture, so the decimal separator follows
      // the device's locale.
      return string.Format("({0}, {1}, {2})", x, y, z);
    }
  }
}
