namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Iapetus without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUIapetusRotationModel : IAUPrecessingRotationModel {
    public IAUIapetusRotationModel() : base(318.16, -3.949, 75.03, -1.143, 355.2, 4.5379572) { }
  }
}
