/*
 * Drives the scene's bodies and surfaces through whole frames and checks what they render: a comet
 * tail, a landing-site fade, the switch to high-resolution tiles, an interior shell, a satellite
 * model, mission info values, a planet atlas, info-mode fades, a star layer and label meshes. Most
 * tests start with a new SolarScene, which resets the shared static state. They then build a body
 * with SolarScene.Body, load or enable its surfaces, and advance the loop with SolarScene.Frames
 * before reading materials, transforms or meshes. Frame counts are chosen as time at 60 frames per
 * second, so 120 frames make the two-second interior animation and 150 frames the 2.5 s star time.
 */
using System;
using Evrerel.Astronomy;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;
using Evrerel.Sky;
using Evrerel.Sky.Atlas;
using Evrerel.Sky.HiRes;
using UnityEngine;
using Xunit;
using Zeptomoby.OrbitTools;

public class SurfaceTests {

  /// <summary>
  /// Earth as a planet SolarObject with id 3 over the scene's Earth node; each call returns a new
  /// instance.
  /// </summary>
  static SolarObject Earth(SolarScene scene) {
    return new SolarObject(3, SkyObjectType.Planet, "Earth", scene.Earth, false);
  }

  /// <summary>
  /// Sets the clock, runs two frames, then returns the tail's mesh vertices, or null when the
  /// tail's GameObject has been deactivated.
  /// </summary>
  static Vector3[] TailAt(SolarScene scene, PointBody body, double jd) {
    TimeManager.Instance.JD = jd;
    SolarScene.Frames(2);
    var tail = ((CometTailSurface)body.GetSurface("CometPointTail")).tail;
    return tail.gameObject.activeSelf ? tail.GetComponent<MeshFilter>().mesh.vertices : null;
  }

  [Fact]
  public void CometNucleusAssetsAndTailAwayFromTheSun() {
    var scene = new SolarScene();
    // Perihelion at 0.6 AU on the epoch.
    var orbit = new EllipticalOrbit(0.6 * AstroConstants.KmPerAu, 0.9, 10, 50, 100, 0, 365.25 * Math.Pow(6, 1.5), SolarScene.JD, false);
    var node = new BaseSolarObject("Comet", 0.001, new SolarOrbit(new BodyMath(orbit, null, BodyMath.EclipticFrame, PrimaryPlanets.sun), scene.Sun, SolarOrbit.OrbitType.Regular));
    var comet = new SolarObject(1002, SkyObjectType.Comet, "Comet", node, true);
    // The surface names pick the surfaces: Cometl carries the nucleus loader, and CometPointTail
    // is the tail that TailAt reads.
    var body = SolarScene.Body<PointBody>(comet, "Cometl", "CometPointTail");
    var loader = body.GetSurface("Cometl").GetComponent<LodResourceLoaderObject>();
    Assert.Equal("Solar/Comets/Comet/Default", loader.meshPath);
    Assert.Equal("Solar/Comets/Comet/Default", loader.texturesPath);
    Assert.Equal(ResourceSourceType.StreamingAssets, loader.meshType);
    // IsReady is true right after LoadResources with no frame run, unlike the prefab-loaded
    // landing site below.
    body.LoadResources();
    Assert.True(body.IsReady);
    body.OpacityState = true;
    SolarScene.Frames(31);

    var near = TailAt(scene, body, SolarScene.JD);
    // The tail mesh has 8 vertices with the last at the nucleus; the first points along the
    // comet's position from the Sun, that is away from it, to within 0.01 degrees.
    Assert.Equal(8, near.Length);
    Assert.Equal(Vector3.zero, near[7]);
    Assert.InRange(Vector3D.Angle(near[0], comet.realPosition) * MathEx.Rad2Deg, 0, 0.01);
    // 300 days later the comet is 3 to 4.5 AU out and the tail is under half as long; after 1000
    // days the tail is switched off and TailAt returns null.
    var far = TailAt(scene, body, SolarScene.JD + 300);
    Assert.InRange(comet.realPosition.magnitude / AstroConstants.AU, 3, 4.5);
    Assert.True(far[0].magnitude < near[0].magnitude / 2, "the tail shortens away from the Sun");
    Assert.Null(TailAt(scene, body, SolarScene.JD + 1000));
  }

