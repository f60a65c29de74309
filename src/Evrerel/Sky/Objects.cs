using Evrerel.MathLib;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The moving objects of the sky that live beside the catalogue: Santa, created with the scene
	/// object and advanced every frame around the navigator.
	/// </summary>
	public class Objects : MonoBehaviour {
		static Objects instance;

		public Santa santa;

		public static Objects Instance {
			get {
				if (instance == null) {
					instance = new GameObject("Objects").AddComponent<Objects>();
				}
				return instance;
			}
		}

		void Awake() {
			santa = new Santa();
		}

		void Update() {
			santa.Update(SkyCoreBase.NavigatorPosition, QuaternionD.identity, SkyCoreBase.Viewer);
		}
	}
}
