using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// A body's orbit. Positions are in km in the orbit's frame, right-handed with y to its pole:
  /// (x, z, −y) of the usual coordinates with z to the pole.
  /// </summary>
  public abstract class Orbit {
    /// <summary>
    /// Days.
    /// </summary>
    public abstract double getPeriod();

    /// <summary>
    /// The farthest distance from the centre, km.
    /// </summary>
    public abstract double getBoundingRadius();

    public abstract Vector3D positionAtTime(double jd);
  }
}
