namespace Evrerel.Astronomy.Planets.Celestia.JupiterMoonsOrbit {
  /// <summary>
  /// Jovicentric orbit of Ganymede in Jupiter's equator frame. A plain version: fixed Keplerian
  /// mean elements at J2000 instead of the E5 theory.
  /// </summary>
  public class GanymedeOrbit : EllipticalOrbit {
    public GanymedeOrbit() : base(1069008.5, 0.0013, 0.177, 63.552, 192.417, 317.54, 7.15455296, AstroConstants.J2000, false) { }
  }
}
