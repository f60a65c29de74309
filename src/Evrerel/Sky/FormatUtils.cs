using System;
using System.Globalization;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// Formats of the values shown in info panels.
	/// </summary>
	public static class FormatUtils {

		/// <summary>
		/// Light years in a parsec.
		/// </summary>
		public const double PC2LY = 3.26156;

		/// <summary>
		/// Hours as "4h 35m 55s".
		/// </summary>
		public static string HourToString(double hours) {
			var s = (long)Math.Round(MathEx.Remainder(hours, 24) * 3600) % 86400;
			return string.Format("{0}h {1:00}m {2:00}s", s / 3600, s / 60 % 60, s % 60);
		}

		/// <summary>
		/// Degrees as "16° 30′ 33″", with its sign, and a plus sign when signed.
		/// </summary>
		public static string DegreeToString(double deg, bool signed) {
			var s = (long)Math.Round(Math.Abs(deg) * 3600);
			var sign = deg < 0 && s > 0 ? "-" : (signed ? "+" : string.Empty);
			return string.Format("{0}{1}° {2:00}′ {3:00}″", sign, s / 3600, s / 60 % 60, s % 60);
		}

		public static string FormatValue(double value) {
			return value.ToString("0.##", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// An angle as "45.965° N", with the suffix of its sign.
		/// </summary>
		public static string FormatLonLat(double deg, string posSuffix, string negSuffix, int decimals) {
			return Math.Abs(deg).ToString("F" + decimals, CultureInfo.InvariantCulture) + "° " + (deg < 0 ? negSuffix : posSuffix);
		}

		/// <summary>
		/// A period in years, shown in years, days, hours or minutes, whichever is at least 1.
		/// </summary>
		public static string FormatPeriod(double years) {
			var days = years * 365.25;
			if (years >= 1) {
				return FormatValue(years) + " years";
			}
			if (days >= 1) {
				return FormatValue(days) + " days";
			}
			if (days * 24 >= 1) {
				return FormatValue(days * 24) + " h";
			}
			return FormatValue(days * 1440) + " min";
		}

		public static string FormatKM(double km) {
			return km.ToString("#,0", CultureInfo.InvariantCulture) + " km";
		}

		public static string FormatDistanceLY(double ly) {
			return ly.ToString(ly < 100 ? "0.#" : "#,0", CultureInfo.InvariantCulture) + " ly";
		}
	}
}
