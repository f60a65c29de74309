/*
 * Puts a mesh and texture from the shared loader's already-completed works on the MeshFilter and
 * MeshRenderer beside it, and reports Loaded(0) once both are there; unloading clears both and
 * IsReady.
 */
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Loads a surface's mesh and texture into the MeshFilter and MeshRenderer beside it.
	/// </summary>
	public class LodResourceLoaderObject : BaseResourceLoaderObject {
		public string meshPath;
		public ResourceSourceType meshType;
		public string texturesPath;
		public ResourceSourceType texturesType;

		public override void LoadResources() {
			if (IsReady) {
				return;
			}
			var mesh = LodResourceLoader.MainLoader.EnqueueLoadMeshAsync(meshPath, sourceType: meshType).LoadedResource;
			var texture = LodResourceLoader.MainLoader.LoadTextureAsync(texturesPath, null, null, texturesType, null).LoadedResource;
			// A null resource means that load failed; then neither is assigned and Loaded is not
			// called.
			if (mesh != null && texture != null) {
				GetComponent<MeshFilter>().mesh = mesh.Asset;
				GetComponent<MeshRenderer>().material.mainTexture = texture.Asset;
				Loaded(0);
			}
		}

		public override void UnloadResources() {
			IsReady = false;
			GetComponent<MeshFilter>().mesh = null;
			GetComponent<MeshRenderer>().material.mainTexture = null;
		}
	}
}
