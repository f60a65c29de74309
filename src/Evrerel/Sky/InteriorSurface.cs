/*
 * Shows a cut-away interior of a body as two meshes, o1 and o2, which draw with copies of the
 * owner surface's material. LoadResources requests two meshes and one texture and counts their
 * arrivals; the surface is ready after all three. Show and Hide turn o2 about its local Y axis
 * between 0 and angle degrees. They also move the light direction between the sun direction and
 * the direction to the viewer, and report completion when the rotation ends. Each Update applies
 * the rotation, scrolls cloud and detail textures in step with it, and pushes color, scale, light
 * direction and per-renderer matrices into every child material.
 */
using System;
using System.IO;
using PathologicalGames;
using Evrerel.Assets;
using Evrerel.Astrodynamics;
using Evrerel.MathLib;
using Evrerel.Unity.Environment;
using Random = UnityEngine.Random;

namespace Evrerel.Sky {
    public class InteriorSurface : BaseSurface {
        public BaseSurface owner;
        public UnityEngine.GameObject o1, o2;

        UnityEngine.Renderer o1Renderer, o2Renderer;
        protected LodResource<UnityEngine.Mesh> mesh1, mesh2;
        protected LodResource<UnityEngine.Texture> tex1, tex2;
        bool shown;
        bool hasEffect;

        public float angle = 100;
        public float animationTime = 2;
        AnimatedQuaternion rotAnim = new AnimatedQuaternion();
        AnimatedVector3 posAnim = new AnimatedVector3();

        void InitSurfaces() {
            // The copies taken by an earlier setup are released before new ones are taken.
            if (o1Renderer != null) {
                // Both renderers are checked through o1Renderer alone, since they are always
                // assigned together below.
                Destroy(o1Renderer.sharedMaterial);
                Destroy(o2Renderer.sharedMaterial);
            }
            o1Renderer = o1.GetComponent<UnityEngine.Renderer>();
            // The o2 changes below go through .material, which in Unity works on this renderer's
            // own copy, so the owner's shared material keeps its settings.
            o1Renderer.material = owner.meshRenderer.sharedMaterial;

            o2Renderer = o2.GetComponent<UnityEngine.Renderer>();
            o2Renderer.material = owner.meshRenderer.sharedMaterial;

            float m_OffsetUnits = 1000;
            //material clone to disable geometrical ghosting
            o2Renderer.material.SetFloat("_OffsetFactor", 1);
            o2Renderer.material.SetFloat("_OffsetUnits", m_OffsetUnits);

            // An EffectSun on the owner selects the sun variant: o2 gets the SunSurface2 shader
            // and o1's EffectSun is switched on, otherwise it is switched off; o1 must carry an
            // EffectSun component or this throws.
            hasEffect = owner.GetComponent<EffectSun>() != null;

            if (hasEffect) {
                o2Renderer.material.shader = UnityEngine.Shader.Find("SunSurface2");
            }
            o1.GetComponent<EffectSun>().enabled = hasEffect;

            // Both copies have their shadow texture cleared, so the interior draws without the
            // owner's shadow map.
            o1Renderer.material.SetTexture("shadowTexture", null);
            o2Renderer.material.SetTexture("shadowTexture", null);
        }

        public override void Init(SolarObject solarObject) {
            base.Init(solarObject);
            // The surfaces are set up here only when the owner is found now; a pre-assigned owner
            // waits for Show to call InitSurfaces. The owner must be non-null by the end of Init,
            // since mainColor is copied from it.
            if (owner == null) {
                BaseBody myBody = transform.parent.GetComponent<BaseBody>();
                if (myBody != null) {
                    owner = myBody.GetSurface(myBody.mainSurfaceNames[0]);
                    InitSurfaces();
                }
            }
            mainColor = owner.mainColor;
        }

