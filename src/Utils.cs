using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Helpers shared by the library and the app.
/// </summary>
public static class Utils {

	/// <summary>
	/// Design units to pixels: the screen's density over the 160 dpi of a design unit.
	/// </summary>
	public static float PixelScale(float designUnits) {
		return designUnits * (Screen.dpi > 0 ? Screen.dpi / 160 : 1);
	}

	/// <summary>
	/// The text of a file; null when it cannot be read.
	/// </summary>
	public static string ReadAllText(string path) {
		try {
			return File.ReadAllText(path);
		} catch (Exception) {
			return null;
		}
	}

	/// <summary>
	/// The text of a file under StreamingAssets, by its full path.
	/// </summary>
	public static string LoadTextFromStreamingAssets(string fullPath) {
		return File.ReadAllText(fullPath);
	}

	/// <summary>
	/// The bytes of a file under StreamingAssets, by its full path.
	/// </summary>
	public static byte[] LoadBinaryFromStreamingAssets(string fullPath) {
		return File.ReadAllBytes(fullPath);
	}

	/// <summary>
	/// Runs update on every material of every renderer under the transform.
	/// </summary>
	public static void UpdateMaterialRecursively(this Transform transform, Action<Material> update) {
		foreach (var renderer in transform.GetComponentsInChildren<Renderer>(true)) {
			foreach (var material in renderer.materials) {
				update(material);
			}
		}
	}

	/// <summary>
	/// Runs update on the transform and every transform under it.
	/// </summary>
	public static void UpdateTransformRecursively(this Transform transform, Action<Transform> update) {
		update(transform);
		foreach (Transform child in transform) {
			child.UpdateTransformRecursively(update);
		}
	}
}
