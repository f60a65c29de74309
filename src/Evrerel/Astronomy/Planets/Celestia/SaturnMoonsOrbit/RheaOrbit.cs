namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Rhea in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class RheaOrbit : EllipticalOrbit {
    public RheaOrbit() : base(526580.9, 0.001, 0.331, 351.042, 241.619, 179.781, 4.518212, AstroConstants.J2000, false) { }
  }
}
