// Replacement for Zeptomoby.OrbitTools: an Earth satellite's orbit from a two-line element set. Not
// SGP4: the TLE's mean elements move by two-body motion with the secular drift of the node, the
// perigee and the mean anomaly that the Earth's oblateness (J2) causes; drag is left out. Errors grow
// from a few km to tens of km a day from the epoch.
using System;

namespace Zeptomoby.OrbitTools {

  public class Orbit {
    const double Mu = 398600.8;
    const double J2 = 1.082616e-3;

    readonly string noradId;
    readonly double inclination, node, eccentricity, perigee, meanAnomaly;
    readonly double semiMajor, nodeRate, perigeeRate, meanMotion;

    public Orbit(Tle tle) {
      noradId = tle.Line1.Substring(2, 5).Trim();
      var year = (int)Tle.Field(tle.Line1, 19, 20);
      year += year < 57 ? 2000 : 1900;
      Epoch = new JulianDate(JulianDay(year) + Tle.Field(tle.Line1, 21, 32) - 1);
      var k = Math.PI / 180;
      inclination = Tle.Field(tle.Line2, 9, 16) * k;
      node = Tle.Field(tle.Line2, 18, 25) * k;
      eccentricity = Tle.Field(tle.Line2, 27, 33) * 1e-7;
      perigee = Tle.Field(tle.Line2, 35, 42) * k;
      meanAnomaly = Tle.Field(tle.Line2, 44, 51) * k;
      // Revolutions a day to radians a minute.
      var n = Tle.Field(tle.Line2, 53, 63) * 2 * Math.PI / 1440;
      var a = Math.Pow(Mu * 3600 / (n * n), 1.0 / 3);
      var p = a * (1 - eccentricity * eccentricity);
      var j = 1.5 * J2 * (Eci.EarthRadiusKm / p) * (Eci.EarthRadiusKm / p) * n;
      var cosi = Math.Cos(inclination);
      nodeRate = -j * cosi;
      perigeeRate = j * (2 - 2.5 * (1 - cosi * cosi));
      meanMotion = n + j * Math.Sqrt(1 - eccentricity * eccentricity) * (1 - 1.5 * (1 - cosi * cosi));
      semiMajor = a / Eci.EarthRadiusKm;
    }

    /// <summary>
    /// The Julian date of 0h on January 1 of a Gregorian year.
    /// </summary>
    static double JulianDay(int year) {
      var y = year - 1;
      return Math.Floor(365.25 * (y + 4716)) + Math.Floor(30.6001 * 14) + 1 + 2 - y / 100 + y / 400 - 1524.5;
    }

    public JulianDate Epoch { get; private set; }

    public string SatNoradId {
      get { return noradId; }
    }

    public double Eccentricity {
      get { return eccentricity; }
    }

    /// <summary>
    /// Semi-major axis in Earth radii of 6378.135 km.
    /// </summary>
    public double SemiMajor {
      get { return semiMajor; }
    }

    public TimeSpan Period {
      get { return TimeSpan.FromMinutes(2 * Math.PI / meanMotion); }
    }

    /// <summary>
    /// The position a number of minutes after the epoch, in Earth radii.
    /// </summary>
    public Eci getPosition(double minutes) {
      var e = eccentricity;
      var M = meanAnomaly + meanMotion * minutes;
      M -= 2 * Math.PI * Math.Floor(M / (2 * Math.PI));
      var E = M;
      for (int i = 0; i < 30; i++) {
        var dE = (E - e * Math.Sin(E) - M) / (1 - e * Math.Cos(E));
        E -= dE;
        if (Math.Abs(dE) < 1e-13) {
          break;
        }
      }
      var a = semiMajor;
      var xp = a * (Math.Cos(E) - e);
      var yp = a * Math.Sqrt(1 - e * e) * Math.Sin(E);
      var w = perigee + perigeeRate * minutes;
      var o = node + nodeRate * minutes;
      double cw = Math.Cos(w), sw = Math.Sin(w), co = Math.Cos(o), so = Math.Sin(o);
      double ci = Math.Cos(inclination), si = Math.Sin(inclination);
      var x = xp * (cw * co - sw * so * ci) - yp * (sw * co + cw * so * ci);
      var y = xp * (cw * so + sw * co * ci) - yp * (sw * so - cw * co * ci);
      var z = xp * sw * si + yp * cw * si;
      return new Eci(new Vector(x, y, z), Epoch.Date + minutes / 1440);
    }
  }

}
