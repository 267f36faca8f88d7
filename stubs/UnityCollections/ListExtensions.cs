// Stand-in for Unity.Collections' ListExtensions (package not available here): swap-back removal on a managed List.
using System.Collections.Generic;

namespace Unity.Collections
{
    public static class ListExtensions
    {
        /// <summary>Moves the last element into index and drops the last slot (order is not kept).</summary>
        public static void RemoveAtSwapBack<T>(this List<T> list, int index)
        {
            var last = list.Count - 1;
            list[index] = list[last];
            list.RemoveAt(last);
        }
    }
}
