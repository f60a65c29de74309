/*
 * Builds the shared test scene and is itself the viewer that the library asks for camera values.
 * The constructor first resets the frame loop and the static state the library reads (clock,
 * navigator, colour lookup, info state), and only then creates the Sun, Earth and Moon nodes and
 * places the viewer. This gives every test the same starting point. Tests then advance time with
 * Frames and create bodies with Body. The viewer members answer from the public position, rotation
 * and surfaceScale fields, and tests may change these fields between frames.
 */
using System;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;

/// <summary>
/// What the solar-system scene hands the library: a fresh loop with the registry's prefabs, the
/// clock, the style colours, the viewer, and the Sun, Earth and Moon as ephemeris nodes.
/// </summary>
class SolarScene : IViewer {
  /// <summary>
  /// The AstroDate converts implicitly to a Julian date, and every scene sets the clock to it.
  /// </summary>
  public static readonly double JD = new AstroDate(2024, 6, 1);
  public static readonly Color EarthColor = new Color(0.2f, 0.4f, 1f);

  /// <summary>
  /// Each node is parented through its SolarOrbit: the Moon to the Earth, the Earth to the Sun.
  /// </summary>
  public readonly BaseSolarObject Sun, Earth, Moon;
  public Vector3D position;
  public QuaternionD rotation = QuaternionD.identity;
  public double surfaceScale = 1;

  public SolarScene() {
    PlayerLoop.Reset();
    Registry.Register();
    TimeManager.Instance.JD = JD;
    SkyCoreBase.NavigatorCenter = null;
    // These lambdas capture this scene, so the library reads the position field when it calls
    // them; a test that moves position sees the change on the next frame.
    SkyCoreBase.Instance.GetViewer = () => this;
    SkyCoreBase.Instance.GetNavigatorPosition = () => position;
    SkyCoreBase.Instance.GetSelectedObject = null;
    // Only objectColorEarth yields EarthColor; every other key, whatever the default key, yields
    // white.
    VisualState.GetColorByKey = (key, defaultKey) => key == "objectColorEarth" ? EarthColor : Color.white;
    // InfoState is static and shared between tests, so it is put back to no selection, no info
    // mode, full fade and no animation.
    InfoState.skyObject = InfoState.prevSkyObject = null;
    InfoState.isInfoMode = false;
    InfoState.FlyProgress = 0;
    InfoState.infoFade = 1;
    InfoState.IsAnimating = false;
    Sun = new BaseSolarObject("Sun", 109, new SolarOrbit(PrimaryPlanets.sun, null, SolarOrbit.OrbitType.Regular));
    Earth = new BaseSolarObject("Earth", 1, new SolarOrbit(PrimaryPlanets.earth, Sun, SolarOrbit.OrbitType.Regular));
    Moon = new BaseSolarObject("Moon", 0.2727, new SolarOrbit(PrimaryPlanets.moon, Earth, SolarOrbit.OrbitType.Regular));
    // The viewer looks at the Earth from 10 Earth radii sunward.
    var earth = Earth.GetRealPosition(JD);
    // If the Earth lies at distance d from the origin, the factor 1 - 10/d leaves a point on the
    // same line at distance d - 10.
    position = earth * (1 - 10 / earth.magnitude);
    rotation = QuaternionD.LookRotation(earth - position);
  }

  /// <summary>
  /// Calls PlayerLoop.Frame n times; components update only through these calls.
  /// </summary>
  public static void Frames(int n) {
    for (int i = 0; i < n; i++) {
      PlayerLoop.Frame();
    }
  }

  /// <summary>
  /// A body of the scene, as the scene code adds one.
  /// </summary>
  public static T Body<T>(SolarObject obj, params string[] surfaces) where T : BaseBody {
    var body = new GameObject(obj.name).AddComponent<T>();
    body.surfaceNames = surfaces;
    body.Init(obj);
    return body;
  }

  public Vector3D Position { get { return position; } }
  public Vector3D ZeroPoint { get { return Vector3D.zero; } }
  public QuaternionD Rotation { get { return rotation; } }
  public Vector3D Forward { get { return rotation * Vector3D.forward; } }
  public Vector3D Up { get { return rotation * Vector3D.up; } }
  /// <summary>
  /// A 60-degree field of view, so Tan and UniversalTan are tan 30° ≈ 0.577 and UniversalCos is cos
  /// 30° ≈ 0.866.
  /// </summary>
  public float UniversalFieldOfView { get { return 60; } }
  public float FieldOfView { get { return 60; } }
  public float Scale { get { return 0; } }
  public float MaxFOV { get { return 90; } }
  public double UniversalTan { get { return Math.Tan(30 * MathEx.Deg2Rad); } }
  public double Tan { get { return UniversalTan; } }
  public double UniversalCos { get { return Math.Cos(30 * MathEx.Deg2Rad); } }
  public double Near { get { return 0.01; } }
  public double Far { get { return 1e9; } }
  public double FarMNear { get { return Far - Near; } }
  public float Height { get { return Screen.height; } }
  public float UniversalHeight { get { return Screen.height; } }
  /// <summary>
  /// Projects relative to the viewer's position, not ZeroPoint, which is always the origin.
  /// </summary>
  public Vector3D WorldToScreenCenteredPoint(ref Vector3D world) { return MathEx.WorldToScreenCenteredPoint(world - position, rotation, Tan); }
  public SkyObject TrackedObject { get { return null; } }
  public bool IsNeeded(SkyObject obj) { return true; }
  public bool IsVisible(SkyObject obj) { return true; }
  /// <summary>
  /// Pixel size goes through SurfaceRadius, so raising surfaceScale enlarges every body on screen
  /// by the same factor.
  /// </summary>
  public float PixelSize(SkyObject obj) { return SkyUtils.PixelSizeByRadius(Height, Tan, SurfaceRadius(obj), (obj.position - position).magnitude); }
  /// <summary>
  /// Casts to SolarObject, so any other kind of SkyObject throws InvalidCastException here.
  /// </summary>
  public double SurfaceRadius(SkyObject obj) { return ((SolarObject)obj).baseObject.Radius * surfaceScale; }
  public double TargetFov(SkyObject obj) { return 30; }
  public int LODNumber(SolarObject obj) { return 0; }
  public float LODCoef(SolarObject obj, float minLOD, float maxLOD) { return minLOD; }
  public float TrajectoryAlpha(ITrajectoryObject obj) { return 1; }
}
