// Stand-in for UnityEngine.Touch: a finger's screen position in pixels and its phase.
namespace UnityEngine {

  public struct Touch {
    public Vector2 position { get; set; }
    public TouchPhase phase { get; set; }
  }

}
