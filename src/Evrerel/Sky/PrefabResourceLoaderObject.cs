using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Loads a prefab and puts a copy of it under this object.
	/// </summary>
	public class PrefabResourceLoaderObject : BaseResourceLoaderObject {
		public ResourceSourceType sourceType;
		public string sourcePath;
		public GameObject lodGameObject;

		public override void LoadResources() {
			if (lodGameObject != null) {
				return;
			}
			var prefab = Resources.Load(sourcePath) as GameObject;
			if (prefab != null) {
				lodGameObject = (GameObject)Instantiate(prefab);
				lodGameObject.transform.SetParent(transform, false);
				Loaded(0);
			}
		}

		public override void UnloadResources() {
			IsReady = false;
			if (lodGameObject != null) {
				Destroy(lodGameObject);
				lodGameObject = null;
			}
		}
	}
}
