using UnityEngine;

namespace Evrerel.Sky {
	/// <summary>
	/// Textures whose levels of detail are images of their own.
	/// </summary>
	public static class TextureLoader {
		/// <summary>
		/// One texture from the images resourceFolder0, 1, … each half the size of the next.
		/// </summary>
		public static Texture2D LoadMipMapedTexture(string resourceFolder) {
			return TextureProvider.Instance().GetMipMapedTexture(resourceFolder);
		}
	}
}
