/*
 * Models a body's path as a series of elliptical orbits, each used from its epoch until the next
 * orbit's epoch. The orbits come either from a fixed-column text file in streaming assets or from
 * a supplied list. FinishInit then records the largest eccentricity and, for each adjacent pair, a
 * rotation between the two orbits at the switch time. GetPosition picks the active orbit with
 * OrbitIndex, eases its direction and distance toward the next orbit across the interval, then
 * scales, rotates out of the orbit frame, flips x and adds any correction.
 */
using UnityEngine;
using System.Collections.Generic;
using Evrerel.Astronomy.Planets.Celestia;
using System.IO;
using System;
using System.Globalization;
using Evrerel.MathLib;

namespace Evrerel.Astronomy
{
	/// <summary>
	/// Spline between 2 elliptical orbits
	/// </summary>
	public class MultiEllipseBodyMath : BaseBodyMath
	{
		public delegate Vector3D GetCorrectionDelegate(double jd);
		
		/// <summary>
		/// Must be non-empty with ascending epochs, since OrbitIndex and FinishInit rely on both.
		/// </summary>
		List<EllipticalOrbit> _orbits = new List<EllipticalOrbit>();
		/// <summary>
		/// Entry i rotates orbit i toward orbit i+1, so the list always has one entry fewer than
		/// _orbits.
		/// </summary>
		List<QuaternionD> _corrections = new List<QuaternionD>();
		/// <summary>
		/// Optional offset, added last in GetPosition, after the unit scaling and the x flip.
		/// </summary>
		public GetCorrectionDelegate GetCorrection;
		double maxEccentricity;
		
		public MultiEllipseBodyMath(string path)
		{
			// Read datafile to orbits
			string[] lines = Utils.LoadTextFromStreamingAssets(Path.Combine(Application.streamingAssetsPath, path)).Split(new char[] {'\n'}, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i != lines.Length; i++)
			{
				string s = lines[i];
				// Fields are read by fixed character offsets, so a line shorter than 337
				// characters makes Substring throw.
				double jd = Convert.ToDouble(s.Substring(0, 17), CultureInfo.InvariantCulture);
				double e = Convert.ToDouble(s.Substring(51, 22), CultureInfo.InvariantCulture);
				double inclination = Convert.ToDouble(s.Substring(99, 22), CultureInfo.InvariantCulture);
				double ascendingNode = Convert.ToDouble(s.Substring(123, 22), CultureInfo.InvariantCulture);
				double argOfPericenter = Convert.ToDouble(s.Substring(147, 22), CultureInfo.InvariantCulture);
				double meanAnomaly = Convert.ToDouble(s.Substring(219, 22), CultureInfo.InvariantCulture);
				double semiMajorAxis = Convert.ToDouble(s.Substring(267, 22), CultureInfo.InvariantCulture);
				double period = Convert.ToDouble(s.Substring(315, 22), CultureInfo.InvariantCulture);
				
				_orbits.Add(new EllipticalOrbit(AstroConstants.Pericenter(semiMajorAxis, e), e, inclination, ascendingNode, argOfPericenter, meanAnomaly, period, jd, false));
				if (i == 0) orbitSize = semiMajorAxis * AstroConstants.AU;
			}
			
			_bodyFrame = BodyMath.EclipticFrame;
			_orbitFrame = BodyMath.EclipticFrame;
			
			FinishInit();
		}
		
		public MultiEllipseBodyMath(List<EllipticalOrbit> ellipses, RotationModel rotation, ReferenceFrame bodyFrame, IBodyMath parentOfOrbitFrame)
		{
			_orbits = ellipses;
			// Uses the same bounding-radius scaling as OrbitSize, unlike the file constructor,
			// which uses the semi-major axis times AU.
			orbitSize = _orbits[0].getBoundingRadius() * AstroConstants.EarthRadiusKMInverse;
			_rotation = rotation;
			_bodyFrame = bodyFrame;
			_orbitFrame = new BodyMeanEquatorFrame(parentOfOrbitFrame);
			FinishInit();
		}
		
