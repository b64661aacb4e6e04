// Stand-in of the maker's general library (Ixtarex.Util): JSON, URI, thread-pool priority and editor attributes.
using System;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Util
{
    public static class Json
    {
        public static JToken Load(string json)
        {
            return JToken.Parse(json);
        }

        public static JObject LoadObject(string json)
        {
            return JObject.Parse(json);
        }
    }

    public static class MoreUri
    {
        public static string EscapeLongDataString(string value)
        {
            return Uri.EscapeDataString(value);
        }
    }

    public static class ThreadPool
    {
        public enum Priority
        {
            Lowest,
            Low,
            Normal,
            High,
            Highest,
        }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class FileNameAttribute : Attribute
    {
        public FileNameAttribute(string title, string filter)
        {
            Title = title;
            Filter = filter;
        }

        public string Title { get; }
        public string Filter { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class VisibleIfAttribute : Attribute
    {
        public VisibleIfAttribute(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class SerializeIgnoreAttribute : Attribute
    {
    }
}
