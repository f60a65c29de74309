// Replacement for Zeptomoby.OrbitTools: geodetic latitude and longitude (radians, east positive) and
// altitude above the ellipsoid (km).
namespace Zeptomoby.OrbitTools {

  public class CoordGeo {
    public double Latitude, Longitude, Altitude;

    public CoordGeo(double latitude, double longitude, double altitude) {
      Latitude = latitude;
      Longitude = longitude;
      Altitude = altitude;
    }
  }

}
