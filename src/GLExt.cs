using UnityEngine;

/// <summary>
/// GL drawing helpers.
/// </summary>
public static class GLExt {

	/// <summary>
	/// A quad over the pixel rect, with UVs from 0 to 1, in the current matrix and pass.
	/// </summary>
	public static void DrawQuad(Rect pixelRect) {
		GL.Begin(GL.QUADS);
		GL.TexCoord2(0, 0);
		GL.Vertex3(pixelRect.xMin, pixelRect.yMin, 0);
		GL.TexCoord2(0, 1);
		GL.Vertex3(pixelRect.xMin, pixelRect.yMax, 0);
		GL.TexCoord2(1, 1);
		GL.Vertex3(pixelRect.xMax, pixelRect.yMax, 0);
		GL.TexCoord2(1, 0);
		GL.Vertex3(pixelRect.xMax, pixelRect.yMin, 0);
		GL.End();
	}
}
