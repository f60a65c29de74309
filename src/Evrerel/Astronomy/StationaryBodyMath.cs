/*
 * Places a body at a fixed latitude, longitude and altitude on a parent, and turns that point with
 * the parent's orientation and spin. Its orbit size is the altitude, and its orbit period is the
 * magnitude of the parent's rotation period.
 */
using UnityEngine;
using Evrerel.MathLib;
using System;

namespace Evrerel.Astronomy {
    public class StationaryBodyMath : BaseBodyMath {
        private IBodyMath parent;
        Vector3D originalPosition;

        public double latitude, longitude, altitude;

        public StationaryBodyMath(IBodyMath parent, double latitude, double longitude, double altitude) {
            this.parent = parent;
            this.latitude = latitude;
            this.longitude = longitude;
            this.altitude = altitude;
            // Computed once here, so later changes to the public latitude, longitude or altitude
            // fields do not move the body.
            originalPosition = MathEx.LonLatDegToDecart(longitude, latitude) * altitude;
            orbitSize = altitude;
            orbitPeriod = Math.Abs(parent.RotationPeriod);
        }

        public override bool HasRotation() {
            return true;
        }

        public override Evrerel.MathLib.QuaternionD GetEquatorOrientation(double jd) {
            var currentPosition = GetPosition(jd);
            // Builds a rotation whose up axis points from the parent's centre to the body and
            // whose forward axis lies along an orthogonal direction, then negates x.
            var q = QuaternionD.LookRotation(
                currentPosition.orthogonal.normalized,
                currentPosition.normalized
            );
            q.x = -q.x;
            return q;
        }

        public override Vector3D GetPosition(double jd) {
            var phase = parent.GetEquatorOrientation(jd);
            var spin = parent.GetSpin(jd);
            // The inverse of spin times phase turns the body-fixed point into the parent-centred
            // frame; Rh2Lh converts it for Unity's left-handed axes.
            var rotateInv = QuaternionD.Rh2Lh(QuaternionD.Conjugate(spin * phase));
            return rotateInv * originalPosition;
        }
    }
}
