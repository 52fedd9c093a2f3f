using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BrireTix.Common.Threading;

using BrireTix.Fluvio.ObjectModel;

using UnityEngine;

namespace BrireTix.Fluvio
{
    // The fluid that gives birth to FluidParticle objects and manages the FluidEmitter objects.
    public class Fluid : FluvioBase, IFluid
    {
        #region Unity Variables

        // Backing var for mMultithreaded
        [SerializeField]
        private bool mMultithreaded = false;

        // Backing var for mDimensions
        [SerializeField]
        private FluidAxes mDimensions;

        // Backing var for mCollisionType
        [SerializeField]
        private FluidCollisionType mCollisionType = FluidCollisionType.All;

        // Backing var for mSendCollisionMessages
        [SerializeField]
        private bool mSendCollisionMessages = true;

        // Backing var for mPhysicMaterial
        [SerializeField]
        private PhysicMaterial mPhysicMaterial;

        // Backing var for mLayer
        [SerializeField]
        private int mLayer;

        // Backing var for mManager
        [SerializeField]
        private FluidParticleManager mManager;

        // Backing var for mEmitters
        [SerializeField]
        private HashSet<IFluidEmitter> mEmitters = new HashSet<IFluidEmitter>();

        // Backing var for mParticles
        [SerializeField]
        private List<IFluidParticle> mParticles = new List<IFluidParticle>();

        // Backing var for mPlugins
        [SerializeField]
        private HashSet<IFluidPlugin> mPlugins = new HashSet<IFluidPlugin>();

        // Backing var for mSimulated
        [SerializeField]
        private bool mSimulated = true;

        // Backing var for mUseGravity
        [SerializeField]
        private bool mUseGravity = true;

        // Backing var for mInitialSmoothingDistance
        [SerializeField]
        private float mInitialSmoothingDistance = 12f;

        // Backing var for mMinSmoothingDistance
        [SerializeField]
        private float mMinSmoothingDistance = 10f;

        // Backing var for mMaxSmoothingDistance
        [SerializeField]
        private float mMaxSmoothingDistance = 14f;

        // Backing var for mDesiredInteractions
        [SerializeField]
        private int mDesiredInteractions = 8;

        // Backing var for mAdaptionSpeed
        [SerializeField]
        private float mAdaptionSpeed = 0.05f;

        // Backing var for mParticleMass
        [SerializeField]
        private float mParticleMass = 1f;

        // Backing var for mInitialDensity
        [SerializeField]
        private float mInitialDensity = 1000f;

        // Backing var for mViscosity
        [SerializeField]
        private float mViscosity = 0.05f;

        // Backing var for mSurfaceTension
        [SerializeField]
        private float mSurfaceTension = 10f;

        // Backing var for mSpeedOfSound
        [SerializeField]
        private float mSpeedOfSound = 1500f;

        // Backing var for mInteractiveForce
        [SerializeField]
        private Vector3 mInteractiveForce = Vector3.zero;

        // Backing var for mDamping
        [SerializeField]
        private float mDamping = 1f;

        // Backing var for mParticlePrefab
        [SerializeField]
        private GameObject mParticlePrefab;

        // Backing var for mMaterials
        [SerializeField]
        private Material[] mMaterials;

        // Backing var for mTreeUpdateFrequency
        [SerializeField]
        private int mTreeUpdateFrequency = 1;

        // Backing var for mColliderSize
        [SerializeField]
        private float mColliderSize = 25f * 0.0005f;

        // Backing var for mParticleCount
        private int mParticleCount = 0;

        // Backing var for mEmitterCount
        private int mEmitterCount = 0;

        // Backing var for mPluginCount
        private int mPluginCount = 0;

        #endregion

        // List of tasks and threads used if multithreading is enabled.
        private List<Action> mTasks = new List<Action>();
        /// <summary>
        /// One thread per particle chunk, created in step with mTasks by FluidUpdate_MultiThread.
        /// </summary>
        private List<ActionThread> mThreads = new List<ActionThread>();

        // One-off tasks and threads used for the quadtree.
        private Action mTreeTask;
        private ActionThread mTreeThread;

        // Multithreading has been initialized or not.
        private Boolean mMulti = false;
        /// <summary>
        /// These flags mean "threads are built". Clearing them makes the next multithreaded update
        /// rebuild from scratch.
        /// </summary>
        private Boolean mMultiTree = false;

        // Fluid has initialized or not
        private Boolean mInitialized;

        // Is fluid sleeping or not
        private Boolean mSleeping;

        // Editor variables
        [HideInInspector]
        public bool materialsFoldout_EDITOR = false;
        [HideInInspector]
        public int foldoutSize_EDITOR = 0;

        GameObject IFluid.gameObject
        {
            get
            {
                // Unity overloads the bool conversion of UnityEngine.Object, so a destroyed
                // component tests false here and the interface hands back null instead of a
                // destroyed object.
                if (this)
                {
                    return base.gameObject;
                }
                else
                {
                    return null;
                }
            }
        }

