namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Mimas in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class MimasOrbit : EllipticalOrbit {
    public MimasOrbit() : base(181902.4, 0.0196, 1.574, 173.027, 332.499, 14.848, 0.942421959, AstroConstants.J2000, false) { }
  }
}
