/*
 * Builds six flat square meshes for the child planes, tilts the object by one fixed rotation, and
 * tints every plane each frame with the style colour "gala".
 */
using UnityEngine;

namespace Evrerel
{
    public class GalaScript : MonoBehaviour
    {
        static float galacticToElliptic = 60.1923f;
        /// <summary>
        /// Unity applies quaternion products right to left, so the tilt is first -3.5° about X,
        /// then 180° about X, then 270 - galacticToElliptic (209.8077°) about Z.
        /// </summary>
        static Quaternion GalaRotation = Quaternion.AngleAxis(270 - galacticToElliptic, new Vector3(0.0f, 0.0f, 1.0f))
           * Quaternion.AngleAxis(180, new Vector3(1, 0.0f, 0.0f)) * Quaternion.AngleAxis(- 3.5f, new Vector3(1, 0.0f, 0.0f));

        MeshFilter[] meshFilters;
        Renderer[] childRenderers;

        void Start()
        {
            // Sized for six children, each with a Renderer; the order of children here must match
            // the order CreateDefaultMeshes uses to assign meshes.
            childRenderers = new Renderer[6];
            int i = 0;
            foreach (Transform pl in transform)
            {
                childRenderers[i] = pl.GetComponent<Renderer>();
                ++i;
            }
            CreateDefaultMeshes();
            transform.rotation = GalaRotation;
        }

        /// <summary>
        /// Moves each corner UV inward by koef; with koef 1/128 the corners become (0.0078, 0.0078)
        /// through (0.9922, 0.9922).
        /// </summary>
        Vector2[] CreateUVs(float koef)
        {
            return new Vector2[] {
                Vector2.zero + new Vector2(koef, koef),
                Vector2.right + new Vector2(-koef, koef),
                Vector2.up + new Vector2(koef, -koef),
                Vector2.one + new Vector2(-koef, -koef),
            };
        }

        void CreateDefaultMeshes()
        {
            // create two tri planes
            Mesh[] meshesDefault = new Mesh[6];
            // The square lies in the XZ plane, is centred on the origin and is 2048 units on a
            // side.
            Vector3[] verteces =
            {
                new Vector3(-1, 0,-1) * 1024,
                new Vector3( 1, 0,-1) * 1024,
                new Vector3(-1, 0, 1) * 1024,
                new Vector3( 1, 0, 1) * 1024,
            };

            // The two triangles share the diagonal from vertex 1 to vertex 2.
            int[] triangles = { 2, 1, 0, 1, 2, 3 };
            Vector2[] uvs = CreateUVs(1.0f / 128);

            for (int i = 0; i != 6; i++)
            {
                Mesh mesh = new Mesh();
                mesh.vertices = verteces;
                mesh.triangles = triangles;
                mesh.uv = uvs;

                meshesDefault[i] = mesh;
            }

            // add mesh to planes
            meshFilters = new MeshFilter[6];
            int k = 0;
            foreach (Transform pl in transform)
            {
                meshFilters[k] = pl.gameObject.GetComponent<MeshFilter>();
                meshFilters[k].mesh = meshesDefault[k];
                ++k;
            }
        }

        void Update()
        {
            // The colour is read again every frame, so a change to the style takes effect without
            // restarting.
            Color color = Styles.Instance.ColorByKey("gala");
            foreach (Renderer rend in childRenderers)
            {
                rend.material.SetColor("_Color", color);
            }
        }
    }
}
