using UnityEngine;

namespace BrireTix.Common.Extensions
{
    public static class Vector3Extensions
    {
        // False when any component is NaN or infinite.
        public static bool IsValid(this Vector3 v)
        {
            return !float.IsNaN(v.x) && !float.IsNaN(v.y) && !float.IsNaN(v.z)
                && !float.IsInfinity(v.x) && !float.IsInfinity(v.y) && !float.IsInfinity(v.z);
        }
    }
}
