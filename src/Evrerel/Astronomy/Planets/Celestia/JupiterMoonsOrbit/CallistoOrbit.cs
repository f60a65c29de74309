namespace Evrerel.Astronomy.Planets.Celestia.JupiterMoonsOrbit {
  /// <summary>
  /// Jovicentric orbit of Callisto in Jupiter's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the E5 theory.
  /// </summary>
  public class CallistoOrbit : EllipticalOrbit {
    public CallistoOrbit() : base(1868768.0, 0.0074, 0.192, 298.848, 52.643, 181.408, 16.6890184, AstroConstants.J2000, false) { }
  }
}
