// Stand-in for UnityEngine.Texture: art is a blank placeholder, so a texture only knows its size.
namespace UnityEngine {

  public class Texture : Object {
    public int width { get; set; }
    public int height { get; set; }
  }

}
