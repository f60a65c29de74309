// Stand-in for UnityEngine.Texture2D: a blank texture; pixels set are kept and read back.
using System.Collections.Generic;

namespace UnityEngine {

  public class Texture2D : Texture {
    readonly Dictionary<int, Color[]> mips = new Dictionary<int, Color[]>();

    public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {
    }

    public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
      this.width = width;
      this.height = height;
    }

    /// <summary>
    /// The pixels of a mip level: those set, or blank (clear) ones of the level's size.
    /// </summary>
    public Color[] GetPixels(int miplevel = 0) {
      Color[] pixels;
      if (mips.TryGetValue(miplevel, out pixels)) {
        return (Color[])pixels.Clone();
      }
      return new Color[System.Math.Max(1, width >> miplevel) * System.Math.Max(1, height >> miplevel)];
    }

    public void SetPixels(Color[] colors, int miplevel = 0) {
      mips[miplevel] = (Color[])colors.Clone();
    }

    // Nothing is uploaded.
    public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false) {
    }
  }

}