        public UnityEngine.Vector2 LocalPointToScreenCentered(UnityEngine.Vector3 w) {
            // The local point is placed in world space with the object's double-precision
            // position, then projected relative to the viewer into centered screen coordinates.
            var worldPosition = MathEx.TransformPoint((Vector3D)w, solarObject.position, (QuaternionD)transform.rotation, (Vector3D)transform.lossyScale);
            return MathEx.WorldToScreenCenteredPoint(worldPosition - SkyCoreBase.Viewer.Position, SkyCoreBase.Viewer.Rotation, SkyCoreBase.Viewer.Tan).ToVector3();
        }

        public Vector3D TransformPoint(UnityEngine.Vector3 w) {
            return MathEx.TransformPoint((Vector3D)w, solarObject.position, (QuaternionD)transform.rotation, (Vector3D)transform.lossyScale);
        }

        public Vector3D InverseTransformPoint(UnityEngine.Vector3 w) {
            return MathEx.InverseTransformPoint((Vector3D)w, solarObject.position, (QuaternionD)transform.rotation, (Vector3D)transform.lossyScale);
        }

        protected override void Show() {
            // When the surface is already active and no rotation is running, only completion is
            // reported. Otherwise it is activated, its materials are copied again and both
            // animations start.
            if (gameObject.activeSelf && !rotAnim.Processing) {
                OnShowDone();
            } else {
                gameObject.SetActive(true);
                shown = true;
                InitSurfaces();
                // o2 turns from its current local rotation to angle degrees about Y (100 by
                // default) over animationTime seconds. Because it starts from the current
                // rotation, reversing a running Hide does not jump.
                rotAnim.StartAnimation(
                    UnityEngine.Quaternion.Euler(0, angle, 0),
                    o2.transform.localRotation,
                    Curve.NonLinear,
                    animationTime
                );
                UnityEngine.Vector3 from, to;
                var fromVec = -solarObject.realPosition;
                from = fromVec.normalized.ToVector3();
                to = (SkyCoreBase.Viewer.Position - solarObject.position).normalized.ToVector3();
                // A light animation that is still running restarts from its current value;
                // otherwise it starts at the sun direction (the negated, normalized object
                // position) and heads toward the viewer. Either way it takes half the rotation
                // time.
                if (posAnim.Processing) {
                    posAnim.StartAnimation(
                        to,
                        posAnim.Update(UnityEngine.Time.deltaTime),
                        Curve.NonLinear,
                        animationTime / 2
                    );
                } else {
                    posAnim.StartAnimation(
                        to,
                        from,
                        Curve.NonLinear,
                        animationTime / 2
                    );
                }

                // Completion is tied to the rotation, which is the longer of the two animations.
                rotAnim.OnFinish = () => { OnShowDone(); };

                UpdateTransformation();
            }
        }

        protected override void Hide() {
            if (!gameObject.activeSelf && !rotAnim.Processing) {
                OnHideDone();
            } else {
                // Clearing shown stops UpdateMaterial from retargeting the light to the viewer, so
                // it can travel back toward the sun; OnHideDone deactivates the object once o2 is
                // back at 0 degrees.
                shown = false;
                rotAnim.StartAnimation(
                    UnityEngine.Quaternion.Euler(0, 0, 0),
                    o2.transform.localRotation,
                    Curve.NonLinear,
                    animationTime
                );
                var fromVec = -solarObject.realPosition;
                var from = fromVec.normalized.ToVector3();
                posAnim.StartAnimation(from,
                    posAnim.Update(UnityEngine.Time.deltaTime),
                    Curve.NonLinear,
                    animationTime / 2);
                rotAnim.OnFinish = (OnHideDone);
            }
        }

