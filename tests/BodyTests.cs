/*
 * Builds solar bodies through SolarScene.Body, giving an object and the names of its surfaces, and
 * checks the surfaces, transforms and material values that result. SolarScene.Frames advances the
 * loop, so fades, mode switches, loading and the per-frame placement of each body happen between
 * the checks. Each test makes a new SolarScene first. BaseBody.OnSurfaceChanged is static; the one
 * test that sets it records surface names in it and clears it at the end.
 */
using System.Collections.Generic;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;
using Xunit;

public class BodyTests {

  static SolarObject Earth(SolarScene scene) {
    // The Earth as a Planet with id 3, moving with the scene's Earth.
    return new SolarObject(3, SkyObjectType.Planet, "Earth", scene.Earth, false);
  }

  [Fact]
  public void BodyIsAssembledFromItsSurfaces() {
    var scene = new SolarScene();
    var earth = Earth(scene);
    var body = SolarScene.Body<SolarBody>(earth, "BumpCloud");
    var clouds = body.GetSurface("BumpCloud");
    // The surface's type follows its name: BumpCloud gives a CloudsSurface, a child of the body's
    // transform. It belongs to the same object and is tinted with EarthColor; a planet's body has
    // no shift.
    Assert.IsType<CloudsSurface>(clouds);
    Assert.Same(body.transform, clouds.transform.parent);
    Assert.Same(earth, clouds.solarObject);
    Assert.Equal(SolarScene.EarthColor, clouds.mainColor);
    Assert.True(body.SurfaceEnabled("BumpCloud"));
    Assert.Equal(Vector3.zero, body.shift);

    // A mission standing on the Earth is drawn a quarter of a unit up.
    var pad = new BaseSolarObject("Pad", 0.001, new SolarOrbit(new StationaryBodyMath(PrimaryPlanets.earth, 45.965, 63.305, 1), scene.Earth, SolarOrbit.OrbitType.Stationary));
    var mission = SolarScene.Body<PointBody>(new MissionSolarObject(25600, "Pad", pad), "Mission");
    Assert.Equal(Vector3.up * 0.25f, mission.shift);
    Assert.Equal(Color.white, mission.GetSurface("Mission").mainColor);
  }

  [Fact]
  public void ModesOpenAndCloseSurfacesOneAtATimeOnceReady() {
    var scene = new SolarScene();
    var body = SolarScene.Body<SolarBody>(Earth(scene), "BumpCloud");
    var changed = new List<string>();
    // Collects surface names in the order their changes finish.
    BaseBody.OnSurfaceChanged = (b, name) => changed.Add(name);
    body.SurfaceMode = "AtlasMode";
    Assert.Equal("AtlasMode", body.SurfaceMode);
    // The body is faded out, and so are the surfaces the mode adds.
    Assert.Equal(0f, body.GetSurface("Atlas").opacity);
    Assert.False(body.SurfaceEnabled("Atlas"));
    Assert.False(body.SurfaceEnabled("HD"));
    // Nothing opens while the globe's resources are not in.
    SolarScene.Frames(3);
    // Three frames while the body is not visible change nothing.
    Assert.Empty(changed);
    body.IsVisible = true;
    SolarScene.Frames(3);
    Assert.True(body.SurfaceEnabled("Atlas"));
    Assert.True(body.SurfaceEnabled("HD"));
    // After IsVisible is set, three frames finish the changes in this order: BumpCloud, then
    // Atlas, then HD.
    Assert.Equal(new[] { "BumpCloud", "Atlas", "HD" }, changed);

    changed.Clear();
    // An empty mode goes back to base: Atlas and HD close and are destroyed, while BumpCloud stays
    // enabled.
    body.SurfaceMode = string.Empty;
    SolarScene.Frames(3);
    Assert.Contains("Atlas", changed);
    Assert.Contains("HD", changed);
    // In base mode a closed surface is destroyed.
    Assert.False(body.HasSurface("Atlas"));
    Assert.False(body.HasSurface("HD"));
    Assert.True(body.SurfaceEnabled("BumpCloud"));

    body.DisableSurface("BumpCloud", true);
    // Disabling keeps the surface but deactivates its GameObject; GetSurface still finds it.
    Assert.False(body.GetSurface("BumpCloud").gameObject.activeSelf);
    body.EnableSurface("Interior", true);
    Assert.True(body.SurfaceEnabled("Interior"));

    // A mode switch while the interior opens turns the interior back first, then the rest.
    body.EnableSurface("Atlas", true);
    body.SurfaceMode = "InteriorMode";
    SolarScene.Frames(30);
    changed.Clear();
    body.SurfaceMode = "BaseMode";
    // After the switch to BaseMode, 300 frames let each surface finish. The order shows Interior
    // turned back first, then Atlas and BumpCloud.
    SolarScene.Frames(300);
    Assert.Equal(new[] { "Interior", "Atlas", "BumpCloud" }, changed);
    Assert.False(body.SurfaceEnabled("Interior"));
    Assert.True(body.SurfaceEnabled("BumpCloud"));
    BaseBody.OnSurfaceChanged = null;
  }

