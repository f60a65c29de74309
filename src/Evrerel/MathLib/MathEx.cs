using System;
using UnityEngine;

namespace Evrerel.MathLib {
  /// <summary>
  /// Math helpers shared by the calculations and the interface.
  /// </summary>
  public static class MathEx {

    public const double
      Deg2Rad = Math.PI / 180,
      Rad2Deg = 180 / Math.PI;

    /// <summary>
    /// Unit vector of a surface point, longitude east-positive, in the mirrored body axes with y
    /// to the north pole.
    /// </summary>
    public static Vector3D LonLatDegToDecart(double lonDeg, double latDeg) {
      var lon = lonDeg * Deg2Rad;
      var lat = latDeg * Deg2Rad;
      return new Vector3D(-Math.Cos(lat) * Math.Cos(lon), Math.Sin(lat), -Math.Cos(lat) * Math.Sin(lon));
    }

    /// <summary>
    /// Floored modulo: the result lies in [0, b) for a positive b.
    /// </summary>
    public static double Remainder(double a, double b) {
      var r = a - b * Math.Floor(a / b);
      return r < b ? r : 0;
    }

    public static int Remainder(int a, int b) {
      var r = a % b;
      return r < 0 ? r + b : r;
    }

    public static double clamp(double value, double min, double max) {
      return value < min ? min : (value > max ? max : value);
    }

    public static double clamp01(double value) {
      return clamp(value, 0, 1);
    }

    /// <summary>
    /// Cubic Hermite curve from p0 with slope v0 at t = 0 to p1 with slope v1 at t = T.
    /// </summary>
    public static double Spline(double p0, double p1, double v0, double v1, double T, double t) {
      var s = t / T;
      var s2 = s * s;
      var s3 = s2 * s;
      return (2 * s3 - 3 * s2 + 1) * p0 + (s3 - 2 * s2 + s) * T * v0 + (-2 * s3 + 3 * s2) * p1 + (s3 - s2) * T * v1;
    }

    /// <summary>
    /// Maps value from [fromA, fromB] onto [toA, toB], clamped to the target range.
    /// </summary>
    public static float RemapToRange(float value, float fromA, float fromB, float toA, float toB) {
      var k = (float)clamp01((value - fromA) / (fromB - fromA));
      return toA + (toB - toA) * k;
    }

    /// <summary>
    /// A local point to the world, for an object at pos turned by rot and scaled by scale.
    /// </summary>
    public static Vector3D TransformPoint(Vector3D local, Vector3D pos, QuaternionD rot, Vector3D scale) {
      return pos + rot * new Vector3D(local.x * scale.x, local.y * scale.y, local.z * scale.z);
    }

    public static Vector3D InverseTransformPoint(Vector3D world, Vector3D pos, QuaternionD rot, Vector3D scale) {
      var local = QuaternionD.Conjugate(rot) * (world - pos);
      return new Vector3D(local.x / scale.x, local.y / scale.y, local.z / scale.z);
    }

    /// <summary>
    /// A direction from the viewer to pixels from the screen centre, for a view turned by
    /// viewRotation whose half height spans tanHalfFov; z is the depth along the view, negative
    /// behind the viewer.
    /// </summary>
    public static Vector3D WorldToScreenCenteredPoint(Vector3D dirFromViewer, QuaternionD viewRotation, double tanHalfFov) {
      var v = QuaternionD.Conjugate(viewRotation) * dirFromViewer;
      var k = Screen.height / 2.0 / (tanHalfFov * v.z);
      return new Vector3D(v.x * k, v.y * k, v.z);
    }

    /// <summary>
    /// Moves value toward target by at most maxStep, landing exactly on it.
    /// </summary>
    public static void go_to(ref float value, float target, float maxStep) {
      if (Math.Abs(target - value) <= maxStep) {
        value = target;
      } else {
        value += Math.Sign(target - value) * maxStep;
      }
    }
  }
}
