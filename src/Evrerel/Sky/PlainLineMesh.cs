using System.Collections.Generic;
using Evrerel.MathLib;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// A line strip through points, with a dot at each point, drawn from its mesh.
	/// </summary>
	public class PlainLineMesh : MonoBehaviour {
		public Color lineColor = Color.white;
		public Color dotColor = Color.white;

		/// <summary>
		/// Builds the strip through points start … start + count − 1, relative to origin so that
		/// far-off points keep their float precision.
		/// </summary>
		public void GenerateMesh(SortedDictionary<int, Vector3D> points, int start, int count, Vector3D origin) {
			var vertices = new Vector3[count];
			var indices = new int[2 * (count - 1)];
			for (int i = 0; i < count; i++) {
				vertices[i] = (points[start + i] - origin).ToVector3();
				if (i > 0) {
					indices[2 * i - 2] = i - 1;
					indices[2 * i - 1] = i;
				}
			}
			var filter = GetComponent<MeshFilter>();
			if (filter.mesh == null) {
				filter.mesh = new Mesh();
			}
			filter.mesh.Clear();
			filter.mesh.vertices = vertices;
			filter.mesh.SetIndices(indices, MeshTopology.Lines, 0);
			filter.mesh.RecalculateBounds();
		}

		void Update() {
			var material = GetComponent<MeshRenderer>().material;
			material.SetColor("_Color", lineColor);
			material.SetColor("_DotColor", dotColor);
		}
	}
}
