// Stand-in for UnityEngine.Time: the loop's own clock, a fixed step of 1/60 s a frame.
using System;

namespace UnityEngine {

  /// <summary>
  /// Each PlayerLoop.Frame moves the clock one fixed step of 1/60 s as it begins (scaled by
  /// timeScale for time, deltaTime and timeSinceLevelLoad), so the first frame runs at 1/60 s and
  /// every run is repeatable. realtimeSinceStartup and unscaledTime are the sum of the steps, not
  /// the wall clock.
  /// </summary>
  public static class Time {
    const double Step = 1.0 / 60;
    static double scaledTime, levelTime;
    static int frames;
    static float scale = 1;

    public static float deltaTime { get { return (float)(Step * scale); } }
    public static float unscaledDeltaTime { get { return (float)Step; } }
    public static float time { get { return (float)scaledTime; } }
    public static float timeSinceLevelLoad { get { return (float)levelTime; } }
    public static float unscaledTime { get { return (float)(frames * Step); } }
    public static float realtimeSinceStartup { get { return (float)(frames * Step); } }
    public static int frameCount { get { return frames; } }

    public static float timeScale {
      get { return scale; }
      set {
        if (value < 0) {
          throw new ArgumentException("Time.timeScale can't be negative");
        }
        scale = value;
      }
    }

    internal static void Advance() {
      frames++;
      scaledTime += Step * scale;
      levelTime += Step * scale;
    }

    internal static void Reset() {
      frames = 0;
      scaledTime = 0;
      levelTime = 0;
      scale = 1;
    }
  }

}
