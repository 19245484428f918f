using System;
using System.Collections.Generic;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// Cache Manager.
    /// </summary>
    public class CacheManager
    {
        /// <summary>
        /// Constructor of CacheManager.
        /// </summary>
        public CacheManager()
        {
            // Configure stays null until Init runs.
            this.Configure = null;
            this.ResContract = new ResourceContrast();
            this.SysmonServersManager = new ServiceServerManager();
        }

        /// <summary>
        /// Initialize Cache manager.
        /// </summary>
        public void Init()
        {
            try
            {
                APILogger.Info.WriteTrace("CacheManager.Init", true);

                //Load configure file.
                this.Configure = APIConfigureManager.Load();
            }
            finally
            {
                APILogger.Info.WriteTrace("CacheManager.Init", false);
            }
        }

        /// <summary>
        /// Terminate Cache manager.
        /// </summary>
        public void End()
        {
            try
            {
                APILogger.Info.WriteTrace("CacheManager.End", true);

                // Every registered proxy is logged out before the registry is cleared, so no
                // server is forgotten while still connected.
                foreach (SysmonServerProxy serverProxy in this.SysmonServersManager.ServiceServers.Values)
                {
                    //Logout if possible.
                    serverProxy.Logout();
                }

                this.SysmonServersManager.End();

                //Dispose resource manager.
                this.ResContract.End();

            }
            finally
            {
                APILogger.Info.WriteTrace("CacheManager.End", false);
            }
        }

        /// <summary>
        /// Get SysmonServers being pointed by pvmPaths.
        /// </summary>
        /// <param name="pvmPaths">Array of pvmPath.</param>
        /// <returns></returns>
        public SysmonServerProxy[] GetSysmonServers(string[] pvmPaths)
        {
            // Paths whose lookup throws are skipped silently; an empty or all-failing input yields
            // an empty array.
            List<SysmonServerProxy> serverProxies = new List<SysmonServerProxy>();
            SysmonServerProxy serverProxy;

            foreach (string pvmPath in pvmPaths)
            {
                try
                {
                    serverProxy = this.GetSysmonServer(pvmPath);

                    //To make sure returned array has no duplicated items.
                    if (serverProxy != null && !serverProxies.Contains(serverProxy))
                    {
                        serverProxies.Add(serverProxy);
                    }
                }
                catch { }
            }

            return serverProxies.ToArray();
        }

        /// <summary>
        /// Get SysmonServer being pointed by pvmPath.
        /// </summary>
        public SysmonServerProxy GetSysmonServer(string pvmPath)
        {
            string server = null;
            // The server is the text before the first backslash, e.g. "hostA\\node1" gives
            // "hostA". A path without a backslash leaves server null.
            int pos = pvmPath.IndexOf('\\');
            if (pos != -1)
            {
                server = pvmPath.Substring(0, pos);
            }

            // A null or unregistered server name makes the Hashtable indexer return null rather
            // than throw.
            SysmonServerProxy serverProxy = this.SysmonServersManager.GetServer(server);

            return serverProxy;
        }

        /// <summary>
        /// Get SysmonPaths.
        /// </summary>
        /// <param name="pvmPaths"></param>
        /// <returns>If any pvmPath out of manage, return string.Empty in corresponding index of result</returns>
        /// <exception cref="APIResourceOutOfManageException" />
        public string[] GetSysmonPaths(string[] pvmPaths)
        {
            // Results keep the input order, so result[i] always matches pvmPaths[i].
            string[] result = new string[pvmPaths.Length];

            //To judge whether all pvmPath are out of manage
            int totalOutOfManage = 0;

            //counter
            int i = 0;

            foreach (string pvmPath in pvmPaths)
            {
                try
                {
                    result[i] = this.GetSysmonPath(pvmPath);
                }
                catch
                {
                    result[i] = string.Empty;
                    totalOutOfManage++;
                }
                i++;
            }

            // This throws only when every path failed. An empty input also throws, because 0 >= 0.
            if (totalOutOfManage >= pvmPaths.Length)
            {
                //If all request objects are out of manage,
                //Exception occurs. Otherwise, sysmonpath
                //partially returns and out of manage pvmpath
                //will have string.empty sysmonpath.
                throw new APIResourceOutOfManageException(RmpfmAPI.ErrNodeOutOfManage);
            }

            return result;
        }

        /// <summary>
        /// Get SysmonPath.
        /// </summary>
        /// <param name="pvmPath"></param>
        /// <returns></returns>
        /// <exception cref="APIResourceOutOfManageException"/>
        public string GetSysmonPath(string pvmPath)
        {
            string sysmonPath = null;

            // The lookup locks the map so that concurrent updates cannot change it during
            // enumeration; the diagnostic dump below runs without this lock.
            lock (this.ResContract)
            {
                //pvmpath is case insensitive.
                foreach (string path in ResContract.PvmToSysmonPathMap.Keys)
                {
                    // Keys are compared case-insensitively, so this scan is linear in the map
                    // size, not a hash lookup.
                    if (String.Compare(path, pvmPath, true) == 0)
                    {
                        sysmonPath = (string)this.ResContract.PvmToSysmonPathMap[path];
                        break;
                    }
                }
            }

            if (sysmonPath == null)
            {
                // When no path matches, the whole map is logged to help diagnose why the node was
                // treated as unmanaged.
                APILogger.Info.WriteLine("input PVMPath:{0}", pvmPath);
                APILogger.Info.WriteLine("PVMPath--SysmonPath Map");

                foreach (string path in this.ResContract.PvmToSysmonPathMap.Keys)
                {
                    APILogger.Warning.WriteLine("{0} : {1}", path, this.ResContract.PvmToSysmonPathMap[path]);
                }

                throw new APIResourceOutOfManageException(RmpfmAPI.ErrNodeOutOfManage);
            }

            return sysmonPath;
        }

        #region Fields

        /// <summary>
        /// Configure data.
        /// </summary>
        public ConfigData Configure;

        /// <summary>
        /// ResourceContrast object.
        /// </summary>
        public ResourceContrast ResContract;

        /// <summary>
        /// ServiceServerManager object.
        /// </summary>
        public ServiceServerManager SysmonServersManager;
        #endregion

    }
}
