/*
 * Planar solver variant: the constructor locks the particle's rigidbody to the plane chosen by the
 * fluid's dimensions and enables the solver, and RunSolver repeats the base per-neighbor update
 * with the 2D kernels. The base constructor reads particle.fluid.manager, so the particle must
 * already belong to a fluid.
 */
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
    public sealed class FluidSolver2D : FluidSolver
    {
        public FluidSolver2D(IFluidParticle particle)
            : base(particle)
        {
            // XYZ matches no branch and leaves the rigidbody's constraints as they were; each
            // other value freezes rotation plus the one excluded axis.
            if (particle.fluid.dimensions == FluidAxes.XY)
                particle.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
            else if (particle.fluid.dimensions == FluidAxes.XZ)
                particle.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
            else if (particle.fluid.dimensions == FluidAxes.YZ)
                particle.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionX;
            // Setting true never clears neighbors; only false does.
            enabled = true;
        }

        /// <summary>
        /// Order matters: density is written before the pressure gradient reads it, and viscosity
        /// before its reciprocal scales the viscosity term, where a viscosity of zero gives an
        /// infinite factor.
        /// </summary>
        public override void RunSolver(FluidParticlePhysicsInfo otherInfo)
        {
            // Calculate the density, color and viscosity.
            particle.density = particle.fluid.initialDensity - FluidKernels.Poly62D(otherInfo, particle.density);
            particle.color = 1f - FluidKernels.Poly62D(otherInfo, particle.color);
            particle.viscosity = particle.fluid.viscosity - FluidKernels.BSpline2D(otherInfo, particle.viscosity);
            // Using an approximation of the equation of state, find the pressure gradient.
            particle.pressureGradient = particle.fluid.speedOfSound * particle.fluid.speedOfSound * (particle.density - particle.fluid.initialDensity);

            // Calculate the pressure term.
            // Calculate the three Navier-Stokes terms.
            // Pressure term.
            pressureTerm = FluidKernels.Spiky2D(otherInfo);
            // Viscosity Term.
            float lapW = ((6f / otherInfo.smoothingDistanceCubed) * (otherInfo.smoothingDistance - otherInfo.v));
            viscosityTerm = (1f / particle.viscosity) * FluidKernels.Viscosity2D(otherInfo, lapW);
            // Calculate surface tension additively. Only apply to surface particles.
            if (particle.surfaceParticle && otherInfo.surfaceParticle)
                surfaceTension = otherInfo.towards * (particle.fluid.surfaceTension / particle.density * FluidKernels.BSpline2D(otherInfo, particle.fluid.surfaceTension));
            else
                surfaceTension = Vector3.zero;
        }
    }
}
