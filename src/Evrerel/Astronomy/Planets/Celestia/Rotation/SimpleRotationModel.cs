using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation {
  /// <summary>
  /// Uniform rotation about a fixed pole given by right ascension and declination (degrees) on the
  /// J2000 equator, or by longitude and latitude in the body frame when inBodyFrame is set. The
  /// equator is tilted from the frame along the shortest arc, so a pole at the frame's own pole
  /// gives no turn at all; the prime meridian is at 0 at J2000.
  /// </summary>
  public class SimpleRotationModel : RotationModel {
    readonly double period;
    readonly QuaternionD equator;

    public SimpleRotationModel(double poleRA, double poleDec, double period, bool inBodyFrame = false) {
      this.period = period;
      var pole = MathEx.LonLatDegToDecart(poleRA, poleDec);
      // LonLatDegToDecart gives mirrored axes; the frame's own axes have x the other way.
      pole.x = -pole.x;
      if (!inBodyFrame) {
        pole = QuaternionD.Conjugate(AstroConstants.J2000EquatorFrameRotD) * pole;
      }
      equator = QuaternionD.FromToRotation(pole, Vector3D.up);
    }

    public override double Period {
      get { return period; }
    }

    public override QuaternionD ComputeSpin(double jd) {
      return MeridianSpin(360 * (jd - AstroConstants.J2000) / period);
    }

    public override QuaternionD ComputeEquatorOrientation(double jd) {
      return equator;
    }
  }
}
