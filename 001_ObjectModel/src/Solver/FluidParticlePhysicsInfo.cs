using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
    /// <summary>
    /// A per-pair snapshot of a particle and one neighbor. As a struct, each RunSolver call
    /// receives its own copy.
    /// </summary>
    public struct FluidParticlePhysicsInfo
    {
        /// <summary>
        /// Represents the given particle's position.
        /// </summary>
        public Vector3 particlePosition;

        /// <summary>
        /// The other particle's position.
        /// </summary>
        public Vector3 pPosition;

        /// <summary>
        /// The towards vector.
        /// </summary>
        public Vector3 towards;

        /// <summary>
        /// The towards vector's magnitude.
        /// </summary>
        public float towardsMag;

        /// <summary>
        /// The Normalized towards vector.
        /// </summary>
        public Vector3 towardsNormalized;

        /// <summary>
        /// The other particle's density.
        /// </summary>
        public float pDensity;

        /// <summary>
        /// The other particle's pressure.
        /// </summary>
        public float pPressure;

        /// <summary>
        /// The smoothing distance according to the kernels. Useful if smoothing distance should be changing dynamically.
        /// </summary>
        public float smoothingDistance;

        /// <summary>
        /// Smoothing distance squared.
        /// </summary>
        public float smoothingDistanceSquared;

        /// <summary>
        /// Smoothing distance cubed.
        /// </summary>
        public float smoothingDistanceCubed;

        /// <summary>
        /// Smoothing distance raised to the sixth power. 
        /// </summary>
        public float smoothingDistance6;

        /// <summary>
        /// Distance between the two particles divided by the smoothing distance.
        /// </summary>
        public float v;

        /// <summary>
        /// Squared value of v.
        /// </summary>
        public float vSquared;

        /// <summary>
        /// Cubed value of v.
        /// </summary>
        public float vCubed;

        /// <summary>
        /// Whether or not the particle is a surface particle.
        /// </summary>
        public bool surfaceParticle;

        public FluidParticlePhysicsInfo(IFluidParticle particle, IFluidParticle other)
        {
            surfaceParticle = particle.surfaceParticle;
            particlePosition = particle.position;
            pPosition = other.position;
            // Points from the neighbor to this particle (particle − other).
            towards = particlePosition - pPosition;
            towardsMag = towards.magnitude;
            // For coincident particles, Unity's normalized returns the zero vector instead of
            // dividing by zero.
            towardsNormalized = towards.normalized;
            pDensity = other.density;
            // pPressure holds the neighbor's pressureGradient value.
            pPressure = other.pressureGradient;
            // Only this particle's smoothing distance is used. The neighbor's own distance plays
            // no part.
            smoothingDistance = particle.smoothingDistance;
            smoothingDistanceSquared = smoothingDistance * smoothingDistance;
            smoothingDistanceCubed = smoothingDistanceSquared * smoothingDistance;
            // h⁶ = (h³)². With h = 2, that is 8 × 8 = 64.
            smoothingDistance6 = smoothingDistanceCubed * smoothingDistanceCubed;
            // v is distance in smoothing radii. Points 0.3 apart with h = 0.6 give v = 0.5,
            // vSquared 0.25 and vCubed 0.125. A zero smoothing distance makes v infinite or NaN.
            v = towardsMag / smoothingDistance;
            vSquared = v * v;
            vCubed = vSquared * v;
        }
    }
}
