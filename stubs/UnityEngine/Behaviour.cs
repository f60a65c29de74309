// Stand-in for UnityEngine.Behaviour: a component that can be switched off (OnEnable/OnDisable).
namespace UnityEngine {

  /// <summary>
  /// Unity's Behaviour also has isActiveAndEnabled, which this stub does not define.
  /// </summary>
  public class Behaviour : Component {
    bool m_Enabled = true;

    public bool enabled {
      get { return m_Enabled; }
      set {
        lock (PlayerLoop.sync) {
          if (m_Enabled == value) {
            return;
          }
          m_Enabled = value;
          var script = this as MonoBehaviour;
          if (script != null && owner != null && owner.activeInHierarchy) {
            if (value) {
              PlayerLoop.Enable(script);
            } else {
              PlayerLoop.Disable(script);
            }
          }
        }
      }
    }
  }

}
