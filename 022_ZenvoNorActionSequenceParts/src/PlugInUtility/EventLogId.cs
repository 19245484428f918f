namespace ZenvoNor.PlugInUtility
{
    /// <summary>
    /// Event log numbers that the parts write (written from their callers; the numbers are the
    /// ones SysDeploymentServerByManager writes for the same messages).
    /// </summary>
    public static class EventLogId
    {
        /// <summary>A scenario was distributed (EventLog_2502_Info_SysDeploymentServer).</summary>
        public const int SPROV_PART_SYS_DEPLOYMENTSERVER_INFO_2502 = 2502;

        /// <summary>A scenario distribution failed (EventLog_2501_Error_SysDeploymentServer).</summary>
        public const int SPROV_PART_SYS_DEPLOYMENTSERVER_ERROR_2501 = 2501;
    }
}
