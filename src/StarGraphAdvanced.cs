/*
 * Extends StarGraph with a per-constellation radius correction, a camera-distance curve and
 * per-frame shader parameters for twinkling and point scaling.
 */
using System;
using UnityEngine;

using Evrerel;
using Evrerel.Sky;
using Evrerel.MathLib;

public class StarGraphAdvanced : StarGraph {
	
	public double
		radiusCorr {get; set;}

	public delegate bool StopAnimationDelegate();
	public StopAnimationDelegate
	StopAnimation;

	public override void Set(Constellation constellation) {
		StepTime = 0.25f;
		base.Set(constellation);
	}

	/// <summary>
	/// StopAnimation is invoked without a null check, so it must be assigned before the first
	/// Update; returning true zeroes both animation times.
	/// </summary>
	public override void Update(){
		if (StopAnimation() == true)
			visibilityAnimationTime = selectionAnimationTime = 0f;

		SkyCoreBase.Instance.GetSelectedObject = () =>{
			return constellation;		
		};

		base.Update();

		{
			// A triangle wave between 1 and 11 with a 10-second period, split into integer and
			// fraction; at 3.2 s it gives 4.6, so n = 4, f = 0.6.
			float value = (float)Math.Abs(MathEx.Remainder(Time.realtimeSinceStartup * 2.0, 20.0) - 10) + 1f;
			float n = Mathf.Floor(value);
			float f = value - n;
			Vector2 twinkle = new Vector2(n, f);
			fakeStarsRenderer.material.SetVector("_Twinkle", twinkle);

			fakeStarsRenderer.material.SetFloat("_MaxScale", 24 * Utils.PixelScale(1));
			fakeStarsRenderer.material.SetVector("_MainCameraPos", (Vector3)SkyCoreBase.Viewer.Position);

			verticesRenderer.material.SetFloat("_MaxScale", 48 * Utils.PixelScale(1));
			verticesRenderer.material.SetVector("_MainCameraPos", (Vector3)SkyCoreBase.Viewer.Position);
		}
	}

	public override double FunCameraDistance(Vector3D ray) {
		double l = constellationCenter.magnitude;
		double l0 = rotationCenter.magnitude;
		double r = constellationRadius;
		double R = constellation.RadiusInScene * radiusCorr;
		double D = Constellation.MagicDistance;
		double v = R / D;
		double y = l0;
		double h = (r + l - l0) / v;
		h = MathEx.clamp(h, y, 3 * y);
		// c runs from 0 to 1 for unit vectors and c − c³/2 from 0 to 0.5, so with y = 10 and h
		// clamped to 30 the distance is 10 when ray opposes constellation.direction and 20 when it
		// matches.
		double c = (1 + Vector3D.Dot(ray, constellation.direction)) / 2;
		return y + (h - y) * (c - c * c * c / 2);
	}
}
