namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Dione in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class DioneOrbit : EllipticalOrbit {
    public DioneOrbit() : base(376565.7, 0.0022, 0.028, 290.415, 284.315, 322.232, 2.736915, AstroConstants.J2000, false) { }
  }
}
