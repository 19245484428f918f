using System.Threading;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Parameters for logon.
    /// </summary>
    class APILogoninfo
    {
        /// <summary>
        /// Sysmon server proxy.
        /// </summary>
        public SysmonServerProxy manager;

        /// <summary>
        /// Manual reset event.
        /// </summary>
        public ManualResetEvent manualEvent;

        /// <summary>
        /// Constructor.
        /// </summary>
        public APILogoninfo(SysmonServerProxy manager, ManualResetEvent manualEvent)
        {
            // The worker thread receives this pair and must signal manualEvent when it finishes.
            this.manager = manager;
            this.manualEvent = manualEvent;
        }
    }
}
