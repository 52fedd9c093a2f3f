/*
 * Pools particle GameObjects for one fluid and tracks the live ones for the solvers. GeneratePool
 * builds the pool lazily, on the first CreateParticle or particleChunks call. CreateParticle
 * reuses an inactive particle that no emitter holds and grows the pool when none is left.
 * DestroyParticle hands a particle to ClearEmitter once and records it in mDying until it is
 * reused. GenerateTree copies the pool under mPoolLock and builds a fresh KdTree whose values are
 * indices into that copy. Reset destroys everything and clears the initialized flag, so the next
 * request builds the pool again.
 */
using System;
using System.Collections.Generic;

using BrireTix.Common.Collections;
using BrireTix.Fluvio.ObjectModel;

using UnityEngine;

using Object = UnityEngine.Object;

namespace BrireTix.Fluvio
{
    // Owns a fluid's particles: a pool of particle objects under parentObject (sized to its emitters' maxParticles),
    // handing them out to emitters and taking them back, plus the k-d tree of live particles that the solvers search.
    [Serializable]
    public class FluidParticleManager : IParticleManager
    {
        private readonly Fluid mFluid;
        private readonly GameObject mParentObject;
        private readonly List<IFluidParticle> mPool = new List<IFluidParticle>();
        /// <summary>
        /// Particles already passed to ClearEmitter; a repeated DestroyParticle on one of them is
        /// ignored until FindFree hands it out again and removes it from this set.
        /// </summary>
        private readonly HashSet<IFluidParticle> mDying = new HashSet<IFluidParticle>();
        /// <summary>
        /// Guards mPool; readers on other threads work on the copy that Snapshot makes.
        /// </summary>
        private readonly object mPoolLock = new object();
        /// <summary>
        /// Volatile because GenerateTree may write it on a worker thread while kdTree is read
        /// elsewhere; each rebuild replaces the tree instead of changing it.
        /// </summary>
        private volatile KdTree mKdTree;
        /// <summary>
        /// Holds only the particles whose solver runs, in pool order, so its indices differ from
        /// pool indices; the tree's values are the pool indices.
        /// </summary>
        private Vector3[] mParticlePoints = new Vector3[0];
        private bool mInitialized;
        private bool mDebug;

        public FluidParticleManager(Fluid fluid)
        {
            mFluid = fluid;
            mParentObject = new GameObject(fluid.name + " (Particles)");
        }

        public IList<IFluidParticle> particlePool
        {
            get { return mPool; }
        }

        // The pool in one chunk per processor, for the multithreaded update (which keeps them), so the pool is made first.
        public IEnumerable<IEnumerable<IFluidParticle>> particleChunks
        {
            get
            {
                if (!mInitialized)
                {
                    GeneratePool(false);
                }

                IFluidParticle[] pool = Snapshot();
                // Integer ceiling of pool size over processor count, at least 1: 10 particles on 4
                // processors gives 3, so the chunks hold 3, 3, 3 and 1; an empty pool gives no
                // chunks.
                int size = Math.Max(1, (pool.Length + Environment.ProcessorCount - 1) / Environment.ProcessorCount);
                List<IEnumerable<IFluidParticle>> chunks = new List<IEnumerable<IFluidParticle>>();
                for (int i = 0; i < pool.Length; i += size)
                {
                    // Each chunk is a view over the copied array, not over mPool, so particles
                    // added later do not change chunks already handed out.
                    chunks.Add(new ArraySegment<IFluidParticle>(pool, i, Math.Min(size, pool.Length - i)));
                }
                return chunks;
            }
        }

        public GameObject parentObject
        {
            get { return mParentObject; }
        }

        public KdTree kdTree
        {
            get { return mKdTree; }
        }

        public Vector3[] particlePoints
        {
            get { return mParticlePoints; }
        }

        public int particleCount
        {
            get
            {
                // Pool entries without an emitter are free and are not counted.
                int count = 0;
                foreach (IFluidParticle particle in Snapshot())
                {
                    if (particle.emitter != null)
                    {
                        ++count;
                    }
                }
                return count;
            }
        }

        public bool isInitialized
        {
            get { return mInitialized; }
        }

        private IFluidParticle[] Snapshot()
        {
            lock (mPoolLock)
            {
                // Returns a copy so callers can iterate without holding the lock while the pool
                // grows.
                return mPool.ToArray();
            }
        }

        private FluidParticle AddParticle()
        {
            // Uses the fluid's particle prefab when one is set, otherwise an empty GameObject.
            GameObject go = mFluid.particlePrefab ? (GameObject)Object.Instantiate(mFluid.particlePrefab) : new GameObject();
            // The count is read before the add, so names run from "Particle 0".
            go.name = "Particle " + mPool.Count;
            go.transform.parent = mParentObject.transform;

            // The particle caches its collider and rigidbody when it awakes, so they come first.
            if (!go.GetComponent<SphereCollider>())
            {
                go.AddComponent<SphereCollider>();
            }
            if (!go.GetComponent<Rigidbody>())
            {
                go.AddComponent<Rigidbody>();
            }
            FluidParticle particle = go.GetComponent<FluidParticle>();
            if (!particle)
            {
                particle = go.AddComponent<FluidParticle>();
            }
            // Starting inactive is what lets FindFree treat the new particle as free.
            go.SetActive(false);

            lock (mPoolLock)
            {
                mPool.Add(particle);
            }
            return particle;
        }

