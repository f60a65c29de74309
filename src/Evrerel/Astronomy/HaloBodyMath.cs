/*
 * Places a body on a circle around a point on the line of parentBody's position. The circle lies
 * across that line and turns with the given period and phase. Optional delegates replace the
 * radius and the centre factor per date.
 */
using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {

  public class HaloBodyMath : BaseBodyMath {

    IBodyMath parentBody;
    double centerCoef, radius, period, phase, epochJD;
    public GetRadiusDelegate GetRadius;
    public GetCenterDelegate GetCenter;

    public HaloBodyMath(IBodyMath parentBody,
      double epochJD,
      double centerCoef,
      double radius,
      double period,
      double phase) {
      this.parentBody = parentBody;
      this.epochJD = epochJD;
      this.centerCoef = centerCoef;
      this.radius = radius;
      this.period = period;
      this.phase = phase;
      orbitPeriod = Math.Abs(period);
      orbitSize = radius;
      minValidDate = parentBody.MinValidDate;
      maxValidDate = parentBody.MaxValidDate;
      curvature = 10000;
    }

    public override Vector3D GetPosition(double jd) {
      var position = parentBody.GetPosition(jd);
      var toGround = QuaternionD.LookRotation(position.normalized, (Vector3D)UnityEngine.Vector3.up);
      // The sign of period sets the direction of travel. At jd = epochJD with phase 0, turn is (0,
      // 1, 0).
      var ang = 2 * Math.PI * (jd - epochJD) / period + phase;
      ang = MathEx.Remainder(ang, 2 * Math.PI);
      var turn = new Vector3D(-Math.Sin(ang), Math.Cos(ang), 0);
      var radius = this.radius;
      if (GetRadius != null) {
        radius = GetRadius(jd);
      }
      var centerCoef = this.centerCoef;
      if (GetCenter != null) {
        centerCoef = GetCenter(jd);
      }
      // Adding parentBody's position to this result gives centerCoef·position plus the circle
      // offset, so centerCoef places the centre along that vector.
      return position * (centerCoef - 1) + toGround * turn * radius;
    }

    public delegate double GetRadiusDelegate(double jd);
    public delegate double GetCenterDelegate(double jd);

  }
}
