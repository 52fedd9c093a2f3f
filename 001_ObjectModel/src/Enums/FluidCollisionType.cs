using BrireTix.Fluvio.ObjectModel;

namespace BrireTix.Fluvio
{
    /// <summary>
    /// Determines the collision interactions with other Rigidbody objects.
    /// </summary>
    public enum FluidCollisionType
    {
        /// <summary>
        /// No interactions allowed.
        /// </summary>
        None = 0,

        /// <summary>
        /// Allow collisions within this fluid.
        /// </summary>
        Self = 1,

        /// <summary>
        /// Allow collisions with other fluids.
        /// </summary>
        Others = 2,

        /// <summary>
        /// Allow collisions both within and without this fluid.
        /// </summary>
        All = 3,

        /// <summary>
        /// All equals Self | Others in value (1 | 2 = 3). Custom takes 4, which is outside that
        /// pairing.
        /// </summary>
        Custom = 4
    }
}
