/*
 * Layers a HiResPlanet renderer over a body's main surface and hands drawing between the two by
 * on-screen size. Init finds the owning surface on the parent BaseBody. Start then builds the
 * HiResPlanet child with a main layer, plus a clouds layer when the owner is a clouds surface.
 * Each Update copies color, shadow, cloud color and rotation, positions and the sun direction into
 * the high-res renderer. It hides the owner's mesh renderer once the body spans more than half the
 * smaller screen side and the high-res data is ready.
 */
using System.Collections.Generic;
using Evrerel.Assets;
using Evrerel.MathLib;
using Evrerel.Sky.HiRes;

namespace Evrerel.Sky {
    public class HDSurface : BaseSurface {
        public BaseSurface owner;
		public CloudsSurface ownerCloudsSurface;
        public SolidSurface ownerSolidSurface;
        HiResPlanet _hdSurfaceImpl;
        int _cloudsLayer;

        UnityEngine.Matrix4x4 mvp_cloud = UnityEngine.Matrix4x4.zero;
        UnityEngine.Color currentColor = UnityEngine.Color.black;

        public override void Init(SolarObject solarObject) {
            base.Init(solarObject);
            // Resolved only when not already assigned; the owner is the parent body's first main
            // surface, and each cast leaves its field null when the owner is not of that type.
            if (owner == null) {
                BaseBody myBody = transform.parent.GetComponent<BaseBody>();
                if (myBody != null) {
                    owner = myBody.GetSurface(myBody.mainSurfaceNames[0]);
	                ownerSolidSurface = owner as SolidSurface;
					ownerCloudsSurface = owner as CloudsSurface;
				}
            }
        }

        protected override void UpdateTransformation()
        {
            // Global shader values can be read by any shader, including the high-res layers,
            // without a material reference.
            UnityEngine.Shader.SetGlobalMatrix("mvp1_global", mvp1);
            // _hdSurfaceImpl is created in Start, so calls that come before Start skip the cloud
            // matrix.
            if (ownerCloudsSurface != null && _hdSurfaceImpl != null)
            {

                BaseBody.CalculateMatrix(ref mvp_cloud, solarObject, _hdSurfaceImpl.layers[_cloudsLayer].transform, Vector3D.zero, true);
                UnityEngine.Shader.SetGlobalMatrix("mvp1_global_cloud", mvp_cloud);
            }
        }

        void Start()
        {
            UnityEngine.GameObject child = new UnityEngine.GameObject();
            child.name = "HiResPlanet";
            child.transform.parent = this.transform;
            _hdSurfaceImpl = child.AddComponent<HiResPlanet>();
            int minLod = 4;
            int queueIndex = 5;

            string solarObjectName = solarObject.name;
            // The name is passed with its first letter upper-cased, e.g. "mars" becomes "Mars"; an
            // empty name throws here.
            _hdSurfaceImpl.Init(solarObjectName[0].ToString().ToUpper() + solarObjectName.Substring(1), minLod, queueIndex);
            _hdSurfaceImpl.AddLayer(new List<string> { "_MainTex", "_BumpTex" }, "Surface/PlanetBump", "MainSurface");
            if (ownerCloudsSurface != null) {
                // The returned index addresses the clouds layer in Update and
                // UpdateTransformation; it stays 0 without a clouds owner, and every use is
                // guarded by ownerCloudsSurface.
                _cloudsLayer = _hdSurfaceImpl.AddLayer(new List<string> { "_CloudsTex" }, "Surface/CloudsOnly", "CloudsSurface");
            }
            _hdSurfaceImpl.hasCamera = true;
            _hdSurfaceImpl.transform.localScale = UnityEngine.Vector3.one;
            _hdSurfaceImpl.transform.localPosition = UnityEngine.Vector3.zero;
            gameObject.SetLayerRecursively(gameObject.layer);
            _hdSurfaceImpl.transform.localRotation = UnityEngine.Quaternion.identity;
            // Rendering starts off; Update switches it on only once the size test passes.
            _hdSurfaceImpl.ShouldRender = false;
        }

        protected override void Update() {
            base.Update();
            UpdateColors(mainColor);
            // Owners that are not solid surfaces get a fixed 0.2, the same as the lowest value
            // BaseLoadingSurface computes.
            _hdSurfaceImpl.SetShadow((ownerSolidSurface == null) ? 0.2f : ownerSolidSurface.Shadow);
            if (ownerCloudsSurface != null) {
                _hdSurfaceImpl.SetColorForLayer(_cloudsLayer, ownerCloudsSurface.CloudsColor);
                // CloudsOffset.x comes from IEEERemainder(..., 1), so it lies in -0.5..0.5 and the
                // angle in -180..180 degrees.
                _hdSurfaceImpl.SetAngleRotForLayer(ownerCloudsSurface.CloudsOffset.x * 360f, _cloudsLayer);
            }
            _hdSurfaceImpl.solarObjectPosition = solarObject.position;
            _hdSurfaceImpl.objectTransformPosition = transform.position;
            _hdSurfaceImpl.roundingCompensation = solarObject.position - transform.position;
            // Integer division of the pixel size by 512 picks the draw layer, e.g. 1300 pixels
            // gives layer 2.
            _hdSurfaceImpl.SetCommonDrawLayer((int)(SkyCoreBase.Viewer.PixelSize(solarObject) / 512f));
            var lightDirWS = -solarObject.realPosition;

            lightDirWS = lightDirWS.normalized;
            var localLightDir = transform.InverseTransformDirection(lightDirWS.ToVector3());
            // Each axis of the local light direction is mapped from -1..1 into 0..1, with x and y
            // flipped and z not; e.g. (1, 0, 0) becomes (0, 0.5, 0.5, 0.5).
            var lightPos = new UnityEngine.Color(0.5f - 0.5f * localLightDir.x, 0.5f - 0.5f * localLightDir.y,
                0.5f + 0.5f * localLightDir.z, 0.5f);

            _hdSurfaceImpl.SetLightPos(lightPos);
            if (ownerCloudsSurface != null) {
                _hdSurfaceImpl.SetLightDir(_hdSurfaceImpl.layers[_cloudsLayer].transform.InverseTransformDirection(lightDirWS.ToVector3()));
            }

            // E.g. on a 1920x1080 screen the body must exceed 540 pixels before the owner mesh is
            // hidden; until the high-res renderer is ready the owner keeps drawing.
            if (SkyCoreBase.Viewer.PixelSize(solarObject) > UnityEngine.Mathf.Min(UnityEngine.Screen.width, UnityEngine.Screen.height) / 2 && _hdSurfaceImpl.IsReady) {
                owner.meshRenderer.enabled = false;
                _hdSurfaceImpl.ShouldRender = true;
            } else {
                owner.meshRenderer.enabled = true;
                _hdSurfaceImpl.ShouldRender = false;
            }

        }

        public void UpdateColors(UnityEngine.Color c) {
            if (currentColor != c) {
                currentColor = c;
                UnityEngine.Shader.SetGlobalColor("_ColorHD", currentColor);
            }
        }

        public override bool IsReady { get { return true; } }

        void OnEnable() {
            if (_hdSurfaceImpl != null) {
                _hdSurfaceImpl.ShouldRender = false;
            }
        }

        /// <summary>
        /// Disabling hands drawing back to the owner mesh so the body stays visible while this
        /// surface is off.
        /// </summary>
        void OnDisable() {
            owner.meshRenderer.enabled = true;
        }
    }
}
