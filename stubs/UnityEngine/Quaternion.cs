// Stand-in for UnityEngine.Quaternion: Unity's conventions, angles in degrees, Hamilton product.
using System;

namespace UnityEngine {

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
  }

}
