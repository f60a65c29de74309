/*
 * Rebuilds a four-vertex quad each time the control is laid out, centred on the transform and as
 * large as the laid-out size, with every vertex tinted by color faded by the inherited finalAlpha.
 * The UVs take a horizontal strip of the material's main texture over its full height.
 */
using UnityEngine;

namespace Evrerel.Interface
{
    /// <summary>
    /// Image quad of the laid-out size. Its window in the material's texture starts uv_left texels
    /// from the left and is DesignSize.x texels wide, over the texture's full height.
    /// </summary>
    [RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
    public class Sprite : Control
    {
        public float uv_left;
        public Color color = Color.white;

        public override void OnLayout()
        {
            UpdateMesh();
        }

        public void UpdateMesh()
        {
            Material material = GetComponent<MeshRenderer>().sharedMaterial;
            Texture texture = material != null ? material.mainTexture : null;
            float textureWidth = texture != null ? texture.width : DesignSize.x;
            // With texture width 256, uv_left 64 and DesignSize.x 32, u0 is 0.25 and u1 is 0.375.
            float u0 = textureWidth > 0 ? uv_left/textureWidth : 0;
            float u1 = textureWidth > 0 ? (uv_left + DesignSize.x)/textureWidth : 1;

            float halfWidth = 0.5f*size.x;
            float halfHeight = 0.5f*size.y;
            Color c = color;
            // Fades with parents' alpha, keeping color's own.
            c.a *= finalAlpha;

            Mesh m = GetComponent<MeshFilter>().mesh;
            m.Clear();
            m.vertices = new Vector3[]
            {
                new Vector3(-halfWidth, -halfHeight, 0),
                new Vector3(-halfWidth, halfHeight, 0),
                new Vector3(halfWidth, -halfHeight, 0),
                new Vector3(halfWidth, halfHeight, 0)
            };
            m.uv = new Vector2[] { new Vector2(u0, 0), new Vector2(u0, 1), new Vector2(u1, 0), new Vector2(u1, 1) };
            m.colors = new Color[] { c, c, c, c };
            // Two triangles share the diagonal from top-left to bottom-right.
            m.triangles = new int[] { 0, 1, 2, 2, 1, 3 };
        }
    }
}
