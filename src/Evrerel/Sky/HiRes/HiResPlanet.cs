using System.Collections.Generic;
using UnityEngine;
using Evrerel.MathLib;

namespace Evrerel.Sky.HiRes {
	/// <summary>
	/// The tiled hi-res planet renderer. A plain version: it keeps its layers, one child object a
	/// layer with the layer's material, and the values set on them, and draws nothing; with no
	/// tiles to stream it is ready once initialised.
	/// </summary>
	public class HiResPlanet : MonoBehaviour {
		public List<GameObject> layers = new List<GameObject>();
		public bool hasCamera;
		public bool ShouldRender;
		public Vector3D solarObjectPosition;
		public Vector3 objectTransformPosition;
		public Vector3D roundingCompensation;

		public string planetName { get; private set; }
		public int minLod { get; private set; }
		public int queueIndex { get; private set; }
		public int drawLayer { get; private set; }

		public bool IsReady {
			get {
				return planetName != null;
			}
		}

		public void Init(string planetName, int minLod, int queueIndex) {
			this.planetName = planetName;
			this.minLod = minLod;
			this.queueIndex = queueIndex;
		}

		/// <summary>
		/// A layer drawn with the shader, whose textures fill textureProps; returns its index.
		/// </summary>
		public int AddLayer(List<string> textureProps, string shaderName, string layerName) {
			var layer = new GameObject(layerName);
			layer.transform.SetParent(transform, false);
			var material = new Material(Shader.Find(shaderName));
			foreach (var prop in textureProps) {
				material.SetTexture(prop, null);
			}
			layer.AddComponent<MeshRenderer>().material = material;
			layers.Add(layer);
			return layers.Count - 1;
		}

		Material LayerMaterial(int layer) {
			return layers[layer].GetComponent<MeshRenderer>().material;
		}

		public void SetShadow(float shadow) {
			for (int i = 0; i < layers.Count; i++) {
				LayerMaterial(i).SetFloat("_Shadow", shadow);
			}
		}

		public void SetColorForLayer(int layer, Color color) {
			LayerMaterial(layer).SetColor("_Color", color);
		}

		public void SetAngleRotForLayer(float angleDeg, int layer) {
			LayerMaterial(layer).SetFloat("_AngleRot", angleDeg);
		}

		public void SetCommonDrawLayer(int layer) {
			drawLayer = layer;
		}

		public void SetLightPos(Color lightPos) {
			for (int i = 0; i < layers.Count; i++) {
				LayerMaterial(i).SetColor("_LightPos", lightPos);
			}
		}

		public void SetLightDir(Vector3 lightDir) {
			for (int i = 0; i < layers.Count; i++) {
				LayerMaterial(i).SetVector("_LightDir", lightDir);
			}
		}
	}
}
