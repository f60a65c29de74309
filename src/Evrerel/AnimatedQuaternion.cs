/*
 * Blends rotations with Quaternion.Slerp, at an even angular rate along the arc.
 */
using UnityEngine;

namespace Evrerel {
	public class AnimatedQuaternion : Animated<Quaternion> {
		protected override Quaternion Lerp(Quaternion a, Quaternion b, float k) {
			return Quaternion.Slerp(a, b, k);
		}
	}
}
