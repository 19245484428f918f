/*
 * Wraps a standalone compute resource, with finders that search either the whole connection or one
 * datacenter. Both scopes request only the name and host properties, log retrieval errors and
 * treat them as an empty result, and build instances through the connection's factory or straight
 * from the returned record.
 */
using System;
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.VMware
{
    public class ComputeResource : ComputeResourceBase
    {
        /// <summary>
        /// A failed query is logged and becomes an empty array, so FindAll returns no items instead
        /// of throwing.
        /// </summary>
        static VimApi.ObjectContent[] RetrieveAll(Connection conn, string[] properties)
        {
            try
            {
                return conn.RetrieveComputeResource(properties);
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("conn.RetrieveComputeResource() failed : " + e);
                return new VimApi.ObjectContent[0];
            }
        }

        /// <summary>
        /// Same handling as the connection overload, limited to the given datacenter.
        /// </summary>
        static VimApi.ObjectContent[] RetrieveAll(Datacenter dc, string[] properties)
        {
            try
            {
                return dc.RetrieveComputeResource(properties);
            }
            catch (Exception e)
            {
                ManagedClass.Trace.Log("dc.RetrieveComputeResource() failed : " + e);
                return new VimApi.ObjectContent[0];
            }
        }

        public static ComputeResource FindByName(Connection conn, string name, bool ignoreCase)
        {
            ManagedClass.Verbose.Log("called : " + name);

            string[] proeprties = new string[] { PROP_Name, PROP_Host };

            VimApi.ObjectContent[] list = RetrieveAll(conn, proeprties);
            VimApi.ObjectContent found = FindByName(list, name, ignoreCase);
            if (found != null)
                return new ComputeResource(conn, found);
            return null;
        }

        /// <summary>
        /// The result is bound to the datacenter's connection, so it uses the same session as dc.
        /// </summary>
        public static ComputeResource FindByName(Datacenter dc, string name, bool ignoreCase)
        {
            ManagedClass.Verbose.Log("called : " + name);

            string[] proeprties = new string[] { PROP_Name, PROP_Host };

            VimApi.ObjectContent[] list = RetrieveAll(dc, proeprties);
            VimApi.ObjectContent found = FindByName(list, name, ignoreCase);
            if (found != null)
                return new ComputeResource(dc.Conn, found);
            return null;
        }

        public static ComputeResource[] FindAll(Connection conn)
        {
            ManagedClass.Verbose.Log("called");

            string[] proeprties = new string[] { PROP_Name, PROP_Host };
            return CreateArray(conn, RetrieveAll(conn, proeprties));
        }

        public static ComputeResource[] FindAll(Datacenter dc)
        {
            ManagedClass.Verbose.Log("called");

            string[] proeprties = new string[] { PROP_Name, PROP_Host };
            return CreateArray(dc.Conn, RetrieveAll(dc, proeprties));
        }

        /// <summary>
        /// Builds the tree rooted at this compute resource on each call; nothing is cached here.
        /// </summary>
        internal ResourcePoolTree GetResourcePoolTree()
        {
            return ResourcePoolTree.Create(this);
        }

        public static string CLASS { get { return "ComputeResource"; } }

        public ComputeResource(Connection conn, VimApi.ManagedObjectReference mor) : base(conn, mor) { }

        public ComputeResource(Connection conn, VimApi.ObjectContent oc)
            : base(conn, oc.obj)
        {
            UpdateProperties(oc.propSet);
        }

        /// <summary>
        /// Adds no entries; the base table is used unchanged.
        /// </summary>
        protected override Dictionary<string, Type> CreatePropertyTable()
        {
            Dictionary<string, Type> properties = base.CreatePropertyTable();
            return properties;
        }

        /// <summary>
        /// Array.ConvertAll throws on a null input array, so callers must pass an array, possibly
        /// empty.
        /// </summary>
        public static ComputeResource[] CreateArray(Connection conn, VimApi.ManagedObjectReference[] mors)
        {
            return Array.ConvertAll(mors, conn.CreateComputeResource);
        }

        public static ComputeResource[] CreateArray(Connection conn, VimApi.ObjectContent[] ocs)
        {
            return Array.ConvertAll(ocs, conn.CreateComputeResource);
        }
    }
}
