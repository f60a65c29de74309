namespace Evrerel.Sky {
	/// <summary>
	/// A small body's irregular shape instead of a sphere.
	/// </summary>
	public class SmallSurface : SolidSurface {
		protected override void ConfigureLoader() {
			base.ConfigureLoader();
			lodLoader.meshPath = "Solar/Meshes/Small";
		}
	}
}
