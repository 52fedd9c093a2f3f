using System.Collections.Generic;
using BrireTix.Common.Collections;
using BrireTix.Common.Extensions;
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;

namespace BrireTix.Fluvio.Solvers
{
    /// <summary>
    /// Per-particle solver. Solve gathers neighbors and adds pairwise terms into mSum.
    /// UpdatePosition takes that sum once, clears it and applies it to the rigidbody velocity.
    /// </summary>
    [System.Serializable]
    public class FluidSolver : IFluidSolver
    {
        #region Fields

        /// <summary>
        /// Indices of the neighbors found in the particle pool.
        /// </summary>
        private int[] mNeighbors;

        /// <summary>
        /// The particle manager of the particle's fluid.
        /// </summary>
        private IParticleManager mParticleManager;

        /// <summary>
        /// The number of usable neighbors.
        /// </summary>
        private int mNeighborCount;

        /// <summary>
        /// The particle this solver is attached to.
        /// </summary>
        protected IFluidParticle particle;

        /// <summary>
        /// The locker object for the solver.
        /// </summary>
        protected readonly object mSolverLock = new object();

        /// <summary>
        /// The neighbor locker object.
        /// </summary>
        private readonly object mNeighborLock = new object();

        /// <summary>
        /// Is the solver enabled or not?
        /// </summary>
        private bool mEnabled = true;

        /// <summary>
        /// Used privately in Solve() for particle force summation.
        /// </summary>
        private Vector3 mSum = Vector3.zero;

        /// <summary>
        /// Pressure term based on <see cref="FluidKernels.Spiky(FluidParticlePhysicsInfo)"/>.
        /// </summary>
        protected Vector3 pressureTerm = Vector3.zero;

        /// <summary>
        /// Viscosity term based on <see cref="FluidKernels.Viscosity(FluidParticlePhysicsInfo, float)"/>.
        /// </summary>
        protected Vector3 viscosityTerm = Vector3.zero;

        /// <summary>
        /// Interactive term based on Newton's second law.
        /// </summary>
        protected Vector3 interactiveTerm = Vector3.zero;

        /// <summary>
        /// Surface tension term.
        /// </summary>
        protected Vector3 surfaceTension = Vector3.zero;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets and sets enabled.
        /// </summary>
        public bool enabled {
            get {
                return mEnabled;
            }

            // Disabling clears the neighbor array. Solve also skips the search while disabled, so
            // neighbors stays empty until the solver is re-enabled and solves again.
            set {
                if (!value)
                    ResetNeighbors();
                mEnabled = value;
            }
        }

