using System;

namespace Evrerel.Astronomy {
  /// <summary>
  /// A calendar date and time, converted to and from Julian dates on the same time scale. The
  /// calendar is Gregorian for every date; the year may be zero or negative.
  /// </summary>
  /// <remarks>
  /// A plain version of the time scales: TT − UTC is held at 69.184 s, its value since the leap
  /// second of 2017, and TDB adds its 1.7 ms yearly term to TT.
  /// </remarks>
  public struct AstroDate {
    public int year, month, day, hour, minute;
    public double seconds;

    const double TTminusUTC = 69.184 / 86400;

    public AstroDate(int year, int month, int day) {
      this.year = year;
      this.month = month;
      this.day = day;
      hour = 0;
      minute = 0;
      seconds = 0;
    }

    /// <summary>
    /// Calendar fields of a Julian date, to the nearest millisecond.
    /// </summary>
    public AstroDate(double jd) {
      var z = Math.Floor(jd + 0.5);
      var ms = Math.Round((jd + 0.5 - z) * 86400000);
      if (ms >= 86400000) {
        z += 1;
        ms -= 86400000;
      }
      var alpha = Math.Floor((z - 1867216.25) / 36524.25);
      var b = z + 1 + alpha - Math.Floor(alpha / 4) + 1524;
      var c = Math.Floor((b - 122.1) / 365.25);
      var e = Math.Floor((b - Math.Floor(365.25 * c)) / 30.6001);
      day = (int)(b - Math.Floor(365.25 * c) - Math.Floor(30.6001 * e));
      month = (int)(e < 14 ? e - 1 : e - 13);
      year = (int)(month > 2 ? c - 4716 : c - 4715);
      hour = (int)(ms / 3600000);
      minute = (int)(ms % 3600000 / 60000);
      seconds = ms % 60000 / 1000;
    }

    /// <summary>
    /// The Julian date; a day past the month's end rolls over into the next month.
    /// </summary>
    public static implicit operator double(AstroDate date) {
      int y = date.year, m = date.month;
      if (m <= 2) {
        y -= 1;
        m += 12;
      }
      var a = Math.Floor(y / 100.0);
      var b = 2 - a + Math.Floor(a / 4);
      return Math.Floor(365.25 * (y + 4716)) + Math.Floor(30.6001 * (m + 1)) + date.day + b - 1524.5 +
        (date.hour + (date.minute + date.seconds / 60) / 60) / 24;
    }

    public static double UTCtoTDB(DateTime utc) {
      var jd = 1721425.5 + (double)utc.Ticks / TimeSpan.TicksPerDay + TTminusUTC;
      return jd + TDBminusTT(jd);
    }

    public static AstroDate TDBtoUTC(double jdTdb) {
      return new AstroDate(jdTdb - TDBminusTT(jdTdb) - TTminusUTC);
    }

    static double TDBminusTT(double jd) {
      var g = (357.53 + 0.98560028 * (jd - AstroConstants.J2000)) * Math.PI / 180;
      return (0.001657 * Math.Sin(g) + 0.000014 * Math.Sin(2 * g)) / 86400;
    }
  }
}
