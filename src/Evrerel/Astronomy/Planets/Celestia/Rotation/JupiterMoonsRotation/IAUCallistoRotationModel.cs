namespace Evrerel.Astronomy.Planets.Celestia.Rotation.JupiterMoonsRotation {
  /// <summary>
  /// The IAU rotation of Callisto without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUCallistoRotationModel : IAUPrecessingRotationModel {
    public IAUCallistoRotationModel() : base(268.72, -0.009, 64.83, 0.003, 259.51, 21.5710715) { }
  }
}
