// Stand-in of the maker's general library (Ixtarex.Util): extension methods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
    public static class Extensions
    {
        public static string Fmt(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        public static int FindIndex(this string value, Func<char, bool> match)
        {
            for (int i = 0; i < value.Length; i++)
                if (match(value[i]))
                    return i;
            return -1;
        }

        public static string Truncate(this string value, int maxLength)
        {
            return value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList())
                action(item);
        }

        public static int ToInt<T>(this T value) where T : struct, Enum
        {
            return Convert.ToInt32(value);
        }

        public static Assembly Assembly(this Type type)
        {
            return type.Assembly;
        }

        public static Task<string> GetMessage(this HttpResponseMessage response)
        {
            return response.Content.ReadAsStringAsync();
        }

        public static bool IsNullOrEmpty(this JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return true;
            if (token is JProperty property)
                return property.Value.IsNullOrEmpty();
            if (token is JContainer container)
                return !container.HasValues;
            return token.Type == JTokenType.String && string.IsNullOrEmpty((string)token);
        }

        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this JObject o, Func<KeyValuePair<string, JToken>, TKey> keySelector, Func<KeyValuePair<string, JToken>, TValue> valueSelector)
        {
            return Enumerable.ToDictionary<KeyValuePair<string, JToken>, TKey, TValue>(o, keySelector, valueSelector);
        }

        public static string ToCompactString(this JToken token)
        {
            return token.ToString(Formatting.None);
        }

        public static void Populate(this JToken token, object target)
        {
            using (var reader = token.CreateReader())
                JsonSerializer.CreateDefault().Populate(reader, target);
        }

        public static string SafeGetString(this JObject o, string key)
        {
            var value = o?[key];
            return value == null || value.Type == JTokenType.Null ? null : value.ToString();
        }

        public static bool SafeGetBool(this JObject o, string key)
        {
            var value = o?[key];
            return value != null && value.Type != JTokenType.Null && value.Value<bool>();
        }

        public static DateTime SafeGetDateTime(this JObject o, string key)
        {
            var value = o?[key];
            return value == null || value.Type == JTokenType.Null ? default(DateTime) : value.Value<DateTime>();
        }

        public static T[] SafeGetArray<T>(this JObject o, string key)
        {
            return (o?[key] as JArray)?.Select(x => x.Value<T>()).ToArray();
        }
    }
}
