using UnityEngine;

namespace Evrerel {
	/// <summary>
	/// A scene's one component of a kind: the one in the scene, or else a new object with it.
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {
		static T instance;

		public static T Instance {
			get {
				if (instance == null) {
					instance = FindObjectOfType<T>();
					if (instance == null) {
						instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
				}
				return instance;
			}
		}
	}
}
