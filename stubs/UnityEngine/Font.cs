// Stand-in for UnityEngine.Font: a plain fixed-width font with a 16 by 16 glyph texture.
using System;
using System.Collections.Generic;

namespace UnityEngine {

  /// <summary>
  /// A glyph of size s is s/2 wide (rounded up) and s tall, 4s/5 of it above the baseline. Glyphs
  /// sit in a 16 by 16 grid of the font texture by their code. GetCharacterInfo finds only the
  /// glyphs asked for with RequestCharactersInTexture.
  /// </summary>
  public sealed class Font : Object {
    internal const int DefaultSize = 16;
    readonly HashSet<long> requested = new HashSet<long>();

    public Font() {
      name = "";
    }

    public Font(string name) {
      this.name = name;
    }

    internal static int Size(int size) { return size > 0 ? size : DefaultSize; }
    internal static int Advance(int size) { return (Size(size) + 1) / 2; }
    internal static int LineHeight(int size) { return Size(size); }
    internal static int Ascent(int size) { return (int)Math.Round(Size(size) * 0.8); }

    static long Key(char ch, int size, FontStyle style) {
      return ((long)Size(size) << 24) | ((long)style << 16) | ch;
    }

    public void RequestCharactersInTexture(string characters, int size = 0, FontStyle style = FontStyle.Normal) {
      lock (requested) {
        foreach (var ch in characters) {
          requested.Add(Key(ch, size, style));
        }
      }
    }

    public bool GetCharacterInfo(char ch, out CharacterInfo info, int size = 0, FontStyle style = FontStyle.Normal) {
      info = new CharacterInfo();
      lock (requested) {
        if (!requested.Contains(Key(ch, size, style))) {
          return false;
        }
      }
      var s = Size(size);
      var cell = ch & 0xFF;
      var u0 = (cell % 16) / 16f;
      var v1 = 1 - (cell / 16) / 16f;
      var u1 = u0 + 1 / 16f;
      var v0 = v1 - 1 / 16f;
      info.index = ch;
      info.size = size;
      info.style = style;
      info.advance = Advance(size);
      info.minX = 0;
      info.maxX = Advance(size);
      info.maxY = Ascent(size);
      info.minY = Ascent(size) - s;
      info.uvBottomLeft = new Vector2(u0, v0);
      info.uvBottomRight = new Vector2(u1, v0);
      info.uvTopLeft = new Vector2(u0, v1);
      info.uvTopRight = new Vector2(u1, v1);
      return true;
    }
  }

}
