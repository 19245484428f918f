/*
 * Pairs each distributed portgroup with the distributed switch it was listed under, so a name
 * lookup also yields the owning switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    internal class DvPortgroupInfo
    {
        internal DistributedVirtualSwitchBase DvSwitch;
        internal DistributedVirtualPortgroup DvPortgroup;
        internal string Name { get { return this.DvPortgroup.Name; } }

        internal DvPortgroupInfo(DistributedVirtualSwitchBase sw, DistributedVirtualPortgroup pg) 
        {
            this.DvSwitch = sw;
            this.DvPortgroup = pg;
        }

        /// <summary>
        /// Flattens networkInfo.HostDvSwitches, emitting one pair per switch and portgroup in list
        /// order; a null networkInfo gives an empty array.
        /// </summary>
        internal static DvPortgroupInfo[] CreateDvPortgroupInfo(HostNetworkInfoObject networkInfo)
        {
            List<DvPortgroupInfo> ret = new List<DvPortgroupInfo>();

            if (networkInfo == null) { return ret.ToArray(); }

            foreach (DvSwitchInfo dvSwitch1 in networkInfo.HostDvSwitches)
            {
                foreach (DistributedVirtualPortgroup portgroup1 in dvSwitch1.Portgroups)
                {
                    ret.Add(new DvPortgroupInfo(dvSwitch1.DvSwitch, portgroup1));
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Matches Name exactly, case included, unlike DistributedVirtualPortgroup.FindByName, and
        /// returns the first hit. The name "Unknown Network" always yields null.
        /// </summary>
        internal static DvPortgroupInfo FindByName(string name, DvPortgroupInfo[] groups)
        {
            if (String.IsNullOrEmpty(name)) { return null; }
            if (name == "Unknown Network") { return null; }
            if (groups == null || groups.Length == 0) { return null; }

            return Array.Find(groups, delegate (DvPortgroupInfo target)
            {
                return (target.Name == name);
            });
        }
    }
}
