/*
 * Runs the fluid plug-in's emitters, solver, particle lifetimes, activation and lookups through
 * the real Fluid components, advancing game time with PlayerLoop. Each test first resets the loop
 * so that objects from earlier tests are gone. It then builds a fluid and an emitter through
 * NewFluid and AddEmitter, and runs frames until a condition holds or a time limit passes.
 * TreeCounter is added as a FluidPlugin and counts the callbacks the fluid sends, so tests can
 * observe tree updates and emissions from outside.
 */
using System;
using System.Linq;
using System.Threading;
using BrireTix.Fluvio;
using BrireTix.Fluvio.Emitters;
using BrireTix.Fluvio.ObjectModel;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The fluid plug-in's jobs, run through its own classes on the engine stand-in's player loop.
    public class FluidTests
    {
        /// <summary>
        /// trees counts tree-update callbacks and emitted sums the counts passed with each
        /// emission. The tests read both after running the loop.
        /// </summary>
        public class TreeCounter : FluidPlugin
        {
            public int trees, emitted;
            void OnTreeUpdate() { trees++; }
            void OnEmission(int count) { emitted += count; }
        }

        /// <summary>
        /// setup runs after AddComponent on an already active object, so any settings it makes land
        /// after the component exists. A null setup leaves the defaults.
        /// </summary>
        static Fluid NewFluid(string name, Action<Fluid> setup)
        {
            GameObject go = new GameObject(name);
            Fluid fluid = go.AddComponent<Fluid>();
            setup?.Invoke(fluid);
            return fluid;
        }

        /// <summary>
        /// The emitter goes on the fluid's own object. max caps the live particles and emission
        /// sets the rate at which they come.
        /// </summary>
        static T AddEmitter<T>(Fluid fluid, int max, int emission) where T : FluidEmitter
        {
            T emitter = fluid.gameObject.AddComponent<T>();
            emitter.maxParticles = max;
            emitter.emission = emission;
            return emitter;
        }

        [Theory]
        [InlineData("cube")]
        [InlineData("ellipsoid")]
        [InlineData("line")]
        [InlineData("mesh")]
        [InlineData("burst")]
        public void EachEmitterKindEmitsInItsShape(string kind)
        {
            PlayerLoop.Reset();
            GameObject go = new GameObject("Water");
            // The object sits away from the origin, and every shape check subtracts this position,
            // so each predicate is written in the object's local frame.
            go.transform.position = new Vector3(10, 0, 0);
            go.SetActive(false); // configured before the emitter wakes
            Fluid fluid = go.AddComponent<Fluid>();
            fluid.useGravity = false;
            fluid.damping = 0; // no solver forces: particles stay where they were put (burst: move along their force)
            // Each mesh particle has to land on one of these three vertices; a squared distance
            // under 1e-8 means within 1e-4.
            Vector3[] vertices = { new Vector3(0, 1, 0), new Vector3(0, 0, 3), new Vector3(-2, 0, 0) };
            Func<Vector3, bool> inShape;
            FluidEmitter emitter;
            switch (kind)
            {
                case "cube":
                    FluidCubeEmitter cube = go.AddComponent<FluidCubeEmitter>();
                    // Dimensions 2, 4, 6 are matched by half extents 1, 2, 3 in the predicate.
                    cube.dimensions = new Vector3(2, 4, 6);
                    (emitter, inShape) = (cube, p => Mathf.Abs(p.x) <= 1 && Mathf.Abs(p.y) <= 2 && Mathf.Abs(p.z) <= 3);
                    break;
                case "ellipsoid":
                    FluidEllipsoidEmitter ellipsoid = go.AddComponent<FluidEllipsoidEmitter>();
                    // Here the predicate treats dimensions 3, 1, 1 as semi-axes, giving x²/9 + y²
                    // + z² ≤ 1. The extra 0.0001 absorbs float rounding.
                    ellipsoid.dimensions = new Vector3(3, 1, 1);
                    (emitter, inShape) = (ellipsoid, p => p.x * p.x / 9 + p.y * p.y + p.z * p.z <= 1.0001f);
                    break;
                case "line":
                    (emitter, inShape) = (go.AddComponent<FluidLineEmitter>(), p => Mathf.Abs(p.x) <= 5.0001f && p.y == 0 && p.z == 0);
                    break;
                case "mesh":
                    FluidMeshEmitter mesh = go.AddComponent<FluidMeshEmitter>();
                    mesh.mesh = new Mesh { vertices = vertices };
                    (emitter, inShape) = (mesh, p => vertices.Any(v => (v - p).sqrMagnitude < 1e-8f));
                    break;
                default:
                    FluidBurstEmitter burst = go.AddComponent<FluidBurstEmitter>();
                    // XY axes keep burst particles in the plane z = 0.
                    burst.emitterAxes = FluidAxes.XY;
                    (emitter, inShape) = (burst, p => p.z == 0);
                    break;
            }
            // These are set while the object is inactive and take effect when it is activated on
            // the next line.
            emitter.maxParticles = 12;
            emitter.emission = 4;
            go.SetActive(true);

            // Up to 5 seconds of game time are allowed to reach the cap. The 10 frames afterwards
            // show that the count stays at 12 and that particles stay inside the shape.
            Assert.True(PlayerLoop.RunUntil(() => fluid.particleCount == 12, 5));
            PlayerLoop.Frames(10);

            Assert.Equal(12, fluid.particleCount);
            Assert.Equal(12, emitter.particleCount);
            foreach (IFluidParticle particle in fluid.particles)
            {
                Assert.Same(emitter, particle.emitter);
                Assert.True(inShape(particle.transform.position - go.transform.position), kind + " at " + particle.transform.position);
            }
            if (kind == "burst") // pushed outwards: moving along the offset from the centre
            {
                // A dot product above 0.999 means the velocity lies within about 2.6° of the
                // outward offset.
                Assert.All(fluid.particles, p => Assert.True(Vector3.Dot(p.rigidbody.velocity.normalized, (p.transform.position - go.transform.position).normalized) > 0.999f));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SolverStepsAndMovesParticles(bool multithreaded)
        {
            PlayerLoop.Reset();
            Fluid fluid = NewFluid("Water", f => f.multithreaded = multithreaded);
            FluidCubeEmitter emitter = AddEmitter<FluidCubeEmitter>(fluid, 30, 30);
            // A half-unit cube crowds 30 particles together so that the solver finds neighbours
            // for them.
            emitter.dimensions = new Vector3(0.5f, 0.5f, 0.5f);

            // Gravity alone only moves particles down: any sideways motion comes from the solver's forces.
            bool stepped = PlayerLoop.RunUntil(() =>
            {
                // Sleeping gives solver threads real time between frames when the fluid runs
                // multithreaded.
                Thread.Sleep(1);
                // Gravity pulls only along y, so the summed x and z speed must exceed 0.01 before
                // the step counts as a solver step.
                return fluid.particleCount == 30 && fluid.particles.Any(p => Mathf.Abs(p.velocity.x) + Mathf.Abs(p.velocity.z) > 0.01f);
            }, 10);

            Assert.True(stepped);
            // A neighbour count includes the particle itself, so a count above 1 means at least
            // one other particle was found.
            Assert.Contains(fluid.particles, p => p.solver.neighborCount > 1);
            Assert.Contains(fluid.particles, p => p.density != fluid.initialDensity);
        }

        [Fact]
        public void ParticlesDieAtTheEndOfTheirLife()
        {
            PlayerLoop.Reset();
            Fluid fluid = NewFluid("Water", null);
            FluidCubeEmitter emitter = AddEmitter<FluidCubeEmitter>(fluid, 10, 10);
            // Life 0.2 s with oneShotOnMax: emission stops once 10 particles exist, and all of
            // them expire together.
            emitter.particleLife = 0.2f;
            emitter.oneShotOnMax = true;

            Assert.True(PlayerLoop.RunUntil(() => fluid.particleCount == 10, 2));
            // 0.1 s after the cap is reached, all 10 particles are still alive.
            PlayerLoop.Run(0.1f);
            Assert.Equal(10, fluid.particleCount);

            // All particles die within a further 0.3 s; the next half second then shows that none
            // are re-emitted.
            Assert.True(PlayerLoop.RunUntil(() => fluid.particleCount == 0, 0.3f));
            PlayerLoop.Run(0.5f); // one shot: nothing is emitted again
            Assert.Equal(0, fluid.particleCount);
            Assert.Equal(0, emitter.particleCount);
            Assert.False(emitter.emit);
            // Dead particles stay in the pool with their objects deactivated.
            Assert.All(fluid.manager.particlePool, p => Assert.False(p.gameObject.activeSelf));
        }

        [Fact]
        public void ADeactivatedFluidEmitsAndUpdatesItsTreeAgainWhenReactivated()
        {
            PlayerLoop.Reset();
            Fluid fluid = NewFluid("Water", null);
            // Emitting one particle at a time keeps the emitter short of its cap across the
            // deactivation, so filling has to resume afterwards.
            FluidEmitter emitter = AddEmitter<FluidCubeEmitter>(fluid, 10, 1);
            TreeCounter plugin = fluid.gameObject.AddComponent<TreeCounter>();
            Assert.True(PlayerLoop.RunUntil(() => fluid.particleCount > 0, 2));

            fluid.gameObject.SetActive(false);
            PlayerLoop.Run(0.1f);
            fluid.gameObject.SetActive(true);
            // The tree count is taken after reactivation, and the wait below needs more than 5 new
            // tree updates on top of it.
            int trees = plugin.trees;

            Assert.True(PlayerLoop.RunUntil(() => emitter.particleCount == 10 && plugin.trees > trees + 5, 5));
        }

        [Fact]
        public void FindFindAllAndAllLocateFluids()
        {
            PlayerLoop.Reset();
            // Two fluids share the name A. The reset above leaves these three as the only fluids.
            Fluid a1 = NewFluid("A", null), a2 = NewFluid("A", null), b = NewFluid("B", null);

            Assert.Same(b, Fluid.Find("B"));
            Assert.Null(Fluid.Find("C"));
            // FindAll returns both A fluids in creation order.
            Assert.Equal(new IFluid[] { a1, a2 }, Fluid.FindAll("A"));
            Assert.Equal(3, Fluid.All().Length);
            Assert.Contains(b, Fluid.All());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PluginReceivesTreeUpdates(bool multithreaded)
        {
            PlayerLoop.Reset();
            Fluid fluid = NewFluid("Water", f => f.multithreaded = multithreaded);
            AddEmitter<FluidCubeEmitter>(fluid, 5, 5);
            TreeCounter plugin = fluid.gameObject.AddComponent<TreeCounter>();

            // The plugin finds the Fluid on its own object without any setup call.
            Assert.Same(fluid, plugin.fluid);
            Assert.Same(plugin, fluid.GetPlugin<TreeCounter>());
            // At least 10 tree updates must arrive, whether or not the fluid runs multithreaded.
            Assert.True(PlayerLoop.RunUntil(() => { Thread.Sleep(1); return plugin.trees >= 10; }, 10));
            // The emission counts add up to exactly the cap of 5.
            Assert.Equal(5, plugin.emitted);
            Assert.NotNull(fluid.manager.kdTree);
        }
    }
}
