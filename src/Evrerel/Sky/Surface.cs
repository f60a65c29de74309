/*
 * Defines the base surface component shared by body surfaces, plus two derived kinds. BaseSurface
 * holds the solar object, color, opacity and mvp matrix, and routes Launch to show or hide hooks
 * that raise VisibilityChangeFinished. Each Update it pushes the matrix into its material.
 * BaseLoadingSurface leaves readiness and loading to a BaseResourceLoaderObject on the same
 * GameObject. Once loading is done, it sets light direction, alpha and a shadow intensity scaled
 * by a body's apparent size. CloudsSurface adds a time-based scroll and a tinted color for its
 * clouds texture.
 */
using UnityEngine;
using System;
using Evrerel;
using Evrerel.Environment;
using ICSharpCode;
using ICSharpCode.SharpZipLib.Zip;
using Evrerel.MathLib;
using Evrerel.Sky;
using Evrerel.Assets;
using Evrerel.Astrodynamics;
using Evrerel.Unity.Environment;
using PathologicalGames;
using ValmirPack;

namespace Evrerel.Sky {
    public class BaseLoadingSurface : BaseSurface {
        BaseResourceLoaderObject _loader;
        protected BaseResourceLoaderObject loader {
            get {
                // The loader is looked up lazily and cached; without one on the GameObject the
                // lookup repeats on each access and returns null.
                if (_loader == null) {
                    _loader = gameObject.GetComponent<BaseResourceLoaderObject>();
                }
                return _loader;
            }
        }

        protected override void Update() {
            base.Update();
            // Material state is pushed only once the loader reports ready.
            if (loader.IsReady) {
                UpdateMaterial();
            }
        }

        public override void LoadResources() {
            loader.LoadResources();
        }

        public override void UnloadResources() {
            loader.UnloadResources();
        }

        protected override void UpdateMaterial() {
            Vector3D lightDirWS = -solarObject.realPosition;
            lightDirWS = lightDirWS.normalized;
            UpdateLightDir(lightDirWS);

            Color color = mainColor;
            color.a *= opacity;
            // The info-screen animation alpha is skipped when HasLandingMission holds for the
            // current or the previous info object.
            if (!solarObject.HasLandingMission(InfoState.skyObject) && !solarObject.HasLandingMission(InfoState.prevSkyObject)) {
                color.a *= InfoState.AnimationAlpha(solarObject);
            }
            UpdateColors(color);
            UpdateShadowIntensity(solarObject.baseObject, SkyCoreBase.Viewer.Position);

        }

        public override bool IsReady {
            get {
                return loader.IsReady;
            }
        }

        protected void UpdateShadowIntensity(BaseSolarObject obj, Vector3D observer) {
            double tan = SkyCoreBase.Viewer.UniversalTan;
            // The distance runs from the given observer to the body's position at
            // TimeManager.Instance.JD, relative to the navigator center.
            double distance = Vector3D.Distance(observer, obj.GetPosition(TimeManager.Instance.JD, SkyCoreBase.NavigatorCenter));
            double pixelSize = SkyUtils.PixelSizeByRadius(InfoState.InfoScreenGap, tan, obj.Radius, distance);
            double magicFactor = BaseSurface.MagicMissionDistance;
            // The shadow ranges from 0.2 to 0.5. A pixel size of 1 or less gives 0.2,
            // MagicMissionDistance (7) or more gives 0.5, and e.g. 4 gives 0.2 + 0.3 * 3 / 6 =
            // 0.35.
            _shadow = (float)(0.2 + 0.3 * MathEx.clamp((pixelSize - 1) / (magicFactor - 1), 0, 1));
            UpdateShadowIntensity(_shadow);
        }

        float _shadow = 0.2f;
        public float Shadow { get { return _shadow; } }

        /// <summary>
        /// Runs when a LOD finishes loading, so the new mesh gets the current matrix and material
        /// values at once.
        /// </summary>
        protected virtual void LoadingComplete(int lod) {
            UpdateTransformation();
            UpdateMaterial();
        }

        protected virtual void UpdateColors(Color color) {
            meshRenderer.material.SetColor("_Color", color);
        }

        protected virtual void UpdateShadowIntensity(float shadow) {
            // The shader receives the intensity and its complement, e.g. 0.35 gives (0.35, 0.65).
            meshRenderer.material.SetVector("_ShadowIntensity", new Vector2(shadow, 1 - shadow));
        }

