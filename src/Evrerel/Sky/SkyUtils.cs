using System;
using UnityEngine;
using Evrerel.Astronomy;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// Sky helpers: star colours and sky directions.
	/// </summary>
	public static class SkyUtils {

		// Star colours at B−V −0.4, 0, 0.4, 0.8, 1.2, 1.6 and 2.0, from blue-white to red.
		static readonly Color[] bvColors = {
			new Color(0.61f, 0.71f, 1f),
			new Color(0.79f, 0.85f, 1f),
			new Color(0.98f, 0.97f, 1f),
			new Color(1f, 0.93f, 0.83f),
			new Color(1f, 0.82f, 0.63f),
			new Color(1f, 0.73f, 0.48f),
			new Color(1f, 0.64f, 0.38f)
		};

		/// <summary>
		/// The colour of a star of that B−V index.
		/// </summary>
		public static Color ColorFromBV(float bv) {
			var x = Mathf.Clamp((bv + 0.4f) / 0.4f, 0, bvColors.Length - 1);
			var i = Math.Min((int)x, bvColors.Length - 2);
			var f = x - i;
			Color a = bvColors[i], b = bvColors[i + 1];
			return new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f);
		}

		/// <summary>
		/// The cell of the 128 star colours, from blue (B−V −0.4) to red (B−V 2.0).
		/// </summary>
		public static int ColorIndexFromBV(float bv) {
			return (int)Mathf.Clamp((bv + 0.4f) / 2.4f * 128, 0, 127);
		}

		/// <summary>
		/// The radius that looks pixelSize pixels large at that distance: PixelSizeByRadius turned
		/// round.
		/// </summary>
		public static float RadiusByPixelSize(float screenHeight, double tan, double distance, float pixelSize) {
			return (float)(pixelSize * distance * tan / screenHeight);
		}

		/// <summary>
		/// The on-screen size, in the unit of screenSize, of a sphere of that radius at that distance,
		/// for a view whose half height spans tan.
		/// </summary>
		public static float PixelSizeByRadius(double screenSize, double tan, double radius, double distance) {
			return (float)(screenSize * radius / (distance * tan));
		}

		/// <summary>
		/// The unit vector in the scene (Unity axes of the J2000 ecliptic) to right ascension ra in
		/// hours and declination dec in degrees on the J2000 equator.
		/// </summary>
		public static Vector3D RaDecToWorld(float ra, float dec) {
			var equator = MathEx.LonLatDegToDecart(ra * 15.0, dec);
			equator.x = -equator.x;
			var ecliptic = QuaternionD.Conjugate(AstroConstants.J2000EquatorFrameRotD) * equator;
			ecliptic.x = -ecliptic.x;
			return ecliptic;
		}
	}
}
