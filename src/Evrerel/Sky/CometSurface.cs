using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode;
using Evrerel;
using PathologicalGames;
using UnityEngine;
using Evrerel.Assets;
using Evrerel.Astrodynamics;
using Evrerel.Astronomy;
using Evrerel.MathLib;
using Evrerel.Sky;
using Evrerel.Unity.Environment;
using Random = UnityEngine.Random;

namespace Evrerel.Sky
{
    /// <summary>
    /// Comet nucleus; only the load paths differ from SmallSurface.
    /// </summary>
    public class CometSurface : SmallSurface
    {

        protected override void ConfigureLoader()
        {
            base.ConfigureLoader();

            string pathPrefix = PathManager.CometSurfacePathPrefix();
            // The shared "Default" assets are used unless the model is custom, and for custom
            // models only when the unlocker asks for defaults; otherwise the object's tag picks
            // the asset folder.
            bool load = solarObject.ObjectModelType != ModelType.Custom || Unlocker.LoadDefaultAssets();
            string objectTag = load ? "Default" : solarObject.tag;

            lodLoader.meshPath = Path.Combine(pathPrefix, Path.Combine(solarObject.TypeIdentifier, objectTag));
            lodLoader.meshType = PathManager.UseStreamingAssets() ? ResourceSourceType.StreamingAssets : ResourceSourceType.AssetBundle;

            lodLoader.texturesPath = Path.Combine(pathPrefix, Path.Combine(solarObject.TypeIdentifier, objectTag));
            lodLoader.texturesType = PathManager.UseStreamingAssets() ? ResourceSourceType.StreamingAssets : ResourceSourceType.AssetBundle;
        }
    }

    /// <summary>
    /// Draws a comet tail as a line pointing straight away from the sun, sized by a simplified coma
    /// and tail model.
    /// </summary>
    public class CometTailSurface : SpriteSurface
    {
        const float absMagnitude = 8.5f;
        const float slope = 4;
        
        public PlainLineMesh tail;
        SortedDictionary<int, Vector3D> tailPath;
        public float scaleDistanceKoef = 20;
        public float fadeDistanceKoef = 0.8f;
        int tailSigmentLength = 8;


        public override void Init(SolarObject solarObject)
        {
            base.Init(solarObject);
        }

        protected override void Update()
        {
            base.Update();

            Vector3D p = solarObject.realPosition;
            double distance = p.magnitude;

            // Beyond MaxCometTailDistance the tail is hidden and the mesh is not rebuilt.
            bool isTailVisible = distance < SolarObject.MaxCometTailDistance;
            if (isTailVisible != tail.gameObject.activeSelf)
            {
                tail.gameObject.SetActive(isTailVisible);
            }
            if (tailPath == null)
            {
                tailPath = new SortedDictionary<int, Vector3D>();
            }

            if (isTailVisible)
            {
                float comaDiameter, tailLength;
                CalculateComaParameters(distance, out comaDiameter, out tailLength);

                // Half-width is the coma diameter or 2.5% of the tail length, whichever is larger;
                // the height subtracts the sagitta-like term w²/(4L).
                float halfWidth = Mathf.Max(comaDiameter, 0.025f * tailLength);
                float maxHeight = tailLength - halfWidth * halfWidth / (4 * tailLength);

                Vector3D pos = solarObject.position;
                Vector3D pDir = p.normalized;

                // Rotation that turns +Z toward the anti-sun direction; the axis degenerates if
                // the comet lies exactly on the Z axis.
                QuaternionD localToSun = QuaternionD.AngleAxis(Math.Acos(Vector3D.Dot(Vector3D.forward, pDir)), Vector3D.Cross(Vector3D.forward, pDir));

                // Fade tail when trajectory points are moving far away from the camera,
                // so that even the last point still hides under the modified HFOV
                float visibilityMask = MathEx.RemapToRange((float)distance, fadeDistanceKoef * (float)SolarObject.MaxCometTailDistance, (float)SolarObject.MaxCometTailDistance, 1, 0);

                // Scaling tail system in order to account for universal HFOV calculations, which are wrong
                // for spherical lens. We need universal HFOV for correct calcuations of horizontal dependencies
                // Dividing sine of current FOV by sine of 180 degree FOV gives scale factor between 0 and 1
                maxHeight *= Mathf.Sin(SkyCoreBase.Viewer.UniversalFieldOfView * Mathf.Deg2Rad) / Mathf.Sin(SkyCoreBase.Viewer.MaxFOV * Mathf.Deg2Rad);

                // Within the last 20% before the cutoff (fadeDistanceKoef 0.8) the tail shrinks
                // linearly to zero length instead of popping out.
                maxHeight *= visibilityMask * opacity;
                Vector3D end = localToSun * Vector3D.forward * maxHeight * (double)scaleDistanceKoef;

                // Eight points from the far end (i = 0, full length) to the nucleus (i = 7, zero
                // offset), evenly spaced.
                for (int i = 0; i != tailSigmentLength; ++i)
                {
                    tailPath[i] = pos + end * (double)(tailSigmentLength - i - 1) / (tailSigmentLength - 1);
                }

                tail.GenerateMesh(tailPath, 0, tailSigmentLength, pos);
            }
        }

        protected override void UpdateMaterial()
        {
            base.UpdateMaterial();

            Color color = mainColor;
            color.a *= opacity * InfoState.AnimationAlpha(solarObject);

            tail.lineColor = color;
            tail.dotColor = color;
        }
        
        /// <summary>
        /// Distance arrives in scene units and is converted to AU by the fixed divisor below.
        /// </summary>
        void CalculateComaParameters(double distance, out float diameter, out float tailLength)
        {
            const float koefDiameter = 0.00015696124f;
            const double koefTail = 0.000156961235916242;

            // This is Whipple's simplified model of comets coma and tail.
            // 1. Calculate absolute magnitude M of comet using inverse square law
            // 2. Calculate Pm and Lm depending on M
            // 3. Coma diameter Dk is Dk0*(1-10^-2*r)*(1-10^-r) and tail length Lk is Lk0*(1-10^-4*r)*(1-10^-2*r)

            float R = (float)(distance / AstroConstants.AU); // AU

            // Calculate absolute magnitude
            float M = absMagnitude + slope * Mathf.Log10(R); // R in AU

            // Calculate physical parameters from them
            float Pm = Mathf.Pow(10, ((-0.0033f) * M - 0.07f) * M + 3.25f);
            // Shared falloff factor (1 - 10^(-2R)); it tends to 1 far from the sun and to 0 at R =
            // 0, so both sizes vanish near the sun.
            float x = 1 - Mathf.Pow(10, (-2 * R));
            
            // Enlarge comet coma size to make effect visible
            diameter = Pm * x * (1 - Mathf.Pow(10, (-R))) * 1000 * koefDiameter;

            float Lm = Mathf.Pow(10, ((-0.0075f) * M - 0.19f) * M + 2.1f);
            tailLength = (float)(Lm * (1 - Mathf.Pow(10, (-4 * R))) * x * 1e6 * koefTail);
        }

    }
}
