/*
 * Tests three readers of precomputed tracks: a binary spline file, a spline built from sampled
 * states with start and finish corrections, and a text table of elements read as a chain of
 * osculating ellipses. Each asset is written under the streaming assets folder by WriteAsset, and
 * the reader gets the relative path that WriteAsset returns. The reference JD, the station, wiring
 * a body to its parent, relative positions and the largest step along a track all come from
 * Wiring.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Evrerel.Astronomy;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;
using UnityEngine;
using Xunit;

public class PrecomputedTrackTests {

  const double JD = Wiring.JD;

  /// <summary>
  /// Creates the TestTracks folder before writing. The returned path is relative to the streaming
  /// assets root, because that is the form the readers are given.
  /// </summary>
  static string WriteAsset(string name, byte[] data) {
    var path = Path.Combine(Application.streamingAssetsPath, "TestTracks", name);
    Directory.CreateDirectory(Path.GetDirectoryName(path));
    File.WriteAllBytes(path, data);
    return Path.Combine("TestTracks", name);
  }

  [Fact]
  public void SplineFileIsReadAsPiecewiseCubics() {
    // Two records of JD, period, A, B, S, X in right-handed z-up axes, then the swept angle and the
    // orbit size.
    var values = new List<double> {
      JD, 2, 1e-3, 0, 0, 0, 2e-2, 0, 1, 0, 0, 10, 0, 0,
      JD + 1, 4, 0, 0, 0, 0, 0, 0, 1, 0, 0, 11.021, 1, 0,
      Math.PI, 12 };
    // Each double takes 8 bytes, so the 30 values fill 240 bytes. BlockCopy copies the raw doubles
    // in the machine's byte order.
    var data = new byte[values.Count * 8];
    Buffer.BlockCopy(values.ToArray(), 0, data, 0, data.Length);
    var spline = new SplineBodyMath(WriteAsset("track.bin", data));
    // (x, y, z) becomes Unity's (−x, z, −y).
    var p = spline.GetPosition(JD + 0.5);
    // At JD + 0.5 the first record gives t = 0.5. So x = A.x·0.125 + S.x·0.5 + X.x = 10.500125 and
    // y = B.y·0.25 = 0.005. In Unity axes these become −x and −y.
    Assert.Equal(-(1e-3 * 0.125 + 0.5 + 10), p.x, 12);
    Assert.Equal(0, p.y, 12);
    Assert.Equal(-(2e-2 * 0.25), p.z, 12);
    // Past the last record, that record's cubic is extended. At t = 2 it gives x = 11.021 + 1·2
    // and y = 1, which map to (−13.021, 0, −1).
    Assert.Equal(new Vector3D(-11.021 - 2, 0, -1), spline.GetPosition(JD + 3));
    Assert.Equal(12, spline.OrbitSize(JD));
    // Halfway between periods 2 and 4 gives 3, so periods are interpolated linearly between
    // records. After the last record the period stays at 4.
    Assert.Equal(3, spline.OrbitPeriod(JD + 0.5), 12);
    Assert.Equal(4, spline.OrbitPeriod(JD + 2));
  }

  [Fact]
  public void SplineThroughStatesBlendsIntoNeighbouringTracks() {
    var earth = Wiring.Earth;
    var station = Wiring.Station();
    var jds = new[] { JD, JD + 0.005, JD + 0.01, JD + 0.015 };
    var positions = new Vector3D[4];
    var speeds = new Vector3D[4];
    for (int i = 0; i < 4; i++) {
      positions[i] = station.GetPosition(jds[i]);
      // Speeds are forward differences over 1e-5 day.
      speeds[i] = (station.GetPosition(jds[i] + 1e-5) - positions[i]) / 1e-5;
    }
    var spline = new SplineBodyMath(positions, speeds, jds);
    Wiring.Wire(spline, earth);
    for (int i = 0; i < 3; i++) {
      Assert.InRange((spline.GetPosition(jds[i]) - positions[i]).magnitude, 0, 1e-12);
      // Just before the next record the cubic has reached that record's position, so the pieces
      // join without a jump.
      Assert.InRange((spline.GetPosition(jds[i + 1] - 1e-9) - positions[i + 1]).magnitude, 0, 1e-6);
      // Between the records the cubic keeps to the station's circle.
      var mid = (jds[i] + jds[i + 1]) / 2;
      Assert.InRange((spline.GetPosition(mid) - station.GetPosition(mid)).magnitude, 0, 1e-3);
    }

    // The start is given in absolute coordinates: the Earth's real position plus 0.1 along x.
    var start = earth.Cache.GetRealPositionFromCache(JD) + new Vector3D(0.1, 0, 0);
    spline.StartCorrection(start, JD, 0.005);
    Assert.InRange((spline.GetPosition(JD) + earth.Cache.GetRealPositionFromCache(JD) - start).magnitude, 0, 1e-9);
    // The 0.005-day correction has faded fully by the next record, where the spline again matches
    // the sample exactly.
    Assert.InRange((spline.GetPosition(JD + 0.005) - positions[1]).magnitude, 0, 1e-12);

    var moon = PrimaryPlanets.moon;
    var before = spline.GetPosition(JD + 0.007);
    // The blend covers the last 0.007 day, from JD + 0.008 to JD + 0.015. So JD + 0.007 lies
    // outside it and must stay bit-for-bit unchanged.
    spline.FinishCorrection(moon, JD + 0.015, 0.007);
    Assert.InRange((spline.GetPosition(JD + 0.015) - Wiring.Relative(moon, earth, JD + 0.015)).magnitude, 0, 1e-9);
    Assert.Equal(before, spline.GetPosition(JD + 0.007));
  }

  static string Field(double value) {
    // A field 22 wide plus the ", " separator gives the 24-column spacing of the table.
    return value.ToString("E15", CultureInfo.InvariantCulture).PadLeft(22);
  }

  /// <summary>
  /// A line of the elements table: the JD in 17 columns, the date, then the fields 24 columns apart
  /// from column 51: EC, QR, IN, OM, W, Tp, N, MA, TA, A, AD, PR.
  /// </summary>
  static string ElementsLine(double jd, double e, double i, double node, double w, double ma, double a, double period) {
    // QR and AD are derived from a and e in the same way as the table. Tp, N and TA are written as
    // 0.
    var fields = new[] { e, a * (1 - e), i, node, w, 0, 0, ma, 0, a, a * (1 + e), period };
    var line = jd.ToString("F9", CultureInfo.InvariantCulture) + ", A.D. 2024-Jul-01 00:00:00.0000, ";
    foreach (var f in fields) {
      line += Field(f) + ", ";
    }
    return line;
  }

  [Fact]
  public void OsculatingEllipsesAreBlendedAtTheirEpochs() {
    var text = ElementsLine(JD, 0.2, 2, 30, 40, 10, 1.3, 540) + "\n" +
      ElementsLine(JD + 100, 0.25, 2.5, 31, 42, 80, 1.35, 573) + "\n" +
      ElementsLine(JD + 200, 0.22, 2.2, 30, 41, 150, 1.32, 552) + "\n";
    // A device whose culture writes decimal commas reads the same table.
    var culture = CultureInfo.CurrentCulture;
    // The culture is swapped only while the table is parsed and is restored in finally, so other
    // tests keep their culture.
    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
    MultiEllipseBodyMath multi;
    try {
      multi = new MultiEllipseBodyMath(WriteAsset("elements.txt", System.Text.Encoding.ASCII.GetBytes(text)));
    } finally {
      CultureInfo.CurrentCulture = culture;
    }
    Assert.Equal(JD, multi.FirstJD);
    Assert.Equal(JD + 200, multi.LastJD);
    // MaxEccentricity is the largest of the three rows. At JD + 150 the row in force is the one
    // whose epoch is JD + 100.
    Assert.Equal(0.25, multi.MaxEccentricity);
    Assert.Equal(0.25, multi.Eccentricity(JD + 150));
    Assert.Equal(552, multi.LastOrbit.period);
    // Inclination is stored in radians, and pericenter distance in km: 1.3·(1 − 0.2) = 1.04 AU.
    Assert.Equal(2 * MathEx.Deg2Rad, multi.FirstOrbit.inclination, 12);
    Assert.Equal(1.3 * 0.8 * AstroConstants.KmPerAu, multi.FirstOrbit.pericenterDistance, 3);

    // At the first epoch the position is the first ellipse's, in Unity axes.
    var first = multi.FirstOrbit.positionAtTime(JD) * AstroConstants.EarthRadiusKMInverse;
    Assert.InRange((multi.GetPosition(JD) - new Vector3D(-first.x, first.y, first.z)).magnitude, 0, 1e-6);
    foreach (var epoch in new[] { JD + 100, JD + 200 }) {
      // Just before each later epoch the position is within 1e-3 AU of its value at the epoch, so
      // the hand-over between ellipses makes no jump.
      Assert.InRange((multi.GetPosition(epoch - 1e-4) - multi.GetPosition(epoch)).magnitude, 0, 1e-3 * AstroConstants.AU);
    }
    // Steps of half a day, including 50 days past the last epoch, stay under 0.02 AU.
    Assert.InRange(Wiring.MaxStep(multi, JD, JD + 250, 0.5), 0, 0.02 * AstroConstants.AU);

    // The list constructor takes ellipses already built, together with the ecliptic frame and the
    // Sun.
    var list = new MultiEllipseBodyMath(new List<EllipticalOrbit> { multi.FirstOrbit, multi.LastOrbit }, null, BodyMath.EclipticFrame, PrimaryPlanets.sun);
    Assert.InRange((list.GetPosition(JD) - multi.GetPosition(JD)).magnitude, 0, 1e-6);
    // Past the last orbit's epoch, its eccentricity of 0.22 holds.
    Assert.Equal(0.22, list.Eccentricity(JD + 300));
  }
}
