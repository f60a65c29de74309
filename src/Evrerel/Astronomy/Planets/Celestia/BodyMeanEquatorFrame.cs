using Evrerel.MathLib;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// A body's equator: y to its pole, x to the equator's ascending node.
  /// </summary>
  public class BodyMeanEquatorFrame : ReferenceFrame {
    readonly IBodyMath body;

    public BodyMeanEquatorFrame(IBodyMath body) {
      this.body = body;
    }

    public override QuaternionD getOrientation(double jd) {
      return body.GetEquatorOrientation(jd);
    }
  }
}
