namespace Evrerel.Astronomy.Planets.Celestia.Rotation.UranusMoonsRotation {
  /// <summary>
  /// The IAU rotation of Oberon without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUOberonRotationModel : IAUPrecessingRotationModel {
    public IAUOberonRotationModel() : base(257.43, 0, -15.1, 0, 6.77, -26.7394932) { }
  }
}
