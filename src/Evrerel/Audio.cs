using System;
using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// The app's sounds, played through one audio source when the user has sounds on. A category is
	/// a folder of clips under Resources/Sounds, of which one is played at random.
	/// </summary>
	public static class Audio {
		public static Func<bool> IsSoundsOn = () => true;
		public static Func<bool> IsMusicOn = () => true;

		static AudioSource source;

		public static float Volume { get; set; } = 1;

		static AudioSource Source {
			get {
				if (source == null) {
					source = new GameObject("Audio").AddComponent<AudioSource>();
				}
				return source;
			}
		}

		public static void PlayClick() {
			PlayOneOfCategory("Click");
		}

		public static void PlayOneOfCategory(string category) {
			if (!IsSoundsOn()) {
				return;
			}
			var clips = Resources.LoadAll<AudioClip>("Sounds/" + category);
			if (clips.Length > 0) {
				Source.PlayOneShot(clips[UnityEngine.Random.Range(0, clips.Length)], Volume);
			}
		}
	}
}
