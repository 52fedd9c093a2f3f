/*
 * Contract for a single fluid particle backed by a Unity GameObject, rigidbody and sphere
 * collider, with its own solver and the per-step quantities that solver writes: density, color,
 * viscosity, pressure gradient and surface flag.
 */
using UnityEngine;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluidParticle : IFluidObject
    {
        IFluidEmitter emitter { get; set; }

        GameObject gameObject { get; }

        int layerMask { get; }

        SphereCollider collider { get; }

        IFluidSolver solver { get; }

        Transform transform { get; }

        Rigidbody rigidbody { get; }

        Vector3 position { get; }

        Vector3 velocity { get; }

        float pressureGradient { get; set; }

        float particleLife { get; }

        float smoothingDistance { get; set; }

        float viscosity { get; set; }

        float density { get; set; }

        /// <summary>
        /// FluidSolver marks the particle as a surface particle only when this equals exactly 1.
        /// </summary>
        float color { get; set; }

        bool surfaceParticle { get; set; }

        float surfaceTension { get; set; }

        float particleMass { get; }

        bool initialized { get; }

        bool isSleeping { get; }

        void Initialize();

        void ParticleUpdate();

        void Die(float time);

        void ClearEmitter(float time);

        void DestroyImmediate();
    }
}
