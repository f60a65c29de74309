namespace Evrerel.Sky {
	/// <summary>
	/// An object whose trajectory is drawn.
	/// </summary>
	public interface ITrajectoryObject {
	}
}
