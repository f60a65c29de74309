/*
 * Draws one deep-space object as a point sprite that keeps a fixed pixel size, plus an optional
 * mesh body whose opacity is animated. Start places the object on the unit sphere, sizes it by its
 * angular dimension, subscribes to style changes and calls LoadResources; an override that
 * finishes loading calls ResourcesLoaded to fade the body in. Update advances the opacity
 * animation, rescales the point and pushes a matrix to its material. UpdateColor applies alpha to
 * both renderers and switches the point on or off. ShowVisibily lets a caller request a fade-out
 * and learn whether the body has settled.
 */
using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    /// <summary>
    /// Deep space object representation     
    /// </summary>
	public class DeepSpaceGameObject : SkyGameObject
    {
		// Object
		[HideInInspector]
		public DeepSpaceObject dso;
		// Objects color
		public Color color;

		// Current body transparency
		protected float bodyOpacity = 0;
        // Animation for object visibility
		protected AnimatedFloat opacityAnimation = new AnimatedFloat();

        // Speed of point transition
        public float fadePointColorRate = 4;
        // Speed of body transition
        public float fadeColorRate = 4;
	
        // Point game object
        public GameObject point;
        // Mesh
        public MeshFilter pointMeshFilter;

		private Renderer pointRenderer;
		/// <summary>
		/// Null when this object has no Renderer of its own; Update and UpdateColor then handle the
		/// point alone.
		/// </summary>
		protected Renderer meshRenderer;
        /// <summary>
        /// Refilled every frame by SkyCoreBase.UpdateMatrix, and handed to the point material only
        /// in high-quality projection mode.
        /// </summary>
        protected Matrix4x4 mvp1 = Matrix4x4.identity;

        public override SkyObject SkyObject
        {
            get { return dso; }
        }

        // Position and rotate object
        protected virtual void Start()
        {
            var position = dso.position;
            // Only the direction is kept, so every object sits at unit distance from the origin.
            transform.localPosition = ((Vector3)position).normalized;
            // The tangent of the angular dimension gives the object's size at unit distance; for
            // example, a dimension of 1° gives a scale of about 0.01746.
            transform.localScale = Vector3.one * Mathf.Tan(dso.dimension * Mathf.Deg2Rad);
            transform.localRotation = Mathfx.Conjugate(Quaternion.AngleAxis(dso.angle, new Vector3(dso.axisX, dso.axisY, dso.axisZ)));
            point.transform.rotation = Quaternion.LookRotation(dso.position, Vector3.up);

            bodyOpacity = 0;
            // A zero-length animation toward 0, so the body stays hidden until ResourcesLoaded
            // starts the 0.5 s fade to 1.
            opacityAnimation.StartAnimation(0, bodyOpacity, Curve.Linear, 0);

            meshRenderer = GetComponent<Renderer>();
            pointRenderer = point.GetComponent<Renderer>();
	        
            VisualState.OnStyleChanged += ModeChanged;
            // Called once directly so that color is set before any style change event arrives.
            ModeChanged();
            LoadResources();
        }

		// Update point scale, transform and color
		protected virtual void Update()
		{
		    if (opacityAnimation.Processing)
		        bodyOpacity = opacityAnimation.Update(Time.deltaTime);

		    if (point.activeSelf)
		    {
		        float size = SkyUtils.RadiusByPixelSize(
		            SkyCoreBase.Viewer.Height,
                    SkyCoreBase.Viewer.Tan,
		            1, dso.MinPixelSize);
		        // Dividing by the parent's scale keeps the point's world size equal to the
		        // pixel-derived radius, whatever the object's dimension.
		        point.transform.localScale = Vector3.one * size / transform.localScale.x;

		        SkyCoreBase.UpdateMatrix(ref mvp1, 
                    Vector3D.zero, 
                    point.transform.localToWorldMatrix, 
                    0.5, 1.0);

                UpdateTransform(pointRenderer);

                // With no mesh renderer, nothing else in this class sets the point color, so it is
                // set here each frame at full point alpha.
                if (meshRenderer == null) // No mesh object  
                    UpdateColor(color, 1, 0);
            }
		}

        protected void UpdateTransform(Renderer r)
        {
            if (SkyCoreBase.ProjectionHighQuality)
                r.material.SetMatrix("mvp1", mvp1);

        }

        // Update object color 
        // pointAlpha - transparency of light point
        // bodyAlpha - transparency of dimensional mesh
        public virtual void UpdateColor(Color color, float pointAlpha, float bodyAlpha)
        {
            // Objects that are not busy have both alphas scaled by the global info fade; a busy
            // object keeps the alphas it was given.
            if (!SkyCoreBase.IsBusy(dso))
            {
                float infoFade = InfoState.infoFade;
                bodyAlpha *= infoFade;
                pointAlpha *= infoFade;
            }

            if (point.activeSelf)
            {
                color.a = pointAlpha;
                pointRenderer.material.SetColor("_Color", color);
            }

            if (meshRenderer != null)
            {
                color.a = bodyAlpha;
                meshRenderer.material.SetColor("_Color", color);
            }

            // An alpha of exactly 0 deactivates the point, which also skips the point branch of
            // Update. Any nonzero alpha reactivates it.
            if (pointAlpha == 0 && point.gameObject.activeSelf)
                point.gameObject.SetActive(false);

            if (pointAlpha != 0 && !point.gameObject.activeSelf)
                point.gameObject.SetActive(true);
        }

        private void ModeChanged()
        {
            color = VisualState.GetColorByKey("object");
        }

        protected virtual void LoadResources()
        {
        }

        protected virtual void ResourcesLoaded()
        {
            opacityAnimation.StartAnimation(1, bodyOpacity, Curve.Linear, 0.5f);
        }

        public virtual bool ShowVisibily(bool value)
        {
            // An animation already running is retargeted rather than restarted, and false tells
            // the caller the state has not settled.
            if (opacityAnimation.Processing)
            {
                opacityAnimation.target = value ? 1 : 0;
                return false;
            }
            else
            {
                // Returns true when showing is requested, or when the body is already at zero
                // opacity and no fade is needed.
                if (!value && bodyOpacity != 0)
                {
                    opacityAnimation.StartAnimation(0, bodyOpacity, Curve.Linear, 0.5f);
                    return false;
                }
                else return true;
            }
        }

        public virtual void Rotate(QuaternionD rotation)
        {
            transform.rotation = rotation;
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the style event from calling ModeChanged on a destroyed object.
            VisualState.OnStyleChanged -= ModeChanged;
        }
    }
}
