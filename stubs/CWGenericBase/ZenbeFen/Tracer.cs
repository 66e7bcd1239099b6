// Stand-in for the iDTM tracer: writes trace lines to the trace listeners.
namespace ZenbeFen.Tracer
{
    public enum TRACE_MODULE
    {
        TM_CWGENERIC_BASE
    }

    public enum TRACE_LEVEL
    {
        TL_ERROR
    }

    public static class Tracer
    {
        public static void Trace(TRACE_MODULE module, TRACE_LEVEL level, string text)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("[{0}] {1}: {2}", level, module, text));
        }

        public static void Exception(TRACE_MODULE module, string text, System.Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(string.Format("[EXCEPTION] {0}: {1} {2}", module, text, ex.Message));
        }
    }
}
