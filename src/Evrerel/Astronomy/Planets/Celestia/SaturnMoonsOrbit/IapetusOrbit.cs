namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Iapetus in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class IapetusOrbit : EllipticalOrbit {
    public IapetusOrbit() : base(3460068.2, 0.0283, 8.298, 75.831, 271.606, 201.789, 79.3215, AstroConstants.J2000, false) { }
  }
}
