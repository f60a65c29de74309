// Stand-in for UnityEngine.CharacterInfo: a glyph's pixel box and its corners in the font texture.
namespace UnityEngine {

  public struct CharacterInfo {
    public int index;
    public int size;
    public FontStyle style;

    public int advance { get; set; }
    public int minX { get; set; }
    public int maxX { get; set; }
    public int minY { get; set; }
    public int maxY { get; set; }
    public Vector2 uvBottomLeft { get; set; }
    public Vector2 uvBottomRight { get; set; }
    public Vector2 uvTopLeft { get; set; }
    public Vector2 uvTopRight { get; set; }
  }

}
