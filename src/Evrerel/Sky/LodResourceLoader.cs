using System;
using System.IO;
using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Loads meshes and textures from Resources or StreamingAssets. Loads finish at once: the work
	/// comes back completed and its callback is not called, so the caller takes the result from
	/// it. Art is a blank placeholder: a StreamingAssets mesh (.obj) is a blank mesh, a texture
	/// (.png) a blank texture of the image's size; a missing file fails with a null result.
	/// </summary>
	public class LodResourceLoader {
		static LodResourceLoader mainLoader;

		public static LodResourceLoader MainLoader {
			get {
				if (mainLoader == null) {
					mainLoader = new LodResourceLoader();
				}
				return mainLoader;
			}
		}

		public LoadWork<Mesh> EnqueueLoadMeshAsync(string path, object lodInfo = null, Action<LodResource<Mesh>> onLoadCompleted = null, ResourceSourceType sourceType = ResourceSourceType.StreamingAssets, object userData = null) {
			return Load<Mesh>(path, ".obj", sourceType, file => new Mesh { name = Path.GetFileNameWithoutExtension(file) });
		}

		public LoadWork<Texture> LoadTextureAsync(string path, object lodInfo = null, Action<LodResource<Texture>> onLoadCompleted = null, ResourceSourceType sourceType = ResourceSourceType.StreamingAssets, object userData = null) {
			return Load<Texture>(path, ".png", sourceType, BlankTexture);
		}

		LoadWork<T> Load<T>(string path, string extension, ResourceSourceType sourceType, Func<string, T> fromFile) where T : UnityEngine.Object {
			var work = new LoadWork<T>();
			T asset;
			if (sourceType == ResourceSourceType.Resources) {
				asset = Resources.Load(path) as T;
			} else {
				var file = Path.Combine(Application.streamingAssetsPath, path + extension);
				asset = File.Exists(file) ? fromFile(file) : null;
			}
			work.Complete(asset == null ? null : new LodResource<T>(asset));
			return work;
		}

		/// <summary>
		/// A blank texture of the PNG's width and height, read big-endian from its header (offsets 16
		/// and 20).
		/// </summary>
		static Texture BlankTexture(string file) {
			byte[] header;
			using (var reader = new BinaryReader(File.OpenRead(file))) {
				header = reader.ReadBytes(24);
			}
			Func<int, int> big = i => header[i] << 24 | header[i + 1] << 16 | header[i + 2] << 8 | header[i + 3];
			return new Texture2D(big(16), big(20)) { name = Path.GetFileNameWithoutExtension(file) };
		}
	}
}
