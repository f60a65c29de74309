namespace Evrerel.Astronomy.Planets.Celestia.Rotation.UranusMoonsRotation {
  /// <summary>
  /// The IAU rotation of Titania without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUTitaniaRotationModel : IAUPrecessingRotationModel {
    public IAUTitaniaRotationModel() : base(257.43, 0, -15.1, 0, 77.74, -41.3514316) { }
  }
}
