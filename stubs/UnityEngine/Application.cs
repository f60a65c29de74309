// Stand-in for UnityEngine.Application: the streaming assets are the folder copied beside the program.
using System;
using System.IO;

namespace UnityEngine {

  public static class Application {
    public static string streamingAssetsPath {
      get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
    }
  }

}
