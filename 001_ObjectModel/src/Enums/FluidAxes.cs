namespace BrireTix.Fluvio
{
    /// <summary>
    /// Determines which axes the fluid will freeze.
    /// </summary>
    public enum FluidAxes
    {
        /// <summary>
        /// All axes unconstrained.
        /// </summary>
        XYZ = 0,

        /// <summary>
        /// Freeze z-axis.
        /// </summary>
        XY = 1,

        /// <summary>
        /// Freeze y-axis.
        /// </summary>
        XZ = 2,

        /// <summary>
        /// Freeze x-axis.
        /// </summary>
        YZ = 3
    }
}
