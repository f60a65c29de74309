using System.IO;
using Evrerel.Assets;
using Evrerel.Environment;
using Evrerel.MathLib;
using Evrerel.Unity.Environment;

namespace Evrerel.Sky {
    public class FakeLandSurface : PrefabSurface {
        const float StartShift = 0.98f;
        private float FlyShift
        {
            get
            {
                // Progress counts up when this object is the flight target and down when it is the
                // one being left; any other object gets 0, which keeps it transparent.
                if (solarObject == InfoState.skyObject)
                {
                    return InfoState.FlyProgress;
                }
                else if (solarObject == InfoState.prevSkyObject)
                {
                    return 1 - InfoState.FlyProgress;
                }
                
                return 0;
            }
        }

        protected override void ConfigureLoader() {
            prefabLoader.LoadingComplete = LoadingComplete;

            string pathPrefix = PathManager.FakelandSurfacePathPrefix(solarObject);
            ResourceSourceType type = PathManager.UseStreamingAssets() ? ResourceSourceType.StreamingAssets : ResourceSourceType.AssetBundle;

            BaseSolarObject parent = solarObject.baseObject.Parent(TimeManager.Instance.JD);
            prefabLoader.sourcePath = Path.Combine(pathPrefix, Path.Combine(prefabLoader.sourcePath, Path.Combine(parent.Name, "FakeSurface")));
            prefabLoader.sourceType = type;
        }

        protected override void UpdateMaterial() {
            Vector3D lightDirWS = -solarObject.realPosition;
            lightDirWS = lightDirWS.normalized;
            UnityEngine.Vector3 inverseLight = transform.InverseTransformDirection(lightDirWS.ToVector3());
            Utils.UpdateMaterialRecursively(transform, x => {
                x.SetVector("_LightDir", inverseLight);
            });

            UnityEngine.Color color = mainColor;
            // Below 0.98 the alpha is 0, and the last 0.02 of progress ramps it to 1; e.g.
            // FlyShift 0.99 gives (0.99 - 0.98) / 0.02 = 0.5.
            float landingAlpha = UnityEngine.Mathf.Clamp01((FlyShift - StartShift) / (1f - StartShift));
            color.a = color.a * opacity * landingAlpha;
            UpdateColors(color);

            UpdateShadowIntensity(solarObject.baseObject.Parent(TimeManager.Instance.JD), SkyCoreBase.Viewer.Position);
        }
    }
}
