// Stand-in for UnityEngine.Screen: settable values with the defaults of a phone held upright.
namespace UnityEngine {

  public static class Screen {
    public static int width = 1080;
    public static int height = 1920;
    public static float dpi = 320;
  }

}
