// Stand-in for UnityEngine.SystemInfo: the device's facts, settable, with the plain defaults of a phone.
namespace UnityEngine {

  public static class SystemInfo {
    public static string deviceModel = "Phone";
    public static string operatingSystem = "Android OS 14 / API-34";
    public static int systemMemorySize = 8192;
    public static int graphicsMemorySize = 2048;
    public static int graphicsDeviceID = 0;
    public static int graphicsDeviceVendorID = 0;
    public static string graphicsDeviceVersion = "OpenGL ES 3.2";
    public static int graphicsShaderLevel = 50;
    public static bool supportsComputeShaders = true;
    public static bool supportsRenderTextures = true;
    public static string processorType = "ARM64";
    public static int processorCount = 8;
    public static bool supportsAccelerometer = true;
    public static bool supportsGyroscope = true;
    public static bool supportsLocationService = true;

    /// <summary>
    /// Not Unity's: whether half-float targets render, settable.
    /// </summary>
    public static bool supportsHalfTargets = true;

    public static bool SupportsRenderTextureFormat(RenderTextureFormat format) {
      return format != RenderTextureFormat.ARGBHalf || supportsHalfTargets;
    }
  }

}
