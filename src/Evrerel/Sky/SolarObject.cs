using System.Collections.Generic;
using Evrerel.Assets;
using Evrerel.Astronomy;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// A body of the solar system as a sky object, moving with its ephemeris node.
	/// </summary>
	public class SolarObject : SkyObject, IInfoObject {

		/// <summary>
		/// The distance from the Sun beyond which comet tails are hidden: 5 AU.
		/// </summary>
		public static double MaxCometTailDistance = 5 * AstroConstants.AU;

		readonly SkyObjectType objectType;

		public SolarObject(int id, SkyObjectType type, string name, BaseSolarObject baseObject, bool customModel) {
			this.id = id;
			this.name = name;
			objectType = type;
			this.baseObject = baseObject;
			ObjectModelType = customModel ? ModelType.Custom : ModelType.Default;
		}

		public BaseSolarObject baseObject { get; private set; }

		public ModelType ObjectModelType { get; private set; }

		/// <summary>
		/// The smallest on-screen size, in pixels, the object is drawn at.
		/// </summary>
		public float MinAllowablePixelSize { get; protected set; }

		public ITrajectoryObject TrajectoryObject { get; protected set; }

		public override SkyObjectType type {
			get {
				return objectType;
			}
		}

		/// <summary>
		/// The asset folder of the object's kind.
		/// </summary>
		public string TypeIdentifier {
			get {
				return objectType.ToString();
			}
		}

		/// <summary>
		/// The position relative to the navigator's centre body, now.
		/// </summary>
		public override Vector3D position {
			get {
				return baseObject.GetPosition(TimeManager.Instance.JD, SkyCoreBase.NavigatorCenter);
			}
		}

		/// <summary>
		/// The position relative to the Sun, now.
		/// </summary>
		public Vector3D realPosition {
			get {
				return baseObject.GetRealPosition(TimeManager.Instance.JD);
			}
		}

		/// <summary>
		/// Clipping planes around the object as the viewer sees it: twice its drawn radius each side,
		/// four times with room for its neighbours.
		/// </summary>
		public void GetLocalNearFar(double jd, IViewer viewer, out double near, out double far, bool withNeighbors) {
			var distance = (baseObject.GetPosition(jd, SkyCoreBase.NavigatorCenter) - viewer.Position).magnitude;
			var margin = viewer.SurfaceRadius(this) * (withNeighbors ? 4 : 2);
			near = System.Math.Max(distance - margin, distance * 1e-4);
			far = distance + margin;
		}

		/// <summary>
		/// Whether o is a mission standing on this body.
		/// </summary>
		public bool HasLandingMission(SkyObject o) {
			var mission = o as SolarObject;
			if (mission == null || mission.type != SkyObjectType.Mission) {
				return false;
			}
			var orbit = mission.baseObject.OrbitByJD(TimeManager.Instance.JD);
			return orbit.orbitType == SolarOrbit.OrbitType.Stationary && orbit.parent == baseObject;
		}

		public virtual string[] GetFactsIdentifiers() {
			return new string[] { tag };
		}

		public virtual string GetFiguresKind() {
			return TypeIdentifier.ToLowerInvariant();
		}

		public virtual string GetInfographicsKind() {
			return null;
		}

		public virtual string GetValueForKey(string key, double JD, SkyObject sun, INavigator navigator) {
			return null;
		}

		public virtual string galleryTag {
			get {
				return tag;
			}
		}

		public virtual bool Allowed3D {
			get {
				return true;
			}
		}

		public virtual bool AtlasAvailability {
			get {
				return false;
			}
		}

		public virtual List<string> Missions {
			get {
				return null;
			}
		}
	}
}
