/*
 * Tests the sky views: constellation artwork, a deep-sky object, the Sun glow effect, the Santa
 * prefab and the Milky Way planes. Each runs inside a new SolarScene and advances frame by frame
 * with SolarScene.Frames. Each object is kept inactive while its components and parts are wired,
 * then activated, so its Awake and OnEnable code sees the fields already set. Registry.Part
 * supplies named child parts that carry a mesh filter and renderer.
 */
using System.Linq;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;
using Xunit;

public class SkyObjectViewTests {

  [Fact]
  public void ConstellationArtworkLoadsWhenShownAndUnloadsOnceFaded() {
    var scene = new SolarScene();
    scene.position = Vector3D.zero;
    var aries = ObjectsDB.ConstellationObjects().ElementAt(73);
    var go = new GameObject("Art");
    go.SetActive(false);
    var art = go.AddComponent<ConstellationGameObject>();
    art.image = Registry.Part("Image", go.transform);
    art.imageMeshFilter = art.image.GetComponent<MeshFilter>();
    art.imageMeshRenderer = art.image.GetComponent<MeshRenderer>();
    go.SetActive(true);
    // Create names the object after the model and places it 10 units out along the constellation's
    // direction. The image is scaled by 10 times the constellation's scale.
    art.Create(aries);
    Assert.Equal("Ari", go.name);
    Assert.Equal(10, go.transform.localPosition.magnitude, 4);
    Assert.Equal((Vector3)(aries.direction * 10), go.transform.localPosition);
    Assert.Equal(Vector3.one * 10 * aries.scale, art.image.transform.localScale);

    var tint = new Color(0.5f, 0.6f, 1, 0.8f);
    // The first visible update loads the mesh asset named after the model and shows the image.
    art.UpdateParameters(true, tint);
    Assert.Equal("Ari", art.ImageLodMesh.Asset.name);
    Assert.True(art.image.activeSelf);
    for (int i = 0; i < 25; i++) {
      art.UpdateParameters(true, tint);
    }
    // After 26 visible updates the brightness has settled at the value ScaleBrightness gives for
    // 60.
    Assert.Equal(aries.ScaleBrightness(60), aries.brightness, 4);
    // The material alpha is the tint alpha times the brightness.
    Assert.Equal(0.8f * aries.brightness, art.imageMeshRenderer.material.GetColor("_Color").a, 4);
    for (int i = 0; i < 25; i++) {
      // Twenty-five hidden updates bring the brightness to 0, after which the mesh is released and
      // the image hidden.
      art.UpdateParameters(false, tint);
    }
    Assert.Equal(0f, aries.brightness);
    Assert.Null(art.ImageLodMesh);
    Assert.Null(art.imageMeshFilter.sharedMesh);
    Assert.False(art.image.activeSelf);
  }

