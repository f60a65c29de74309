using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {

  /// <summary>
  /// Алгоритмы расчета времен восхода и захода светила на основе
  /// <see cref="IBodyMath">математической модели</see> орбитального движения.
  /// Для расчета используется поправочный угол высоты над горизонтом.
  /// </summary>
  /// <remarks>
  /// Подобный алгоритм рассчета не критичен к точности моделей орбитального
  /// движения, на которых строитсья расчет, и позволяет построить как алгоритмы
  /// учитывающие паралакс, так и не учитывающие его.
  /// </remarks>
  public static class RiseSetCalculator {

    /// <summary>
    /// Расчет времени восхода на основе заданных функций орбитального движения
    /// и непрерывной функции высоты над горизонтом.
    /// </summary>
    /// <remarks>
    /// В расчете используется функция с рекурсивно раздробленным шагом.
    /// </remarks>
    /// <param name="fromJD">Начало отрезка поиска времени</param>
    /// <param name="toJD">Конец отрезка поиска времени</param>
    /// <param name="altitudeAngle">Функция высоты над горизонтом</param>
    /// <param name="correctionAngle">Поправочный коэффициент</param>
    /// <returns>Время восхода в среднесолнечных сутках от J2000</returns>

    public static double RiseTime(double fromJD, double toJD, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      // Sign 1 searches for the altitude turning positive, so the result is the first moment on
      // the interval where the body climbs past the corrected horizon; 0 means no rise was found.
      return CrossZeroTime(1, fromJD, toJD, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Расчет времени восхода на основе заданных функций орбитального движения
    /// и непрерывной функции высоты над горизонтом. Для поиска берется интервал
    /// в 1 сутки.
    /// </summary>
    /// <remarks>
    /// В расчете используется функция с рекурсивно раздробленным шагом.
    /// </remarks>
    /// <param name="fromJD">Начало интервала поиска</param>
    /// <param name="altitudeAngle">Функция высоты над горизонтом</param>
    /// <param name="correctionAngle">Поправочный угол</param>
    /// <seealso cref="RiseDayTime"/>
    /// <returns>Время восхода в среднесолнечных сутках от J2000</returns>

    public static double RiseTime(double fromJD, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      // The search window is exactly one day from fromJD, not from midnight, so a rise just before
      // fromJD is not found and the next one may be returned.
      return RiseTime(fromJD, fromJD + 1, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Расчет времени восхода на основе заданных функций орбитального движения
    /// и непрерывной функции высоты над горизонтом. За начало отсчета времени
    /// берется 00:00 дня наблюдения. Для поиска берется интервал в 1 сутки
    /// </summary>
    /// <remarks>
    /// В расчете используется функция с рекурсивно раздробленным шагом.
    /// </remarks>
    /// <param name="fromJD">Момент в дне наблюдения</param>
    /// <param name="altitudeAngle">Функция высоты над горизонтом</param>
    /// <param name="correctionAngle">Поправочный угол</param>
    /// <seealso cref="RiseTime"/>
    /// <returns>Время восхода в среднесолнечных сутках от J2000</returns>

    public static double RiseDayTime(double fromJD, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      // Snapping to local midnight first keeps the one-day window aligned with the observer's
      // calendar day.
      fromJD = TimeUtils.StartOfDay(fromJD);
      return RiseTime(fromJD, fromJD + 1, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Расчет времени захода на основе заданных функций орбитального движения
    /// и непрерывной функции высоты над горизонтом.
    /// </summary>
    /// <remarks>
    /// В расчете используется функция с рекурсивно раздробленным шагом.
    /// </remarks>
    /// <param name="fromJD">Начало отрезка поиска времени</param>
    /// <param name="toJD">Конец отрезка поиска времени</param>
    /// <param name="altitudeAngle">Функция высоты над горизонтом</param>
    /// <param name="correctionAngle">Поправочный коэффициент</param>
    /// <returns>Время захода в среднесолнечных сутках от J2000</returns>

    public static double SetTime(double fromJD, double toJD, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      return CrossZeroTime(-1, fromJD, toJD, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Расчет времени захода на основе заданных функций орбитального движения
    /// и непрерывной функции высоты над горизонтом. Для поиска берется интервал
    /// в 1 сутки.
    /// </summary>
    /// <remarks>
    /// В расчете используется функция с рекурсивно раздробленным шагом.
    /// </remarks>
    /// <param name="fromJD">Начало интервала поиска</param>
    /// <param name="altitudeAngle">Функция высоты над горизонтом</param>
    /// <param name="correctionAngle">Поправочный угол</param>
    /// <seealso cref="SetDayTime"/>
    /// <returns>Время захода в среднесолнечных сутках от J2000</returns>

    public static double SetTime(double fromJD, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      return SetTime(fromJD, fromJD + 1, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Расчет времени захода на основе заданных функций орбитального движения
    /// и непрерывной функции высоты над горизонтом. За начало отсчета времени
    /// берется 00:00 дня наблюдения. Для поиска берется интервал в 1 сутки.
    /// </summary>
    /// <remarks>
    /// В расчете используется функция с рекурсивно раздробленным шагом.
    /// </remarks>
    /// <param name="fromJD">Момент в дне наблюдения</param>
    /// <param name="altitudeAngle">Функция высоты над горизонтом</param>
    /// <param name="correctionAngle">Поправочный угол</param>
    /// <seealso cref="SetTime"/>
    /// <returns>Время захода в среднесолнечных сутках от J2000</returns>

    public static double SetDayTime(double fromJD, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      fromJD = TimeUtils.StartOfDay(fromJD);
      return SetTime(fromJD, fromJD + 1, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Время захода после заданного времени восхода. Если восход не найден,
    /// ищется любой заход на интервале.
    /// </summary>

    public static double SetAfterRiseTime(double fromJD, double toJD, double riseTime, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      // A zero rise time means "not given", so the rise is searched on the same interval first.
      if (riseTime == 0) {
        riseTime = CrossZeroTime(1, fromJD, toJD, altitudeAngle, correctionAngle);
      }
      // With no rise on the interval (body always up or always down), any set on the interval is
      // returned, which may itself be 0.
      if (riseTime == 0) {
        return CrossZeroTime(-1, fromJD, toJD, altitudeAngle, correctionAngle);
      }
      // The set is searched only after the rise so that a set earlier in the day than the rise is
      // skipped.
      double t = CrossZeroTime(-1, riseTime, toJD, altitudeAngle, correctionAngle);
      // If no set follows the rise before toJD, the search falls back to any set on the whole
      // interval.
      if (t == 0) {
        return CrossZeroTime(-1, fromJD, toJD, altitudeAngle, correctionAngle);
      }
      return t;
    }

    public static double SetAfterRiseTime(double fromJD, double riseTime, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      return SetAfterRiseTime(fromJD, fromJD + 1, riseTime, altitudeAngle, correctionAngle);
    }

    public static double SetAfterRiseDayTime(double fromJD, double riseTime, AltitudeAngleHandler altitudeAngle, double correctionAngle = 0) {
      fromJD = TimeUtils.StartOfDay(fromJD);
      return SetAfterRiseTime(fromJD, fromJD + 1, riseTime, altitudeAngle, correctionAngle);
    }

    /// <summary>
    /// Рекурсивный поиск пересечения с нулевой отметкой. Сначала выбирается
    /// максимальный интервал, затем он дробится до тех пор, пока не будет
    /// достигнута заданная точность.
    /// </summary>
    /// <param name="sign">Знак высоты после пересечения: 1 - восход, -1 - заход</param>
    /// <param name="fromJD">Начало интервала</param>
    /// <param name="toJD">Конец интервала</param>
    /// <param name="altitudeAngle">Математическая модель высоты</param>
    /// <param name="correctionAngle">Корректировочный угол</param>

    static double CrossZeroTime(int sign, double fromJD, double toJD, AltitudeAngleHandler altitudeAngle, double correctionAngle) {
      // The search narrows in four passes; each pass scans the bracket from the previous one with
      // a step eight times finer.
      double start = fromJD;
      double end = toJD;
      // Spans longer than one day are stepped as if one day long, so a longer interval is scanned
      // with the same step but more samples.
      var span = Math.Min(1, toJD - fromJD);
      // For a one-day span the steps are about 28.8 min, 3.6 min, 27 s and 3.4 s, so the final
      // midpoint is within roughly 2 s.
      var spans = new[] { span / 50, span / 400, span / 3200, span / 25600 };
      foreach (var s in spans) {
        // Scanning one step past end lets the last sample, clamped to end, be tested even when the
        // step does not divide the bracket evenly.
        double myEnd = end + s;
        int? prev = null;
        double JD, value;
        for (JD = start; JD < myEnd; JD += s) {
          value = Math.Min(JD, end);
          var next = Math.Sign(altitudeAngle(value) + correctionAngle);
          // Only a change from a sign other than sign to sign counts; zero altitude is its own
          // sign, so touching the horizon without crossing is not taken as a crossing.
          if (prev != null && prev != sign && next == sign) {
            start = JD - s;
            end = JD;
            break;
          }
          prev = next;
        }
        // When the scan finds no sign change, the crossing may lie between samples near an
        // extremum, so the highest point of the bracket is tried as the far end.
        if (JD >= myEnd) {
          var maxR = MaximalRiseTime(sign, start, end, altitudeAngle);
          // This needs the start on the wrong side and the extremum on the right side; otherwise
          // no crossing exists and 0 is returned.
          if (Math.Sign(altitudeAngle(start) + correctionAngle) != sign &&
            Math.Sign(altitudeAngle(maxR) + correctionAngle) == sign) {
            start = Math.Max(maxR - s, start);
            end = Math.Min(maxR, end);
          } else {
            return 0;
          }
        }
      }
      // Zero doubles as "not found", so a real crossing exactly at JD 0 cannot be told apart from
      // failure.
      return (start + end) / 2;
    }

    /// <summary>
    /// Время наиболее высокой точки на интервале.
    /// </summary>
    /// <remarks>
    /// Для расчет необходимо использование похожего по устройству код.
    /// Метод не предаеться к объединению, из-за существенных различий точности
    /// поиска и размера рассматриваемого отрезка.
    /// </remarks>

    public static double MaximalRiseTime(double fromJD, double toJD, AltitudeAngleHandler altitudeAngle) {
      // Sign 1 looks for the maximum of the altitude.
      return MaximalRiseTime(1, fromJD, toJD, altitudeAngle);
    }

    /// <summary>
    /// Время наиболее высокой точки на интервале.
    /// </summary>
    /// <remarks>
    /// Для расчет необходимо использование похожего по устройству код.
    /// Метод не предаеться к объединению, из-за существенных различий точности
    /// поиска и размера рассматриваемого отрезка.
    /// </remarks>

    public static double MaximalRiseTime(double fromJD, AltitudeAngleHandler altitudeAngle) {
      return MaximalRiseTime(fromJD, fromJD + 1, altitudeAngle);
    }

    /// <summary>
    /// Время наиболее высокой точки в течение суток наблюдения.
    /// </summary>
    /// <remarks>
    /// Для расчет необходимо использование похожего по устройству код.
    /// Метод не предаеться к объединению, из-за существенных различий точности
    /// поиска и размера рассматриваемого отрезка.
    /// </remarks>

    public static double MaximalRiseDayTime(double fromJD, AltitudeAngleHandler altitudeAngle) {
      fromJD = TimeUtils.StartOfDay(fromJD);
      return MaximalRiseTime(fromJD, altitudeAngle);
    }

    /// <summary>
    /// Время наиболее высокой точки на интервале.
    /// </summary>
    /// <remarks>
    /// Поиск выполняется путем рекурсивного уменьшения интервала.
    /// </remarks>
    /// <param name="sign">Знак: 1 - поиск максимума, -1 - поиск минимума</param>
    /// <param name="fromJD">Начало интервала</param>
    /// <param name="toJD">Конец интервала</param>
    /// <param name="altitudeAngle">Математическая модель высоты</param>
    /// <returns>Время наиболее высокой точки на интервале</returns>

    static double MaximalRiseTime(int sign, double fromJD, double toJD, AltitudeAngleHandler altitudeAngle) {
      double start = fromJD;
      double end = toJD;
      var span = Math.Min(1, toJD - fromJD);
      var spans = new[] { span / 50, span / 400, span / 3200, span / 25600 };
      // The returned maxJD is the unclamped step time, so on the last sample it may lie up to one
      // step beyond end.
      double maxAltitude = double.MinValue;
      double maxJD = (start + end) / 2;
      for (int i = 0; i < spans.Length; ++i) {
        double s = spans[i];
        double myEnd = end + s;
        for (double JD = start; JD < myEnd; JD += s) {
          double value = Math.Min(JD, end);
          var y = altitudeAngle(value) * sign;
          if (maxAltitude < y) {
            maxAltitude = y;
            maxJD = JD;
          }
        }
        if (i < spans.Length - 1) {
          // The next bracket is the best sample plus or minus (s minus the next step), e.g. 28.8 −
          // 3.6 = 25.2 min on each side for a one-day span.
          var dJD = s - spans[i + 1];
          start = Math.Max(start, maxJD - dJD);
          end = Math.Min(end, maxJD + dJD);
        }
      }
      return maxJD;
    }

    /// <summary>
    /// Угол, означающий высоту в наиболее высокой точке.
    /// </summary>

    public static double MaximalRiseAngle(double fromJD, double toJD, AltitudeAngleHandler altitudeAngle) {
      // The result is the altitude at the found time, not the exact peak, but within the final
      // step of about 3 s per day of span.
      double riseTime = MaximalRiseTime(1, fromJD, toJD, altitudeAngle);
      return altitudeAngle(riseTime);
    }

    /// <summary>
    /// Угол, означающий высоту в наиболее высокой точке.
    /// </summary>

    public static double MaximalRiseAngle(double fromJD, AltitudeAngleHandler altitudeAngle) {
      return MaximalRiseAngle(fromJD, fromJD + 1, altitudeAngle);
    }

    /// <summary>
    /// Угол, означающий высоту в наиболее высокой точке в течение суток наблюдения.
    /// </summary>

    public static double MaximalRiseDayAngle(double fromJD, AltitudeAngleHandler altitudeAngle) {
      fromJD = TimeUtils.StartOfDay(fromJD);
      return MaximalRiseAngle(fromJD, altitudeAngle);
    }

    /// <summary>
    /// Кульминация для произвольного светила.
    /// </summary>

    public static double TransitTime(double fromJD, double toJD, double observerLongitude, AltitudeAngleHandler altitudeAngle, ObjectLongitudeHandle objectLongitude) {
      // Steps follow the given span, at most a day; the first pass scans from fromJD to toJD.
      var span = Math.Min(1, toJD - fromJD);
      var spans = new[] { span / 50, span / 400, span / 3200, span / 25600 };
      double start = fromJD;
      double end = toJD;
      double JD, value, object_lt;
      for (int i = 0; i < spans.Length; ++i) {
        double s = spans[i];
        double myEnd = end + s;
        double maxAlt = double.MinValue;
        int? lastObj = null;
        int currObj;
        double currAlt;
        // maxJD starts as non-null, so the else branch returning 0 is never reached; with no
        // meridian crossing the bracket collapses onto start.
        double? maxJD = start;
        for (JD = start; JD < myEnd; JD += s) {
          value = Math.Min(JD, end);
          object_lt = objectLongitude(value);
          // Wraps the hour-angle difference into [-180, 180), e.g. 350 − 10 gives −20, so a sign
          // change marks passing the observer's meridian or its opposite.
          object_lt = MathEx.Remainder(object_lt - observerLongitude + 180, 360) - 180;
          currObj = Math.Sign(object_lt);
          // Both upper and lower culminations change the sign; keeping the higher altitude picks
          // the upper one.
          if (lastObj != null && currObj != lastObj) {
            currAlt = altitudeAngle(value);
            if (maxAlt < currAlt) {
              maxAlt = currAlt;
              maxJD = JD;
            }
          }
          lastObj = currObj;
        }
        if (maxJD != null) {
          start = (double)maxJD - s;
          end = (double)maxJD;
        } else {
          return 0; //не найдена кульминация
        }
      }
      return (start + end) / 2;
    }

    /// <summary>
    /// Делегат, задающий функцию высоты над горизонтом.
    /// </summary>

    public delegate double AltitudeAngleHandler(double JD);

    /// <summary>
    /// Делегат, задающий функцию долготы светила.
    /// </summary>

    public delegate double ObjectLongitudeHandle(double JD);

  }

}
