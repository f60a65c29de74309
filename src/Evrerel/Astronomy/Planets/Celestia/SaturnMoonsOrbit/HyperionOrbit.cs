namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Hyperion in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class HyperionOrbit : EllipticalOrbit {
    public HyperionOrbit() : base(1466059.6, 0.0232, 0.615, 264.022, 303.178, 86.342, 21.276609, AstroConstants.J2000, false) { }
  }
}