  [Fact]
  public void DeepSkyObjectIsPlacedSizedAndColoured() {
    var scene = new SolarScene();
    scene.position = Vector3D.zero;
    var nebula = new DeepSpaceObject { name = "M42", dimension = 1.5f, angle = 30, axisZ = 1, MinPixelSize = 12 };
    // The position is scaled by 3, but the view sits on the unit sphere along the same direction.
    nebula.position = SkyUtils.RaDecToWorld(5.588f, -5.39f) * 3;
    var go = new GameObject("M42");
    go.SetActive(false);
    go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("DeepSky"));
    var view = go.AddComponent<DeepSpaceGameObject>();
    view.dso = nebula;
    view.point = Registry.Part("Point", go.transform);
    view.pointMeshFilter = view.point.GetComponent<MeshFilter>();
    go.SetActive(true);
    SolarScene.Frames(2);
    Assert.InRange((go.transform.localPosition - (Vector3)nebula.position.normalized).magnitude, 0, 1e-5f);
    // The scale is the tangent of the 1.5-degree size.
    Assert.Equal(Mathf.Tan(1.5f * Mathf.Deg2Rad), go.transform.localScale.x, 6);
    // The point keeps 12 pixels whatever the object's size.
    var size = SkyUtils.RadiusByPixelSize(scene.Height, scene.Tan, 1, 12);
    // The point's local scale is divided by its parent's scale, so its on-screen radius stays the
    // 12-pixel one.
    Assert.Equal(size / go.transform.localScale.x, view.point.transform.localScale.x, 4);
    Assert.NotEqual(Matrix4x4.zero, view.point.GetComponent<MeshRenderer>().material.GetMatrix("mvp1"));
    view.UpdateColor(new Color(1, 0.5f, 0.5f), 0.4f, 0.7f);
    // The point and the body take separate alphas.
    Assert.Equal(0.4f, view.point.GetComponent<MeshRenderer>().material.GetColor("_Color").a, 5);
    Assert.Equal(0.7f, go.GetComponent<MeshRenderer>().material.GetColor("_Color").a, 5);
    view.UpdateColor(Color.white, 0, 1);
    // A point alpha of 0 hides the point.
    Assert.False(view.point.activeSelf);
    view.Rotate(QuaternionD.AngleAxis(1, Vector3D.up));
    // A turn of 1 radian about up reads as about 57.3 degrees of yaw.
    Assert.Equal(1 * MathEx.Rad2Deg, go.transform.rotation.eulerAngles.y, 3);
  }

  [Fact]
  public void SunGlowIsMaskedBlurredAndComposited() {
    new SolarScene();
    var observer = new GameObject("ObserverCamera").AddComponent<Camera>();
    observer.transform.position = new Vector3(0, 0, -10);
    var sun = Registry.Part("Sun", null);
    // Two vertices give the Sun mesh bounds from −1 to 1.
    sun.GetComponent<MeshFilter>().mesh = new Mesh { vertices = new[] { new Vector3(-1, -1, -1), new Vector3(1, 1, 1) } };
    sun.SetActive(false);
    var glow = sun.AddComponent<EffectSun>();
    glow.maskShader = Shader.Find("Mask");
    glow.effectShader = Shader.Find("Glow");
    sun.SetActive(true);
    // Cleared so that only this frame's blits are counted. Item4 holds each blit's pass index.
    Graphics.blits.Clear();
    SolarScene.Frames(1);
    // Two blur iterations of passes 0 and 1 on the mask.
    Assert.Equal(new[] { 0, 1, 0, 1 }, Graphics.blits.Select(b => b.Item4));
    var mask = Graphics.blits[0].Item1;
    Assert.InRange(mask.width, 64, 512);
    // The effect holds one temporary render texture while enabled and releases it when the Sun is
    // deactivated.
    Assert.Equal(1, RenderTexture.temporaryCount);
    // The observer camera's render composites the blurred mask over the screen.
    var draws = GL.drawCount;
    SolarScene.Frames(1);
    // Each frame the effect adds exactly one GL draw for the composite.
    Assert.Equal(draws + 1, GL.drawCount);
    sun.SetActive(false);
    Assert.Equal(0, RenderTexture.temporaryCount);
  }

  [Fact]
  public void SantaCirclesTheNavigatorAndBoostsWhenSelected() {
    var scene = new SolarScene();
    scene.position = Vector3D.zero;
    // The volume starts at 1 so that the drop while Santa is selected shows.
    Audio.Volume = 1;
    var go = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Sky/Santa"));
    // The model loads on the first frame; the sleigh follows Santa a frame behind.
    SolarScene.Frames(3);
    var santa = Objects.Instance.santa;
    Assert.InRange((go.transform.localPosition - (Vector3)santa.position).magnitude, 0, 0.2f);
    Assert.Equal(Vector3.one * 0.25f, go.transform.localScale);
    var r = santa.position.magnitude;
    Assert.InRange(r, 0.5 * 10, 5.3 * 10);
    var model = go.GetComponentInChildren<PrefabResourceLoaderObject>().lodGameObject.transform.Find("tw_santa_mid");
    Assert.Equal(Color.white, model.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_Color"));
    var before = santa.position;
    SolarScene.Frames(60);
    Assert.NotEqual(before, santa.position);

    // Selection is read through this delegate, so setting it selects Santa.
    SkyCoreBase.Instance.GetSelectedObject = () => santa;
    SolarScene.Frames(1);
    Assert.True(go.GetComponent<AudioSource>().isPlaying);
    SolarScene.Frames(40);
    Assert.True(santa.boost > 1);
    var left = model.Find("Particle System Left").GetComponent<ParticleSystem>();
    Assert.True(left.emissionRate > 20);
    // While selected, the global volume is held at 0.
    Assert.Equal(0f, Audio.Volume);
    SkyCoreBase.Instance.GetSelectedObject = null;
    SolarScene.Frames(1);
    // The volume returns to 1 one frame after deselection.
    Assert.Equal(1f, Audio.Volume);
    SolarScene.Frames(330);
    // Over 330 frames the boost decays back below 0.1.
    Assert.InRange(santa.boost, 0, 0.1f);
  }

  [Fact]
  public void MilkyWayPlanesAndDashTexture() {
    new SolarScene();
    var go = new GameObject("Gala");
    for (int i = 0; i < 6; i++) {
      Registry.Part("Plane" + i, go.transform);
    }
    go.AddComponent<GalaScript>();
    SolarScene.Frames(1);
    foreach (Transform plane in go.transform) {
      Assert.Equal(4, plane.GetComponent<MeshFilter>().mesh.vertices.Length);
      Assert.Equal(Styles.Instance.ColorByKey("gala"), plane.GetComponent<MeshRenderer>().material.GetColor("_Color"));
    }
    // Each plane gets its own mesh instance rather than a shared one.
    Assert.NotSame(go.transform.GetChild(0).GetComponent<MeshFilter>().mesh, go.transform.GetChild(1).GetComponent<MeshFilter>().mesh);
    Assert.Equal(1f / 128, go.transform.GetChild(0).GetComponent<MeshFilter>().mesh.uv[0].x, 6);
    Assert.NotEqual(Quaternion.identity, go.transform.rotation);

    var dash = TextureProvider.Instance().getDashTexture();
    Assert.Equal(32, dash.width);
    // The dash texture is created once and then the same instance is returned.
    Assert.Same(dash, TextureProvider.Instance().getDashTexture());
  }
}