  [Fact]
  public void LandingSiteAppearsAtTheEndOfTheFlight() {
    var scene = new SolarScene();
    // A fixed point on the Moon at the given latitude and longitude; 0.2727 matches the radius
    // given to the scene's Moon.
    var site = new BaseSolarObject("Site", 0.0001, new SolarOrbit(new StationaryBodyMath(PrimaryPlanets.moon, 0.67, 23.47, 0.2727), scene.Moon, SolarOrbit.OrbitType.Stationary));
    var mission = new MissionSolarObject(25700, "Site", site);
    var body = SolarScene.Body<PointBody>(mission, "FakeLand");
    var surface = body.GetSurface("FakeLand");
    var loader = surface.GetComponent<PrefabResourceLoaderObject>();
    Assert.Equal("Solar/Landings/Moon/FakeSurface", loader.sourcePath);
    body.LoadResources();
    // The prefab loader needs one frame after LoadResources before IsReady turns true.
    Assert.False(body.IsReady);
    SolarScene.Frames(1);
    Assert.True(body.IsReady);
    body.OpacityState = true;
    SolarScene.Frames(31);
    var material = loader.lodGameObject.GetComponent<MeshRenderer>().material;
    // While this mission is the info object, the surface's alpha follows FlyProgress: 0 at 0.5,
    // 0.5 at 0.99 and 1 at 1, so it appears only in the last stretch of the flight.
    InfoState.skyObject = mission;
    InfoState.FlyProgress = 0.5f;
    SolarScene.Frames(1);
    Assert.Equal(0f, material.GetColor("_Color").a);
    InfoState.FlyProgress = 0.99f;
    SolarScene.Frames(1);
    Assert.Equal(0.5f, material.GetColor("_Color").a, 3);
    InfoState.FlyProgress = 1;
    SolarScene.Frames(1);
    Assert.Equal(1f, material.GetColor("_Color").a, 3);
    Assert.NotEqual(Vector4.zero, material.GetVector("_LightDir"));
  }

  [Fact]
  public void HiResTilesTakeOverWhenTheBodyFillsHalfTheScreen() {
    var scene = new SolarScene();
    var body = SolarScene.Body<SolarBody>(Earth(scene), "BumpCloud");
    // HD is enabled apart from the BumpCloud surface given at creation; two frames pass before its
    // tiles are read.
    body.EnableSurface("HD", true);
    SolarScene.Frames(2);
    var hd = body.GetSurface("HD");
    var tiles = hd.GetComponentInChildren<HiResPlanet>();
    Assert.Equal("Earth", tiles.planetName);
    Assert.Equal(2, tiles.layers.Count);
    var owner = body.GetSurface("BumpCloud");
    // 10 Earth radii away the Earth spans 330 pixels.
    Assert.True(owner.meshRenderer.enabled);
    // At this size the regular mesh still renders and the tiles do not.
    Assert.False(tiles.ShouldRender);
    var earth = scene.Earth.GetRealPosition(SolarScene.JD);
    // Three Earth radii from the centre, along the same sunward line, the disc passes the
    // half-screen threshold; one frame later the tiles render and the BumpCloud mesh is hidden.
    scene.position = earth * (1 - 3 / earth.magnitude);
    SolarScene.Frames(1);
    Assert.False(owner.meshRenderer.enabled);
    Assert.True(tiles.ShouldRender);
    // The tiles take the planet colour from the style lookup, which the scene answers with
    // EarthColor for objectColorEarth.
    Assert.Equal(SolarScene.EarthColor, Shader.GetGlobalColor("_ColorHD"));
    Assert.NotEqual(Matrix4x4.zero, Shader.GetGlobalMatrix("mvp1_global_cloud"));
    Assert.Equal(0.2f, tiles.layers[0].GetComponent<MeshRenderer>().material.GetFloat("_Shadow"), 1);
    // Disabling HD gives rendering back to the owner mesh at once, without running a frame.
    body.DisableSurface("HD", true);
    Assert.True(owner.meshRenderer.enabled);
  }

