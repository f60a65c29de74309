/*
 * Exercises three interface controls (a full-screen fade quad, the loading camera with its
 * background and logo sprites, and the star captions) inside a fresh SolarScene. Each test builds
 * its objects, sets their fields, steps frames with SolarScene.Frames and then checks the
 * generated mesh vertices, vertex colours, material colours or caption alphas. Components are
 * added to inactive objects so their start-up code runs only once their fields are set.
 */
using System.Linq;
using Evrerel.Interface;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;
using Xunit;

public class UiControlsTests {

  /// <summary>
  /// Sets a field the inspector sets, private ones too.
  /// </summary>
  static void Wire(object component, string field, object value) {
    // Looks up an instance field by name among the non-public members and writes the value
    // directly, as the inspector would.
    component.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(component, value);
  }

  /// <summary>
  /// Builds a child sprite under parent; passing false to SetParent keeps the local transform as
  /// created rather than preserving a world position.
  /// </summary>
  static Evrerel.Interface.Sprite Image(string name, Transform parent, Vector2 designSize, Control.Scale scale) {
    var go = new GameObject(name);
    go.transform.SetParent(parent, false);
    var sprite = go.AddComponent<Evrerel.Interface.Sprite>();
    sprite.DesignSize = designSize;
    sprite.relativeScale = scale;
    return sprite;
  }

  [Fact]
  public void FadeQuadTakesTheLaidOutSizeAndPassesItsColour() {
    new SolarScene();
    var go = new GameObject("Fade");
    go.SetActive(false);
    var fade = go.AddComponent<FadeControl>();
    var material = new Material(Shader.Find("Fade"));
    Wire(fade, "_material", material);
    go.SetActive(true);
    fade.Layout();
    var vertices = go.GetComponent<MeshFilter>().mesh.vertices;
    // Vertex 0 is the bottom-left corner and vertex 3 the top-right, so the quad spans the screen
    // centred on the origin.
    Assert.Equal(new Vector3(-Screen.width / 2f, -Screen.height / 2f, 0), vertices[0]);
    Assert.Equal(new Vector3(Screen.width / 2f, Screen.height / 2f, 0), vertices[3]);
    Assert.Same(material, go.GetComponent<MeshRenderer>().sharedMaterial);
    fade.color = new Color(0, 0, 0, 0.5f);
    // The colour reaches the material only during a frame update, not when it is assigned.
    SolarScene.Frames(1);
    Assert.Equal(fade.color, material.GetColor("_Color"));
  }

  [Fact]
  public void LoadingScreenFollowsTheScreen() {
    new SolarScene();
    var go = new GameObject("LoadingCamera");
    go.SetActive(false);
    go.AddComponent<Camera>().orthographic = true;
    var loading = go.AddComponent<LoadingCamera>();
    loading.background = Image("Background", go.transform, new Vector2(64, 64), Control.Scale.PARENT);
    loading.logo = Image("Logo", go.transform, new Vector2(100, 40), Control.Scale.NONE);
    go.SetActive(true);
    var height = Screen.height;
    // An odd height checks that no rounding happens: 1001 / 2 = 500.5 is the orthographic
    // half-height.
    Screen.height = 1001;
    loading.logo.alpha = 0.5f;
    SolarScene.Frames(1);
    Screen.height = height;
    // One unit is one pixel.
    Assert.Equal(500.5f, go.GetComponent<Camera>().orthographicSize);
    var background = loading.background.GetComponent<MeshFilter>().mesh.vertices;
    // The background scales with its parent, so it stretches to the screen's half-width and
    // half-height.
    Assert.Equal(new Vector3(Screen.width / 2f, 500.5f, 0), background[3]);
    var logo = loading.logo.GetComponent<MeshFilter>().mesh;
    // The logo is not scaled to the screen; its corner is half its 100 x 40 design size times
    // PixelScale.
    Assert.Equal(new Vector3(50 * Control.PixelScale, 20 * Control.PixelScale, 0), logo.vertices[3]);
    Assert.Equal(0.5f, logo.colors[0].a);
  }

  [Fact]
  public void CaptionsLabelTheBrightestStars() {
    var scene = new SolarScene();
    SkyCoreBase.Instance.GetNavigatorPosition = () => Vector3D.zero;
    var sign = ObjectsDB.ConstellationObjects().ElementAt(86);
    scene.position = Vector3D.zero;
    scene.rotation = QuaternionD.LookRotation(sign.direction);
    var figure = Registry.Figure<StarGraph>();
    figure.Set(sign);
    // Lower magnitude means brighter, so the three smallest are the three brightest stars.
    var brightest = figure.GetStars().OrderBy(s => s.magnitude).Take(3).ToList();
    var info = new GameObject("InfoCaptions").AddComponent<InfoCaptions>();
    info.RecreateCaptions(figure);
    var captions = info.GetComponentsInChildren<Caption>();
    // Both sides are sorted, so the caption order does not matter.
    Assert.Equal(brightest.Select(s => s.Title).OrderBy(t => t), captions.Select(c => c.Text).OrderBy(t => t));

    // Fading in at 2 a second.
    SolarScene.Frames(14);
    // Compared to four decimal places, because the alpha builds up in per-frame steps.
    Assert.All(captions, c => Assert.Equal(0.5f, c.alpha, 4));
    SolarScene.Frames(20);
    Assert.All(captions, c => Assert.Equal(1f, c.alpha));

    // A tap just under the brightest star finds it.
    var star = brightest[0];
    var dir = (figure.GetStarPos(star) - scene.position).normalized;
    var point = MathEx.WorldToScreenCenteredPoint(dir, scene.rotation, scene.Tan);
    // Converts the centred projection to screen pixels by adding half the screen, then moves 12 *
    // PixelScale pixels down.
    var tap = new Vector2((float)point.x + Screen.width / 2f, (float)point.y + Screen.height / 2f - 12 * Control.PixelScale);
    Assert.Same(star, info.FindCaptionedObject(tap));
    // The bottom-left corner holds no caption.
    Assert.Null(info.FindCaptionedObject(Vector2.zero));

    // Seen from far away the labels overlap: the nearest star's stays.
    scene.position = -1e4 * sign.direction;
    // Forty frames let the hidden labels fade out completely.
    SolarScene.Frames(40);
    var nearest = brightest.OrderBy(s => (figure.GetStarPos(s) - scene.position).sqrMagnitude).First();
    Assert.Equal(new SkyObject[] { nearest }, captions.Where(c => c.alpha > 0).Select(c => c.captionedObject));

    // Turned aside the labels are off screen; turned round they are behind.
    scene.position = Vector3D.zero;
    // Turning 60 degrees about the up axis takes the stars out of view.
    scene.rotation = QuaternionD.LookRotation(sign.direction) * QuaternionD.AngleAxis(60 * MathEx.Deg2Rad, Vector3D.up);
    SolarScene.Frames(40);
    Assert.All(captions, c => Assert.Equal(0f, c.alpha));
    scene.rotation = QuaternionD.LookRotation(sign.direction);
    SolarScene.Frames(40);
    Assert.All(captions, c => Assert.Equal(1f, c.alpha));
    // Looking the opposite way puts the stars behind the camera, so their captions must hide
    // rather than appear mirrored.
    scene.rotation = QuaternionD.LookRotation(-sign.direction);
    SolarScene.Frames(40);
    Assert.All(captions, c => Assert.Equal(0f, c.alpha));
  }
}
