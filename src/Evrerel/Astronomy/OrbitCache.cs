/*
 * Wraps an IBodyMath body with a SplineD whose CalcVal samples the body's raw positions, and
 * serves positions through that spline when accuracy is positive. The constructor stores accuracy,
 * regularity and the parent-position delegate, then builds the spline, whose step, tolerance and
 * hash limit come from SetAccuracy. GetPositionFromCache memoizes the last date asked for, and
 * GetRealPositionFromCache adds the parent's position on top.
 */
using System;

using UnityEngine;

using Evrerel.MathLib;

namespace Evrerel.Astronomy {	
public class OrbitCache
{	
	private const int SEGMENTS = 256;
	private const double MAX_ORBIT_PERIOD = 365250.0;
	
	//cached values
	private SplineD _spline;
	private double _accuracy = 1;
	private IBodyMath _body;
	private OrbitCache _parent;
	private bool _isRegular;  // true if orbit is repeatable forever
	
	/// <summary>
	/// One-entry memo of the most recent GetPositionFromCache date and result.
	/// </summary>
	private Vector3D lastPosition;
	private double lastJD;
	
	private Func<double, Vector3D> GetParentPosition;
	
	/// <summary>
	/// These fields must be assigned before SetBodyMath, because Recalculate and SetAccuracy read
	/// _isRegular and _accuracy.
	/// </summary>
	public OrbitCache(string name, IBodyMath body, Func<double, Vector3D> parentPos, bool regularOrbit, double accuracy) {		
		_accuracy = accuracy;
		GetParentPosition = parentPos;
		_isRegular = regularOrbit;
		SetBodyMath(body);
	}
	
	private void SetBodyMath(IBodyMath body) {
		_body = body; //assuming that it's already initialized!
		Recalculate();
	}
	
	//Calculates orbit spline
	private void Recalculate() {
		_spline = new SplineD();
		_spline.CalcVal      = GetOriginalPosition;
		
		_spline.Regular = _isRegular;
		SetAccuracy(_accuracy);
	}
	
	/// <summary>
	/// Picks the date whose orbit period sets the spline step: the midpoint of the validity range,
	/// the finite end if only one is infinite, or 0 if both are; 2451545 to 2451910.5 gives
	/// 2451727.75.
	/// </summary>
	private double MidJD {
		get {
			double minJD = _body.MinValidDate;
			double maxJD = _body.MaxValidDate;
			bool minIsInfinity = Double.IsInfinity(minJD);
			bool maxIsInfinity = Double.IsInfinity(maxJD);
			if (minIsInfinity)
				if (maxIsInfinity)
					return 0;
			if (minIsInfinity)
				return maxJD;
			if (maxIsInfinity)
				return minJD;
			return (minJD + maxJD) / 2;
		}
	}
	
	/// <summary>
	/// Regular orbits use period/256. Others use accuracy × period/16, any period above
	/// MAX_ORBIT_PERIOD counting as MAX_ORBIT_PERIOD. For example, period 1600 at accuracy 1 gives
	/// step 100.
	/// </summary>
	public void SetAccuracy(double value) {
		_accuracy = value;
		
		double orbitPeriodForStep = OrbitPeriod(MidJD);
		if (_isRegular)
			_spline.Step = orbitPeriodForStep / SEGMENTS;
		else
			_spline.Step = _accuracy * (orbitPeriodForStep > MAX_ORBIT_PERIOD ? MAX_ORBIT_PERIOD : orbitPeriodForStep) / 16;
		
		// Tolerance scales with accuracy, so accuracy 2 gives epsilon 0.002.
		const double TOLERANCE = 1e-3;
		_spline.SetEpsilon(TOLERANCE * _accuracy);
		
		// Regular orbits get hash limit 1 for a zero period or a stationary body, else 768; others
		// get 1 at accuracy 0, else 1000.
		int instantCheck = 0;
		if (_isRegular) {
			if (orbitPeriodForStep == 0)
				instantCheck = 1;
			else
				if (_body is StationaryBodyMath)
					instantCheck = 1;
				else
					instantCheck = 768;
		} else {
			if (_accuracy == 0)
				instantCheck = 1;
			else
				instantCheck = 1000;
		}
		
		_spline.SetHashLimit(instantCheck);
	}
	
	public double Accuracy {
		get{
			return _accuracy;
		}
	}

	/// <summary>
	/// At accuracy 0 or below the spline is bypassed and the body is evaluated directly; the result
	/// is still memoized.
	/// </summary>
	public Vector3D GetPositionFromCache(double jd) {
		if (lastJD != jd){
			lastPosition = (_accuracy > 0) ?
				_spline.GetValue(jd) :  _body.GetPosition(jd);
			lastJD = jd;
		}
		return lastPosition;
	}

	/// <summary>
	/// Zeroing lastJD makes the next lookup for any nonzero date recompute.
	/// </summary>
	public void ResetCache(){
		lastJD = 0;
	}

	public Vector3D GetRealPositionFromCache(double jd) {
		Vector3D position = GetPositionFromCache(jd);
		if (GetParentPosition != null)
			position += GetParentPosition(jd);
		return position;
	}
	
	// Returning the solar coords of the object at a given julian date without cache
	public Vector3D GetOriginalPosition(double jd) {
		return _body.GetPosition(jd);
	}
	
	public bool IsValid(double jd) {
		return _body.Validate(jd);
	}
	
	//non-cached values
	public Vector3D ParentPosition(double jd) {
		return GetParentPosition(jd);
	}
	
	public double OrbitPeriod(double jd) {
		return _body.OrbitPeriod(jd);
	}
	
	public double OrbitSize(double jd) {
		return _body.OrbitSize(jd);
	}

	public double RotationPeriod {
		get {
			return _body.RotationPeriod;
		}
	}

	/// <summary>
	/// Returns identity for bodies without rotation; otherwise combines equator orientation and
	/// spin, conjugates the product and passes it through Rh2Lh.
	/// </summary>
	public QuaternionD GetLocalRotation(double jd) {
		if (!_body.HasRotation())
			return QuaternionD.identity;
		QuaternionD eqOr = _body.GetEquatorOrientation(jd);
		QuaternionD spin = _body.GetSpin(jd);
		return QuaternionD.Rh2Lh(QuaternionD.Conjugate(spin * eqOr));
	}

}
}