        protected override void UpdateMaterial() {
            // The selected object uses its minimum allowed pixel size instead of its current one.
            // Dividing by screen height gives _Scale, e.g. 540 pixels on a 1080-pixel screen gives
            // 0.5.
            double pixelSize = SkyCoreBase.SelectedObject == solarObject ? solarObject.MinAllowablePixelSize : SkyCoreBase.Viewer.PixelSize(solarObject);

            UnityEngine.Color color = mainColor;
            color.a *= opacity;

            // The shared infoFade dims only interiors of objects other than the info screen's
            // current one.
            if (InfoState.skyObject != solarObject)
            {
                color.a *= infoFade;
            }

            // While shown, the light target follows the viewer every frame, because the viewer can
            // move during and after the animation.
            if (shown) {
                posAnim.target = (SkyCoreBase.Viewer.Position - solarObject.position).normalized.ToVector3();
            }

            var lightDirWS = posAnim.Update(UnityEngine.Time.deltaTime);

            // Every child renderer gets the same color and scale, with the light direction
            // converted into that renderer's own local space.
            foreach (var r in GetComponentsInChildren<UnityEngine.MeshRenderer>()) {
                var locallightDir = r.gameObject.transform.InverseTransformDirection(lightDirWS);

                foreach (var m in r.sharedMaterials) {
                    m.SetFloat("_Scale", (float)pixelSize / UnityEngine.Screen.height);
                    m.SetColor("_Color", color);
                    m.SetVector("_LightDir", locallightDir);
                }
            }
        }

        protected override void Update() {
            base.Update();
            // The rotation advances here, after base.Update has already run UpdateTransformation
            // with the previous frame's rotation.
            o2.transform.localRotation = rotAnim.Update(UnityEngine.Time.deltaTime);
            UpdateMaterial();
        }

        /// <summary>
        /// -1 means not loading. LoadResources sets it to 0, and each of the two meshes and the
        /// texture adds one, so 3 means ready.
        /// </summary>
        int countLoaded = -1;
        public override bool IsReady {
            get {
                return countLoaded == 3;
            }
        }

        public override void LoadResources() {
            // A load starts only from the unloaded state, so repeated calls do not enqueue the
            // same requests again.
            if (countLoaded < 0) {
                countLoaded = 0;

                string pathPrefix = PathManager.InteriorSurfacePathPrefix();

                ResourceSourceType type = PathManager.UseStreamingAssets() ? ResourceSourceType.StreamingAssets : ResourceSourceType.AssetBundle;

                Action<LodResource<UnityEngine.Mesh>> meshLoadedCallback = (meshRes) => {
                    // A callback that arrives after UnloadResources reset the counter to -1 is
                    // ignored, as is a null result.
                    if (countLoaded < 0 || meshRes == null) {
                        return;
                    }

                    mesh1 = meshRes;
                    o1.GetComponent<UnityEngine.MeshFilter>().mesh = meshRes.Asset;
                    countLoaded++;
                };

                var loadWork = LodResourceLoader.MainLoader.EnqueueLoadMeshAsync(Path.Combine(pathPrefix, Path.Combine("Interiors",solarObject.name + "0")),
                    null, meshLoadedCallback, type, null);
                // When the loader has already finished, the callback is run here directly with the
                // loaded resource.
                if (loadWork.IsCompleted) meshLoadedCallback(loadWork.LoadedResource);

                 // The variable is reused for the second mesh; the first lambda stays bound to the
                 // first request.
                 meshLoadedCallback = (meshRes) => {
                    if (countLoaded < 0 || meshRes == null) {
                        return;
                    }
                    mesh2 = meshRes;
                    o2.GetComponent<UnityEngine.MeshFilter>().mesh = meshRes.Asset;
                    countLoaded++;
                };

                 loadWork = LodResourceLoader.MainLoader.EnqueueLoadMeshAsync(Path.Combine(pathPrefix, Path.Combine("Interiors",solarObject.name + "1")),
                    null, meshLoadedCallback, type, null);
                if (loadWork.IsCompleted) meshLoadedCallback(loadWork.LoadedResource);
                

                // The one texture fills material slot 1 of both renderers and slot 2 of o1 when
                // that exists, so both renderers need at least two materials.
                Action<LodResource<UnityEngine.Texture>> texLoadedCallback = (textureRes) => {
                    if (countLoaded < 0 || textureRes == null) {
                        return;
                    }

                    tex1 = textureRes;
                    o1Renderer.materials[1].mainTexture = textureRes.Asset;
                    o2Renderer.materials[1].mainTexture = textureRes.Asset;
                    if (o1Renderer.materials.Length > 2) {
                        o1Renderer.materials[2].mainTexture = textureRes.Asset;
                    }
                    countLoaded++;
                };

                // The texture comes from prefix/Interiors/Textures/<name>, and the meshes from
                // Interiors/<name>0 and Interiors/<name>1.
                var  texLoadWork = LodResourceLoader.MainLoader.LoadTextureAsync(Path.Combine(pathPrefix, Path.Combine("Interiors/Textures",solarObject.name)), null, (texLoadedCallback), type, null);
                if (texLoadWork.IsCompleted) texLoadedCallback(texLoadWork.LoadedResource);
            }
        }

