namespace Evrerel.Sky {
	/// <summary>
	/// A galaxy, nebula or cluster: its place on the sky sphere, its angular size in degrees, the
	/// turn of its picture (angle in degrees about the axis) and its smallest on-screen size in
	/// pixels.
	/// </summary>
	public class DeepSpaceObject : SkyObject {
		public float dimension { get; set; }
		public float angle { get; set; }
		public float axisX { get; set; }
		public float axisY { get; set; }
		public float axisZ { get; set; }
		public float MinPixelSize { get; set; }

		public override SkyObjectType type {
			get {
				return SkyObjectType.DeepSky;
			}
		}
	}
}
