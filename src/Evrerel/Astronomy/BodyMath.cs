/*
 * Adapts a fixed Orbit and an optional rotation model to IBodyMath. Positions come from the orbit,
 * are scaled by EarthRadiusKMInverse (the same factor used for orbitSize), are rotated out of the
 * orbit frame and are mirrored in x. The shorter constructors build BodyMeanEquatorFrame instances
 * from parent for the frames they are not given.
 */
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {
  public class BodyMath : BaseBodyMath {

    Orbit _orbit;

    public static J2000EquatorFrame EquatorFrame = new J2000EquatorFrame();
    public static J2000EclipticFrame EclipticFrame = new J2000EclipticFrame();

    public BodyMath(Orbit orbit, RotationModel rotation, ReferenceFrame bodyFrame, ReferenceFrame orbitFrame) {
      _orbit = orbit;
      _rotation = rotation;
      _bodyFrame = bodyFrame;
      _orbitFrame = orbitFrame;
      orbitPeriod = _orbit.getPeriod();
      orbitSize = _orbit.getBoundingRadius() * AstroConstants.EarthRadiusKMInverse;
    }

    public BodyMath(Orbit orbit, RotationModel rotation, ReferenceFrame bodyFrame, IBodyMath parent) :
      this(orbit, rotation, bodyFrame, new BodyMeanEquatorFrame(parent)) { }

    public BodyMath(Orbit orbit, RotationModel rotation, IBodyMath parent) :
      this(orbit, rotation, new BodyMeanEquatorFrame(parent), new BodyMeanEquatorFrame(parent)) { }

    public override Vector3D GetPosition(double jd) {
      Vector3D orbitPosition = _orbit.positionAtTime(jd) * AstroConstants.EarthRadiusKMInverse;
      QuaternionD orbitOrientation = _orbitFrame.getOrientation(jd);
      // The conjugate undoes the orbit frame's orientation. Negating x afterwards flips the
      // handedness of the output coordinates.
      orbitPosition = QuaternionD.Conjugate(orbitOrientation) * orbitPosition;
      orbitPosition.x = -orbitPosition.x;      
      return orbitPosition;
    }

  }

}
