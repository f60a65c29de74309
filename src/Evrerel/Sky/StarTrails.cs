/*
 * Drives a star-trail mesh whose tail angle is smoothed toward a target and sent to the material
 * as a rotation in radians. Before rendering, it turns the trail width, the viewer's tangent and
 * the current camera's pixel height into a width parameter. The object is shown when a non-zero
 * angle is requested. It is hidden only once the smoothed angle has settled at zero.
 */
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public class StarTrails : MonoBehaviour
    {
        #region Constants

        private const float TailFilter = 0.95f;

        #endregion

        #region Variables

        public float baseWidth = 4.0f;
        public float transparency = 1.0f;

        public float maxTailAngle = 4.0f;
        private float tailAngle;

        public MeshRenderer meshRenderer;

        #endregion

        #region Properties

        public float TailAngle
        {
            get
            {
                return tailAngle;
            }
            set
            {
                // The target is clamped and negated, then approached by a filter keeping 95% of
                // the old angle. Starting from 0, setting 4 gives -0.2, then about -0.39, so the
                // setter must be called repeatedly to converge.
                value = -Mathf.Clamp(value, -maxTailAngle, maxTailAngle);
                float angularDispersion = 1.0f - TailFilter;

                tailAngle = tailAngle * TailFilter +
                            value * angularDispersion;

                bool filterOff = false;

                // Within 0.0005 the angle snaps to the target; this is the only way a zero request
                // can hide the object.
                if (Mathf.Abs(tailAngle - value) < 0.0005f)
                {
                    tailAngle = value;
                    filterOff = true;
                }

                if (value != 0 && gameObject.activeSelf == false)
                {
                    gameObject.SetActive(true);
                }
                else if (value == 0)
                {
                    if (filterOff && gameObject.activeSelf == true)
                    {
                        gameObject.SetActive(false);
                    }
                }
            }
        }

        #endregion

        void OnWillRenderObject()
        {
            // The sign of the width follows the sign of the smoothed angle.
            float width = (tailAngle < 0 ? baseWidth : -baseWidth) * Utils.PixelScale(1);
            float widthParam = (float)(width * SkyCoreBase.Viewer.Tan / Camera.current.pixelHeight);

            meshRenderer.sharedMaterial.SetFloat("_TanCamera", widthParam);
        }

        void Start()
        {
            transform.rotation = Mathfx.Conjugate(Astronomy.AstroConstants.J2000EquatorFrameRot);
        }

        void LateUpdate()
        {
            meshRenderer.material.SetFloat("_Transparency", transparency);
            meshRenderer.material.SetFloat("_Rotation", tailAngle * Mathf.Deg2Rad);
        }
    }
}
