namespace Evrerel.Astronomy.Planets.Celestia.Rotation.JupiterMoonsRotation {
  /// <summary>
  /// The IAU rotation of Ganymede without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUGanymedeRotationModel : IAUPrecessingRotationModel {
    public IAUGanymedeRotationModel() : base(268.2, -0.009, 64.57, 0.003, 44.064, 50.3176081) { }
  }
}
