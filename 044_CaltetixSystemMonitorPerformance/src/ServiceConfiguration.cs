using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// The settings of the performance monitoring service, read and written as a whole through
    /// RemoteServerServiceInterface.
    /// </summary>
    [Serializable]
    public class ServiceConfiguration
    {
    }
}
