// Stand-in for UnityEngine.MeshFilter: the mesh of its object, copied on first read of `mesh`.
using System;

namespace UnityEngine {

  /// <summary>
  /// Reading `mesh` first gives the object its own copy of a shared mesh, or a new mesh if it has
  /// none, as Unity does.
  /// </summary>
  public class MeshFilter : Component {
    Mesh m_Mesh;
    [NonSerialized] bool owned;

    public Mesh sharedMesh {
      get { return m_Mesh; }
      set {
        m_Mesh = value;
        owned = false;
      }
    }

    public Mesh mesh {
      get {
        if (m_Mesh == null) {
          m_Mesh = new Mesh();
          owned = true;
        } else if (!owned) {
          m_Mesh = m_Mesh.Copy();
          owned = true;
        }
        return m_Mesh;
      }
      set {
        m_Mesh = value;
        owned = true;
      }
    }
  }

}
