namespace Evrerel.Sky {
	/// <summary>
	/// A load under way: its result once completed, null when it failed.
	/// </summary>
	public class LoadWork<T> where T : UnityEngine.Object {
		public bool IsCompleted { get; private set; }

		public LodResource<T> LoadedResource { get; private set; }

		public void Complete(LodResource<T> resource) {
			LoadedResource = resource;
			IsCompleted = true;
		}
	}
}
