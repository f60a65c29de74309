/*
 * Evaluates an elliptical orbit whose elements can change over time. Each GetPosition writes the
 * values of every assigned delegate into the working orbit _work, takes epoch and period from the
 * epoch list when it has two or more entries, transforms the result like BodyMath and adds an
 * optional correction. CalculateDynamicPeriods fills that list by stepping one period at a time,
 * with each period scaled by Kepler's third law. _work is shared by all members, so a value
 * written by one call stays until it is overwritten.
 */
using System;
using System.Collections.Generic;
using Evrerel.Astronomy.Planets.Celestia;
using Evrerel.MathLib;

namespace Evrerel.Astronomy {
  public class DynamicEllipseBodyMath : BaseBodyMath {

    EllipticalOrbit _work;

    public GetInclinationDelegate GetInclination;
    public GetAscendingNodeDelegate GetAscendingNode;
    public GetPlaneRotationDelegate GetPlaneRotation;
    public GetPericenterDelegate GetPericenter;
    public GetArgPeriapsisDelegate GetArgPeriapsis;
    public GetEccentricityDelegate GetEccentricity;
    public GetMeanAnomalyInEpochDelegate GetMeanAnomalyInEpoch;
    public GetCorrectionDelegate GetCorrection;
    List<double> _epoches;

    public DynamicEllipseBodyMath(EllipticalOrbit orbit, ReferenceFrame orbitFrame) {
      // _work is a separate instance, and only it is changed later.
      _work = new EllipticalOrbit(orbit);
      _orbitFrame = orbitFrame;
      orbitSize = orbit.getBoundingRadius() * AstroConstants.EarthRadiusKMInverse;
    }

    public override Vector3D GetPosition(double jd) {
      if (GetInclination != null) {
        _work.inclination = GetInclination(jd);
        // The plane rotation is rebuilt after inclination or node changes. An assigned
        // GetPlaneRotation runs later and overrides it.
        _work.RefreshPlaneRotation();
      }
      if (GetAscendingNode != null) {
        _work.ascendingNode = GetAscendingNode(jd);
        _work.RefreshPlaneRotation();
      }
      if (GetPlaneRotation != null) {
        _work.orbitPlaneRotation = GetPlaneRotation(jd);
      }
      if (GetPericenter != null) {
        _work.pericenterDistance = GetPericenter(jd);
      }
      if (GetArgPeriapsis != null) {
        _work.argOfPeriapsis = GetArgPeriapsis(jd);
      }
      if (GetEccentricity != null) {
        _work.eccentricity = GetEccentricity(jd);
      }
      if (GetMeanAnomalyInEpoch != null) {
        _work.meanAnomalyAtEpoch = GetMeanAnomalyInEpoch(jd);
      }
      // Example with epochs [0, 10, 21]: jd 15 gives epoch 10 and period 11. jd 25 gives epoch 21,
      // and the capped index keeps the period at 11.
      if (_epoches != null && _epoches.Count > 1) {
        int i = EpochIndex(jd);
        _work.epoch = _epoches[i];
        i = Math.Min(i, _epoches.Count - 2);
        _work.period = _epoches[i + 1] - _epoches[i];
      }
      Vector3D orbitPosition = _work.positionAtTime(jd) * AstroConstants.EarthRadiusKMInverse;
      QuaternionD orbitOrientation = _orbitFrame.getOrientation(jd);
      orbitPosition = QuaternionD.Conjugate(orbitOrientation) * orbitPosition;
      orbitPosition.x = -orbitPosition.x;
      // The correction is added after the rotation and the x mirroring, so it is in output
      // coordinates.
      if (GetCorrection != null) {
        orbitPosition += GetCorrection(jd);
      }
      return orbitPosition;
    }

    /// <summary>
    /// Needs a non-empty list sorted in ascending order. Returns the last index whose epoch is at
    /// or before jd, clamped to the first or last index outside the list's range.
    /// </summary>
    public int EpochIndex(double jd) {
      if (jd <= _epoches[0]) {
        return 0;
      }
      if (jd >= _epoches[_epoches.Count - 1]) {
        return _epoches.Count - 1;
      }
      for (int i = _epoches.Count - 1; i >= 0; --i) {
        if (_epoches[i] <= jd) {
          return i;
        }
      }
      return 0;
    }

    public override double OrbitPeriod(double jd) {
      if (_epoches != null && _epoches.Count > 1) {
        int i = Math.Min(EpochIndex(jd), _epoches.Count - 2);
        return _epoches[i + 1] - _epoches[i];
      }
      return _work.period;
    }

    public override double OrbitSize(double jd) {
      double pericenter = GetPericenter != null ? GetPericenter(jd) : _work.pericenterDistance;
      double eccentricity = GetEccentricity != null ? GetEccentricity(jd) : _work.eccentricity;
      // Apocentre distance from q(1 + e)/(1 − e). For example, q = 7000 and e = 0.5 give 21000
      // before scaling.
      return pericenter * (1 + eccentricity) / (1 - eccentricity) * AstroConstants.EarthRadiusKMInverse;
    }

    /// <summary>
    /// Replaces the epoch list and uses _work.period as the period at fromJD. With period 10, a
    /// constant axis, fromJD 0 and toJD 34, the epochs are 0, 10, 20 and 30, and it returns 30.
    /// With toJD 36 it adds 40, overshooting by less than half a step.
    /// </summary>
    public double CalculateDynamicPeriods(double fromJD, double toJD) {
      _epoches = new List<double>();
      _epoches.Add(fromJD);
      double eccentricity = GetEccentricity != null ? GetEccentricity(fromJD) : _work.eccentricity;
      double pericenter = GetPericenter != null ? GetPericenter(fromJD) : _work.pericenterDistance;
      double originalSma = pericenter / (1 - eccentricity);

      double JD = fromJD;
      while (JD < toJD) {
        eccentricity = GetEccentricity != null ? GetEccentricity(JD) : _work.eccentricity;
        pericenter = GetPericenter != null ? GetPericenter(JD) : _work.pericenterDistance;
        double sma = pericenter / (1 - eccentricity);
        double next = _work.period * Math.Pow(sma / originalSma, 1.5);
        if (toJD - JD < next / 2) {
          break;
        }
        JD += next;
        _epoches.Add(JD);
      }
      return JD;
    }

    public List<double> Epoches {
      get { return _epoches; }
      set { _epoches = value; }
    }

    public delegate double GetInclinationDelegate(double jd);
    public delegate double GetAscendingNodeDelegate(double jd);
    public delegate QuaternionD GetPlaneRotationDelegate(double jd);
    public delegate double GetPericenterDelegate(double jd);
    public delegate double GetArgPeriapsisDelegate(double jd);
    public delegate double GetEccentricityDelegate(double jd);
    public delegate double GetMeanAnomalyInEpochDelegate(double jd);
    public delegate Vector3D GetCorrectionDelegate(double jd);

  }

}
