namespace Evrerel.Astronomy.Planets.Celestia.Rotation.JupiterMoonsRotation {
  /// <summary>
  /// The IAU rotation of Io without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUIoRotationModel : IAUPrecessingRotationModel {
    public IAUIoRotationModel() : base(268.05, -0.009, 64.5, 0.003, 200.39, 203.4889538) { }
  }
}
