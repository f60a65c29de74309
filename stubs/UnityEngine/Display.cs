// Stand-in for UnityEngine.Display: the main display, whose native size is the screen's.
namespace UnityEngine {

  public class Display {
    public static Display main = new Display();

    public int systemWidth { get { return Screen.width; } }
    public int systemHeight { get { return Screen.height; } }
  }

}
