/*
 * Tests SatelliteBodyMath using the station from Wiring: its height, latitude and period over a
 * fifth of a day and far past its epoch, and how a later element set replaces the earlier one from
 * that set's epoch.
 */
using System;
using System.Collections.Generic;
using Evrerel.Astronomy;
using Zeptomoby.OrbitTools;
using Xunit;

public class SatelliteTests {

  const double JD = Wiring.JD;

  [Fact]
  public void StationFromItsElementsCirclesAtItsHeight() {
    var station = Wiring.Station();
    Assert.Equal("25544", station.NoradId);
    Assert.Equal(0.0005, station.Eccentricity, 12);
    Assert.InRange(station.OrbitPeriod(JD) * 1440, 92.2, 93.2);
    double maxLatitude = 0;
    // 200 samples, one every 0.001 day.
    for (var jd = JD; jd < JD + 0.2; jd += 0.001) {
      // Positions are in Earth radii, so subtracting 1 and multiplying by 6371 gives the height in
      // km.
      Assert.InRange((station.GetPosition(jd).magnitude - 1) * 6371, 400, 430);
      var geo = station.GetCoordGeo(jd);
      Assert.InRange(geo.Altitude, 400, 435);
      maxLatitude = Math.Max(maxLatitude, Math.Abs(geo.Latitude) * 180 / Math.PI);
    }
    // The ground track can't reach beyond the 51.64-degree inclination by more than 0.2 degrees.
    Assert.InRange(maxLatitude, 51.0, 51.64 + 0.2);
    // Over a year after the epoch the track is looped period by period, its drift spread over
    // each period.
    Assert.InRange((station.GetPosition(JD + 400).magnitude - 1) * 6371, 400, 440);
  }

  [Fact]
  public void LaterElementSetsTakeOverFromTheirEpochs() {
    var station = Wiring.Station();
    var later = new Orbit(new Tle("1 25544U 98067A   24185.50000000  .00016717  00000-0  30470-3 0  9990",
      "2 25544  51.6400 190.0000 0005000  90.0000 100.0000 15.50000000 00000"));
    var before = station.GetPosition(JD + 1.5);
    // An empty list leaves the track unchanged.
    station.AddTles(new List<Orbit>());
    Assert.Equal(before, station.GetPosition(JD + 1.5));
    station.AddTles(new List<Orbit> { later });
    // After the later set is added, the position at JD + 1.5 is exactly that set's own.
    Assert.Equal(new SatelliteBodyMath(later).GetPosition(JD + 1.5), station.GetPosition(JD + 1.5));
    Assert.NotEqual(before, station.GetPosition(JD + 1.5));
    Assert.Equal(new SatelliteBodyMath(later).GetCoordGeo(JD + 1.5).Longitude, station.GetCoordGeo(JD + 1.5).Longitude);
    // The valid range then starts at JD + 1.
    Assert.Equal(JD + 1, station.MinValidDate, 6);
  }
}
