/*
 * List helpers for queue- and stack-style use: Shift and Pop take from the front or the back and
 * return default(T) on an empty list, UnShift inserts at the front, and ExtractAt removes at a
 * given index.
 */
using System;
using System.Collections.Generic;

namespace UserInterface.Utilities
{
    public static class ListExtensions
    {
        public static T Shift<T>(this List<T> list)
        {
            if (list.Count == 0)
                return default(T);

            var item = list[0];

            list.RemoveAt(0);

            return item;
        }

        public static T Pop<T>(this List<T> list)
        {
            if (list.Count == 0)
                return default(T);

            var item = list[list.Count - 1];

            list.RemoveAt(list.Count - 1);

            return item;
        }

        public static void UnShift<T>(this List<T> list, T item)
        {
            list.Insert(0, item);
        }

        public static T ExtractAt<T>(this List<T> list, int index)
        {
            var item = list[index];

            list.RemoveAt(index);

            return item;
        }

        /// <summary>
        /// Fisher–Yates shuffle in place. For three items, index 2 first swaps with a random index
        /// in 0..2, then index 1 swaps with 0..1. Passing an rng allows a repeatable order.
        /// </summary>
        public static void Shuffle<T>(this IList<T> list, Random rng = null)
        {
            if (rng == null)
                rng = new Random();

            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
