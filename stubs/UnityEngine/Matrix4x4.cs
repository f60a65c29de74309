// Stand-in for UnityEngine.Matrix4x4: a float 4x4 matrix acting on column vectors.
using System;

namespace UnityEngine {

  /// <summary>
  /// Sixteen floats named mRC for row R and column C, which the single indexer reads column by
  /// column; only these members exist, while Unity's Matrix4x4 also has determinant, transpose,
  /// MultiplyPoint, MultiplyVector and more.
  /// </summary>
  public struct Matrix4x4 {
    public float m00, m10, m20, m30;
    public float m01, m11, m21, m31;
    public float m02, m12, m22, m32;
    public float m03, m13, m23, m33;

    public float this[int row, int column] {
      get { return this[row + column * 4]; }
      set { this[row + column * 4] = value; }
    }

    // Index counts down the columns: 0..3 is the first column.
    public float this[int index] {
      get {
        switch (index) {
          case 0: return m00;
          case 1: return m10;
          case 2: return m20;
          case 3: return m30;
          case 4: return m01;
          case 5: return m11;
          case 6: return m21;
          case 7: return m31;
          case 8: return m02;
          case 9: return m12;
          case 10: return m22;
          case 11: return m32;
          case 12: return m03;
          case 13: return m13;
          case 14: return m23;
          case 15: return m33;
          default: throw new IndexOutOfRangeException("Invalid matrix index!");
        }
      }
      set {
        switch (index) {
          case 0: m00 = value; break;
          case 1: m10 = value; break;
          case 2: m20 = value; break;
          case 3: m30 = value; break;
          case 4: m01 = value; break;
          case 5: m11 = value; break;
          case 6: m21 = value; break;
          case 7: m31 = value; break;
          case 8: m02 = value; break;
          case 9: m12 = value; break;
          case 10: m22 = value; break;
          case 11: m32 = value; break;
          case 12: m03 = value; break;
          case 13: m13 = value; break;
          case 14: m23 = value; break;
          case 15: m33 = value; break;
          default: throw new IndexOutOfRangeException("Invalid matrix index!");
        }
      }
    }

    public static Matrix4x4 zero { get { return new Matrix4x4(); } }

    public static Matrix4x4 identity {
      get { return new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 }; }
    }

    /// <summary>
    /// Translation, rotation and scaling: a point is scaled first, then rotated, then moved.
    /// </summary>
    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
      float x = q.x, y = q.y, z = q.z, w = q.w;
      var m = new Matrix4x4();
      m.m00 = (1 - 2 * (y * y + z * z)) * s.x;
      m.m10 = 2 * (x * y + w * z) * s.x;
      m.m20 = 2 * (x * z - w * y) * s.x;
      m.m01 = 2 * (x * y - w * z) * s.y;
      m.m11 = (1 - 2 * (x * x + z * z)) * s.y;
      m.m21 = 2 * (y * z + w * x) * s.y;
      m.m02 = 2 * (x * z + w * y) * s.z;
      m.m12 = 2 * (y * z - w * x) * s.z;
      m.m22 = (1 - 2 * (x * x + y * y)) * s.z;
      m.m03 = pos.x;
      m.m13 = pos.y;
      m.m23 = pos.z;
      m.m33 = 1;
      return m;
    }

    public static Matrix4x4 Scale(Vector3 v) {
      return new Matrix4x4 { m00 = v.x, m11 = v.y, m22 = v.z, m33 = 1 };
    }

    /// <summary>
    /// A perspective projection to clip space from -1 to 1, the camera looking down -Z.
    /// </summary>
    public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar) {
      var f = (float)(1 / Math.Tan(fov * Math.PI / 360));
      var m = new Matrix4x4();
      m.m00 = f / aspect;
      m.m11 = f;
      m.m22 = (zFar + zNear) / (zNear - zFar);
      m.m23 = 2 * zFar * zNear / (zNear - zFar);
      m.m32 = -1;
      return m;
    }

    public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar) {
      var m = identity;
      m.m00 = 2 / (right - left);
      m.m11 = 2 / (top - bottom);
      m.m22 = -2 / (zFar - zNear);
      m.m03 = -(right + left) / (right - left);
      m.m13 = -(top + bottom) / (top - bottom);
      m.m23 = -(zFar + zNear) / (zFar - zNear);
      return m;
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
      var m = new Matrix4x4();
      for (int r = 0; r < 4; r++) {
        for (int c = 0; c < 4; c++) {
          m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
        }
      }
      return m;
    }

    public static Vector4 operator *(Matrix4x4 m, Vector4 v) {
      return new Vector4(
        m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
        m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
        m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
        m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
    }

    public Vector3 MultiplyPoint3x4(Vector3 p) {
      return new Vector3(
        m00 * p.x + m01 * p.y + m02 * p.z + m03,
        m10 * p.x + m11 * p.y + m12 * p.z + m13,
        m20 * p.x + m21 * p.y + m22 * p.z + m23);
    }

    /// <summary>
    /// The inverse by Gauss-Jordan elimination in doubles; the zero matrix when singular.
    /// </summary>
    public Matrix4x4 inverse {
      get {
        var a = new double[4, 8];
        for (int r = 0; r < 4; r++) {
          for (int c = 0; c < 4; c++) {
            a[r, c] = this[r, c];
          }
          a[r, r + 4] = 1;
        }
        for (int c = 0; c < 4; c++) {
          int pivot = c;
          for (int r = c + 1; r < 4; r++) {
            if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c])) {
              pivot = r;
            }
          }
          if (Math.Abs(a[pivot, c]) < 1e-30) {
            return zero;
          }
          for (int k = 0; k < 8; k++) {
            var t = a[c, k];
            a[c, k] = a[pivot, k];
            a[pivot, k] = t;
          }
          var d = a[c, c];
          for (int k = 0; k < 8; k++) {
            a[c, k] /= d;
          }
          for (int r = 0; r < 4; r++) {
            if (r != c && a[r, c] != 0) {
              var f = a[r, c];
              for (int k = 0; k < 8; k++) {
                a[r, k] -= f * a[c, k];
              }
            }
          }
        }
        var m = new Matrix4x4();
        for (int r = 0; r < 4; r++) {
          for (int c = 0; c < 4; c++) {
            m[r, c] = (float)a[r, c + 4];
          }
        }
        return m;
      }
    }

    Vector4 Column(int c) { return new Vector4(this[0, c], this[1, c], this[2, c], this[3, c]); }

    // Equal when every column is, as Unity compares matrices.
    public static bool operator ==(Matrix4x4 a, Matrix4x4 b) {
      return a.Column(0) == b.Column(0) && a.Column(1) == b.Column(1) && a.Column(2) == b.Column(2) && a.Column(3) == b.Column(3);
    }

    public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

    public override bool Equals(object other) {
      if (!(other is Matrix4x4)) {
        return false;
      }
      var m = (Matrix4x4)other;
      for (int i = 0; i < 16; i++) {
        if (!this[i].Equals(m[i])) {
          return false;
        }
      }
      return true;
    }

    public override int GetHashCode() {
      return Column(0).GetHashCode() ^ Column(1).GetHashCode() << 2 ^ Column(2).GetHashCode() >> 2 ^ Column(3).GetHashCode() >> 1;
    }

    public override string ToString() {
      return string.Format("{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
        m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
    }
  }

}
