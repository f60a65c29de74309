namespace Evrerel.Astronomy.Planets.Celestia.Rotation {
  /// <summary>
  /// The IAU rotation of the Moon without its periodic terms (a plain version): pole and prime
  /// meridian constants, relative to the J2000 equator.
  /// </summary>
  public class IAULunarRotationModel : IAUPrecessingRotationModel {
    public IAULunarRotationModel() : base(269.9949, 0.0031, 66.5392, 0.013, 38.3213, 13.17635815) { }
  }
}
