namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Dione without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUDioneRotationModel : IAUPrecessingRotationModel {
    public IAUDioneRotationModel() : base(40.66, -0.036, 83.52, -0.004, 357.6, 131.5349316) { }
  }
}
