namespace Evrerel.Astronomy.Planets.Celestia.JupiterMoonsOrbit {
  /// <summary>
  /// Jovicentric orbit of Europa in Jupiter's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the E5 theory.
  /// </summary>
  public class EuropaOrbit : EllipticalOrbit {
    public EuropaOrbit() : base(664791.7, 0.0094, 0.466, 219.106, 88.97, 171.016, 3.551181041, AstroConstants.J2000, false) { }
  }
}
