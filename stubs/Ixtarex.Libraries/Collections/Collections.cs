// Stand-in of the maker's collections library (Ixtarex.Collections).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Collections
{
    public class SortedSet<T> : System.Collections.Generic.SortedSet<T>
    {
    }

    public static class MoreLinq
    {
        public static void ForEach<T>(IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
                action(item);
        }
    }
}
