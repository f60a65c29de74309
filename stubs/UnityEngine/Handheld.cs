// Stand-in for UnityEngine.Handheld: the device's vibrator, counted.
namespace UnityEngine {

  public static class Handheld {
    /// <summary>
    /// Not Unity's: how many times the device vibrated.
    /// </summary>
    public static int vibrations;

    public static void Vibrate() {
      vibrations++;
    }
  }

}
