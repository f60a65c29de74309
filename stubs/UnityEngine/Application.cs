// Stand-in for UnityEngine.Application: always playing, on Android; the data folders beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

  public static class Application {
    static string persistent;

    public static bool isPlaying { get { return true; } }

    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

    /// <summary>
    /// The player settings: bundle id, version and product name, settable by the host.
    /// </summary>
    public static string identifier { get; set; } = string.Empty;
    public static string version { get; set; } = string.Empty;
    public static string productName { get; set; } = string.Empty;

    /// <summary>
    /// Not Unity's: every outside action the device was asked for (a URL opened, the app quit),
    /// recorded and printed.
    /// </summary>
    public static readonly List<string> actions = new List<string>();

    /// <summary>
    /// Not Unity's: records and prints an outside action.
    /// </summary>
    public static void Record(string action) {
      lock (actions) {
        actions.Add(action);
      }
      Console.WriteLine("[device] " + action);
    }

    public static int targetFrameRate { get; set; } = -1;
    public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

    /// <summary>
    /// Not Unity's: the host registers how a scene is built.
    /// </summary>
    public static void RegisterScene(string name, Action build) {
      scenes[name] = build;
    }

    /// <summary>
    /// Builds the registered scene beside the open ones.
    /// </summary>
    public static AsyncOperation LoadLevelAdditiveAsync(string name) {
      Record("load scene " + name);
      scenes[name]();
      return new AsyncOperation(true);
    }

    public static void OpenURL(string url) {
      Record("open " + url);
    }

    public static void Quit() {
      Record("quit");
    }

    public static string streamingAssetsPath {
      get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
    }

    /// <summary>
    /// The folder exists once read, as Unity's does. Settable, which Unity's is not.
    /// </summary>
    public static string persistentDataPath {
      get {
        var path = persistent ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
        Directory.CreateDirectory(path);
        return path;
      }
      set { persistent = value; }
    }
  }

}
