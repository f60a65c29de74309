using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation {
  /// <summary>
  /// Uniform rotation whose pole keeps its inclination while the ascending node turns once every
  /// precessionPeriod days. Angles in degrees.
  /// </summary>
  public class PrecessingRotationModel : UniformRotationModel {
    readonly double inclination, ascendingNode, precessionPeriod;

    public PrecessingRotationModel(double period, double meridianAngle, double epoch, double inclination, double ascendingNode, double precessionPeriod) :
      base(period, meridianAngle, epoch, inclination, ascendingNode) {
      this.inclination = inclination;
      this.ascendingNode = ascendingNode;
      this.precessionPeriod = precessionPeriod;
    }

    public override QuaternionD ComputeEquatorOrientation(double jd) {
      return PoleOrientation(inclination, ascendingNode + 360 * (jd - epoch) / precessionPeriod);
    }
  }
}
