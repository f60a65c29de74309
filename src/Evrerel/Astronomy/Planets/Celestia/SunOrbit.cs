using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// The Sun is the origin of the heliocentric scene: its position is always zero. The period is a
  /// year, so that a cache keyed by the period gets a finite step.
  /// </summary>
  public class SunOrbit : Orbit {
    public override double getPeriod() {
      return 365.25;
    }

    public override double getBoundingRadius() {
      return 0;
    }

    public override Vector3D positionAtTime(double jd) {
      return Vector3D.zero;
    }
  }
}
