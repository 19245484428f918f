namespace ZenvoNor.Gui.Logger.Trace
{
    /// <summary>
    /// The kind of message passed to the logging actor: a trace entry to write, or the stop signal.
    /// </summary>
    internal enum TraceEventMessageType
    {
        TraceEvent,
        ShutdownRequest,
    }
}
