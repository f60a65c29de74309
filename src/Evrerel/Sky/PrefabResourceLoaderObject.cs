using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Loads a prefab and puts a copy of it under this object. The load completes on the next frame,
	/// as an asynchronous one does.
	/// </summary>
	public class PrefabResourceLoaderObject : BaseResourceLoaderObject {
		public ResourceSourceType sourceType;
		public string sourcePath;
		public GameObject lodGameObject;

		bool pending;

		public override void LoadResources() {
			pending = lodGameObject == null;
		}

		void Update() {
			if (!pending) {
				return;
			}
			pending = false;
			var prefab = Resources.Load(sourcePath) as GameObject;
			if (prefab != null) {
				lodGameObject = (GameObject)Instantiate(prefab);
				lodGameObject.transform.SetParent(transform, false);
				Loaded(0);
			}
		}

		public override void UnloadResources() {
			pending = false;
			IsReady = false;
			if (lodGameObject != null) {
				Destroy(lodGameObject);
				lodGameObject = null;
			}
		}
	}
}
