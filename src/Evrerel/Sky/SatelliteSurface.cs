using Evrerel.MathLib;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// The base of a satellite's drawn model: placed under its parent and given the satellite's
	/// "mvp1" matrix each frame.
	/// </summary>
	public class SatelliteSurface : MonoBehaviour {
		protected Satellite satelliteObject;

		public void Init(Satellite satelliteObject, Transform parent) {
			this.satelliteObject = satelliteObject;
			transform.SetParent(parent, false);
		}

		public virtual void UpdateTransformation() {
			var mvp1 = Matrix4x4.identity;
			BaseBody.CalculateMatrix(ref mvp1, satelliteObject, transform, Vector3D.zero);
			transform.UpdateMaterialRecursively(m => m.SetMatrix("mvp1", mvp1));
		}

		protected virtual void Update() {
			UpdateTransformation();
		}

		public virtual void UpdateColor(Color color) {
		}

		public virtual bool IsReady {
			get {
				return true;
			}
		}
	}
}
