namespace Evrerel.Astronomy.Planets.Celestia.Rotation.MarsMoonsRotation {
  /// <summary>
  /// The IAU rotation of Deimos without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUDeimosRotationModel : IAUPrecessingRotationModel {
    public IAUDeimosRotationModel() : base(316.65, -0.108, 53.52, -0.061, 79.41, 285.161897) { }
  }
}
