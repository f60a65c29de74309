/*
 * Tests RiseSetCalculator with altitude functions built either from the Sun's direction at a place
 * on the Earth or from closed-form curves. Times are TDB Julian dates converted from UTC, and a
 * difference in days times 1440 gives minutes for the tolerances. The last test changes the
 * process TZ variable and clears the TimeZoneInfo cache so the local-day helpers follow it, then
 * restores both in finally.
 */
using System;
using Evrerel;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Xunit;

public class RiseSetCalculatorTests {

  /// <summary>
  /// The Sun's altitude in degrees seen from a place on the Earth.
  /// </summary>
  static RiseSetCalculator.AltitudeAngleHandler SunAltitude(double latitude, double longitude) {
    var place = new StationaryBodyMath(PrimaryPlanets.earth, latitude, longitude, 1);
    return jd => {
      var up = place.GetPosition(jd);
      // The place's position relative to the Earth is its up direction. The negated Earth position
      // minus up points from the place to the origin of the Earth's position frame, and 90 degrees
      // minus the angle between the two is the altitude.
      return 90 - Vector3D.Angle(up, -PrimaryPlanets.earth.GetPosition(jd) - up) * MathEx.Rad2Deg;
    };
  }

  static double Utc(int y, int mo, int d, int h = 0, int mi = 0) {
    // Converts a UTC clock time into a TDB Julian date.
    return AstroDate.UTCtoTDB(new DateTime(y, mo, d, h, mi, 0, DateTimeKind.Utc));
  }

  [Fact]
  public void SunriseAndSunsetInLondonAtMidsummer() {
    // Published: sunrise 04:43, sunset 21:21 BST on 20 June 2024.
    var london = SunAltitude(51.5074, -0.1278);
    // The 0.833-degree threshold is the usual one for sunrise and sunset. The set is then searched
    // starting from the rise found.
    var rise = RiseSetCalculator.RiseTime(Utc(2024, 6, 20), london, 0.833);
    var set = RiseSetCalculator.SetAfterRiseTime(Utc(2024, 6, 20), rise, london, 0.833);
    // BST is UTC+1, so the published 04:43 and 21:21 become 03:43 and 20:21 UTC.
    Assert.InRange((rise - Utc(2024, 6, 20, 3, 43)) * 1440, -3, 3);
    Assert.InRange((set - Utc(2024, 6, 20, 20, 21)) * 1440, -3, 3);
    var noon = RiseSetCalculator.MaximalRiseTime(Utc(2024, 6, 20), london);
    Assert.InRange((noon - Utc(2024, 6, 20, 12, 2)) * 1440, -3, 3);
    // About 90 − 51.5 + 23.4 ≈ 61.9 degrees at midsummer noon.
    Assert.InRange(RiseSetCalculator.MaximalRiseAngle(Utc(2024, 6, 20), london), 61.5, 62.5);
  }

  [Fact]
  public void TransitIsSoughtWithinTheInterval() {
    // A body on the meridian at noon: the upper culmination then, the lower one at midnight.
    var noon = Utc(2024, 6, 20, 12);
    // The cosine peaks at noon and bottoms out half a day later, while the longitude gains 360
    // degrees a day.
    RiseSetCalculator.AltitudeAngleHandler altitude = jd => Math.Cos(2 * Math.PI * (jd - noon));
    RiseSetCalculator.ObjectLongitudeHandle longitude = jd => (jd - noon) * 360;
    Assert.InRange((RiseSetCalculator.TransitTime(noon - 0.4, noon + 0.4, 0, altitude, longitude) - noon) * 1440, -1, 1);
    // Over the night before, only the lower culmination lies in the interval.
    Assert.InRange((RiseSetCalculator.TransitTime(noon - 0.9, noon - 0.1, 0, altitude, longitude) - (noon - 0.5)) * 1440, -1, 1);
  }

  [Fact]
  public void NoSunriseInPolarNight() {
    var tromso = SunAltitude(69.65, 18.96);
    // With no rise found, 0 is returned. A set searched with rise 0 also gives 0.
    Assert.Equal(0, RiseSetCalculator.RiseTime(Utc(2024, 12, 21), tromso, 0.833));
    Assert.Equal(0, RiseSetCalculator.SetAfterRiseTime(Utc(2024, 12, 21), 0, tromso, 0.833));
  }

  [Fact]
  public void LocalDayFollowsTheMachinesZone() {
    var zone = Environment.GetEnvironmentVariable("TZ");
    try {
      Environment.SetEnvironmentVariable("TZ", "Europe/London");
      TimeZoneInfo.ClearCachedData();
      var afternoon = Utc(2024, 7, 1, 15, 30);
      // London in July is on BST, so the offset is 1 hour and 15:30 UTC reads as 16:30 local.
      Assert.Equal(1, TimeUtils.LocalZoneHour(afternoon));
      Assert.Equal(new DateTime(2024, 7, 1, 16, 30, 0), TimeUtils.LocalDate(afternoon));
      // 23:30 UTC on 1 July is 00:30 local on 2 July, so that local day starts at 23:00 UTC on 1
      // July.
      Assert.Equal(Utc(2024, 7, 1, 23), TimeUtils.StartOfDay(Utc(2024, 7, 1, 23, 30)), 5);

      // 10:00 local on 21 December in Sydney (UTC+11): the day is the 21st, sunrise before sunset.
      Environment.SetEnvironmentVariable("TZ", "Australia/Sydney");
      TimeZoneInfo.ClearCachedData();
      var sydney = SunAltitude(-33.8688, 151.2093);
      // 23:00 UTC on 20 December is 10:00 on the 21st in Sydney. The expected rise, 18:41 UTC, is
      // 05:41 local, and the set, 09:05 UTC on the 21st, is 20:05 local.
      var rise = RiseSetCalculator.RiseDayTime(Utc(2024, 12, 20, 23), sydney, 0.833);
      var set = RiseSetCalculator.SetAfterRiseDayTime(Utc(2024, 12, 20, 23), rise, sydney, 0.833);
      Assert.InRange((rise - Utc(2024, 12, 20, 18, 41)) * 1440, -3, 3);
      Assert.InRange((set - Utc(2024, 12, 21, 9, 5)) * 1440, -3, 3);
    } finally {
      Environment.SetEnvironmentVariable("TZ", zone);
      TimeZoneInfo.ClearCachedData();
    }
  }
}
