namespace Evrerel.Astronomy.Planets.Celestia.Rotation.JupiterMoonsRotation {
  /// <summary>
  /// The IAU rotation of Europa without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUEuropaRotationModel : IAUPrecessingRotationModel {
    public IAUEuropaRotationModel() : base(268.08, -0.009, 64.51, 0.003, 36.022, 101.3747235) { }
  }
}
