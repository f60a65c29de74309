/*
 * Models a path as a chain of cubic segments. Segment i starts at JD[i] with position X[i] and
 * velocity S[i], and B[i] and A[i] are its square and cube coefficients. The segments come either
 * from a binary file of doubles or from sampled positions and velocities. GetPosition finds the
 * segment by binary search and evaluates the cubic in days since its start, then eases in optional
 * start and finish offsets. Both correction setters clear Cache because they change positions.
 */
using System;
using Evrerel.MathLib;
using Evrerel.Astronomy;
using UnityEngine;
using System.IO;

namespace Evrerel.Astronomy
{
    public class SplineBodyMath : BaseBodyMath
    {
        double[] JD;
        double[] periods;

        // Vector3[] always on eclipticframe
        Vector3D[] A;
        Vector3D[] B;
        Vector3D[] S;
        Vector3D[] X;

        Vector3D finishCorrection;
        double finishCorrectionStartJD = double.PositiveInfinity;
        double finishCorrectionDuration;

        Vector3D startCorrection;
        double startCorrectionFinishJD = double.NegativeInfinity;
        double startCorrectionDuration;


        /// <summary>
        /// Each record holds 14 doubles: start date, period, then the vectors A, B, S and X in that
        /// order. The file's last two doubles serve as the summed angle, as in the other
        /// constructor, and as the orbit size.
        /// </summary>
        public SplineBodyMath(String path) {
            var raw = Utils.LoadBinaryFromStreamingAssets(Path.Combine(UnityEngine.Application.streamingAssetsPath, path));
            var data = new double[raw.Length / 8];
            Buffer.BlockCopy(raw, 0, data, 0, raw.Length);

            var size = data.Length / (3*4+2);
            JD = new double[size];
            periods = new double[size];
            A = new Vector3D[size];
            B = new Vector3D[size];
            S = new Vector3D[size];
            X = new Vector3D[size];

            for(int i = 0; i != size; i++) {
                var idx = (3 * 4 + 2) * i;
                JD[i] = data[idx++];
                periods[i] = data[idx++];

                A[i] = ReadVector(data, ref idx);
                B[i] = ReadVector(data, ref idx);
                S[i] = ReadVector(data, ref idx);
                X[i] = ReadVector(data, ref idx);
            }
            orbitPeriod = (2*Math.PI) * (JD[JD.Length - 1] - JD[0]) / data[data.Length - 2];
            orbitSize = data[data.Length - 1];
            curvature = 10000.0;

            minValidDate = JD[0];
        }

        /// <summary>
        /// Reads three doubles, advances idx by three, and remaps (x, y, z) to (-x, z, -y).
        /// </summary>
        static Vector3D ReadVector(double[] data, ref int idx) {
            var x = data[idx++];
            var y = data[idx++];
            var z = data[idx++];
            return new Vector3D(-x, z, -y);
        }

        /// <summary>
        /// The passed arrays are kept rather than copied, must have equal lengths, and need JD
        /// ascending. With h the gap in days, A and B make the cubic start at X[i] with slope S[i]
        /// and reach X[i+1] with slope S[i+1] at delta = h.
        /// </summary>
        public SplineBodyMath(
                Vector3D[] positions, Vector3D[] speeds, double[] JDs
        ) {
            X = positions;
            S = speeds;
            JD = JDs;
            int splinesCount = positions.Length;
            periods = new double[splinesCount];
            A = new Vector3D[splinesCount];
            B = new Vector3D[splinesCount];
            double angleSum = 0;
            double orbitSize = X[0].magnitude;
            for (int i = 0; i != splinesCount - 1; i++) {
                var deltaJD = JD[i + 1] - JD[i];
                A[i] = (S[i + 1] + S[i])/(deltaJD*deltaJD) + 2 * (X[i] - X[i+1]) / (deltaJD*deltaJD*deltaJD);
                B[i] = 3 * (X[i+1] - X[i]) / (deltaJD * deltaJD) - S[i+1] / deltaJD - 2 * S[i] / deltaJD;

                var angles = Vector3D.Angle(X[i], X[i + 1]);

                // Variant average angular speed
                periods[i] = Math.PI * 2.0 * deltaJD / Math.Max(0.01, angles);

                angleSum += angles;
                orbitSize = Math.Max(orbitSize, X[i + 1].magnitude);
            }
            this.orbitSize = orbitSize;

            this.orbitPeriod = (2 * Math.PI) * (JD[JD.Length - 1] - JD[0]) / angleSum;
            // The last sample starts no segment, so it takes the whole-span estimate.
            periods[splinesCount - 1] = this.orbitPeriod;

            curvature = 10000.0;
            minValidDate = JD[0];
        }
     
