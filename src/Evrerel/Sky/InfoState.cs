/*
 * Holds the shared info-mode state as static fields and works out from it how visible a sky object
 * is during the info transition.
 */
using System;
using UnityEngine;

namespace Evrerel.Sky
{
    public static class InfoState
    {
        public static double InfoScreenGap
        {
            get
            {
                // This gives 1.5 times the long screen side over the short side; 1920x1080 gives
                // about 2.67.
                return 3.0 / 2.0 * Math.Max(Screen.width, Screen.height) / Math.Min(Screen.width, Screen.height);
            }
        }

        /// <summary>
        /// In info mode the selected object follows FlyProgress and the previous one follows 1
        /// minus it; outside info mode the selected object is fully shown and any other object uses
        /// the fade that was passed in.
        /// </summary>
        private static float CommonAnimationAlpha(SkyObject obj, float objInfoFade)
        {
            if (skyObject == obj)
            {
                return isInfoMode ? FlyProgress : 1.0f;
            }
            else if (prevSkyObject == obj)
            {
                return isInfoMode ? 1.0f - FlyProgress : objInfoFade;
            }
            return objInfoFade;
        }

        public static float AnimationAlpha(SkyObject obj)
        {
            // A local copy, so that the object's own fade does not replace the shared one.
            float infoFade = InfoState.infoFade;
            float saveInfoFade = infoFade;
            if (obj is SolarObject)
            {
                infoFade = BaseSurface.infoFade;
            }
            if (obj is Star)
            {
                infoFade = StarMesh.infoFade;
            }
            // A mission also takes the highest alpha of a selected or previous object that is its
            // parent at the current time; only the selected parent uses the type-specific fade.
            if (obj.type == SkyObjectType.Mission)
            {
                float ret = 0f;
                SolarObject o = obj as SolarObject;
                SolarObject s = skyObject as SolarObject;
                SolarObject p = prevSkyObject as SolarObject;
                if (s != null && s.baseObject == o.baseObject.Parent(TimeManager.Instance.JD))
                {
                    ret = CommonAnimationAlpha(s, infoFade);
                }
                if (p != null && p.baseObject == o.baseObject.Parent(TimeManager.Instance.JD))
                {
                    ret = Mathf.Max(ret, CommonAnimationAlpha(p, saveInfoFade));
                }
                return Mathf.Max(ret, CommonAnimationAlpha(o, saveInfoFade));
            }
            return CommonAnimationAlpha(obj, saveInfoFade);
        }

        public static bool isInfoMode;
        public static SkyObject skyObject;
        public static SkyObject prevSkyObject;
        public static float FlyProgress;
        public static bool IsAnimating;
        public static float infoFade = 1.0f;
        public static float solarInfoFade = 1.0f;
    }
}