  [Fact]
  public void OpacityFadesOverHalfASecond() {
    var scene = new SolarScene();
    var body = SolarScene.Body<SolarBody>(Earth(scene), "Solid");
    var surface = body.GetSurface("Solid");
    // OpacityState reads false on a new body and takes a new value as soon as it is set.
    Assert.False(body.OpacityState);
    body.OpacityState = true;
    SolarScene.Frames(15);
    // At Time's step of 1/60 s, 15 frames are 0.25 s, half of a 0.5 s fade, so opacity lies
    // between 0.3 and 0.7. 16 more frames (31 in all) pass 0.5 s and reach exactly 1, and 31
    // frames back bring it to exactly 0.
    Assert.InRange(surface.opacity, 0.3f, 0.7f);
    Assert.True(body.OpacityState);
    SolarScene.Frames(16);
    Assert.Equal(1f, surface.opacity);
    body.OpacityState = false;
    SolarScene.Frames(31);
    Assert.Equal(0f, surface.opacity);
    Assert.False(body.OpacityState);
  }

  [Fact]
  public void BodiesArePlacedScaledAndTurnedEachFrame() {
    var scene = new SolarScene();
    var earth = Earth(scene);
    var body = SolarScene.Body<SolarBody>(earth, "Solid");
    SolarScene.Frames(1);
    // A planet's body keeps unit scale.
    Assert.Equal(Vector3.one, body.transform.localScale);
    var rotation = (Quaternion)scene.Earth.GetLocalRotation(SolarScene.JD);
    // q and −q are the same turn, so |dot| = 1 to 4 places means the body is turned as the Earth
    // is at SolarScene.JD.
    Assert.Equal(1f, Mathf.Abs(Quaternion.Dot(rotation, body.transform.localRotation)), 4);
    var mvp = body.GetSurface("Solid").meshRenderer.material.GetMatrix("mvp1");
    Assert.NotEqual(Matrix4x4.identity, mvp);
    // The globe's centre lies ahead of the viewer, in the middle of the screen.
    var centre = mvp * new Vector4(0, 0, 0, 1);
    Assert.Equal(0, centre.x / centre.w, 3);
    Assert.Equal(0, centre.y / centre.w, 3);
    Assert.InRange(centre.z / centre.w, -1, 1);

    var moon = new SolarObject(301, SkyObjectType.Planet, "Moon", scene.Moon, false);
    var point = SolarScene.Body<PointBody>(moon, "Point");
    SolarScene.Frames(1);
    // The Moon's point is scaled 0.2727; doubling surfaceScale gives 0.5454, so the scale is
    // proportional to it. A comet's point stays at one.
    Assert.Equal(0.2727f, point.transform.localScale.x, 5);
    scene.surfaceScale = 2;
    SolarScene.Frames(1);
    Assert.Equal(0.5454f, point.transform.localScale.x, 5);
    var comet = SolarScene.Body<PointBody>(new SolarObject(1001, SkyObjectType.Comet, "Comet", scene.Moon, false), "Point");
    SolarScene.Frames(1);
    Assert.Equal(Vector3.one, comet.transform.localScale);
  }

