/*
 * Contract for an emitter that creates particles for its fluid: switches for emitting, counts and
 * limits, timing and lifetime settings, a force multiplier, and Emit overloads for continuous,
 * single or counted emission.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluidEmitter : IFluidObject, IRegisterable, IResettable
    {
        UnityEngine.GameObject gameObject { get; }

        bool emit { get; set; }

        bool isEmitting { get; }

        int emission { get; set; }

        int maxParticles { get; set; }

        float minEmitTime { get; set; }

        float initialDelay { get; set; }

        bool oneShotOnMax { get; set; }

        float emitterLife { get; set; }

        float particleLife { get; set; }

        float particleLifeJitter { get; set; }

        float forceMultiplier { get; set; }

        /// <summary>
        /// Exposes the particles attributed to this emitter; particleCount gives their number.
        /// </summary>
        IList<IFluidParticle> particles { get; }

        int particleCount { get; }

        UnityEngine.Transform transform { get; }

        UnityEngine.Vector3 emissionCenter { get; }

        void EmitOne(bool increaseMaxParticles);

        void EmitOne();

        void Emit(bool emit);

        void Emit();

        void Emit(int particles);
    }
}
