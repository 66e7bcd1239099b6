// Stand-in for the CoDIA logging facade: each call writes its message to the trace listeners.
using System;
using System.Diagnostics;

namespace CoDIA.Infrastructure.Logging
{
    /// <summary>
    /// Writes log messages, with their level and the caller's type, to <see cref="Trace"/>.
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Which levels are written; all of them are.
        /// </summary>
        public static readonly LogLevels IsEnabledFor = new LogLevels();

        public static void Debug(object context, string message)
        {
            Write("DEBUG", context, message);
        }

        public static void Info(object context, string message)
        {
            Write("INFO", context, message);
        }

        public static void Error(object context, string message)
        {
            Write("ERROR", context, message);
        }

        public static void Fatal(object context, string message, Exception ex)
        {
            Write("FATAL", context, message + (ex != null ? " " + ex.Message : string.Empty));
        }

        public static void Warn(object context, string message)
        {
            Write("WARN", context, message);
        }

        public static void Error(object context, string message, Exception ex)
        {
            Write("ERROR", context, message + (ex != null ? " " + ex.Message : string.Empty));
        }

        internal static void Write(string level, object context, string message)
        {
            Trace.WriteLine(string.Format("[{0}] {1}: {2}", level, Source(context), message));
        }

        /// <summary>
        /// Names the caller: a string as given, an object by its type.
        /// </summary>
        internal static string Source(object context)
        {
            return context == null ? string.Empty : context is string ? (string)context : context.GetType().Name;
        }
    }

    public class LogLevels
    {
        public bool Info(object context)
        {
            return true;
        }
    }
}
