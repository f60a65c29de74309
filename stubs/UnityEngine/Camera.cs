// Stand-in for UnityEngine.Camera: settings and Unity's projection math; Render draws nothing.
using System.Collections.Generic;

namespace UnityEngine {

  /// <summary>
  /// Clip space runs from -1 to 1 as in OpenGL, and the camera looks down its -Z in view space.
  /// </summary>
  public class Camera : Behaviour {
    public float fieldOfView { get; set; } = 60;
    public float nearClipPlane { get; set; } = 0.3f;
    public float farClipPlane { get; set; } = 1000;
    public bool orthographic { get; set; }
    public float orthographicSize { get; set; } = 5;
    public float depth { get; set; }
    public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
    public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0);
    public RenderTexture targetTexture { get; set; }
    public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
    float m_Aspect = -1;
    bool m_CustomProjection;
    Matrix4x4 m_Projection;

    /// <summary>
    /// The camera rendering now; null outside Render.
    /// </summary>
    public static Camera current { get; internal set; }

    /// <summary>
    /// The first enabled camera tagged "MainCamera".
    /// </summary>
    public static Camera main {
      get {
        foreach (var camera in allCameras) {
          if (camera.tag == "MainCamera") {
            return camera;
          }
        }
        return null;
      }
    }

    public static Camera[] allCameras {
      get { return System.Array.FindAll(FindObjectsOfType<Camera>(), camera => camera.enabled); }
    }

    /// <summary>
    /// Width over height of the view, unless set.
    /// </summary>
    public float aspect {
      get {
        if (m_Aspect > 0) {
          return m_Aspect;
        }
        var r = pixelRect;
        return r.height > 0 ? r.width / r.height : 1;
      }
      set { m_Aspect = value; }
    }

    /// <summary>
    /// The viewport in pixels of the target texture, or of the screen.
    /// </summary>
    public Rect pixelRect {
      get {
        float w = targetTexture != null ? targetTexture.width : Screen.width;
        float h = targetTexture != null ? targetTexture.height : Screen.height;
        return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
      }
    }

    public int pixelWidth { get { return (int)pixelRect.width; } }
    public int pixelHeight { get { return (int)pixelRect.height; } }

    public Matrix4x4 projectionMatrix {
      get {
        if (m_CustomProjection) {
          return m_Projection;
        }
        if (orthographic) {
          var a = aspect;
          return Matrix4x4.Ortho(-orthographicSize * a, orthographicSize * a, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
        }
        return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
      }
      set {
        m_Projection = value;
        m_CustomProjection = true;
      }
    }

    public Matrix4x4 worldToCameraMatrix {
      get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
    }

    /// <summary>
    /// Screen pixels from the bottom left; z is the distance in front of the camera.
    /// </summary>
    public Vector3 WorldToScreenPoint(Vector3 position) {
      var view = worldToCameraMatrix.MultiplyPoint3x4(position);
      var clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1);
      var w = clip.w == 0 ? 1e-7f : clip.w;
      var r = pixelRect;
      return new Vector3(r.x + (clip.x / w + 1) * 0.5f * r.width, r.y + (clip.y / w + 1) * 0.5f * r.height, -view.z);
    }

    /// <summary>
    /// Draws nothing; counts the render and, as Unity does, sends OnWillRenderObject to the scripts
    /// on objects with an enabled renderer, OnPreRender to its own scripts and, after it renders,
    /// OnRenderObject to the scripts, with this camera as the current one.
    /// </summary>
    public void Render() {
      var previous = current;
      current = this;
      foreach (var script in PlayerLoop.behaviours.ToArray()) {
        var renderer = script.GetComponent<Renderer>();
        if (renderer != null && renderer.enabled && PlayerLoop.Runs(script)) {
          MonoBehaviour.Send(script, "OnWillRenderObject");
        }
      }
      foreach (var script in gameObject.GetComponents<MonoBehaviour>()) {
        if (PlayerLoop.Runs(script)) {
          MonoBehaviour.Send(script, "OnPreRender");
        }
      }
      RenderWithShader(null, null);
      foreach (var script in PlayerLoop.behaviours.ToArray()) {
        if (PlayerLoop.Runs(script)) {
          MonoBehaviour.Send(script, "OnRenderObject");
        }
      }
      current = previous;
    }

    public void RenderWithShader(Shader shader, string replacementTag) {
      renders.Add(this);
    }

    /// <summary>
    /// Not Unity's: every camera render in order, for reading back.
    /// </summary>
    public static readonly List<Camera> renders = new List<Camera>();

    public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer) {
      targetTexture = colorBuffer.texture;
    }

    /// <summary>
    /// Takes the other camera's settings, its place and turn, and its layer.
    /// </summary>
    public void CopyFrom(Camera other) {
      fieldOfView = other.fieldOfView;
      nearClipPlane = other.nearClipPlane;
      farClipPlane = other.farClipPlane;
      orthographic = other.orthographic;
      orthographicSize = other.orthographicSize;
      depth = other.depth;
      clearFlags = other.clearFlags;
      backgroundColor = other.backgroundColor;
      targetTexture = other.targetTexture;
      rect = other.rect;
      m_Aspect = other.m_Aspect;
      m_CustomProjection = other.m_CustomProjection;
      m_Projection = other.m_Projection;
      transform.position = other.transform.position;
      transform.rotation = other.transform.rotation;
      gameObject.layer = other.gameObject.layer;
    }
  }

}