        protected virtual void UpdateLightDir(Vector3D light) {
            meshRenderer.material.SetVector("_LightDir", transform.InverseTransformDirection(light.ToVector3()));
        }
    }

    public class BaseSurface : MonoBehaviour {
        public MeshFilter meshFilter;
        public MeshRenderer meshRenderer;
        public SolarObject solarObject;
        public Color mainColor;
        protected Matrix4x4 mvp1 = Matrix4x4.identity;
        public Action VisibilityChangeFinished;
        public float opacity = 1f;

        public static double MagicMissionDistance = 7;
        public static float infoFade = 1;

        /// <summary>
        /// Init must run before anything else uses the surface, because it sets solarObject, which
        /// ConfigureLoader and the updates depend on.
        /// </summary>
        public virtual void Init(SolarObject solarObject) {
            this.solarObject = solarObject;
            ConfigureLoader();
        }

        /// <summary>
        /// The enable or disable hook runs before Show or Hide, so subclasses can prepare before
        /// any animation starts.
        /// </summary>
        public void Launch(bool open)
        {
            if (open)
            {
                OnEnableSurface();
                Show();
            }
            else
            {
                OnDisableSurface();
                Hide();
            }
        }

        /// <summary>
        /// The default show and hide finish at once; animated subclasses override these and call
        /// OnShowDone or OnHideDone when they end.
        /// </summary>
        protected virtual void Show() {
            gameObject.SetActive(true);
            OnShowDone();
        }

        protected virtual void Hide() {
            OnHideDone();
        }

        protected void OnShowDone() {
            if (VisibilityChangeFinished != null) {
                VisibilityChangeFinished();
            }
        }

        /// <summary>
        /// Deactivation comes before the callback, so listeners see the surface already inactive.
        /// </summary>
        protected void OnHideDone() {
            gameObject.SetActive(false);
            if (VisibilityChangeFinished != null) {
                VisibilityChangeFinished();
            }
        }

        protected virtual void UpdateMaterial() {
        }

        protected virtual void ConfigureLoader() {
        }

        public virtual void LoadResources() {
        }

        public virtual void UnloadResources() {
        }

        protected virtual void Update() {
            UpdateTransformation();
        }

        public virtual void UpdateTransformation(Matrix4x4 mvp1) {
            this.mvp1 = mvp1;
            UpdateTransformation();
        }
        protected virtual void UpdateTransformation() {
            meshRenderer.material.SetMatrix("mvp1", mvp1);
        }

        public virtual void OnEnableSurface()
        {
        }

        public virtual void OnDisableSurface()
        {
        }

        /// <summary>
        /// Stays false unless a subclass sets it or overrides this property.
        /// </summary>
        public virtual bool IsReady { get; protected set; }

        protected int LODNumber() {
            return SkyCoreBase.Viewer.LODNumber(solarObject);
        }
    }

    public class CloudsSurface : SolidSurface {
        Vector2 _cloudsOffset;
        Color _cloudsColor;

        public Vector2 CloudsOffset {
            get {
                return _cloudsOffset;
            }
            set {
                _cloudsOffset = value;
            }
        }

        public Color CloudsColor {
            get {
                return _cloudsColor;
            }
            set {
                // Multiplies per channel by a fixed brown tint whose alpha is 1, so alpha passes
                // through; e.g. white becomes (0.196, 0.156, 0.117, 1).
                _cloudsColor = new Color(0.196f, 0.156f, 0.117f) * value;
            }

        }

        protected override void UpdateMaterial() {
            base.UpdateMaterial();
            float cloudsSpeed = 0.07f;
            double time = Time.timeSinceLevelLoad / 20.0;
            // The offset is IEEERemainder(0.07 * t / 20, 1), which stays within -0.5..0.5 and
            // repeats about every 286 seconds.
            CloudsOffset = new Vector2((float)Math.IEEERemainder(cloudsSpeed * time, 1), 0);
            meshRenderer.material.SetTextureOffset("_CloudsTex", CloudsOffset);
        }

        protected override void UpdateColors(Color color) {
            // HDSurface reads CloudsColor and CloudsOffset every frame, so the properties are kept
            // current along with the material.
            base.UpdateColors(color);
            CloudsColor = color;
            meshRenderer.material.SetColor("_CloudsColor", CloudsColor);
        }
    }
}