        /// <summary>
        /// Gets a list of neighbors found by the solver.
        /// </summary>
        public IList<IFluidParticle> neighbors {
            // Builds a fresh list on each call, under mNeighborLock. Entries of -1 are skipped, so
            // the list can be shorter than neighborCount.
            get {
                List<IFluidParticle> list = new List<IFluidParticle>();
                lock (mNeighborLock) {
                    if (mNeighbors == null) {
                        return list;
                    }
                    for (int i = 0; i < mNeighborCount; ++i) {
                        if (mNeighbors[i] == -1) {
                            continue;
                        }
                        list.Add(mParticleManager.particlePool[mNeighbors[i]]);
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Gets the count of neighbors found by the solver.
        /// </summary>
        public int neighborCount {
            // Read without the lock. ResetNeighbors does not zero it, so it can stay nonzero while
            // neighbors returns an empty list.
            get {
                return mNeighborCount;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Create a new fluid solver.
        /// </summary>
        public FluidSolver()
        {

        }

        /// <summary>
        /// Create a new fluid solver.
        /// </summary>
        /// <param name="particle">Particle to attach this solver.</param>
        public FluidSolver(IFluidParticle particle)
        {
            this.particle = particle;
            // The manager is cached at construction. The particle must already belong to a fluid,
            // or this line throws.
            mParticleManager = particle.fluid.manager;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Finds potential neighbors for possible physics approximation.
        /// </summary>
        void FindNeighbors()
        {
            // If no fluid.
            if (particle.fluid == null) {
                // A zero count makes Solve's neighbor loop do nothing. The previous array is kept.
                mNeighborCount = 0;
                return;
            }
            // If no kdtree.
            KdTree tree = particle.fluid.manager.kdTree;
            // After this check, the lookup requests desiredInteractions + 2 points within twice
            // the smoothing distance, then keeps at most desiredInteractions. With 10 desired it
            // asks for 12 and uses up to 10.
            if (tree == null) {
                mNeighborCount = 0;
                return;
            }
            // Find all neighbors nearby and add them to neighbors by desiredInteractions count.
            mNeighbors = tree.FindNearest(particle.position, particle.fluid.desiredInteractions + 2, particle.smoothingDistance * 2f);
            // Real neighbor count is the smaller of the two between found neighbors and desiredInteractions.
            mNeighborCount = Mathf.Min(mNeighbors.Length, particle.fluid.desiredInteractions);
        }

        /// <summary>
        /// Empties the data for the neighbors.
        /// </summary>
        public void ResetNeighbors()
        {
            // Takes mNeighborLock so clearing cannot interleave with Solve's neighbor search or
            // the neighbors getter.
            lock (mNeighborLock) {
                mNeighbors = null;
            }
        }

        /// <summary>
        /// Attempt approximation of fluid physics using the particle's associated fluid.
        /// </summary>
        public void Solve()
        {
            // A disabled solver neither searches for neighbors nor adds to mSum.
            if (!mEnabled)
                return;
            // If the particle is null, skip it.
            if (particle == null)
                return;
            // Neighbor locking is important, as we want to wait until neighbors are ready before checking if we can solve.
            lock (mNeighborLock) {
                // Find potential neighbors.
                FindNeighbors();
            }
            // If the fluid's damping is zero, then the simulation is halted. Or if the particle is sleeping.
            if (particle.fluid == null || particle.fluid.damping == 0 || particle.isSleeping)
                return;
            // Exact float comparison. RunSolver sets color to 1 minus a kernel value, so it is 1
            // only when that kernel returned 0.
            if (particle.color != 1f)
                particle.surfaceParticle = false;
            else
                particle.surfaceParticle = true;
            // Only the first mNeighborCount indices are visited. Entries of -1, missing particles,
            // and neighbors with a null or disabled solver are skipped.
            if (mNeighborCount > 0) {
                for (int j = 0; j < mNeighborCount; ++j) {
                    // k indexes particlePool of the manager cached at construction.
                    int k = mNeighbors[j];
                    if (k == -1)
                        continue;
                    IFluidParticle r = mParticleManager.particlePool[k];
                    if (r == null)
                        continue;
                    if (r.solver == null)
                        continue;
                    if (!r.solver.enabled)
                        continue;
                    // Locking during physics calculation causes serious performance problems due to the huge number of particles.
                    RunSolver(new FluidParticlePhysicsInfo(particle, r));
                    // RunSolver runs outside the lock. Only the addition to mSum is guarded,
                    // pairing with the swap in UpdatePosition.
                    lock (mSolverLock) {
                        // Terms from every neighbor and every Solve call keep accumulating until
                        // UpdatePosition clears mSum.
                        mSum += (pressureTerm + viscosityTerm + surfaceTension);
                    }
                }
            }
        }

        /// <summary>
        /// Run the solver for a particle with a given neighbor.
        /// </summary>
        /// <param name="otherInfo"></param>
        public virtual void RunSolver(FluidParticlePhysicsInfo otherInfo)
        {
            // Calculate the density, color and viscosity.
            particle.density = particle.fluid.initialDensity - FluidKernels.Poly6(otherInfo, particle.density);
            // Like density above, color is recomputed from this neighbor alone, with its previous
            // value as kernel input. The last neighbor visited determines the final values.
            particle.color = 1f - FluidKernels.Poly6(otherInfo, particle.color);
            // The pressure gradient that follows is speedOfSound² × (density − initialDensity).
            // With c = 10 and a density excess of 0.02 it is 2. Equal densities give 0.
            particle.viscosity = particle.fluid.viscosity - FluidKernels.BSpline(otherInfo, particle.viscosity);
            // Using an approximation of the equation of state, find the pressure gradient.
            particle.pressureGradient = particle.fluid.speedOfSound * particle.fluid.speedOfSound * (particle.density - particle.fluid.initialDensity);
            
            // Calculate the pressure term.
            // Calculate the three Navier-Stokes terms.
            // Pressure term.
            pressureTerm = FluidKernels.Spiky(otherInfo);
            // Viscosity Term.
            float lapW = ((6f / otherInfo.smoothingDistanceCubed) * (otherInfo.smoothingDistance - otherInfo.v));
            // lapW = 6/h³ · (h − v). With h = 1 and v = 0.5 it is 3. Dividing by the viscosity
            // just written makes this term infinite when that viscosity is zero.
            viscosityTerm = (1f / particle.viscosity) * FluidKernels.Viscosity(otherInfo, lapW);
            // Calculate surface tension additively. Only apply to surface particles.
            if (particle.surfaceParticle && otherInfo.surfaceParticle)
                surfaceTension = otherInfo.towards * (particle.fluid.surfaceTension / particle.density * FluidKernels.BSpline(otherInfo, particle.fluid.surfaceTension));
            else
                surfaceTension = Vector3.zero;
        }

        /// <summary>
        /// Update the particle position according to physics approximations.
        /// </summary>
        public void UpdatePosition()
        {
            // Lock the sum from external reading/writing.
            Vector3 sum = Vector3.zero;
            // The swap happens under mSolverLock, so a concurrent addition in Solve lands in
            // either this step's sum or the next, never neither.
            lock (mSolverLock) {
                sum = mSum;
                mSum = Vector3.zero;
            }

            // The interactive term is the result of external forces based on Newton's second law.
            interactiveTerm = particle.fluid.interactiveForce / particle.particleMass;

            // Calculate total force.
            Vector3 j = ((sum + interactiveTerm) * (particle.particleMass * particle.fluid.damping));

            // If a valid calculation, apply physics and update the velocity.
            if (j.IsValid()) {
                // Force is mass × damping × (sum + interactiveForce/mass). Mass 2, damping 0.5 and
                // sum (1,0,0) with no interactive force give j = (1,0,0). A j that fails IsValid
                // is dropped, and mSum is already cleared. Rigidbody and Time are Unity
                // main-thread APIs, so this must not run on worker threads.
                particle.rigidbody.velocity += j * Time.deltaTime;
            }
        }

        #endregion
    }
}
