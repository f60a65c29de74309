namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Titan in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class TitanOrbit : EllipticalOrbit {
    public TitanOrbit() : base(1186680.1, 0.0288, 0.28, 28.06, 180.532, 163.31, 15.945421, AstroConstants.J2000, false) { }
  }
}
