// Stand-in for UnityEngine.Color: RGBA floats with Unity's operators.
namespace UnityEngine {

  public struct Color {
    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1) {
      this.r = r;
      this.g = g;
      this.b = b;
      this.a = a;
    }

    /// <summary>
    /// Of Unity's named colors, only white, black and clear exist in this stub.
    /// </summary>
    public static Color white { get { return new Color(1, 1, 1, 1); } }
    public static Color black { get { return new Color(0, 0, 0, 1); } }
    public static Color clear { get { return new Color(0, 0, 0, 0); } }

    public static Color operator +(Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
    public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
    public static Color operator *(Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
    public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
    public static Color operator *(float d, Color c) { return c * d; }
    public static Color operator /(Color c, float d) { return new Color(c.r / d, c.g / d, c.b / d, c.a / d); }

    // Equal when closer than 1e-5, as Unity compares colors (through Vector4).
    public static bool operator ==(Color x, Color y) { return (Vector4)x == (Vector4)y; }
    public static bool operator !=(Color x, Color y) { return !(x == y); }

    public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
    public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

    public override bool Equals(object other) {
      if (!(other is Color)) {
        return false;
      }
      var c = (Color)other;
      return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
    }

    /// <summary>
    /// Alpha goes in unshifted here, while Unity's Vector4-based hash shifts it right by one, so
    /// hash values differ from Unity's.
    /// </summary>
    public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode(); }

    public override string ToString() {
      return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
  }

}
