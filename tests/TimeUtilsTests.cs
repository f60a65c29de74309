/*
 * Checks the time helpers and calendar conversions on Julian dates in TDB: the current time,
 * local-zone offsets, day starts with and without a shift, month intervals, Gregorian dates far in
 * the past, and unit constants. Jd builds the expected values from AstroDate, so each assertion
 * compares two Julian day numbers.
 */
using System;
using Evrerel;
using Evrerel.Astronomy;
using Xunit;

public class TimeUtilsTests {

  /// <summary>
  /// Converts through AstroDate's implicit conversion to double; with h left at 0 the result is the
  /// date's midnight.
  /// </summary>
  static double Jd(int y, int mo, int d, int h = 0) {
    return new AstroDate(y, mo, d) { hour = h };
  }

  [Fact]
  public void TimeHelpersGiveNowLocalTimeAndDayStarts() {
    var before = DateTime.UtcNow;
    var now = TimeUtils.GetNowJD();
    // TDB runs 69.184 s ahead of UTC.
    var utc = TimeUtils.UtcTime(now);
    // The window allows one second before the reading and five after it, covering the time spent
    // between the calls.
    Assert.InRange((utc - before).TotalSeconds, -1, 5);
    Assert.InRange((now - AstroDate.UTCtoTDB(before)) * 86400, 0, 5);

    var jd = AstroDate.UTCtoTDB(new DateTime(2024, 7, 1, 15, 30, 0, DateTimeKind.Utc));
    var offset = TimeZoneInfo.Local.GetUtcOffset(new DateTime(2024, 7, 1, 15, 30, 0, DateTimeKind.Utc));
    Assert.Equal(offset.TotalHours, TimeUtils.LocalZoneHour(jd), 3);
    // LocalDate is the UTC wall time plus the local offset, with no kind attached.
    Assert.Equal(new DateTime(2024, 7, 1, 15, 30, 0) + offset, TimeUtils.LocalDate(jd));
    var start = TimeUtils.StartOfDay(jd);
    Assert.Equal(TimeUtils.LocalDate(jd).Date, TimeUtils.LocalDate(start));
    Assert.Equal(TimeUtils.StartOfDay(now), TimeUtils.StartOfToday(), 4);
    Assert.InRange(TimeUtils.GetNowHour(), 0, 23);

    // With type 0, a count of 3 adds three months: 15 November 2024 becomes 15 February 2025,
    // across the year end.
    Assert.Equal(Jd(2025, 2, 15), TimeUtils.AddRoundInterval(Jd(2024, 11, 15), 0, 3));
    // A 06:00 time with no shift falls back to that day's midnight.
    Assert.Equal(Jd(2024, 3, 20), TimeUtils.StartOfDay(Jd(2024, 3, 20, 6), 0));
  }

  [Fact]
  public void StartOfDayWithShiftKeepsTheDayAfterMidday() {
    Assert.Equal(Jd(2024, 3, 20), TimeUtils.StartOfDay(Jd(2024, 3, 20, 18), 0));
    // Shifts are fractions of a day: 3 h east is still the 20th, 9 h east already the 21st.
    Assert.Equal(Jd(2024, 3, 20) - 0.125, TimeUtils.StartOfDay(Jd(2024, 3, 20, 18), 0.125));
    Assert.Equal(Jd(2024, 3, 21) - 0.375, TimeUtils.StartOfDay(Jd(2024, 3, 20, 18), 0.375));
    // A negative shift moves the day start later: -0.25 gives 06:00 on the 20th.
    Assert.Equal(Jd(2024, 3, 20) + 0.25, TimeUtils.StartOfDay(Jd(2024, 3, 20, 18), -0.25));
  }

  [Fact]
  public void AddRoundIntervalCarriesYearsBothWays() {
    // Two months back from 15 January crosses into the previous year.
    Assert.Equal(Jd(2023, 11, 15), TimeUtils.AddRoundInterval(Jd(2024, 1, 15), 0, -2));
    Assert.Equal(Jd(2026, 1, 15), TimeUtils.AddRoundInterval(Jd(2024, 1, 15), 1, 12));
    // 31 January plus a month rolls over into March.
    Assert.Equal(Jd(2024, 3, 2), TimeUtils.AddRoundInterval(Jd(2024, 1, 31), 0, 1));
  }

  [Fact]
  public void CalendarConversionIsGregorianBothWays() {
    // YearToJD gives 1 January 00:00 of the year, 2451544.5 for 2000.
    Assert.Equal(2451544.5, AstroConstants.YearToJD(2000));
    Assert.Equal(1721425.5, AstroConstants.YearToJD(1));
    // Year -400 is divisible by 400 and so a leap year in the proleptic Gregorian calendar; the
    // added half minute checks that minutes and seconds survive the round trip.
    var date = new AstroDate(Jd(-400, 2, 29, 13) + 0.5 / 1440);
    Assert.Equal(new[] { -400, 2, 29, 13, 0 }, new[] { date.year, date.month, date.day, date.hour, date.minute });
    Assert.Equal(30, date.seconds, 6);
    // Adding the 69.184 s TDB offset brings UtcTime back to exact UTC midnight; 10 October 1582 is
    // converted as a proleptic Gregorian date even though the 1582 reform skipped it.
    Assert.Equal(new DateTime(1582, 10, 10, 0, 0, 0, DateTimeKind.Utc), TimeUtils.UtcTime(Jd(1582, 10, 10) + 69.184 / 86400));
  }

  [Fact]
  public void ConstantsConvertUnits() {
    Assert.InRange(AstroConstants.AUtoKilometers(1), 149597860, 149597880);
    // Pericenter(a, e) is a(1 - e) in km: 1 AU × 0.5.
    Assert.Equal(0.5 * 149597870.7, AstroConstants.Pericenter(1, 0.5), 3);
  }
}
