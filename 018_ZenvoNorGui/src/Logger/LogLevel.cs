namespace ZenvoNor.Gui.Logger
{
    /// <summary>
    /// Severity of a console tool's log entry, lowest first. Replay asks a ReplayLogger to write
    /// its recorded history; Off as a logger's level writes nothing.
    /// </summary>
    public enum LogLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Replay,
        Off,
    }
}
