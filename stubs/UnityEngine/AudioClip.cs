// Stand-in for UnityEngine.AudioClip: sound is a blank placeholder, so a clip only has its name.
namespace UnityEngine {

  public class AudioClip : Object {
  }

}
