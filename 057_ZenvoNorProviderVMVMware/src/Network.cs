/*
 * Wraps a network object for a Connection, either from a bare reference or from an ObjectContent
 * whose propSet is applied on construction. It adds no properties of its own to the table
 * inherited from NetworkBase.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class Network : NetworkBase
    {
        public static string CLASS { get { return "Network"; } }

        public Network(Connection conn, ManagedObjectReference mor)
            : base(conn, mor)
        {
        }

        public Network(Connection conn, ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }


        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> dict = base.CreatePropertyTable();

            // Returned exactly as NetworkBase built it, since this type registers no further
            // properties.
            return dict;
        }


        public static Network[] CreateArray(Connection conn, ManagedObjectReference[] mors)
        {
            return Array.ConvertAll<ManagedObjectReference, Network>(mors, conn.CreateNetwork);
        }

        public static Network[] CreateArray(Connection conn, ObjectContent[] ocs)
        {
            return Array.ConvertAll<ObjectContent, Network>(ocs, conn.CreateNetwork);
        }
    }
}
