using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The scene object that shows a sky object.
	/// </summary>
	public abstract class SkyGameObject : MonoBehaviour {
		public abstract SkyObject SkyObject { get; }
	}
}
