// Stand-in for UnityEngine.Debug: messages go to standard error, or to the hook when set.
using System;

namespace UnityEngine {

  public static class Debug {
    /// <summary>
    /// Not Unity's: when set, every message goes here instead of standard error. A hook that
    /// throws on LogType.Exception makes an exception inside a message (Update...) reach the
    /// caller of PlayerLoop.Frame, which Unity would only log.
    /// </summary>
    public static Action<LogType, string> hook;

    public static void Log(object message) { Write(LogType.Log, message); }
    public static void Log(object message, Object context) { Write(LogType.Log, message); }
    public static void LogError(object message) { Write(LogType.Error, message); }
    public static void LogError(object message, Object context) { Write(LogType.Error, message); }
    public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
    public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

    static void Write(LogType type, object message) {
      var text = message == null ? "Null" : message.ToString();
      var h = hook;
      if (h != null) {
        h(type, text);
      } else {
        Console.Error.WriteLine(text);
      }
    }
  }

}