  [Fact]
  public void InteriorShellOpensAndClosesOverTwoSeconds() {
    var scene = new SolarScene();
    var body = SolarScene.Body<SolarBody>(Earth(scene), "Solid");
    // The viewer looks from above the ecliptic, so the light swings away from the Sun.
    scene.position = scene.Earth.GetRealPosition(SolarScene.JD) + new Vector3D(0, 10, 0);
    body.EnableSurface("Interior", true);
    var interior = (InteriorSurface)body.GetSurface("Interior");
    // Enabling does not load: the interior becomes ready only after LoadResources.
    Assert.False(interior.IsReady);
    interior.LoadResources();
    Assert.True(interior.IsReady);
    Assert.Equal("Earth0", interior.o1.GetComponent<MeshFilter>().mesh.name);
    Assert.Equal("Earth", interior.o2.GetComponent<MeshRenderer>().materials[1].mainTexture.name);
    // Kept as a reference, so the later reads see changes made to this same material.
    var light = interior.o1.GetComponent<MeshRenderer>().sharedMaterials[0];
    SolarScene.Frames(1);
    var firstLight = light.GetVector("_LightDir");
    // After 60 frames, one second of the two seconds, o2 has turned to about half of its final 100
    // degrees and the light direction has changed.
    SolarScene.Frames(59);
    Assert.InRange(interior.o2.transform.localEulerAngles.y, 45, 55);
    Assert.NotEqual(firstLight, light.GetVector("_LightDir"));
    // 62 more frames, past the two seconds, leave o2 at 100 degrees.
    SolarScene.Frames(62);
    Assert.Equal(100, interior.o2.transform.localEulerAngles.y, 1);

    var finished = false;
    // The callback is invoked when closing finishes; 122 frames cover the two-second close, after
    // which the surface is inactive and o2 is back at 0 degrees modulo 360.
    interior.VisibilityChangeFinished = () => finished = true;
    body.DisableSurface("Interior", true);
    SolarScene.Frames(122);
    Assert.True(finished);
    Assert.False(interior.gameObject.activeSelf);
    Assert.InRange(interior.o2.transform.localEulerAngles.y % 360, -0.5f, 0.5f);
  }

  [Fact]
  public void SatelliteModelIsLoadedTurnedScaledLitAndColoured() {
    var scene = new SolarScene();
    var station = new SatelliteBodyMath(new Zeptomoby.OrbitTools.Orbit(new Tle("1 25544U 98067A   24153.50000000  .00016717  00000-0  30470-3 0  9990",
      "2 25544  51.6400 200.0000 0005000  90.0000 270.0000 15.50000000 00000")));
    var node = new BaseSolarObject("ISS", 0.00001, new SolarOrbit(station, scene.Earth, SolarOrbit.OrbitType.Regular));
    var satellite = new Satellite(25544, "ISS", node);
    var go = new GameObject("ISS");
    var loader = go.AddComponent<PrefabResourceLoaderObject>();
    // Only a folder name is set here; Init expands it into Solar/Satellites/Models/Default, as
    // asserted below.
    loader.sourcePath = "Models";
    var model = go.AddComponent<SatelliteModelSurface>();
    model.prefabLoader = loader;
    var parent = new GameObject("Satellites").transform;
    // Init also parents the model's GameObject under the given transform.
    model.Init(satellite, parent);
    Assert.Same(parent, go.transform.parent);
    Assert.Equal("Solar/Satellites/Models/Default", loader.sourcePath);
    Assert.False(model.IsReady);
    model.Load();
    // Readiness is checked only after two frames have run.
    SolarScene.Frames(2);
    Assert.True(model.IsReady);
    // The local scale is the node's radius, 0.00001, in the scene's Earth-radius units.
    Assert.Equal(0.00001f, go.transform.localScale.x, 8);
    var material = loader.lodGameObject.transform.Find("Panels").GetComponent<MeshRenderer>().material;
    Assert.NotEqual(Vector4.zero, material.GetVector("_LightDir"));
    model.UpdateColor(new Color(1, 0, 0));
    Assert.Equal(new Color(1, 0, 0), material.GetColor("_Color"));
    // 0.00001 Earth radii at the station's distance from the viewer.
    var distance = (satellite.position - scene.position).magnitude;
    // Expected value is Screen.height × 0.00001 / (distance × tan 15°), so doubling the distance
    // halves it.
    Assert.Equal(Screen.height * 0.00001 / (distance * Math.Tan(15 * MathEx.Deg2Rad)), model.PixelSize, 6);
    model.Unload();
    Assert.False(model.IsReady);
  }

