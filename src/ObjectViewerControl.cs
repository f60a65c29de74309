using System;
using UnityEngine;
using Evrerel.Sky;
using Evrerel.MathLib;
using Evrerel.Interface;

/// <summary>
/// Turns the view around the constellation on the screen: a drag turns it, and each new sign
/// comes in with a short swing from aside. Every frame it has the scene place the camera.
/// </summary>
public class ObjectViewerControl : MonoBehaviour {
	const float IntroTime = 3;
	const float IntroAngle = 30;

	public SkyCore skyCore;
	public Action OnTouch;
	public Func<bool> StopAnimation;

	readonly ObjectViewer viewer = new ObjectViewer();
	QuaternionD front = QuaternionD.identity;
	QuaternionD turn = QuaternionD.identity;
	float introTime = IntroTime;
	Vector2 lastTouch;

	public ObjectViewer Viewer {
		get { return viewer; }
	}

	public bool IsStartAnimation {
		get { return introTime < IntroTime; }
	}

	/// <summary>
	/// Faces the sign's figure, with its field of view, and starts the swing in.
	/// </summary>
	public void InitViewer(Constellation obj, StarGraphAdvanced graph, int index) {
		front = QuaternionD.LookRotation(obj.direction);
		turn = QuaternionD.identity;
		viewer.FieldOfView = obj.targetFov;
		introTime = 0;
		UpdateRotation();
	}

	void Update() {
		if (IsStartAnimation && (StopAnimation == null || !StopAnimation())) {
			introTime = Mathf.Min(introTime + Time.deltaTime, IntroTime);
		}
		if (Input.touches.Length == 1) {
			var touch = Input.touches[0];
			if (touch.phase == TouchPhase.Began) {
				// A touch that starts on a button is the button's.
				if (Button.enabledButtons.Exists(b => b.Contains(touch.position))) {
					return;
				}
				if (OnTouch != null) {
					OnTouch();
				}
				introTime = IntroTime;
			} else if (touch.phase == TouchPhase.Moved) {
				// A drag across the screen's height turns the view by its field of view.
				var degrees = (touch.position - lastTouch) * (float)viewer.FieldOfView / Screen.height;
				turn = turn * QuaternionD.AngleAxis(-degrees.x * MathEx.Deg2Rad, Vector3D.up) *
					QuaternionD.AngleAxis(degrees.y * MathEx.Deg2Rad, Vector3D.right);
			}
			lastTouch = touch.position;
		}
		UpdateRotation();
		skyCore.ApplyViewer(viewer);
	}

	void UpdateRotation() {
		var swing = 1 - Mathf.SmoothStep(0, 1, introTime / IntroTime);
		viewer.Rotation = front * turn * QuaternionD.AngleAxis(swing * IntroAngle * MathEx.Deg2Rad, Vector3D.up);
	}
}
