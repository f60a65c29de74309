namespace Evrerel.Sky {
	/// <summary>
	/// Where an asset is read from. UnityResource is the same source as Resources.
	/// </summary>
	public enum ResourceSourceType {
		Resources,
		UnityResource = Resources,
		StreamingAssets,
		AssetBundle
	}
}
