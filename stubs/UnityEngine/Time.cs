// Stand-in for UnityEngine.Time: the loop's own clock, a fixed step of 1/60 s a frame.
namespace UnityEngine {

  /// <summary>
  /// Each PlayerLoop.Frame moves the clock one fixed step of 1/60 s as it begins, so the first
  /// frame runs at 1/60 s and every run is repeatable. The times are the sum of the steps, not
  /// the wall clock; with one scene, the level's time is the whole time.
  /// </summary>
  public static class Time {
    const double Step = 1.0 / 60;
    static int frames;

    public static float deltaTime { get { return (float)Step; } }
    public static float time { get { return (float)(frames * Step); } }
    public static float timeSinceLevelLoad { get { return time; } }
    public static float realtimeSinceStartup { get { return time; } }
    public static int frameCount { get { return frames; } }

    internal static void Advance() {
      frames++;
    }

    internal static void Reset() {
      frames = 0;
    }
  }

}
