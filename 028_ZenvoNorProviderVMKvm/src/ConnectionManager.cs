/*
 * Keeps one shared libvirt connection per host name for the whole process, reached through the
 * static Instance. GetConnection returns the cached connection for a manager's HostName. On a hit
 * it calls IncrementReference; on a miss it creates and stores a new one. DeleteConnection closes
 * and drops an entry. CheckDuplicateUuid borrows every cached connection to find domains that
 * share a UUID across hosts, and the shown callers pair each borrow with Close. Every access to
 * the table happens under a lock on the dictionary itself.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

namespace ZenvoNor.Provider.VM.Kvm
{
    using Logger = ZenvoNor.Provider.VM.Kvm.Libvirt.Logger;

    class ConnectionManager
    {
        static ConnectionManager instance = new ConnectionManager();

        /// <summary>
        /// Keyed by Manager.HostName, so two managers with the same host name share one connection
        /// object.
        /// </summary>
        Dictionary<string, KvmConnection> connectionTable;
        private ConnectionManager()
        {
            connectionTable = new Dictionary<string, KvmConnection>();
        }

        internal static ConnectionManager Instance
        {
            get { return instance; }
        }

        internal KvmConnection GetConnection(Model.Manager manager)
        {
            KvmConnection conn;
            // The lookup and the creation share one lock, so only one connection is created per
            // host when two callers miss at the same time.
            lock (connectionTable)
            {
                if (!connectionTable.TryGetValue(manager.HostName, out conn))
                {
                    conn = CreateConnection(manager);
                }
                else
                {
                    conn.IncrementReference();
                }
            }
            return conn;
        }

        /// <summary>
        /// Must only be called while the connectionTable lock is held; Dictionary.Add throws if the
        /// host name is already present.
        /// </summary>
        KvmConnection CreateConnection(Model.Manager manager)
        {
            Logger.Debug.Log("New Connection: {0}", manager.HostName);
            KvmConnection conn = new KvmConnection(manager);
            connectionTable.Add(manager.HostName, conn);
            return conn;
        }

        /// <summary>
        /// Removing a host name that is not cached does nothing, but the delete is still logged.
        /// </summary>
        internal void DeleteConnection(Model.Manager vmServerManager)
        {
            lock (connectionTable)
            {
                KvmConnection conn = null;
                if (connectionTable.TryGetValue(vmServerManager.HostName, out conn))
                {
                    conn.Close();
                }
                connectionTable.Remove(vmServerManager.HostName);
                Logger.Debug.Log("Connection Delete: {0}", vmServerManager.HostName);
            }
        }

        internal Dictionary<Guid, List<LibvirtDomain>> CheckDuplicateUuid()
        {
            var uuidConflict = new Dictionary<Guid, List<LibvirtDomain>>();
            List<KvmConnection> conns = null;
            try
            {
                lock (connectionTable)
                {
                    conns = new List<KvmConnection>(connectionTable.Values);
                    // Each snapshot connection gets an extra reference so the listing done outside
                    // the lock holds its own reference; the Close calls in the finally block
                    // release these.
                    conns.ForEach((x) => { x.IncrementReference(); });
                }

                List<LibvirtDomain> vms = new List<LibvirtDomain>();
                foreach (var conn in conns)
                {
                    vms.AddRange(conn.GetVMList());
                }

                // Example: UUIDs A, B, A across two hosts. The first A finds two matches and
                // records them. A is then removed from the clone, so the second A finds none and
                // is not added again.
                var vms_clone = new List<LibvirtDomain>(vms);
                foreach (var vm in vms)
                {
                    var dups = vms_clone.FindAll((x) => { return x.Uuid.Equals(vm.Uuid); });
                    if (dups.Count > 1)
                    {
                        uuidConflict.Add(vm.Uuid, dups);
                    }
                    vms_clone.RemoveAll((x) => { return x.Uuid.Equals(vm.Uuid); });
                }
            }
            catch (Exception e)
            {
                Logger.Warning.Log("Skip UUID duplicate check. {0}", e.Message);
            }
            finally
            {
                if (conns != null)
                {
                    foreach (var conn in conns)
                    {
                        if (conn != null)
                        {
                            conn.Close();
                        }
                    }
                }
            }
            return uuidConflict;
        }
    }
}
