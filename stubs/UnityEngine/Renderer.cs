// Stand-in for UnityEngine.Renderer: draws nothing; holds its (per-renderer) materials.
using System;

namespace UnityEngine {

  /// <summary>
  /// Reading `material` first gives the renderer its own copy of the shared material, as Unity does.
  /// </summary>
  public class Renderer : Component {
    Material[] m_Materials = new Material[0];
    // Which slots hold this renderer's own copy.
    [NonSerialized] bool[] owned;

    public bool enabled { get; set; } = true;

    public Material sharedMaterial {
      get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
      set { SetSlot0(value); }
    }

    public Material[] sharedMaterials {
      get { return (Material[])m_Materials.Clone(); }
      set {
        m_Materials = value == null ? new Material[0] : (Material[])value.Clone();
        owned = null;
      }
    }

    public Material material {
      get {
        if (m_Materials.Length == 0) {
          return null;
        }
        Own(0);
        return m_Materials[0];
      }
      set { SetSlot0(value); }
    }

    public Material[] materials {
      get {
        for (int i = 0; i < m_Materials.Length; i++) {
          Own(i);
        }
        return (Material[])m_Materials.Clone();
      }
      set { sharedMaterials = value; }
    }

    void SetSlot0(Material value) {
      if (m_Materials.Length == 0) {
        m_Materials = new Material[1];
      }
      m_Materials[0] = value;
      if (owned != null && owned.Length > 0) {
        owned[0] = false;
      }
    }

    void Own(int slot) {
      if (owned == null || owned.Length != m_Materials.Length) {
        var o = new bool[m_Materials.Length];
        if (owned != null) {
          Array.Copy(owned, o, Math.Min(owned.Length, o.Length));
        }
        owned = o;
      }
      if (!owned[slot] && m_Materials[slot] != null) {
        m_Materials[slot] = new Material(m_Materials[slot]) { name = m_Materials[slot].name + " (Instance)" };
        owned[slot] = true;
      }
    }

    /// <summary>
    /// The world box around the mesh of the object's MeshFilter; a point at the object's
    /// position when it has none.
    /// </summary>
    public Bounds bounds {
      get {
        var filter = GetComponent<MeshFilter>();
        var mesh = filter != null ? filter.sharedMesh : null;
        if (mesh == null) {
          return new Bounds(transform.position, Vector3.zero);
        }
        var local = mesh.bounds;
        var m = transform.localToWorldMatrix;
        var box = new Bounds(m.MultiplyPoint3x4(local.min), Vector3.zero);
        for (int i = 0; i < 8; i++) {
          var e = local.extents;
          var corner = local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
          box.Encapsulate(m.MultiplyPoint3x4(corner));
        }
        return box;
      }
    }

    // Nothing is culled: an enabled renderer on an active object counts as seen.
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
  }

}
