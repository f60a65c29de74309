namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Tethys in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class TethysOrbit : EllipticalOrbit {
    public TethysOrbit() : base(294589.5, 0.0001, 1.091, 259.842, 45.202, 243.367, 1.887802, AstroConstants.J2000, false) { }
  }
}
