// Stand-in for UnityEngine.MeshTopology: how a mesh's indices join its vertices.
namespace UnityEngine {

  public enum MeshTopology {
    Triangles = 0,
    Quads = 2,
    Lines = 3,
    LineStrip = 4,
    Points = 5
  }

}