        // Unity Methods

        // When the editor loads, draw Gizmos for the Fluid.
        void OnDrawGizmos()
        {
            FluvioGizmos.DrawFluidGizmo(transform.position);
        }

        // When game object awakes, initialize manager.
        void Awake()
        {
            // The manager exists only after Awake. Before that, every member that goes through
            // manager dereferences null.
            mManager = new FluidParticleManager(this);
        }

        // When simulation updates, update fluid in either single or multithreaded modes.
        void FixedUpdate()
        {
            // The tree coroutine is started lazily from the first fixed step. OnDisable stops it
            // and clears mInitialized, so re-enabling the component starts exactly one new loop.
            if (!mInitialized)
            {
                StartCoroutine(TreeUpdate());
                mInitialized = true;
            }

            if (simulated)
            {
                // Sleep skips exactly one fixed step: the flag is cleared and the step returns
                // without updating particles. While simulated is false the flag is never cleared.
                if (mSleeping)
                {
                    mSleeping = false;
                    return;
                }

                if (multithreaded)
                {
                    FluidUpdate_MultiThread();
                }
                else
                {
                    FluidUpdate_SingleThread();
                }
            }
        }

        void OnDisable()
        {
            StopAllCoroutines();
            mInitialized = false;
        }

        void OnDestroy()
        {
            if (mManager != null) // As long as the manager has been initalized...
            {
                // Destroying the manager's parent object takes every particle object under it
                // along with it.
                DestroyImmediate(mManager.parentObject); // Remove parent and all children objects.
            }
        }

        #region Multi-Thread Control

        // Update in multithreading mode, with one thread per particle chunk.
        void FluidUpdate_MultiThread()
        {
            // Threads are built once. Each chunk is copied to an array here, so particles that
            // join or leave a chunk afterwards are not seen until mMulti is cleared, by
            // RegenerateThreads or a switch to single-threaded mode.
            if (!mMulti)
            {
                Debug.LogWarning("Fluvio: Multithreaded fluids are still under testing and may degrade performance. (" + name + ")");

                // Abort all currently running operations
                foreach (ActionThread thread in mThreads)
                {
                    // Threads from an earlier build are aborted before the lists are cleared, so
                    // no old worker keeps running unreferenced.
                    thread.Abort();
                }

                // Clear the list of tasks and threads.
                mTasks.Clear();
                mThreads.Clear();

                // Convert each particle into a simple action and add them to the queue.
                foreach (IEnumerable<IFluidParticle> chunk in manager.particleChunks)
                {
                    // The array and its length are declared inside the loop, so each lambda
                    // captures its own chunk rather than the last one.
                    IFluidParticle[] particles = chunk.ToArray();
                    int length = particles.Length;

                    Action update = () =>
                    {
                        for (int i = 0; i < length; i++)
                        {
                            particles[i].ParticleUpdate();
                        }
                    };

                    mTasks.Add(update);
                    mThreads.Add(ThreadUtility.CreateThread(update)); // Create as many threads as needed
                }

                mMulti = true;
            }

            // Then update using every thread that can be run concurrently.
            for (int i = 0; i < mThreads.Count; ++i)
            {
                // A chunk whose previous run is still in progress is not started again this step;
                // it simply misses the step.
                if (!mThreads[i].IsAlive)
                {
                    mThreads[i].Start();
                }
            }
        }

        // Basic non-threaded update.
        void FluidUpdate_SingleThread()
        {
            // When switching back from multithreaded mode, the workers are aborted before the main
            // thread updates particles. This stops a particle from being updated by two threads at
            // once.
            if (mMulti) // If previously updating in multithreading mode...
            {
                foreach (ActionThread thread in mThreads) // ...abort all threads.
                {
                    thread.Abort();
                }
                mTasks.Clear();
                mThreads.Clear();
                mMulti = false;
            }

            // ...go through every particle and update.
            foreach (IFluidParticle particle in manager.particlePool)
            {
                particle.ParticleUpdate();
            }
        }

