using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The all-sky star layers' shared values: the smallest and largest star radius in pixels and
	/// the layers' matrix.
	/// </summary>
	public class StarsScript : MonoBehaviour {
		public static float MinRadius = 0.5f;
		public static float MaxRadius = 8;
		public static Matrix4x4 mvp1 = Matrix4x4.identity;
	}
}
