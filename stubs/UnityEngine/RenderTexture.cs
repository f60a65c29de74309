// Stand-in for UnityEngine.RenderTexture: a render target knowing only its size and format.
namespace UnityEngine {

  public class RenderTexture : Texture {
    public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) {
    }

    public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
      this.width = width;
      this.height = height;
      this.depth = depth;
      this.format = format;
    }

    public int depth { get; set; }
    public RenderTextureFormat format { get; set; }

    // The render target of GL and Graphics; null is the screen.
    public static RenderTexture active { get; set; }

    public RenderBuffer colorBuffer { get { return new RenderBuffer { texture = this }; } }
    public RenderBuffer depthBuffer { get { return new RenderBuffer { texture = this, depth = true }; } }

    /// <summary>
    /// Not Unity's: how many temporary targets are held and not released.
    /// </summary>
    public static int temporaryCount;

    public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default) {
      temporaryCount++;
      return new RenderTexture(width, height, depthBuffer, format) { name = "TempBuffer" };
    }

    public static void ReleaseTemporary(RenderTexture temp) {
      temporaryCount--;
    }

    public void DiscardContents() {
    }

    public void DiscardContents(bool discardColor, bool discardDepth) {
    }

    public void MarkRestoreExpected() {
    }
  }

}
