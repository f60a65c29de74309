namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Mimas without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUMimasRotationModel : IAUPrecessingRotationModel {
    public IAUMimasRotationModel() : base(40.66, -0.036, 83.52, -0.004, 333.46, 381.994555) { }
  }
}
