// Stand-in for UnityEngine.Shader: a shader is its name; globals are stored.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  public sealed class Shader : Object {
    static readonly object sync = new object();
    static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
    static readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
    static readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
    static readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

    Shader(string name) {
      this.name = name;
    }

    /// <summary>
    /// The shader of that name; the same object for the same name.
    /// </summary>
    public static Shader Find(string name) {
      lock (sync) {
        Shader shader;
        // Any name gets a new shader here, even one no shader has, whereas Unity's Shader.Find
        // gives null for a name it cannot find.
        if (!shaders.TryGetValue(name, out shader)) {
          shader = new Shader(name);
          shaders[name] = shader;
        }
        return shader;
      }
    }

    public static void SetGlobalColor(string name, Color value) { Set(vectors, name, value); }
    public static void SetGlobalVector(string name, Vector4 value) { Set(vectors, name, value); }
    public static void SetGlobalMatrix(string name, Matrix4x4 value) { Set(matrices, name, value); }
    public static void SetGlobalTexture(string name, Texture value) { Set(textures, name, value); }

    public static Color GetGlobalColor(string name) { return Get(vectors, name); }
    public static Vector4 GetGlobalVector(string name) { return Get(vectors, name); }
    public static Matrix4x4 GetGlobalMatrix(string name) { return Get(matrices, name); }

    // Nothing is drawn, so a keyword changes nothing.
    public static void EnableKeyword(string keyword) {
    }

    public static void DisableKeyword(string keyword) {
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

    /// <summary>
    /// Not Unity's: clears every stored global vector, matrix and texture, while shaders already
    /// found stay cached.
    /// </summary>
    internal static void ResetGlobals() {
      lock (sync) {
        vectors.Clear();
        matrices.Clear();
        textures.Clear();
      }
    }
  }

}
