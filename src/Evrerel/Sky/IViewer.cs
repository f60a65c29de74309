using Evrerel.MathLib;

namespace Evrerel.Sky {
	/// <summary>
	/// The camera model the sky renderers query: where the viewer is and looks, its field of view
	/// (degrees), clipping planes and screen height, and how large objects appear.
	/// </summary>
	public interface IViewer {
		Vector3D Position { get; }
		Vector3D ZeroPoint { get; }
		QuaternionD Rotation { get; }
		Vector3D Forward { get; }
		Vector3D Up { get; }
		float UniversalFieldOfView { get; }
		float FieldOfView { get; }
		float Scale { get; }
		float MaxFOV { get; }
		double UniversalTan { get; }
		double Tan { get; }
		double UniversalCos { get; }
		double Near { get; }
		double Far { get; }
		double FarMNear { get; }
		float Height { get; }
		float UniversalHeight { get; }
		Vector3D WorldToScreenCenteredPoint(ref Vector3D world);
		SkyObject TrackedObject { get; }
		bool IsNeeded(SkyObject obj);
		bool IsVisible(SkyObject obj);
		float PixelSize(SkyObject obj);
		double SurfaceRadius(SkyObject obj);
		double TargetFov(SkyObject obj);
		int LODNumber(SolarObject obj);
		float LODCoef(SolarObject obj, float minLOD, float maxLOD);
		float TrajectoryAlpha(ITrajectoryObject obj);
	}
}
