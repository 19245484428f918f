using System;
using System.Collections;
using System.Collections.Generic;
namespace Caltetix.SystemMonitor.Performance
{   
    /// <summary>
    /// Reousrce contract class.
    /// </summary>
    public class ResourceContrast
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ResourceContrast()
        {
            // Hashtable keys are case-sensitive; case-insensitive matching is left to
            // CacheManager.GetSysmonPath.
            this.PvmToSysmonPathMap = new Hashtable();
        }

        /// <summary>
        /// Clear all resource synchronization informaiton.
        /// </summary>
        public void ClearAll()
        {
            this.PvmToSysmonPathMap.Clear();
        }

        /// <summary>
        /// Clear the specified server data.
        /// </summary>
        /// <param name="server">Server name.</param>
        public void Clear( string server )
        {
            ArrayList keyes = new ArrayList();

            foreach ( string pvmpath in this.PvmToSysmonPathMap.Keys )
            {
                string sysmonPath = (string)this.PvmToSysmonPathMap[pvmpath];

                // Each stored value must contain a backslash. Without one, IndexOf returns -1 and
                // Substring throws.
                string target = sysmonPath.Substring(0, sysmonPath.IndexOf('\\'));

                // The server is compared against the sysmon-side path, not the pvm key.
                if (String.Compare(target, server, true) == 0)
                {
                    // Matching keys are collected first and removed afterwards, because removing
                    // while enumerating the Hashtable would throw.
                    keyes.Add(pvmpath);
                }
            }

            foreach( string key in keyes )
            {
                this.PvmToSysmonPathMap.Remove(key);
            }
        }

        /// <summary>
        /// Add resource information to contrast.
        /// </summary>
        /// <param name="map">resource infromation.</param>
        public void AddResources(IDictionary map)
        {
            foreach ( string key in map.Keys )
            {
                // The existing entry is removed first so that Add overwrites rather than throwing
                // on a duplicate key.
                if ( this.PvmToSysmonPathMap.Contains(key) )
                {
                    this.PvmToSysmonPathMap.Remove(key);
                }

                this.PvmToSysmonPathMap.Add(key, map[key]);
            }
        }

        /// <summary>
        /// Terminate.
        /// </summary>
        public void End()
        {
            this.PvmToSysmonPathMap.Clear();
        }

        #region Fields

        /// <summary>
        /// Contrast between PvmPath and SysmonPath.
        /// </summary>
        public IDictionary PvmToSysmonPathMap;
        #endregion
   }
}
