/*
 * Dictionary helpers built on TryGetValue that test a stored value or read one without throwing on
 * a missing key.
 */
using System;
using System.Collections.Generic;

namespace UserInterface.Utilities
{
    public static class DictionaryExtensions
    {       
        public static bool HasValueAtKey<K, T>(this Dictionary<K, T> dictionary, K key, T testValue)
        {
            T checkedValue;

            bool ret = dictionary.TryGetValue(key, out checkedValue);

            // True only when the key exists and the stored value Equals testValue.
            return (ret && checkedValue.Equals(testValue));
        }

        public static T GetValueOrDefault<K, T>(this Dictionary<K, T> dictionary, K key)
        {
            T result;

            // On a missing key, TryGetValue leaves result at default(T), and that default is what
            // comes back.
            dictionary.TryGetValue(key, out result);

            if (result != null)
                return result;

            return default(T);
        }
    } 
}
