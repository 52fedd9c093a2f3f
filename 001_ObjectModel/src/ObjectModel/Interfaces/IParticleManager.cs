/*
 * Contract for the pool that owns a fluid's particles, their kd-tree and point array, and particle
 * creation, destruction and bounds.
 */
using System.Collections.Generic;
using BrireTix.Common.Collections;
using BrireTix.Fluvio;
using UnityEngine;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IParticleManager : IResettable
    {
        IList<IFluidParticle> particlePool { get; }

        IEnumerable<IEnumerable<IFluidParticle>> particleChunks { get; }

        GameObject parentObject { get; }

        /// <summary>
        /// FluidSolver queries this tree for neighbors and indexes particlePool with the returned
        /// indices, skipping -1.
        /// </summary>
        KdTree kdTree { get; }

        Vector3[] particlePoints { get; }

        int particleCount { get; }

        bool isInitialized { get; }

        IFluidParticle CreateParticle(IFluidEmitter emitter, Vector3 position, Vector3 force);

        void DestroyParticle(IFluidParticle particle, float time);

        void GenerateTree();

        void GeneratePool(bool rebuild);

        Bounds GetFluidBounds(float padding);

        void ToggleDebug(bool toggle);
    }
}
