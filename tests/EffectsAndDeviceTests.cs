/*
 * Tests the camera effects router across quality levels, quality change events and feature flags,
 * and device facts read from the test doubles. It also covers two extension helpers for
 * dictionaries and delegates, and the screen-rect and layer helpers on game objects.
 * SolarScene.Frames advances the scene, while Camera.renders and RenderTexture.temporaryCount
 * record what the doubles drew and allocated. Tests that change Device.DynamicQuality set it back
 * to -1 at the end, where Device.Quality reads 100.
 */
using System.Collections.Generic;
using System.Linq;
using Evrerel;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

public class EffectsAndDeviceTests {

  /// <summary>
  /// Builds a camera on its own object. Its depth decides the order in which the router draws it.
  /// </summary>
  static Camera NewCamera(string name, float depth) {
    var camera = new GameObject(name).AddComponent<Camera>();
    camera.depth = depth;
    return camera;
  }

  [Fact]
  public void EffectsRouterRendersTheCamerasByHandAndHandsThemBack() {
    new SolarScene();
    // Quality is read every frame, so the value set here decides which effects path the first
    // frame takes.
    Device.DynamicQuality = 7;
    var router = new GameObject("Effects");
    router.AddComponent<Camera>().depth = 10;
    router.AddComponent<BloomOptimized>();
    router.AddComponent<Tonemapping>();
    router.AddComponent<BlurOptimized>();
    var manager = router.AddComponent<CamerasEffectsManager>();
    var sky = NewCamera("Sky", 2);
    var stars = NewCamera("Stars", 1);
    var ui = NewCamera("UI", 5);
    // The cameras are registered in any order. The router draws them by depth, so stars (depth 1)
    // comes before sky (depth 2).
    manager.AddMainCamera(sky);
    manager.AddMainCamera(stars);
    // The pre-blur UI camera is filtered out of the order check below, which then sees only the
    // main cameras and the router.
    manager.AddPreBlurCamera(ui);
    // Clearing the render log leaves only this frame's draws to compare.
    Camera.renders.Clear();
    SolarScene.Frames(1);
    // Quality 7 and half-float targets: HDR. The main cameras are drawn into its target in depth
    // order, before the router's own camera.
    Assert.False(sky.enabled);
    Assert.Equal(new[] { stars, sky, router.GetComponent<Camera>() }, Camera.renders.Where(c => c != ui));
    // Quality 7 holds two temporary targets, quality 4 holds one and quality 2 holds none, so
    // targets are released when a level no longer needs them.
    Assert.Equal(2, RenderTexture.temporaryCount);
    Assert.Equal(RenderTextureFormat.ARGBHalf, manager.rtHDR.format);

    // Quality 4: blur only, with one screen-sized target.
    Device.DynamicQuality = 4;
    SolarScene.Frames(1);
    Assert.Null(manager.rtHDR);
    Assert.NotNull(manager.rt);
    Assert.Equal(1, RenderTexture.temporaryCount);
    Assert.Equal(3, router.GetComponent<BlurOptimized>().downsample);

    // Quality 2: no effects; the cameras render themselves again.
    Device.DynamicQuality = 2;
    SolarScene.Frames(1);
    Assert.Equal(0, RenderTexture.temporaryCount);
    Assert.True(sky.enabled);
    Assert.True(stars.enabled);

    // Registered while no effect runs, a camera draws itself; one destroyed meanwhile is dropped
    // when the effects come back.
    var late = NewCamera("Late", 3);
    manager.AddMainCamera(late);
    Assert.True(late.enabled);
    // DestroyImmediate removes stars at once, so the next frame finds a destroyed entry in
    // mainCameras and prunes it.
    Object.DestroyImmediate(stars.gameObject);
    Device.DynamicQuality = 7;
    SolarScene.Frames(1);
    Assert.Equal(new[] { sky, late }, manager.mainCameras);
    Assert.False(late.enabled);
    // Put back to -1 so that later tests see the default quality.
    Device.DynamicQuality = -1;
  }

