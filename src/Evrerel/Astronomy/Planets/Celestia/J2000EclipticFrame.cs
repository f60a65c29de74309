using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// The J2000 ecliptic and equinox.
  /// </summary>
  public class J2000EclipticFrame : ReferenceFrame {
    public override QuaternionD getOrientation(double jd) {
      return QuaternionD.identity;
    }
  }
}
