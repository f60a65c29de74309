/*
 * Shows a satellite as a loaded 3D model. Init chooses the model folder, Load and Unload drive the
 * prefab loader, and LoadingComplete sets the layer, clears rotations and applies the transform
 * and material. Once the loader is ready, Update refreshes the light direction and colour every
 * frame. The colour is kept in a field, so a call to UpdateColor made before loading takes effect
 * when loading ends.
 */
using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky
{
    public class SatelliteModelSurface : SatelliteSurface
    {
        public PrefabResourceLoaderObject prefabLoader;

        SatelliteObject satelliteDBObject;
        Color color;
        
        public void Init(Satellite satelliteObject, Transform parent)
        {
            base.Init(satelliteObject, parent);


            satelliteDBObject = ObjectsDB.GetSatellite(satelliteObject.id);

            prefabLoader.LoadingComplete = LoadingComplete;


            //указываем полный путь
            var path = PathManager.SatelliteModelPathPrefix();
            prefabLoader.sourceType = PathManager.UseStreamingAssets() ? ResourceSourceType.StreamingAssets : ResourceSourceType.Resources;


            // The Default model is used when the satellite has no database entry, when its
            // modelTag is null or empty, or when Unlocker.LoadDefaultAssets() returns true.
            bool isDefault = satelliteDBObject == null
                             || string.IsNullOrEmpty(satelliteDBObject.modelTag)
                             || Unlocker.LoadDefaultAssets();

            // The final path nests as prefix, then the previous sourcePath, then the model folder.
            prefabLoader.sourcePath = System.IO.Path.Combine(path, System.IO.Path.Combine(prefabLoader.sourcePath, isDefault ? "Default" : satelliteDBObject.modelTag));
        }

        public float PixelSize
        {
            get 
            {
                double distance = (satelliteObject.position - SkyCoreBase.Viewer.Position).magnitude;
                // This is the tangent of half the viewer's target FOV for this satellite,
                // converted from degrees to radians.
                double tanHalfFov = Math.Tan(SkyCoreBase.Viewer.TargetFov(satelliteObject) / 2 * MathEx.Deg2Rad);

                return SkyUtils.PixelSizeByRadius(SkyCoreBase.Viewer.Height, tanHalfFov, satelliteObject.SurfaceRadius, distance);
            }
        }
       
        public override void UpdateTransformation()
        {
            //тяга спутника
            QuaternionD satelliteBaseRotation = satelliteDBObject != null ? satelliteDBObject.baseRotation : QuaternionD.identity;
           
            // This is the body's rotation at the current JD followed by the satellite's base
            // rotation, which is identity when there is no database entry.
            var rotation = satelliteObject.baseObject.GetLocalRotation(TimeManager.Instance.JD) * satelliteBaseRotation;

            transform.localRotation = (Quaternion)rotation;
            transform.localScale = Vector3.one * (float)satelliteObject.SurfaceRadius;

            base.UpdateTransformation();
        }

        protected override void Update()
        {
            base.Update();

            if (prefabLoader.IsReady)
                UpdateMaterial();
        }

        public void Load()
        {
            prefabLoader.LoadResources();
        }

        public void Unload()
        {
            prefabLoader.UnloadResources();
        }

        /// <summary>
        /// Resetting every child's rotation leaves the orientation to UpdateTransformation, which
        /// is applied right after, together with the material.
        /// </summary>
        public void LoadingComplete(int lod)
        {
            //устанавливаем лэйер
            prefabLoader.lodGameObject.SetLayerRecursively(this.gameObject.layer);

           
            //загруженная модель и все вложенные объекты должны обнуляться
            prefabLoader.lodGameObject.transform.UpdateTransformRecursively(x => { x.rotation = Quaternion.identity; });

            //обновим трансформации
            UpdateTransformation();

            //обновим материал
            UpdateMaterial();
		}

        private void UpdateMaterial() 
        {
            // The light vector points from the satellite toward the origin of its realPosition
            // coordinates, and it is turned into the model's local space before being written to
            // every material's _LightDir.
            Vector3D light = -satelliteObject.realPosition;
            light = light.normalized;

            Vector3 invertLight = transform.InverseTransformDirection((Vector3)light);

            prefabLoader.lodGameObject.transform.UpdateMaterialRecursively(x => 
            {
                x.SetVector("_LightDir", invertLight);
            });

            UpdateColor(this.color);
        }

        public override void UpdateColor(Color color) 
        {
            this.color = color;

            // Before loading finishes, only the colour is stored; UpdateMaterial reapplies it
            // later.
            if (!prefabLoader.IsReady)
                return;

            prefabLoader.lodGameObject.transform.UpdateMaterialRecursively(x => 
            { 
                x.SetColor("_Color", color); 
            });
		}

        public override bool IsReady { get { return prefabLoader.IsReady; } }
    }
}
