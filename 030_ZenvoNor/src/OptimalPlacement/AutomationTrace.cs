using ZenvoNor.OptimalPlacement;

namespace ZenvoNor
{
    /// <summary>
    /// Trace of the placement strategies' decisions (which host or datastore was chosen and
    /// why), written to the placement engine's log.
    /// </summary>
    public static class AutomationTrace
    {
        public static void Log(string messageFormat, params object[] args)
        {
            EngineLogger.Trace1.Log(messageFormat, args);
        }
    }
}
