/*
 * Draws a highlight for the selected star as one quad whose four vertices all sit at the star's
 * sky position. Assigning CurrentStar rebuilds the mesh and restarts the selection clock. Update
 * then sends the material its colour, scale, elapsed animation time and StarsScript's radius and
 * matrix each frame. Faint stars use one shared texture with unit corner offsets. Bright stars
 * pick a colour cell from an atlas and scale their corner offsets by brightness. Subclasses can
 * change where the star is placed and what Update sends.
 */
using UnityEngine;

namespace Evrerel.Sky
{
    public class StarSelectedGameObject : MonoBehaviour
    {
        #region Variables

        public Material material;
        private MeshRenderer meshRenderer;
        private MeshFilter meshFilter;
        Star currentStar;
        public float scale = 1.0f;

        Texture2D secondStarTexture;
        Texture2D firstStarTexture;
        
        protected float selectionTime;
        private static readonly Vector2[] uvTemplate =
        {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 0),
            new Vector2(1, 1)
        };
        /// <summary>
        /// Written into uv2; since all vertices share one position, this is the only per-vertex
        /// data that tells the four corners apart.
        /// </summary>
        private static readonly Vector2[] normalsTemplate =
        {
            new Vector2(-1, -1),
            new Vector2(-1, 1),
            new Vector2(1, -1),
            new Vector2(1, 1)
        };

        /// <summary>
        /// Two triangles, 0-1-2 and 2-1-3, cover the four corners as one quad.
        /// </summary>
        private static int[] triangles = { 0, 1, 2, 2, 1, 3 };
   
        #endregion

        #region Properties
        
        public Star CurrentStar
        {
            get
            {
                return currentStar;
            }

            set
            {
                if (currentStar == value)
                {
                    return;
                }

                // A different instance with the same id counts as the same star, so re-selecting
                // it neither rebuilds the mesh nor restarts the animation.
                if (currentStar != null && value != null && currentStar.id == value.id)
                {
                    return;
                }

                currentStar = value;
                UpdateMesh();
                // Resetting the clock makes _AnimationTime in Update start again from zero for the
                // new selection.
                selectionTime = Time.realtimeSinceStartup;
            }
        }

        #endregion

        #region Mono

        void Awake()
        {
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = gameObject.AddComponent<MeshRenderer>();
            }
            meshFilter = gameObject.GetComponent<MeshFilter>();
            if (meshFilter == null)
            {
                meshFilter = gameObject.AddComponent<MeshFilter>();
            }

            meshFilter.mesh = new Mesh();
            // The mesh is created once and rebuilt in place on every selection change.
            meshFilter.mesh.MarkDynamic();
        }

        void Start()
        {
            // GetStarPositionForMesh gives world coordinates, so the object sits at the origin to
            // keep them unshifted.
            transform.position = Vector3.zero;
        }

        protected virtual void Update()
        {
            // With no selection UpdateMesh has already disabled the renderer, so nothing is sent.
            if (currentStar == null)
            {
                return;
            }

            meshRenderer.material.SetFloat("_Alpha", 1);
            meshRenderer.material.SetFloat("_Scale", scale * 1.2f);
            meshRenderer.material.SetColor("_Color", VisualState.GetColorByKey("object", null)*InfoState.infoFade);
            meshRenderer.material.SetFloat("_AnimationTime", Time.realtimeSinceStartup - selectionTime);

            meshRenderer.material.SetFloat("_MaxRadius", StarsScript.MaxRadius);

            meshRenderer.material.SetMatrix("mvp1", StarsScript.mvp1);
        }

        #endregion

        #region Private

        protected virtual Vector3 GetStarPositionForMesh(Star currentStar)
        {
            return (Vector3)SkyUtils.RaDecToWorld(currentStar.ra, currentStar.dec);
        }

        private void UpdateMesh()
        {
            if (currentStar == null)
            {
                meshRenderer.enabled = false;
                return;
            }
            meshRenderer.enabled = true;

            // Brighter stars have lower magnitude and a larger bound. Magnitude 0 gives 50,
            // clamped to 32. Magnitude 5 gives 5, and magnitude 10 gives 0.5, raised to 2.
            float bound = Mathf.Clamp(Mathf.Pow(10, -currentStar.magnitude / 5) * 50, 2, 32);

            // Bounds below 3.35 take the small-star path. That means magnitudes fainter than about
            // 5.87; for example, magnitude 6 gives about 3.16.
            bool isSecond = bound < 3.35;

            if (isSecond)
            {
                //  small-sized stars : 1 texture for all of them
                meshRenderer.material = material;

                if (secondStarTexture == null)
                {
                    // Each texture is loaded the first time it is needed and kept for later
                    // selections on this object.
                    secondStarTexture = TextureLoader.LoadMipMapedTexture("Textures/Stars/Second/");
                }

                meshRenderer.material.mainTexture = secondStarTexture;

                // Clearing first drops the old vertex and index data before the new arrays are
                // assigned.
                meshFilter.mesh.Clear();

                //  position of star in 3d space
                Vector3 position = GetStarPositionForMesh(currentStar);

                Vector3[] vertices = new Vector3[4];

                //  put position of star in 4 vectors:
                for (int i = 0; i < 4; ++i)
                {
                    vertices[i] = position;
                }

                meshFilter.mesh.vertices = vertices;
                meshFilter.mesh.uv = uvTemplate;
                meshFilter.mesh.uv2 = normalsTemplate;
                meshFilter.mesh.triangles = triangles;
            }
            else
            {
                meshRenderer.material = material;

                if (firstStarTexture == null)
                {
                    firstStarTexture = TextureLoader.LoadMipMapedTexture("Textures/Stars/Main/");
                }

                meshRenderer.material.mainTexture = firstStarTexture;
              
                meshFilter.mesh.Clear();

                Vector3 position = GetStarPositionForMesh(currentStar);

                Vector3[] vertices = new Vector3[4];

                for (int i = 0; i < 4; ++i)
                {
                    vertices[i] = position;
                }

                meshFilter.mesh.vertices = vertices;

                // Integer division groups the colour index into cells; color / 4 picks the atlas
                // column and color % 4 the row.
                int color = SkyUtils.ColorIndexFromBV(currentStar.bv)/16;

                // Corner offsets become half the bound, so a bound of 32 puts corners at ±16,
                // while faint stars keep ±1.
                bound /= 2;

                Vector2[] uvs = new Vector2[4];
                Vector2[] normals = new Vector2[4];
                for (int i = 0; i < 4; ++i)
                {
                    // The atlas is two columns by four rows counted from the top. For color 5, x
                    // spans 0.5 to 1 and y spans 0.5 to 0.75.
                    uvs[i] = new Vector2(0.50f * (uvTemplate[i].x + color / 4), 0.25f * (uvTemplate[i].y + 3 - color % 4));
                    normals[i] = normalsTemplate[i] * bound;
                }

                meshFilter.mesh.uv = uvs;
                meshFilter.mesh.uv2 = normals;
                meshFilter.mesh.triangles = triangles;
            }  
        }
        #endregion
    }
}
