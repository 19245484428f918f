using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// API Configure Data.
    /// </summary>
    [Serializable]
    public class ConfigData
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ConfigData()
        {
            // Logon timeout in minutes; ConnectionAdapter multiplies it by 60000, so the default 3
            // waits 180000 ms.
            this.TimeOut = 3;
        }

        /// <summary>
        /// Time out.
        /// </summary>
        public int TimeOut;
    }

    /// <summary>
    /// API Management Server.
    /// </summary>
    [Serializable()]
    public class APIManagementServer
    {
        /// <summary>
        /// hostname.
        /// </summary>
        public string HostName;
        /// <summary>
        /// portno.
        /// </summary>
        public int PortNo;

        /// <summary>
        /// Constructor.
        /// </summary>
        public APIManagementServer()
        {
            // Defaults point at the local machine on port 26200 when no configuration supplies a
            // server.
            this.HostName = System.Environment.MachineName;
            this.PortNo = 26200;
        }
    }
}
