namespace BrireTix.Fluvio
{
    /// <summary>
    /// Used to check if a Camera Resolution is Greater Than, Less Than or Equal To the current screen resolution.
    /// </summary>
    public enum ResolutionComparison
    {
        /// <summary>
        /// Camera Resolution Greater Than Screen.
        /// </summary>
        Greater = 1,

        /// <summary>
        /// Camera Resolution Less Than Screen.
        /// </summary>
        LessThan = -1,

        /// <summary>
        /// Camera and Screen are in perfect congruence.
        /// </summary>
        Equal = 0
    }
}
