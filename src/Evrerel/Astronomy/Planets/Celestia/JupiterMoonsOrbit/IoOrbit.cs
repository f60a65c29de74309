namespace Evrerel.Astronomy.Planets.Celestia.JupiterMoonsOrbit {
  /// <summary>
  /// Jovicentric orbit of Io in Jupiter's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the E5 theory.
  /// </summary>
  public class IoOrbit : EllipticalOrbit {
    public IoOrbit() : base(420070.6, 0.0041, 0.036, 43.977, 84.129, 342.021, 1.769137786, AstroConstants.J2000, false) { }
  }
}
