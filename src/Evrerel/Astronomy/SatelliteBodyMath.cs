/*
 * Computes an Earth satellite's position from Zeptomoby OrbitTools element sets: one set is given
 * at construction, and a sorted list can be added through AddTles. Position picks the set with the
 * latest epoch before the date, propagates it by the minutes since that epoch, then scales
 * kilometres to Earth radii and remaps the axes. GetPosition clamps early dates to minValidDate.
 * Beyond cycleJD it folds time back into a single orbit period and adds a linear drift term that
 * the constructor computes once.
 */
using UnityEngine;
using Evrerel.MathLib;
using Zeptomoby.OrbitTools;
using System.Collections.Generic;

namespace Evrerel.Astronomy {
    public class SatelliteBodyMath : BaseBodyMath {
        Orbit _orbit;
        List<Orbit> _orbits;

        double cycleJD;
        Vector3D cycleCorrection;
        // Корректировка орбиты
        public SatelliteBodyMath(Orbit orbit) {
            _orbit = orbit;
            minValidDate = _orbit.Epoch.Date - 365.0;
            orbitPeriod = _orbit.Period.TotalDays;
            orbitSize = _orbit.SemiMajor;

            cycleJD = _orbit.Epoch.Date + 365.0;
            // Computed only from _orbit, because _orbits is still null at this point. GetPosition
            // spreads this offset linearly over each folded period.
            cycleCorrection = Position(cycleJD) - Position(cycleJD + orbitPeriod);
        }

        public static QuaternionD J2000EquatorFrameRot = QuaternionD.AngleAxis(-0.4090928022894658, Vector3D.right);

        // Стандартный интерфейс получения позиции тела
        public override Vector3D GetPosition(double jd) {
            jd = System.Math.Max(jd, minValidDate);
            
            // Example: jd = cycleJD + 2.5 periods folds to cycleJD + 0.5 periods, and half of
            // cycleCorrection is added.
            if (jd > cycleJD) {
                jd = cycleJD + MathEx.Remainder(jd - cycleJD, orbitPeriod);
                return Position(jd) + cycleCorrection * (jd - cycleJD) / orbitPeriod;
            }

            return Position(jd);
        }

        private Vector3D Position(double jd) {
            Orbit orb;
            if (_orbits != null) {
                orb = _orbits[0];
                // Scans from the newest set down, and the first epoch earlier than jd wins. If no
                // epoch is earlier, the first set is used.
                for (int i = _orbits.Count - 1; i >= 0; i--) {
                    var epoch = _orbits[i].Epoch;
                    if (epoch.Date < jd) {
                        orb = _orbits[i];
                        break;
                    }
                }
            } else {
                orb = _orbit;
            }
            
            // OrbitTools propagates in minutes since the element epoch, hence the 24 × 60 factor.
            double diff = (jd - orb.Epoch.Date) * 24.0 * 60.0;
            var posvel = orb.getPosition(diff);
            posvel.SetUnitsKm();
            Vector pos = posvel.Position;
            pos.Mul(AstroConstants.EarthRadiusKMInverse);
            // Maps (x, y, z) to (-x, z, -y), the same mapping SplineBodyMath.ReadVector applies.
            Vector3D result = new Vector3D(-pos.X, pos.Z, -pos.Y);
            result = J2000EquatorFrameRot * result;

            return result;
        }

        public CoordGeo GetCoordGeo(double jd) {
            jd = MathEx.clamp(jd, minValidDate, maxValidDate);
            Orbit orb = _orbit;
            if (_orbits != null) {
                // Chooses the same set as Position does, but by using FindLast.
                orb = _orbits.FindLast( o => o.Epoch.Date < jd);
                if (orb == null) {
                    orb = _orbits[0];
                }
            }

            var diff = (jd - orb.Epoch.Date) * 24.0 * 60.0;
            var posvel = orb.getPosition(diff);
            return posvel.toGeo();
        }

        public void AddTles(List<Orbit> tles) {
            // An empty list adds nothing and leaves the single set in use.
            if (tles.Count == 0) {
                return;
            }
            if (_orbits == null) {
                _orbits = new List<Orbit>();
            }
            foreach (var orbit in tles) {
                // Inserts the new set before the first stored set with a later epoch, which keeps
                // _orbits ascending; a set with an equal epoch goes after the existing ones.
                int pos = _orbits.FindIndex(o => {
                    var epoch = o.Epoch;
                    return epoch.Date > orbit.Epoch.Date;
                });
                if (pos < 0) {
                    pos = _orbits.Count;
                }
                _orbits.Insert(pos, orbit);
            }
            // Resets the lower bound to the earliest stored epoch, replacing the constructor's
            // value of epoch minus 365 days.
            minValidDate = _orbits[0].Epoch.Date;
        }

        public string NoradId { get {
                return _orbit.SatNoradId;
            }
        }

        public double Eccentricity { get {
                return _orbit.Eccentricity;
            }
        }
    }
}
