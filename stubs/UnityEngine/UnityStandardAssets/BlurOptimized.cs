// Stand-in for the engine's standard image effect BlurOptimized: its shaders are supported, and applying it
// is a recorded blit.
namespace UnityStandardAssets.ImageEffects {

  public class BlurOptimized : UnityEngine.MonoBehaviour {
    public int downsample = 1;

    public bool CheckResources() {
      return true;
    }

    public void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination) {
      UnityEngine.Graphics.Blit(source, destination);
    }
  }

}