  [Fact]
  public void BodyIsReadyWhenEverySurfaceHasLoaded() {
    var scene = new SolarScene();
    var body = SolarScene.Body<SolarBody>(Earth(scene), "BumpCloud", "Ring");
    // IsReady is false before LoadResources, true after it and false again after UnloadResources,
    // which also clears the main texture.
    Assert.False(body.IsReady);
    body.LoadResources();
    Assert.True(body.IsReady);
    var surface = body.GetSurface("BumpCloud");
    // The mesh is named Sphere and the texture is named after the object, here "Earth".
    Assert.Equal("Sphere", surface.meshFilter.mesh.name);
    Assert.Equal("Earth", surface.meshRenderer.material.mainTexture.name);
    body.UnloadResources();
    Assert.False(body.IsReady);
    Assert.Null(surface.meshRenderer.material.mainTexture);
    // A body without its textures never gets ready.
    var nowhere = SolarScene.Body<SolarBody>(new SolarObject(99, SkyObjectType.Planet, "Nowhere", scene.Earth, false), "Solid");
    nowhere.LoadResources();
    Assert.False(nowhere.IsReady);
  }

  [Fact]
  public void LoadedSurfacesAreShadedFromTheSun() {
    var scene = new SolarScene();
    var earth = Earth(scene);
    var body = SolarScene.Body<SolarBody>(earth, "BumpCloud");
    // The body is faded in and made visible, and 40 frames pass, so the surface is loaded and
    // shaded before its material is read.
    body.OpacityState = true;
    body.IsVisible = true;
    SolarScene.Frames(40);
    var material = body.GetSurface("BumpCloud").meshRenderer.material;
    // The negated realPosition, made unit length and turned into the body's frame by its rotation
    // only. Only x and z of _LightDir are compared with it.
    var toSun = body.transform.InverseTransformDirection((-earth.realPosition).normalized.ToVector3());
    var light = material.GetVector("_LightDir");
    Assert.Equal(toSun.x, light.x, 4);
    Assert.Equal(toSun.z, light.z, 4);
    Assert.Equal(SolarScene.EarthColor, material.GetColor("_Color"));
    var shadow = material.GetVector("_ShadowIntensity");
    Assert.InRange(shadow.x, 0.2f, 0.5f);
    // The two shadow values add up to 1, with x between 0.2 and 0.5.
    Assert.Equal(1, shadow.x + shadow.y, 5);
    var clouds = material.GetColor("_CloudsColor");
    // Each channel is checked: red is 0.196 × 0.2, green is 0.156 × 0.4, and blue is 0.117
    // unscaled.
    Assert.Equal(0.196f * 0.2f, clouds.r, 4);
    Assert.Equal(0.156f * 0.4f, clouds.g, 4);
    Assert.Equal(0.117f, clouds.b, 4);
    var offset = material.GetTextureOffset("_CloudsTex").x;
    SolarScene.Frames(60);
    // Over 60 frames the clouds' x offset moves by 0.07 / 20 = 0.0035, to 4 places.
    Assert.Equal(0.07f / 20, material.GetTextureOffset("_CloudsTex").x - offset, 4);
  }

  [Fact]
  public void SurfaceLoaderKnowsThePrefabsAndModes() {
    new SolarScene();
    // SurfaceLoader.Instance is read after a SolarScene exists. The same name gives the same
    // prefab object, an unknown name gives null, and surfaceModes lists each mode's surfaces in
    // order.
    var solid = SurfaceLoader.Instance.GetSurfacePrefab("Solid");
    Assert.NotNull(solid.GetComponent<SolidSurface>());
    Assert.Same(solid, SurfaceLoader.Instance.GetSurfacePrefab("Solid"));
    Assert.NotNull(SurfaceLoader.Instance.GetSurfacePrefab("Cometl").GetComponent<CometSurface>());
    Assert.Null(SurfaceLoader.Instance.GetSurfacePrefab("Nowhere"));
    Assert.Equal(new[] { "Main", "Atlas", "HD" }, SurfaceLoader.Instance.surfaceModes["AtlasMode"]);
    Assert.Equal(new[] { "Interior" }, SurfaceLoader.Instance.surfaceModes["InteriorMode"]);
  }
}
