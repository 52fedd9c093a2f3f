/*
 * Contract for a fluid: simulation switches, smoothing and physics settings, rendering materials,
 * particle creation and destruction, plugins and bounds queries, combined with registration, reset
 * and centroid lookup. FluidSolver reads its manager and physics settings through this interface
 * on every step.
 */
using System.Collections.Generic;
using BrireTix.Fluvio;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluid : IRegisterable, IResettable, ICentroid<IFluidParticle>
    {
        UnityEngine.GameObject gameObject { get; }

        #region General Behaviour

        bool simulated { get; set; }

        bool multithreaded { get; set; }

        bool useGravity { get; set; }

        /// <summary>
        /// FluidSolver2D freezes the rigidbody position axis this value excludes; XYZ leaves
        /// constraints untouched.
        /// </summary>
        FluidAxes dimensions { get; set; }

        FluidCollisionType collisionType { get; set; }

        bool sendCollisionMessages { get; set; }

        UnityEngine.PhysicMaterial physicMaterial { get; set; }

        int layer { get; set; }

        /// <summary>
        /// FluidSolver takes its particle pool and kd-tree from this manager; a null tree means the
        /// solver finds no neighbors.
        /// </summary>
        IParticleManager manager { get; }

        #endregion General Behaviour

        #region Smoothing

        float initialSmoothingDistance { get; set; }

        float minSmoothingDistance { get; set; }

        float maxSmoothingDistance { get; set; }

        /// <summary>
        /// FluidSolver asks the tree for this many plus two nearest particles within twice the
        /// smoothing distance, then uses at most this many.
        /// </summary>
        int desiredInteractions { get; set; }

        float adaptionSpeed { get; set; }

        #endregion Smoothing

        #region Physics

        float particleMass { get; set; }

        /// <summary>
        /// Each density update subtracts from this value, and the pressure gradient is zero when
        /// density equals it.
        /// </summary>
        float initialDensity { get; set; }

        float viscosity { get; set; }

        float surfaceTension { get; set; }

        /// <summary>
        /// Squared in the pressure gradient: with 10 and a density 0.5 above initial, the gradient
        /// is 50.
        /// </summary>
        float speedOfSound { get; set; }

        /// <summary>
        /// Divided by each particle's mass to give the interactive term added to the summed
        /// neighbor forces.
        /// </summary>
        UnityEngine.Vector3 interactiveForce { get; set; }

        /// <summary>
        /// Zero stops FluidSolver's per-neighbor solving; otherwise it scales the total force
        /// together with particle mass.
        /// </summary>
        float damping { get; set; }

        #endregion Physics

        #region Rendering

        UnityEngine.GameObject particlePrefab { get; set; }

        UnityEngine.Material material { get; set; }

        IList<UnityEngine.Material> materials { get; }

        UnityEngine.Material GetMaterial(int index);

        int materialCount { get; }

        void SetMaterials(IList<UnityEngine.Material> materials);

        void SetMaterial(int index, UnityEngine.Material material);

        void ClearMaterials();

        #endregion Rendering

        #region Performance

        int treeUpdateFrequency { get; set; }

        #endregion Performance

        #region Particle Creation / Destruction

        IFluidParticle CreateParticle(IFluidEmitter emitter, UnityEngine.Vector3 position, UnityEngine.Vector3 force);

        void DestroyParticle(IFluidParticle particle);

        void DestroyParticle(IFluidParticle particle, float time);

        #endregion Particle Creation / Destruction

        #region Misc

        void Sleep();

        bool isSleeping { get; }

        float colliderSize { get; set; }

        IEnumerable<IFluidEmitter> emitters { get; }

        IList<IFluidParticle> particles { get; }

        int emitterCount { get; }

        int particleCount { get; }

        int pluginCount { get; }

        #endregion Misc

        #region Debugging

        UnityEngine.Bounds GetFluidBounds();

        UnityEngine.Bounds GetFluidBounds(float padding);

        #endregion Debugging

        #region Generation

        void RegenerateThreads();

        #endregion Generation

        #region Plugins

        void StartPlugin(IFluidPlugin plugin);

        void StopPlugin(IFluidPlugin plugin);

        void StartAllPlugins();

        void StopAllPlugins();

        T GetPlugin<T>() where T : IFluidPlugin;

        IEnumerable<T> GetPlugins<T>() where T : IFluidPlugin;

        IEnumerable<IFluidPlugin> GetAllPlugins();

        #endregion Plugins
    }
}
