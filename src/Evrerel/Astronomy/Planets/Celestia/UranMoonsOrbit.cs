namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// Orbits of the five major moons of Uranus in its equator frame, index 0 (Miranda) to 4
  /// (Oberon). A plain version: fixed Keplerian mean elements at J2000 instead of the GUST86
  /// theory, good to a degree or two.
  /// </summary>
  public static class UranMoonsOrbit {
    public static Orbit CreateUranianSatelliteOrbit(int index) {
      switch (index) {
        case 0:
          return new EllipticalOrbit(129731.1, 0.0013, 4.338, 326.438, 68.312, 311.33, 1.413479, AstroConstants.J2000, false); // Miranda
        case 1:
          return new EllipticalOrbit(190670.9, 0.0012, 0.041, 22.394, 115.349, 39.481, 2.520379, AstroConstants.J2000, false); // Ariel
        case 2:
          return new EllipticalOrbit(264962.6, 0.0039, 0.128, 33.485, 84.709, 12.469, 4.144177, AstroConstants.J2000, false); // Umbriel
        case 3:
          return new EllipticalOrbit(435820.1, 0.0011, 0.079, 99.771, 284.4, 24.614, 8.705872, AstroConstants.J2000, false); // Titania
        case 4:
          return new EllipticalOrbit(582683.1, 0.0014, 0.068, 279.771, 104.4, 283.088, 13.463239, AstroConstants.J2000, false); // Oberon
        default:
          throw new System.ArgumentOutOfRangeException("index");
      }
    }
  }
}
