using UnityEngine;
using System;
using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Landing body math. Controls body motion after landing has started
	/// </summary>
	public class LandingBodyMath : BaseBodyMath
	{
		/// <summary>
		/// Valid only from startJD to finishJD; GetPosition returns the fixed landingPos from
		/// finishJD on.
		/// </summary>
		private double startJD;
		private double finishJD;
		private Vector3D landingPos;
		
		// At landingStarted:
		private Vector3D landingAxis;
		private double dx, angle; // dx - angle change speed, ap to pe, rad/sec, angle - angle over the angle from ap to current position
		private double dh, h0, h1;
		private Vector3D sp; // starting up dir
		private Vector3D lp; // ending up dir
		private QuaternionD corr; // up/down finishing correction
		
		public LandingBodyMath(IBodyMath parent, IBodyMath from, Vector3D landingLonLatAlt, double startJD, double finishJD)
		{
			// Fix landing lat/lon to finishJD
			Vector3D landingLocalPoint = MathEx.LonLatDegToDecart(landingLonLatAlt.x, landingLonLatAlt.y);
			QuaternionD localRotation = LaunchBodyMath.LocalRotation(parent, finishJD);
			// Point in world space
			lp = localRotation * landingLocalPoint;
			
			// Get rotated landing point locally rotated with body (lp), with height we need in the finish and fix it.
			h1 = landingLonLatAlt.z;
			landingPos = lp * h1;
			// lp and h1 must be set before FinishInitFrom, which aims the arc at lp and builds the
			// correction toward it.
			FinishInitFrom(parent, from, startJD, finishJD);
		}
		
		public LandingBodyMath(IBodyMath parent, IBodyMath from, IBodyMath next, double startJD, double finishJD)
		{
			// Landing on another body's position: the target is where next is at finishJD,
			// relative to parent.
			landingPos = next.Cache.GetRealPositionFromCache(finishJD) - parent.Cache.GetRealPositionFromCache(finishJD);
			h1 = landingPos.magnitude;
			lp = landingPos / h1;
			
			FinishInitFrom(parent, from, startJD, finishJD);
		}
		
		public LandingBodyMath(IBodyMath parent, Vector3D landingLonLatAlt, Vector3D fromDir, double startJD, double finishJD)
		{
			// Fix landing lat/lon to finishJD
			Vector3D landingLocalPoint = MathEx.LonLatDegToDecart(landingLonLatAlt.x, landingLonLatAlt.y);
			QuaternionD localRotation = LaunchBodyMath.LocalRotation(parent, finishJD);
			// Point in world space
			lp = localRotation * landingLocalPoint;
			
			// Get up on world space
			Vector3D up = Vector3D.up - landingLocalPoint * landingLocalPoint.y;
			Vector3D upWorld = localRotation * -up.normalized;
			
			// Arc plane contains the incoming direction and the landing point; the sign flip keeps
			// the axis on the same side as upWorld.
			landingAxis = Vector3D.Cross(fromDir, lp).normalized;
			if (Vector3D.Dot(landingAxis, upWorld) < 0)
				landingAxis = -landingAxis;
			
			sp = Vector3D.Cross(fromDir, landingAxis).normalized;
			dh = 0;
			// The preferred angle speed.
			dx = LaunchBodyMath.RAS;
			angle = LaunchBodyMath.GetAngle(sp, lp, landingAxis, dx, finishJD - startJD);
			
			// Starts 3% above the landing altitude, matching LaunchBodyMath.RH.
			h0 = landingLonLatAlt.z * LaunchBodyMath.RH;
			h1 = landingLonLatAlt.z;
			landingPos = lp * h1;
			
			// sp and lp already lie on the arc plane here, so no end correction is applied.
			corr = QuaternionD.identity;
			
			FinishInit(startJD, finishJD);
		}
		
		private void FinishInitFrom(IBodyMath parent, IBodyMath from, double startJD, double finishJD)
		{
			Vector3D fromPos = from.Cache.GetRealPositionFromCache(startJD) - parent.Cache.GetRealPositionFromCache(startJD);
			h0 = fromPos.magnitude;
			sp = fromPos / h0;
			
			// Backward difference over a short step gives the incoming vertical speed dh and angle
			// speed dx at startJD.
			double dt = 0.0001;
			Vector3D fromPos2 = from.Cache.GetRealPositionFromCache(startJD - dt) - parent.Cache.GetRealPositionFromCache(startJD - dt);
			double h2 = fromPos2.magnitude;
			fromPos2 = fromPos2 / h2;
			
			landingAxis = Vector3D.Cross(fromPos2, sp).normalized;
			dh = (h2 - h0) / dt;
			dx = Vector3D.Angle(fromPos2, sp) / dt;
			angle = LaunchBodyMath.GetAngle(sp, lp, landingAxis, dx, finishJD - startJD);
			
			Vector3D op = QuaternionD.AngleAxis(angle, landingAxis) * sp;
			// The arc with this angle may not end exactly at lp; corr closes that gap and is
			// blended in by GetPosition.
			corr = QuaternionD.FromToRotation(op, lp);
			FinishInit(startJD, finishJD);
		}
		
		private void FinishInit(double startJD, double finishJD) 
		{
			this.startJD = startJD;
			this.finishJD = finishJD;
			
			orbitPeriod = 2 * Math.PI / dx;
			orbitSize = h0;
			
			curvature = 1000; // about 1000 km
			maxValidDate = finishJD;
			minValidDate = startJD;
		}
		
		public override Vector3D GetPosition(double jd)
		{
			// Clamp after touchdown so the body stays put.
			if (jd >= finishJD) return landingPos;
			
			double t = jd - startJD;
			double T = finishJD - startJD;
			
			// Landing reuses the launch curves run backwards, so time is counted from the end.
			double t_from_end = T - t;
			
			double h = LaunchBodyMath.Height(h1, h0, dx, dh, T, t_from_end);
			double a = angle - LaunchBodyMath.Angle(angle, dx, T, t_from_end);
			
			Vector3D p2 = QuaternionD.AngleAxis(a, landingAxis) * sp;
			
			// Use cosine interpolation in [-pi, 0] to find spline needed to merge to landing position
			double corT = Math.Cos(Math.PI * (-1 + t / T)) * 0.5 + 0.5;
			
			// corT goes 0 at start to 1 at finishJD, so the correction is fully applied only on
			// touchdown.
			return QuaternionD.Slerp(QuaternionD.identity, corr, corT) * p2 * h;
		}
	}
}
