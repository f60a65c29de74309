// Stand-in for the engine's standard image effect BloomOptimized: its shaders are supported, and applying it
// is a recorded blit.
namespace UnityStandardAssets.ImageEffects {

  public class BloomOptimized : UnityEngine.MonoBehaviour {
    public bool CheckResources() {
      return true;
    }

    public void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination) {
      UnityEngine.Graphics.Blit(source, destination);
    }
  }

}
