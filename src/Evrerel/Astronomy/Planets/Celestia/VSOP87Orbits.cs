/*
 * Turns a VSOP87 body name into an orbit object. Each recognised name builds a new PlanetMeanOrbit
 * from two six-entry arrays: the J2000 elements and their rates per Julian century. Both arrays
 * are in the order semi-major axis, eccentricity, inclination, mean longitude, longitude of
 * perihelion and ascending node, and positions come from those elements advanced to each requested
 * date.
 */
using System;

namespace Evrerel.Astronomy.Planets.Celestia {
  /// <summary>
  /// Heliocentric planet orbits by their VSOP87 names. A plain version: each is built from mean
  /// elements and rates (PlanetMeanOrbit), not from the VSOP87 series; "earth" is the Earth–Moon
  /// barycentre's orbit.
  /// </summary>
  public static class VSOP87Orbits {
    public static Orbit CreateVSOP87Orbit(string name) {
      // Names match exactly and case-sensitively, and a null name matches no case, so it falls to
      // the default.
      switch (name) {
        case "vsop87-mercury":
          // The period comes from the mean-longitude rate, for Mercury 36525 · 360 / 149472.67 ≈
          // 87.97 days.
          return new PlanetMeanOrbit(
            new[] { 0.38709927, 0.20563593, 7.00497902, 252.25032350, 77.45779628, 48.33076593 },
            new[] { 0.00000037, 0.00001906, -0.00594749, 149472.67411175, 0.16047689, -0.12534081 });
        case "vsop87-venus":
          return new PlanetMeanOrbit(
            new[] { 0.72333566, 0.00677672, 3.39467605, 181.97909950, 131.60246718, 76.67984255 },
            new[] { 0.00000390, -0.00004107, -0.00078890, 58517.81538729, 0.00268329, -0.27769418 });
        case "vsop87-earth":
          // By the same rule this entry's period is 36525 · 360 / 35999.37 ≈ 365.26 days.
          return new PlanetMeanOrbit(
            new[] { 1.00000261, 0.01671123, -0.00001531, 100.46457166, 102.93768193, 0.00000000 },
            new[] { 0.00000562, -0.00004392, -0.01294668, 35999.37244981, 0.32327364, 0.00000000 });
        case "vsop87-mars":
          return new PlanetMeanOrbit(
            new[] { 1.52371034, 0.09339410, 1.84969142, -4.55343205, -23.94362959, 49.55953891 },
            new[] { 0.00001847, 0.00007882, -0.00813131, 19140.30268499, 0.44441088, -0.29257343 });
        case "vsop87-jupiter":
          return new PlanetMeanOrbit(
            new[] { 5.20288700, 0.04838624, 1.30439695, 34.39644051, 14.72847983, 100.47390909 },
            new[] { -0.00011607, -0.00013253, -0.00183714, 3034.74612775, 0.21252668, 0.20469106 });
        case "vsop87-saturn":
          return new PlanetMeanOrbit(
            new[] { 9.53667594, 0.05386179, 2.48599187, 49.95424423, 92.59887831, 113.66242448 },
            new[] { -0.00125060, -0.00050991, 0.00193609, 1222.49362201, -0.41897216, -0.28867794 });
        case "vsop87-uranus":
          return new PlanetMeanOrbit(
            new[] { 19.18916464, 0.04725744, 0.77263783, 313.23810451, 170.95427630, 74.01692503 },
            new[] { -0.00196176, -0.00004397, -0.00242939, 428.48202785, 0.40805281, 0.04240589 });
        case "vsop87-neptune":
          return new PlanetMeanOrbit(
            new[] { 30.06992276, 0.00859048, 1.77004347, -55.12002969, 44.96476227, 131.78422574 },
            new[] { 0.00026291, 0.00005105, 0.00035372, 218.45945325, -0.32241464, -0.00508664 });
        default:
          // Any other name, including an empty or null one, throws instead of returning an orbit.
          throw new ArgumentException("Unknown VSOP87 orbit: " + name);
      }
    }
  }
}
