using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// A body's rotation. ComputeEquatorOrientation takes the body frame's coordinates into the
  /// equator's (y to the pole); ComputeSpin takes the equator's into body-fixed ones (x to the
  /// prime meridian).
  /// </summary>
  public abstract class RotationModel {
    /// <summary>
    /// Days; negative for a retrograde rotation.
    /// </summary>
    public abstract double Period { get; }

    public abstract QuaternionD ComputeSpin(double jd);

    public abstract QuaternionD ComputeEquatorOrientation(double jd);

    /// <summary>
    /// Reference frame to equator whose pole has the inclination i to the frame's pole and whose
    /// ascending node lies at the angle node, both in degrees: Rx(−i)·Ry(−node).
    /// </summary>
    protected static QuaternionD PoleOrientation(double inclination, double node) {
      return QuaternionD.AngleAxis(-inclination * MathEx.Deg2Rad, Vector3D.right) *
        QuaternionD.AngleAxis(-node * MathEx.Deg2Rad, Vector3D.up);
    }

    /// <summary>
    /// Equator to body axes for the prime meridian at the angle meridian (degrees) from the node.
    /// </summary>
    protected static QuaternionD MeridianSpin(double meridian) {
      return QuaternionD.AngleAxis(-MathEx.Remainder(meridian, 360) * MathEx.Deg2Rad, Vector3D.up);
    }
  }
}
