/*
 * Per-particle solver: FluidSolver's Solve gathers neighbors and sums their forces through
 * RunSolver; UpdatePosition applies and then clears that sum.
 */
using System.Collections.Generic;
using BrireTix.Fluvio.Solvers;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluidSolver
    {
        bool enabled { get; set; }

        IList<IFluidParticle> neighbors { get; }

        int neighborCount { get; }

        void ResetNeighbors();

        void Solve();

        void RunSolver(FluidParticlePhysicsInfo otherInfo);

        void UpdatePosition();
    }
}
