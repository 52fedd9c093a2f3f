/*
 * Checks the fluid solver's arithmetic on particles placed by hand on the x axis, with every
 * smoothing distance fixed at 1. The tests cover kernel values at distances 0.5 and 1.5, the
 * density, pressure and color that one neighbour produces, and which particles the neighbour
 * search returns. Each test gets its particles from Particles, which resets the player loop and
 * builds a fresh fluid, so no earlier test's objects take part.
 */
using BrireTix.Fluvio;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.ObjectModel;
using BrireTix.Fluvio.Solvers;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The solver's rules for particles at known places (smoothing distance h = 1).
    public class FluidSolverTests
    {
        static IFluidParticle[] Particles(params float[] xs)
        {
            PlayerLoop.Reset();
            GameObject go = new GameObject("Water");
            Fluid fluid = go.AddComponent<Fluid>();
            // Setting the initial, minimum and maximum smoothing distances all to 1 keeps the
            // kernel support fixed. A speed of sound of 10 makes the pressure factor c^2 equal
            // 100.
            fluid.initialSmoothingDistance = fluid.minSmoothingDistance = fluid.maxSmoothingDistance = 1;
            fluid.speedOfSound = 10;
            FluidCubeEmitter emitter = go.AddComponent<FluidCubeEmitter>();
            // With a cap of 0 the emitter adds nothing itself, so the fluid holds exactly the
            // listed positions.
            emitter.maxParticles = 0; // placed by hand below
            IFluidParticle[] particles = new IFluidParticle[xs.Length];
            for (int i = 0; i < xs.Length; i++)
            {
                particles[i] = fluid.CreateParticle(emitter, new Vector3(xs[i], 0, 0), Vector3.zero);
            }
            return particles;
        }

        [Fact]
        public void KernelValuesAtKnownDistances()
        {
            IFluidParticle[] p = Particles(0, 0.5f, 1.5f);
            FluidParticlePhysicsInfo near = new FluidParticlePhysicsInfo(p[0], p[1]);
            FluidParticlePhysicsInfo far = new FluidParticlePhysicsInfo(p[0], p[2]);

            Assert.Equal(0.5f, near.v, 5);
            // Worked: 315/(64π) ≈ 1.5667 and (1 − 0.5²)³ = 0.421875, which multiply to about
            // 0.66094.
            Assert.Equal(0.660944f, FluidKernels.Poly6(near, 1000), 4);      // 315/(64 pi h^9) (h^2 - v^2)^3
            Assert.Equal(0.191995f, FluidKernels.BSpline(near, 1000), 4);
            Assert.Equal(4.274487f, FluidKernels.Spiky(near).x, 4);          // along p0 - p1, i.e. -x, times a negative factor
            Assert.Equal(0f, FluidKernels.Poly6(far, 1000));                 // outside the support (v >= 1)
            Assert.Equal(Vector3.zero, FluidKernels.Spiky(far));
            Assert.Equal(0.009947f, FluidKernels.BSpline(far, 1000), 5);     // B-spline reaches to v = 2
        }

        [Fact]
        public void DensityAndPressureOfAKnownPair()
        {
            IFluidParticle[] p = Particles(0, 0.5f);

            p[0].solver.RunSolver(new FluidParticlePhysicsInfo(p[0], p[1]));

            // One neighbour's Poly6 value, 0.660944, is taken off the starting 1000.
            Assert.Equal(1000 - 0.660944f, p[0].density, 3);
            // Worked: (999.339056 − 1000) × 10² = −66.0944, so the initial density here is 1000.
            Assert.Equal(-66.0944f, p[0].pressureGradient, 2);              // c^2 (density - initial density), c = 10
            // 0.00066094 is the same 0.660944 divided by 1000.
            Assert.Equal(1 - 0.00066094f, p[0].color, 6);
        }

        [Fact]
        public void NeighboursAreTheParticlesWithinTwiceTheSmoothingDistance()
        {
            // With h = 1, twice the smoothing distance is 2, so the particles at 0.5 and 1.5 count
            // as neighbours and the one at 5 does not.
            IFluidParticle[] p = Particles(0, 0.5f, 1.5f, 5);
            // The tree is built before Solve so that the neighbour search has particles to query.
            p[0].fluid.manager.GenerateTree();

            p[0].solver.Solve();

            // The expected list includes p[0] itself, in creation order.
            Assert.Equal(new[] { p[0], p[1], p[2] }, p[0].solver.neighbors);
        }
    }
}