        // Update tree in single thread mode.
        void TreeUpdate_SingleThread()
        {
            // Aborts the tree thread before building the tree here, for the same reason.
            if (mMultiTree)
            {
                mTreeThread.Abort();
                mTreeTask = null;
                mMultiTree = false;
            }

            manager.GenerateTree();

            foreach (IFluidPlugin plugin in mPlugins)
            {
                plugin.SendMessage("OnTreeUpdate", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Update tree in a seperate thread.
        void TreeUpdate_MultiThread()
        {
            if (!mMultiTree)
            {
                mTreeTask = () =>
                {
                    manager.GenerateTree();

                    // OnTreeUpdate is handed to ThreadUtility.Dispatcher instead of being sent
                    // from the worker thread, because SendMessage is a Unity API.
                    ThreadUtility.Dispatcher.Dispatch(() =>
                    {
                        foreach (IFluidPlugin plugin in mPlugins)
                        {
                            plugin.SendMessage("OnTreeUpdate", SendMessageOptions.DontRequireReceiver);
                        }
                    }
                    );
                };
                mTreeThread = ThreadUtility.CreateThread(mTreeTask);
                mMultiTree = true;
            }

            // As with the particle threads, a tree build that is still running is not restarted.
            if (!mTreeThread.IsAlive)
            {
                mTreeThread.Start();
            }

        }

        // Tree update loop
        IEnumerator TreeUpdate()
        {
            // The loop ends once the component is disabled. OnDisable also stops it outright.
            while (enabled) // Not wasting time if it isn't being updated or enabled.
            {
                if (simulated)
                {
                    // While sleeping, the loop waits one extra fixed step before rebuilding the
                    // tree.
                    if (mSleeping)
                    {
                        yield return new WaitForFixedUpdate();
                    }

                    if (multithreaded)
                    {
                        TreeUpdate_MultiThread();
                    }
                    else
                    {
                        TreeUpdate_SingleThread();
                    }

                    // Mathf.Max keeps a zero or negative frequency at one step. For example, a
                    // frequency of 3 rebuilds the tree every third fixed step. The bound is
                    // re-read on each pass, so changing treeUpdateFrequency during a wait affects
                    // the current wait.
                    for (int i = 0; i < Mathf.Max(1, treeUpdateFrequency); ++i)
                    {
                        yield return new WaitForFixedUpdate();
                    }
                }
                else
                {
                    yield return new WaitForFixedUpdate();
                }
            }
        }

        #endregion

        #region Plugins

        void ChangePluginState_INTERNAL(IFluidPlugin plugin, bool state, bool all)
        {
            // mPluginCount tracks mPlugins through Register and Deregister, so zero means there is
            // nothing to change.
            if (mPluginCount == 0) return;

            if (all)
            {
                foreach (var p in mPlugins)
                {
                    p.active = state;
                }
            }
            else
            {
                // A plugin that is not registered with this fluid is left untouched.
                if (mPlugins.Contains(plugin))
                {
                    plugin.active = state;
                }
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Collects active particles with at least i neighbours. If none qualify, it retries with a
        /// lower threshold. Since neighborCount &lt; i here, destination always comes out as i - 1.
        /// Example: i = 8 with no particle above 5 neighbours retries at 7, then 6, then 5.
        /// Recursion stops when the threshold reaches 0 or no active particle is left below it.
        /// Each level scans every particle.
        /// </summary>
        void FindCandidates_INTERNAL(ref List<IFluidParticle> candidates, int i)
        {
            int destination = -1;
            bool found = false;

            foreach (IFluidParticle particle in mParticles)
            {
                if (!particle.gameObject.active) // No inactive particles can be the centroid.
                {
                    continue;
                }

                if (particle.solver.neighborCount < i)
                {
                    destination = Mathf.Max(particle.solver.neighborCount, i - 1);
                }
                else
                {
                    found = true;
                    candidates.Add(particle);
                }
            }

            // Candidates are only added at the level where some were found, so the list never
            // mixes thresholds.
            if (!found && destination >= 0)
            {
                FindCandidates_INTERNAL(ref candidates, destination);
            }
        }

        // Internal which tries to find the most centered particle of all particles.
        IFluidParticle FindCentroid_INTERNAL(ICollection<IFluidParticle> particleList, int minNeighbors)
        {
            List<IFluidParticle> centroidCandidates = new List<IFluidParticle>();
            IFluidParticle lastMostCenteredParticle = null;

            // With no registered particles there is no centroid, and the result is null.
            if (particleCount > 0)
            {
                FindCandidates_INTERNAL(ref centroidCandidates, desiredInteractions);
            }
            else
            {
                return null;
            }

            // A single candidate becomes the result directly. The loop then skips it at the
            // reference check, so minNeighbors is not applied to it.
            if (centroidCandidates.Count == 1)
            {
                lastMostCenteredParticle = centroidCandidates[0];
            }

            if (centroidCandidates.Count > 0)
            {
                // Only a candidate whose sum is below 999999 can be chosen. If none is, the result
                // stays null, unless the single-candidate case above set it.
                float lastParticleSum = 999999;

                foreach (IFluidParticle particle in centroidCandidates)
                {
                    if (!particle.gameObject.active) // No inactive particles can be the centroid.
                    {
                        continue;
                    }

                    if (particle == lastMostCenteredParticle) // Reference comparison is less time-consuming.
                    {
                        continue;
                    }

                    if (particle.solver.neighborCount < minNeighbors) // Ignore any particles that don't meet the minimum number of required neighbors.
                    {
                        continue;
                    }

                    float tempSum = 0;

                    foreach (IFluidParticle neighbor in particle.solver.neighbors) // Go through every one of the particle's neighbors...
                    {
                        if (!neighbor.gameObject.active) // No inactive particles can ever be neighbors, and so are skipped.
                        {
                            continue;
                        }

                        // Sum of squared distances to active neighbours; the smallest sum wins.
                        // Example: neighbours at distances 1 and 2 give 1 + 4 = 5. A candidate
                        // with no active neighbours sums to 0 and therefore wins.
                        tempSum += (neighbor.position - particle.position).sqrMagnitude;
                    }

                    if (tempSum < lastParticleSum)
                    {
                        lastParticleSum = tempSum;
                        lastMostCenteredParticle = particle;
                    }
                }
            }

            return lastMostCenteredParticle;
        }

        // Internal which registers or deregisters emitters.
        void RegisterEmitter_INTERNAL(IFluidEmitter emitter, bool addObject)
        {
            if (mEmitters == null)
            {
                return;
            }

            // Adding a duplicate or removing an unknown emitter does nothing, which keeps
            // mEmitterCount equal to the set size.
            if (addObject && !mEmitters.Contains(emitter))
            {
                mEmitters.Add(emitter);
                mEmitterCount = mEmitterCount + 1;
            }
            else if (!addObject && mEmitters.Contains(emitter))
            {
                mEmitters.Remove(emitter);
                mEmitterCount = mEmitterCount - 1;
            }
        }

        // Internal which registers or deregisters particles.
        void RegisterParticle_INTERNAL(IFluidParticle particle, bool addObject)
        {
            // Add a particle if addObject is true and the list doesn't already contain it.
            if (addObject && !mParticles.Contains(particle))
            {
                // mParticles is a List, so the Contains check above is a linear scan on every
                // registration. The particle's fluid back-reference is set here and cleared again
                // on removal.
                mParticles.Add(particle);
                mParticleCount = mParticleCount + 1;
                particle.fluid = this;
            }
            // Otherwise remove.
            else if (!addObject && mParticles.Contains(particle))
            {
                mParticles.Remove(particle);
                mParticleCount = mParticleCount - 1;
                particle.fluid = null;
            }
        }

        // Internal which registers or deregisters plugins.
        void RegisterPlugin_INTERNAL(IFluidPlugin plugin, bool addObject)
        {
            if (addObject && !mPlugins.Contains(plugin))
            {
                mPlugins.Add(plugin);
                mPluginCount = mPluginCount + 1;
                // As with particles, the plugin's fluid reference follows its membership in this
                // set.
                plugin.fluid = this;
            }
            else if (!addObject && mPlugins.Contains(plugin))
            {
                mPlugins.Remove(plugin);
                mPluginCount = mPluginCount - 1;
                plugin.fluid = null;
            }
        }

        #endregion

        #region Public Static Interface

        /// <summary>
        /// Finds the loaded Fluid with the targeted name and returns the interface connected to it.
        /// </summary>
        /// <param name="name">Game object name of target Fluid.</param>
        /// <returns></returns>
        public static IFluid Find(string name)
        {
            // Returns the first Fluid whose game object has this name, in whatever order Unity
            // reports them, or null if none matches.
            var objects = FindSceneObjectsOfType(typeof(Fluid));
            foreach (var item in objects)
            {
                if (item.name == name)
                {
                    return (IFluid)item;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds any loaded Fluids that have the targeted game object name and return the interfaces connected to them.
        /// </summary>
        /// <param name="name">Game object names of targeted Fluids.</param>
        /// <returns></returns>
        public static IFluid[] FindAll(string name)
        {
            // An empty array, never null, when nothing matches.
            var objects = FindSceneObjectsOfType(typeof(Fluid));
            List<IFluid> found = new List<IFluid>();
            foreach (var item in objects)
            {
                if (item.name == name)
                {
                    found.Add((IFluid)item);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Finds all loaded Fluids and returns the interfaces connected to them. Best method for caching as creating and destroying Fluids 
        /// is very expensive.
        /// </summary>
        /// <returns></returns>
        public static IFluid[] All()
        {
            return FindSceneObjectsOfType(typeof(Fluid)).Cast<IFluid>().ToArray();
        }

        #endregion

        #region IFluid Members

        /// <summary>
        /// Regenerate the threads used in multithreading mode. Only ever called by the editor when multithreading is toggled. For internal use only.
        /// </summary>
        public void RegenerateThreads()
        {
            // Only the flags are cleared. The next multithreaded particle update aborts the old
            // workers and rebuilds from the current chunks, and the next multithreaded tree update
            // creates a new tree thread.
            mMulti = false;
            mMultiTree = false;
        }

        /// <summary>
        /// Get the bounds that enclose every particle before creation of the manager.
        /// </summary>
        /// <returns>AABB</returns>
        public Bounds GetFluidBounds()
        {
            // Same as GetFluidBounds with zero padding.
            return manager.GetFluidBounds(0);
        }

        /// <summary>
        /// Get the bounds that enclose every particle before creation of the manager with a certain amount of padding.
        /// </summary>
        /// <param name="padding">Padding in unity units.</param>
        /// <returns>AABB</returns>
        public Bounds GetFluidBounds(float padding)
        {
            return manager.GetFluidBounds(padding);
        }

        /// <summary>
        /// Create a particle at the target position, initializing it with a desired velocity.
        /// </summary>
        /// <param name="emitter">Emitter associated with the particle.</param>
        /// <param name="position">Position to create it at.</param>
        /// <param name="force">Velocity to initialize it with.</param>
        /// <returns>A particle.</returns>
        public IFluidParticle CreateParticle(IFluidEmitter emitter, Vector3 position, Vector3 force)
        {
            return manager.CreateParticle(emitter, position, force);
        }

        /// <summary>
        /// Destroy a particle.
        /// </summary>
        /// <param name="particle">Particle to destroy.</param>
        public void DestroyParticle(IFluidParticle particle)
        {
            // Zero delay.
            manager.DestroyParticle(particle, 0);
        }

        /// <summary>
        /// Destroy a particle after some time.
        /// </summary>
        /// <param name="particle">Particle to destroy.</param>
        /// <param name="time">Delay in time.</param>
        public void DestroyParticle(IFluidParticle particle, float time)
        {
            manager.DestroyParticle(particle, time);
        }

        /// <summary>
        /// Start a registered plugin.
        /// </summary>
        /// <param name="plugin">Targeted plugin.</param>
        public void StartPlugin(IFluidPlugin plugin)
        {
            ChangePluginState_INTERNAL(plugin, true, false);
        }

        /// <summary>
        /// Counterpart of StartPlugin; a no-op while no plugins are registered.
        /// </summary>
        public void StopPlugin(IFluidPlugin plugin)
        {
            ChangePluginState_INTERNAL(plugin, false, false);
        }

        /// <summary>
        /// Start all plugins.
        /// </summary>
        public void StartAllPlugins()
        {
            ChangePluginState_INTERNAL(null, true, true);
        }

        /// <summary>
        /// Counterpart of StartAllPlugins; a no-op while no plugins are registered.
        /// </summary>
        public void StopAllPlugins()
        {
            ChangePluginState_INTERNAL(null, false, true);
        }

        /// <summary>
        /// Retrieve a plugin that has the targeted type.
        /// </summary>
        /// <typeparam name="T">Type that inherits from IFluidPlugin.</typeparam>
        /// <returns></returns>
        public T GetPlugin<T>() where T : IFluidPlugin
        {
            // Returns the default of T when no plugins are registered or none is of type T.
            if (mPluginCount == 0)
                return default(T);

            List<IFluidPlugin> plugins = new List<IFluidPlugin>(mPlugins);
            return (T)plugins.Find(p => p is T);
        }

        /// <summary>
        /// Retrieve a list of plugins that have the targeted type.
        /// </summary>
        /// <typeparam name="T">Type that inherits from IFluidPlugin.</typeparam>
        /// <returns></returns>
        public IEnumerable<T> GetPlugins<T>() where T : IFluidPlugin
        {
            // Returns null when no plugins are registered, but an empty array when plugins exist
            // and none is of type T.
            if (mPluginCount == 0)
                return null;

            List<IFluidPlugin> plugins = new List<IFluidPlugin>(mPlugins);
            return Array.ConvertAll(plugins.FindAll(p => p is T).ToArray(), p => (T)p);
        }

        /// <summary>
        /// Retrieve a list of all plugins.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IFluidPlugin> GetAllPlugins()
        {
            // The live set is returned. Registering or deregistering a plugin while a caller
            // enumerates it makes the enumeration throw InvalidOperationException.
            return mPlugins;
        }

        // Material accessor.
        public Material GetMaterial(int index)
        {
            // With no array, index 0 reads as null and any other index throws. A negative index on
            // an existing array throws IndexOutOfRangeException from the array access, not
            // ArgumentException.
            if (mMaterials == null)
            {
                if (index == 0)
                {
                    return null;
                }
                throw new ArgumentException(index.ToString());
            }

            if (index >= mMaterials.Length)
            {
                throw new ArgumentException(index.ToString());
            }

            return mMaterials[index];
        }

        // Assign multiple materials. Will resize the list, so no need to destroy.
        public void SetMaterials(IList<Material> materials)
        {
            // A Material[] is stored as the same instance, so later changes by the caller show up
            // here. Any other list is copied. Null clears the materials.
            mMaterials = materials as Material[] ?? (materials != null ? materials.ToArray() : null);
        }

        // Material accessor.
        public void SetMaterial(int index, Material material)
        {
            // With no array, index 0 creates a one-slot array. The assignment below then writes
            // the same value again.
            if (mMaterials == null)
            {
                if (index == 0)
                {
                    mMaterials = new Material[1];
                    mMaterials[0] = material;
                }
                else
                {
                    throw new ArgumentException(index.ToString());
                }
            }

            // The array never grows here; use SetMaterials to resize.
            if (index >= mMaterials.Length)
            {
                throw new ArgumentException(index.ToString());
            }

            mMaterials[index] = material;
        }

        public void ClearMaterials()
        {
            mMaterials = null;
        }

        /// <summary>
        /// Force the fluid to skip one simulation cycle.
        /// </summary>
        public void Sleep()
        {
            // Cleared by the next fixed step, and only while simulated is true.
            mSleeping = true;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Whether or not to update this Fluid. Useful for implementing a fine-grained pause system.
        /// </summary>
        public bool simulated
        {
            get { return mSimulated; }
            set { mSimulated = value; }
        }

        /// <summary>
        /// Whether or not to update in multithreading mode.
        /// </summary>
        public bool multithreaded
        {
            get { return mMultithreaded; }
            set { mMultithreaded = value; }
        }

        /// <summary>
        /// Whether or not to use gravity on particles.
        /// </summary>
        public bool useGravity
        {
            get { return mUseGravity; }
            set { mUseGravity = value; }
        }

        /// <summary>
        /// How to collide with other objects.
        /// </summary>
        public FluidCollisionType collisionType
        {
            get { return mCollisionType; }
            set
            {
                switch (value)
                {
                    case FluidCollisionType.All:
                        // Unity has 32 layers. The matrix is set for the layer value at this
                        // moment, and changing layer later does not reapply it.
                        for (int i = 0; i < 32; ++i)
                        {
                            Physics.IgnoreLayerCollision(layer, i, false);
                        }
                        break;
                    case FluidCollisionType.None:
                        for (int i = 0; i < 32; ++i)
                        {
                            Physics.IgnoreLayerCollision(layer, i, true);
                        }
                        // None also turns collision messages off, and choosing another type does
                        // not turn them back on.
                        sendCollisionMessages = false;
                        break;
                    case FluidCollisionType.Others:
                        for (int i = 0; i < 32; ++i)
                        {
                            Physics.IgnoreLayerCollision(layer, i, false);
                        }
                        // IgnoreLayerCollision ignores by default, so after clearing everything,
                        // particles stop colliding with their own layer only.
                        Physics.IgnoreLayerCollision(layer, layer);
                        break;
                    case FluidCollisionType.Self:
                        for (int i = 0; i < 32; ++i)
                        {
                            Physics.IgnoreLayerCollision(layer, i);
                        }
                        // Everything is ignored first, then the fluid's own layer is re-enabled,
                        // so particles collide only with each other.
                        Physics.IgnoreLayerCollision(layer, layer, false);
                        break;
                }
                mCollisionType = value;
            }
        }

        /// <summary>
        /// Whether or not to send messages when colliding with other gameobjects.
        /// </summary>
        public bool sendCollisionMessages
        {
            get { return mSendCollisionMessages; }
            set { mSendCollisionMessages = value; }
        }

        /// <summary>
        /// Get the axes the Fluid will simulate.
        /// </summary>
        public FluidAxes dimensions
        {
            get
            {
                return mDimensions;
            }
            set
            {
                mDimensions = value;
            }
        }

        /// <summary>
        /// Get or set the physic material associated with the fluid.
        /// </summary>
        public PhysicMaterial physicMaterial
        {
            get
            {
                return mPhysicMaterial;
            }
            set
            {
                mPhysicMaterial = value;
            }
        }

        /// <summary>
        /// Get or set a layer the fluid is on.
        /// </summary>
        public int layer
        {
            get
            {
                return mLayer;
            }
            set
            {
                mLayer = value;
                // Moves the game object too, but the collision matrix from collisionType is not
                // recomputed for the new layer.
                gameObject.layer = value;
            }
        }

        /// <summary>
        /// Get the reference to the fluid's existing particle manager.
        /// </summary>
        public IParticleManager manager
        {
            get
            {
                return mManager;
            }
        }

        /// <summary>
        /// Get or set the boundaries of the smoothing distance particles used to determine density, neighbors etc., in unity units.
        /// This value is the starting value for particles in the fluid. This factor should have some relation to the particle mass.
        /// Larger smoothing distance means a larger area of effect for the particle.
        /// </summary>
        public float initialSmoothingDistance
        {
            get
            {
                return mInitialSmoothingDistance;
            }
            set
            {
                mInitialSmoothingDistance = value;
            }
        }

        public float minSmoothingDistance
        {
            get
            {
                return mMinSmoothingDistance;
            }
            set
            {
                mMinSmoothingDistance = value;
            }
        }

        public float maxSmoothingDistance
        {
            get
            {
                return mMaxSmoothingDistance;
            }
            set
            {
                mMaxSmoothingDistance = value;
            }
        }

        /// <summary>
        /// Get or set the desired number of (soft) interactions that can occur with any particle. Adaptive method only.
        /// </summary>
        public int desiredInteractions
        {
            get
            {
                return mDesiredInteractions;
            }
            set
            {
                mDesiredInteractions = value;
            }
        }

        /// <summary>
        /// Get or set the speed a particle can reach its desired number of interactions. Adaptive method only.
        /// </summary>
        public float adaptionSpeed
        {
            get
            {
                return mAdaptionSpeed;
            }
            set
            {
                mAdaptionSpeed = value;
            }
        }

        /// <summary>
        /// Get or set the initial mass of all created particles.
        /// </summary>
        public float particleMass
        {
            get
            {
                return mParticleMass;
            }
            set
            {
                mParticleMass = value;
            }
        }

        /// <summary>
        /// Get or set the resting density of this fluid.
        /// </summary>
        public float initialDensity
        {
            get
            {
                return mInitialDensity;
            }
            set
            {
                mInitialDensity = value;
            }
        }

        /// <summary>
        /// Get or set the fluid viscosity. Low values are thin, blue-ish fluids and higher values are thick, flowing fluids.
        /// </summary>
        public float viscosity
        {
            get
            {
                return mViscosity;
            }
            set
            {
                mViscosity = value;
            }
        }

        /// <summary>
        /// Get or set the fluid's surface tension. Lower values cause drops to split further, higher values make them sticker.
        /// </summary>
        public float surfaceTension
        {
            get
            {
                return mSurfaceTension;
            }
            set
            {
                mSurfaceTension = value;
            }
        }

        /// <summary>
        /// Get or set the speed of sound in this fluid, used to estimate pressure.
        /// </summary>
        public float speedOfSound
        {
            get
            {
                return mSpeedOfSound;
            }
            set
            {
                mSpeedOfSound = value;
            }
        }

        /// <summary>
        /// DEPRECATED, use Interactive Forces instead. Get or set the maximum force particles can apply on eachother.
        /// </summary>
        public Vector3 interactiveForce
        {
            get
            {
                return mInteractiveForce;
            }
            set
            {
                mInteractiveForce = value;
            }
        }

        /// <summary>
        /// Get or set the damping of the fluid. Higher values cause more resistance in the fluid.
        /// </summary>
        public float damping
        {
            get
            {
                return mDamping;
            }
            set
            {
                mDamping = value;
            }
        }

        /// <summary>
        /// Get or set the prefab used for created particles.
        /// </summary>
        public GameObject particlePrefab
        {
            get
            {
                return mParticlePrefab;
            }
            set
            {
                mParticlePrefab = value;
            }
        }

        /// <summary>
        /// Get or set the material associated with the first slot of the fluid.
        /// </summary>
        public Material material
        {
            get
            {
                if (mMaterials != null)
                {
                    if (mMaterials.Length > 0)
                    {
                        return mMaterials[0];
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (mMaterials != null)
                {
                    if (mMaterials.Length > 0)
                    {
                        // Only slot 0 is written. If the array is missing or empty it becomes a
                        // single slot; otherwise the other slots are kept.
                        mMaterials[0] = value;
                    }
                    else
                    {
                        mMaterials = new Material[1];
                        mMaterials[0] = value;
                    }
                }
                else
                {
                    mMaterials = new Material[1];
                    mMaterials[0] = value;
                }
            }
        }

        // Array of materials used to display fluid. Can contain multiple entries for complex rendering effects. Default size is 1 in editor.
        public IList<Material> materials
        {
            get
            {
                // The backing array itself, or null when there are no materials.
                return mMaterials;
            }
        }

        /// <summary>
        /// Get the current number of slots in the materials. Nothing to do with any drawing.
        /// </summary>
        public int materialCount
        {
            get
            {
                if (mMaterials == null)
                {
                    return 0;
                }
                return mMaterials.Length;
            }
        }

        /// <summary>
        /// Get or set how often to update the quadtree. Slower values results in less grid calculation value and better framerates.
        /// </summary>
        public int treeUpdateFrequency
        {
            get
            {
                return mTreeUpdateFrequency;
            }
            set
            {
                mTreeUpdateFrequency = value;
            }
        }

        /// <summary>
        /// Get the list of emitters that are currently active in the simulation. Emitters that are deactivated or destoyed are not supported.
        /// </summary>
        public IEnumerable<IFluidEmitter> emitters
        {
            get
            {
                return mEmitters;
            }
        }

        /// <summary>
        /// Get the list of particles that are currently active in the simulation. Particles that are deactivated or destoyed are not supported.
        /// </summary>
        public IList<IFluidParticle> particles
        {
            get
            {
                return mParticles;
            }
        }

        /// <summary>
        /// Get the number of emitters that are currently active in the simulation. Emitters that are deactivated or destoyed are not supported.
        /// </summary>
        public int emitterCount
        {
            get
            {
                return mEmitterCount;
            }
        }

        /// <summary>
        /// Get the number of particles that are currently active in the simulation. Particles that are deactivated or destoyed are not supported.
        /// </summary>
        public int particleCount
        {
            get
            {
                return mParticleCount;
            }
        }

        /// <summary>
        /// Determine if a fluid is considered not simulated. This is useful if you need to know if, for example, forces were applied on a fluid at the time of disabling.
        /// </summary>
        public bool isSleeping
        {
            get
            {
                return mSleeping;
            }
        }

        /// <summary>
        /// Get or set the size of any generated collider.
        /// </summary>
        public float colliderSize
        {
            get
            {
                return mColliderSize;
            }
            set
            {
                mColliderSize = value;
                // Before Awake there is no manager, and only the stored size changes.
                if (mManager != null)
                {
                    foreach (IFluidParticle particle in mManager.particlePool)
                    {
                        // The self-assignment is deliberate: it runs each pooled particle's
                        // smoothingDistance setter again after the collider size has changed.
                        particle.smoothingDistance = particle.smoothingDistance;
                    }
                }
            }
        }

        /// <summary>
        /// Get the number of plugins that are currently on all children particles.
        /// </summary>
        public int pluginCount
        {
            get
            {
                return mPluginCount;
            }
        }

        #endregion

        #region ICentroid<IFluidParticle> Members

        /// <summary>
        /// Find a particle somewhere in the center of the fluid with no minimum number of neighbors.
        /// </summary>
        /// <returns>The target particle, or null.</returns>
        public IFluidParticle FindCentroid()
        {
            return FindCentroid_INTERNAL(mParticles, 0);
        }

        /// <summary>
        /// Find a particle somewhere in the center of the fluid with a targeted number of minimum neighbors.
        /// </summary>
        /// <param name="minNeighbors">Minimum number of neighbors a particle should have to be considered, at the cost of some time.</param>
        /// <returns>The target particle, or null.</returns>
        public IFluidParticle FindCentroid(int minNeighbors)
        {
            return FindCentroid_INTERNAL(mParticles, minNeighbors);
        }

        #endregion

        #region IRegisterable Members

        /// <summary>
        /// Determine if an object is registered as a specific type. FluidEmitters, FluidParticles are registered as themselves as well as IFluidObject.
        /// </summary>
        /// <typeparam name="T">Type to register as. FluidEmitters, FluidParticles are registered as themselves as well as IFluidObject.</typeparam>
        /// <param name="item">Item to check for registration.</param>
        public bool isRegistered<T>(T item) where T : IFluidObject
        {
            // Registration for emitters
            if (item is IFluidEmitter)
            {
                // Checks run in the order emitter, particle, plugin, so an object implementing
                // several interfaces is judged by the first match. Any other IFluidObject throws
                // NotSupportedException.
                if (mEmitters.Contains(item as IFluidEmitter))
                {
                    return true;
                }

                return false;
            }

            // Registration for particles
            if (item is IFluidParticle)
            {
                if (mParticles.Contains(item as IFluidParticle))
                {
                    return true;
                }

                return false;
            }

            if (item is IFluidPlugin)
            {
                if (mPlugins.Contains(item as IFluidPlugin))
                {
                    return true;
                }

                return false;
            }

            throw new NotSupportedException(item.ToString());
        }

        /// <summary>
        /// Add an object to the fluid if not already registered as a specific type.
        /// </summary>
        /// <typeparam name="T">Type to register as.</typeparam>
        /// <param name="item">Item to register.</param>
        public void Register<T>(T item) where T : IFluidObject
        {
            // Same order and same exception as isRegistered. Registering something already
            // registered does nothing.
            if (item is IFluidEmitter)
            {
                RegisterEmitter_INTERNAL(item as IFluidEmitter, true);
            }
            else if (item is IFluidParticle)
            {
                RegisterParticle_INTERNAL(item as IFluidParticle, true);
            }
            else if (item is IFluidPlugin)
            {
                RegisterPlugin_INTERNAL(item as IFluidPlugin, true);
            }
            else
            {
                throw new NotSupportedException(item.ToString());
            }
        }

        /// <summary>
        /// Remove an object from the fluid if already registered as a specific type.
        /// </summary>
        /// <typeparam name="T">Type registered as.</typeparam>
        /// <param name="item">Item to remove.</param>
        public void Deregister<T>(T item) where T : IFluidObject
        {
            // Deregistering something not registered does nothing.
            if (item is IFluidEmitter)
            {
                RegisterEmitter_INTERNAL(item as IFluidEmitter, false);
            }
            else if (item is IFluidParticle)
            {
                RegisterParticle_INTERNAL(item as IFluidParticle, false);
            }
            else if (item is IFluidPlugin)
            {
                RegisterPlugin_INTERNAL(item as IFluidPlugin, false);
            }
            else
            {
                throw new NotSupportedException(item.ToString());
            }
        }

        #endregion

        #region Fluid Events

        /// <summary>
        /// Send a reset event for any FluidEmitters and FluidPlugins this fluid has.
        /// </summary>
        public void Reset()
        {
            // Unity also calls a MonoBehaviour method named Reset in the editor when the component
            // is first added or reset from the inspector, so this runs there as well as when
            // called directly.
            foreach (IFluidEmitter emitter in mEmitters)
            {
                emitter.Reset();
            }

            foreach (IFluidPlugin plugin in mPlugins)
            {
                // DontRequireReceiver keeps plugins with no OnFluidReset handler from raising an
                // error.
                plugin.SendMessage("OnFluidReset", SendMessageOptions.DontRequireReceiver);
            }
        }

        #endregion
    }
}
