using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// The J2000 equator and equinox: the ecliptic turned by the obliquity.
  /// </summary>
  public class J2000EquatorFrame : ReferenceFrame {
    public override QuaternionD getOrientation(double jd) {
      return AstroConstants.J2000EquatorFrameRotD;
    }
  }
}
