// Stand-in for UnityEngine.Graphics: draws nothing; a blit sets the active render texture and is
// recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  public static class Graphics {
    /// <summary>
    /// Not Unity's: every blit as (source, destination, material, pass), for reading back.
    /// </summary>
    public static readonly List<Tuple<Texture, RenderTexture, Material, int>> blits = new List<Tuple<Texture, RenderTexture, Material, int>>();

    public static void Blit(Texture source, RenderTexture dest) {
      Blit(source, dest, null);
    }

    public static void Blit(Texture source, RenderTexture dest, Material mat, int pass = -1) {
      blits.Add(Tuple.Create(source, dest, mat, pass));
      RenderTexture.active = dest;
    }

    public static void SetRenderTarget(RenderBuffer colorBuffer, RenderBuffer depthBuffer) {
      RenderTexture.active = colorBuffer.texture;
    }
  }

}
