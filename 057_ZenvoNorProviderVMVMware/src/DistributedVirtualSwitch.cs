/*
 * Wraps a distributed virtual switch for a Connection, built either from a bare
 * ManagedObjectReference or from an ObjectContent whose propSet is applied at construction. The
 * CreateArray helpers map whole arrays through the connection's factory methods.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class DistributedVirtualSwitch : DistributedVirtualSwitchBase
    {
        public static string CLASS { get { return "DistributedVirtualSwitch"; } }

        public DistributedVirtualSwitch(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public DistributedVirtualSwitch(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            // Runs after the base constructor has taken oc.obj, so the fetched values are applied
            // to an object already bound to its reference.
            UpdateProperties(oc.propSet);
        }


        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> dict = base.CreatePropertyTable();

            return dict;
        }


        public static DistributedVirtualSwitch[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, DistributedVirtualSwitch>(mors, conn.CreateDistributedVirtualSwitch);
        }

        public static DistributedVirtualSwitch[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, DistributedVirtualSwitch>(ocs, conn.CreateDistributedVirtualSwitch);
        }
    }
}
