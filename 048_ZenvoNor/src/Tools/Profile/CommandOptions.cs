namespace ZenvoNor.Tools.Profile
{
    /// <summary>
    /// Option names of the monitoring profile commands (monitoringprofile show/update).
    /// </summary>
    internal static class CommandOptions
    {
        internal const string Path = "-path";
        internal const string Host = "-host";
        internal const string Profile = "-profile";
        internal const string Scope = "-scope";
        internal const string Tenant = "-tenant";
        internal const string Description = "-description";
        internal const string PerfInfo = "-perfinfo";
        internal const string DelPerfInfo = "-delperfinfo";
    }
}
