namespace Evrerel.Sky {
	/// <summary>
	/// The kind of a sky object; stored as an int column, so the values keep their order.
	/// </summary>
	public enum SkyObjectType {
		Star,
		Constellation,
		Comet,
		Mission,
		UFO,
		Planet,
		Satellite,
		DeepSky
	}
}
