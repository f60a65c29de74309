// Stand-in for UnityEngine.KeyCode: the keys the project reads, with Unity's values.
namespace UnityEngine {

  public enum KeyCode {
    Escape = 27
  }

}