  [Fact]
  public void QualitySwitchesAndDeviceFacts() {
    var changes = 0;
    System.Action counted = () => changes++;
    Device.OnQualityChanged += counted;
    // Setting the same value twice raises OnQualityChanged only once, because only real changes
    // fire.
    Device.DynamicQuality = 3;
    Device.DynamicQuality = 3;
    Assert.Equal(1, changes);
    Assert.True(FeatureAvailability.SupportStarTwinkle);
    Assert.True(FeatureAvailability.SupportStarTrails);
    // At quality 3, interface blur is 0 and HDR is off. At quality 9, blur is 2 and the star
    // corona is 1024.
    Assert.Equal(0, FeatureAvailability.SupportInterfaceBlur);
    Assert.False(FeatureAvailability.SupportHDRVisualEffects);
    Device.DynamicQuality = 9;
    Assert.Equal(2, FeatureAvailability.SupportInterfaceBlur);
    Assert.Equal(1024, FeatureAvailability.StarCoronaResolution);
    Assert.True(FeatureAvailability.SupportHDRVisualEffects);
    // HDR also needs half-float targets, so even at quality 9 it turns off when
    // supportsHalfTargets is false.
    SystemInfo.supportsHalfTargets = false;
    Assert.False(FeatureAvailability.SupportHDRVisualEffects);
    SystemInfo.supportsHalfTargets = true;
    Device.DynamicQuality = -1;
    Device.OnQualityChanged -= counted;
    // With the dynamic value back at -1, Device.Quality reads 100 from the doubles.
    Assert.Equal(100, Device.Quality);

    Assert.Equal("Phone", Device.Model);
    Assert.Equal("Android", Device.PlatformName);
    Assert.False(Device.IsIpad);
    Assert.False(Device.Is12HourFormat);
    // Aspect is the long side over the short side, 1920 over 1080, although the screen double is
    // 1080 by 1920.
    Assert.Equal(1920f / 1080, Device.Aspect, 5);
    Assert.Equal(Screen.dpi, Device.dpi);
    // IsTablet holds exactly when the short side, in inches (pixels over dpi), exceeds 4.7.
    Assert.True(Device.IsTablet == Mathf.Min(Screen.width, Screen.height) / Screen.dpi > 4.7f);
    var description = Device.GetDeviceDescription();
    Assert.Contains("Model: Phone\n", description);
    Assert.Contains("Active Language: en\n", description);
    Application.identifier = "org.example.sky";
    Application.version = "2.1";
    // The version string is the identifier, a space, the version and a trailing space.
    Assert.Equal("org.example.sky 2.1 ", Device.GetVersionString());

    var map = new Dictionary<string, int> { { "a", 1 } };
    // GetOrElse returns the stored value, or the given fallback when the key is missing.
    Assert.Equal(1, map.GetOrElse("a"));
    Assert.Equal(5, map.GetOrElse("b", 5));
    var raised = 0;
    System.Action none = null;
    // Raise on a null delegate returns without throwing.
    none.Raise();
    System.Action<int> add = n => raised += n;
    add.Raise(2);
    Assert.Equal(2, raised);
  }

  [Fact]
  public void ScreenRectAndLayersOfAnObject() {
    new SolarScene();
    var camera = new GameObject("Camera").AddComponent<Camera>();
    camera.transform.position = new Vector3(0, 0, -10);
    var box = Registry.Part("Box", null);
    box.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-1, -1, -1), new Vector3(1, 1, 1) } };
    box.GetComponent<MeshFilter>().mesh.RecalculateBounds();
    // The camera sits 10 units back on −z looking at the origin, so the box's rect is centred on
    // the screen.
    var rect = box.GetObjectScreenRect(camera, 10);
    Assert.Equal(Screen.width / 2f, rect.center.x, 1);
    Assert.Equal(Screen.height / 2f, rect.center.y, 1);
    // A 2-unit box 9 to 11 units away spans about 380 pixels, plus the border.
    Assert.InRange(rect.width, 350, 450);
    Registry.Part("Child", box.transform);
    // SetLayerRecursively also reaches the child added above.
    box.SetLayerRecursively(5);
    Assert.Equal(5, box.transform.GetChild(0).gameObject.layer);
  }
}
