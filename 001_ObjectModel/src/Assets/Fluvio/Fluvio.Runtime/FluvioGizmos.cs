/*
 * Draws the fluid and emitter icons at given world positions; Unity looks up the icon files by
 * path in the project's Gizmos folder.
 */
using UnityEngine;

namespace BrireTix.Fluvio
{
    // Scene view icons for fluids and emitters.
    public static class FluvioGizmos
    {
        public static void DrawFluidGizmo(Vector3 position)
        {
            Gizmos.DrawIcon(position, "Fluvio/Fluid.png");
        }

        public static void DrawEmitterGizmo(Vector3 position)
        {
            Gizmos.DrawIcon(position, "Fluvio/FluidEmitter.png");
        }
    }
}
