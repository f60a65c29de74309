using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The constellation picture's fade in, restarted for each new sign: the "_Blink" value of its
	/// material goes from 0 to 1 over a second.
	/// </summary>
	public class ConstellationBlink : MonoBehaviour {
		public float duration = 1;

		float start;

		public void SetBlink() {
			start = Time.time;
		}

		void Update() {
			GetComponent<Renderer>().material.SetFloat("_Blink", Mathf.Clamp01((Time.time - start) / duration));
		}
	}
}
