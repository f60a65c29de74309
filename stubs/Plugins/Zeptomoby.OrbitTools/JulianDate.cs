// Replacement for Zeptomoby.OrbitTools: a moment as a Julian date in UTC.
namespace Zeptomoby.OrbitTools {

  public class JulianDate {
    public readonly double Date;

    public JulianDate(double date) {
      Date = date;
    }
  }

}
