using System;

using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// Geocentric orbit of the Moon in the J2000 equator frame. A plain version of the lunar theory:
  /// the mean arguments and the largest periodic terms of longitude, latitude and distance, good
  /// to about 0.1° and a few hundred km.
  /// </summary>
  public class LunarOrbit : Orbit {

    public override double getPeriod() {
      return 27.321661;
    }

    public override double getBoundingRadius() {
      return 406700;
    }

    public override Vector3D positionAtTime(double jd) {
      var T = (jd - AstroConstants.J2000) / 36525;
      var k = MathEx.Deg2Rad;
      var L = 218.3164477 + 481267.88123421 * T;
      var D = (297.8501921 + 445267.1114034 * T) * k;
      var M = (357.5291092 + 35999.0502909 * T) * k;
      var Mm = (134.9633964 + 477198.8675055 * T) * k;
      var F = (93.2720950 + 483202.0175233 * T) * k;
      var lon = L + 6.288774 * Math.Sin(Mm) + 1.274027 * Math.Sin(2 * D - Mm) + 0.658314 * Math.Sin(2 * D) +
        0.213618 * Math.Sin(2 * Mm) - 0.185116 * Math.Sin(M) - 0.114332 * Math.Sin(2 * F) +
        0.058793 * Math.Sin(2 * D - 2 * Mm) + 0.057066 * Math.Sin(2 * D - M - Mm) +
        0.053322 * Math.Sin(2 * D + Mm) + 0.045758 * Math.Sin(2 * D - M);
      var lat = 5.128122 * Math.Sin(F) + 0.280602 * Math.Sin(Mm + F) + 0.277693 * Math.Sin(Mm - F) +
        0.173237 * Math.Sin(2 * D - F) + 0.055413 * Math.Sin(2 * D - Mm + F) + 0.046271 * Math.Sin(2 * D - Mm - F);
      var r = 385000.56 - 20905.355 * Math.Cos(Mm) - 3699.111 * Math.Cos(2 * D - Mm) - 2955.968 * Math.Cos(2 * D) -
        569.925 * Math.Cos(2 * Mm) + 48.888 * Math.Cos(M) - 3.149 * Math.Cos(2 * F) +
        246.158 * Math.Cos(2 * D - 2 * Mm) - 152.138 * Math.Cos(2 * D - M - Mm) -
        170.733 * Math.Cos(2 * D + Mm) - 204.586 * Math.Cos(2 * D - M);
      // From the equinox of date back to J2000 by the general precession in longitude.
      lon = (lon - 1.3969713 * T) * k;
      lat *= k;
      var ecliptic = new Vector3D(r * Math.Cos(lat) * Math.Cos(lon), r * Math.Sin(lat), -r * Math.Cos(lat) * Math.Sin(lon));
      return AstroConstants.J2000EquatorFrameRotD * ecliptic;
    }
  }
}
