// Stand-in for UnityEngine.FilterMode: how a texture is sampled; recorded only.
namespace UnityEngine {

  public enum FilterMode {
    Point,
    Bilinear,
    Trilinear
  }

}
