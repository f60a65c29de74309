// Stand-in for UnityEngine.RenderTextureFormat: the formats named by the project.
namespace UnityEngine {

  public enum RenderTextureFormat {
    ARGB32 = 0,
    Depth = 1,
    ARGBHalf = 2,
    Default = 7,
    DefaultHDR = 9
  }

}
