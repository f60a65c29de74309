// Stand-in for UnityEngine.GL: draws nothing; keeps the stack of projection matrices.
using System.Collections.Generic;

namespace UnityEngine {

  public static class GL {
    static readonly Stack<Matrix4x4> stack = new Stack<Matrix4x4>();
    static Matrix4x4 projection = Matrix4x4.identity;

    public static void PushMatrix() {
      lock (stack) {
        stack.Push(projection);
      }
    }

    public static void PopMatrix() {
      lock (stack) {
        if (stack.Count > 0) {
          projection = stack.Pop();
        }
      }
    }

    public const int QUADS = 7;

    /// <summary>
    /// Not Unity's: how many primitives were drawn, for reading back.
    /// </summary>
    public static int drawCount;

    public static void Begin(int mode) {
    }

    public static void End() {
      drawCount++;
    }

    public static void TexCoord2(float x, float y) {
    }

    public static void Vertex3(float x, float y, float z) {
    }

    public static void LoadPixelMatrix() {
      LoadPixelMatrix(0, Screen.width, 0, Screen.height);
    }

    public static void LoadPixelMatrix(float left, float right, float bottom, float top) {
      projection = Matrix4x4.Ortho(left, right, bottom, top, -1, 1);
    }
  }

}
