using System.Collections.Generic;
using UnityEngine;
using SQLite;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// The base of every selectable sky object.
	/// </summary>
	public abstract class SkyObject {

		protected string title;
		protected IList<string> search;
		protected string comment;

		protected SkyObject() {
		}

		public int id {
			get;
			set;
		}

		public string name {
			get;
			set;
		}

		/// <summary>
		/// The scene position; not a catalogue column.
		/// </summary>
		[Ignore]
		public virtual Vector3D position {
			get;
			set;
		}

		public abstract SkyObjectType type {
			get;
		}

		/// <summary>
		/// The key for localisation and the gallery.
		/// </summary>
		public virtual string tag {
			get {
				return name;
			}
		}

		/// <summary>
		/// The field of view, in degrees, that frames the object.
		/// </summary>
		public virtual double targetFov {
			get {
				return 60;
			}
		}

		/// <summary>
		/// The distance at which the object is drawn.
		/// </summary>
		public virtual double fakeDistance {
			get {
				return position.magnitude;
			}
		}

		public virtual string Title {
			get {
				return title ?? name;
			}
		}

		public virtual IList<string> Search {
			get {
				return search ?? (search = new List<string> { Title });
			}
		}

		public virtual string Comment {
			get {
				return comment;
			}
		}

		public virtual Texture Icon {
			get {
				return null;
			}
		}

		public virtual Vector3D GetDirection(Vector3D from) {
			return (position - from).normalized;
		}

		public virtual float GetMagnitude(SkyObject sun, double JD, INavigator navigator) {
			return 0;
		}

		public virtual double TargetFov(Vector3D from, double JD) {
			return targetFov;
		}
	}
}
