/*
 * Tests body paths computed from replaceable delegates. It covers an elliptical orbit whose
 * elements come from functions of time, the Sun–Earth Lagrange points with an optional Lissajous
 * deviation, and a halo that circles across the line to its parent. Positions are in Earth radii,
 * so checks in kilometres multiply by 6371. Wiring supplies the epoch JD and a wired Earth.
 */
using System;
using Evrerel.Astronomy;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;
using Xunit;

public class EllipseAndLagrangeTests {

  const double JD = Wiring.JD;

  [Fact]
  public void DynamicEllipseTakesItsElementsFromTheDelegates() {
    var orbit = new EllipticalOrbit(7000, 0.1, 0, 0, 0, 0, 0.1, JD, false);
    var dynamic = new DynamicEllipseBodyMath(orbit, BodyMath.EclipticFrame);
    var p = orbit.positionAtTime(JD + 0.03) * AstroConstants.EarthRadiusKMInverse;
    // The dynamic ellipse negates x relative to the plain orbit and keeps y and z.
    Assert.Equal(new Vector3D(-p.x, p.y, p.z), dynamic.GetPosition(JD + 0.03));

    // At an inclination of π/2, z stays at zero while y carries the out-of-plane motion.
    dynamic.GetInclination = jd => Math.PI / 2;
    Assert.InRange(Math.Abs(dynamic.GetPosition(JD + 0.03).z), 0, 1e-12);
    Assert.True(Math.Abs(dynamic.GetPosition(JD + 0.03).y) > 0.1);

    // The pericentre rises 1000 km a day: each new epoch restarts the orbit at its pericentre,
    // and the periods lengthen by Kepler's third law.
    dynamic.GetPericenter = jd => 7000 + (jd - JD) * 1000;
    // OrbitSize is the apocentre. At JD+1 the pericentre is 8000 km, so with e = 0.1 the
    // semi-major axis is 8000/0.9 and the apocentre is 8000·1.1/0.9 km, shown here in Earth radii.
    Assert.Equal(8000 * 1.1 / 0.9 * AstroConstants.EarthRadiusKMInverse, dynamic.OrbitSize(JD + 1), 12);
    // CalculateDynamicPeriods returns the last epoch it reached, which here is within 0.05 day of
    // the end.
    var last = dynamic.CalculateDynamicPeriods(JD, JD + 1);
    Assert.InRange(last, JD + 0.95, JD + 1.05);
    Assert.Equal(0.1, dynamic.OrbitPeriod(JD), 6);
    // At JD+0.9 the pericentre is 7900 km, so the period lies between those for 7800 and 8000 km,
    // scaled by the 3/2 power from 0.1 day at 7000 km.
    Assert.InRange(dynamic.OrbitPeriod(JD + 0.9), 0.1 * Math.Pow(7.8 / 7, 1.5), 0.1 * Math.Pow(8.0 / 7, 1.5));
    var epoch = dynamic.Epoches[5];
    // At each stored epoch the body sits at the pericentre that the delegate gives for that date.
    Assert.Equal(7000 + (epoch - JD) * 1000, dynamic.GetPosition(epoch).magnitude * 6371, 6);
  }

  [Fact]
  public void LagrangePointsOfSunAndEarth() {
    var earth = Wiring.Earth;
    var sun = PrimaryPlanets.sun;
    var ratio = LagrangeBodyMath.EarthToSunMassRatio;
    var l1 = new LagrangeBodyMath(sun, earth, ratio, 1, 1);
    var l2 = new LagrangeBodyMath(sun, earth, ratio, 1, 2);
    var l3 = new LagrangeBodyMath(sun, earth, ratio, 1, 3);
    var e = earth.Cache.GetPositionFromCache(JD);
    var toL1 = l1.GetPosition(JD) - e;
    Assert.InRange(toL1.magnitude * 6371, 1.47e6, 1.53e6);
    // L1 lies sunward of the Earth, so the offset points opposite the Earth's heliocentric
    // position (angle π). L2 points along it, and L3 lies opposite the Earth across the Sun.
    Assert.Equal(Math.PI, Vector3D.Angle(toL1, e), 9);
    Assert.InRange((l2.GetPosition(JD) - e).magnitude * 6371, 1.48e6, 1.54e6);
    Assert.Equal(0, Vector3D.Angle(l2.GetPosition(JD) - e, e), 9);
    Assert.Equal(Math.PI, Vector3D.Angle(l3.GetPosition(JD), e), 9);

    // A Lissajous deviation lies across the Sun–Earth line but for its small z part.
    l1.GetDeviation = jd => l1.LissajoisDeviation(jd, JD, 180, 40, 30);
    var deviation = l1.GetPosition(JD + 20) - earth.Cache.GetPositionFromCache(JD + 20) * LagrangeBodyMath.PosCoef(ratio, 1);
    // Twenty days into a 180-day cycle is 2π·20/180 radians.
    var phase = 20 * 2 * Math.PI / 180;
    // Along the Sun–Earth line the deviation is −40·0.1·cos(1.3·phase), which is small next to the
    // 40-unit amplitude across the line.
    Assert.Equal(-40 * 0.1 * Math.Cos(1.3 * phase), Vector3D.Dot(deviation, earth.GetPosition(JD + 20).normalized), 6);
    Assert.InRange(deviation.magnitude, 40 * 0.5, 40 * Math.Sqrt(2.01));
  }

  [Fact]
  public void HaloCirclesAcrossTheLineToItsParent() {
    var earth = Wiring.Earth;
    var halo = new HaloBodyMath(earth, JD, 1, 100, 180, 0.5);
    var p = halo.GetPosition(JD + 10);
    Assert.Equal(100, p.magnitude, 9);
    Assert.Equal(0, Vector3D.Dot(p, earth.GetPosition(JD + 10).normalized), 9);

    halo.GetRadius = jd => 200;
    // A centre of 1.01 moves the circle 0.01 of the Earth's heliocentric position away from the
    // Earth. The new radius is measured from there.
    halo.GetCenter = jd => 1.01;
    var centre = earth.GetPosition(JD + 10) * 0.01;
    Assert.Equal(200, (halo.GetPosition(JD + 10) - centre).magnitude, 9);
  }
}
