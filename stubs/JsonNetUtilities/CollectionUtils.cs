// Stand-in for Json.NET's Newtonsoft.Json.Utilities.CollectionUtils, public in the game's Json.NET build.
using System.Collections.Generic;

namespace Newtonsoft.Json.Utilities
{
    public static class CollectionUtils
    {
        public static int IndexOf<T>(this IEnumerable<T> collection, T value)
        {
            int index = 0;
            foreach (T item in collection)
            {
                if (EqualityComparer<T>.Default.Equals(item, value))
                    return index;
                index++;
            }
            return -1;
        }
    }
}
