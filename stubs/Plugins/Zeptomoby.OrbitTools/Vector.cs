// Replacement for Zeptomoby.OrbitTools: a vector whose Mul scales it in place.
namespace Zeptomoby.OrbitTools {

  public class Vector {
    public double X, Y, Z;

    public Vector(double x, double y, double z) {
      X = x;
      Y = y;
      Z = z;
    }

    public void Mul(double factor) {
      X *= factor;
      Y *= factor;
      Z *= factor;
    }
  }

}
