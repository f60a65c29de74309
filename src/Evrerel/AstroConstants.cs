/*
 * Gathers astronomical constants, J2000 frame rotations and scene scale factors as statics, plus
 * small conversions to Julian dates and kilometers; static fields initialize in textual order, so
 * derived values rely on the fields above them.
 */
using UnityEngine;

using Evrerel.MathLib;

namespace Evrerel{
namespace Astronomy{
public static class AstroConstants {

	/// <summary>
	/// AU equals KmPerAu / EarthRadiusKM (149597870.7 / 6371 ≈ 23481.07), and kAU holds the same
	/// value as EarthRadiusKMInverse, 1 / 6371.
	/// </summary>
	public const double
		J2000 = 2451545.0,
		J0001 = 1721423.77016,
		J2001 = 2451910.5,
		P03LpValidCenturies = 5000.0,
		EarthAxisConstantObliquity = 23.439281,
		G = 6.672e-11,
		SolarMass = 1.989e30,
		EarthMass = 5.976e24,
		LunarMass = 7.354e22,
		EarthRadiusKM = 6371.0,
		EarthRadiusKMInverse = 0.0001569612305760477,
		KmPerAu = 149597870.7,
		AU = 23481.065876628472,
		kAU = 0.0001569612305760477,
		AuPerLy = 63239.7263,
		AuPerParsec = 206264.806;

	public const float
		J2000ObliquityDeg = 23.439291f;
	
	// filled when class instanciated
	public static QuaternionD
		J2000EquatorFrameRotD = QuaternionD.AngleAxis(J2000ObliquityDeg * Evrerel.MathLib.MathEx.Deg2Rad, Vector3D.right),
		J2000EclipticFrameRotD = QuaternionD.identity;
	public static Quaternion
		J2000EquatorFrameRot  = Quaternion.AngleAxis(J2000ObliquityDeg, Vector3.right),
		J2000EclipticFrameRot = new Quaternion(0, 0, 0, 1);
		
		
	/// <summary>
	/// The rightmost factor applies first: 120.9° about Z, then 45.16° about X, then 44.47° about
	/// Y; GalaToScreen applies −90° about X and 180° about Y before GalaxyRotation.
	/// </summary>
	public static Quaternion
		GalaxyRotation = 
		Quaternion.AngleAxis(44.47f, Vector3.up) *
		Quaternion.AngleAxis(45.16f, Vector3.right) * 
		Quaternion.AngleAxis(120.9f, Vector3.forward),
		GalaToScreen = GalaxyRotation * Quaternion.AngleAxis(180, Vector3.up) * Quaternion.AngleAxis(-90, Vector3.right);
		
	/// <summary>
	/// GalaStarToScreenCoef needs StarDistance initialized first: 0.6 × 234550000 = 140730000,
	/// which GalaLabelToScreenCoef then copies.
	/// </summary>
	public static float 
		StarDistance = 234550000,
		AsteroidBeltRadius = 70e3f, 
		KuiperBeltRadius = 1e6f, 
		KuiperBeltRadiusForScale = 1.4e6f,
		GalaStarToScreenCoef = 0.6f * StarDistance,
		GalaLabelToScreenCoef = GalaStarToScreenCoef;

	/// <summary>
	/// Returns January 1 of the year, relying on AstroDate converting implicitly to double.
	/// </summary>
	public static double YearToJD(int year) {
		return new AstroDate(year, 1, 1);
	}
	
	public static float AUtoKilometers(float au) { 
		return au * (float)KmPerAu;
	}
	
	/// <summary>
	/// The semi-major axis is in AU and the result in kilometers; a = 1, e = 0.0167 gives 0.9833 ×
	/// 149597870.7 ≈ 1.471e8 km.
	/// </summary>
	public static double Pericenter(double semiMajorAxis, double eccentricity) {
		return semiMajorAxis * (1.0 - eccentricity) * AstroConstants.KmPerAu;
	}
}
}
}
