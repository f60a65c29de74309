namespace Evrerel.Sky {
	/// <summary>
	/// A loaded asset.
	/// </summary>
	public class LodResource<T> where T : UnityEngine.Object {
		public LodResource(T asset) {
			Asset = asset;
		}

		public T Asset { get; private set; }
	}
}
