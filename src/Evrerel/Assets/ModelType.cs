namespace Evrerel.Assets {
	/// <summary>
	/// Whether an object has its own model assets or uses the shared default ones.
	/// </summary>
	public enum ModelType {
		Default,
		Custom
	}
}
