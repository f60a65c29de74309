namespace Evrerel.Astronomy.Planets.Celestia.SaturnMoonsOrbit {
  /// <summary>
  /// Saturnicentric orbit of Enceladus in Saturn's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the TASS theory.
  /// </summary>
  public class EnceladusOrbit : EllipticalOrbit {
    public EnceladusOrbit() : base(236829.6, 0.0047, 0.009, 342.507, 0.076, 199.686, 1.370218, AstroConstants.J2000, false) { }
  }
}
