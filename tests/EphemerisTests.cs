/*
 * Checks the ephemerides against published values. These are the distance ranges of Earth, Moon
 * and Jupiter, a Venus position, moon orbit radii, Mars's pole and period, the Earth's sidereal
 * spin, moon orbit tilts against planet equators, and the Pluto–Charon pair. Positions come in
 * Unity axes and Earth radii. The helpers turn them into ecliptic longitude, latitude and
 * distance.
 */
using System;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Xunit;

public class EphemerisTests {

  const double Km = 6371;

  static double Jd(int y, int mo, int d) {
    // AstroDate converts implicitly to a Julian date.
    return new AstroDate(y, mo, d);
  }

  /// <summary>
  /// Unity axes back to the right-handed ecliptic: (−x, −z, y).
  /// </summary>
  static Vector3D Ecliptic(Vector3D u) {
    return new Vector3D(-u.x, -u.z, u.y);
  }

  static double Longitude(Vector3D ecl) {
    // Remainder brings negative atan2 results into 0 to 360, so −10° reads 350°.
    return MathEx.Remainder(Math.Atan2(ecl.y, ecl.x) * MathEx.Rad2Deg, 360);
  }

  static double Latitude(Vector3D ecl) {
    return Math.Asin(ecl.z / ecl.magnitude) * MathEx.Rad2Deg;
  }

  static void DistanceRange(IBodyMath body, double from, double days, double min, double max) {
    double lo = double.MaxValue, hi = 0;
    // Takes 500 samples across the span, with the end date excluded.
    for (double jd = from; jd < from + days; jd += days / 500) {
      var r = body.GetPosition(jd).magnitude;
      lo = Math.Min(lo, r);
      hi = Math.Max(hi, r);
    }
    Assert.InRange(lo, min, max);
    Assert.InRange(hi, min, max);
    // Both extremes falling within the band would also pass for a distance stuck near one value.
    // Requiring 80% of the width catches that case.
    Assert.True(hi - lo > (max - min) * 0.8, "the distance spans its published range");
  }

  [Fact]
  public void PlanetsAndMoonsMatchPublishedFacts() {
    var au = AstroConstants.AU;
    DistanceRange(PrimaryPlanets.earth, Jd(2024, 1, 1), 366, 0.983 * au, 1.017 * au);
    DistanceRange(PrimaryPlanets.moon, Jd(2024, 1, 1), 400, 356000 / Km, 407000 / Km);
    DistanceRange(PrimaryPlanets.jupiter, Jd(2017, 1, 1), 4333, 4.95 * au, 5.46 * au);

    // Venus on 1992 December 20, 0h TD: L 26.11428° of date, that is 26.212° on the J2000
    // equinox, B −2.62070°, R 0.724603 AU.
    var venus = Ecliptic(PrimaryPlanets.venus.GetPosition(Jd(1992, 12, 20)));
    // The bands are ±1° around the J2000 longitude, ±0.1° in latitude and ±0.001 AU in distance.
    Assert.InRange(Longitude(venus), 25.212, 27.212);
    Assert.InRange(Latitude(venus), -2.72, -2.52);
    Assert.InRange(venus.magnitude / au, 0.7236, 0.7256);

    var io = JupiterMoons.io;
    Assert.InRange(io.GetPosition(Jd(2024, 5, 1)).magnitude * Km, 419000, 424000);
    Assert.Equal(1.769, io.OrbitPeriod(0), 3);
    double titan = 0;
    // Averages Titan's distance over 160 samples 0.1 day apart, 16 days or about one orbit, and
    // compares it with its 1221900 km semi-major axis to within 0.5%.
    for (int i = 0; i < 160; i++) {
      titan += SaturnMoons.titan.GetPosition(Jd(2024, 5, 1) + i * 0.1).magnitude * Km / 160;
    }
    Assert.InRange(titan, 1221900 * 0.995, 1221900 * 1.005);
  }

