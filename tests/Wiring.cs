using System;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Zeptomoby.OrbitTools;

// The bodies' caches and the engine's scene are shared, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Wires the caches of the bodies a trajectory reads, parents first, as the program does.
/// </summary>
static class Wiring {
  static readonly object sync = new object();

  public const double JD = 2460494.0;

  public static IBodyMath Wire(IBodyMath body, IBodyMath parent) {
    lock (sync) {
      if (PrimaryPlanets.sun.Cache == null) {
        PrimaryPlanets.sun.Cache = new OrbitCache("sun", PrimaryPlanets.sun, null, true, 1);
        PrimaryPlanets.earth.Cache = new OrbitCache("earth", PrimaryPlanets.earth, PrimaryPlanets.sun.Cache.GetRealPositionFromCache, true, 1);
        PrimaryPlanets.moon.Cache = new OrbitCache("moon", PrimaryPlanets.moon, PrimaryPlanets.earth.Cache.GetRealPositionFromCache, true, 1);
      }
      if (body.Cache == null) {
        body.Cache = new OrbitCache("", body, parent.Cache.GetRealPositionFromCache, true, 1);
      }
      return body;
    }
  }

  public static IBodyMath Earth {
    get { return Wire(PrimaryPlanets.earth, PrimaryPlanets.sun); }
  }

  public static SatelliteBodyMath Satellite(string line1, string line2) {
    return (SatelliteBodyMath)Wire(new SatelliteBodyMath(new Orbit(new Tle(line1, line2))), Earth);
  }

  /// <summary>
  /// The space station, from elements of 2024 July 1, 12h UTC: a day before JD.
  /// </summary>
  public static SatelliteBodyMath Station() {
    return Satellite("1 25544U 98067A   24183.50000000  .00016717  00000-0  30470-3 0  9990",
      "2 25544  51.6400 200.0000 0005000  90.0000 270.0000 15.50000000 00000");
  }

  public static Vector3D Relative(IBodyMath body, IBodyMath parent, double jd) {
    return body.Cache.GetRealPositionFromCache(jd) - parent.Cache.GetRealPositionFromCache(jd);
  }

  /// <summary>
  /// The largest move between samples dt apart: a jump shows as a step far above the speed.
  /// </summary>
  public static double MaxStep(IBodyMath body, double from, double to, double dt) {
    double max = 0;
    var prev = body.GetPosition(from);
    for (var jd = from + dt; jd <= to; jd += dt) {
      var p = body.GetPosition(jd);
      max = Math.Max(max, (p - prev).magnitude);
      prev = p;
    }
    return max;
  }
}
