// Stand-in for UnityEngine.AudioSource: no sound; what is played is recorded.
using System.Collections.Generic;

namespace UnityEngine {

  public class AudioSource : Behaviour {
    public float volume { get; set; } = 1;
    public AudioClip clip { get; set; }
    public bool isPlaying { get; private set; }

    /// <summary>
    /// Not Unity's: the clips played as one-shots, for reading back.
    /// </summary>
    public readonly List<AudioClip> oneShots = new List<AudioClip>();

    public void Play() {
      isPlaying = enabled && gameObject.activeInHierarchy;
    }

    public void Stop() {
      isPlaying = false;
    }

    public void PlayOneShot(AudioClip clip, float volumeScale = 1) {
      oneShots.Add(clip);
    }
  }

}