  [Fact]
  public void MarsPoleFollowsItsRotationModel() {
    // The conjugate orientation turns the body's up axis into the world frame. The frame rotation
    // then takes it to equatorial axes, where right ascension is atan2(−z, x) and declination is
    // asin(y).
    var pole = QuaternionD.Conjugate(PrimaryPlanets.mars.GetEquatorOrientation(AstroConstants.J2000)) * Vector3D.up;
    var equatorial = AstroConstants.J2000EquatorFrameRotD * pole;
    Assert.Equal(317.68, MathEx.Remainder(Math.Atan2(-equatorial.z, equatorial.x) * MathEx.Rad2Deg, 360), 1);
    Assert.Equal(52.89, Math.Asin(equatorial.y) * MathEx.Rad2Deg, 1);
    Assert.Equal(1.025957, PrimaryPlanets.mars.RotationPeriod, 5);
  }

  [Fact]
  public void EarthSpinFollowsSiderealTime() {
    // At 2000 January 1, 12h UT the Greenwich mean sidereal time is 280.46°.
    var jd = AstroConstants.J2000 + 69.184 / 86400;
    var spin = PrimaryPlanets.earth.GetSpin(jd);
    // For a turn about y, w is the cosine of half the angle, so 2·atan2(−y, w) recovers the full
    // angle in degrees.
    Assert.Equal(280.46, MathEx.Remainder(2 * Math.Atan2(-spin.y, spin.w) * MathEx.Rad2Deg, 360), 2);
    var later = PrimaryPlanets.earth.GetSpin(jd + PrimaryPlanets.earth.RotationPeriod);
    // After one rotation period the spin repeats. The y–w dot product is then ±1, since q and −q
    // describe the same rotation.
    Assert.Equal(1, Math.Abs(spin.y * later.y + spin.w * later.w), 6);
  }

  /// <summary>
  /// The orbit normal of a moon, from two positions a little apart, against its planet's pole.
  /// </summary>
  static double OrbitTilt(IBodyMath moon, IBodyMath planet, double jd) {
    // Two positions an eighth of a period apart span the orbit plane, and their cross product is
    // its normal.
    var normal = Vector3D.Cross(Ecliptic(moon.GetPosition(jd)), Ecliptic(moon.GetPosition(jd + moon.OrbitPeriod(jd) / 8)));
    var pole = QuaternionD.Conjugate(planet.GetEquatorOrientation(jd)) * Vector3D.up;
    return Vector3D.Angle(normal, new Vector3D(pole.x, -pole.z, pole.y)) * MathEx.Rad2Deg;
  }

  [Fact]
  public void MoonOrbitsLieInTheirPlanetsEquators() {
    var jd = Jd(2024, 5, 1);
    Assert.InRange(OrbitTilt(MarsMoons.phobos, PrimaryPlanets.mars, jd), 0.5, 1.5);
    Assert.InRange(OrbitTilt(MarsMoons.deimos, PrimaryPlanets.mars, jd), 1.3, 2.3);
    Assert.InRange(OrbitTilt(JupiterMoons.io, PrimaryPlanets.jupiter, jd), 0, 0.5);
    Assert.InRange(OrbitTilt(UranusMoons.miranda, PrimaryPlanets.uranus, jd), 3.8, 4.8);
    // Triton is retrograde.
    Assert.InRange(OrbitTilt(NeptuneMoons.triton, PrimaryPlanets.neptune, jd), 156, 158);

    foreach (var moon in new[] { MarsMoons.deimos, JupiterMoons.callisto, SaturnMoons.hyperion, SaturnMoons.mimas,
        UranusMoons.oberon, NeptuneMoons.nereid, PlutoSystem.charon }) {
      // No listed moon gets farther from its planet than OrbitSize, allowing a relative margin of
      // 1e-6.
      Assert.InRange(moon.GetPosition(jd).magnitude, 0, moon.OrbitSize(jd) * 1.000001);
    }
  }

  [Fact]
  public void PlutoSystemBodiesFaceEachOther() {
    var jd = Jd(2024, 5, 1);
    var pluto = PlutoSystem.pluto.GetPosition(jd);
    var charon = PlutoSystem.charon.GetPosition(jd);
    // With zero digits of precision, the angle only has to round to 180.
    Assert.Equal(180, Vector3D.Angle(pluto, charon) * MathEx.Rad2Deg, 0);
    Assert.InRange((pluto - charon).magnitude * Km, 19400, 19700);
  }
}
