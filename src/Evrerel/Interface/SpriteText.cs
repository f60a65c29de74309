/*
 * Draws a string as a mesh of glyph quads taken from a Unity Font, with optional colour tags. The
 * Text setter strips the tags, measures the widest line in pixels and stores the size in design
 * units, pixels divided by PixelScale. OnLayout rebuilds the mesh. It pairs each visible character
 * with its colour, splits the lines at '\n' and centres each line horizontally, stacking the lines
 * from the top. Both paths round RealCharacterSize to the same integer font size, so the measured
 * width matches the drawn one. With no font, every width is 0 and the mesh is left empty.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Evrerel.Interface
{
    /// <summary>
    /// Text drawn from the font's glyphs, one quad a glyph, each line centred. Rich-text tags
    /// &lt;color=#RRGGBB[AA]&gt;...&lt;/color&gt; tint their part and take no width. Setting Text
    /// sizes the control to the text: the widest line by the number of lines.
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class SpriteText : Control
    {
        /// <summary>
        /// Group 1 matches only on an opening tag, capturing 6 or 8 hex digits; a closing tag
        /// leaves it unmatched, which is how ColoredCharacters tells a push from a pop.
        /// </summary>
        static readonly Regex colorTags = new Regex("<color=#([0-9a-fA-F]{6}(?:[0-9a-fA-F]{2})?)>|</color>");

        public Font font;
        /// <summary>
        /// The height of a line, in design units.
        /// </summary>
        public float characterSize = 16;
        public Color color = Color.white;
        public string fontTag;

        [SerializeField]
        string text = string.Empty;

        public string Text
        {
            get { return text; }
            set
            {
                // Empty text still splits into one line, so it measures 0 wide and characterSize
                // high.
                text = value ?? string.Empty;
                int lines = Plain(text).Split('\n').Length;
                // Example: characterSize 16 and PixelScale 2 request glyphs at 32 px; a widest
                // line of 200 px becomes 100 design units, and two lines become 32 high.
                DesignSize = new Vector2(GetTextWidthForCharacterSize(text, RealCharacterSize)/PixelScale, lines*characterSize);
            }
        }

        public float RealCharacterSize
        {
            get { return characterSize*PixelScale; }
        }

        /// <summary>
        /// The width in pixels of the widest line at that character size in pixels.
        /// </summary>
        public float GetTextWidthForCharacterSize(string str, float charSize)
        {
            float width = 0;
            foreach (string line in Plain(str).Split('\n'))
                width = Mathf.Max(width, LineWidth(line, charSize));
            return width;
        }

        /// <summary>
        /// Takes that width in pixels; a longer line overflows it.
        /// </summary>
        public void SetExpectedWidth(float width)
        {
            // Only the width changes; the height set by Text stays.
            DesignSize.x = width/PixelScale;
        }

        static string Plain(string str)
        {
            // Tags are dropped so that they add no width and no line; a null string counts as
            // empty.
            return colorTags.Replace(str ?? string.Empty, string.Empty);
        }

        float LineWidth(string line, float charSize)
        {
            if (font == null)
                return 0;
            int fontSize = (int)Math.Round(charSize);
            // Glyphs must be in the font texture before GetCharacterInfo finds them; a character
            // the font lacks adds nothing to the width.
            font.RequestCharactersInTexture(line, fontSize);
            float width = 0;
            CharacterInfo info;
            foreach (char ch in line)
            {
                if (font.GetCharacterInfo(ch, out info, fontSize))
                    width += info.advance;
            }
            return width;
        }

        /// <summary>
        /// Each character of the text with its colour; the tags are dropped.
        /// </summary>
        List<KeyValuePair<char, Color>> ColoredCharacters()
        {
            var result = new List<KeyValuePair<char, Color>>();
            // The base colour at the bottom of the stack is never popped, so a stray </color> is
            // ignored and an unclosed tag lasts to the end. Example: "a<color=#FF0000>b</color>c"
            // gives white a, red b, white c.
            var colors = new Stack<Color>();
            colors.Push(color);
            int at = 0;
            foreach (Match m in colorTags.Matches(text))
            {
                for (int i = at; i < m.Index; i++)
                    result.Add(new KeyValuePair<char, Color>(text[i], colors.Peek()));
                at = m.Index + m.Length;
                if (m.Groups[1].Success)
                    colors.Push(ParseColor(m.Groups[1].Value));
                else if (colors.Count > 1)
                    colors.Pop();
            }
            // Newlines are kept as characters so that OnLayout can find the line breaks in this
            // list.
            for (int i = at; i < text.Length; i++)
                result.Add(new KeyValuePair<char, Color>(text[i], colors.Peek()));
            return result;
        }

        /// <summary>
        /// The colour of "RRGGBB" or "RRGGBBAA" in hex.
        /// </summary>
        internal static Color ParseColor(string hex)
        {
            uint v = uint.Parse(hex, NumberStyles.HexNumber);
            // Six digits gain an opaque alpha byte: "FF8000" becomes 0xFF8000FF, which is r 1, g
            // 128/255, b 0, a 1.
            if (hex.Length == 6)
                v = (v << 8) | 0xFF;
            return new Color((v >> 24)/255f, (v >> 16 & 255)/255f, (v >> 8 & 255)/255f, (v & 255)/255f);
        }

        /// <summary>
        /// Rebuilds the glyph quads at the laid-out alpha.
        /// </summary>
        public override void OnLayout()
        {
            Mesh m = GetComponent<MeshFilter>().mesh;
            m.Clear();
            if (font == null)
                return;

            float px = RealCharacterSize;
            int fontSize = (int)Math.Round(px);
            font.RequestCharactersInTexture(Plain(text), fontSize);

            var vertices = new List<Vector3>();
            var uv = new List<Vector2>();
            var colors = new List<Color>();
            var triangles = new List<int>();

            List<KeyValuePair<char, Color>> all = ColoredCharacters();
            // Tags hold no newline, so this count matches the '\n' separators in all.
            int lineCount = Plain(text).Split('\n').Length;
            int start = 0;
            for (int line = 0; line < lineCount; line++)
            {
                int end = start;
                while (end < all.Count && all[end].Key != '\n')
                    end++;

                // minY starts at 0, so it ends as the deepest descender below the baseline, or 0
                // if there is none.
                float width = 0, minY = 0;
                CharacterInfo info;
                for (int i = start; i < end; i++)
                {
                    if (font.GetCharacterInfo(all[i].Key, out info, fontSize))
                    {
                        width += info.advance;
                        minY = Mathf.Min(minY, info.minY);
                    }
                }

                // Lines stack down from the top; every glyph of a line sits on one baseline.
                float baseline = lineCount*px/2 - (line + 1)*px - minY;
                // Starting at minus half the width centres the line on x = 0.
                float x = -width/2;
                for (int i = start; i < end; i++)
                {
                    if (!font.GetCharacterInfo(all[i].Key, out info, fontSize))
                        continue;
                    // Whitespace gets no quad but still advances the pen.
                    if (!char.IsWhiteSpace(all[i].Key))
                    {
                        int n = vertices.Count;
                        vertices.Add(new Vector3(x + info.minX, baseline + info.minY, 0));
                        vertices.Add(new Vector3(x + info.minX, baseline + info.maxY, 0));
                        vertices.Add(new Vector3(x + info.maxX, baseline + info.minY, 0));
                        vertices.Add(new Vector3(x + info.maxX, baseline + info.maxY, 0));
                        uv.Add(info.uvBottomLeft);
                        uv.Add(info.uvTopLeft);
                        uv.Add(info.uvBottomRight);
                        uv.Add(info.uvTopRight);
                        Color c = all[i].Value;
                        // The layout's finalAlpha scales the alpha given by the colour or the tag.
                        c.a *= finalAlpha;
                        colors.Add(c);
                        colors.Add(c);
                        colors.Add(c);
                        colors.Add(c);
                        // The four vertices are bottom-left, top-left, bottom-right, top-right,
                        // matching the uv order. The two triangles share the edge from n+1 to n+2.
                        triangles.AddRange(new int[] { n, n + 1, n + 2, n + 2, n + 1, n + 3 });
                    }
                    x += info.advance;
                }
                // Skips the newline that ended this line.
                start = end + 1;
            }

            // Vertices are assigned before the triangles, so the triangle indices refer to
            // vertices the mesh already holds.
            m.vertices = vertices.ToArray();
            m.uv = uv.ToArray();
            m.colors = colors.ToArray();
            m.triangles = triangles.ToArray();
        }
    }
}
