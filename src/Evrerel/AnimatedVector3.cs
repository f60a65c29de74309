/*
 * Blends vectors in a straight line, each component the way AnimatedFloat blends a float.
 */
using UnityEngine;

namespace Evrerel {
	public class AnimatedVector3 : Animated<Vector3> {
		protected override Vector3 Lerp(Vector3 a, Vector3 b, float k) {
			return a + (b - a) * k;
		}
	}
}
