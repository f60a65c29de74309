/*
 * Draws a coloured quad the size of the control's layout, with a serialized material whose _Color
 * follows the public color field. Mesh components are found or added lazily. The quad is rebuilt
 * only when the layout size changes. Update writes the colour to the material only when it differs
 * from the last value written.
 */
using UnityEngine;

namespace Evrerel.Interface
{
    public class FadeControl : Control
    {
        public Color color;
        [SerializeField]
        Material _material;

        protected MeshFilter meshFilter;
        protected MeshRenderer meshRenderer;

        Color _lastColor;

        public override void Awake()
        {
            base.Awake();
            // Starting from the material's own colour means nothing is written until color differs
            // from it.
            _lastColor = _material.GetColor("_Color");
        }

        private void CheckMesh()
        {
            if (meshFilter == null)
            {
                meshFilter = gameObject.GetComponent<MeshFilter>();
                if (meshFilter == null)
                {
                    meshFilter = gameObject.AddComponent<MeshFilter>();
                }
            }
            if (meshFilter.mesh == null)
            {
                meshFilter.mesh = new Mesh();
            }
            if (meshRenderer == null)
            {
                meshRenderer = gameObject.GetComponent<MeshRenderer>();
                if (meshRenderer == null)
                {
                    meshRenderer = gameObject.AddComponent<MeshRenderer>();
                }
                // The material is assigned only when the renderer is first looked up.
                meshRenderer.material = _material;
            }
        }

        /// <summary>
        /// Starts at zero, so a control whose size stays zero never builds its quad.
        /// </summary>
        Vector2 prevWorldSize = Vector2.zero;

        private void UpdateMesh()
        {
            CheckMesh();
            
            var m = meshFilter.mesh;
            float halfWidth = 0.5f * size.x;
            float halfHeight = 0.5f * size.y;

            // Centred on the local origin and spanning size.x by size.y.
            m.vertices = new Vector3[]
            {
                new Vector3(-halfWidth, -halfHeight, 0),
                new Vector3(-halfWidth, halfHeight, 0),
                new Vector3(halfWidth, -halfHeight, 0),
                new Vector3(halfWidth, halfHeight, 0)
            };
            
            m.uv = new Vector2[]
            {
                new Vector2(0, 0),
                new Vector2(0, 1),
                new Vector2(1, 0),
                new Vector2(1, 1)
            };

            // Two triangles sharing the diagonal between vertices 1 and 2 cover the quad.
            m.triangles = new int[] { 0, 1, 2, 2, 1, 3 };

            // Bounds are recomputed because the vertices just changed, keeping culling correct.
            m.RecalculateBounds();
        }

        public override void OnLayout()
        {
            if (prevWorldSize != size)
            {
                prevWorldSize = size;
                UpdateMesh();
            }
        }

        void Update()
        {
            if(_lastColor != color)
            {
                _lastColor = color;
                _material.SetColor("_Color", _lastColor);
            }
        }
    }
}
