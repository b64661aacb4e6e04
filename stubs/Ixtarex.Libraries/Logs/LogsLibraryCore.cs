// Stand-in of the core of the maker's logging library (LogsLibraryCore): trace entries go to the console through Ixtarex.Logs.
namespace LogsLibraryCore
{
    public static class Log
    {
        public static void TraceMessage(string format, params object[] args)
        {
            Ixtarex.Logs.Log.TraceMessage(format, args);
        }

        public static void TraceError(string format, params object[] args)
        {
            Ixtarex.Logs.Log.TraceError(format, args);
        }
    }
}
