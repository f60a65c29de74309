using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// The build's identity: bundle id and version from the player settings, and the source
	/// revision, which this build does not record.
	/// </summary>
	public static class Versions {
		public static string BundleId {
			get { return Application.identifier; }
		}

		public static string Version {
			get { return Application.version; }
		}

		public static string GitHash {
			get { return string.Empty; }
		}
	}
}
