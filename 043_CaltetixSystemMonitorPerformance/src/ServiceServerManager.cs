using System;
using System.Collections.Generic;
using System.Collections;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// ServiceServerManager class.
    /// </summary>
    public class ServiceServerManager
    {
        /// <summary>
        /// Service servers.
        /// </summary>
        private IDictionary serviceServers;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ServiceServerManager()
        {
            this.serviceServers = new Hashtable();
        }

        /// <summary>
        /// Add SystemMonitor performance service server.
        /// </summary>
        /// <param name="serverProxy">server proxy.</param>
        public void AddServerProxy(SysmonServerProxy serverProxy)
        {
            //Delete old version.
            if (this.serviceServers.Contains(serverProxy.Server))
            {
                this.serviceServers.Remove(serverProxy.Server);
            }

            //Add new version.
            this.serviceServers.Add(serverProxy.Server, serverProxy);
        }

        /// <summary>
        /// Get ServerProxy.
        /// </summary>
        public SysmonServerProxy GetServer( string serverName )
        {
            // Returns null for an unknown name. A null name throws ArgumentNullException from the
            // Hashtable.
            return (SysmonServerProxy)this.serviceServers[serverName];
        }

        /// <summary>
        /// Terminate ServiceServerManager.
        /// </summary>
        public void End()
        {
            this.serviceServers.Clear();
        }

        /// <summary>
        /// ServiceServers.
        /// </summary>
        public IDictionary ServiceServers
        {
            get
            {
                return this.serviceServers;
            }
        }
    }
}