		void FinishInit() {
			maxEccentricity = 0;
			for (int i = 0; i != _orbits.Count; i++) {
				maxEccentricity = Math.Max(maxEccentricity, _orbits[i].eccentricity);
			}
			
			_corrections = new List<QuaternionD>();
			for (int i = 0; i < _orbits.Count - 1; i++) {
				// Both positions are taken at the later epoch, so the rotation closes the
				// direction gap exactly where GetPosition switches orbits.
				Vector3D p1 = _orbits[i].positionAtTime(_orbits[i + 1].epoch);
				Vector3D p2 = _orbits[i + 1].positionAtTime(_orbits[i + 1].epoch);
				
				QuaternionD corr = QuaternionD.FromToRotation(p1.normalized, p2.normalized);
				_corrections.Add(corr);
			}
		}
		
		public int OrbitIndex(double jd)
		{
			if (jd <= _orbits[0].epoch) return 0;
			if (jd >= _orbits[_orbits.Count - 1].epoch) return _orbits.Count - 1;
			
			// Returns the last orbit whose epoch is not after jd; with epochs 10, 20 and 30, jd 25
			// gives index 1.
			for (int i = _orbits.Count - 1; i >= 0; i--) {
				if (_orbits[i].epoch <= jd) return i;
			}
			
			return 0;
		}
		
		public override Vector3D GetPosition(double jd)
		{
			int i = OrbitIndex(jd);
			Vector3D pos = _orbits[i].positionAtTime(jd);
			if (i < _orbits.Count - 1) {
				// This runs from 0 at this orbit's epoch toward 1 at the next; it is negative
				// before the first epoch, so no blend is applied there.
				double time_percent = (jd - _orbits[i].epoch) / (_orbits[i + 1].epoch - _orbits[i].epoch);
				if (time_percent > 0) {
					// The cosine ease gives 0 at the interval start, 0.5 halfway and 1 at the next
					// epoch, with zero slope at both ends.
					double corT = Math.Cos(Math.PI * (time_percent - 1)) * 0.5 + 0.5;
					pos = QuaternionD.Slerp(QuaternionD.identity, _corrections[i], corT) * pos;
					
					// Blend the distance towards the next orbit
					double p = pos.magnitude;
					double pd = _orbits[i + 1].positionAtTime(jd).magnitude;
					// The radius is mixed linearly by corT; for example, p of 100, pd of 110 and
					// corT of 0.5 give 105.
					double blended = p * (1 - corT) + pd * corT;
					pos *= blended / p;
				}
			}
			pos = pos * AstroConstants.EarthRadiusKMInverse;
			
			QuaternionD orient = _orbitFrame.getOrientation(jd);
			pos = QuaternionD.Conjugate(orient) * pos;
			
			// Righthanded to lefthanded Unity position
			pos.x = -pos.x;
			
			// Finally, apply correction caused by n-body simulation
			if (GetCorrection != null) pos += GetCorrection(jd);
			
			return pos;
		}
		
		public override double OrbitPeriod(double jd)
		{
			// Period and size come from the active orbit without blending, so they step at each
			// epoch.
			return _orbits[OrbitIndex(jd)].period;
		}
		
		public override double OrbitSize(double jd)
		{
			return _orbits[OrbitIndex(jd)].getBoundingRadius() * AstroConstants.EarthRadiusKMInverse;
		}
		
		/// <summary>
		/// Gets the max eccentricity value.
		/// </summary>
		/// <value>The max eccentricity value.</value>
		public double MaxEccentricity {
			get { return maxEccentricity; }
		}
		
		/// <summary>
		/// Gets the eccentricity at the specified jd.
		/// </summary>
		/// <returns>The eccentricity.</returns>
		/// <param name="jd">Jd.</param>
		public double Eccentricity(double jd)
		{
			return _orbits[OrbitIndex(jd)].eccentricity;
		}
		
		public double FirstJD {
			get { return _orbits[0].epoch; }
		}
		
		public double LastJD {
			get { return _orbits[_orbits.Count - 1].epoch; }
		}
		
		public EllipticalOrbit FirstOrbit {
			get { return _orbits[0]; }
		}
		
		public EllipticalOrbit LastOrbit {
			get { return _orbits[_orbits.Count - 1]; }
		}
	}
}
