namespace Evrerel.Sky {
	/// <summary>
	/// A surface drawn from what it computes each frame, with nothing to load.
	/// </summary>
	public class SpriteSurface : BaseSurface {
		public override bool IsReady {
			get {
				return true;
			}
		}

		protected override void Update() {
			base.Update();
			UpdateMaterial();
		}
	}
}
