/*
 * Extension methods that return a new array one element shorter, leaving the source array
 * unchanged.
 */
using System;
using System.Linq;

namespace UserInterface.Utilities
{
    public static class ArrayExtensions
    {
        public static T[] RemoveAt<T>(this T[] source, int index)
        {
            // The element before index is copied, then everything after it shifts down by one. For
            // length 5 and index 2, source[0..1] goes to dest[0..1] and source[3..4] goes to
            // dest[2..3].
            T[] dest = new T[source.Length - 1];
            if (index > 0)
                Array.Copy(source, 0, dest, 0, index);

            if (index < source.Length - 1)
                Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

            return dest;
        } //eof

        public static T[] RemoveAt<T>(this T[] source, int index, out T item)
        {
            // ElementAtOrDefault gives default(T) for an index outside the array instead of
            // throwing.
            item = source.ElementAtOrDefault(index);

            T[] dest = new T[source.Length - 1];
            if (index > 0)
                Array.Copy(source, 0, dest, 0, index);

            if (index < source.Length - 1)
                Array.Copy(source, index + 1, dest, index, source.Length - index - 1);

            return dest;
        } //eof
    }
}
