using System;

using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// A plain planetary orbit: Keplerian mean elements on the J2000 ecliptic and equinox with their
  /// rates per Julian century (JPL's approximate positions of the major planets, 1800–2050),
  /// standing in for the full VSOP87 series. Errors are arcminutes.
  /// </summary>
  public class PlanetMeanOrbit : Orbit {
    readonly double[] elements, rates;

    /// <summary>
    /// Elements: semi-major axis (AU), eccentricity, inclination, mean longitude, longitude of
    /// perihelion and longitude of the ascending node (degrees).
    /// </summary>
    public PlanetMeanOrbit(double[] elements, double[] rates) {
      this.elements = elements;
      this.rates = rates;
    }

    public override double getPeriod() {
      return 36525 * 360 / rates[3];
    }

    public override double getBoundingRadius() {
      return elements[0] * (1 + elements[1]) * AstroConstants.KmPerAu;
    }

    public override Vector3D positionAtTime(double jd) {
      var T = (jd - AstroConstants.J2000) / 36525;
      var e = new double[6];
      for (int i = 0; i < 6; i++) {
        e[i] = elements[i] + rates[i] * T;
      }
      // The osculating ellipse of the moment, with its epoch at jd.
      var orbit = new EllipticalOrbit(AstroConstants.Pericenter(e[0], e[1]), e[1], e[2], e[5], e[4] - e[5], e[3] - e[4], getPeriod(), jd, false);
      return orbit.positionAtTime(jd);
    }
  }
}
