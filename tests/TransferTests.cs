/*
 * Checks transfer paths that carry a craft around the Earth from one orbit or body to another:
 * merges between satellite orbits, two-point spline transfers and Bezier paths. Each path is
 * sampled through GetPosition. At the ends of the transfer window it is compared with the end
 * bodies' positions relative to the Earth, from Wiring.Relative. In between, Wiring.MaxStep and
 * RadiusRange sample the path for the largest step and for its spread in radius.
 */
using System;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Xunit;

public class TransferTests {

  const double JD = Wiring.JD;

  static SatelliteBodyMath Molniya() {
    return Wiring.Satellite("1 99999U 24001A   24183.50000000  .00000000  00000-0  00000-0 0  9990",
      "2 99999  63.4000 100.0000 7000000 270.0000  30.0000  2.00600000 00000");
  }

  static SatelliteBodyMath Higher() {
    return Wiring.Satellite("1 99998U 24001B   24183.50000000  .00000000  00000-0  00000-0 0  9990",
      "2 99998  10.0000 100.0000 0001000   0.0000   0.0000  11.0000000 00000");
  }

  /// <summary>
  /// Samples the radius every 0.001 day, about 86 s, from from to to inclusive, and returns the
  /// smallest and largest; hi can start at 0 because a magnitude is never negative.
  /// </summary>
  static double[] RadiusRange(IBodyMath body, double from, double to) {
    double lo = double.MaxValue, hi = 0;
    for (var jd = from; jd <= to; jd += 0.001) {
      lo = Math.Min(lo, body.GetPosition(jd).magnitude);
      hi = Math.Max(hi, body.GetPosition(jd).magnitude);
    }
    return new[] { lo, hi };
  }

  [Fact]
  public void MergeFollowsFromThenNextWithoutJumps() {
    var earth = Wiring.Earth;
    var station = Wiring.Station();
    var higher = Higher();
    // The merge follows station until JD + 0.5 and higher from JD + 1.5, so samples just outside
    // the window match those orbits exactly.
    var merge = new MergeEllipseBodyMath(earth, station, higher, JD + 0.5, JD + 1.5);
    Assert.Equal(Wiring.Relative(station, earth, JD + 0.49), merge.GetPosition(JD + 0.49));
    Assert.Equal(Wiring.Relative(higher, earth, JD + 1.51), merge.GetPosition(JD + 1.51));
    // Just before the end, the merged path is within 1e-3 of the target's position.
    Assert.InRange((merge.GetPosition(JD + 1.5 - 1e-6) - Wiring.Relative(higher, earth, JD + 1.5)).magnitude, 0, 1e-3);
    Assert.InRange(Wiring.MaxStep(merge, JD + 0.4, JD + 1.6, 0.0002), 0, 0.04);
    // Between circular orbits the radius rises from one to the other, and no higher than the
    // margin over the top.
    var range = RadiusRange(merge, JD + 0.5, JD + 1.5);
    Assert.InRange(range[0], station.GetPosition(JD + 0.5).magnitude * 0.999, 1.07);
    var top = higher.OrbitSize(JD);
    Assert.InRange(range[1], top * 0.999, top + (top - 1.07) * 0.5);
  }

  [Fact]
  public void MergeIntoAnEccentricOrbitSwingsLikeAnEllipse() {
    var earth = Wiring.Earth;
    var molniya = Molniya();
    var merge = new MergeEllipseBodyMath(earth, Wiring.Station(), molniya, JD + 0.5, JD + 1.5);
    Assert.InRange((merge.GetPosition(JD + 1.5 - 1e-6) - Wiring.Relative(molniya, earth, JD + 1.5)).magnitude, 0, 2e-3);
    Assert.InRange(Wiring.MaxStep(merge, JD + 0.4, JD + 1.6, 0.0002), 0, 0.05);
    var range = RadiusRange(merge, JD + 1, JD + 1.5);
    // Over the second half of the merge, the largest radius is more than three times the smallest.
    Assert.True(range[1] / range[0] > 3, "the radius swings between perigee and apogee");
    // At apogee the sampled radius lies just beyond the mean ellipse, so the size is taken again
    // from the orbit's other side; the path still meets the target.
    var atApogee = new MergeEllipseBodyMath(earth, Wiring.Station(), molniya, JD + 0.5, JD + 1.2);
    Assert.InRange((atApogee.GetPosition(JD + 1.2 - 1e-6) - Wiring.Relative(molniya, earth, JD + 1.2)).magnitude, 0, 2e-3);
  }

