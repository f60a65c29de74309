/*
 * Draws a blurred glow over the object's screen area for the camera named "ObserverCamera". Each
 * LateUpdate renders that area into a small temporary mask texture through a hidden camera using
 * the mask shader, then blurs it in place. OnRenderObject then draws the mask over the same pixel
 * rectangle with pass 2 of the effect material. The mask texture and effectRect carry results from
 * LateUpdate to OnRenderObject, so the frame's LateUpdate has to run first.
 */
using UnityEngine;

namespace Evrerel.Sky
{
    public class EffectSun : MonoBehaviour
    {
        /// <summary>
        /// Divisor that turns the screen rectangle size into the mask texture size.
        /// </summary>
        public int downsample = 2;
        public int border;
        public int depthBuffer = 24;
        public int blurIterations = 2;
        public float blurSize = 0.01f;
        public Shader maskShader;
        public Shader effectShader;

        private Material effectMaterial;
        private Camera maskCamera;
        private RenderTexture maskTexture;
        private Rect effectRect;
        private Camera observerCamera;
        /// <summary>
        /// When set, OnRenderObject also draws for an ObserverCamera that renders into a texture.
        /// </summary>
        public static bool needExternalRendering;

        private void OnEnable()
        {
            effectMaterial = new Material(effectShader);
            maskCamera = new GameObject("MaskCamera", typeof(Camera)).GetComponent<Camera>();
            // A disabled camera renders only when called explicitly, as in LateUpdate.
            maskCamera.enabled = false;
            maskCamera.name = "MaskCamera";
            maskCamera.gameObject.hideFlags = HideFlags.HideInHierarchy;
            observerCamera = GameObject.Find("ObserverCamera").GetComponent<Camera>();
        }

        private void OnDisable()
        {
            if (maskTexture != null)
            {
                RenderTexture.ReleaseTemporary(maskTexture);
                maskTexture = null;
            }
            DestroyImmediate(effectMaterial);
            if (maskCamera != null)
            {
                DestroyImmediate(maskCamera.gameObject);
                maskCamera = null;
            }
        }

        private void LateUpdate()
        {
            if(!VisualState.SupportSunEffect())
            {
                return;
            }

            Camera targetCamera = observerCamera;
            effectRect = gameObject.GetObjectScreenRect(targetCamera, border);
            Vector2 center = effectRect.center;
            int width = (int)(effectRect.width / downsample);
            int height = (int)(effectRect.height / downsample);
            // If either side is under 64, both sides become 64; a 300x100 rectangle with
            // downsample 2 gives 150x50, which becomes 64x64.
            if (width < 64 || height < 64)
            {
                width = height = 64;
            }

            // The temporary texture is kept across frames and is released and requested again only
            // when the size changes.
            if (maskTexture != null)
            {
                if (maskTexture.width != width || maskTexture.height != height)
                {
                    RenderTexture.ReleaseTemporary(maskTexture);
                    maskTexture = null;
                }
            }
            if (maskTexture == null)
            {
                maskTexture = RenderTexture.GetTemporary(width, height, depthBuffer, RenderTextureFormat.Default);
            }
            
            // This moves the rectangle centre to the clip-space origin; a centre at half the
            // camera width gives x 0 and a centre at pixel 0 gives x 1.
            Vector3 translate = new Vector3(
                -2f * center.x / targetCamera.pixelWidth + 1f, 
                -2f * center.y / targetCamera.pixelHeight + 1f, 
                0f
                );
            // This stretches the rectangle to fill the whole view; a rectangle 192 pixels wide on
            // a camera 1920 wide gives a scale of 10.
            Vector3 scale = new Vector3(
                targetCamera.pixelWidth / effectRect.width,
                targetCamera.pixelHeight / effectRect.height,
                1f
                );
            
            maskCamera.CopyFrom(targetCamera);
            // A transparent black clear replaces the copied settings, so only what the mask shader
            // draws reaches the mask.
            maskCamera.backgroundColor = new Color(0, 0, 0, 0f);
            maskCamera.clearFlags = CameraClearFlags.SolidColor;
            maskCamera.targetTexture = maskTexture;
            Matrix4x4 translateMatrix = Matrix4x4.TRS(translate, Quaternion.identity, Vector3.one);
            Matrix4x4 scaleMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
            maskCamera.projectionMatrix = scaleMatrix * translateMatrix * targetCamera.projectionMatrix;
            // The replacement shader is matched to objects by their "RenderType" tag.
            maskCamera.RenderWithShader(maskShader, "RenderType");
            Blur(maskTexture);

            maskCamera.targetTexture = null;
        }

        private void OnRenderObject()
        {
            if (!VisualState.SupportSunEffect())
            {
                return;
            }

            Camera targetCamera = Camera.current;
            // Only the observer camera gets the effect, and a camera that renders into a texture
            // gets it only when needExternalRendering is set.
            if((!needExternalRendering && targetCamera.targetTexture != null) || targetCamera.name != "ObserverCamera")
            {
                return;
            }

            RenderTexture saveRenderTexture = RenderTexture.active;
            RenderTexture.active = targetCamera.targetTexture;
            GL.PushMatrix();
            // With a pixel matrix, effectRect can be drawn directly in screen pixels.
            GL.LoadPixelMatrix(0, targetCamera.pixelWidth, 0, targetCamera.pixelHeight);
            effectMaterial.mainTexture = maskTexture;
            effectMaterial.SetPass(2);
            GLExt.DrawQuad(effectRect);
            GL.PopMatrix();
            // The active render texture and GL matrices are restored so that the camera's later
            // rendering is unchanged.
            RenderTexture.active = saveRenderTexture;
        }

        /// <summary>
        /// Blurs the texture in place by ping-ponging with a temporary texture of the same size:
        /// pass 0 goes into the temporary one and pass 1 comes back, so the result ends in the
        /// source texture.
        /// </summary>
        private void Blur(RenderTexture source)
        {
            RenderTexture src = source;
            RenderTexture dest = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.Default);
            for (int i = 0; i < blurIterations; i++)
            {
                // The offset grows by one pixel each iteration; for a 64-wide texture with
                // blurSize 0.01 it is 0.64, then 1.64.
                effectMaterial.SetVector("_Parameter", new Vector4(blurSize * src.width + i, blurSize * src.height + i, 0f, 1f));
                effectMaterial.mainTexture = src;
                Graphics.Blit(src, dest, effectMaterial, 0);
                src.MarkRestoreExpected();
                effectMaterial.mainTexture = dest;
                Graphics.Blit(dest, src, effectMaterial, 1);
                dest.MarkRestoreExpected();
            }
            RenderTexture.ReleaseTemporary(dest);
        }
    }
}
