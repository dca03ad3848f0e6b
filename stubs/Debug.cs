// Stand-in for Unity's Debug: every line goes to Engine.LogHandler as "[Kind] message".
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        internal static void Write(string kind, object message)
        {
            Engine.LogHandler?.Invoke("[" + kind + "] " + (message == null ? "Null" : message.ToString()));
        }

        internal static void Exception(System.Exception e)
        {
            // Only the type name and message are written, with no stack trace as Unity shows.
            Write("Exception", e.GetType().Name + ": " + e.Message);
        }
    }
}
