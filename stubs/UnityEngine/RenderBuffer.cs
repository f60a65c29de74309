// Stand-in for UnityEngine.RenderBuffer: the color or depth buffer of a RenderTexture.
namespace UnityEngine {

  public struct RenderBuffer {
    internal RenderTexture texture;
    internal bool depth;
  }

}