  [Fact]
  public void MissionObjectValues() {
    var scene = new SolarScene();
    // Radius 1 + 0.1/6371 Earth radii puts the pad 0.1 km above a 6371 km sphere, yet ELEV reads 0
    // km.
    var pad = new BaseSolarObject("Pad", 0.001, new SolarOrbit(new StationaryBodyMath(PrimaryPlanets.earth, 45.965, 63.305, 1 + 0.1 / 6371), scene.Earth, SolarOrbit.OrbitType.Stationary));
    var mission = new MissionSolarObject(25600, "Pad", pad);
    Assert.Equal("45.965° N", mission.GetValueForKey("LAT", SolarScene.JD, null, null));
    Assert.Equal("63.305° E", mission.GetValueForKey("LON", SolarScene.JD, null, null));
    // A point fixed to the Earth turns with it, so its period is the sidereal day, 23.93 h.
    Assert.Equal("23.93 h", mission.GetValueForKey("PERIOD", SolarScene.JD, null, null));
    Assert.Equal("0 km", mission.GetValueForKey("ELEV", SolarScene.JD, null, null));
    // A key the mission does not provide gives null, not an empty string.
    Assert.Null(mission.GetValueForKey("MASS", SolarScene.JD, null, null));
    Assert.Equal("25600", mission.tag);
    Assert.Equal("MISSION_TYPE_TAG_VALUE_Pad", mission.Comment);
    Assert.Null(mission.Icon);
    Assert.Equal(2451137.77778 + 56, mission.LaunchJD);
    // LaunchPos is a unit vector.
    Assert.Equal(1, mission.LaunchPos.magnitude, 9);

    var station = new BaseSolarObject("Station", 0.00001, new SolarOrbit(new SatelliteBodyMath(new Zeptomoby.OrbitTools.Orbit(new Tle("1 25544U 98067A   24153.50000000  .00016717  00000-0  30470-3 0  9990",
      "2 25544  51.6400 200.0000 0005000  90.0000 270.0000 15.50000000 00000"))), scene.Earth, SolarOrbit.OrbitType.Regular));
    var flight = new MissionSolarObject(25601, "Station", station);
    // An orbiting station has no latitude, so LAT is null; its period starts with 1.5, and its
    // elevation, with the unit and thousands separators stripped, lies between 400 and 430 km.
    Assert.Null(flight.GetValueForKey("LAT", SolarScene.JD, null, null));
    Assert.StartsWith("1.5", flight.GetValueForKey("PERIOD", SolarScene.JD, null, null));
    Assert.InRange(double.Parse(flight.GetValueForKey("ELEV", SolarScene.JD, null, null).Replace(" km", "").Replace(",", "")), 400, 430);
  }

