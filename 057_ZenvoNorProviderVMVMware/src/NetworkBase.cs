/*
 * Base for standard networks and distributed virtual portgroups, which share the name and vm
 * properties. FindAll merges both kinds, leaving portgroups out when the manager version check
 * returns true. GetInstance and GetInstances resolve references through a ManagedObjectPack so
 * each reference maps to one shared instance, creating the right subclass when missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace ZenvoNor.Provider.VM.VMware
{
    public class NetworkBase : ManagedObject
    {
        public static NetworkBase[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");

            List<NetworkBase> nws = new List<NetworkBase>();

            Network[] networks = Network.CreateArray(conn, conn.RetrieveNetwork(
                new string[] { PROP_Name }));
            if (networks != null && networks.Length != 0)
                nws.AddRange(networks);

            // When this check returns true, only standard networks are returned and portgroups are
            // never queried.
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                return nws.ToArray();
            }

            DistributedVirtualPortgroup[] dpgs = DistributedVirtualPortgroup.CreateArray(conn, conn.RetrieveDistributedVirtualPortgroup(
                new string[] { PROP_Name }));
            if (dpgs != null && dpgs.Length != 0)
                nws.AddRange(dpgs);

            return nws.ToArray();
        }

        /// <summary>
        /// Matches type and value ignoring case; for example VirtualMachine with vm-12 matches
        /// virtualmachine with VM-12. Returns the argument, not the list element, or null when
        /// nothing matches or the list is empty.
        /// </summary>
        public VimApi.ManagedObjectReference HasVirtualMachine(VimApi.ManagedObjectReference mor)
        {
            if (Vm == null || Vm.Length == 0)
                return null;

            foreach (VimApi.ManagedObjectReference m in Vm)
            {
                if (string.Compare(mor.type, m.type, true) == 0 &&
                    string.Compare(mor.Value, m.Value, true) == 0)
                    return mor;
            }

            return null;
        }

        /// <summary>
        /// Lazy iterator: the Vm check runs only when enumeration starts, and held references are
        /// yielded in input order.
        /// </summary>
        public IEnumerable<VimApi.ManagedObjectReference> HasVirtualMachine(VimApi.ManagedObjectReference[] mors)
        {
            if (Vm == null)
                yield break;

            foreach (VimApi.ManagedObjectReference mor in mors)
            {
                if (HasVirtualMachine(mor) != null)
                    yield return mor;
            }

            yield break;
        }

        internal static NetworkBase GetInstance(ManagedObjectPack pack, Connection conn, VimApi.ManagedObjectReference mor)
        {
            if (mor == null)
                return null;
            // References of any other type are ignored, so mixed lists can be passed.
            if ((mor.type != Network.CLASS) && (mor.type != DistributedVirtualPortgroup.CLASS))
                return null;
            // Reusing the pack's object keeps one instance per reference; new instances are added
            // so later lookups find them.
            if (pack.Contains(mor))
                return (NetworkBase)pack.Get(mor);

            NetworkBase tmp = Create(conn, mor);
            pack.Add(tmp);
            return tmp;
        }

        /// <summary>
        /// A null input gives an empty array; null or non-network references are dropped, so the
        /// result can be shorter than the input.
        /// </summary>
        internal static NetworkBase[] GetInstances(ManagedObjectPack pack, Connection conn, VimApi.ManagedObjectReference[] mors)
        {
            List<NetworkBase> tmps = new List<NetworkBase>();
            if (mors == null)
                return tmps.ToArray();

            foreach (VimApi.ManagedObjectReference mor in mors)
            {
                NetworkBase tmp = GetInstance(pack, conn, mor);
                if (tmp != null)
                    tmps.Add(tmp);
            }

            return tmps.ToArray();
        }

        /// <summary>
        /// Any type other than a portgroup becomes a Network; GetInstance has already limited types
        /// to these two.
        /// </summary>
        protected static NetworkBase Create(Connection conn, VimApi.ManagedObjectReference mor)
        {
            if (mor.type == DistributedVirtualPortgroup.CLASS)
                return new DistributedVirtualPortgroup(conn, mor);
            else
                return new Network(conn, mor);
        }

        public static string CLASS { get { return "NetworkBase"; } }

        public NetworkBase(Connection conn, VimApi.ManagedObjectReference mor) : base(conn, mor) { }

        /// <summary>
        /// Registers name as a string and vm as a reference array on top of the base table.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> properties = base.CreatePropertyTable();
            properties.Add("name", typeof( string));
            properties.Add("vm", typeof( VimApi.ManagedObjectReference[]));
            return properties;
        }

        public static string PROP_Name { get { return "name"; } }
        public string Name
        {
            get
            {
                object tmp = GetProperty("name");
                return (string)tmp;
            }
        }
        public string RefreshName()
        {
            object tmp = Refresh("name");
            return (string)tmp;
        }
        public void TouchName()
        {
            Touch("name");
        }

        public static string PROP_Vm { get { return "vm"; } }
        public VimApi.ManagedObjectReference[] Vm
        {
            get
            {
                object tmp = GetProperty("vm");
                return (VimApi.ManagedObjectReference[])tmp;
            }
        }
        public VimApi.ManagedObjectReference[] RefreshVm()
        {
            object tmp = Refresh("vm");
            return (VimApi.ManagedObjectReference[])tmp;
        }
        public void TouchVm()
        {
            Touch("vm");
        }
    }
}
