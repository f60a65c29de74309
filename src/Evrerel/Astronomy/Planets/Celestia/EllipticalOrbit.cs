using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// A Keplerian ellipse. Distances in km, periods in days; angles are stored in radians.
  /// </summary>
  public class EllipticalOrbit : Orbit {
    public double pericenterDistance;
    public double eccentricity;
    public double inclination;
    public double ascendingNode;
    public double argOfPeriapsis;
    public double meanAnomalyAtEpoch;
    public double period;
    public double epoch;
    /// <summary>
    /// Turns the orbit plane into the frame: the node about the pole, then the inclination about
    /// the line of nodes. The argument of periapsis is applied apart from it.
    /// </summary>
    public QuaternionD orbitPlaneRotation;

    /// <summary>
    /// The angles are given in degrees; inDegrees: false has them converted to radians, true
    /// keeps them as given.
    /// </summary>
    public EllipticalOrbit(double orbit, double eccentricity, double inclination, double ascendingNode, double argOfPericenter, double meanAnomaly, double period, double epoch, bool inDegrees) {
      var k = inDegrees ? 1 : MathEx.Deg2Rad;
      pericenterDistance = orbit;
      this.eccentricity = eccentricity;
      this.inclination = inclination * k;
      this.ascendingNode = ascendingNode * k;
      argOfPeriapsis = argOfPericenter * k;
      meanAnomalyAtEpoch = meanAnomaly * k;
      this.period = period;
      this.epoch = epoch;
      RefreshPlaneRotation();
    }

    public EllipticalOrbit(EllipticalOrbit other) {
      pericenterDistance = other.pericenterDistance;
      eccentricity = other.eccentricity;
      inclination = other.inclination;
      ascendingNode = other.ascendingNode;
      argOfPeriapsis = other.argOfPeriapsis;
      meanAnomalyAtEpoch = other.meanAnomalyAtEpoch;
      period = other.period;
      epoch = other.epoch;
      orbitPlaneRotation = other.orbitPlaneRotation;
    }

    public void RefreshPlaneRotation() {
      orbitPlaneRotation = QuaternionD.AngleAxis(ascendingNode, Vector3D.up) * QuaternionD.AngleAxis(inclination, Vector3D.right);
    }

    public override double getPeriod() {
      return period;
    }

    public override double getBoundingRadius() {
      return pericenterDistance * (1 + eccentricity) / (1 - eccentricity);
    }

    public override Vector3D positionAtTime(double jd) {
      var e = eccentricity;
      var a = pericenterDistance / (1 - e);
      var M = MathEx.Remainder(meanAnomalyAtEpoch + 2 * Math.PI * (jd - epoch) / period + Math.PI, 2 * Math.PI) - Math.PI;
      var E = M + e * Math.Sin(M);
      for (int i = 0; i < 50; i++) {
        var dE = (E - e * Math.Sin(E) - M) / (1 - e * Math.Cos(E));
        E -= dE;
        if (Math.Abs(dE) < 1e-14) {
          break;
        }
      }
      var x = a * (Math.Cos(E) - e);
      var y = a * Math.Sqrt(1 - e * e) * Math.Sin(E);
      return orbitPlaneRotation * (QuaternionD.AngleAxis(argOfPeriapsis, Vector3D.up) * new Vector3D(x, 0, -y));
    }
  }
}
