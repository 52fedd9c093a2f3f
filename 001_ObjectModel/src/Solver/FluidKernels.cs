/*
 * Static smoothing kernels that FluidSolver and FluidSolver2D evaluate once per neighbor pair,
 * each reading distances and powers precomputed in a FluidParticlePhysicsInfo. The scalar kernels
 * (BSpline, Poly6) scale an input by 1/pDensity of the neighbor and return a float; Spiky and
 * Viscosity return vectors along towardsNormalized, which points from the neighbor to the
 * particle. Each kernel returns zero once v, the distance divided by the smoothing distance,
 * passes its upper limit, so distant neighbors add nothing. The 2D versions differ from the 3D
 * ones only in the B-spline normalization.
 */
using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
    public static class FluidKernels
    {
        ///<summary>
        /// A Smoothie Kernel.
        /// </summary>
        /// <param name="pInfo">Physical information</param>
        /// <param name="x">Input value</param>
        /// <returns>The result of the input value through a B-Spline.</returns>
        public static float BSpline(FluidParticlePhysicsInfo pInfo, float x)
        {
            // Normalization 1/(π h³); for example h = 2 gives 1/(8π), about 0.0398.
            float Cubic3 = (1 / Mathf.PI) / pInfo.smoothingDistanceCubed;
            float resultApproximation = 0f;
            // Inner segment for 0 < v < 1; at v = 0.5 the bracket is Cubic3 × 0.4375 + 0.125 ×
            // 0.421875, about Cubic3 × 0.4375 + 0.0527.
            if (pInfo.v < 1f && pInfo.v > 0f) {
                // A neighbor density of zero makes this division infinite or NaN.
                resultApproximation = x / pInfo.pDensity * (Cubic3 * (1 - pInfo.vSquared * 2.25f) + pInfo.vCubed * 0.421875f);
            }
            else if (pInfo.v < 2f) {
                resultApproximation = x / pInfo.pDensity * (Cubic3 * .25f * (2 - pInfo.v) * (2 - pInfo.v) * (2 - pInfo.v));
            }
            return resultApproximation;
        }

        public static float Poly6(FluidParticlePhysicsInfo pInfo, float x)
        {
            // Normalization 315 / (64π h⁹), built as h⁶ × h³.
            float Poly6 = 315f / (64f * Mathf.PI * (pInfo.smoothingDistance6 * pInfo.smoothingDistanceCubed));
            float resultApproximation = 0f;
            // Nonzero only for 0 < v < 1, so a neighbor at the same position (v = 0) adds nothing;
            // with h = 1 and v = 0.5 the cubed factor is 0.75³ = 0.421875.
            if (pInfo.v > 0f && pInfo.v < 1f) {
                resultApproximation = x / pInfo.pDensity * (Poly6 * (pInfo.smoothingDistanceSquared - pInfo.vSquared) * (pInfo.smoothingDistanceSquared - pInfo.vSquared) * (pInfo.smoothingDistanceSquared - pInfo.vSquared));
            }
            return resultApproximation;
        }

        /// <summary>
        /// A Smoothie Spiky kernel.
        /// </summary>
        /// <param name="pInfo">Physical information.</param>
        /// <returns>The result of the input value through a Spiky kernel.</returns>
        public static Vector3 Spiky(FluidParticlePhysicsInfo pInfo)
        {
            // Normalization 15 / (π h⁶); h = 1 gives about 4.775.
            float spiky = 15f / (Mathf.PI * pInfo.smoothingDistance6);
            Vector3 resultApproximation = Vector3.zero;
            // Coincident particles: towards is then near zero and Unity normalizes such a vector
            // to zero, so the result is effectively zero and the division by v below is avoided.
            if (pInfo.v < float.Epsilon) {
                resultApproximation = pInfo.towardsNormalized * float.Epsilon;
                return resultApproximation;
            }
            if (pInfo.v > 0f && pInfo.v < 1f) {
                // With h = 1 and v = 0.5 the first factor is −3 × 4.775 × 0.25 / 0.5, about −7.16;
                // the next line multiplies by 4.775 × 0.125, about 0.597, giving about −4.27 along
                // towardsNormalized, that is, toward the neighbor.
                resultApproximation = pInfo.towardsNormalized * -spiky * 3f * (pInfo.smoothingDistance - pInfo.v) * (pInfo.smoothingDistance - pInfo.v) / pInfo.v;
                resultApproximation *= spiky * (pInfo.smoothingDistance - pInfo.v) * (pInfo.smoothingDistance - pInfo.v) * (pInfo.smoothingDistance - pInfo.v);
            }
            else {
                // A value of v of 1 or more puts the neighbor outside the kernel's range.
                resultApproximation = Vector3.zero;
            }

            return resultApproximation;
        }

        /// <summary>
        /// A Smoothie Viscosity kernel.
        /// </summary>
        /// <param name="pInfo">Physical information.</param>
        /// <param name="x">The input.</param>
        /// <returns>The result of the input value through a Visocosity kernel.</returns>
        public static Vector3 Viscosity(FluidParticlePhysicsInfo pInfo, float x)
        {
            // Normalization 15 / (2π h³).
            float visco = 15f / (2 * Mathf.PI * pInfo.smoothingDistanceCubed);
            Vector3 resultApproximation = Vector3.zero;
            if (pInfo.v < float.Epsilon) {
                resultApproximation = pInfo.towardsNormalized * float.Epsilon;
                return resultApproximation;
            }
            if (pInfo.v > 0f && pInfo.v < 1f) {
                // Only the first term carries visco × x; with h = 1, v = 0.5 and x = 3
                // (FluidSolver's lapW for those values) the bracket is 0.448 + 0.25 + 1 − 1, about
                // 0.698.
                resultApproximation = pInfo.towardsNormalized * (visco * x * (pInfo.vCubed / (2 * pInfo.smoothingDistanceCubed)) + pInfo.vSquared / pInfo.smoothingDistanceSquared + pInfo.smoothingDistance / (2 * pInfo.v) - 1f);
            }
            else {
                resultApproximation = Vector3.zero;
            }
            return resultApproximation;
        }


        /// <summary>
        /// A Smoothie Kernel for 2D.
        /// </summary>
        /// <param name="pInfo">Physical information</param>
        /// <param name="x">Input value</param>
        /// <returns>The result of the input value through a B-Spline.</returns>
        public static float BSpline2D(FluidParticlePhysicsInfo pInfo, float x)
        {
            // 2D normalization 10 / (7π h²); the segments below match BSpline.
            float Cubic3 = 10f / (7 * Mathf.PI * pInfo.smoothingDistanceSquared);
            float resultApproximation = 0f;
            if (pInfo.v < 1f && pInfo.v > 0f) {
                resultApproximation = x / pInfo.pDensity * (Cubic3 * (1 - pInfo.vSquared * 2.25f) + pInfo.vCubed * 0.421875f);
            }
            else if (pInfo.v < 2f) {
                resultApproximation = x / pInfo.pDensity * (Cubic3 * .25f * (2 - pInfo.v) * (2 - pInfo.v) * (2 - pInfo.v));
            }
            return resultApproximation;
        }

        /// <summary>
        /// Same formula and range as Poly6.
        /// </summary>
        public static float Poly62D(FluidParticlePhysicsInfo pInfo, float x)
        {
            float Poly6 = 315f / (64f * Mathf.PI * (pInfo.smoothingDistance6 * pInfo.smoothingDistanceCubed));
            float resultApproximation = 0f;
            if (pInfo.v > 0f && pInfo.v < 1f) {
                resultApproximation = x / pInfo.pDensity * (Poly6 * (pInfo.smoothingDistanceSquared - pInfo.vSquared) * (pInfo.smoothingDistanceSquared - pInfo.vSquared) * (pInfo.smoothingDistanceSquared - pInfo.vSquared));
            }
            return resultApproximation;
        }

        /// <summary>
        /// A Smoothie Spiky kernel for 2D.
        /// </summary>
        /// <param name="pInfo">Physical information.</param>
        /// <returns>The result of the input value through a Spiky kernel.</returns>
        public static Vector3 Spiky2D(FluidParticlePhysicsInfo pInfo)
        {
            // Same formula as Spiky, including the near-zero guard.
            float spiky = 15f / (Mathf.PI * pInfo.smoothingDistance6);
            Vector3 resultApproximation = Vector3.zero;
            if (pInfo.v < float.Epsilon) {
                resultApproximation = pInfo.towardsNormalized * float.Epsilon;
                return resultApproximation;
            }
            if (pInfo.v > 0f && pInfo.v < 1f) {
                resultApproximation = pInfo.towardsNormalized * -spiky * 3f * (pInfo.smoothingDistance - pInfo.v) * (pInfo.smoothingDistance - pInfo.v) / pInfo.v;
                resultApproximation *= spiky * (pInfo.smoothingDistance - pInfo.v) * (pInfo.smoothingDistance - pInfo.v) * (pInfo.smoothingDistance - pInfo.v);
            }
            else {
                resultApproximation = Vector3.zero;
            }

            return resultApproximation;
        }

        /// <summary>
        /// A Smoothie Viscosity kernel for 2D.
        /// </summary>
        /// <param name="pInfo">Physical information.</param>
        /// <param name="x">The input.</param>
        /// <returns>The result of the input value through a Visocosity kernel.</returns>
        public static Vector3 Viscosity2D(FluidParticlePhysicsInfo pInfo, float x)
        {
            // Same formula as Viscosity.
            float visco = 15f / (2 * Mathf.PI * pInfo.smoothingDistanceCubed);
            Vector3 resultApproximation = Vector3.zero;
            if (pInfo.v < float.Epsilon) {
                resultApproximation = pInfo.towardsNormalized * float.Epsilon;
                return resultApproximation;
            }
            if (pInfo.v > 0f && pInfo.v < 1f) {
                resultApproximation = pInfo.towardsNormalized * (visco * x * (pInfo.vCubed / (2 * pInfo.smoothingDistanceCubed)) + pInfo.vSquared / pInfo.smoothingDistanceSquared + pInfo.smoothingDistance / (2 * pInfo.v) - 1f);
            }
            else {
                resultApproximation = Vector3.zero;
            }
            return resultApproximation;
        }
    }
}