        public override void UnloadResources() {
            // Resetting to -1 turns late callbacks into no-ops and lets the next LoadResources
            // start over.
            countLoaded = -1;
            mesh1 = null;
            mesh2 = null;
            tex1 = null;
            tex2 = null;
        }

        /// <summary>
        /// The supplied matrix is ignored; each child renderer's matrix is computed from its own
        /// transform.
        /// </summary>
        public override void UpdateTransformation(UnityEngine.Matrix4x4 mvp) {
            UpdateTransformation();
        }

        protected override void UpdateTransformation() {

            // The Y angle becomes a negated fraction of a turn, e.g. 90 degrees gives an offset of
            // -0.25 on o2's main texture.
            var rotY = o2.transform.localRotation.eulerAngles.y / -360;
            o2Renderer.materials[0].mainTextureOffset = new UnityEngine.Vector2(rotY, 0);

            if (hasEffect) {
                float DetailSpeed = 0.3f;
                var time = UnityEngine.Time.timeSinceLevelLoad * DetailSpeed / 20;
                // IEEERemainder(time, 1) keeps the offset within -0.5..0.5, e.g. a time of 0.7
                // gives -0.3. The L and R detail textures scroll in opposite directions.
                var DetailOffset = (float)(Math.IEEERemainder(time, 1));
                o2Renderer.materials[0].SetTextureOffset("_DetailLTex", new UnityEngine.Vector2(rotY + DetailOffset, 0));
                o2Renderer.materials[0].SetTextureOffset("_DetailRTex", new UnityEngine.Vector2(rotY - DetailOffset, 0));
                o1Renderer.materials[0].SetTextureOffset("_DetailLTex", new UnityEngine.Vector2(DetailOffset, 0));
                o1Renderer.materials[0].SetTextureOffset("_DetailRTex", new UnityEngine.Vector2(-DetailOffset, 0));
            }
            float cloudsSpeed = 0.07f;

            // Uses the same timing as CloudsSurface.UpdateMaterial (0.07 per 20 seconds), so the
            // interior cloud offsets match the outer surface's, and o2 adds its rotation offset.
            var time2 = UnityEngine.Time.timeSinceLevelLoad * cloudsSpeed / 20;
            var cloudsOffset = (float)(Math.IEEERemainder(time2, 1));
            o2Renderer.materials[0].SetTextureOffset("_CloudsTex", new UnityEngine.Vector2(rotY + cloudsOffset, 0));
            o1Renderer.materials[0].SetTextureOffset("_CloudsTex", new UnityEngine.Vector2(cloudsOffset, 0));

            foreach (var r in GetComponentsInChildren<UnityEngine.MeshRenderer>()) {
                // mvp1 is recomputed for each renderer from its own transform and written to all
                // of that renderer's materials.
                BaseBody.CalculateMatrix(ref mvp1, solarObject, r.gameObject.transform, Vector3D.zero);
                foreach (var m in r.materials) m.SetMatrix("mvp1", mvp1);
            }
        }
    }
}
