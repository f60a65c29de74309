/*
 * Moves a body over [startJD, finishJD] from a start position and velocity to a finish position
 * and velocity. The path is a cubic Hermite curve, and time is warped so both endpoint speeds are
 * matched. Each constructor fills X1, S1, X2 and S2, either from neighbouring body models through
 * TwoPointSplineBodyMath or from given vectors. It then calls CalculateCurveForm before
 * FinishInit, because FinishInit needs C1 and C2. GetPosition turns the clamped time into a curve
 * parameter through a slow-down, cruise and speed-up profile, then evaluates the cubic.
 */
using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {

  public class ApolloTwoPointBodyMath : BaseBodyMath {

    double startJD, T;
    Vector3D S1, S2, X1, X2, A, B;
    double C1, C2, C_, T1, T2, acc;

    public ApolloTwoPointBodyMath(IBodyMath parent, IBodyMath from, IBodyMath next, double startJD, double finishJD, double geometry = 1) {
      TwoPointSplineBodyMath.SetStartXS(parent, from, startJD, out X1, out S1);
      TwoPointSplineBodyMath.SetFinishXS(parent, next, finishJD, out X2, out S2);
      CalculateCurveForm(geometry);
      FinishInit(startJD, finishJD);
    }

    public ApolloTwoPointBodyMath(IBodyMath parent, IBodyMath from, Vector3D X2, Vector3D S2, double startJD, double finishJD, double geometry = 1) {
      TwoPointSplineBodyMath.SetStartXS(parent, from, startJD, out X1, out S1);
      this.X2 = X2;
      this.S2 = S2;
      CalculateCurveForm(geometry);
      FinishInit(startJD, finishJD);
    }

    public ApolloTwoPointBodyMath(IBodyMath parent, Vector3D X1, Vector3D S1, IBodyMath next, double startJD, double finishJD, double geometry = 1) {
      this.X1 = X1;
      this.S1 = S1;
      TwoPointSplineBodyMath.SetFinishXS(parent, next, finishJD, out X2, out S2);
      CalculateCurveForm(geometry);
      FinishInit(startJD, finishJD);
    }

    public ApolloTwoPointBodyMath(IBodyMath parent, Vector3D X1, Vector3D S1, IBodyMath next, double startJD, double finishJD, double startCurve, double finishCurve) {
      this.X1 = X1;
      this.S1 = S1;
      TwoPointSplineBodyMath.SetFinishXS(parent, next, finishJD, out X2, out S2);
      CalculateCurveForm(startCurve, finishCurve);
      FinishInit(startJD, finishJD);
    }

    public ApolloTwoPointBodyMath(IBodyMath parent, Vector3D X1, Vector3D S1, Vector3D X2, Vector3D S2, double startJD, double finishJD, double geometry = 1) {
      this.X1 = X1;
      this.S1 = S1;
      this.X2 = X2;
      this.S2 = S2;
      CalculateCurveForm(geometry);
      FinishInit(startJD, finishJD);
    }

    /// <summary>
    /// Scales C1 and C2 so the smaller one becomes 1/geometry. For example, speeds 4 and 2 with
    /// geometry 1 give C1 = 2 and C2 = 1.
    /// </summary>
    void CalculateCurveForm(double geometry) {
      var C1 = S1.magnitude;
      var C2 = S2.magnitude;
      var f = Math.Min(C1, C2) * geometry;
      this.C1 = C1 / f;
      this.C2 = C2 / f;
    }

    void CalculateCurveForm(double startCurve, double finishCurve) {
      var C1 = S1.magnitude;
      var C2 = S2.magnitude;
      this.C1 = C1 / startCurve;
      this.C2 = C2 / finishCurve;
    }

    void FinishInit(double startJD, double finishJD) {
      this.startJD = startJD;
      T = finishJD - startJD;
      C_ = 3 / 4f;
      // acc is chosen so the parameter reaches T at time T: T·C_ + ((C1−C_)² + (C2−C_)²)/(2·acc) =
      // T. For example, C1 = 2 and C2 = 1 give acc = 3.25/T, T1 ≈ 0.385T and T2 ≈ 0.923T.
      acc = ((C1 - C_) * (C1 - C_) + (C2 - C_) * (C2 - C_)) / (2 * T * (1 - C_));
      // Below this acc, the slow-down and speed-up phases would overlap (T1 > T2). C_ is then
      // taken as the smaller root of 2C_² − 4C_ + s = 0, which makes T1 = T2 and still keeps s(T)
      // = T.
      if (acc < (C1 + C2 - 2 * C_) / T) {
        var s = 2 * C1 + 2 * C2 - C1 * C1 - C2 * C2;
        var sq = 16d - 8 * s;
        C_ = 1 - Math.Sqrt(Math.Max(0, sq)) / 4;
        acc = (C1 + C2 - 2 * C_) / T;
      }
      T1 = (C1 - C_) / acc;
      T2 = T - (C2 - C_) / acc;
      // After these divisions both tangents have length f. At the ends ds/dt is C1 and C2, so the
      // original S1 and S2 velocities come back.
      S1 /= C1;
      S2 /= C2;
      // A and B give p(0) = X1, p'(0) = S1, p(T) = X2 and p'(T) = S2 for p(s) = A·s³ + B·s² + S1·s
      // + X1.
      A = (S2 + S1) / (T * T) + 2 * (X1 - X2) / (T * T * T);
      B = 3 * (X2 - X1) / (T * T) - S2 / T - 2 * S1 / T;
      orbitPeriod = 2 * Math.PI * T / Math.Max(0.01, Vector3D.Angle(X1, X2));
      orbitSize = Math.Sqrt(Math.Max(X1.sqrMagnitude, X2.sqrMagnitude));
      curvature = 10000;
      minValidDate = startJD;
      maxValidDate = finishJD;
    }

    public override Vector3D GetPosition(double jd) {
      // Clamping holds the body at X1 before startJD and at X2 after finishJD.
      var t = MathEx.clamp(jd, minValidDate, maxValidDate) - startJD;
      double s;
      if (t < T1) {
        s = C1 * t - acc * t * t / 2;
      } else if (t < T2) {
        s = (C1 + C_) / 2 * T1 + (t - T1) * C_;
      } else {
        s = (C1 + C_) / 2 * T1 + (t - T1) * C_ + acc * (t - T2) * (t - T2) / 2;
      }
      return A * (s * s * s) + B * (s * s) + S1 * s + X1;
    }

  }

}
