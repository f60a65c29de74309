/*
 * Pushes per-frame shader parameters for a star mesh and lets an optional callback add more. Each
 * Update writes fade-adjusted alpha, scale, StarsScript's radius range, the object colour and a
 * looping time value into the renderer's material. Setting Alpha to zero or below deactivates the
 * GameObject, which stops its Update until a positive Alpha reactivates it. The static infoFade is
 * shared by every instance, so one value dims all star meshes together.
 */
using System;
using Evrerel.MathLib;
using UnityEngine;

namespace Evrerel.Sky
{
	public class StarMesh : MonoBehaviour 
	{
        public delegate void SetAdditionalParamsDelegate(StarMesh who);

        /// <summary>
        /// Invoked at the end of every Update, after the built-in parameters are set, so it can
        /// overwrite any of them.
        /// </summary>
        public SetAdditionalParamsDelegate SetAdditionalParams;

        public Material material;
        public MeshRenderer meshRenderer;

        public float scale = 1.0f;

        private float alpha = 1.0f;

        #region support fading out constellations

        public static float infoFade = 1;
        #endregion

        public float Alpha
        {
            get
            {
                return alpha;
            }
            set
            {
                alpha = value;
                if (alpha <= 0)
                {
                    if (gameObject.activeSelf == true)
                        gameObject.SetActive(false);
                }
                else
                {
                    if (gameObject.activeSelf == false)
                        gameObject.SetActive(true);
                }
            }
        }

        void Awake()
        {
            meshRenderer = gameObject.GetComponent<MeshRenderer>();
            if (meshRenderer == null)
            {
                meshRenderer = gameObject.AddComponent<MeshRenderer>();
            }
            meshRenderer.material = material;
        }

		void Update () {
            // While the shared fade is below 1 and a constellation is selected, only objects named
            // Stars0 or Stars1 copy InfoState.infoFade into the static; once the copied value
            // reaches 1 this block stops running.
            if (infoFade < 1 && InfoState.skyObject != null && InfoState.skyObject.type == SkyObjectType.Constellation)
            {
                if (transform.gameObject.name == "Stars0" || transform.gameObject.name == "Stars1")
                {
                    infoFade = InfoState.infoFade;
                }
            }

			meshRenderer.material.SetFloat("_Alpha", alpha * infoFade);
			meshRenderer.material.SetFloat("_Scale", scale);
			meshRenderer.material.SetFloat("_MinRadius", StarsScript.MinRadius);
			meshRenderer.material.SetFloat("_MaxRadius", StarsScript.MaxRadius);
			meshRenderer.material.SetColor("_Color", VisualState.GetColorByKey("object", null));

			// The absolute value plus 1 keeps time at 1 or more; a time of 4.3 is sent as _IntTime
			// 4 and _FracTime 0.3.
			float time = (float)Math.Abs(MathEx.Remainder(Time.realtimeSinceStartup * 2.0d, 20.0d) - 10.0d) + 1.0f;

			float intTime = Mathf.Floor(time);
			float fracTime = time - intTime;

			meshRenderer.material.SetFloat("_IntTime", intTime);
			meshRenderer.material.SetFloat("_FracTime", fracTime);

            if (SetAdditionalParams != null)
            {
                SetAdditionalParams(this);
            }
		}
	}
}