        /// <summary>
        /// Returns the last index whose JD is at or below jd, clamped to 0 or to the final index.
        /// Example: with JD {0, 10, 20} and jd = 15, middle is 1 and 15 ≥ 10 sets left to 1, so the
        /// search returns 1.
        /// </summary>
        int FindJDInList(double jd) {
            if (jd <= JD[0]) {
                return 0;
            }
            if (jd >= JD[JD.Length - 1]) {
                return JD.Length - 1;
            }
            int left = 0;
            int right = JD.Length - 1;
            while (right - left > 1) {
                int middle = (left + right) / 2;
                if (jd < JD[middle]) {
                    right = middle;
                }
                else {
                    left = middle;
                }
            }
            return left;
        }

        public override Vector3D GetPosition(double jd) {
            int idx = FindJDInList(jd);
            // Before JD[0] delta is negative, so the first cubic is extrapolated backwards.
            double delta = jd - JD[idx];

            Vector3D res = A[idx] * (delta * delta * delta) + B[idx] * (delta * delta) + S[idx] * delta + X[idx];

            if (jd < startCorrectionFinishJD) {
                double Diff = MathEx.clamp01((startCorrectionFinishJD - jd) / startCorrectionDuration);
                // Eases the weight with cos(π(d−1))/2 + 1/2, which maps d = 0, 0.5 and 1 to 0, 0.5
                // and 1. The start offset is at full weight at the correction date and fades to
                // zero after duration.
                Diff = Math.Cos(Math.PI * (Diff - 1.0)) * 0.5 + 0.5;
                res += startCorrection * Diff;
            }

            // The infinite default skips this branch until FinishCorrection is called; the weight
            // grows from zero at JD − duration to full at JD.
            if (jd > finishCorrectionStartJD) {
                double Diff = MathEx.clamp01((jd - finishCorrectionStartJD) / finishCorrectionDuration);
                Diff = Math.Cos(Math.PI * (Diff - 1.0)) * 0.5 + 0.5;
                res += finishCorrection * Diff;
            }
            return res;
        }

        /// <summary>
        /// Blends linearly toward the next segment's estimate. Example: jd halfway through a
        /// segment with estimates 10 and 14 gives 12.
        /// </summary>
        public override double OrbitPeriod(double jd) {
            int idx = FindJDInList(jd);
            double alpha = periods[idx];
            if (idx < periods.Length - 1) {
                double beta = (jd - JD[idx]) / (JD[idx + 1] - JD[idx]);
                alpha = alpha * (1.0 - beta) + periods[idx + 1] * beta;
             
            }
            return alpha;
        }


        
        public void FinishCorrection(Vector3D realPos, double JD, double duration) {
            // The offset makes the corrected path plus the parent position equal realPos at JD.
            // GetPosition already includes any offsets set earlier, so the new offset is measured
            // against the corrected path.
            finishCorrection = realPos - Cache.ParentPosition(JD) - GetPosition(JD);
            finishCorrectionStartJD = JD - duration;
            finishCorrectionDuration = duration;
            Cache.ResetCache();
        }

        public void FinishCorrection(IBodyMath next, double JD, double duration) {
            FinishCorrection(next.Cache.GetRealPositionFromCache(JD), JD, duration);
        }

        public void StartCorrection(Vector3D realPos, double JD, double duration) {
            startCorrection = realPos - Cache.ParentPosition(JD) - GetPosition(JD);
            startCorrectionFinishJD = JD + duration;
            startCorrectionDuration = duration;
            Cache.ResetCache();
        }

        public void StartCorrection(IBodyMath from, double JD, double duration) {
            StartCorrection(from.Cache.GetRealPositionFromCache(JD), JD, duration);
        }


        public double FirstJD {
            get {
                return JD[0];
            }
        }
        public double LastJD {
            get {
                return JD[JD.Length - 1];
            }
        }
    }
}
