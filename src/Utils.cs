using System.IO;

/// <summary>
/// Helpers shared by the library and the app.
/// </summary>
public static class Utils {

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
}
