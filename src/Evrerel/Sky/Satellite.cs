namespace Evrerel.Sky {
	/// <summary>
	/// An Earth satellite as a sky object.
	/// </summary>
	public class Satellite : SolarObject {
		public Satellite(int id, string name, BaseSolarObject baseObject) : base(id, SkyObjectType.Satellite, name, baseObject, false) {
		}

		/// <summary>
		/// The radius the model is drawn at.
		/// </summary>
		public double SurfaceRadius {
			get {
				return SkyCoreBase.Viewer.SurfaceRadius(this);
			}
		}
	}
}
