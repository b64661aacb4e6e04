// Stand-in of the maker's logging library (Ixtarex.Logs): every entry is written to the console (standard error, so standard output stays the screen).
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Ixtarex.Logs
{
    public static class Log
    {
        public static void Debug(string message = null, string category = null, object context = null, Exception exception = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Write("DEBUG", message, category, context, exception, file, member, line);
        }

        public static void Info(string message = null, string category = null, object context = null, Exception exception = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Write("INFO", message, category, context, exception, file, member, line);
        }

        public static void Warning(string message = null, string category = null, object context = null, Exception exception = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Write("WARNING", message, category, context, exception, file, member, line);
        }

        public static void Error(string message = null, string category = null, object context = null, Exception exception = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Write("ERROR", message, category, context, exception, file, member, line);
        }

        public static void Error(string message, Exception e,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            Write("ERROR", message, null, null, e, file, member, line);
        }

        public static bool ErrorWhen(bool condition, string message, Exception exception = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (condition)
                Write("ERROR", message, null, null, exception, file, member, line);
            return condition;
        }

        public static bool InfoWhen(bool condition, string message, string category = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (condition)
                Write("INFO", message, category, null, null, file, member, line);
            return condition;
        }

        public static void Assert(bool condition, string message = null,
            [CallerFilePath] string file = "", [CallerMemberName] string member = "", [CallerLineNumber] int line = 0)
        {
            if (!condition)
                Write("ASSERT", message ?? "Assertion failed", null, null, null, file, member, line);
        }

        public static void TraceMessage(string format, params object[] args)
        {
            Write("TRACE", args == null || args.Length == 0 ? format : string.Format(format, args), null, null, null, "", "", 0);
        }

        public static void TraceError(string format, params object[] args)
        {
            Write("TRACE-ERROR", args == null || args.Length == 0 ? format : string.Format(format, args), null, null, null, "", "", 0);
        }

        private static void Write(string level, string message, string category, object context, Exception exception, string file, string member, int line)
        {
            var where = string.IsNullOrEmpty(file) ? member : $"{Path.GetFileName(file)}:{line} {member}";
            var text = $"[{level}]{(string.IsNullOrEmpty(category) ? "" : "[" + category + "]")} {message} ({where})";
            if (context != null)
                text += $" context: {context}";
            if (exception != null)
                text += $" exception: {exception.GetType().Name}: {exception.Message}";
            Console.Error.WriteLine(text);
        }
    }
}
