/*
 * Moves a body along a cubic Bézier curve between the start state of one body model and the finish
 * state of another, with the inner control points placed along the endpoint velocities.
 */
using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {
  public class BezierBodyMath : BaseBodyMath {

    double startJD, T;
    Vector3D X1, X2, S1, S2, Y1, Y2;

    public BezierBodyMath(IBodyMath parent, IBodyMath from, IBodyMath next, double startJD, double finishJD, double startCoef, double finishCoef) {
      this.startJD = startJD;
      this.T = finishJD - startJD;
      TwoPointSplineBodyMath.SetStartXS(parent, from, startJD, out X1, out S1);
      TwoPointSplineBodyMath.SetFinishXS(parent, next, finishJD, out X2, out S2);
      // modif is the chord length over the mean endpoint speed, so startCoef and finishCoef are
      // fractions of a chord-scale offset.
      var modif = (X2 - X1).magnitude * 2 / (S1.magnitude + S2.magnitude);
      Y1 = X1 + S1 * startCoef * modif;
      Y2 = X2 - S2 * finishCoef * modif;
      orbitPeriod = 2 * Math.PI * T / Math.Max(0.01, Vector3D.Angle(X1, X2));
      orbitSize = Math.Sqrt(Math.Max(X1.sqrMagnitude, X2.sqrMagnitude));
    }

    /// <summary>
    /// Rebuilds Y2 with coef used both to shift the tangent and to scale the offset, which replaces
    /// finishCoef.
    /// </summary>
    public void SetLanding(double coef) {
      S2 -= X2.normalized * coef;
      var modif = (X2 - X1).magnitude * 2 / (S1.magnitude + S2.magnitude);
      Y2 = X2 - S2 * coef * modif;
    }

    public override Vector3D GetPosition(double jd) {
      // t is not clamped, so dates outside the span extrapolate the cubic.
      var t = (jd - startJD) / T;
      var it = 1 - t;
      return it * it * it * X1 + 3 * t * it * it * Y1 + 3 * t * t * it * Y2 + t * t * t * X2;
    }

  }

}
