// Replacement for Zeptomoby.OrbitTools: a position in the Earth-centred inertial frame of date at a
// moment, in Earth radii of 6378.135 km until SetUnitsKm.
using System;

namespace Zeptomoby.OrbitTools {

  public class Eci {
    public const double EarthRadiusKm = 6378.135;
    const double Flattening = 1 / 298.26;

    readonly Vector position;
    readonly double date;
    bool inKm;

    public Eci(Vector position, double date) {
      this.position = position;
      this.date = date;
    }

    public Vector Position {
      get { return position; }
    }

    public void SetUnitsKm() {
      if (!inKm) {
        position.Mul(EarthRadiusKm);
        inKm = true;
      }
    }

    /// <summary>
    /// The point below, on the ellipsoid turning with the Earth's mean sidereal time.
    /// </summary>
    public CoordGeo toGeo() {
      var k = inKm ? 1 : EarthRadiusKm;
      double x = position.X * k, y = position.Y * k, z = position.Z * k;
      var d = date - 2451545.0;
      var gmst = (280.46061837 + 360.98564736629 * d) * Math.PI / 180;
      var lon = Math.Atan2(y, x) - gmst;
      lon -= 2 * Math.PI * Math.Floor((lon + Math.PI) / (2 * Math.PI));
      var r = Math.Sqrt(x * x + y * y);
      var e2 = Flattening * (2 - Flattening);
      var lat = Math.Atan2(z, r);
      double c = 1;
      for (int i = 0; i < 10; i++) {
        c = 1 / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
        lat = Math.Atan2(z + EarthRadiusKm * c * e2 * Math.Sin(lat), r);
      }
      return new CoordGeo(lat, lon, r / Math.Cos(lat) - EarthRadiusKm * c);
    }
  }

}
