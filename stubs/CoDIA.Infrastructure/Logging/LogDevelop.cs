// Stand-in for the CoDIA development and trace logging: writes to the trace listeners.
namespace CoDIA.Infrastructure.Logging
{
    /// <summary>
    /// Marks code paths that are not implemented.
    /// </summary>
    public static class LogDevelop
    {
        public static void NotImplementedFail(object context, string message)
        {
            Log.Write("NOT IMPLEMENTED", context, message);
        }

        /// <summary>
        /// Marks a request that is not supported and is passed over.
        /// </summary>
        public static void NotImplementedPass(object context, string message)
        {
            Log.Write("NOT SUPPORTED", context, message);
        }
    }

    /// <summary>
    /// Traces method calls.
    /// </summary>
    public static class LogTrace
    {
        public static readonly MethodTrace Method = new MethodTrace();
    }

    public class MethodTrace
    {
        public void Enter(object context, string methodName, params object[] args)
        {
            Log.Write("ENTER", context, methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
