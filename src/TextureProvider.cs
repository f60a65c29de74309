/*
 * Hands out a lazily created singleton component on a hidden GameObject that builds, caches and
 * returns a trilinear mipmapped dash texture assembled from numbered resource images.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextureProvider : MonoBehaviour {
	private Texture2D dashTexture = null;

	private static TextureProvider instance;
	
	public static TextureProvider Instance() {
		
		if ( null == instance) {
			
			GameObject go = new GameObject("[Dispatcher]");
			go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector | HideFlags.NotEditable;
			instance = go.AddComponent<TextureProvider>();  
		}
		
		return instance;
	}

	public Texture2D getDashTexture(){
		if (dashTexture == null) {
			dashTexture = GetMipMapedTexture ("Textures/Dash/dash_");
		}
		return dashTexture;
	}

	/// <summary>
	/// Loads prefix0, prefix1, … until one is missing; the last loaded image sets the base size and
	/// fills mip 0, earlier ones fill higher levels, so each must match its level's size; with no
	/// image, textures[Count − 1] throws.
	/// </summary>
	public Texture2D GetMipMapedTexture(string pathPrefix){
		int i = 0;
		List<Texture2D> textures = new List<Texture2D>();
		while (true) {
			Texture2D newtexture = Resources.Load(pathPrefix + i) as Texture2D;
			if(newtexture != null){
				textures.Add(newtexture);
				i++;
			}else{
				break;
			}
		}
		Texture2D targetTexture = new Texture2D(textures[textures.Count - 1].width, textures[textures.Count - 1].height, TextureFormat.RGBA32, true);
		for (int r = 0; r != i; r++){
			Color[] pix = textures[textures.Count - r - 1].GetPixels(0);
			targetTexture.SetPixels(pix, r);
		}
		targetTexture.filterMode = FilterMode.Trilinear;
		// Mipmaps are not recalculated, keeping the copied levels; the source assets are then
		// unloaded.
		targetTexture.Apply(false,false);

		foreach(Texture2D tx in textures) {
			Resources.UnloadAsset(tx);
		}
		return targetTexture;
	}
}
