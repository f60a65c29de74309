/*
 * Tests the star figure, selected star and star trails renderers. SkyAt puts the viewer at the
 * origin facing a constellation. Frames are advanced with PlayerLoop.Frame or SolarScene.Frames,
 * and Sounds reads the one-shot clips played on the "Audio" object.
 */
using System;
using System.Linq;
using Evrerel;
using Evrerel.MathLib;
using Evrerel.Sky;
using UnityEngine;
using Xunit;

public class SkyRendererTests {

  /// <summary>
  /// The sky scene: the viewer at the origin looking at a sign.
  /// </summary>
  static Constellation SkyAt(SolarScene scene, int position) {
    var sign = ObjectsDB.ConstellationObjects().ElementAt(position);
    scene.position = Vector3D.zero;
    scene.rotation = QuaternionD.LookRotation(sign.direction);
    return sign;
  }

  static AudioSource Sounds() {
    return GameObject.Find("Audio").GetComponent<AudioSource>();
  }

  [Fact]
  public void FigureIsBuiltAndRevealedStepByStep() {
    var scene = new SolarScene();
    var leo = SkyAt(scene, 86);
    var figure = Registry.Figure<StarGraph>();
    figure.Set(leo);
    var stars = figure.GetStars();
    var lines = ObjectsDB.GetStarsPairs(leo).arcs.Count;
    // Each star, line and fake star is drawn as one quad of 4 vertices.
    Assert.Equal(4 * stars.Count, figure.transform.Find("Vertices").GetComponent<MeshFilter>().mesh.vertices.Length);
    Assert.Equal(4 * lines, figure.transform.Find("Lines").GetComponent<MeshFilter>().mesh.vertices.Length);
    Assert.Equal(4 * figure.fakeStarNumber, figure.transform.Find("FakeStars").GetComponent<MeshFilter>().mesh.vertices.Length);
    // The reveal starts from the star nearest the figure's centre.
    var nearest = stars.OrderBy(s => Vector3D.Angle(s.direction, leo.direction)).First();
    // GetStars returns the stars in reveal order.
    Assert.Same(nearest, stars[0]);
    Assert.InRange(Vector3D.Angle(figure.GetStarPos(stars[3]), stars[3].direction), 0, 1e-6);
    Assert.InRange(figure.FunCameraDistance(-leo.direction), 0.1, 1.25 * figure.rotationCenter.magnitude);

    SkyCoreBase.Instance.GetSelectedObject = () => leo;
    // At least 0.05 a frame.
    for (int i = 0; i < 10; i++) {
      figure.UpdateParameters(true, false, 1);
      PlayerLoop.Frame();
    }
    // Ten frames at 0.05 each give exactly 0.5.
    Assert.Equal(0.5f, figure.alpha, 4);
    for (int i = 0; i < 10; i++) {
      figure.UpdateParameters(true, false, 1);
      PlayerLoop.Frame();
    }
    // A further ten frames give 1, and the value is clamped there.
    Assert.Equal(1f, figure.alpha);
    var vertices = figure.transform.Find("Vertices").GetComponent<MeshRenderer>().material;
    Assert.True(vertices.GetFloat("_BaseScale") > 0);
    Assert.Equal(Color.white, vertices.GetColor("_Color"));
    for (int i = 0; i < 600; i++) {
      figure.UpdateParameters(true, false, 1);
      PlayerLoop.Frame();
    }
    var steps = Sounds().oneShots.Count;
    // Over 600 frames the reveal plays between 2 and 10 sounds, each with a clip name beginning
    // "Star".
    Assert.InRange(steps, 2, 10);
    Assert.All(Sounds().oneShots, clip => Assert.StartsWith("Star", clip.name));
    // Deselected and hidden, the figure fades out.
    SkyCoreBase.Instance.GetSelectedObject = null;
    for (int i = 0; i < 30; i++) {
      figure.UpdateParameters(false, false, 1);
      PlayerLoop.Frame();
    }
    // Thirty frames fade the figure fully to 0.
    Assert.Equal(0f, figure.alpha);

    // A figure of one star still gets its quad.
    var db = (SQLite.SQLiteConnection)typeof(ObjectsDB).GetProperty("DB", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
    // A line whose two ends are the same star gives the figure exactly one vertex. The row is
    // deleted in finally so other tests don't see it.
    db.Execute("insert into ConstellationLine values ('One', ?, ?)", stars[0].id, stars[0].id);
    try {
      leo.name = "One";
      figure.Set(leo);
      Assert.Equal(4, figure.transform.Find("Vertices").GetComponent<MeshFilter>().mesh.vertices.Length);
    } finally {
      db.Execute("delete from ConstellationLine where constellation = 'One'");
    }
  }

  [Fact]
  public void SelectedStarGetsOneQuad() {
    var scene = new SolarScene();
    var taurus = SkyAt(scene, 7);
    var go = new GameObject("Selected");
    go.SetActive(false);
    var selected = go.AddComponent<StarSelectedGameObject>();
    selected.material = new Material(Shader.Find("Star"));
    go.SetActive(true);
    var aldebaran = ObjectsDB.GetStarsPairs(taurus).vertices.Single(s => s.HR == 1457);
    selected.CurrentStar = aldebaran;
    // The quad is built within two frames.
    SolarScene.Frames(2);
    var mesh = go.GetComponent<MeshFilter>().mesh;
    Assert.Equal(4, mesh.vertices.Length);
    // The first vertex lies at the star's world direction.
    Assert.Equal((Vector3)SkyUtils.RaDecToWorld(aldebaran.ra, aldebaran.dec), mesh.vertices[0]);
    var renderer = go.GetComponent<MeshRenderer>();
    // The colour atlas, whose largest level is the last image.
    Assert.Equal(64, renderer.material.mainTexture.width);
    Assert.Equal(128, renderer.material.mainTexture.height);
    Assert.InRange(renderer.material.GetFloat("_AnimationTime"), 0, 0.05f);
    SolarScene.Frames(30);
    // _AnimationTime is near 0 two frames after the star is set and about 0.5 thirty frames later.
    Assert.InRange(renderer.material.GetFloat("_AnimationTime"), 0.45f, 0.55f);
  }

  [Fact]
  public void StarTrailsTurnSmoothlyWithinTheirLimit() {
    new SolarScene();
    var go = new GameObject("Trails");
    var trails = go.AddComponent<StarTrails>();
    trails.meshRenderer = go.AddComponent<MeshRenderer>();
    trails.meshRenderer.sharedMaterial = new Material(Shader.Find("Trails"));
    // Each setting moves the trail part of the way; the angle is clamped and turned round.
    trails.TailAngle = 10;
    SolarScene.Frames(1);
    var first = trails.meshRenderer.material.GetFloat("_Rotation");
    // A single setting moves the rotation only part of the way, and the sign is reversed.
    Assert.InRange(first, -trails.maxTailAngle * Mathf.Deg2Rad, -0.0001f);
    for (int i = 0; i < 200; i++) {
      trails.TailAngle = 10;
    }
    SolarScene.Frames(1);
    // After 200 settings of 10 the rotation rests at the clamp, −maxTailAngle in radians.
    Assert.Equal(-trails.maxTailAngle * Mathf.Deg2Rad, trails.meshRenderer.material.GetFloat("_Rotation"), 5);
    for (int i = 0; i < 200 && go.activeSelf; i++) {
      trails.TailAngle = 0;
    }
    // Repeated settings of 0 end by deactivating the trails, and a non-zero angle reactivates
    // them.
    Assert.False(go.activeSelf);
    trails.TailAngle = 1;
    Assert.True(go.activeSelf);

    // A camera that draws it sets the line width for its own pixel height.
    var camera = new GameObject("Camera").AddComponent<Camera>();
    // The viewport rect halves the camera's pixel height, and the width shown is scaled to match.
    camera.rect = new Rect(0, 0, 1, 0.5f);
    SolarScene.Frames(1);
    // Base width times pixel scale times tan 30°, divided by the camera's pixel height.
    var expected = trails.baseWidth * Utils.PixelScale(1) * Math.Tan(30 * MathEx.Deg2Rad) / camera.pixelHeight;
    Assert.Equal(expected, trails.meshRenderer.sharedMaterial.GetFloat("_TanCamera"), 6);
  }
}
