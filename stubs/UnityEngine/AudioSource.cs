// Stand-in for UnityEngine.AudioSource: no sound; Play and Stop are recorded in isPlaying.
namespace UnityEngine {

  public class AudioSource : Behaviour {
    public float volume { get; set; } = 1;
    public bool isPlaying { get; private set; }

    public void Play() {
      isPlaying = enabled && gameObject.activeInHierarchy;
    }

    public void Stop() {
      isPlaying = false;
    }
  }

}
