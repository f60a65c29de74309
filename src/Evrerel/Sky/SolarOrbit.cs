using Evrerel.Astronomy;

namespace Evrerel.Sky {
	/// <summary>
	/// One segment of a body's path: the motion model around a parent, and its kind.
	/// </summary>
	public class SolarOrbit {
		public enum OrbitType {
			Regular,
			Transfer,
			Stationary
		}

		public readonly OrbitType orbitType;
		public readonly IBodyMath bodyMath;
		public readonly BaseSolarObject parent;

		public SolarOrbit(IBodyMath bodyMath, BaseSolarObject parent, OrbitType orbitType) {
			this.bodyMath = bodyMath;
			this.parent = parent;
			this.orbitType = orbitType;
		}
	}
}
