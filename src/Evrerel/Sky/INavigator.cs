namespace Evrerel.Sky {
	/// <summary>
	/// The observer: a place on the Earth, in degrees, longitude east-positive.
	/// </summary>
	public interface INavigator {
		double Latitude { get; }
		double Longitude { get; }
	}
}
