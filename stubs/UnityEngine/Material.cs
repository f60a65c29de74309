// Stand-in for UnityEngine.Material: a shader and the properties set on it, read back by Get.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  /// <summary>
  /// Each kind of property sits in its own dictionary keyed by name, and the shader is only stored,
  /// never consulted; a name never set reads as the type's default, such as 0, a zero vector or
  /// null.
  /// </summary>
  public class Material : Object {
    Dictionary<string, float> floats = new Dictionary<string, float>();
    Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
    Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
    Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
    Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

    public Material(Shader shader) {
      this.shader = shader;
      name = "";
    }

    /// <summary>
    /// A copy of source: its shader and every property.
    /// </summary>
    public Material(Material source) {
      shader = source.shader;
      name = source.name;
      floats = new Dictionary<string, float>(source.floats);
      vectors = new Dictionary<string, Vector4>(source.vectors);
      matrices = new Dictionary<string, Matrix4x4>(source.matrices);
      textures = new Dictionary<string, Texture>(source.textures);
      offsets = new Dictionary<string, Vector2>(source.offsets);
    }

    public Shader shader { get; set; }

    public Color color {
      get { return GetColor("_Color"); }
      set { SetColor("_Color", value); }
    }

    public Texture mainTexture {
      get { return GetTexture("_MainTex"); }
      set { SetTexture("_MainTex", value); }
    }

    public Vector2 mainTextureOffset {
      get { return GetTextureOffset("_MainTex"); }
      set { SetTextureOffset("_MainTex", value); }
    }

    public void SetFloat(string name, float value) { floats[name] = value; }
    public void SetColor(string name, Color value) { vectors[name] = value; }
    public void SetVector(string name, Vector4 value) { vectors[name] = value; }
    public void SetMatrix(string name, Matrix4x4 value) { matrices[name] = value; }
    public void SetTexture(string name, Texture value) { textures[name] = value; }
    public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }

    public float GetFloat(string name) { return Get(floats, name); }
    public Color GetColor(string name) { return Get(vectors, name); }
    public Vector4 GetVector(string name) { return Get(vectors, name); }
    public Matrix4x4 GetMatrix(string name) { return Get(matrices, name); }
    public Texture GetTexture(string name) { return Get(textures, name); }
    public Vector2 GetTextureOffset(string name) { return Get(offsets, name); }

    static T Get<T>(Dictionary<string, T> values, string name) {
      T value;
      return values.TryGetValue(name, out value) ? value : default(T);
    }

    // Draws nothing; every pass counts as ready.
    public bool SetPass(int pass) {
      // This returns true for any pass number, while Unity's SetPass returns false for a pass that
      // should not be rendered.
      return true;
    }
  }

}
