/*
 * Wraps a VMware distributed virtual switch for a Connection, with the same two construction paths
 * as DistributedVirtualSwitch and the same base, DistributedVirtualSwitchBase. It registers no
 * properties beyond those of the base.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class VmwareDistributedVirtualSwitch : DistributedVirtualSwitchBase
    {
        public static string CLASS { get { return "VmwareDistributedVirtualSwitch"; } }

        public VmwareDistributedVirtualSwitch(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public VmwareDistributedVirtualSwitch(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            // The propSet is applied only on this path, and the reference-only constructor applies
            // none.
            UpdateProperties(oc.propSet);
        }


        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> dict = base.CreatePropertyTable();

            return dict;
        }


        public static VmwareDistributedVirtualSwitch[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, VmwareDistributedVirtualSwitch>(mors, conn.CreateVmwareDistributedVirtualSwitch);
        }

        public static VmwareDistributedVirtualSwitch[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            // Array.ConvertAll keeps input order and length, so an empty input gives an empty
            // array, and a null array throws ArgumentNullException.
            return Array.ConvertAll<ObjectContent, VmwareDistributedVirtualSwitch>(ocs, conn.CreateVmwareDistributedVirtualSwitch);
        }
    }
}
