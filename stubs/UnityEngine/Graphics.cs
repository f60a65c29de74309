// Stand-in for UnityEngine.Graphics: draws nothing; a blit only sets the active render texture.
namespace UnityEngine {

  public static class Graphics {
    public static void Blit(Texture source, RenderTexture dest) {
      RenderTexture.active = dest;
    }

    public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) {
      RenderTexture.active = dest;
    }

    public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) {
      RenderTexture.active = colorBuffer.texture;
    }
  }

}
