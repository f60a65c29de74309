// Stand-in for UnityEngine.Random: seedable pseudo-random numbers, seeded alike on every run.
using System;

namespace UnityEngine {

  /// <summary>
  /// Seeded with 0 at start and on PlayerLoop.Reset, so every run draws the same numbers.
  /// </summary>
  public static class Random {
    static readonly object sync = new object();
    static System.Random generator = new System.Random(0);

    public static void InitState(int seed) {
      lock (sync) {
        generator = new System.Random(seed);
      }
    }

    static double Next() {
      lock (sync) {
        return generator.NextDouble();
      }
    }

    /// <summary>
    /// A number in [0, 1].
    /// </summary>
    public static float value { get { return (float)Next(); } }

    /// <summary>
    /// A float in [min, max].
    /// </summary>
    public static float Range(float min, float max) { return min + (float)Next() * (max - min); }

    /// <summary>
    /// An int in [min, max), or min when they are equal.
    /// </summary>
    public static int Range(int min, int max) {
      if (min == max) {
        return min;
      }
      var n = (int)Math.Floor(Next() * Math.Abs((long)max - min));
      return max > min ? min + n : min - n;
    }

    public static Vector3 insideUnitSphere {
      get {
        while (true) {
          var p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
          if (p.sqrMagnitude <= 1) {
            return p;
          }
        }
      }
    }
  }

}
