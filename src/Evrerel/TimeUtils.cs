using Evrerel.Astronomy;
using Evrerel.MathLib;
using System;

namespace Evrerel {

  /// <summary>
  /// Набор вспомогательных алгоритмов от обеспечения расчета времени.
  /// </summary>

  public static class TimeUtils {

    /// <summary>
    /// Возвращает текущую юлианскую дату.
    /// </summary>

    public static double GetNowJD() {
      return AstroDate.UTCtoTDB(DateTime.UtcNow);
    }

    /// <summary>
    /// Возвращает текущий час от начала местных суток.
    /// </summary>

    public static int GetNowHour() {
      var now = GetNowJD();
      // E.g. now 0.75 day after local midnight gives hour 18; the cast truncates toward zero.
      return (int)((now - StartOfDay(now)) * 24);
    }

    /// <summary>
    /// Возвращает юлианские сутки с указнным сдвигом в месяцах и годах.
    /// </summary>
    /// <param name="jd">Базовая дата</param>
    /// <param name="years">Сдвиг в годах</param>
    /// <param name="months">Сдвиг в месяцах</param>

    public static double AddRoundInterval(double jd, int years, int months) {
      var date = new AstroDate(jd);
      date.year += years;
      date.month += months;
      // Normalises the month into 1..12 and carries whole years, e.g. month 14 becomes 2 with year
      // + 1, month 0 becomes 12 with year − 1, assuming Remainder returns a non-negative value.
      var dm = MathEx.Remainder(date.month - 1, 12) + 1;
      date.year += (date.month - dm) / 12;
      date.month = dm;
      return (double)date;
    }

    /// <summary>
    /// Перевод юлианских суток в DateTime.
    /// </summary>

    public static DateTime UtcTime(double JD) {
      var date = AstroDate.TDBtoUTC(JD);
      // DateTime cannot hold years before 1, so earlier dates are clamped to year 1.
      if (date.year < 1) {
        date.year = 1;
      }
      // Fractional seconds are dropped.
      return new DateTime(date.year, date.month, date.day, date.hour, date.minute, (int)date.seconds, DateTimeKind.Utc);
    }

    /// <summary>
    /// Начало дня с заданным сдвигом. Сдвиг до -12 (Запад) предыдущего дня и до +12 (Восток) следующего дня
    /// </summary>

    public static double StartOfDay(double JD, double timeShift) {
      // JD days start at noon, so adding 0.5 makes dt the fraction since midnight, in [0, 1).
      var dt = MathEx.Remainder(JD + 0.5, 1);//оставшаяся доля дня
      double dNext = 0;
      //dt - доля дня, dts = dt - timeShift - доля дня со сдвигом, (1 - dt) - остаток со сдвигом
      if (dt < 0.5) { //если доля дня меньше половины, нам нужно выяснить, надо ли взять предыдущий день
        if (dt + timeShift < 0) { //доля дня уйдет в минус, срабатывает предыдущий день
          dNext = -1; //берем предыдущий день
        }
      } else { //доля дня уже больше половины
        if (1 - dt - timeShift < 0) { //доля дня уйдет за пределы следующего дня, берем следующий день
          dNext = 1;
        }
      }
      // Floor of JD + 0.5 minus 0.5 is the JD of UTC midnight before JD.
      var time = Math.Floor(JD + .5) - .5;
      time += -timeShift + dNext;
      return time;
    }

    /// <summary>
    /// Возвращает местное время по юлианской дате.
    /// </summary>

    public static DateTime LocalDate(double JD) {
      DateTime date = UtcTime(JD);
      // The offset is taken for the given moment, so daylight-saving changes are followed.
      date = date.AddHours(LocalZoneHour(JD));
      return date;
    }

    /// <summary>
    /// Начало суток по выбранному часовому поясу.
    /// </summary>

    public static double StartOfDay(double JD) {
      DateTime date = LocalDate(JD);
      // Subtracts the local wall-clock time of day, down to whole seconds, leaving local midnight
      // of the same local day.
      return JD - (date.Hour / 24d + date.Minute / 24d / 60d + date.Second / 24d / 60d / 60d);
    }

    /// <summary>
    /// Начало текущих суток по выбранному часовому поясу.
    /// </summary>

    public static double StartOfToday() {
      return StartOfDay(GetNowJD());
    }

    /// <summary>
    /// Часовой пояс для заданной даты.
    /// </summary>

    public static float LocalZoneHour(double JD) {
      var date = UtcTime(JD);
      // Uses the zone of the machine running the code, not the observer's location.
      var zone = TimeZoneInfo.Local.GetUtcOffset(date);
      // A negative offset keeps both parts negative, e.g. −3:30 gives −3.5.
      return zone.Hours + (float)zone.Minutes / 60;
    }

  }

}
