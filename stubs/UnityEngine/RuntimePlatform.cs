// Stand-in for UnityEngine.RuntimePlatform: the platforms the project names.
namespace UnityEngine {

  public enum RuntimePlatform {
    OSXEditor,
    OSXPlayer,
    WindowsPlayer,
    WindowsEditor,
    IPhonePlayer,
    Android,
    LinuxPlayer,
    WP8Player,
    WSAPlayerX86,
    WSAPlayerX64,
    WSAPlayerARM
  }

}
