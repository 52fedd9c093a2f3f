using UnityEngine;

namespace BrireTix.Fluvio
{
    /// <summary>
    /// Try to detect the generation of the current iPhone device.
    /// When using iPhone, you can select from the Unity's device generation.
    /// </summary>
    public enum PhoneGeneration
    {
        /// <summary>
        /// The device is not an iPhone.
        /// </summary>
        Unknown,

        /// <summary>
        /// Original non-3G iPhone.
        /// </summary>
        iPhone,

        /// <summary>
        /// iPhone 3G.
        /// </summary>
        iPhone3G,

        /// <summary>
        /// iPhone 3GS.
        /// </summary>
        iPhone3GS,
        /// <summary>
        /// Used on an iPod Touch device of generation 1. Members take implicit values in
        /// declaration order, so this one is 4 and iPad3Gen is 12. Inserting or reordering entries
        /// shifts every later value.
        /// </summary>
        iPodTouch1Gen,

        /// <summary>
        /// Used on an iPod Touch device of generation 2.
        /// </summary>
        iPodTouch2Gen,

        /// <summary>
        /// Used on an iPod Touch device of generation 3.
        /// </summary>
        iPodTouch3Gen,

        /// <summary>
        /// Used on a first generation iPad.
        /// </summary>
        iPad1Gen,

        /// <summary>
        /// Used on an iPhone 4.
        /// </summary>
        iPhone4,

        /// <summary>
        /// Used on an iPod Touch device of generation 4.
        /// </summary>
        iPodTouch4Gen,

        /// <summary>
        /// Unused. iPad 2 used on a second generation iPad.
        /// </summary>
        iPad2Gen,

        /// <summary>
        /// Used on an iPhone 4S.
        /// </summary>
        iPhone4S,

        /// <summary>
        /// Used on a third generation iPad.
        /// </summary>
        iPad3Gen
    }
}
