using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia.Rotation {
  /// <summary>
  /// The IAU form of a rotation, relative to the J2000 equator: the pole at right ascension
  /// ra0 + raRate·T and declination dec0 + decRate·T (T in Julian centuries from J2000), the prime
  /// meridian at w0 + wRate·d (d in days) from the node of the body's equator, all in degrees.
  /// </summary>
  public class IAUPrecessingRotationModel : RotationModel {
    readonly double ra0, raRate, dec0, decRate, w0, wRate;

    public IAUPrecessingRotationModel(double ra0, double raRate, double dec0, double decRate, double w0, double wRate) {
      this.ra0 = ra0;
      this.raRate = raRate;
      this.dec0 = dec0;
      this.decRate = decRate;
      this.w0 = w0;
      this.wRate = wRate;
    }

    public override double Period {
      get { return 360 / wRate; }
    }

    public override QuaternionD ComputeSpin(double jd) {
      return MeridianSpin(w0 + wRate * (jd - AstroConstants.J2000));
    }

    public override QuaternionD ComputeEquatorOrientation(double jd) {
      var T = (jd - AstroConstants.J2000) / 36525;
      // The node of the equator lies 90° east of the pole's right ascension.
      return PoleOrientation(90 - (dec0 + decRate * T), ra0 + raRate * T + 90);
    }
  }
}
