// Replacement for Zeptomoby.OrbitTools: a two-line element set, read from its fixed columns.
using System;
using System.Globalization;

namespace Zeptomoby.OrbitTools {

  public class Tle {
    public readonly string Line1, Line2;

    public Tle(string line1, string line2) {
      Line1 = line1;
      Line2 = line2;
    }

    /// <summary>
    /// The field at 1-based columns from … to of a line.
    /// </summary>
    internal static double Field(string line, int from, int to) {
      return double.Parse(line.Substring(from - 1, to - from + 1).Trim(), CultureInfo.InvariantCulture);
    }
  }

}
