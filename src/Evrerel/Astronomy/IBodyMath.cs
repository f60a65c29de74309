using Evrerel.MathLib;

namespace Evrerel.Astronomy {
  /// <summary>
  /// A model of a body's orbital motion and rotation. Positions are relative to the parent's
  /// centre, in Earth radii and Unity axes.
  /// </summary>
  public interface IBodyMath {
    Vector3D GetPosition(double jd);
    OrbitCache Cache { get; set; }
    double MinValidDate { get; set; }
    double MaxValidDate { get; set; }
    double OrbitPeriod(double jd);
    double OrbitSize(double jd);
    double RotationPeriod { get; }
    QuaternionD GetSpin(double jd);
    QuaternionD GetEquatorOrientation(double jd);
    bool HasRotation();
    bool Validate(double jd);
  }
}