        // A pooled particle that no emitter holds (cleared and deactivated).
        private FluidParticle FindFree()
        {
            foreach (IFluidParticle particle in mPool)
            {
                FluidParticle p = particle as FluidParticle;
                // Free means the component still exists (Unity's bool check), no emitter holds it,
                // and its GameObject is inactive.
                if (p && p.emitter == null && !p.gameObject.activeSelf)
                {
                    mDying.Remove(p);
                    return p;
                }
            }
            return null;
        }

        public IFluidParticle CreateParticle(IFluidEmitter emitter, Vector3 position, Vector3 force)
        {
            if (!mInitialized)
            {
                GeneratePool(false);
            }

            FluidParticle particle = FindFree();
            // With no free particle, the pool is first grown to the emitters' current total; if
            // that adds nothing, one particle is added beyond the total.
            if (!particle)
            {
                GeneratePool(false);
                particle = FindFree() ?? AddParticle();
            }

            // Position is set before activation and the emitter before Initialize, so the particle
            // starts at the emission point with its emitter known.
            particle.transform.position = position;
            particle.gameObject.SetActive(true);
            particle.rigidbody.velocity = force;
            particle.emitter = emitter;
            particle.Initialize();
            particle.CacheUnityObjects();
            return particle;
        }

        // The particle leaves its emitter and fluid and returns to the pool after time (never at once:
        // callers destroy particles while going through their emitter's list).
        public void DestroyParticle(IFluidParticle particle, float time)
        {
            // Needs a particle that an emitter holds; HashSet.Add returns false for one already
            // dying, so ClearEmitter runs once per hand-out.
            if (particle != null && particle.emitter != null && mDying.Add(particle))
            {
                particle.ClearEmitter(time);
            }
        }

        // Rebuilds the tree from the positions of the particles whose solver runs (may run on a worker thread).
        public void GenerateTree()
        {
            IFluidParticle[] pool = Snapshot();
            List<Vector3> points = new List<Vector3>(pool.Length);
            List<int> indices = new List<int>(pool.Length);

            for (int i = 0; i < pool.Length; ++i)
            {
                IFluidParticle particle = pool[i];
                // Only initialized particles with an enabled solver enter the tree.
                if (particle.initialized && particle.solver != null && particle.solver.enabled)
                {
                    points.Add(particle.position);
                    // The index is into the snapshot, which copies mPool in its order, so tree
                    // results index the pool.
                    indices.Add(i);
                }
            }

            // The points array is replaced before the tree, and both are new objects, so readers
            // never see a half-built array.
            mParticlePoints = points.ToArray();
            mKdTree = new KdTree(mParticlePoints, indices);

            if (mDebug)
            {
                Debug.Log("Fluvio: tree of " + mParticlePoints.Length + " particles (" + mFluid.name + ")");
            }
        }

        // Grows the pool to the sum of the emitters' maxParticles; rebuild first destroys every particle.
        public void GeneratePool(bool rebuild)
        {
            if (rebuild)
            {
                Reset();
            }

            // Two emitters with maxParticles 100 and 50 give a target size of 150.
            int size = 0;
            foreach (IFluidEmitter emitter in mFluid.emitters)
            {
                size += emitter.maxParticles;
            }

            // The pool only grows here; it shrinks only through Reset.
            while (mPool.Count < size)
            {
                AddParticle();
            }

            mInitialized = true;
        }

        public Bounds GetFluidBounds(float padding)
        {
            Vector3 min = Vector3.zero, max = Vector3.zero;
            bool any = false;

            foreach (IFluidParticle particle in Snapshot())
            {
                if (particle.emitter == null)
                {
                    continue;
                }

                Vector3 p = particle.position;
                // The first live particle seeds both corners, so the box is not stretched toward
                // the origin.
                if (!any)
                {
                    min = max = p;
                    any = true;
                }
                min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
            }

            // With no live particle the box is centred on the fluid's position, with size from the
            // padding alone.
            if (!any)
            {
                min = max = mFluid.transform.position;
            }

            Vector3 pad = new Vector3(padding, padding, padding);
            // Padding is added on each side: min (0,0,0), max (2,4,0) and padding 1 give centre
            // (1,2,0) and size (4,6,2).
            return new Bounds((min + max) * 0.5f, max - min + pad * 2f);
        }

        public void ToggleDebug(bool toggle)
        {
            mDebug = toggle;
        }

        // Destroys every particle and empties the pool and the tree.
        public void Reset()
        {
            // The pool is copied and emptied under the lock, and the objects are destroyed outside
            // it.
            IFluidParticle[] pool = Snapshot();
            lock (mPoolLock)
            {
                mPool.Clear();
            }

            foreach (IFluidParticle particle in pool)
            {
                // Unity's overloaded bool skips particles whose objects are already destroyed.
                if ((FluidParticle)particle)
                {
                    // The emitter is cleared before destruction.
                    particle.emitter = null;
                    particle.DestroyImmediate();
                }
            }

            mDying.Clear();
            mKdTree = null;
            mParticlePoints = new Vector3[0];
            // With this false, the next CreateParticle or particleChunks call builds the pool
            // again.
            mInitialized = false;
        }
    }
}
