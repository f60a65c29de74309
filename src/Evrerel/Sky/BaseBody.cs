/*
 * Base MonoBehaviour for a rendered sky body that owns a set of named surface child objects and
 * keeps their projection matrix, colour and opacity in step with its own. Init must run before the
 * body updates, because it creates the action queue and surface dictionary and instantiates the
 * main surfaces. Setting SurfaceMode works out which surfaces a mode needs and queues enable and
 * disable actions; Update launches that queue once every surface reports ready. Each frame Update
 * also advances the opacity fade and recomputes the matrix passed to every surface. PointBody and
 * SolarBody differ in how they scale and rotate the body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrerel.MathLib;
using Evrerel.Astronomy;
using UnityEngine;

namespace Evrerel.Sky
{
    public abstract class BaseBody : MonoBehaviour
    {

        protected SolarObject solarObject;

        public string[] surfaceNames;
        /// <summary>
        /// Main surfaces are created active in Init; when none are listed, surfaceNames is used
        /// instead.
        /// </summary>
        public string[] mainSurfaceNames;

        protected Dictionary<string, BaseSurface> surfaces;

        protected bool _isVisible;
        private float _opacity;


        /// <summary>
        /// Drives Opacity during fades started through OpacityState.
        /// </summary>
        private AnimatedFloat animatedOpacity = new AnimatedFloat();

        private Color _mainColor;

        public Vector3 shift = Vector3.zero;

        private SurfaceActionQueue actionQueue;
        private string _surfaceMode;
        private bool _baseModeOn;

        /// <summary>
        /// Set by SurfaceMode; Update launches the queue only once this is set and every surface is
        /// ready, then clears it.
        /// </summary>
        private bool queueWaitsToLaunch = false;

        /// <summary>
        /// Raised with the body and the surface name when SurfaceActionFinished runs.
        /// </summary>
        public static Action<BaseBody, string> OnSurfaceChanged;

        /// <summary>
        /// Recomputed in UpdateTransformation and handed to every surface.
        /// </summary>
        protected Matrix4x4 mvp1 = Matrix4x4.identity;

        protected BaseBody()
            : base()
        {
        }

        public virtual void Init(SolarObject solarObject)
        {
            actionQueue = new SurfaceActionQueue(this);
            this.solarObject = solarObject;
            this.surfaces = new Dictionary<string, BaseSurface>();

            // Runs after solarObject and the surface dictionary exist, since it reads the object's
            // name and loops over the surfaces.
            ColorModeChanged();

            if (mainSurfaceNames == null || mainSurfaceNames.Length == 0)
            {
                mainSurfaceNames = surfaceNames;
            }
            foreach (string surfName in mainSurfaceNames)
            {
                this.AddSurface(surfName, true);
            }
            // Unsubscribed again in OnDestroy.
            VisualState.OnStyleChanged += ColorModeChanged;

            SolarOrbit orb = solarObject.baseObject.OrbitByJD(TimeManager.Instance.JD);
            if (orb.orbitType== SolarOrbit.OrbitType.Stationary)
            {
                // Bodies on a stationary orbit are offset upward; UpdateTransformation rotates
                // this offset with the body and scales it by the body's size.
                shift = Vector3.up * 0.25f;
            }
        }

        protected virtual void Start()
        {
            
        }

        public void UpdateSolarObject(SolarObject solarObj)
        {
            this.solarObject = solarObj;
            foreach (BaseSurface surf in surfaces.Values)
            {
                surf.solarObject = solarObj;
            }
        }

        protected virtual void Update()
        {
            TimeLogger.Instance.Start("BaseBody", 300);
            if (animatedOpacity.Processing)
            {
                Opacity = animatedOpacity.Update(Time.deltaTime);
            }
            
            UpdateTransformation();
            if (queueWaitsToLaunch && this.IsReady)
            {
                actionQueue.Launch();
                this.queueWaitsToLaunch = false;
            }
            TimeLogger.Instance.Stop("BaseBody");
        }

        public virtual void UpdateTransformation()
        {
            // Scale is updated first because the matrix below reads localScale and
            // localToWorldMatrix. The shift is multiplied by the scale's magnitude, which for a
            // uniform scale s is s·√3.
            this.UpdateScale();
            CalculateMatrix(ref mvp1, solarObject, transform, (Vector3D)(transform.rotation * shift * transform.localScale.magnitude), true);
            foreach (BaseSurface surf in surfaces.Values)
            {
                surf.UpdateTransformation(mvp1);
            }
        }

        void OnEnable()
        {
            if (solarObject != null)
            {
                UpdateTransformation();
            }
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Writes m1 only when high-quality projection is on; otherwise the previous matrix stays.
        /// The viewer position is offset by the object's position relative to the transform and by
        /// the shift, and the near and far distances come from the object at the current JD.
        /// </summary>
        public static void CalculateMatrix(ref Matrix4x4 m1, SolarObject obj, Transform tr, Vector3D shift, bool withNeighbors = true)
        {
            if (SkyCoreBase.ProjectionHighQuality)
            {
                Vector3D objPos = obj.position - (Vector3D)tr.position;

                double _near, _far;
                obj.GetLocalNearFar(TimeManager.Instance.JD, SkyCoreBase.Viewer, out _near, out _far, withNeighbors);

                SkyCoreBase.UpdateMatrix(ref m1, SkyCoreBase.Viewer.Position - objPos + shift, tr.localToWorldMatrix, _near, _far);
            }
        }

        protected virtual void UpdateScale()
        {
            
        }

        public virtual void UnloadResources()
        {
            foreach (BaseSurface surf in surfaces.Values)
            {
                surf.UnloadResources();
            }
        }

        public virtual void LoadResources()
        {
            foreach (BaseSurface surf in surfaces.Values)
            {
                surf.LoadResources();
            }
        }

        /// <summary>
        /// True only when every surface is ready, and also true when there are no surfaces.
        /// </summary>
        public virtual bool IsReady
        {
            get
            {
                foreach (BaseSurface surf in surfaces.Values)
                {
                    if (!surf.IsReady)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                this._isVisible = value;
            }
        }

        public virtual bool OpacityState
        {
            get
            {
                return animatedOpacity.Current != 0f;
            }
            set
            {
                // If a fade is running, only its target changes and the fade carries on; otherwise
                // a new fade starts from the current Opacity with 0.5 as its last argument, or
                // 0.05 while InfoState.IsAnimating.
                float targ = value ? 1.0f: 0.0f;
                if (animatedOpacity.Processing)
                {
                    animatedOpacity.target = targ;
                }
                else
                {
                    animatedOpacity.StartAnimation(targ, Opacity, Curve.NonLinear, !InfoState.IsAnimating ? 0.5f : 0.05f); 
                }
            }
        }

        public float Opacity
        {
            get
            {
                return _opacity;
            }
            protected set
            {
                // Surfaces are only touched when the value actually changes.
                if (this._opacity != value)
                {
                    this._opacity = value;
                    foreach (BaseSurface surf in surfaces.Values)
                    {
                        surf.opacity = this._opacity;
                    }
                }
            }
        }

        private void ColorModeChanged()
        {
            this._mainColor = VisualState.GetColorByKey("objectColor" + solarObject.name, "objectColorDefault");
            foreach (BaseSurface surf in surfaces.Values)
            {
                surf.mainColor = _mainColor;
            }
        }

        void OnDestroy()
        {
           VisualState.OnStyleChanged -= ColorModeChanged;
        }

        public bool HasSurface(string surfaceName)
        {
            // A key that maps to null counts as absent.
            return surfaces.ContainsKey(surfaceName) && surfaces[surfaceName] != null;
        }

        // return surface with given name, if it does not exist an KeyNotFoundException wil be thrown
        public BaseSurface GetSurface(string surfaceName)
        {
            return surfaces[surfaceName];
        }

        // retrurns surface enabled state
        public bool SurfaceEnabled(string surfaceName)
        {
            return surfaces[surfaceName].gameObject.activeSelf;
        }

        public bool IsMainSurface(string surfaceName)
        {
            // "Interior" counts as a main surface even when it is not listed.
            return mainSurfaceNames.Contains(surfaceName) || surfaceName == "Interior";
        }


        // create surface with given name
        public void AddSurface(string surfaceName, bool active)
        {
            // The new surface is parented with an identity local transform, so it shares the
            // body's position, rotation and scale.
            GameObject surfPref = SurfaceLoader.Instance.GetSurfacePrefab(surfaceName);
            GameObject surface = (GameObject)Instantiate(surfPref);
            surface.transform.parent = transform;
            surface.transform.localPosition = Vector3.zero;
            surface.transform.localScale = Vector3.one;
            surface.transform.localRotation = Quaternion.identity;
            
            BaseSurface script = surface.GetComponent<BaseSurface>();
            script.Init(solarObject);
            
            surfaces[surfaceName] = script;
            surfaces[surfaceName].gameObject.SetActive(active);
            // Copies the body's current colour and opacity so the new surface matches its siblings
            // right away.
            script.mainColor = this._mainColor;
            script.opacity = this._opacity;
        }

        // immediately remove surface with given name
        public void RemoveSurface(string surfaceName)
        {
            Debug.Log("Remove surface " + surfaceName);
            // Throws KeyNotFoundException for an unknown name; the entry is removed from the
            // dictionary before the object is destroyed.
            BaseSurface surface = surfaces[surfaceName];
            surfaces.Remove(surfaceName);
            Destroy(surface.gameObject);
        }

        // mark surface for enabling
        public void EnableSurface(string surfaceName, bool immediate)
        {
            // A missing surface is first created inactive; immediate requests launch it now, and
            // others wait in the queue until Update launches it.
            if (!HasSurface(surfaceName))
            {
                AddSurface(surfaceName, false);
            }
            if (immediate)
    		{
	            surfaces[surfaceName].Launch(true);
    		}
		    else
		    {
                SurfaceAction act = new SurfaceAction(surfaceName, true);
                actionQueue.Enqueue(act);
	    	}
    	}

        // mark surface for disabling
        public void DisableSurface(string surfaceName, bool immediate)
		{
            // Disabling an unknown surface does nothing.
            if (!HasSurface(surfaceName))
            {
                return;
            }
    		if (immediate)
		    {
    			surfaces[surfaceName].Launch(false);
    		}
		    else
		    {
                SurfaceAction act = new SurfaceAction(surfaceName, false);
                actionQueue.Enqueue(act);
            }
		}

        public string SurfaceMode
        {
            get
            {
                return _surfaceMode;
            }
            set
            {
                Debug.Log("Turn Mode " + value + " for " + solarObject.name);
                _surfaceMode = value;
                actionQueue.UpdatePriority();
                string mode = value;
                // An empty mode turns base mode on, in which a surface is removed once its close
                // action finishes; any mode that is not a key, including the empty one, falls back
                // to the BaseMode settings.
                _baseModeOn = (mode == string.Empty);
                if (!SurfaceLoader.Instance.surfaceModes.ContainsKey(mode))
                {
                    mode = "BaseMode";
                }
                List<string> settings = SurfaceLoader.Instance.surfaceModes[mode];
                List<string> toTurnOn = new List<string>();
                for (int i = 0; i < settings.Count; i++)
                {
                    // The "Main" entry expands to all main surface names.
                    if (settings[i] == "Main")
                    {
                        foreach (string main in mainSurfaceNames)
                        {
                            toTurnOn.Add(main);
                        }
                    }else
                    {
                        toTurnOn.Add(settings[i]);
                    }
                }

                // turn off surfaces which are enbable but not in toTurnOn
                foreach (string surface in surfaces.Keys)
                {
                    if (!toTurnOn.Contains(surface))
                    {
                        // Non-immediate disabling only queues an action, so the dictionary is not
                        // changed while its keys are enumerated.
                        DisableSurface(surface, false);
                    }
                }
                // turn on/ add to queue all surfaces in toTurnOn
                foreach (string surface in toTurnOn)
                {
                    // This may add new surfaces to the dictionary, which is allowed here because
                    // the loop enumerates toTurnOn.
                    EnableSurface(surface, false);
                }
                // The queue is not launched here; Update launches it once all surfaces, including
                // those just added, are ready.
                actionQueue.Optimize(0);
                queueWaitsToLaunch = true;
                Debug.Log("Surface mode changed: " + actionQueue.Description);
            }
        }

        public void SurfaceActionFinished(SurfaceAction surfaceAction)
        {
            if (OnSurfaceChanged != null)
            {
                OnSurfaceChanged(this, surfaceAction.SurfaceName);
            }
            // In base mode a finished close action destroys the surface instead of leaving it
            // inactive.
            if (_baseModeOn && !surfaceAction.Open)
            {
                RemoveSurface(surfaceAction.SurfaceName);
            }
        }


        
    }

    public class PointBody :BaseBody
    {
        /// <summary>
        /// Caches the viewer's surface radius per solar object under a fixed second key of 0.
        /// </summary>
        private Cache<SolarObject, int, float> _scaleCached = new Cache<SolarObject, int, float>(
                 (x, _) => (float)SkyCoreBase.Viewer.SurfaceRadius(x));
        protected override void UpdateScale()
        {
            // The scale is written only when the cache reports a new value, and never for comets,
            // which keep their current scale.
            if (_scaleCached.IsNew(solarObject, 0) && solarObject.type != SkyObjectType.Comet)
            {
                transform.localScale = Vector3.one * _scaleCached.CachedData(solarObject, 0);
            }
        }
        
    }

    public class SolarBody : BaseBody
    {

        /// <summary>
        /// While visible, every surface's resources are loaded each frame after the base update.
        /// </summary>
        protected override void Update()
        {
            base.Update();
            if (!IsVisible)
            {
                return;
            }
            LoadResources();
        }

        protected override void UpdateScale()
        {
            // Unlike PointBody, the scale is recomputed every frame without caching.
            transform.localScale = Vector3.one * (float)SkyCoreBase.Viewer.SurfaceRadius(solarObject);
        }

        public override void UpdateTransformation()
        {
            // Rotation is set before the base call, so the matrix is built from the rotation at
            // the current JD.
            transform.localRotation = (Quaternion)solarObject.baseObject.GetLocalRotation(TimeManager.Instance.JD);
            base.UpdateTransformation();
        }
    }
}
