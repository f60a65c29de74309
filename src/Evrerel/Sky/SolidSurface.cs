using System.IO;

namespace Evrerel.Sky {
	/// <summary>
	/// A body's globe: a sphere mesh with the body's texture, loaded by its LodResourceLoaderObject.
	/// </summary>
	public class SolidSurface : BaseLoadingSurface {

		protected LodResourceLoaderObject lodLoader {
			get {
				return loader as LodResourceLoaderObject;
			}
		}

		protected override void ConfigureLoader() {
			loader.LoadingComplete = LoadingComplete;
			var type = PathManager.UseStreamingAssets() ? ResourceSourceType.StreamingAssets : ResourceSourceType.AssetBundle;
			lodLoader.meshPath = "Solar/Meshes/Sphere";
			lodLoader.meshType = type;
			lodLoader.texturesPath = Path.Combine("Solar/Textures", solarObject.name);
			lodLoader.texturesType = type;
		}
	}
}