  [Fact]
  public void PlanetAtlasFeatures() {
    // The atlas is loaded by body name and radius in Earth radii; the Moon's has 3 categories and
    // 10 features.
    var atlas = new PlanetAtlas();
    atlas.LoadAtlas("Moon", 0.2727f);
    Assert.Equal(3, atlas.CategoriesCount);
    Assert.Equal(10, atlas.FeatureDataCount);
    Assert.Equal(5, atlas.GetItemsCountInCategory(0));
    Assert.Equal("Tycho", atlas.GetFeatureDataByIndexInCategory(0, 1).name);
    // Category 0 holds 5 features, indexes 0 to 4, so item 1 of category 1 is overall index 6.
    Assert.Equal(6, atlas.GetItemIndexByIndexInCategory(1, 1));
    Assert.Equal("Landing sites", atlas.GetCategoryByIndex(2).name);
    var copernicus = atlas.GetFeatureDataByName("Copernicus");
    Assert.Equal(-20.08f, copernicus.lon);
    // The expected draw size is 93 over the Moon's radius in km, 0.2727 × 6371 ≈ 1737.4, giving
    // about 0.0535.
    Assert.Equal(93 / (0.2727f * 6371), copernicus.drawSize, 5);
    Assert.Equal(0.005f, atlas.GetFeatureDataByName("Apollo 11").drawSize);
    // An unknown name gives a default feature whose name is null, not a null result.
    Assert.Null(atlas.GetFeatureDataByName("Atlantis").name);
    Vector3 tycho;
    atlas.GetLocationCoordinates("Tycho", out tycho);
    Assert.Equal((Vector3)MathEx.LonLatDegToDecart(-11.36f, -43.31f), tycho);
    // After UpdateLabelSize(1000), Copernicus's drawSize is 93 / 1000 = 0.093.
    atlas.UpdateLabelSize(1000);
    Assert.Equal(0.093f, copernicus.drawSize, 5);

    var missing = new PlanetAtlas();
    // With no atlas data for the name, lookups leave the zero vector.
    missing.LoadAtlas("Vulcan", 1);
    missing.GetLocationCoordinates("Tycho", out tycho);
    Assert.Equal(Vector3.zero, tycho);
  }

  [Fact]
  public void InfoFadesFollowTheFlight() {
    var scene = new SolarScene();
    var earth = Earth(scene);
    var moon = new SolarObject(301, SkyObjectType.Planet, "Moon", scene.Moon, false);
    var mars = new SolarObject(4, SkyObjectType.Planet, "Mars", scene.Sun, false);
    var pad = new MissionSolarObject(25600, "Pad", new BaseSolarObject("Pad", 0.001, new SolarOrbit(new StationaryBodyMath(PrimaryPlanets.earth, 0, 0, 1), scene.Earth, SolarOrbit.OrbitType.Stationary)));
    InfoState.skyObject = earth;
    InfoState.prevSkyObject = moon;
    InfoState.isInfoMode = true;
    InfoState.FlyProgress = 0.3f;
    InfoState.infoFade = 0.6f;
    // At FlyProgress 0.3 the new object fades in to 0.3 and the previous one out to 1 - 0.3 = 0.7;
    // any other object, such as Mars, takes infoFade.
    Assert.Equal(0.3f, InfoState.AnimationAlpha(earth), 5);
    Assert.Equal(0.7f, InfoState.AnimationAlpha(moon), 5);
    Assert.Equal(0.6f, InfoState.AnimationAlpha(mars), 5);
    // A mission on the selected body fades with it.
    Assert.Equal(0.6f, InfoState.AnimationAlpha(pad), 5);
    // Outside info mode every object is drawn at full alpha.
    InfoState.isInfoMode = false;
    Assert.Equal(1f, InfoState.AnimationAlpha(earth));
    Assert.Equal(1f, InfoState.AnimationAlpha(pad));
    Screen.width = 1080;
    Screen.height = 1920;
    // InfoScreenGap is 1.5 times height over width: 1.5 × 1920 / 1080 ≈ 2.667.
    Assert.Equal(1.5 * 1920 / 1080, InfoState.InfoScreenGap, 9);
    InfoState.infoFade = 1;
  }

