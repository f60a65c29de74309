using UnityEngine;

namespace Evrerel.Sky.Atlas {
	/// <summary>
	/// A named feature on a planet: its place in degrees (longitude east-positive), its size in km
	/// and its label size relative to the planet's radius, its category, and its unit position on
	/// the planet.
	/// </summary>
	public class FeatureData {
		public string name;
		public float lon, lat;
		public float realSize;
		public float drawSize;
		public int kind;
		public Vector3 loc;
	}
}
