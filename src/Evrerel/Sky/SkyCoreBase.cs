using System;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// What the sky renderers ask of the scene: the navigator's position, the viewer and the
	/// selected object, through the delegates the scene installs, and the high-precision matrix.
	/// </summary>
	public class SkyCoreBase {
		static readonly SkyCoreBase instance = new SkyCoreBase();

		public Func<Vector3D> GetNavigatorPosition;
		public Func<IViewer> GetViewer;
		public Func<SkyObject> GetSelectedObject;

		/// <summary>
		/// With it off, UpdateMatrix is not run and the matrices stay as they were.
		/// </summary>
		public static bool ProjectionHighQuality = true;

		/// <summary>
		/// The body at the origin of the scene; null for the Sun.
		/// </summary>
		public static BaseSolarObject NavigatorCenter;

		public static SkyCoreBase Instance {
			get { return instance; }
		}

		public static Vector3D NavigatorPosition {
			get { return instance.GetNavigatorPosition(); }
		}

		public static IViewer Viewer {
			get { return instance.GetViewer(); }
		}

		public static SkyObject SelectedObject {
			get { return instance.GetSelectedObject == null ? null : instance.GetSelectedObject(); }
		}

		/// <summary>
		/// Whether the object is taken up by the scene: selected, or being flown to.
		/// </summary>
		public static bool IsBusy(SkyObject obj) {
			return obj != null && (obj == SelectedObject || obj == InfoState.skyObject && InfoState.IsAnimating);
		}

		/// <summary>
		/// The viewer's projection × view × localToWorld, computed in doubles so that far objects keep
		/// their precision. cameraOffset is the viewer's position in the frame whose origin is where
		/// localToWorld puts the object.
		/// </summary>
		public static void UpdateMatrix(ref Matrix4x4 mvp, Vector3D cameraOffset, Matrix4x4 localToWorld, double near, double far) {
			var viewer = Viewer;
			var f = 1 / Math.Tan(viewer.FieldOfView * MathEx.Deg2Rad / 2);
			var aspect = (double)Screen.width / Screen.height;
			var projection = new double[,] {
				{ f / aspect, 0, 0, 0 },
				{ 0, f, 0, 0 },
				{ 0, 0, (far + near) / (near - far), 2 * far * near / (near - far) },
				{ 0, 0, -1, 0 }
			};
			// The camera looks along its z axis; view space looks along −z.
			var q = QuaternionD.Conjugate(viewer.Rotation);
			var view = new double[4, 4];
			var columns = new[] { q * Vector3D.right, q * Vector3D.up, q * Vector3D.forward };
			for (int c = 0; c < 3; c++) {
				view[0, c] = columns[c].x;
				view[1, c] = columns[c].y;
				view[2, c] = -columns[c].z;
			}
			var t = q * cameraOffset;
			view[0, 3] = -t.x;
			view[1, 3] = -t.y;
			view[2, 3] = t.z;
			view[3, 3] = 1;
			var model = new double[4, 4];
			for (int r = 0; r < 4; r++) {
				for (int c = 0; c < 4; c++) {
					model[r, c] = localToWorld[r, c];
				}
			}
			var result = Multiply(projection, Multiply(view, model));
			for (int r = 0; r < 4; r++) {
				for (int c = 0; c < 4; c++) {
					mvp[r, c] = (float)result[r, c];
				}
			}
		}

		static double[,] Multiply(double[,] a, double[,] b) {
			var ret = new double[4, 4];
			for (int r = 0; r < 4; r++) {
				for (int c = 0; c < 4; c++) {
					for (int k = 0; k < 4; k++) {
						ret[r, c] += a[r, k] * b[k, c];
					}
				}
			}
			return ret;
		}
	}
}
