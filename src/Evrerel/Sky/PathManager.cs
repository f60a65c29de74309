using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The roots of the solar-system assets, and whether they are read from StreamingAssets (on a
	/// phone) or from asset bundles and Resources.
	/// </summary>
	public static class PathManager {
		public static bool UseStreamingAssets() {
			return Application.platform == RuntimePlatform.Android;
		}

		public static string CometSurfacePathPrefix() {
			return "Solar/Comets";
		}

		public static string FakelandSurfacePathPrefix(SolarObject obj) {
			return "Solar/Landings";
		}

		public static string InteriorSurfacePathPrefix() {
			return "Solar";
		}

		public static string SatelliteModelPathPrefix() {
			return "Solar/Satellites";
		}
	}
}
