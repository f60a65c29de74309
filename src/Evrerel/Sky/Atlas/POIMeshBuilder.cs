/*
 * Turns a text string into a flat mesh with one quad per character, laid out by a shared GUIStyle,
 * and can then bend that mesh onto a sphere or a cylinder. BuildPlainTextMesh produces four
 * vertices and six triangle indices per character, centred on the origin. MakeSphericalMesh and
 * MakeCylindricalMesh then rewrite those vertex positions in place. UpdateTextMeshUV only
 * refreshes the UVs of an already built mesh with the same text length. MakeMesh chains the flat
 * build and the spherical wrap for one feature. One lazily created instance is exposed, and every
 * build reconfigures the static style and content objects, so all calls share them.
 */
using Evrerel.MathLib;
using UnityEngine;
namespace Evrerel.Sky.Atlas
{
    public class POIMeshBuilder
    {
        private static POIMeshBuilder instance;
        /// <summary>
        /// Shared by every build and UV update and fully reconfigured at the start of each, so
        /// settings from one call never carry over.
        /// </summary>
        private static GUIStyle textGUIStyle;

        private POIMeshBuilder()
        {
        }

        /// <summary>
        /// Reused for every layout call; its text is overwritten before each measurement.
        /// </summary>
        private static GUIContent myContent = new GUIContent();

