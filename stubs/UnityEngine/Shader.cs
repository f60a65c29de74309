// Stand-in for UnityEngine.Shader: a shader is its name; globals and keywords are stored.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  public sealed class Shader : Object {
    static readonly object sync = new object();
    static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
    static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
    static readonly Dictionary<string, float> floats = new Dictionary<string, float>();
    static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
    static readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
    static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    static readonly HashSet<string> keywords = new HashSet<string>();

    Shader(string name) {
      this.name = name;
    }

    /// <summary>
    /// The shader of that name; the same object for the same name.
    /// </summary>
    public static Shader Find(string name) {
      lock (sync) {
        Shader shader;
        if (!shaders.TryGetValue(name, out shader)) {
          shader = new Shader(name);
          shaders[name] = shader;
        }
        return shader;
      }
    }

    public static int PropertyToID(string name) {
      lock (sync) {
        int id;
        if (!ids.TryGetValue(name, out id)) {
          id = ids.Count + 1;
          ids[name] = id;
        }
        return id;
      }
    }

    public static void SetGlobalFloat(string name, float value) { Set(floats, name, value); }
    public static void SetGlobalColor(string name, Color value) { Set(vectors, name, value); }
    public static void SetGlobalVector(string name, Vector4 value) { Set(vectors, name, value); }
    public static void SetGlobalMatrix(string name, Matrix4x4 value) { Set(matrices, name, value); }
    public static void SetGlobalTexture(string name, Texture value) { Set(textures, name, value); }

    public static float GetGlobalFloat(string name) { return Get(floats, name); }
    public static Color GetGlobalColor(string name) { return Get(vectors, name); }
    public static Vector4 GetGlobalVector(string name) { return Get(vectors, name); }
    public static Matrix4x4 GetGlobalMatrix(string name) { return Get(matrices, name); }
    public static Texture GetGlobalTexture(string name) { return Get(textures, name); }

    public static void EnableKeyword(string keyword) {
      lock (sync) {
        keywords.Add(keyword);
      }
    }

    public static void DisableKeyword(string keyword) {
      lock (sync) {
        keywords.Remove(keyword);
      }
    }

    public static bool IsKeywordEnabled(string keyword) {
      lock (sync) {
        return keywords.Contains(keyword);
      }
    }

    static void Set<T>(Dictionary<string, T> values, string name, T value) {
      lock (sync) {
        values[name] = value;
      }
    }

    static T Get<T>(Dictionary<string, T> values, string name) {
      lock (sync) {
        T value;
        return values.TryGetValue(name, out value) ? value : default(T);
      }
    }

    internal static void ResetGlobals() {
      lock (sync) {
        floats.Clear();
        vectors.Clear();
        matrices.Clear();
        textures.Clear();
        keywords.Clear();
      }
    }
  }

}
