namespace Evrerel.Astronomy.Planets.Celestia.Rotation.MarsMoonsRotation {
  /// <summary>
  /// The IAU rotation of Phobos without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUPhobosRotationModel : IAUPrecessingRotationModel {
    public IAUPhobosRotationModel() : base(317.68, -0.108, 52.9, -0.061, 35.06, 1128.844585) { }
  }
}
