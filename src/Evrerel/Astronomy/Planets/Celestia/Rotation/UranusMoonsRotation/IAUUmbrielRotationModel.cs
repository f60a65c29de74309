namespace Evrerel.Astronomy.Planets.Celestia.Rotation.UranusMoonsRotation {
  /// <summary>
  /// The IAU rotation of Umbriel without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUUmbrielRotationModel : IAUPrecessingRotationModel {
    public IAUUmbrielRotationModel() : base(257.43, 0, -15.1, 0, 108.05, -86.8688923) { }
  }
}
