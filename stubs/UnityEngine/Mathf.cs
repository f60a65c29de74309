// Stand-in for UnityEngine.Mathf: float math as Unity names it.
using System;

namespace UnityEngine {

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180;
    public const float Rad2Deg = 180 / PI;

    public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
  }

}
