// Stand-in for UnityEngine.Resources: registered prefabs, and the files of the copied Resources folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {

  /// <summary>
  /// Prefabs come from builders the host registers. Other assets are read from the Resources
  /// folder copied beside the program: PNG images become blank Textures of the image's size,
  /// .mesh and .obj files blank Meshes, other files TextAssets. A missing asset gives null, as in
  /// Unity; a loaded asset is the same object on every load.
  /// </summary>
  public static class Resources {
    static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();

    static string Folder {
      get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
    }

    /// <summary>
    /// Not Unity's: the prefab at path (as Load names it) is what build returns. Load builds it
    /// once as an inactive asset outside the scene; each Instantiate of it calls build again.
    /// </summary>
    public static void RegisterPrefab(string path, Func<GameObject> build) {
      lock (PlayerLoop.sync) {
        builders[path] = build;
        prefabs.Remove(path);
      }
    }

    public static Object Load(string path) {
      return Load(path, typeof(Object));
    }

    public static T Load<T>(string path) where T : Object {
      return Load(path, typeof(T)) as T;
    }

    /// <summary>
    /// The asset at path of that type (a component type gives that component of the prefab).
    /// </summary>
    public static Object Load(string path, Type systemTypeInstance) {
      var prefab = Prefab(path);
      if (prefab != null) {
        if (systemTypeInstance.IsInstanceOfType(prefab)) {
          return prefab;
        }
        if (typeof(Component).IsAssignableFrom(systemTypeInstance)) {
          return prefab.GetComponent(systemTypeInstance);
        }
      }
      lock (files) {
        Object cached;
        if (files.TryGetValue(path, out cached) && cached && systemTypeInstance.IsInstanceOfType(cached)) {
          return cached;
        }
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
            case ".mesh":
            case ".obj":
              asset = new Mesh();
              break;
            case ".wav":
              asset = new AudioClip();
              break;
            default:
              asset = new TextAsset(File.ReadAllText(file));
              break;
          }
          if (!systemTypeInstance.IsInstanceOfType(asset)) {
            continue;
          }
          asset.name = Path.GetFileName(full);
          files[path] = asset;
          return asset;
        }
        return null;
      }
    }

    /// <summary>
    /// Every asset of that type in the folder, in name order.
    /// </summary>
    public static T[] LoadAll<T>(string folder) where T : Object {
      var dir = Path.Combine(Folder, folder);
      var found = new List<T>();
      if (Directory.Exists(dir)) {
        var names = Directory.GetFiles(dir);
        Array.Sort(names, StringComparer.Ordinal);
        foreach (var file in names) {
          var asset = Load<T>(Path.Combine(folder, Path.GetFileNameWithoutExtension(file)));
          if (asset != null && !found.Contains(asset)) {
            found.Add(asset);
          }
        }
      }
      return found.ToArray();
    }

    static GameObject Prefab(string path) {
      lock (PlayerLoop.sync) {
        Func<GameObject> build;
        if (!builders.TryGetValue(path, out build)) {
          return null;
        }
        GameObject prefab;
        if (!prefabs.TryGetValue(path, out prefab) || !prefab) {
          prefab = PlayerLoop.Build(build, true);
          if (prefab != null) {
            prefab.name = Path.GetFileName(path);
            prefab.builder = build;
          }
          prefabs[path] = prefab;
        }
        return prefab;
      }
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

    /// <summary>
    /// Drops a loaded asset; the next Load of its path reads it again.
    /// </summary>
    public static void UnloadAsset(Object assetToUnload) {
      if (assetToUnload is GameObject || assetToUnload is Component) {
        Debug.LogError("UnloadAsset may only be used on individual assets and can not be used on GameObject's / Components or AssetBundles");
        return;
      }
      lock (files) {
        foreach (var pair in new List<KeyValuePair<string, Object>>(files)) {
          if (ReferenceEquals(pair.Value, assetToUnload)) {
            files.Remove(pair.Key);
          }
        }
      }
    }

    // Nothing is held that the stand-in could free; the operation is recorded, printed and done at
    // once.
    public static AsyncOperation UnloadUnusedAssets() {
      Application.Record("unused assets unloaded");
      return new AsyncOperation(true);
    }
  }

}
