using System;
using SQLite;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// A constellation of the catalogue: the figure's centre (ra, dec) and angular radius in degrees,
	/// and the artwork's centre, roll, scale and mesh name.
	/// </summary>
	public class Constellation : StaticObject {

		/// <summary>
		/// The radius of the sky sphere in the scene.
		/// </summary>
		public static float MagicDistance = 10;

		public Constellation() : base() {
		}

		public float imageRa {
			get;
			set;
		}

		public float imageDec {
			get;
			set;
		}

		/// <summary>
		/// The artwork's roll in degrees.
		/// </summary>
		public float angle {
			get;
			set;
		}

		public float scale {
			get;
			set;
		}

		public string model {
			get;
			set;
		}

		public float radius {
			get;
			set;
		}

		/// <summary>
		/// The current brightness of the artwork and figure.
		/// </summary>
		[Ignore]
		public float brightness {
			get;
			set;
		}

		[Ignore]
		public Vector3D imageDirection {
			get {
				return SkyUtils.RaDecToWorld(imageRa, imageDec);
			}
		}

		/// <summary>
		/// The figure's half-size on the sky sphere.
		/// </summary>
		public double RadiusInScene {
			get {
				return MagicDistance * Math.Tan(radius * MathEx.Deg2Rad);
			}
		}

		public override SkyObjectType type {
			get {
				return SkyObjectType.Constellation;
			}
		}

		public override double targetFov {
			get {
				return 3 * radius;
			}
		}

		public override string Title {
			get {
				return Localization.Localize("name_" + name, category: "name");
			}
		}

		/// <summary>
		/// Full brightness up to twice the target field of view, fading out at four times it.
		/// </summary>
		public float ScaleBrightness(float universalFov) {
			return (float)MathEx.clamp01(2 - universalFov / (2 * targetFov));
		}
	}
}
