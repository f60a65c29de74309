using System;
using System.Collections.Generic;
using Evrerel.Astronomy;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// The ephemeris node of a body: its radius in Earth radii and the segments of its path, each
	/// around a parent. Positions are in Earth radii, Unity axes, the Sun at the origin.
	/// </summary>
	public class BaseSolarObject {
		readonly List<SolarOrbit> orbits;

		public string Name { get; private set; }

		public double Radius { get; private set; }

		/// <summary>
		/// Wires each segment's cache to its parent, so the segments' parents must be built first.
		/// </summary>
		public BaseSolarObject(string name, double radius, params SolarOrbit[] orbits) {
			Name = name;
			Radius = radius;
			this.orbits = new List<SolarOrbit>(orbits);
			foreach (var orbit in orbits) {
				if (orbit.bodyMath.Cache == null) {
					Func<double, Vector3D> parentPosition = null;
					if (orbit.parent != null) {
						parentPosition = orbit.parent.GetRealPosition;
					}
					orbit.bodyMath.Cache = new OrbitCache(name, orbit.bodyMath, parentPosition, orbit.orbitType != SolarOrbit.OrbitType.Transfer, 1);
				}
			}
		}

		/// <summary>
		/// The segment valid at jd; before the first the first, after the last the last.
		/// </summary>
		public SolarOrbit OrbitByJD(double jd) {
			foreach (var orbit in orbits) {
				if (orbit.bodyMath.Validate(jd)) {
					return orbit;
				}
			}
			return jd < orbits[0].bodyMath.MinValidDate ? orbits[0] : orbits[orbits.Count - 1];
		}

		public BaseSolarObject Parent(double jd) {
			return OrbitByJD(jd).parent;
		}

		public double Period(double jd) {
			return OrbitByJD(jd).bodyMath.OrbitPeriod(jd);
		}

		public Vector3D GetRealPosition(double jd) {
			return OrbitByJD(jd).bodyMath.Cache.GetRealPositionFromCache(jd);
		}

		/// <summary>
		/// The position relative to the parent's centre.
		/// </summary>
		public Vector3D GetEclipticPosition(double jd) {
			return OrbitByJD(jd).bodyMath.Cache.GetPositionFromCache(jd);
		}

		/// <summary>
		/// The position relative to the centre body, such as the navigator's.
		/// </summary>
		public Vector3D GetPosition(double jd, BaseSolarObject center) {
			var position = GetRealPosition(jd);
			return center == null ? position : position - center.GetRealPosition(jd);
		}

		public QuaternionD GetLocalRotation(double jd) {
			return OrbitByJD(jd).bodyMath.Cache.GetLocalRotation(jd);
		}
	}
}
