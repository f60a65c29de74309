// Stand-in for UnityEngine.Texture: art is a blank placeholder: a texture knows its size and settings.
namespace UnityEngine {

  public class Texture : Object {
    public int width { get; set; }
    public int height { get; set; }
    public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
  }

}
