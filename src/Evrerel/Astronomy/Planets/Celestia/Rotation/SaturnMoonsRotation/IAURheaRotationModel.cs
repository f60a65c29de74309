namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Rhea without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAURheaRotationModel : IAUPrecessingRotationModel {
    public IAURheaRotationModel() : base(40.38, -0.036, 83.55, -0.004, 235.16, 79.6900478) { }
  }
}
