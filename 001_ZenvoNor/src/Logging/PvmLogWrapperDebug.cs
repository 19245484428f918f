using ZenvoNor;

namespace PvmLogWrapper
{
    /// <summary>
    /// Debug trace of the provider operations that write "Debug.Log(format, args)": entries at
    /// DLevel.DEBUG in the debug log "Provider.log".
    /// </summary>
    public static class Debug
    {
        private static readonly DebugLog log = new DebugLog(null, ProcID.Provider, "Provider%d.log", null);

        public static void Log(string format, params object[] args)
        {
            System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
            System.Reflection.MethodBase method = frame.GetMethod();
            string className = method == null || method.DeclaringType == null ? string.Empty : method.DeclaringType.Name;
            log.PutDebugLog(className, DLevel.DEBUG, true, format, args);
        }
    }
}
