using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// A reference frame. getOrientation takes J2000 ecliptic coordinates (y to the ecliptic pole)
  /// into the frame's: v = q·v_ecl.
  /// </summary>
  public abstract class ReferenceFrame {
    public abstract QuaternionD getOrientation(double jd);
  }
}
