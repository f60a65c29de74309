/*
 * Places a body at a collinear Lagrange point by scaling smallBody's cached position by a factor
 * taken from the mass ratio, optionally adding a per-date deviation. The period is smallBody's
 * period, and the size is smallBody's size times the same factor.
 */
using System;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {

  public class LagrangeBodyMath : BaseBodyMath {

    public static double EarthToSunMassRatio = 3.0032888285434113e-6;
    public GetDeviationDelegate GetDeviation;
    IBodyMath bigBody, smallBody;
    double posCoef;

    public LagrangeBodyMath(IBodyMath bigBody, IBodyMath smallBody, double massRatio, double radiusCorr = 1, int number = 1) {
      this.bigBody = bigBody;
      this.smallBody = smallBody;
      this.posCoef = PosCoef(massRatio, number) * radiusCorr;
    }

    public override Vector3D GetPosition(double jd) {
      // Reads smallBody's Cache, so that cache must be set before the first call.
      var vector = smallBody.Cache.GetPositionFromCache(jd) * posCoef;
      if (GetDeviation != null) {
        vector += GetDeviation(jd);
      }
      return vector;
    }

    public override double OrbitPeriod(double jd) {
      return smallBody.OrbitPeriod(jd);
    }

    public override double OrbitSize(double jd) {
      return smallBody.OrbitSize(jd) * posCoef;
    }

    /// <summary>
    /// With X = m/(1 + m), numbers 1, 2 and 3 give factors of about 0.990, 1.010 and −1.0000013 for
    /// EarthToSunMassRatio.
    /// </summary>
    public static double PosCoef(double massRatio, int number) {
      var X = massRatio / (1 + massRatio);
      if (number == 1) {
        return 1 - Math.Pow(X / 3, 1d / 3d);
      } else if (number == 2) {
        return 1 + Math.Pow(X / 3, 1d / 3d);
      } else if (number == 3) {
        return -(1 + 5 * X / 12);
      }
      return 1;
    }

    public Vector3D LissajoisDeviation(double jd, double fromJD, double period, double amplitude, double phaseDeg = 0, double kY = 1.1, double kZ = 1.3, double cZ = 0.1) {
      // side is the sign of posCoef − 1. For example, it is −1 for the factor 0.990 and +1 for
      // 1.010, so normal points toward one side of smallBody or the other.
      double side = Math.Sign(posCoef - 1);      
      var normal = side * smallBody.GetPosition(jd).normalized;
      var phase = (jd - fromJD) * 2 * Math.PI / period;
      var phaseDPhi = phaseDeg / 180 * Math.PI;
      // x and y trace a loop whose y frequency is scaled by kY, and z adds a cZ-sized term at
      // frequency kZ. At jd = fromJD with phaseDeg 0, the vector is (0, 1, cZ).
      var vector = new Vector3D(-Math.Sin(phase + phaseDPhi), Math.Cos(kY * phase + phaseDPhi), cZ * Math.Cos(kZ * phase));
      return amplitude * (QuaternionD.LookRotation(normal, Vector3D.up) * vector);
    }

    public delegate Vector3D GetDeviationDelegate(double jd);

  }

}
