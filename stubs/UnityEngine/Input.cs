// Stand-in for UnityEngine.Input: this frame's touches and keys, set by the host or a test.
using System.Collections.Generic;

namespace UnityEngine {

  /// <summary>
  /// The mouse follows the first touch, as on a phone: its button goes down when the touch
  /// begins and up when it ends.
  /// </summary>
  public static class Input {
    /// <summary>
    /// Not Unity's: settable.
    /// </summary>
    public static Touch[] touches = new Touch[0];

    /// <summary>
    /// Not Unity's: the keys that went down this frame.
    /// </summary>
    public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

    public static Vector3 mousePosition {
      get { return touches.Length > 0 ? (Vector3)touches[0].position : Vector3.zero; }
    }

    public static bool GetMouseButtonDown(int button) {
      return button == 0 && touches.Length > 0 && touches[0].phase == TouchPhase.Began;
    }

    public static bool GetMouseButtonUp(int button) {
      return button == 0 && touches.Length > 0 && (touches[0].phase == TouchPhase.Ended || touches[0].phase == TouchPhase.Canceled);
    }

    public static bool GetKeyDown(KeyCode key) {
      return keysDown.Contains(key);
    }
  }

}
