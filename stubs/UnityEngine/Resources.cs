// Stand-in for UnityEngine.Resources: loads assets from the Resources folder copied beside the
// program. Text files become TextAssets and images blank Textures of the file's size; a missing
// asset gives null, as in Unity.
using System;
using System.IO;

namespace UnityEngine {

  public static class Resources {
    static string Folder {
      get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
    }

    public static Object Load(string path) {
      var full = Path.Combine(Folder, path);
      var dir = Path.GetDirectoryName(full);
      if (!Directory.Exists(dir)) {
        return null;
      }
      foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*")) {
        if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(full)) {
          continue;
        }
        Object asset;
        switch (Path.GetExtension(file).ToLowerInvariant()) {
          case ".png":
            asset = LoadTexture(file);
            break;
          default:
            asset = new TextAsset(File.ReadAllText(file));
            break;
        }
        asset.name = Path.GetFileName(full);
        return asset;
      }
      return null;
    }

    /// <summary>
    /// A blank texture with the width and height of the PNG's header.
    /// </summary>
    static Texture2D LoadTexture(string file) {
      var header = new byte[24];
      using (var stream = File.OpenRead(file)) {
        stream.Read(header, 0, header.Length);
      }
      Func<int, int> big = i => header[i] << 24 | header[i + 1] << 16 | header[i + 2] << 8 | header[i + 3];
      return new Texture2D(big(16), big(20));
    }
  }

}
