namespace Evrerel {
	/// <summary>
	/// The easing of an animation: even, or slow at both ends.
	/// </summary>
	public enum Curve {
		Linear,
		NonLinear
	}
}
