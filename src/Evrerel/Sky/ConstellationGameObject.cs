/*
 * Places a constellation in the sky around the navigator and fades its mesh picture in and out.
 * Create stores the constellation and calls UpdatePosition, which puts this object on the
 * constellation's direction and places the child image relative to it. UpdateParameters works out
 * alpha and brightness each time it is called, then calls SetImageState, which starts an
 * asynchronous mesh load or drops the mesh. The loaded mesh arrives through the ImageLodMesh
 * setter, which hides the image's colour until the next UpdateParameters sets it.
 */
using System;
using System.IO;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public class ConstellationGameObject : SkyGameObject
    {
        /// <summary>
        /// Base factor for the image scale; a constellation scale of 2 gives a local scale of 20
        /// with the default 10.
        /// </summary>
        public static float MagicScaleMultiplyier = 10;
        protected Constellation constellation;
        public GameObject image;
        public MeshFilter imageMeshFilter;
        public MeshRenderer imageMeshRenderer;
        LodResource<Mesh> imageLodMesh;
        /// <summary>
        /// True from the start of a load until the ImageLodMesh setter runs; a load callback that
        /// finds it false drops its result.
        /// </summary>
        public bool imageLodLoading;
        /// <summary>
        /// Set when a load returns no mesh; nothing in this class clears it, so no further load is
        /// tried.
        /// </summary>
        bool imageLodError;
        
        /// <summary>
        /// Fade factor in 0..1 that UpdateParameters moves toward 0 or 1 and multiplies into the
        /// brightness.
        /// </summary>
        float alpha;

        public override SkyObject SkyObject
        {
            get
            {
                return constellation;
            }
        }

        public virtual void Create(Constellation constellation)
        {
            this.constellation = constellation;
            name = constellation.name;
            UpdatePosition();
        }


        #region Mono events

        private void OnDisable()
        {
            // Resetting alpha makes the constellation fade in from zero when it is enabled again.
            alpha = 0f;
            constellation.brightness = 0f;
        }

        private void Update()
        {
            // Only the position follows the navigator each frame; the rotation and the image
            // placement change only in UpdatePosition.
            transform.localPosition = (Vector3)(constellation.direction * Constellation.MagicDistance + SkyCoreBase.NavigatorPosition);
        }
        #endregion

        public void UpdatePosition()
        {
            // These are unit vectors along the two directions, not rotations.
            var q1 = QuaternionD.LookRotation(constellation.direction) * Vector3D.forward;
            var q2 = QuaternionD.LookRotation(constellation.imageDirection) * Vector3D.forward;
            var np = SkyCoreBase.NavigatorPosition;
            var tp1 = q1 * Constellation.MagicDistance + np;
            var rot1 = Quaternion.AngleAxis(constellation.angle, (Vector3)constellation.direction) *
                            Quaternion.LookRotation((Vector3)constellation.direction);
            var rot2 = Quaternion.AngleAxis(constellation.angle, (Vector3)constellation.imageDirection) *
                            Quaternion.LookRotation((Vector3)constellation.imageDirection);
            transform.localPosition = (Vector3)tp1;
            transform.localRotation = rot1;
            var tp2 = q2 * Constellation.MagicDistance + np;
            // The image offset and rotation are turned into this object's own frame, because the
            // image is placed relative to it.
            image.transform.localPosition = Quaternion.Inverse(rot1) * (Vector3)(tp2 - tp1);
            image.transform.localScale = Vector3.one * MagicScaleMultiplyier * constellation.scale;
            image.transform.localRotation = Quaternion.Inverse(rot1) * rot2;
        }

        public virtual void SetImageState(bool value)
        {
            if(value)
            {
                if (imageLodMesh == null && !imageLodLoading && !imageLodError)
                {
                    imageLodLoading = true;
                    Action<LodResource<Mesh>> meshLoadCompletedAction = (meshRes) =>
                    {
                        if (!imageLodLoading)
                        {
                            return;
                        }
                        else if (meshRes == null)
                        {
                            imageLodError = true;
                            return;
                        }
                        // Going through the setter clears imageLodLoading and shows the image.
                        ImageLodMesh = meshRes;
                    };
                    var loadWork = LodResourceLoader.MainLoader.EnqueueLoadMeshAsync(
                        Path.Combine("Constellations", constellation.model),
                        onLoadCompleted: meshLoadCompletedAction,
                        sourceType: ResourceSourceType.UnityResource
                        );
                    // A load that is already finished on return is applied at once; if the
                    // callback also runs, the setter ignores the repeated value.
                    if (loadWork.IsCompleted)
                    {
                        meshLoadCompletedAction(loadWork.LoadedResource);
                    }
                }
            }
            else
            {
                ImageLodMesh = null;
            }
        }

        public virtual LodResource<Mesh> ImageLodMesh
        {
            get { return imageLodMesh; }
            set
            {
                // An identical value returns early, so repeated assignments do not reset the
                // colour or the loading flag.
                if(value == imageLodMesh)
                {
                    return;
                }

                imageLodMesh = value;
                imageLodLoading = false;
                imageMeshFilter.mesh = value == null ? null : value.Asset;
                // The image stays invisible until UpdateParameters sets "_Color" from the
                // brightness.
                imageMeshRenderer.material.color = Color.clear;
                image.SetActive(value != null);
            }
        }

        public void SetLodMesh(LodResource<Mesh> lodMesh, float alpha)
        {
            ImageLodMesh = lodMesh;
            this.alpha = alpha;
        }

        public virtual void UpdateParameters(bool targetVisible, Color imageColor)
        {
            if (targetVisible && imageLodMesh == null)
            {
                // While the mesh is still loading, alpha is held at 0, so the fade-in starts only
                // once the mesh exists.
                alpha = 0f;
            }
            else
            {
                Evrerel.MathLib.MathEx.go_to(ref alpha, targetVisible ? 1 : 0, Mathf.Max(0.05f, Time.deltaTime));
            }

            var mb = constellation.ScaleBrightness(SkyCoreBase.Viewer.UniversalFieldOfView);
            float ifd = InfoState.infoFade;
            if (ifd < 1f && InfoState.skyObject == constellation)
            {
                // While this constellation is selected and the info fade is under 1, brightness is
                // blended toward full; for example mb 0.2 and ifd 0.5 give 0.6.
                mb = mb * ifd + 1f - ifd;
            }
            else
            {
                // Any other constellation is dimmed much faster; ifd 0.5 gives a factor of 0.0625.
                mb *= Mathf.Pow(ifd, 4f);
            }
            constellation.brightness = alpha * mb;

            // The mesh stays loaded while a fade-out is still visible and is dropped once
            // brightness reaches 0.
            SetImageState(targetVisible || constellation.brightness > 0f);

            if (image.activeSelf)
            {
                imageColor.a = imageColor.a * constellation.brightness;
                imageMeshRenderer.material.SetColor("_Color", imageColor);
            }
        }
    }
}
