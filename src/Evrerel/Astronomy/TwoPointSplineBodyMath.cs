using Evrerel.MathLib;

namespace Evrerel.Astronomy {
  /// <summary>
  /// End states of a transfer between two bodies around one parent: the position relative to the
  /// parent, in Earth radii, and its speed in Earth radii per day.
  /// </summary>
  public static class TwoPointSplineBodyMath {

    const double dt = 0.0001;

    static Vector3D Relative(IBodyMath parent, IBodyMath body, double jd) {
      return body.Cache.GetRealPositionFromCache(jd) - parent.Cache.GetRealPositionFromCache(jd);
    }

    /// <summary>
    /// The state at the start, with the speed from a step back along from's track.
    /// </summary>
    public static void SetStartXS(IBodyMath parent, IBodyMath from, double jd, out Vector3D X, out Vector3D S) {
      X = Relative(parent, from, jd);
      S = (X - Relative(parent, from, jd - dt)) / dt;
    }

    /// <summary>
    /// The state at the finish, with the speed from a step on along next's track.
    /// </summary>
    public static void SetFinishXS(IBodyMath parent, IBodyMath next, double jd, out Vector3D X, out Vector3D S) {
      X = Relative(parent, next, jd);
      S = (Relative(parent, next, jd + dt) - X) / dt;
    }
  }
}
