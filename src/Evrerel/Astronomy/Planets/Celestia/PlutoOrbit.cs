namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// Heliocentric orbit of Pluto on the J2000 ecliptic. A plain version from mean elements and
  /// rates (1800–2050), not from a full theory.
  /// </summary>
  public class PlutoOrbit : PlanetMeanOrbit {
    public PlutoOrbit() : base(
      new[] { 39.48211675, 0.24882730, 17.14001206, 238.92903833, 224.06891629, 110.30393684 },
      new[] { -0.00031596, 0.00005170, 0.00004818, 145.20780515, -0.04062942, -0.01183482 }) { }
  }
}
