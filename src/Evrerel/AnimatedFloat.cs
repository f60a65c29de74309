/*
 * Blends floats in a straight line: k 0.25 from 0 to 8 gives 2.
 */
namespace Evrerel {
	public class AnimatedFloat : Animated<float> {
		protected override float Lerp(float a, float b, float k) {
			return a + (b - a) * k;
		}
	}
}
