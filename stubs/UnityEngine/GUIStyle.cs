// Stand-in for UnityEngine.GUIStyle: lays out one line of text in Font's fixed-width metrics.
using System;

namespace UnityEngine {

  public class GUIStyle {
    public TextAnchor alignment { get; set; }
    public TextClipping clipping { get; set; }
    public float fixedHeight { get; set; }
    public float fixedWidth { get; set; }
    public Font font { get; set; }
    public int fontSize { get; set; }
    public FontStyle fontStyle { get; set; }
    public bool richText { get; set; }
    public bool stretchHeight { get; set; }
    public bool stretchWidth { get; set; } = true;
    public bool wordWrap { get; set; }

    float TextWidth(GUIContent content) {
      return (content.text ?? "").Length * Font.Advance(fontSize);
    }

    public Vector2 CalcSize(GUIContent content) {
      return new Vector2(fixedWidth > 0 ? fixedWidth : TextWidth(content), fixedHeight > 0 ? fixedHeight : Font.LineHeight(fontSize));
    }

    /// <summary>
    /// The height at that width: more lines when wrapped text is wider than the width.
    /// </summary>
    public float CalcHeight(GUIContent content, float width) {
      if (fixedHeight > 0) {
        return fixedHeight;
      }
      var lines = wordWrap && width > 0 ? Math.Max(1, (int)Math.Ceiling(TextWidth(content) / width)) : 1;
      return lines * Font.LineHeight(fontSize);
    }

    /// <summary>
    /// The top left of the cursor before character cursorStringIndex, in GUI pixels (y down), the
    /// line placed in position by the alignment.
    /// </summary>
    public Vector2 GetCursorPixelPosition(Rect position, GUIContent content, int cursorStringIndex) {
      var width = TextWidth(content);
      var height = Font.LineHeight(fontSize);
      var column = (int)alignment % 3;
      var row = (int)alignment / 3;
      var x = position.x + (position.width - width) * column / 2f;
      var y = position.y + (position.height - height) * row / 2f;
      return new Vector2(x + cursorStringIndex * Font.Advance(fontSize), y);
    }
  }

}
