// Stand-in for UnityEngine.Mesh: vertex data as set, real bounds and normals; nothing drawn.
using System;

namespace UnityEngine {

  public sealed class Mesh : Object {
    Vector3[] m_Vertices = new Vector3[0];
    Vector3[] m_Normals = new Vector3[0];
    Vector2[] m_Uv = new Vector2[0];
    Vector2[] m_Uv2 = new Vector2[0];
    Color[] m_Colors = new Color[0];
    // The indices of the one submesh, joined as m_Topology says.
    int[] m_Triangles = new int[0];
    MeshTopology m_Topology = MeshTopology.Triangles;
    Bounds m_Bounds;

    public Mesh() {
      name = "";
    }

    internal Mesh Copy() {
      var copy = (Mesh)MemberwiseClone();
      copy.name = name + " Instance";
      return copy;
    }

    public int vertexCount { get { return m_Vertices.Length; } }

    public Vector3[] vertices {
      get { return (Vector3[])m_Vertices.Clone(); }
      set {
        var v = value ?? new Vector3[0];
        foreach (var i in m_Triangles) {
          if (i >= v.Length) {
            Debug.LogError("Mesh.vertices is too small. An index buffer references a vertex that is out of range.");
            return;
          }
        }
        m_Vertices = (Vector3[])v.Clone();
      }
    }

    public Vector3[] normals {
      get { return (Vector3[])m_Normals.Clone(); }
      set { m_Normals = Channel(value, "normals") ?? m_Normals; }
    }

    public Vector2[] uv {
      get { return (Vector2[])m_Uv.Clone(); }
      set { m_Uv = Channel(value, "uv") ?? m_Uv; }
    }

    public Vector2[] uv2 {
      get { return (Vector2[])m_Uv2.Clone(); }
      set { m_Uv2 = Channel(value, "uv2") ?? m_Uv2; }
    }

    public Color[] colors {
      get { return (Color[])m_Colors.Clone(); }
      set { m_Colors = Channel(value, "colors") ?? m_Colors; }
    }

    // A channel holds one value a vertex, or none; a wrong size is refused (null).
    T[] Channel<T>(T[] value, string channel) {
      var v = value ?? new T[0];
      if (v.Length != 0 && v.Length != m_Vertices.Length) {
        Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
        return null;
      }
      return (T[])v.Clone();
    }

    /// <summary>
    /// Setting the triangles recalculates the bounds, as Unity does.
    /// </summary>
    public int[] triangles {
      get { return m_Topology == MeshTopology.Triangles ? (int[])m_Triangles.Clone() : new int[0]; }
      set {
        var t = value ?? new int[0];
        if (t.Length % 3 != 0) {
          Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
          return;
        }
        SetIndices(t, MeshTopology.Triangles, 0);
      }
    }

    public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds = true) {
      // This stub has a single submesh and no subMeshCount to raise, so any index other than 0
      // logs this error, whereas Unity accepts any index below the mesh's subMeshCount.
      if (submesh != 0) {
        Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
        return;
      }
      var t = indices ?? new int[0];
      foreach (var i in t) {
        if (i < 0 || i >= m_Vertices.Length) {
          Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
          return;
        }
      }
      m_Triangles = (int[])t.Clone();
      m_Topology = topology;
      if (calculateBounds) {
        RecalculateBounds();
      }
    }

    public Bounds bounds {
      get { return m_Bounds; }
      set { m_Bounds = value; }
    }

    public void Clear() {
      m_Vertices = new Vector3[0];
      m_Normals = new Vector3[0];
      m_Uv = new Vector2[0];
      m_Uv2 = new Vector2[0];
      m_Colors = new Color[0];
      m_Triangles = new int[0];
      m_Topology = MeshTopology.Triangles;
      m_Bounds = new Bounds();
    }

    // A hint for the GPU; recorded only.
    public void MarkDynamic() {
    }

    public void RecalculateBounds() {
      if (m_Vertices.Length == 0) {
        m_Bounds = new Bounds();
        return;
      }
      var b = new Bounds(m_Vertices[0], Vector3.zero);
      foreach (var v in m_Vertices) {
        b.Encapsulate(v);
      }
      m_Bounds = b;
    }

    /// <summary>
    /// Each vertex gets the normalised sum of the normals of its triangles, weighted by their
    /// area; the normal of a triangle a, b, c is (b - a) × (c - a).
    /// </summary>
    public void RecalculateNormals() {
      var sums = new Vector3[m_Vertices.Length];
      for (int i = 0; m_Topology == MeshTopology.Triangles && i + 2 < m_Triangles.Length; i += 3) {
        int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
        var n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
        sums[a] += n;
        sums[b] += n;
        sums[c] += n;
      }
      for (int i = 0; i < sums.Length; i++) {
        sums[i] = sums[i].normalized;
      }
      m_Normals = sums;
    }
  }

}
