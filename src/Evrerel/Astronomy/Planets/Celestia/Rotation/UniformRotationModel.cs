using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation {
  /// <summary>
  /// Uniform rotation about a fixed pole, given by its inclination and ascending node (degrees)
  /// in the body frame. The prime meridian is at meridianAngle from the node at epoch.
  /// </summary>
  public class UniformRotationModel : RotationModel {
    protected readonly double period, meridianAngle, epoch;
    readonly QuaternionD equator;

    public UniformRotationModel(double period, double meridianAngle, double epoch, double inclination, double ascendingNode) {
      this.period = period;
      this.meridianAngle = meridianAngle;
      this.epoch = epoch;
      equator = PoleOrientation(inclination, ascendingNode);
    }

    public override double Period {
      get { return period; }
    }

    public override QuaternionD ComputeSpin(double jd) {
      return MeridianSpin(meridianAngle + 360 * (jd - epoch) / period);
    }

    public override QuaternionD ComputeEquatorOrientation(double jd) {
      return equator;
    }
  }
}
