using System;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The colour style of the sky: the colour for a key, set by the app, and the style-change
	/// notice.
	/// </summary>
	public static class VisualState {
		public delegate Color ColorByKeyHandler(string colorKey, string defaultColorKey = null);

		public static ColorByKeyHandler GetColorByKey;

		public static Action OnStyleChanged;

		/// <summary>
		/// Whether the Sun's glow is drawn: on devices of full quality.
		/// </summary>
		public static bool SupportSunEffect() {
			return Device.Quality >= 100;
		}
	}
}
