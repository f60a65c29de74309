using System;
using SQLite;
using Evrerel.Astronomy;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// An object fixed on the sky, stored in the catalogue: right ascension in hours and declination
	/// in degrees (J2000), magnitude, distance in parsecs (0 when unknown) and its constellation.
	/// </summary>
	public abstract class StaticObject : SkyObject {

		protected StaticObject() : base() {
		}

		public float ra {
			get;
			set;
		}

		public float dec {
			get;
			set;
		}

		public float magnitude {
			get;
			set;
		}

		public double distance {
			get;
			set;
		}

		public string constellation {
			get;
			set;
		}

		/// <summary>
		/// The unit vector to the object in the scene, following ra and dec.
		/// </summary>
		[Ignore]
		public Vector3D direction {
			get {
				return SkyUtils.RaDecToWorld(ra, dec);
			}
		}

		/// <summary>
		/// Azimuth in degrees from north through east, for the observer at JD.
		/// </summary>
		public double GetAzimuth(double JD, INavigator navigator) {
			Vector3D up, north, east;
			Horizon(JD, navigator, out up, out north, out east);
			var d = direction;
			return MathEx.Remainder(Math.Atan2(Vector3D.Dot(d, east), Vector3D.Dot(d, north)) * MathEx.Rad2Deg, 360);
		}

		/// <summary>
		/// Altitude above the horizon in degrees, for the observer at JD.
		/// </summary>
		public double GetAltitude(double JD, INavigator navigator) {
			Vector3D up, north, east;
			Horizon(JD, navigator, out up, out north, out east);
			return Math.Asin(MathEx.clamp(Vector3D.Dot(direction, up), -1, 1)) * MathEx.Rad2Deg;
		}

		/// <summary>
		/// The observer's zenith, north and east in the scene, turning with the Earth.
		/// </summary>
		static void Horizon(double JD, INavigator navigator, out Vector3D up, out Vector3D north, out Vector3D east) {
			var rotation = LaunchBodyMath.LocalRotation(PrimaryPlanets.earth, JD);
			up = rotation * MathEx.LonLatDegToDecart(navigator.Longitude, navigator.Latitude);
			north = rotation * MathEx.LonLatDegToDecart(navigator.Longitude + 180, 90 - navigator.Latitude);
			east = rotation * MathEx.LonLatDegToDecart(navigator.Longitude + 90, 0);
		}
	}
}
