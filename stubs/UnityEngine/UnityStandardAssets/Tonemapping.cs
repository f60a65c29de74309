// Stand-in for the engine's standard image effect Tonemapping: its shaders are supported, and applying it
// is a recorded blit.
namespace UnityStandardAssets.ImageEffects {

  public class Tonemapping : UnityEngine.MonoBehaviour {
    public bool CheckResources() {
      return true;
    }

    public void OnRenderImage(UnityEngine.RenderTexture source, UnityEngine.RenderTexture destination) {
      UnityEngine.Graphics.Blit(source, destination);
    }
  }

}
