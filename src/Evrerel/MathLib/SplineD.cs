using System;
using System.Collections.Generic;

namespace Evrerel.MathLib {
  /// <summary>
  /// A cubic spline through the function's values at knots Step apart. A segment whose middle
  /// strays from the function by more than the tolerance is halved until it fits. Knots are kept
  /// until there are more of them than the hash limit.
  /// </summary>
  public class SplineD {

    const int MaxLevel = 20;

    public Func<double, Vector3D> CalcVal;

    /// <summary>
    /// The function repeats with its period; kept for the callers that set it.
    /// </summary>
    public bool Regular { get; set; }

    double step;
    double epsilon;
    int hashLimit = 1000;
    readonly Dictionary<double, Vector3D> knots = new Dictionary<double, Vector3D>();
    readonly Dictionary<long, int> segments = new Dictionary<long, int>();

    public double Step {
      get { return step; }
      set {
        step = value;
        Clear();
      }
    }

    public void SetEpsilon(double tol) {
      epsilon = tol;
      Clear();
    }

    public void SetHashLimit(int n) {
      hashLimit = n;
      Clear();
    }

    void Clear() {
      knots.Clear();
      segments.Clear();
    }

    public Vector3D GetValue(double jd) {
      if (hashLimit <= 1 || !(step > 0) || double.IsInfinity(step)) {
        return CalcVal(jd);
      }
      if (knots.Count > hashLimit) {
        Clear();
      }
      var w = step;
      for (int level = 0; ; level++, w /= 2) {
        var i = (long)Math.Floor(jd / w);
        var u = jd / w - i;
        if (level == MaxLevel || SegmentFits(level, i, w)) {
          return Cubic(i, w, u);
        }
      }
    }

    /// <summary>
    /// Whether the cubic over the segment [i·w, (i+1)·w] meets the function at its midpoint within
    /// the tolerance; the answer is kept per level and segment.
    /// </summary>
    bool SegmentFits(int level, long i, double w) {
      var key = i * 32 + level;
      int fits;
      if (!segments.TryGetValue(key, out fits)) {
        var error = (Cubic(i, w, 0.5) - Knot((2 * i + 1) * (w / 2))).magnitude;
        fits = error <= epsilon ? 1 : 0;
        segments[key] = fits;
      }
      return fits == 1;
    }

    /// <summary>
    /// The cubic through the knots i−1 … i+2, at the fraction u of the segment from knot i.
    /// </summary>
    Vector3D Cubic(long i, double w, double u) {
      var p0 = Knot((i - 1) * w);
      var p1 = Knot(i * w);
      var p2 = Knot((i + 1) * w);
      var p3 = Knot((i + 2) * w);
      var a = -u * (u - 1) * (u - 2) / 6;
      var b = (u + 1) * (u - 1) * (u - 2) / 2;
      var c = -(u + 1) * u * (u - 2) / 2;
      var d = (u + 1) * u * (u - 1) / 6;
      return p0 * a + p1 * b + p2 * c + p3 * d;
    }

    Vector3D Knot(double t) {
      Vector3D ret;
      if (!knots.TryGetValue(t, out ret)) {
        ret = CalcVal(t);
        knots[t] = ret;
      }
      return ret;
    }
  }
}