  /// <summary>
  /// Finite-difference velocity over dt days; a negative dt samples backwards, so the speed at a
  /// path's end can be taken from inside it.
  /// </summary>
  static Vector3D Speed(IBodyMath body, double jd, double dt) {
    return (body.GetPosition(jd + dt) - body.GetPosition(jd)) / dt;
  }

  [Fact]
  public void TwoPointTransfersMatchBothEndStates() {
    var earth = Wiring.Earth;
    var station = Wiring.Station();
    var moon = PrimaryPlanets.moon;
    Vector3D X1, S1, X2, S2;
    TwoPointSplineBodyMath.SetStartXS(earth, station, JD + 1, out X1, out S1);
    TwoPointSplineBodyMath.SetFinishXS(earth, moon, JD + 4, out X2, out S2);
    Assert.Equal(Wiring.Relative(moon, earth, JD + 4), X2);
    // S1 is in Earth radii per day; multiplied by 6371 km and divided by 86400 s it comes to 7.5
    // to 7.8 km/s.
    Assert.InRange(S1.magnitude * 6371 / 86400, 7.5, 7.8);

    // The five constructors mix bodies and explicit position and speed pairs at either end, some
    // with extra parameters; each must match X1 and S1 at the start and X2 and S2 at the finish.
    foreach (var apollo in new[] {
        new ApolloTwoPointBodyMath(earth, station, moon, JD + 1, JD + 4),
        new ApolloTwoPointBodyMath(earth, station, X2, S2, JD + 1, JD + 4, 0.8),
        new ApolloTwoPointBodyMath(earth, X1, S1, moon, JD + 1, JD + 4),
        new ApolloTwoPointBodyMath(earth, X1, S1, moon, JD + 1, JD + 4, 1.5, 0.5),
        new ApolloTwoPointBodyMath(earth, X1, S1, X2, S2, JD + 1, JD + 4) }) {
      Assert.InRange((apollo.GetPosition(JD + 1) - X1).magnitude, 0, 1e-9);
      Assert.InRange((apollo.GetPosition(JD + 4) - X2).magnitude, 0, 1e-6);
      // Speeds are compared within 0.2% of the end speed's magnitude.
      Assert.InRange((Speed(apollo, JD + 1, 1e-6) - S1).magnitude, 0, S1.magnitude * 2e-3);
      Assert.InRange((Speed(apollo, JD + 4, -1e-6) - S2).magnitude, 0, S2.magnitude * 2e-3);
      // After the finish time the path holds its last position.
      Assert.Equal(apollo.GetPosition(JD + 4), apollo.GetPosition(JD + 5));
    }
  }

  [Fact]
  public void BezierEndsAtBothBodies() {
    var earth = Wiring.Earth;
    var station = Wiring.Station();
    var moon = PrimaryPlanets.moon;
    var bezier = new BezierBodyMath(earth, station, moon, JD + 1, JD + 4, 0.3, 0.3);
    var X1 = Wiring.Relative(station, earth, JD + 1);
    var X2 = Wiring.Relative(moon, earth, JD + 4);
    var before = bezier.GetPosition(JD + 4 - 0.01);
    Assert.InRange((bezier.GetPosition(JD + 1) - X1).magnitude, 0, 1e-9);
    Assert.InRange((bezier.GetPosition(JD + 4) - X2).magnitude, 0, 1e-9);
    // SetLanding changes the path near the end but keeps both endpoints in place.
    bezier.SetLanding(0.5);
    Assert.InRange((bezier.GetPosition(JD + 1) - X1).magnitude, 0, 1e-9);
    Assert.InRange((bezier.GetPosition(JD + 4) - X2).magnitude, 0, 1e-9);
    Assert.NotEqual(before, bezier.GetPosition(JD + 4 - 0.01));
  }
}
