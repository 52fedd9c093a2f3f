namespace BrireTix.Fluvio
{
    /// <summary>
    /// Used when creating a dummy particle system.
    /// </summary>
    public enum ParticleSystemType
    {
        /// <summary>
        /// Use as a 3.3 particle system.
        /// </summary>
        Shuriken = 0,

        /// <summary>
        /// Use as a legacy particle system.
        /// </summary>
        Legacy = 1
    }
}
