using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Quaternion helpers the engine lacks.
	/// </summary>
	public static class Mathfx {
		/// <summary>
		/// The inverse of a unit quaternion.
		/// </summary>
		public static Quaternion Conjugate(Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}
	}
}
