/*
 * Read-only queries over the configuration database that return machines, machine details, VM
 * server information and parts. Every public method runs its work as a delegate passed to
 * TryInvokeUsers and casts the returned object back to the declared result type. Inside the
 * delegate, each method opens a transaction from Cmdb.Default, takes the DAOs it needs from that
 * transaction, reads and filters records in memory, and disposes the transaction before returning.
 * The machine queries pass their filtered MachineCollection to CollectMachineDetail, together with
 * the same transaction, to build the detail records. The parts queries treat storage parts with a
 * null or empty Address as absent, and enrich the remaining storage parts through
 * MachineUtility.CollectStorageExtendedParameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ServiceModel;
using System.Net.Sockets;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Ovf;
using ZenvoNor.Provider;
using System.ServiceModel.Channels;
using System.ServiceModel.Security.Tokens;
using System.IdentityModel.Selectors;
using System.IdentityModel.Policy;
using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
using MachineDetailDao = ZenvoNor.ConfigurationManagement.Dao.MachineDetail;
using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
using PartsDao = ZenvoNor.ConfigurationManagement.Dao.Parts;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    //----------------------------------------------------------------------
    // Service Server
    //----------------------------------------------------------------------
    /// <summary>
    ///  Processing VM server general-purpose section
    /// </summary>
    /// <remarks>
    /// The class that provides the general method to process the VM server.
    /// </remarks>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        /// <summary>
        ///  Acquisition of the information in groups
        /// </summary>
        /// <returns>VM server detailed information of Collection</returns>
        public MachineDetailCollection EnumerateUnusedMachineDetail(Guid serverGroupIdentifier)
        {
            // The delegate's result comes back as an object and is converted with `as`, so the
            // caller receives the MachineDetailCollection built inside the delegate.
            return TryInvokeUsers(delegate
            {
                // The identifier is validated before a transaction is opened, so an empty Guid
                // costs no database work.
                if (serverGroupIdentifier == Guid.Empty)
                {
                    // When serverGroupIdentifier is Guid.Empty, you get ArgumentException.
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }

				Logger.DebugLogging(DLevel.PROGRESS, "serverGroup Identifier : " + serverGroupIdentifier);

                // Starting with an empty collection means that a group yielding no candidate
                // machines returns an empty result rather than null.
                MachineDetailCollection collection = new MachineDetailCollection();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
					transaction.GetDao<MachineDetailDao>();
                    var groupDao = transaction.GetDao<ServerGroupDao>();
                    var machineDao = transaction.GetDao<MachineDao>();
                    // Machines read through this DAO skip their extended parameters, the same
                    // read-speed setting used in EnumerateMachineDetailByManagedStatus.
                    machineDao.ExtendedParameterFlag = false;

                    // The group type chosen here drives the Host, PrimeStorage and ProxyServer
                    // exclusions in the final filter. Each branch below either assigns it or
                    // throws, so the default value is never used in the filter.
                    ServerGroupType type = default(ServerGroupType);
                    // Get information of the server group.
                    ServerGroup targetGroup = groupDao.Read(serverGroupIdentifier);
                    if (targetGroup == null)
                    {
                        // If a server group does not exist, it returns the error.
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    ServerGroupCollection groupCollection = new ServerGroupCollection();

                    // General groups are refused, so only Location groups and typed groups reach
                    // the machine search.
                    if (targetGroup.Type == ServerGroupType.General)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGeneralGroupNotFound);
                    }
                    else if (targetGroup.Type == ServerGroupType.Location)
                    {
                        // If the specified server group is of type Location,
                        // it is the parent group, so the groups of its tree structure are acquired.

                        groupCollection.Add(targetGroup);

                        // The Location group itself is added first, so index 0 is always the
                        // parent and index 1 is the first subgroup returned by Enumerate.
                        foreach (var subGroup in groupDao.Enumerate(targetGroup))
                        {
                            groupCollection.Add(subGroup);
                        }

                        // The type of the first subgroup alone decides the filter. For example, a
                        // Location group with subgroups of type Host and ProxyServer gives a count
                        // of 3 and a type of Host. A Location group with no subgroups gives a
                        // count of 1 and throws ExecuteException.
                        if (groupCollection.Count > 1)
                        {
                            type = groupCollection[1].Type;
                        }
                        else
                        {
                            throw new ExecuteException(Resource.ArgumentExceptionMessageMachineNotFoundInGroup);
                        }
                    }
                    else
                    {
                        type = targetGroup.Type;
                        groupCollection.Add(targetGroup);
                    }

                    // Gathers every machine that is already in a pool or running in any of the
                    // collected groups, keyed by identifier, so that those machines are left out
                    // of the unused result. The ContainsKey checks matter because Dictionary.Add
                    // throws on a duplicate key, and one machine can appear in both lists or in
                    // several groups.
                    Dictionary<Guid, Machine> usableVMServerForRestorationList = new Dictionary<Guid, Machine>();

                    foreach (var group in groupCollection)
                    {
                        foreach (var machine in machineDao.EnumeratePool(group))
                        {
                            if (!usableVMServerForRestorationList.ContainsKey(machine.Identifier))
                            {
                                usableVMServerForRestorationList.Add(machine.Identifier, machine);
                            }
                        }

                        foreach (var machine in machineDao.EnumerateRunning(group))
                        {
                            if (!usableVMServerForRestorationList.ContainsKey(machine.Identifier))
                            {
                                usableVMServerForRestorationList.Add(machine.Identifier, machine);
                            }
                            // When a running machine carries the HasVmServer flag, its physical
                            // machine is also marked as in use. This is skipped when ReadPhysical
                            // returns null.
                            if ((machine.MachineSubType & MachineSubType.HasVmServer) == MachineSubType.HasVmServer)
                            {
                                var physicalServer = machineDao.ReadPhysical(machine);
                                if (physicalServer != null &&
                                    !usableVMServerForRestorationList.ContainsKey(physicalServer.Identifier))
                                {
                                    usableVMServerForRestorationList.Add(physicalServer.Identifier, physicalServer);
                                }
                            }
                        }
                    }

                    MachineCollection machineCollection = new MachineCollection();

                    // Walks every machine in the database and keeps only those that are managed,
                    // not stopped virtual machines, not templates, not VM server hosts, allowed by
                    // the group type, and not already marked as in use.
                    foreach (Machine machine in machineDao.Enumerate())
                    {
                        // The group-type clauses work as follows. With type Host or ProxyServer, a
                        // running managed physical machine passes, but any virtual machine is
                        // dropped. With PrimeStorage, only virtual machines pass. Any other type
                        // adds no restriction.
                        if (machine.ManagedStatus == ManagedStatus.Managed &&
                            !(((machine.Type & MachineType.Virtual) == MachineType.Virtual) &&
                                    (machine.RunningStatus == RunningStatus.Stopped)) &&
                            (machine.Type & MachineType.VirtualMachineIncludedTemplate) != MachineType.VirtualMachineIncludedTemplate &&
                            (machine.MachineSubType & MachineSubType.HasVmServer) != MachineSubType.HasVmServer &&
                            !(type == ServerGroupType.Host && (machine.Type & MachineType.Virtual) == MachineType.Virtual) &&
                            !(type == ServerGroupType.PrimeStorage && (machine.Type & MachineType.Virtual) != MachineType.Virtual) &&
                            !(type == ServerGroupType.ProxyServer && (machine.Type & MachineType.Virtual) == MachineType.Virtual) &&
                            !usableVMServerForRestorationList.ContainsKey(machine.Identifier))
                        {
                            machineCollection.Add(machine);
                        }
                    }

                    //
                    // logging
                    //
                    Logger.MachineCollectionLogging(machineCollection);

                    //
                    // collect
                    //
                    if (machineCollection.Count > 0)
                    {
                        // CollectMachineDetail is called only when some machine passed the filter.
                        // Otherwise the empty collection created above is returned.
                        collection = CollectMachineDetail(transaction, machineCollection);
                    }
                }
                return collection;

            }) as MachineDetailCollection;
        }

        /// <summary>
        /// Show details of the VM server in machine ID.
        /// </summary>
        /// <returns>VM server detailed information of Collection</returns>
        public MachineDetailCollection EnumerateMachineDetailByVMServerMachineId(Guid machineIdentifier)
        {
            // Lists the details of the machines enumerated for the manager found on the given
            // machine, so the input identifier is expected to name a VM server.
            return TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    // When machineIdentifier is Guid.Empty, you get ArgumentException.
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }
				Logger.DebugLogging(DLevel.PROGRESS, "Machine Identifier : " + machineIdentifier);

                MachineDetailCollection collection = new MachineDetailCollection();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
					transaction.GetDao<MachineDetailDao>();
                    var managerDao = transaction.GetDao<ManagerDao>();
                    var machineDao = transaction.GetDao<MachineDao>();

                    // The machine is read and used directly as the lookup key for its manager. The
                    // manager then selects the machines to enumerate.
                    var machine = machineDao.Read(machineIdentifier);

                    var manager = managerDao.Find(machine);

                    MachineCollection machineCollection = new MachineCollection();
                    // Every machine returned for the manager is collected. CollectMachineDetail
                    // then runs even when the collection is empty, unlike in
                    // EnumerateUnusedMachineDetail.
                    foreach(var virtualMachine in machineDao.Enumerate(manager))
                    {
                        machineCollection.Add(virtualMachine);
                    }

                    //
                    // collect
                    //
                    collection = CollectMachineDetail(transaction, machineCollection);
                }
                return collection;

            }) as MachineDetailCollection;
        }

        /// <summary>
        /// Show the list of VM server in the group ID.
        /// </summary>
        /// <returns>VM server detailed information of Collection</returns>
        public MachineCollection EnumerateVMServerByGroupInfo(Guid hostIdentifier, Guid vmModelGroupIdentifier, Guid resourcePoolId)
        {
            // This method casts the delegate's result directly instead of using `as`.
            return (MachineCollection)TryInvokeUsers(delegate
            {
                MachineCollection collection = new MachineCollection();
                // An empty model-group identifier yields an empty collection instead of an
                // exception. The host and resource pool identifiers are passed on to
                // MachineUtility without any check here.
                if (vmModelGroupIdentifier == Guid.Empty)
                {
                    return collection;
                }

                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        foreach (Machine machine in MachineUtility.EnumerateVMServerByGroupInfo(transaction, hostIdentifier, vmModelGroupIdentifier, resourcePoolId))
                        {
                            collection.Add(machine);
                        }
                    }
                }
                catch (Exception eexp)
                {
                    // Any failure while opening the transaction or enumerating machines is logged
                    // and swallowed.
                    Logger.ExceptionLogging(eexp);
                    // Resetting the collection discards any machines added before the failure, so
                    // the caller receives an empty list. That list looks the same as a genuine "no
                    // VM servers" result.
                    collection = new MachineCollection();
                }
                return collection;

            });
        }

        /// <summary>
        ///  Acquisition of machine information that can be deleted
        /// </summary>
        /// <returns>VM server detailed information of Collection</returns>
        public MachineDetailCollection EnumerateDeletableMachineDetail()
        {
            return TryInvokeUsers(delegate
            {
                MachineCollection machineCollection = new MachineCollection();
                MachineDetailCollection collection = new MachineDetailCollection();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = transaction.GetDao<MachineDao>();

                    foreach (Machine machine in machineDao.Enumerate())
                    {
                        // A machine counts as deletable when it is in maintenance or is not
                        // managed. For example, a managed machine in maintenance is included, and
                        // an unmanaged machine out of maintenance is included. A managed machine
                        // out of maintenance is left out.
                        if (machine.MaintenanceStatus == MaintenanceStatus.On || machine.ManagedStatus != ManagedStatus.Managed)
                        {
                            machineCollection.Add(machine);
                        }
                    }

                    //
                    // collect
                    //
                    collection = CollectMachineDetail(transaction, machineCollection);
                }

                return collection;

            }) as MachineDetailCollection;
        }

        /// <summary>
        ///  Acquisition of machine information filtered by the management
        /// </summary>
        /// <returns>VM server detailed information of Collection</returns>
        public MachineDetailCollection EnumerateMachineDetailByManagedStatus(ManagedStatus managedStatus)
        {
            return TryInvokeUsers(delegate
            {
                MachineCollection machineCollection = new MachineCollection();
                MachineDetailCollection collection = new MachineDetailCollection();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    // To improve the performance of read, and get the information that does not include the ID to the extended parameters of the machine.
                    machineDao.ExtendedParameterFlag = false;
                    foreach (Machine machine in machineDao.Enumerate())
                    {
                        // The parameter works as a two-way switch. Managed selects managed
                        // machines, and any other value selects every machine whose status is not
                        // Managed, so all non-Managed arguments return the same set.
                        if (managedStatus == ManagedStatus.Managed && machine.ManagedStatus == ManagedStatus.Managed)
                        {
                            machineCollection.Add(machine);
                        }
                        else if (managedStatus != ManagedStatus.Managed && machine.ManagedStatus != ManagedStatus.Managed)
                        {
                            machineCollection.Add(machine);
                        }
                    }

                    //
                    // collect
                    //
                    collection = CollectMachineDetail(transaction, machineCollection);
                }
                return collection;

            }) as MachineDetailCollection;
        }

        /// <summary>
        ///  Get machine list in the machine ID.
        /// </summary>
        /// <returns> List of machines information</returns>
        public MachineDetail GetVMServerMachineByVMMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                MachineDetailCollection collection;
                MachineDetail machineDetail;
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }
                Logger.DebugLogging(DLevel.PROGRESS, "Machine Identifier : " + machineIdentifier);

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
					transaction.GetDao<MachineDetailDao>();
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    // The machine is read once and then used both as the fallback result and as
                    // the key for its managers.
                    Machine machine = machineDao.Read(machineIdentifier);

                    collection = new MachineDetailCollection();
                    // If no VM server manager is found, the method returns a detail that holds
                    // only the input machine.
                    machineDetail = new MachineDetail();

                    machineDetail.Machine = machine;

                    // For each manager that is a VM server manager, the machine it is installed on
                    // is read and detailed. The collection is overwritten on each match, so when
                    // several managers qualify, the last one decides the result.
                    foreach (Manager manager in managerDao.Enumerate(machine))
                    {
                        if (ManagerUtility.IsVMServerManager(manager))
                        {
                            Machine vmServer = machineDao.Read(manager.InstalledMachineId);

                            MachineCollection machineCollection = new MachineCollection();
                            machineCollection.Add(vmServer);

                            collection = CollectMachineDetail(transaction, machineCollection);
                        }
                    }

                    // When a VM server was found, its detail replaces the fallback, so the result
                    // describes the VM server rather than the input machine.
                    if (collection.Count >= 1)
                    {
                        machineDetail = collection[0];
                    }
                }
                return machineDetail;

            }) as MachineDetail;
        }

        /// <summary>
        ///  Get VM server name in machine ID.
        /// </summary>
        /// <returns> List of machines information</returns>
        public string GetVMServerNameByMachineId(Guid machineIdentifier)
        {
            return (string)TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }
                Logger.DebugLogging(DLevel.PROGRESS, "Machine Identifier : " + machineIdentifier);

                // The name stays an empty string when no manager of the machine is a VM server
                // manager.
                String VMServerName = "";
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    Machine machine = machineDao.Read(machineIdentifier);
                    if (machine == null)
                    {
                        // An identifier that matches no machine is rejected with its value
                        // formatted in braces ("B" format).
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid, machineIdentifier.ToString("B")));
                    }
                    // A machine is accepted when its type carries either the Virtual flag or the
                    // VirtualMachineIncludedTemplate flag. A machine with neither flag is refused.
                    if (((machine.Type & MachineType.Virtual) != MachineType.Virtual) &&
                        ((machine.Type & MachineType.VirtualMachineIncludedTemplate) != MachineType.VirtualMachineIncludedTemplate))
                    {
                        throw new ArgumentException("Machine of machineIdentifer is not Virtual Machine");
                    }
                    // Only the first VM server manager is used, because the loop breaks after
                    // taking its host name.
                    foreach (Manager manager in managerDao.Enumerate(machine))
                    {
                        if (ManagerUtility.IsVMServerManager(manager))
                        {
                            VMServerName = manager.HostName;
                            break;
                        }
                    }
                }
                return VMServerName;

            }) as string;
        }

        /// <summary>
        ///  Get Parts list of machines 
        /// </summary>
        /// <returns> List of the machine's part information</returns>
        public PartsCollection EnumeratePartsByMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    // When machineIdentifier is Guid.Empty, you get ArgumentException.
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                PartsCollection collection = new PartsCollection();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var machineDao = transaction.GetDao<MachineDao>();
                    var partsDao = transaction.GetDao<PartsDao>();

                    Machine machine = machineDao.Read(machineIdentifier);

                    // All parts of the machine are walked. A part of any non-storage type is kept
                    // unconditionally, while a storage part is kept only when it has a non-empty
                    // Address.
                    foreach (Parts part in partsDao.Enumerate(machine))
                    {
                        Parts tmpPart = part;
                        if (part.Type != PartsType.Storage || !string.IsNullOrEmpty(part.Address))
                        {
                            if (part.Type == PartsType.Storage)
                            {
                                // Storage parts are replaced by the value that
                                // CollectStorageExtendedParameter returns, and that returned value
                                // is what gets added.
                                tmpPart = MachineUtility.CollectStorageExtendedParameter(transaction, tmpPart);
                            }
                            collection.Add(tmpPart);
                        }
                    }
                }
                return collection;


            }) as PartsCollection;
        }

        /// <summary>
        ///  Get Parts list of machines with shipping category
        /// </summary>
        /// <param name="partsType">parts type</param>
        /// <returns> List of the machine's part information</returns>
        public PartsCollection EnumeratePartsByMachineIdAndType(Guid machineIdentifier, PartsType partsType)
        {
            return TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    // When machineIdentifier is Guid.Empty, you get ArgumentException.
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }
                PartsCollection collection;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var machineDao = transaction.GetDao<MachineDao>();
                    var partsDao = transaction.GetDao<PartsDao>();

                    Machine machine = machineDao.Read(machineIdentifier);

                    collection = new PartsCollection();
                    // The DAO filters by type here, so the storage test below uses the requested
                    // type instead of each part's own Type, as EnumeratePartsByMachineId does.
                    foreach (Parts part in partsDao.Enumerate(machine, partsType))
                    {
                        Parts tmpPart = part;
                        if (partsType != PartsType.Storage || !string.IsNullOrEmpty(part.Address))
                        {
                            if (partsType == PartsType.Storage)
                            {
                                tmpPart = MachineUtility.CollectStorageExtendedParameter(transaction, tmpPart);
                            }
                            collection.Add(tmpPart);
                            // Each kept part is logged after enrichment, so the log shows the same
                            // object the caller receives.
                            Logger.PartsLogging(tmpPart);
                        }
                    }
                }
                return collection;

            }) as PartsCollection;
        }

        /// <summary>
        ///  Enumerate unused Parts in partsType
        /// </summary>
        /// <param name="partsType">parts type</param>
        /// <returns> List of the machine's part information</returns>
        public PartsCollection EnumerateUnusedPartsByType(PartsType partsType)
        {

            return TryInvokeUsers(delegate
            {

                // The requested type is logged at debug level before any database access.
                Logger.DebugLogging(DLevel.DEBUG, partsType.ToString());

                PartsCollection collection = new PartsCollection();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var partsDao = transaction.GetDao<PartsDao>();

                    Parts foundPart;
                    // Every part in the database is examined. When Storage is requested, parts
                    // with an empty Address are dropped before the type check. For other requested
                    // types, parts without an address are still considered.
                    foreach (Parts part in partsDao.Enumerate())
                    {
                        foundPart = part;
                        if (partsType != PartsType.Storage || !string.IsNullOrEmpty(part.Address))
                        {

                            // A part is returned only when its type equals the requested type and
                            // its status is anything other than Managed. For example, an unmanaged
                            // NIC part passes a request for that type, while a managed one does
                            // not.
                            if (foundPart.Type == partsType && foundPart.ManagedStatus != ManagedStatus.Managed)
                            {
                                if (partsType == PartsType.Storage)
                                {
                                    foundPart = MachineUtility.CollectStorageExtendedParameter(transaction, foundPart);
                                }
                                collection.Add(foundPart);
                                Logger.PartsLogging(foundPart);
                            }
                        }
                    }
                }
                return collection;

            }) as PartsCollection;
        }
    }
}