        /// <summary>
        /// Created on first access; the constructor is private, so this is the only way to obtain
        /// an instance.
        /// </summary>
        public static POIMeshBuilder Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new POIMeshBuilder();
                }
                return instance;
            }
        }

        /// <summary>
        /// The label is built from the feature's name, then wrapped onto the sphere at the
        /// feature's position, so the returned mesh is already in sphere space.
        /// </summary>
        public Mesh MakeMesh(FeatureData data, Font font, int fontSize)
        {
            Mesh result = BuildPlainTextMesh(data.name, font, fontSize);
            MakeSphericalMesh(data, ref result);
            return result;
        }

        /// <summary>
        /// Maps the flat text mesh onto a lon/lat rectangle centred on the feature and places it
        /// just above a unit sphere, changing the mesh in place.
        /// </summary>
        public void MakeSphericalMesh(FeatureData data, ref Mesh textMesh)
        {
            float lon = data.lon;
            float lat = data.lat;
            float r = 1.02f;
            float drawSize = data.drawSize;
            // The 1.02 above is overwritten: the radius grows with label size, e.g. drawSize 0.2
            // gives 1.015 + 0.002 = 1.017, so bigger labels sit slightly higher.
            r = 1.015f + drawSize * 0.01f;

            if (textMesh == null)
            {
                Debug.Log("MESH IS NULL (" + data.name + ")");
            }

            Mesh mesh = textMesh;

            float longitude = lon * Mathf.Deg2Rad;
            float latitude = lat * Mathf.Deg2Rad;

            drawSize /= 2.0f;
            // A degree of longitude shrinks by cos(latitude), so the span is divided by it to keep
            // the label's width on the surface; the 0.001 floor avoids dividing by zero at the
            // poles. Example: drawSize 0.2, halved to 0.1, at 60° gives deltaLon = 0.1 / (2 × 0.5)
            // = 0.1 rad.
            float deltaAngle = Mathf.Max(Mathf.Abs(Mathf.Cos(latitude)), 0.001f);

            float deltaLon = drawSize / (2.0f * deltaAngle);

            float scaleRatio = 1;
            // if label is more than half earth size, then half Longitude span will be more than PI
            if (2 * deltaLon > Mathf.PI)
            {
                // Example: deltaLon 2 rad means a 4 rad span; scaleRatio becomes 4/π ≈ 1.27, the
                // span is capped at π, and the height is divided by the same ratio below so the
                // aspect is kept.
                scaleRatio = 2 * deltaLon / Mathf.PI;
                deltaLon = 0.5f * Mathf.PI; 
            }

            float leftLon = longitude - deltaLon;
            float rightLon = longitude + deltaLon;


            // keep ratio
            float deltaLat = drawSize / 2 * mesh.bounds.extents.y / mesh.bounds.extents.x;
            deltaLat /= scaleRatio;                                             // adjust by longitude scale

            // Because drawSize was already halved, deltaLat is a quarter of the original size
            // times the mesh's height-to-width ratio, which matches deltaLon at the equator and
            // keeps the text's proportions there.
            float bottomLat = latitude - deltaLat;
            float topLat = latitude + deltaLat;


            // Each vertex is normalised against these bounds to 0..1 so the text exactly fills the
            // lon/lat rectangle.
            float xMin = mesh.bounds.center.x - mesh.bounds.extents.x;
            float xMax = mesh.bounds.center.x + mesh.bounds.extents.x;
            float yMin = mesh.bounds.center.y - mesh.bounds.extents.y;
            float yMax = mesh.bounds.center.y + mesh.bounds.extents.y;

            Vector3[] vertices = mesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                float x = (vertices[i].x - xMin) / (xMax - xMin);
                float y = (vertices[i].y - yMin) / (yMax - yMin);
                float aLon = leftLon + x * (rightLon - leftLon);
                float aLat = bottomLat + y * (topLat - bottomLat);
                // The conversion from latitude and longitude to a point on the unit sphere that
                // every other place on a body uses, with Y pointing up.
                vertices[i] = MathEx.LonLatDegToDecart(aLon * Mathf.Rad2Deg, aLat * Mathf.Rad2Deg);
                // Scaling after conversion lifts the point from the unit sphere to radius r.
                vertices[i] *= r;
            }

            mesh.vertices = vertices;
            // Bounds are recomputed because every vertex moved; later normalisation against bounds
            // depends on them.
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }

        /// <summary>
        /// Rolls the flat mesh around the X axis: each vertex's vertical offset from the bounds
        /// centre becomes an arc length on a circle of the given radius, added to angleDeg, while X
        /// is kept. Example: radius 10 and a vertex 5 units above the centre end up 0.5 rad past
        /// angleDeg; at angleDeg 0 the centre line lands at (x, 0, -radius).
        /// </summary>
        public void MakeCylindricalMesh(float angleDeg, float radius, ref Mesh textMesh)
        {

            Vector3[] vertices = textMesh.vertices;
            for (int i = 0; i < vertices.Length; i++)
            {
                float angle = angleDeg * Mathf.Deg2Rad + (vertices[i].y - textMesh.bounds.center.y) / radius;
                float sin = Mathf.Sin(angle);
                float coz = Mathf.Cos(angle);
                vertices[i] = new Vector3(vertices[i].x, sin * radius, -coz * radius);
            }
            textMesh.vertices = vertices;
            textMesh.RecalculateNormals();
            textMesh.RecalculateBounds();
        }

        /// <summary>
        /// Makes the font rasterise the glyphs of text at fontSize into its texture, so later
        /// GetCharacterInfo calls can find them.
        /// </summary>
        public void RequestCharacters(string text, Font font, int fontSize)
        {
            font.RequestCharactersInTexture(text, fontSize);
        }

        /// <summary>
        /// Rewrites the UVs of a mesh built by BuildPlainTextMesh for a text of the same length and
        /// leaves the vertices untouched; mesh.uv must hold at least four entries per character,
        /// and characters without a glyph keep their previous UVs.
        /// </summary>
        public void UpdateTextMeshUV(ref Mesh mesh, string text, Font font, int fontSize)
        {
            // Same style setup as BuildPlainTextMesh, so glyph lookups use the same font and size.
            if (textGUIStyle == null)
            {
                textGUIStyle = new GUIStyle();
            }
            textGUIStyle.alignment = TextAnchor.MiddleCenter;
            textGUIStyle.clipping = TextClipping.Overflow;
            textGUIStyle.fixedHeight = 0;
            textGUIStyle.fixedWidth = 0;
            textGUIStyle.font = font;
            textGUIStyle.fontSize = fontSize;
            textGUIStyle.fontStyle = FontStyle.Normal;
            textGUIStyle.richText = false;
            textGUIStyle.stretchHeight = false;
            textGUIStyle.stretchWidth = false;
            textGUIStyle.wordWrap = false;

            int textLength = text.Length;
            font.RequestCharactersInTexture(text, textGUIStyle.fontSize);

            Vector2[] uv = mesh.uv;

            CharacterInfo cInfo;
            for (int i = 0; i < textLength; i++)
            {
                bool hasGlyph = textGUIStyle.font.GetCharacterInfo(text[i], out cInfo, fontSize);
                if (hasGlyph)
                {
                    // UV order matches the vertex order written by BuildPlainTextMesh: top-left,
                    // bottom-left, top-right, bottom-right.
                    uv[i * 4 + 0] = cInfo.uvTopLeft;
                    uv[i * 4 + 1] = cInfo.uvBottomLeft;
                    uv[i * 4 + 2] = cInfo.uvTopRight;
                    uv[i * 4 + 3] = cInfo.uvBottomRight;
                }
            }
            mesh.uv = uv;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();
        }

        public Mesh BuildPlainTextMesh(string text, Font font, int fontSize)
        {
            Mesh m = new Mesh();

            if (textGUIStyle == null)
            {
                textGUIStyle = new GUIStyle();
            }
            textGUIStyle.alignment = TextAnchor.MiddleCenter;
            textGUIStyle.clipping = TextClipping.Overflow;
            textGUIStyle.fixedHeight = 0;
            textGUIStyle.fixedWidth = 0;
            textGUIStyle.font = font;
            textGUIStyle.fontSize = fontSize;
            textGUIStyle.fontStyle = FontStyle.Normal;
            textGUIStyle.richText = false;
            textGUIStyle.stretchHeight = false;
            textGUIStyle.stretchWidth = false;
            textGUIStyle.wordWrap = false;

            font.RequestCharactersInTexture(text, textGUIStyle.fontSize);


            myContent.text = text;


            // Width comes from CalcSize, then the height is recomputed for that width.
            Vector2 size = textGUIStyle.CalcSize(myContent);
            size.y = textGUIStyle.CalcHeight(myContent, size.x);
            // Layout rectangle with its top-left corner at 0,0 in GUI pixel space, where Y grows
            // downward.
            Rect r = Rect.MinMaxRect(0, 0, size.x, size.y);

            int textLength = text.Length;

            // Four vertices and six triangle indices per character; slots for characters without a
            // glyph stay zero, which collapses their quad onto the origin.
            Vector3[] verticies = new Vector3[textLength * 4];
            int[] triangles = new int[textLength * 6];

            Vector2[] uv = new Vector2[textLength * 4];

            Vector2 cursorPixelPosition;
            CharacterInfo cInfo;
            for (int i = 0; i < text.Length; i++)
            {
                cursorPixelPosition = textGUIStyle.GetCursorPixelPosition(r, myContent, i);
                bool hasGlyph = textGUIStyle.font.GetCharacterInfo(text[i], out cInfo, textGUIStyle.fontSize);
                if (hasGlyph)
                {
                    // Converts GUI pixels to mesh space: X is shifted by half the width, and Y is
                    // negated and shifted by half the height, so the string is centred on the
                    // origin with Y up; the negative height makes the quad run down from the
                    // glyph's top (maxY) to its bottom (minY).
                    Rect cR = new Rect(cursorPixelPosition.x - size.x / 2 + cInfo.minX, -cursorPixelPosition.y + cInfo.maxY + size.y / 2, cInfo.maxX - cInfo.minX, -cInfo.maxY + cInfo.minY);
                    // Vertex order is top-left, bottom-left, top-right, bottom-right, matching the
                    // UVs below.
                    verticies[i * 4 + 0] = new Vector3(cR.x, cR.y);
                    verticies[i * 4 + 1] = new Vector3(cR.x, cR.y + cR.height);
                    verticies[i * 4 + 2] = new Vector3(cR.x + cR.width, cR.y);
                    verticies[i * 4 + 3] = new Vector3(cR.x + cR.width, cR.y + cR.height);

                    uv[i * 4 + 0] = cInfo.uvTopLeft;
                    uv[i * 4 + 1] = cInfo.uvBottomLeft;
                    uv[i * 4 + 2] = cInfo.uvTopRight;
                    uv[i * 4 + 3] = cInfo.uvBottomRight;

                    //triangles
                    triangles[6 * i + 0] = 4 * i;
                    // Two triangles per quad, (0,3,1) and (0,2,3), counted from the character's
                    // first vertex; e.g. character 2 uses vertices 8–11 and index slots 12–17.
                    triangles[6 * i + 1] = 4 * i + 3;
                    triangles[6 * i + 2] = 4 * i + 1;

                    triangles[6 * i + 3] = 4 * i;
                    triangles[6 * i + 4] = 4 * i + 2;
                    triangles[6 * i + 5] = 4 * i + 3;
                }

            }
            // Vertices are assigned before triangles, so the triangle indices are checked against
            // an array that already contains every vertex.
            m.vertices = verticies;
            m.uv = uv;
            m.triangles = triangles;
            m.RecalculateNormals();
            m.RecalculateBounds();

            return m;
        }
    }
}
