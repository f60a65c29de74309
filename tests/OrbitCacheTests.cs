/*
 * Tests OrbitCache against direct body positions at random dates, to within 1e-3 Earth radii. It
 * covers a parent position added through a delegate, the Earth's axis orientation, and a point on
 * the equator. Fixed seeds give the same dates on every run.
 */
using System;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Xunit;

public class OrbitCacheTests {

  [Fact]
  public void CacheFollowsTheBodyAndAddsItsParent() {
    var earth = new OrbitCache("earth", PrimaryPlanets.earth, null, true, 1);
    // The moon's cache takes the Earth cache's real-position method as its parent. Real positions
    // are therefore moon-relative plus Earth.
    var moon = new OrbitCache("moon", PrimaryPlanets.moon, earth.GetRealPositionFromCache, true, 1);
    var random = new Random(7);
    for (int i = 0; i < 500; i++) {
      var jd = 2460000 + random.NextDouble() * 60;
      var relative = moon.GetPositionFromCache(jd);
      Assert.InRange((relative - PrimaryPlanets.moon.GetPosition(jd)).magnitude, 0, 1e-3);
      var real = moon.GetRealPositionFromCache(jd);
      Assert.InRange((real - relative - PrimaryPlanets.earth.GetPosition(jd)).magnitude, 0, 1e-3);
    }
    // Mirrored body axes to the world: the Earth's pole leans 23.44° from the ecliptic pole,
    // towards ecliptic longitude 90°, which is Unity's −z.
    var pole = earth.GetLocalRotation(2460000) * Vector3D.up;
    var e = AstroConstants.J2000ObliquityDeg * MathEx.Deg2Rad;
    Assert.InRange((pole - new Vector3D(0, Math.Cos(e), -Math.Sin(e))).magnitude, 0, 1e-6);
  }

  [Fact]
  public void SlowIrregularOrbitStaysWithinTolerance() {
    var pluto = new OrbitCache("pluto", PrimaryPlanets.pluto, null, false, 1);
    var random = new Random(3);
    for (int i = 0; i < 300; i++) {
      // The dates spread over 40000 days, about 110 years.
      var jd = 2440000 + random.NextDouble() * 40000;
      Assert.InRange((pluto.GetPositionFromCache(jd) - PrimaryPlanets.pluto.GetPosition(jd)).magnitude, 0, 1e-3);
    }
  }

  [Fact]
  public void PointOnTheEquatorAtLongitudeZeroFacesTheSunAtNoon() {
    var jd = AstroDate.UTCtoTDB(new DateTime(2024, 3, 20, 12, 0, 0, DateTimeKind.Utc));
    var point = new StationaryBodyMath(PrimaryPlanets.earth, 0, 0, 1);
    // The Earth's position negated points from the Earth to the Sun.
    var sun = -PrimaryPlanets.earth.GetPosition(jd);
    // The equation of time is −7.5 min on that day: 1.9°.
    Assert.InRange(Vector3D.Angle(point.GetPosition(jd), sun) * MathEx.Rad2Deg, 1.5, 2.3);
    Assert.Equal(1, point.GetPosition(jd).magnitude, 9);
    // A stationary point's orbit period is its planet's rotation period.
    Assert.Equal(PrimaryPlanets.earth.RotationPeriod, point.OrbitPeriod(jd));
  }
}
