// Stand-in for UnityEngine.Mathf: float math as Unity names it.
using System;

namespace UnityEngine {

  /// <summary>
  /// Float wrappers over System.Math; only these members exist, while Unity's Mathf also has Round,
  /// Atan2, Approximately and more.
  /// </summary>
  public static class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180;
    public const float Rad2Deg = 180 / PI;

    public static float Min(float a, float b) { return a < b ? a : b; }
    public static int Min(int a, int b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Abs(float f) { return Math.Abs(f); }
    public static int Abs(int value) { return Math.Abs(value); }

    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Cos(float f) { return (float)Math.Cos(f); }
    public static float Tan(float f) { return (float)Math.Tan(f); }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    public static float Log10(float f) { return (float)Math.Log10(f); }
    public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    public static float Floor(float f) { return (float)Math.Floor(f); }
    public static float Ceil(float f) { return (float)Math.Ceiling(f); }

    public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
    public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
    public static float Clamp01(float value) { return Clamp(value, 0, 1); }

    /// <summary>
    /// t wrapped into [0, length], also for negative t.
    /// </summary>
    public static float Repeat(float t, float length) {
      return Clamp(t - Floor(t / length) * length, 0, length);
    }

    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

    /// <summary>
    /// From `from` to `to` with an S curve, easing at both ends; t clamped to [0, 1].
    /// </summary>
    public static float SmoothStep(float from, float to, float t) {
      t = Clamp01(t);
      t = -2 * t * t * t + 3 * t * t;
      return to * t + from * (1 - t);
    }
  }

}
