using System;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Loads a surface's assets on request and tells when they are in, with the level of detail
	/// loaded.
	/// </summary>
	public abstract class BaseResourceLoaderObject : MonoBehaviour {
		public Action<int> LoadingComplete;

		public bool IsReady { get; protected set; }

		public abstract void LoadResources();

		public abstract void UnloadResources();

		protected void Loaded(int lod) {
			IsReady = true;
			if (LoadingComplete != null) {
				LoadingComplete(lod);
			}
		}
	}
}
