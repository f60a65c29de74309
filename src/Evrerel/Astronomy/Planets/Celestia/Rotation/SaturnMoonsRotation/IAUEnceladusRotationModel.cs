namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Enceladus without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUEnceladusRotationModel : IAUPrecessingRotationModel {
    public IAUEnceladusRotationModel() : base(40.66, -0.036, 83.52, -0.004, 6.32, 262.7318996) { }
  }
}
