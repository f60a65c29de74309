using UnityEngine;
using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Spline between planet center and the orbit
	/// </summary>
	public class LaunchBodyMath : BaseBodyMath
	{
		/// <summary>
		/// RH = 1.03 means the merge radius is 3% above the surface radius when there is no target
		/// orbit.
		/// </summary>
		public const double RH = 1.03; // Orbit radius corrected radius of the merging end point [0, +inf]
		public const double RP = 0.06; // Vertical speed corrected to prefered circular vertical speed [0, +inf]
		public const double LT = 0.007; // Cut time by pitch control [0, 1]
		public const double RAS = 104.71975511965978; // Prefered normalized angle speed towards the merging body
		
		IBodyMath parent;
		IBodyMath next;
		double launchJD;
		Vector3D launchPos;
		// At launchStarted:
		Vector3D launchAxis;
		double mergeJD;
		double T, dx, angle; // launch duration until merge, dx - angle change speed, ap to pe, rad/sec, angle - angle over the angle from ap to current position
		double dh, h1, h2;
		Vector3D lp; // Vector to a launchLonLatAlt (unit vector pointing up in planet space)
		QuaternionD axisCorr; // rotation to replace launch axis with landing axis during T
		QuaternionD posCorr;
		
		public LaunchBodyMath(IBodyMath parent, IBodyMath next, double launchJD, double mergeJD, Vector3D launchLonLatAlt, double launchInclination = 0.0)
		{
			// Go up
			QuaternionD localRotation = SetLaunchPH(parent, launchJD, launchLonLatAlt);
			
			Vector3D up = localRotation * Vector3D.up;
			// Inclinations beyond 90 degrees are retrograde, so the reference up is flipped.
			if (Math.Abs(launchInclination) > 90) up = -up;
			
			// A launch site at a latitude above the inclination cannot reach that plane, so the
			// axis is taken from up projected onto the local horizon.
			if (Math.Abs(launchInclination) <= Math.Abs(launchLonLatAlt.y)) {
				launchAxis = -(up - lp * Vector3D.Dot(up, lp)).normalized;
			}
			else {
				double si = Math.Sin(launchInclination * MathEx.Deg2Rad);
				double sl = Math.Sin(launchLonLatAlt.y * MathEx.Deg2Rad);
				
				// Requires |sl| <= |si|, which the branch above guarantees; otherwise Acos returns
				// NaN.
				double ha = Math.Acos(sl / si);
				double obliq_true = 1.5707963267948966 - Math.Atan2(Math.Cos(ha) * Math.Cos(launchInclination * MathEx.Deg2Rad), Math.Sin(ha));
				
				Vector3D inclinedPoint = MathEx.LonLatDegToDecart(launchLonLatAlt.x + obliq_true * MathEx.Rad2Deg, launchInclination);
				inclinedPoint = localRotation * inclinedPoint;
				launchAxis = -(up - inclinedPoint * Vector3D.Dot(up, inclinedPoint)).normalized;
			}
			
			// launchAxis must be set before FinishInit, which only derives an axis when it is
			// still zero.
			FinishInit(parent, next, launchJD, mergeJD);
		}
		
		
		public LaunchBodyMath(IBodyMath parent, IBodyMath from, IBodyMath next, double launchJD, double mergeJD)
		{
			launchPos = from.Cache.GetRealPositionFromCache(launchJD) - parent.Cache.GetRealPositionFromCache(launchJD);
			h1 = launchPos.magnitude;
			lp = launchPos / h1;
			// Zero marks the axis as unknown, so FinishInit derives it from the target orbit
			// normal.
			launchAxis = Vector3D.zero;
			
			FinishInit(parent, next, launchJD, mergeJD);
		}
		
		// We have launch lon/lat, from and up direction
		// We have to send vessel to launch point initial bearing to fromDir.
		// Basically, we fire it horizontally to fromDir from landed position
		public LaunchBodyMath(IBodyMath parent, Vector3D launchLonLatAlt, Vector3D toDir, Vector3D up, double launchJD, double mergeJD)
		{
			SetLaunchPH(parent, launchJD, launchLonLatAlt);
			// FinishInit runs with no target and sets angle from RAS; the lines below then replace
			// angle, dx and the period for the given direction.
			FinishInit(parent, null, launchJD, mergeJD);
			
			// Launch is a factor of axis and angle. Since we have final angle, just find orbit axis:
			Vector3D launchNormal = Vector3D.Cross(toDir, lp).normalized;
			launchAxis = launchNormal;
			if (Vector3D.Dot(Vector3D.Cross(lp, up), launchNormal) < 0)
				launchAxis *= -1;
			
			Vector3D fromDirLocal = Vector3D.Cross(toDir, launchAxis).normalized;
			// We have our landing point vector=lp, axis=launchAxis, angle speed=RAS and time=T
			angle = LaunchBodyMath.GetAngle(lp, fromDirLocal, launchAxis, RAS, T);
			dx = angle / T;
			orbitPeriod = 2 * Math.PI * T / angle;
		}
		
		QuaternionD SetLaunchPH(IBodyMath parent, double launchJD, Vector3D launchLonLatAlt)
		{
			// Fix landing lat/lon to launchJD
			Vector3D launchLocalPoint = MathEx.LonLatDegToDecart(launchLonLatAlt.x, launchLonLatAlt.y);
			
			QuaternionD localRotation = LocalRotation(parent, launchJD);
			
			// Point in world space
			lp = localRotation * launchLocalPoint;
			
			// Get rotated landing point locally rotated with body (lp), with height we need in the start and fix it.
			h1 = launchLonLatAlt.z;
			launchPos = lp * h1;
			
			return localRotation;
		}
		
		void FinishInit(IBodyMath parent, IBodyMath next, double launchJD, double mergeJD)
		{
			this.parent = parent;
			this.next = next;
			this.launchJD = launchJD;
			this.mergeJD = mergeJD;
			T = mergeJD - launchJD;
			
			axisCorr = QuaternionD.identity;
			posCorr = QuaternionD.identity;
			
			// Without a target body the launch simply rises to RH times the start radius at angle
			// speed RAS.
			if (next == null) {
				// To simulate orbit around the land, use the preferred angle speed during T
				dx = RAS;
				angle = T * dx;
				dh = 0;
				// About 0.03 * r to simulate correct orbit on launch time
				h2 = RH * h1;
			} else {
				Vector3D toLaunchParent = next.Cache.GetRealPositionFromCache(mergeJD) - parent.Cache.GetRealPositionFromCache(mergeJD);
				h2 = toLaunchParent.magnitude;
				
				// Forward difference after mergeJD gives the target's radial speed dh and angle
				// speed dx at the merge.
				double dt = 0.0001;
				Vector3D toLaunchParent2 = next.Cache.GetRealPositionFromCache(mergeJD + dt) - parent.Cache.GetRealPositionFromCache(mergeJD + dt);
				dh = (toLaunchParent2.magnitude - h2) / dt;
				
				dx = Vector3D.Angle(toLaunchParent, toLaunchParent2) / dt;
				
				Vector3D normal = Vector3D.Cross(toLaunchParent, toLaunchParent2).normalized;
				if (launchAxis == Vector3D.zero) {
					launchAxis = (normal - lp * Vector3D.Dot(normal, lp)).normalized;
					
					// Keep the axis on the same side as the orbit normal so the launch goes
					// prograde with the target.
					if (Vector3D.Dot(normal, launchAxis) < 0) launchAxis = -launchAxis;
				}
				// Rotation for axis over the planet
				axisCorr = QuaternionD.FromToRotation(launchAxis, normal);
				Vector3D p1corr = axisCorr * lp;
				Vector3D toLaunchParentDir = toLaunchParent / h2;
				
				// Averaging the target speed with RAS picks the number of extra turns for the
				// spline.
				angle = GetAngle(p1corr, toLaunchParentDir, normal, (dx + RAS) / 2.0, T);
				
				Vector3D pSplined = QuaternionD.AngleAxis(angle, normal) * p1corr;
				// Residual between the spline end and the real target direction, blended in toward
				// mergeJD.
				posCorr = QuaternionD.FromToRotation(pSplined, toLaunchParentDir);
			}
			
			// Effective period from the mean angle speed over T.
			orbitPeriod = 2 * Math.PI * T / angle;
			orbitSize = h2;
			
			curvature = 1000; // about 1000 km
			
			minValidDate = launchJD;
		}
		
		public void SetAxisCorrection(IBodyMath target)
		{
			Vector3D targetPos = target.Cache.GetRealPositionFromCache(launchJD) - parent.Cache.GetRealPositionFromCache(launchJD);
			// One thousandth of the target's period samples its orbit plane.
			double dt = target.OrbitPeriod(launchJD) / 1000.0;
			Vector3D targetPos2 = target.Cache.GetRealPositionFromCache(launchJD + dt) - parent.Cache.GetRealPositionFromCache(launchJD + dt);
			Vector3D normal = Vector3D.Cross(targetPos, targetPos2).normalized;
			if (Vector3D.Dot(normal, launchAxis) < 0) normal = -normal;
			axisCorr = QuaternionD.FromToRotation(launchAxis, normal);
			posCorr = QuaternionD.identity;
		}
		
		/// <summary>
		/// Gets the angle to rotate from p1 to p2 in direction defined by axis with angle speed dx for T time
		/// </summary>
		/// <returns>The angle.</returns>
		/// <param name="p1">Point 1, should be normalized (or from spline)</param>
		/// <param name="p2">Point 2, normalized</param>
		/// <param name="axis">Axis.</param>
		/// <param name="dx">Dx.</param>
		/// <param name="T">T.</param>
		public static double GetAngle(Vector3D p1, Vector3D p2, Vector3D axis, double dx, double T)
		{
			double angle = Vector3D.Angle(p1, p2);
			if (Vector3D.Dot(axis, Vector3D.Cross(p1, p2)) < 0)
				angle = 2 * Math.PI - angle;
			
			double angleProj = T * dx; // Angle of movement over given time
			// Adds whole turns so the angle is close to the angle covered at speed dx over T.
			// Example: gap 1 rad, T*dx = 14 rad, 13/(2π)+0.5 is about 2.57 and truncates to 2, so
			// 1+4π is about 13.6 rad.
			angle += Math.PI * 2 * (int)(Math.Max(0, angleProj - angle) / (Math.PI * 2) + 0.5);
			
			return angle;
		}
		
		public override Vector3D GetPosition(double jd)
		{
			if (jd <= launchJD) return launchPos;
			// After the merge the body follows next exactly, so there is no jump at mergeJD.
			if (jd >= mergeJD && next != null) return next.Cache.GetRealPositionFromCache(jd) - parent.Cache.GetRealPositionFromCache(jd);
			
			double t = jd - launchJD;
			
			double h = Height(h1, h2, dx, dh, T, t);
			double a = Angle(angle, dx, T, t);
			
			// Use cosine interpolation in [-pi, 0] to find spline needed to merge to landing position
			double ct = Math.PI * (-1 + MathEx.clamp01(t / T));
			double corT = Math.Cos(ct) * 0.5 + 0.5;
			
			QuaternionD axcorr = QuaternionD.Slerp(QuaternionD.identity, axisCorr, corT); // p1 -> X correction
			
			// p1corr: the launch pos
			// paxis: rotated by axcorr launch axis
			Vector3D p1corr = axcorr * lp;
			Vector3D paxis = axcorr * launchAxis;
			
			// This is actual spline from point p1corr along axis paxis with angle a
			Vector3D posSpline = QuaternionD.AngleAxis(a, paxis) * p1corr;
			
			// Interpolate from 1 to 0 for more smooth transition to the orbit
			posSpline = QuaternionD.Slerp(QuaternionD.identity, posCorr, corT) * posSpline;
			
			return posSpline * h;
		}
		
		#region Static functions
		/// <summary>
		/// Gets the height over the center
		/// </summary>
		/// <returns>The height.</returns>
		public static double Height(double h1, double h2, double dx, double dh, double T, double t)
		{
			// Past T the height continues linearly at the end speed dh.
			if (t > T) return h2 + (t - T) * dh;
			
			// Length of the rise phase, clamped between LT and 0.035 in jd units.
			double endTime = MathEx.clamp(T / 2.0, LT, 0.035);
			double mergeTime = T - endTime; // Last zero acceleration ending
			double ch0;
			if (dh > 0) {
				ch0 = Math.Max((h2 - h1) / 2, (h2 - h1 * RH));
				// With positive dh the final constant-acceleration phase is shortened so it covers
				// at most ch0 of height.
				mergeTime = Math.Min(mergeTime, 2 * ch0 / dh); // Allow up to end merge on 50% of length
			}
			
			double ch1 = dh * mergeTime / 2; // finish related to start
			// Height the rise phase must add so that the final phase ends exactly at h2 with speed
			// dh.
			double dch = h2 - ch1 - h1;	// dh additions
			
			double starth = Math.Min(endTime, T - mergeTime);
			if (t < starth) {
				// Sine easing gives zero vertical speed at the end of the rise.
				return h1 + dch * Math.Sin((t / starth) * Math.PI / 2.0);
			} else if (t < T - mergeTime) {
				return h1 + dch;
			} else { // finish
				double dhS = (dh / (2.0 * mergeTime));
				double dt = t - (T - mergeTime);
				// Constant acceleration from 0 to dh over mergeTime covers dh*mergeTime/2,
				// matching ch1.
				return h1 + dch + dhS * dt * dt;
			}
		}
		
		public static double Angle(double angle, double dx, double T, double t)
		{
			if (t > T) return angle + (t - T) * dx;
			// Starts with zero angle speed and ends with speed dx at T.
			return MathEx.Spline(0, angle, 0, dx, T, t);
		}
		#endregion
		
		public static QuaternionD LocalRotation(IBodyMath body, double jd) {
			QuaternionD equator = body.GetEquatorOrientation(jd);
			QuaternionD spin = body.GetSpin(jd);
			
			// Converts the right-handed body orientation into Unity's left-handed frame.
			return QuaternionD.Rh2Lh(QuaternionD.Conjugate(spin * equator));
		}
	}
}
