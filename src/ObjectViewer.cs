using Evrerel.MathLib;

/// <summary>
/// The orbit camera around a constellation: its turn, its field of view (the universal one, in
/// degrees) and its distance from the figure's rotation centre.
/// </summary>
public class ObjectViewer {
	public double FieldOfView = 60;
	public QuaternionD Rotation = QuaternionD.identity;

	public double CameraDistance {
		get;
		set;
	}
}
