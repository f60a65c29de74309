/*
 * Runs the whole app through Program's taps, drags, back presses and timed runs, then checks the
 * scene's objects, found by type or name, and the records the stubs keep: actions, analytics
 * events, camera renders and blits. Start gives each test a reset loop, a fresh data folder and
 * empty records before Program.Start. It matters because those records and the data path are
 * static and shared by every test. Debug.hook and Device.DynamicQuality are static too, so the
 * tests that set them put them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evrerel;
using Evrerel.Interface;
using Evrerel.Interface.Menu;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;
using Xunit;

/// <summary>
/// The app as the start runs it: the splash, the scene "Main", and the typed commands.
/// </summary>
public class AppTests {

  /// <summary>
  /// Resets the loop and clears the shared records (actions, analytics events, installed packages),
  /// so each assertion sees only this run's entries. With cachedConfig, the file "config" is
  /// written before the app starts, so startup finds it. Returns the SkyCore that startup leaves in
  /// the scene.
  /// </summary>
  static SkyCore Start(string cachedConfig = null) {
    PlayerLoop.Reset();
    // A new folder named by a GUID for each call, so a config written or fetched in one test never
    // reaches another.
    Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "zodiac-tests", Guid.NewGuid().ToString("N"));
    if (cachedConfig != null) {
      File.WriteAllText(Path.Combine(Application.persistentDataPath, "config"), cachedConfig);
    }
    Application.actions.Clear();
    Analytics.Events.Clear();
    AndroidJavaObject.installed.Clear();
    Program.Start();
    return UnityEngine.Object.FindObjectOfType<SkyCore>();
  }

  /// <summary>
  /// The text of the one SpriteText with that name. Single throws when the name is missing or used
  /// twice, so a duplicate label fails the test too.
  /// </summary>
  static string Text(string name) {
    return UnityEngine.Object.FindObjectsOfType<SpriteText>().Single(t => t.name == name).Text;
  }

  /// <summary>
  /// The launch alert is open after Start and would take the next tap or back press. The loop
  /// presses back until no alert is left and ends only once the last one is closed.
  /// </summary>
  static void CloseAlerts() {
    while (Singleton<AlertManager>.Instance.IsAnyOpened) {
      Program.Back();
    }
  }

  /// <summary>
  /// The splash must have asked for scene Main and then be gone: neither RunApplication nor
  /// LoadingCamera is left.
  /// </summary>
  [Fact]
  public void SplashLoadsMainFadesAndGoes() {
    Start();
    Assert.Contains("load scene Main", Application.actions);
    Assert.Null(UnityEngine.Object.FindObjectOfType<RunApplication>());
    Assert.Null(UnityEngine.Object.FindObjectOfType<LoadingCamera>());
  }

  [Fact]
  public void FirstSignIsShown() {
    var sky = Start();
    Assert.Equal("Aries", Text("title"));
    Assert.Equal("March 21 – April 19", Text("period"));
    // Aries is cell 0 of the icon strip; the next/previous test expects 20 per sign.
    Assert.Equal(0, UnityEngine.Object.FindObjectsOfType<Evrerel.Interface.Sprite>().Single(s => s.name == "zodiacIcon").uv_left);
    var figure = UnityEngine.Object.FindObjectOfType<StarGraphAdvanced>();
    Assert.Equal(4, figure.GetStars().Count);
    // Sorted, so the check does not depend on the order in which the captions were made.
    var labels = UnityEngine.Object.FindObjectsOfType<Caption>().Select(c => c.Text).OrderBy(t => t);
    Assert.Equal(new[] { "Bharani", "Hamal", "Sheratan" }, labels);
    var image = GameObject.Find("Image");
    // The image sits along the sign's imageDirection at MagicDistance, within 1e-3.
    Assert.InRange((image.transform.localPosition - (Vector3)(sky.CurrentObject.imageDirection * Constellation.MagicDistance)).magnitude, 0, 1e-3f);
    Assert.Equal(Styles.Instance.ColorByKey("objectConstellationImage"), image.GetComponent<MeshRenderer>().material.GetColor("_Color"));
    // The camera looks at the figure from the viewer's distance.
    var camera = sky.mainCamera.transform;
    var viewer = sky.viewerControl.Viewer;
    // Assert.Equal uses Vector3.Equals, which compares each component exactly, not the tolerant
    // ==. So the camera must be placed exactly at rotationCenter plus the viewer's back direction
    // times CameraDistance.
    Assert.Equal((Vector3)(figure.rotationCenter + viewer.Rotation * Vector3D.back * viewer.CameraDistance), camera.position);
    // Exact compare again: the third value must be the float 1920f / 1080 ≈ 1.778, the second over
    // the first.
    Assert.Equal(new Vector4(1080, 1920, 1920f / 1080, 2), Shader.GetGlobalVector("_DeviceScreenParams"));
  }

  [Fact]
  public void NextAndPreviousStepThroughTheSignsWithAnAdEverySixth() {
    var sky = Start();
    CloseAlerts();
    // Back from the first sign crosses the sixth boundary too.
    Program.Tap("prev");
    Assert.Equal("Psc", sky.CurrentObject.name);
    Assert.Equal("Pisces", Text("title"));
    Assert.Contains("ad shown", Application.actions);
    // Program.Run(3) lets three seconds of loop time pass before the next tap.
    Program.Run(3);
    Program.Tap("next");
    Assert.Equal("Aries", Text("title"));
    // Cleared so the next checks see only ads from the steps that follow. From Aries, five nexts
    // reach Virgo with no ad; the sixth reaches Libra and shows one.
    Application.actions.Clear();
    for (int i = 0; i < 5; i++) {
      Program.Tap("next");
    }
    Assert.Equal("Virgo", Text("title"));
    Assert.DoesNotContain("ad shown", Application.actions);
    Program.Tap("next");
    Assert.Contains("ad shown", Application.actions);
    Assert.Equal("Libra", Text("title"));
    // Libra is the seventh sign, cell 6, so uv_left is 20 × 6 = 120.
    Assert.Equal(20 * 6, UnityEngine.Object.FindObjectsOfType<Evrerel.Interface.Sprite>().Single(s => s.name == "zodiacIcon").uv_left);
  }

  [Fact]
  public void DragTurnsTheViewAroundTheFigure() {
    var sky = Start();
    CloseAlerts();
    Program.Run(3);
    var viewer = sky.viewerControl.Viewer;
    var before = viewer.Rotation;
    // A 400-pixel horizontal drag at the same height.
    Program.Drag(new Vector2(300, 900), new Vector2(700, 900));
    // A band of 4° to 30° between the old and new view directions, not one value, so any drag gain
    // giving an angle in it passes.
    Assert.InRange(Vector3D.Angle(before * Vector3D.forward, viewer.Rotation * Vector3D.forward) * MathEx.Rad2Deg, 4, 30);
    var figure = UnityEngine.Object.FindObjectOfType<StarGraphAdvanced>();
    // After turning, the distance must still be what the figure gives for the new back direction,
    // to 9 places.
    Assert.Equal(figure.FunCameraDistance(viewer.Rotation * Vector3D.back), viewer.CameraDistance, 9);
  }

  [Fact]
  public void MenuRowsRunTheirActions() {
    var sky = Start();
    CloseAlerts();
    Program.Tap("menu");
    var menu = UnityEngine.Object.FindObjectOfType<NewMenuView>();
    Assert.True(menu.IsOpened);
    // Each row is a Button whose normalControl is a SpriteText; the cast throws if a row's label
    // is anything else.
    Assert.Contains("Send feedback", menu.GetComponentsInChildren<Button>().Select(row => ((SpriteText)row.normalControl).Text));
    Program.Tap("About");
    Program.Tap("Website");
    // The Website row is tapped after About, and Back follows before the next row.
    Assert.Contains("open https://www.example.com/", Application.actions);
    Program.Back();
    Program.Tap("Notifications");
    Assert.Contains("open notification settings of org.example.signs", Application.actions);
    Program.Tap("MoreApps");
    Assert.Contains("open market://details?id=org.example.skyatlas&referrer=utm_source%3Dmenu%26utm_campaign%3DZodiac", Application.actions);
    Program.Tap("RateApp");
    Assert.Contains("open market://details?id=org.example.signs", Application.actions);
    Program.Tap("Feedback");
    // Only the mailto prefix up to body= is fixed by this check.
    Assert.Contains(Application.actions, a => a.StartsWith("open mailto:support@support.example?subject=Support&body="));
    Program.Tap("BackToTop");
    Program.Tap("RateFive");
    Assert.Contains("Rate/Click/5", Analytics.Events);
    // The menu controller is the InterfaceScript cast to IMenuController.
    var controller = (IMenuController)UnityEngine.Object.FindObjectOfType<InterfaceScript>();
    // An unknown action name throws InvalidOperationException, while
    // PerformResultAction("Account") returns true.
    Assert.Throws<InvalidOperationException>(() => controller.PerformAction("Dance", null));
    Assert.True(controller.PerformResultAction("Account", null));
  }

  [Fact]
  public void SisterAppButtonOpensTheAppOrItsListing() {
    var sky = Start();
    CloseAlerts();
    // The three states come from AndroidJavaObject.installed: nothing installed, the free package
    // installed, and then also the paid one.
    Program.Tap("sisterApp");
    // Not installed: the free listing, as the server's config says.
    var listing = Application.actions.Last();
    Assert.StartsWith("open market://details?id=", listing);
    Assert.EndsWith("Free&referrer=utm_source%3Daffiliate%26utm_campaign%3DZodiac", listing);
    // The package id: the text after "?id=" up to the first '&', which ends in "Free".
    var free = listing.Substring("open market://details?id=".Length).Split('&')[0];
    AndroidJavaObject.installed.Add(free);
    Program.Tap("sisterApp");
    // With only the free package installed, the tap opens the free app's own link for typeID 3,
    // objectID 73.
    Assert.EndsWith("free://select/typeID=3&objectID=73", Application.actions.Last());
    AndroidJavaObject.installed.Add(free.Substring(0, free.Length - "Free".Length));
    Program.Tap("sisterApp");
    Assert.EndsWith("2://select/typeID=3&objectID=73", Application.actions.Last());
  }

  /// <summary>
  /// Sends a pause and then a resume to every listener. It then runs frames with 5 ms sleeps until
  /// done() holds, at most 400 frames and at least 2 s of wall time, so background work can finish.
  /// It returns quietly at the limit, so callers assert afterwards.
  /// </summary>
  static void ResumeAndWaitFor(Func<bool> done) {
    PlayerLoop.Broadcast("OnApplicationPause", true);
    PlayerLoop.Broadcast("OnApplicationPause", false);
    for (int i = 0; i < 400 && !done(); i++) {
      PlayerLoop.Frame();
      System.Threading.Thread.Sleep(5);
    }
  }

  [Fact]
  public void ConfigIsCachedAndFetchedAgainAfterAPause() {
    // A cached paid-only config, newer than the server's: the server answers "not modified".
    Start("{\"StarWalk\": {\"free\": false}}");
    CloseAlerts();
    var config = Path.Combine(Application.persistentDataPath, "config");
    Program.Tap("sisterApp");
    // The cached paid-only config gives the paid listing, ending in "2", not the free one.
    Assert.EndsWith("2&referrer=utm_source%3Daffiliate%26utm_campaign%3DZodiac", Application.actions.Last());

    // An old copy is fetched again after a pause, and the server's free listing applies.
    File.SetLastWriteTimeUtc(config, new DateTime(2000, 1, 1));
    // The file's write time passing 2000 shows the download replaced it.
    ResumeAndWaitFor(() => File.GetLastWriteTimeUtc(config).Year > 2000);
    // The download's callback is queued for the main thread just after the file is in place.
    System.Threading.Thread.Sleep(200);
    // Runs 0.1 s of loop time, so the queued callback applies the new config before the tap.
    Program.Run(0.1f);
    Program.Tap("sisterApp");
    Assert.EndsWith("Free&referrer=utm_source%3Daffiliate%26utm_campaign%3DZodiac", Application.actions.Last());

    // A copy that is not JSON takes the logged path.
    File.WriteAllText(config, "not json");
    // Dated a day ahead, the broken copy is newer than the server's, so the app keeps and loads
    // it, and the test waits for the "load bad config" log.
    File.SetLastWriteTimeUtc(config, DateTime.UtcNow.AddDays(1));
    var logs = new List<string>();
    // The hook is static; it is set back to null right after the wait, so later tests collect no
    // logs.
    Debug.hook = (type, message) => logs.Add(message);
    ResumeAndWaitFor(() => logs.Any(l => l.StartsWith("load bad config")));
    Debug.hook = null;
    Assert.Contains(logs, l => l.StartsWith("load bad config"));
  }

  [Fact]
  public void BackClosesAlertsThenPanelsThenQuits() {
    Start();
    // Start leaves the Welcome alert open, and the menu is opened on top of it.
    Assert.True(Singleton<AlertManager>.Instance.IsAnyOpened);
    Assert.Equal("Welcome", Text("Title"));
    Program.Tap("menu");
    // With both open, the first back closes only the alert. The second removes the menu from the
    // scene, and only the third records "quit".
    Program.Back();
    Assert.False(Singleton<AlertManager>.Instance.IsAnyOpened);
    Assert.True(UnityEngine.Object.FindObjectOfType<NewMenuView>().IsOpened);
    Program.Back();
    Assert.Null(UnityEngine.Object.FindObjectOfType<NewMenuView>());
    Assert.DoesNotContain("quit", Application.actions);
    Program.Back();
    Assert.Contains("quit", Application.actions);
  }

  [Fact]
  public void LaunchAlertAndPush() {
    Start();
    // The launch alert's text. Ok closes it, so no alert is open for the push.
    Assert.Equal("One sign of the zodiac at a time: tap next to step through them.", Text("Text"));
    Program.Tap("Ok");
    Assert.False(Singleton<AlertManager>.Instance.IsAnyOpened);
    var logs = new List<string>();
    Debug.hook = (type, message) => logs.Add(message);
    // Calls OnPushReceived on the NotificationScript object; while the hook collects messages, it
    // must log "RemotePushAccepted".
    AndroidJavaObject.UnitySendMessage("NotificationScript", "OnPushReceived", "hello");
    Debug.hook = null;
    Assert.Contains("RemotePushAccepted", logs);
  }

  [Fact]
  public void MilkyWayPlanesFaceTheGalaCameraFromABox() {
    var sky = Start();
    var camera = sky.galaCamera.transform.position;
    var normals = new List<Vector3>();
    // Each child plane of Gala must lie 1024 units from the gala camera and face it: its up and
    // the unit direction to the camera give a dot of 1 to 4 places. Each must differ from every
    // earlier plane's up by at least 0.1, and every mesh corner must lie inside the far clip
    // plane. Six such distinct normals are the faces of a box around the camera.
    foreach (Transform plane in GameObject.Find("Gala").transform) {
      Assert.Equal(1024, (plane.position - camera).magnitude, 2);
      Assert.Equal(1, Vector3.Dot(plane.up, (camera - plane.position).normalized), 4);
      Assert.DoesNotContain(normals, n => (n - plane.up).magnitude < 0.1f);
      normals.Add(plane.up);
      foreach (var corner in plane.GetComponent<MeshFilter>().mesh.vertices) {
        Assert.InRange((plane.TransformPoint(corner) - camera).magnitude, 0, sky.galaCamera.farClipPlane);
      }
    }
    Assert.Equal(6, normals.Count);
  }

  [Fact]
  public void EffectsRouterDrawsTheSkyThroughItsTargetsUntilQualityDrops() {
    var sky = Start();
    var router = UnityEngine.Object.FindObjectOfType<CamerasEffectsManager>();
    try {
      // Both records are cleared, so they hold only what the one frame that follows draws.
      Camera.renders.Clear();
      Graphics.blits.Clear();
      PlayerLoop.Frame();
      // The device's quality takes the HDR path: bloom and tone mapping, the picture, then its blur.
      Assert.False(sky.mainCamera.enabled);
      Assert.Same(router.rtHDR, sky.galaCamera.targetTexture);
      Assert.Same(router.rtHDR, sky.mainCamera.targetTexture);
      // The first three renders, in order: the gala camera, the main camera, then the router's own
      // camera.
      Assert.Equal(new[] { sky.galaCamera, sky.mainCamera, router.GetComponent<Camera>() }, Camera.renders.Take(3));
      var hdr = router.rtHDR;
      var ldr = router.rtLDR;
      // Four blits in this order: hdr onto itself, hdr to ldr, ldr to the screen (a null target),
      // then ldr onto itself. Item1 is cast so the tuples compare by type and reference.
      Assert.Equal(new[] { Tuple.Create(hdr, hdr), Tuple.Create(hdr, ldr), Tuple.Create(ldr, (RenderTexture)null), Tuple.Create(ldr, ldr) },
        Graphics.blits.Select(b => Tuple.Create((RenderTexture)b.Item1, b.Item2)));

      // At quality 2 the router must stand down: both cameras enabled, drawing straight to the
      // screen, and no temporary texture left.
      Evrerel.Device.DynamicQuality = 2;
      PlayerLoop.Frame();
      Assert.True(sky.mainCamera.enabled && sky.galaCamera.enabled);
      Assert.Null(sky.mainCamera.targetTexture);
      Assert.Equal(0, RenderTexture.temporaryCount);
    } finally {
      // The field is static and shared with later tests, so it is set back to -1 even when an
      // assertion fails.
      Evrerel.Device.DynamicQuality = -1;
    }
  }

  [Fact]
  public void LowMemoryWarningUnloadsAndCollects() {
    Start();
    var collections = GC.CollectionCount(GC.MaxGeneration);
    // A low-memory message to MemoryWarningListener must unload unused assets and run at least one
    // full collection, so the max-generation count rises.
    AndroidJavaObject.UnitySendMessage("MemoryWarningListener", "WarningCallback", "low memory");
    Assert.Contains("unused assets unloaded", Application.actions);
    Assert.True(GC.CollectionCount(GC.MaxGeneration) > collections);
  }
}
