/*
 * Carries a Unity collision together with the particle and fluid involved.
 */
using UnityEngine;

namespace BrireTix.Fluvio.ObjectModel
{
    public interface IFluidCollision
    {
        IFluidParticle particle { get; }

        IFluid fluid { get; }

        Collision collision { get; }
    }
}
