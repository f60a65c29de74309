namespace Evrerel.Sky {
	/// <summary>
	/// Which content is unlocked. None is: the shared default assets are always the ones loaded.
	/// </summary>
	public static class Unlocker {
		public static bool LoadDefaultAssets() {
			return true;
		}
	}
}
