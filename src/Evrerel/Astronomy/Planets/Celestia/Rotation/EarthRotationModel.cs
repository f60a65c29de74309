using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation {
  /// <summary>
  /// A plain model of the Earth's rotation: the J2000 equator without nutation, and the prime
  /// meridian at Greenwich mean sidereal time from UT, less the precession of the equinox along
  /// the equator, so that it is measured from the J2000 equinox.
  /// </summary>
  public class EarthRotationModel : RotationModel {

    public override double Period {
      get { return 0.99726957; }
    }

    public override QuaternionD ComputeSpin(double jd) {
      double ut = AstroDate.TDBtoUTC(jd);
      var d = ut - AstroConstants.J2000;
      var T = d / 36525;
      return MeridianSpin(280.46061837 + 360.98564736629 * d + 0.000387933 * T * T - T * T * T / 38710000 - 1.28123 * T);
    }

    public override QuaternionD ComputeEquatorOrientation(double jd) {
      return AstroConstants.J2000EquatorFrameRotD;
    }
  }
}