  [Fact]
  public void StarLayerTwinklesAndHidesAtZeroAlpha() {
    new SolarScene();
    // Built as its prefab is: the inspector's fields are in place before Awake.
    var layer = new GameObject("Stars0");
    layer.SetActive(false);
    var stars = layer.AddComponent<StarMesh>();
    stars.material = new Material(Shader.Find("Stars"));
    stars.scale = 2;
    layer.SetActive(true);
    stars.Alpha = 0.8f;
    // 150 frames are 2.5 s at 60 frames per second.
    SolarScene.Frames(150);
    var material = stars.meshRenderer.material;
    Assert.Equal(0.8f, material.GetFloat("_Alpha"));
    Assert.Equal(2f, material.GetFloat("_Scale"));
    Assert.Equal(StarsScript.MaxRadius, material.GetFloat("_MaxRadius"));
    // At 2.5 s the twinkle wave is at 6.
    var wave = material.GetFloat("_IntTime") + material.GetFloat("_FracTime");
    Assert.Equal(6f, wave, 3);
    var set = 0;
    // SetAdditionalParams is called once per frame.
    stars.SetAdditionalParams = who => set++;
    SolarScene.Frames(1);
    Assert.Equal(1, set);
    // Alpha 0 deactivates the layer's GameObject and any positive alpha reactivates it, with no
    // frame in between.
    stars.Alpha = 0;
    Assert.False(layer.activeSelf);
    stars.Alpha = 0.5f;
    Assert.True(layer.activeSelf);
  }

  [Fact]
  public void LabelMeshesBendOntoTheSphere() {
    var font = new Font("Labels");
    var builder = POIMeshBuilder.Instance;
    // Five letters give 20 vertices and 30 triangle indexes: one quad, 4 vertices and 2 triangles,
    // per character.
    var plain = builder.BuildPlainTextMesh("Tycho", font, 32);
    Assert.Equal(20, plain.vertices.Length);
    Assert.Equal(30, plain.triangles.Length);
    var atlas = new PlanetAtlas();
    atlas.LoadAtlas("Moon", 0.2727f);
    foreach (var name in new[] { "Mare Tranquillitatis", "Tycho" }) {
      var feature = atlas.GetFeatureDataByName(name);
      var label = builder.MakeMesh(feature, font, 32);
      var v = label.vertices;
      foreach (var vertex in v) {
        // Every label vertex lies on a sphere of radius 1.015 plus 1% of the feature's draw size,
        // just above the unit sphere.
        Assert.Equal(1.015f + feature.drawSize * 0.01f, vertex.magnitude, 3);
      }
      Vector3 place;
      atlas.GetLocationCoordinates(name, out place);
      // The centre of the label's bounds points within 1 degree of the feature's location.
      Assert.InRange(Vector3D.Angle(label.bounds.center, place) * MathEx.Rad2Deg, 0, 1);
      // Read from west to east, the tops of the letters to the north.
      var east = (Vector3)MathEx.LonLatDegToDecart(feature.lon + 90, 0);
      var north = (Vector3)MathEx.LonLatDegToDecart(feature.lon + 180, 90 - feature.lat);
      // The first vertex to the last runs east, and vertex 0 lies north of vertex 1.
      Assert.True(Vector3.Dot(v[v.Length - 1] - v[0], east) > 0);
      Assert.True(Vector3.Dot(v[0] - v[1], north) > 0);
    }

    var ring = builder.BuildPlainTextMesh("Ring", font, 32);
    // Wraps the text round the X axis at radius 2, so every vertex ends 2 from that axis in the
    // y–z plane.
    builder.MakeCylindricalMesh(30, 2, ref ring);
    foreach (var v in ring.vertices) {
      Assert.Equal(2, new Vector2(v.y, v.z).magnitude, 4);
    }
    // After RequestCharacters, UpdateTextMeshUV on the same text, font and size reproduces the UVs
    // the mesh was built with.
    builder.RequestCharacters("Tycho", font, 32);
    var uvs = plain.uv;
    builder.UpdateTextMeshUV(ref plain, "Tycho", font, 32);
    Assert.Equal(uvs, plain.uv);
  }
}
