namespace Evrerel.Astronomy.Planets.Celestia.Rotation.UranusMoonsRotation {
  /// <summary>
  /// The IAU rotation of Ariel without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUArielRotationModel : IAUPrecessingRotationModel {
    public IAUArielRotationModel() : base(257.43, 0, -15.1, 0, 156.22, -142.8356681) { }
  }
}
