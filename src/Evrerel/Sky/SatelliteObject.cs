using SQLite;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// The catalogue record of an Earth satellite: its 3D model and the model's rotation.
	/// </summary>
	public class SatelliteObject {
		[PrimaryKey]
		public int id { get; set; }

		public string name { get; set; }

		public string modelTag { get; set; }

		public double rotationX { get; set; }
		public double rotationY { get; set; }
		public double rotationZ { get; set; }
		public double rotationW { get; set; }

		[Ignore]
		public QuaternionD baseRotation {
			get {
				return new QuaternionD(rotationX, rotationY, rotationZ, rotationW);
			}
		}
	}
}
