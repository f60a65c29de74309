using Evrerel.MathLib;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// A surface whose meshes come in a prefab, loaded by its PrefabResourceLoaderObject; the
	/// material values go to every material of the loaded copy.
	/// </summary>
	public class PrefabSurface : BaseLoadingSurface {

		protected PrefabResourceLoaderObject prefabLoader {
			get {
				return loader as PrefabResourceLoaderObject;
			}
		}

		protected override void ConfigureLoader() {
			prefabLoader.LoadingComplete = LoadingComplete;
		}

		void UpdateMaterials(System.Action<Material> update) {
			if (prefabLoader.lodGameObject != null) {
				prefabLoader.lodGameObject.transform.UpdateMaterialRecursively(update);
			}
		}

		protected override void UpdateColors(Color color) {
			UpdateMaterials(m => m.SetColor("_Color", color));
		}

		protected override void UpdateShadowIntensity(float shadow) {
			UpdateMaterials(m => m.SetVector("_ShadowIntensity", new Vector2(shadow, 1 - shadow)));
		}

		protected override void UpdateLightDir(Vector3D light) {
			var local = transform.InverseTransformDirection(light.ToVector3());
			UpdateMaterials(m => m.SetVector("_LightDir", local));
		}

		protected override void UpdateTransformation() {
			UpdateMaterials(m => m.SetMatrix("mvp1", mvp1));
		}
	}
}
