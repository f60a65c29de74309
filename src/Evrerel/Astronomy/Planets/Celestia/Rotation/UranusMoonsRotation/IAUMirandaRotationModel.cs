namespace Evrerel.Astronomy.Planets.Celestia.Rotation.UranusMoonsRotation {
  /// <summary>
  /// The IAU rotation of Miranda without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUMirandaRotationModel : IAUPrecessingRotationModel {
    public IAUMirandaRotationModel() : base(257.43, 0, -15.08, 0, 30.7, -254.6906892) { }
  }
}
