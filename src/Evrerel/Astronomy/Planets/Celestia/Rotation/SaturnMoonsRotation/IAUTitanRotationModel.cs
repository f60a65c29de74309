namespace Evrerel.Astronomy.Planets.Celestia.Rotation.SaturnMoonsRotation {
  /// <summary>
  /// The IAU rotation of Titan without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAUTitanRotationModel : IAUPrecessingRotationModel {
    public IAUTitanRotationModel() : base(39.4827, 0, 83.4279, 0, 186.5855, 22.5769768) { }
  }
}
