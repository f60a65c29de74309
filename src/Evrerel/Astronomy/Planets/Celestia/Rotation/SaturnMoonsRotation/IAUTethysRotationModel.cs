namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Tethys without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUTethysRotationModel : IAUPrecessingRotationModel {
    public IAUTethysRotationModel() : base(40.66, -0.036, 83.52, -0.004, 8.95, 190.6979085) { }
  }
}
