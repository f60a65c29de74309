/*
 * Drives a scene that shows one constellation at a time, chosen from a fixed list of twelve
 * indices into the constellation database. Awake registers global delegates (observer at the
 * origin, this object as viewer, color lookup) and loads the constellations, so it must run before
 * Start shows the first one. SetConstellation loads the constellation's mesh, places and tints the
 * image, configures the star graph, viewer control and captions, then raises ObjectChanged. The
 * class also serves as the IViewer, reporting camera state and converting between a universal
 * field of view and the camera's vertical one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

using Evrerel.Sky;
using Evrerel.MathLib;

public class SkyCore : MonoBehaviour, IViewer {

	public event Action ObjectChanged;

	private int
		currentIndex = 0;

	private List<Constellation>
		constellations;

	/// <summary>
	/// Positions in the constellation list; Corr below is parallel, so Corr[i] is the radius
	/// correction for IDs[i] and both arrays must keep the same length.
	/// </summary>
	private readonly int[] IDs = {
		73,
		7,
		82,
		81,
		86,
		80,
		79,
		76,
		87,
		18,
		17,
		19,
		};

	private readonly double[] Corr = {
		0.85,
		0.95,
		0.81,
		1.00,
		0.78,
		0.83,
		0.90,
		0.71,
		0.88,
		0.89,
		0.85,
		0.91,
	};

	[SerializeField]
	private GameObject
		image;

	[SerializeField]
	private StarGraphAdvanced
		starGraph;

	[SerializeField]
	private InfoCaptions
		captions;

	public ObjectViewerControl
		viewerControl;

	public Camera
		mainCamera,
		galaCamera;

	public bool movingMode;
	public float movingRa;
	public float movingDec;

	/// <summary>
	/// The setter stores the value unwrapped; CurrentObject and ObjectAt wrap it with
	/// MathEx.Remainder, so index 13 selects IDs[1], constellation 7.
	/// </summary>
	public int CurrentIndex {
		get {
			return currentIndex; }
		set {
			currentIndex = value; }
	}

	public Constellation CurrentObject {
		get {
			return constellations[IDs[MathEx.Remainder(currentIndex, IDs.Length)]];
		}
	}

	public Constellation ObjectAt(int index) {
		return constellations[IDs[MathEx.Remainder(index, IDs.Length)]];
	}
		

	private void Awake() {

		SkyCoreBase.Instance.GetNavigatorPosition = () => {
			return Vector3D.zero; };

		SkyCoreBase.Instance.GetViewer = () => {
			return this;  };

		// The two-argument ColorByKey overload is used only when a default key is supplied.
		VisualState.GetColorByKey = (string colorKey, string defaultColorKey) => {
			return defaultColorKey != null ?
				Styles.Instance.ColorByKey(colorKey, defaultColorKey) :
				Styles.Instance.ColorByKey(colorKey);
		};

		InfoState.infoFade = 0;

		constellations = new List<Constellation>(ObjectsDB.ConstellationObjects());

	}

	/// <summary>
	/// Indexes IDs and Corr without wrapping, so index must lie in 0..11; if no Mesh loads from
	/// Constellations/&lt;name&gt;, it returns false before changing any state.
	/// </summary>
	private bool SetConstellation(int index) {
		Constellation constellation = constellations[IDs[index]];
		UnityEngine.Object res = Resources.Load(Path.Combine("Constellations", constellation.name));
		Mesh mesh = res as Mesh;
		if (mesh == null)
			return false;
		image.GetComponent<MeshFilter>().mesh = mesh;
		movingRa = constellation.ra;
		movingDec = constellation.dec;
		InfoState.skyObject = constellation;
		// radiusCorr is set before Set so later FunCameraDistance calls use this constellation's
		// correction; captions are rebuilt only after the star graph holds the new constellation.
		starGraph.radiusCorr = Corr[index];
		starGraph.Set(constellation);
		SetImagePosition(constellation);
		image.GetComponent<ConstellationBlink>().SetBlink();
		viewerControl.InitViewer(constellation, starGraph, index);
		captions.RecreateCaptions(starGraph);
		if (ObjectChanged != null)
			ObjectChanged();
		// Clears the selected object; StarGraphAdvanced.Update reassigns it to its constellation
		// every frame.
		SkyCoreBase.Instance.GetSelectedObject = () => {
			return null; };
		return true;
	}

	private void SetImagePosition(Constellation constellation) {

		// pointingDir is the unit vector along imageDirection; the image sits MagicDistance along
		// it from the navigator position, which Awake fixes at the origin, and is rolled by
		// constellation.angle about that direction.
		Vector3D pointingDir = QuaternionD.LookRotation(constellation.imageDirection) * Vector3D.forward;
		Vector3D observerPosition = SkyCoreBase.NavigatorPosition;
		Quaternion imageRotation = Quaternion.AngleAxis(constellation.angle, constellation.imageDirection) *
			                        Quaternion.LookRotation(constellation.imageDirection);

		Vector3D newPosition = pointingDir * Constellation.MagicDistance + observerPosition;
		image.transform.localPosition = newPosition;
		image.transform.localScale = Vector3.one * ConstellationGameObject.MagicScaleMultiplyier * constellation.scale;
		image.transform.localRotation = imageRotation;

		Color imageColor = Styles.Instance.ColorByKey("objectConstellationImage");
		image.GetComponent<MeshRenderer>().material.SetColor("_Color", imageColor);

	}

	void Start() {
		
		SetConstellation(currentIndex);
	}

	void Update() {

		// In moving mode the edited coordinates are written back and the whole constellation is
		// rebuilt every frame.
		if (movingMode) {
			Constellation constellation = CurrentObject;
			constellation.ra = movingRa;
			constellation.dec = movingDec;
			SetConstellation(CurrentIndex);
		}

		Shader.SetGlobalVector("_DeviceScreenParams", 
			new Vector4(Display.main.systemWidth, Display.main.systemHeight, 
			Evrerel.Device.Aspect, Utils.PixelScale(1)));

		starGraph.UpdateParameters(true, true, 1);

	}

	public void GoNext(int step) {
		currentIndex = MathEx.Remainder(currentIndex + step, IDs.Length);
		SetConstellation(currentIndex);
	}

	/// <summary>
	/// Sets both cameras' field of view and rotation from the viewer, then places the main camera
	/// behind the star graph's rotation center along the view direction at the FunCameraDistance
	/// result, writing that distance back to the viewer.
	/// </summary>
	public void ApplyViewer(ObjectViewer viewer){

		mainCamera.fieldOfView = cameraFOVbyUniversal(viewer.FieldOfView);
		galaCamera.fieldOfView = mainCamera.fieldOfView;
		mainCamera.transform.rotation = viewer.Rotation;
		galaCamera.transform.rotation = mainCamera.transform.rotation;
		
		Vector3D currentCenter = starGraph.rotationCenter;
		viewer.CameraDistance = starGraph.FunCameraDistance(viewer.Rotation * Vector3D.back);

		mainCamera.transform.position = currentCenter + viewer.Rotation * Vector3D.back * viewer.CameraDistance;
	}

	/// <summary>
	/// In landscape the universal angle spans the screen width: 1920×1080 at 90° gives 2·atan(1 ×
	/// 0.5625) ≈ 58.7° vertical; in portrait it is used as is.
	/// </summary>
	public static float cameraFOVbyUniversal(double universalFOV){
		if (Screen.width > Screen.height) {
			return (float)(2.0 * Math.Atan(Math.Tan(universalFOV * Evrerel.MathLib.MathEx.Deg2Rad / 2.0) * Screen.height / Screen.width) * Evrerel.MathLib.MathEx.Rad2Deg);
		} else {
			return (float)universalFOV;
		}
	}
	
	public static float cameraTanByUniversal(double universalTan){
		if (Screen.width > Screen.height) {
			return (float)(universalTan * Screen.height / Screen.width);
		} else {
			return (float)universalTan;
		}
	}
	
	/// <summary>
	/// Scale 0 gives 2·atan(1) = 90°, matching MaxFOV, and each added 1/28 of scale halves the
	/// half-angle tangent; ScaleByFov inverts this.
	/// </summary>
	public static float FovByScale(double scale)
	{
		return (float)(2.0 * Math.Atan(Math.Pow(2.0, -scale * 28.0)) * Evrerel.MathLib.MathEx.Rad2Deg);
	}
	
	public static float ScaleByFov(double fov)
	{
		return (float)(-Math.Log(Math.Tan(0.5 * fov * Evrerel.MathLib.MathEx.Deg2Rad), 2.0) / 28.0);
	}

	#region IViewer implementation

	public Vector3D Position {
		get {
			return mainCamera.transform.position;
		}
	}
	
	public Vector3D ZeroPoint {
		get {
			return Vector3D.zero;
		}
	}
	
	public QuaternionD Rotation {
		get {
			return mainCamera.transform.rotation;
		}
	}
	
	public Vector3D Forward {
		get {
			return mainCamera.transform.forward;
		}
	}
	
	public Vector3D Up {
		get {
			return mainCamera.transform.up;
		}
	}
	
	public float UniversalFieldOfView {
		get {
			return (float)viewerControl.Viewer.FieldOfView;
		}
	}
	
	public float FieldOfView {
		get {
			return mainCamera.fieldOfView; 
		}
	}

	public float Scale {
		get {
			return ScaleByFov(viewerControl.Viewer.FieldOfView);
		}
	}

	public float MaxFOV {
		get {
			return 90;
		}
	}
	
	public double UniversalTan {
		get {
			return Math.Tan(0.5 * viewerControl.Viewer.FieldOfView * MathEx.Deg2Rad);
		}
	}
	
	public double Tan {
		get {
			return cameraTanByUniversal(UniversalTan);
		}
	}
	
	public double UniversalCos {
		get {
			return Math.Cos(0.5 * viewerControl.Viewer.FieldOfView * MathEx.Deg2Rad);
		}
	}
	
	public double Near {
		get {
			return mainCamera.nearClipPlane;
		}
	}
	
	public double Far {
		get {
			return mainCamera.farClipPlane;
		}
	}
	
	public double FarMNear {
		get {
			return Far - Near;
		}
	}
	
	public float Height {
		get {
			return mainCamera.pixelHeight;
		}
	}
	
	/// <summary>
	/// The larger pixel dimension, matching the screen side the universal field of view spans.
	/// </summary>
	public float UniversalHeight {
		get {
			return Mathf.Max(mainCamera.pixelHeight, mainCamera.pixelWidth);
		}
	}
	
	public Vector3D WorldToScreenCenteredPoint(ref Vector3D world) {
		return MathEx.WorldToScreenCenteredPoint(world, Rotation, Tan);
	}

	/// <summary>
	/// These members report nothing tracked, needed or visible, zero sizes and LOD, and full
	/// trajectory alpha.
	/// </summary>
	public Evrerel.Sky.SkyObject TrackedObject {
		get {
			return null;
		}
	}
	
	public bool IsNeeded(SkyObject obj) {
		return false;
	}
	
	public bool IsVisible(SkyObject obj) {
		return false;
	}
	
	public float PixelSize(SkyObject obj) {
		return 0;
	}
	
	public double SurfaceRadius(SkyObject obj) {
		return 0;
	}

	public double TargetFov(SkyObject obj) {
		return 0;
	}
	
	public int LODNumber(SolarObject obj) {
		return 0;
	}

	public float LODCoef(SolarObject obj, float minLOD, float maxLOD) {
		return 0;
	}
	
	public float TrajectoryAlpha(ITrajectoryObject obj) {
		return 1.0f;
	}

	#endregion
}
