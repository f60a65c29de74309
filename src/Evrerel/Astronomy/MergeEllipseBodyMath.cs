using UnityEngine;
using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Spline between 2 elliptical orbits
	/// </summary>
	public class MergeEllipseBodyMath : BaseBodyMath
	{
		IBodyMath parent; // Our start and finish orbits parent
		IBodyMath from, next; // Start and finish orbits on different planes
		double startJD;
		double finishJD;
		double angle;
		double angle0; // Angle used by the eccentric spline. Use angle if E = 0;
		double angleSpeed1;
		double angleSpeed2;
		
		// Starting eccentirc orbit radii and derrivatives respectively
		double h1;
		double dh1;
		
		// Ending eccentirc orbit radii and derrivatives respectively
		double h2;
		double dh2;
		
		double E, A, Fi, Fi0; // Target eccentricity, target orbit size, target anomaly and center-based anomaly respectively
		
		Vector3D p1, p2; // Starting related to parent and ending related to parent
		Vector3D n1, n2; // Starting normalized normal and ending normalized normal respectively
		QuaternionD axisCorr; // rotation corrector from n1 to n2
		
		// Calculates spline and correction rotation (correctly handling degenerated cases)
		public MergeEllipseBodyMath(IBodyMath parent, IBodyMath from, IBodyMath next, double startJD, double finishJD)
		{
			this.parent = parent;
			this.from = from;
			this.next = next;
			this.startJD = startJD;
			this.finishJD = finishJD;
			
			// Finite valid spans cap the difference step for bodies that exist only over a short
			// interval.
			double fromPeriod = !double.IsInfinity(from.MaxValidDate) && !double.IsInfinity(from.MinValidDate) ? from.MaxValidDate - from.MinValidDate : double.PositiveInfinity;
			double nextPeriod = !double.IsInfinity(next.MaxValidDate) && !double.IsInfinity(next.MinValidDate) ? next.MaxValidDate - next.MinValidDate : double.PositiveInfinity;
			double nextOrbitPeriod = next.OrbitPeriod(finishJD);
			// Take only 0.01% of T to avoid artifacts
			double fromdt = Math.Min(from.OrbitPeriod(startJD), fromPeriod) / 10000.0;
			double nextdt = Math.Min(nextOrbitPeriod, nextPeriod) / 10000.0;
			
			// Vals are orbits parent related, because we want it in mean equatorial frame
			p1 = from.Cache.GetRealPositionFromCache(startJD) - parent.Cache.GetRealPositionFromCache(startJD);
			Vector3D p0 = from.Cache.GetRealPositionFromCache(startJD - fromdt) - parent.Cache.GetRealPositionFromCache(startJD - fromdt);
			p2 = next.Cache.GetRealPositionFromCache(finishJD) - parent.Cache.GetRealPositionFromCache(finishJD);
			Vector3D p22 = next.Cache.GetRealPositionFromCache(finishJD + nextdt) - parent.Cache.GetRealPositionFromCache(finishJD + nextdt);
			
			h1 = p1.magnitude;
			h2 = p2.magnitude;
			
			double h1L = p0.magnitude;
			double h2R = p22.magnitude;
			
			p1 /= h1;
			p2 /= h2;
			
			// Prepare emdpoint derivatives
			dh1 = (h1 - h1L) / fromdt;
			dh2 = (h2R - h2) / nextdt;
			
			angleSpeed1 = Vector3D.Angle(p0, p1) / fromdt;
			angleSpeed2 = Vector3D.Angle(p2, p22) / nextdt;
			
			n1 = Vector3D.Cross(p0, p1).normalized;
			n2 = Vector3D.Cross(p2, p22).normalized;
			
			// Rotation that turns the starting orbit plane into the ending one.
			axisCorr = QuaternionD.FromToRotation(n1, n2);
			Vector3D p1normal = axisCorr * p1;
			
			// The start direction is compared after turning it into the target plane; the angle is
			// measured prograde about n2.
			double startAngle = Vector3D.Angle(p1normal, p2);
			if (Vector3D.Dot(n2, Vector3D.Cross(p1normal, p2)) < 0) startAngle = 2 * Math.PI - startAngle;
			
			// Whole extra turns estimated from the mean of both angle speeds over the interval,
			// rounded to the nearest.
			int rounds = (int)((finishJD - startJD) * (angleSpeed1 / 2 + angleSpeed2 / 2) / (2 * Math.PI) + 0.5);
			angle = startAngle + rounds * 2 * Math.PI;
			
			// Only eccentric targets take the ellipse path; otherwise E stays 0 and GetPosition
			// uses the radius spline.
			if (next is SatelliteBodyMath && (next as SatelliteBodyMath).Eccentricity > 0.01) {
				double nextEcc = (next as SatelliteBodyMath).Eccentricity;
				double nextOrbitSize = next.OrbitSize(finishJD);
				
				// Parent must be in focus, and the distance to it at the finish is h2.
				// From this find the position on the target orbit relative to its center.
				
				double nextCosFi = (nextOrbitSize * (1 - nextEcc * nextEcc) / h2 - 1) / nextEcc;
				// h2 is not reachable on that ellipse, so size and angle are taken again from the
				// opposite side of the orbit half a period later.
				if (Math.Abs(nextCosFi) > 1) {
					Vector3D nextC = next.GetPosition(finishJD + nextOrbitPeriod / 2.0);
					double dd = nextC.magnitude;
					nextCosFi = (2 / (h2 / dd + 1) - 1) / nextEcc;
					nextOrbitSize = h2 * (1 + nextEcc * nextCosFi) / (1 - nextEcc * nextEcc);
				}
				if (Math.Abs(nextCosFi) <= 1) {
					E = nextEcc;
					A = nextOrbitSize;
					// Using A as foci and h to reach orbit we now get the target point relative to orbit center.
					Fi = Math.Acos(nextCosFi);
					// A falling radius means the body is past apoapsis, so the anomaly is
					// negative.
					if (h2R < h2) Fi = -Fi;
					
					double xx = h2 * Math.Cos(Fi);
					double yy = h2 * Math.Sin(Fi);
					// Shifting by E*A and dividing y by sqrt(1-E²) moves from focus to center and
					// unsquashes the ellipse, giving the center-based anomaly Fi0.
					xx += E * A;
					
					yy /= Math.Sqrt(1 - E * E);
					Fi0 = Math.Atan2(yy, xx);
					// Target mean angle speed replaces the sampled one for the eccentric case.
					angleSpeed2 = (2 * Math.PI / nextOrbitPeriod);
					
					rounds = (int)((finishJD - startJD) * (angleSpeed1 / 2 + angleSpeed2 / 2) / (2 * Math.PI) + 0.5);
					angle = startAngle + rounds * 2 * Math.PI;
					
					double corrAngle = startAngle + Fi0 - Fi;
					// Stays 0 when cosFi cannot be solved, and E also stays 0 then.
					angle0 = corrAngle + rounds * 2 * Math.PI; // We'll use this input the spline on another depth
				}
			}
			
			orbitPeriod = nextOrbitPeriod;
			orbitSize = next.OrbitSize(finishJD);
			maxValidDate = finishJD;
			minValidDate = startJD;
		}
		
		/// <summary>
		/// Calculates spline at given time.
		/// </summary>
		/// <returns>The position.</returns>
		/// <param name="jd">Absolute time</param>
		public override Vector3D GetPosition(double jd)
		{
			Vector3D parentPos = parent.Cache.GetRealPositionFromCache(jd);
			// Outside the interval follow the source or target orbit so the ends meet.
			if (jd < startJD) return from.Cache.GetRealPositionFromCache(jd) - parentPos;
			if (jd >= finishJD) return next.Cache.GetRealPositionFromCache(jd) - parentPos;
			
			double dt = finishJD - startJD;
			double time = jd - startJD;
			double angle = MathEx.Spline(0, this.angle, angleSpeed1, angleSpeed2, dt, time);
			
			double h;
			if (0 == E) {
				double minHeight = Math.Min(h1, h2);
				double maxHeight = Math.Max(h1, h2);
				// Clamp keeps spline overshoot within half the height difference above the higher
				// end and not below the lower end.
				double maxHeightMargin = (maxHeight - minHeight) * 0.5;
				h = MathEx.clamp(MathEx.Spline(h1, h2, dh1, dh2, dt, time), minHeight, maxHeight + maxHeightMargin);
			} else {
				// Move along an ellipse whose eccentricity and size grow towards the target orbit.
				double p = dt * angle / this.angle;
				double lEcc = E;
				double lA = A;
				// Size and eccentricity grow linearly from the start radius to the target over lT.
				double lT = Math.Min(A / h1, dt);
				if (p < lT) {
					lA = A * p / lT + h1 * (1 - p / lT);
					lEcc = E * p / lT;
				}
				
				double lFi = Fi0 - angle0 * (1 - p / dt);
				
				double ff = lA * Math.Cos(lFi);
				double ffs = lA * Math.Sin(lFi);
				
				ff -= lA * lEcc;
				ffs *= Math.Sqrt(1 - lEcc * lEcc);
				
				double nFi = Math.Atan2(ffs, ff);
				
				// Radius from the conic equation at the focus-based anomaly nFi.
				h = lA * (1 - lEcc * lEcc) / (1 + lEcc * Math.Cos(nFi));
				
				// Shifts the angle so that at the end nFi equals Fi and the angle equals
				// this.angle.
				angle = this.angle + nFi - Fi;
			}
			
			// Keep cos interpolation from 0 to 1 to have more smooth transition to finish
			double corT = Math.Cos(Math.PI * (1 - time / dt)) * 0.5 + 0.5;
			QuaternionD axcorr = QuaternionD.Slerp(QuaternionD.identity, axisCorr, corT); // p1 -> X correction
			
			Vector3D axis = axcorr * n1; // Rotate orbital axis to match target axis
			Vector3D direction = axcorr * p1; // Rotate orbital direction to match target direction
			
			// Rotate the position direction by the arc angle around the orbital axis
			return QuaternionD.AngleAxis(angle, axis) * direction * h;
		}
		
		public override double OrbitPeriod (double jd)
		{
			// Centred difference of the spline angle; near the ends the neighbouring orbit's
			// period is used.
			double dt = 1e-3;
			// Times we may go right of left
			if (jd - dt / 2.0 < startJD) return from.OrbitPeriod(jd);
			if (jd + dt / 2.0 > finishJD) return next.OrbitPeriod(jd);
			
			double ft = finishJD - startJD;
			double time = jd - startJD;
			double angle1 = MathEx.Spline(0, angle, angleSpeed1, angleSpeed2, ft, time - dt / 2);
			double angle2 = MathEx.Spline(0, angle, angleSpeed1, angleSpeed2, ft, time + dt / 2);
			double speed = Math.Abs(angle1 - angle2) / dt;
			return (2 * Math.PI) / speed;
		}
	}
}
