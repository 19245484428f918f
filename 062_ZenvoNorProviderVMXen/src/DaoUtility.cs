using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;

using CmDao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// Common Database accessor
    /// </summary>
    internal class DaoUtility
    {
        #region Cmdb operation
        /// <summary>
        /// Get the parts array(first of volume partition array) 
        /// by diskpartition, when the diskpartition has more than 2 array,
        /// get first parts array by volume of this diskpartition.
        /// </summary>
        /// <param name="diskPartition">the diskpartition.</param>
        /// <returns>parts array.</returns>
        internal static Parts GetParts(DiskPartition diskPartition)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.DiskVolume volumeDao = transaction.GetDao<CmDao.DiskVolume>();
                // Only the first volume of the partition is looked at. A partition with no volumes
                // returns null.
                foreach (DiskVolume volume in volumeDao.Enumerate(diskPartition))
                {
                    return GetParts(transaction, volume);
                }
            }

            return null;
        }

        /// <summary>
        /// Get the parts array by volume.
        /// volume is Storage Volume , and then get the parts array 
        /// from diskcontroller that has the same id as volume.
        /// </summary>
        /// <param name="transaction">database transaction</param>
        /// <param name="volume">the volume contain the controller id.</param>
        /// <returns>parts array.</returns>
        private static Parts GetParts(Transaction transaction, DiskVolume volume)
        {
            CmDao.DiskController killerController= transaction.GetDao<CmDao.DiskController>();
            // This is a linear scan over every controller in Cmdb, stopping at the first whose
            // Identifier equals the volume's DiskControllerId. No match returns null.
            foreach (DiskController controller in killerController.Enumerate())
            {
                if (volume.DiskControllerId == controller.Identifier)
                {
                    return GetParts(transaction, controller);
                }
            }
            return null;
        }

        /// <summary>
        /// Get the parts array by controller
        /// </summary>
        /// <param name="transaction">database transaction</param>
        /// <param name="controller">volume controller</param>
        /// <returns>parts array.</returns>
        private static Parts GetParts(Transaction transaction, DiskController controller)
        {
            CmDao.Parts diskdao = transaction.GetDao<CmDao.Parts>();
            // The first parts row under the controller is returned, or null if there is none.
            foreach (Parts depth in diskdao.Enumerate(controller))
            {
                return depth;
            }
            return null;
        }

        /// <summary>
        /// Search NIC Parts by MAC address.
        /// </summary>
        /// <param name="mac">MAC address.</param>
        /// <returns>Parts when found, otherwise null.</returns>
        public static Parts HasMac(string mac)
        {
            Parts parts = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // If several parts carry the same MAC address, the last one enumerated wins.
                foreach (Parts item in transaction.GetDao<CmDao.Parts>().Find(mac))
                {
                    parts = item;
                }
            }
            return parts;
        }

        /// <summary>
        /// Find ModelBase By Model Id.
        /// </summary>
        /// <typeparam name="T">Type</typeparam>
        /// <typeparam name="DaoT">Dao Type</typeparam>
        /// <param name="id">ModelId</param>
        /// <returns>ModelBase</returns>
        internal static T FindById<T, DaoT>(Guid id) where T : ModelBase where DaoT : CmDao.Element<T>
        {
            T ret = default(T);
            
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The cast must match DaoT's element type T. A missing row throws below instead of
                // returning null, so callers never see null from here.
                ret = transaction.GetDao<DaoT>().Read(id);
            }

            if (null == ret)
            {
                throw new CmdbOperationException(Resources.XEN_LOG_CMDB_ASSERT_ERROR);
            }

            return ret;
        }

        /// <summary>
        /// Get Top Manager by machine.
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>Manager</returns>
        internal static Manager GetTopManager(Machine machine)
        {
            Manager ret = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Only the first plug-in manager found is used. An empty result is treated as a
                // Cmdb consistency error below.
                foreach (Manager manager in transaction.GetDao<CmDao.Manager>().Enumerate(machine, ManagerType.XenPlugIn))
                {
                    ret = manager;
                    break;
                }
            }

            if (null == ret)
            {
                throw new CmdbOperationException(Resources.XEN_LOG_CMDB_ASSERT_ERROR);
            }

            return ret;
        }

        /// <summary>
        /// Get Xen Host Manager where by Machine.
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>Manager</returns>
        internal static Manager GetManager(Machine machine)
        {
            Manager ret = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // Enumerate receives XenPlugIn | Undef as the type filter. Unlike GetTopManager,
                // no match returns null rather than throwing.
                foreach (Manager manager in transaction.GetDao<CmDao.Manager>().Enumerate(machine, ManagerType.XenPlugIn | ManagerType.Undef))
                {
                    ret = manager;
                    break;
                }
            }
            return ret;
        }


        /// <summary>
        /// Get XenHost Manager where by XenHost Machine.
        /// </summary>
        /// <param name="xenHostMachine">XenHost Machine</param>
        /// <returns>Manager</returns>
        internal static Manager GetXenHostManager(Machine xenHostMachine)
        {
            Manager ret = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ret = transaction.GetDao<CmDao.Manager>().Find(xenHostMachine);
            }

            return ret;
        }

        /// <summary>
        /// Get XenHost Manager where by Virtual Machine.
        /// </summary>
        /// <param name="virtualMachine">Virtual Machine</param>
        /// <returns>Manager</returns>
        internal static Manager GetXenHostManagerByVM(Machine virtualMachine)
        {
            Manager ret = null;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.Manager managerDao = transaction.GetDao<CmDao.Manager>();
                // Only the first manager is taken, and the order is whatever Enumerate returns.
                List<Manager> retList = new List<Manager>((managerDao).Enumerate(virtualMachine, ManagerType.XenPlugIn | ManagerType.XenServerHost));
                if (retList.Count > 0)
                {
                    ret = retList[0];
                }
            }

            return ret;
        }

        /// <summary>
        /// Get XenHost Machine where by Manager.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <returns>Machine</returns>
        internal static Machine GetXenHostMachine(Manager manager)
        {
            if (null == manager)
            {
                return null;
            }

            // Both the XenServerHost and Undef bits must be set. A manager with only one of them
            // gets null.
            if ((ManagerType.XenServerHost | ManagerType.Undef) != (manager.Type & (ManagerType.XenServerHost | ManagerType.Undef)))
            {
                return null;
            }
            
            Machine retMachine = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                retMachine = transaction.GetDao<CmDao.Machine>().Read(manager.InstalledMachineId);
            }

            return retMachine;
        }

        /// <summary>
        /// Get host name of the Manager.
        /// </summary>
        /// <param name="host">Manager</param>
        /// <returns> Host name of the Manager. </returns>
        internal static string GetHostName(Manager host)
        {
            if (null == host)
            {
                return "";
            }

            // The fallback order is host name, then IP address, then URL. A null manager or one
            // with none of these gives an empty string, which keeps log formatting from failing.
            if (!String.IsNullOrEmpty(host.HostName))
            {
                return host.HostName;
            }

            if (null != host.IpAddress)
            {
                return host.IpAddress.ToString();
            }

            if (null != host.Url)
            {
                return host.Url.ToString();
            }

            return "";
        }

        /// <summary>
        /// Update Manager.ConnectionStatus and Cmdb.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="status">ConnectionStatus</param>
        /// <param name="isread">read from DB or not</param>
        internal static void UpdateManagerConnectionStatus(Manager manager, ConnectionStatus status, bool isread)
        {
            Manager dbManager = null;

            Logger.Debug.Log(string.Format("UpdateManagerConnectionStatus start.({0})", GetHostName(manager)));
            // The read, compare and write run under XenMutex.XenManager, so two callers cannot
            // both read the old status and then overwrite each other's update.
            lock (XenMutex.XenManager)
            {
                // With isread true the row is read fresh from Cmdb and the caller's object is only
                // used as a key and for comparison. With isread false the caller's object itself
                // is changed and written.
                if (isread)
                {
                    dbManager = FindById<Manager, CmDao.Manager>(manager.Identifier);
                    
                    // FindById throws CmdbOperationException when the row is missing, so this
                    // branch is not reached in practice and a deleted manager surfaces as an
                    // exception.
                    if (null == dbManager)
                    {
                        Logger.Debug.Log("Manager does not exist in DB.");
                        return;
                    }

                    // For a plug-in manager, a host name, IP address or URL that differs from the
                    // stored row means the manager was re-pointed. The status gathered for the old
                    // endpoint is then dropped and not written to the new one.
                    if (ManagerType.XenPlugIn == manager.Type && !IsSameManager(manager, dbManager))
                    {
                        Logger.Debug.Log(string.Format("Because  Manager changed from '{0}' to '{1}', ConnectionStatus({2}) does not Update.",
                                          GetHostName(manager),
                                          GetHostName(dbManager),
                                          status.ToString()));
                        return;
                    }
                }
                else
                {
                    dbManager = manager;
                }

                // A status that is already equal is not written again, so Cmdb only sees real
                // changes. dbManager cannot be null here: FindById throws instead of returning
                // null, and the else branch uses the caller's manager.
                if (null == dbManager || dbManager.ConnectionStatus == status)
                {
                    Logger.Debug.Log(string.Format("Manager({0}) does not update ConnectionStatus({1}).",
                                      GetHostName(dbManager),
                                      dbManager.ConnectionStatus.ToString()));
                    return;
                }

                dbManager.ConnectionStatus = status;
                CmdbUtility.UpdateManager(dbManager, false);
            }

            Logger.Debug.Log(string.Format("Manager({0}) update ConnectionStatus({1}).",
                                      GetHostName(dbManager),
                                      dbManager.ConnectionStatus.ToString()));
            
        }

        /// <summary>
        /// Compare two Manager.
        /// </summary>
        /// <param name="originalManager">Original Manager</param>
        /// <param name="dbManager">Manager from DB</param>
        /// <returns>false: not equal, true: equal</returns>
        internal static bool IsSameManager(Manager originalManager, Manager dbManager)
        {
            if (null == originalManager)
            {
                throw new ArgumentNullException("originalManager");
            }

            if (null == dbManager)
            {
                throw new ArgumentNullException("dbManager");
            }

            // Host names compare case-insensitively, so "XEN01" and "xen01" match. Two null host
            // names also compare equal.
            return (String.Compare(originalManager.HostName, dbManager.HostName, true) == 0)
                && (Object.Equals(originalManager.IpAddress, dbManager.IpAddress))
                && (Object.Equals(originalManager.Url, dbManager.Url));
        }

        /// <summary>
        /// Judge Machine is Master or not.
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>true: Master, false: not Master.</returns>
        internal static bool IsMaster(Machine machine)
        {
            // Without the server-type key the machine counts as not master. The value comparison
            // is exact and case-sensitive through Equals.
            if (!machine.ExtendedParameters.ContainsKey(Converter.KEY_XEN_SERVER_TYPE))
            {
                return false;
            }

            return machine.ExtendedParameters[Converter.KEY_XEN_SERVER_TYPE].Equals(Converter.VALUE_POOL_MASTER);
        }

        /// <summary>
        /// Get Xen Host Machines by Manager.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <returns>List of Machine</returns>
        internal static List<Machine> GetXenHostMachines(Manager manager)
        {
            List<Machine> ret = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ret = new List<Machine>();
                try
            {
                foreach (Machine machine in transaction.GetDao<CmDao.Machine>().Enumerate(manager))
                {
                        // Only machines with the XenHost bit set are kept. Other machines listed
                        // under the manager are skipped.
                        if ((machine.Type & MachineType.XenHost) == MachineType.XenHost)
                    {
                        ret.Add(machine);
                    }
                }

                return ret;
            }
                catch (Exception cche)
            {
                // Any failure while enumerating is wrapped in CmdbOperationException, including
                // argument errors, unlike GetMachines and DeleteParts.
                throw new CmdbOperationException(cche);
            }
        }
        }

        /// <summary>
        /// Get Xen Host Machine by xenape.Host and xenhostMachines.
        /// </summary>
        /// <param name="host">Host</param>
        /// <param name="xenHostMachineList">list of Machines</param>
        /// <returns>Machine</returns>
        internal static Machine GetXenHostMachine(XenAPI.Host host, List<Machine> xenHostMachineList)
        {
            Machine machine = null;

            if (null == host)
            {
                return null;
            }

            if ((null == xenHostMachineList) || (xenHostMachineList.Count == 0))
            {
                return null;
            }

            foreach (Machine baseMachine in xenHostMachineList)
            {
                // The match uses the host-UUID extended parameter against host.uuid as strings, so
                // case and format must agree exactly. The first match wins.
                if (baseMachine.ExtendedParameters.ContainsKey(Converter.EXTENDED_HOST_UUID) 
                    && baseMachine.ExtendedParameters[Converter.EXTENDED_HOST_UUID].Equals(host.uuid))
                {
                    machine = baseMachine;
                    break;
                }
            }

            return machine;
        }

        /// <summary>
        /// Get ServerGroup from ServerDefinition
        /// </summary>
        internal static ServerGroup GetServerGroup(ServerDefinition serverDefinition)
        {
            ServerGroup result = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.ServerGroup serverGroupDao = transaction.GetDao<CmDao.ServerGroup>();
                result = serverGroupDao.Read(serverDefinition.RunningGroupId);
            }
            return result;
        }

        /// <summary>
        /// Get NetworkCollection from DB by ServerGroup.
        /// </summary>
        /// <param name="serverGroup">ServerGroup</param>
        /// <returns>List of network model</returns>
        internal static List<VirtualNetworkDefinition> GetNetworkCollection(ServerGroup serverGroup)
        {
            List<VirtualNetworkDefinition> result = new List<VirtualNetworkDefinition>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.VirtualNetworkDefinition dao = transaction.GetDao<CmDao.VirtualNetworkDefinition>();
                foreach (VirtualNetworkDefinition network in dao.Enumerate(serverGroup))
                {
                    result.Add(network);
                }
            }
            return result;
        }

        /// <summary>
        /// Get Parts from DB by machine.
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>List of Parts</returns>
        internal static List<Parts> GetNicParts(Machine machine)
        {
            List<Parts> result = new List<Parts>();
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.Parts dao = transaction.GetDao<CmDao.Parts>();
                foreach(Parts parts in dao.Enumerate(machine, PartsType.NIC))
                {
                    result.Add(parts);
                }
            }
            return result;
        }

        /// <summary>
        /// Get list of all Scenario which have been created or else.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <returns>List of Scenario</returns>
        internal static List<Scenario> GetScenario(Manager manager)
        {
            List<Scenario> result = new List<Scenario>();
            // A null manager, or one without the XenPlugIn bit, gives an empty list rather than an
            // error.
            if ((null == manager) || (ManagerType.XenPlugIn != (manager.Type & ManagerType.XenPlugIn)))
            {
                return result;
            }

            List<Machine> hostMachines = GetXenHostMachines(manager);
            List<Manager> hostManagers = new List<Manager>();
            // Host managers are looked up before the transaction below is opened, because each
            // lookup opens its own transaction.
            foreach (Machine machine in hostMachines)
            {
                if (null != machine)
                {
                    Manager m = GetXenHostManager(machine);
                    if (null != m)
                    {
                        hostManagers.Add(m);
                    }
                }
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.Scenario dao = transaction.GetDao<CmDao.Scenario>();
                foreach (Manager hostManager in hostManagers)
                {
                    foreach (Scenario scenario in dao.Enumerate(hostManager))
                    {
                        result.Add(scenario);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Judge has same name in Scenario or else.
        /// </summary>
        /// <param name="manager">Manager</param>
        /// <param name="name">Name</param>
        /// <returns>true: has same name, false: has not same name.</returns>
        internal static bool HasScenarioName(Manager manager, string name)
        {
            List<Scenario> scenarios = GetScenario(manager);
            foreach (Scenario scenario in scenarios)
            {
                // Names compare with ordinal, case-sensitive equality.
                if (scenario.ManagedName == name)
                {
                    return true;
                }
            }

            return false;
        }

        internal static bool ChangeXenManager(Manager manager)
        {
            Manager dbManager = FindById<Manager, CmDao.Manager>(manager.Identifier);

            // FindById throws on a missing row, so this branch is not reached. The exception goes
            // to the caller instead of returning true.
            if (null == dbManager)
            {
                Logger.Debug.Log("Manager does not exist in DB.");
                return true;
            }

            // Only an exact XenPlugIn type counts here, not a combined flag value. Host name is
            // compared ignoring case, while IpAddress and Url must be equal.
            return (ManagerType.XenPlugIn == manager.Type && !IsSameManager(manager, dbManager));
        }

        /// <summary>
        /// Judge whether the machine is a model or replica virtual machine.
        /// </summary>
        /// <param name="machine">Machine</param>
        /// <returns>true: model or replica VM, false: otherwise.</returns>
        internal static bool IsReplicaVM(Model.Machine machine)
        {
            // Either sub-type flag is enough. A machine that is both model and replica is also
            // true.
            if ((machine.MachineSubType & MachineSubType.VirtualMachineModel) == MachineSubType.VirtualMachineModel)
            {
                return true;
            }
            else if ((machine.MachineSubType & MachineSubType.VirtualMachineReplica) == MachineSubType.VirtualMachineReplica)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Delete Cmdb Parts
        /// </summary>
        /// <param name="partsList">Parts List</param>
        internal static void DeleteParts(List<Parts> partsList)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    CmDao.Parts partsDao = transaction.GetDao<CmDao.Parts>();
                    foreach (Parts parts in partsList)
                    {
                        partsDao.Delete(parts);
                    }
                    // All deletes commit together, so a failure before Commit leaves no part
                    // deleted. An empty list commits nothing.
                    transaction.Commit();
                }
            catch (System.Threading.ThreadAbortException)
            {
                throw; 
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception cche)
            {
                throw new CmdbOperationException(cche);
            }
        }
        }

        /// <summary>
        /// Get Machine from data store.
        /// </summary>
        internal static Machine GetVirtualMachine(XenAPI.VM vm)
        {
            List<Machine> machines = null;
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    CmDao.Machine machineDao = transaction.GetDao<CmDao.Machine>();
                    SearchCondition condition = new SearchCondition();
                    // new Guid throws FormatException for a UUID string it cannot parse, and that
                    // also gets wrapped as CmdbOperationException.
                    condition.Uuid = new Guid(vm.uuid);
                    machines = new List<Machine>(machineDao.Search(condition));
                }
                catch (Exception cche)
                {
                    throw new CmdbOperationException(cche);
                }
            }
            // Zero matches and duplicate matches on the UUID both give null, so an ambiguous
            // record is never returned.
            if (machines == null || machines.Count != 1)
            {
                return null;
            }
            return machines[0];
        }

        /// <summary>
        /// Get VirtualMachine Machines from data store.
        /// </summary>
        internal static List<Machine> GetVirtualMachinesByManager(Manager manager)
        {
            List<Machine> hostMachines = GetXenHostMachines(manager);
            List<Manager> vmsManagers = new List<Manager>();
            // This first step maps each host machine to its host manager and skips hosts without
            // one. The second step collects the machines under each of those managers.
            hostMachines.ForEach(target =>
                                    {
                                        Manager m = GetXenHostManager(target);
                                        if (null != m)
                                        {
                                            vmsManagers.Add(m);
                                        }
                                    }
                                );
            List<Machine> vmMachines = new List<Machine>();
            vmsManagers.ForEach(target =>
                                    {
                                        List<Machine> ms = GetMachines(target) ;
                                        if (ms.Count != 0)
                                        {
                                            vmMachines.AddRange(ms);
                                        }
                                    }
                                );
            return vmMachines;
        }

        /// <summary>
        /// Get VirtualMachine Machines from data store.
        /// </summary>
        internal static List<Machine> GetMachines(Manager manager)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                try
                {
                    CmDao.Machine machineDao = transaction.GetDao<CmDao.Machine>();
                    return new List<Machine>(machineDao.Enumerate(manager));
                }
            catch (System.Threading.ThreadAbortException)
            {
                throw; 
            }
            catch (ArgumentException)
            {
                throw;
            }
            catch (Exception cche)
            {
                throw new CmdbOperationException(cche);
            }
        }
        }

        /// <summary>
        /// [Connection status] definitions for XEN Agent and XEN Host 
        /// are different from Batch Monitoring definition in Cmdb.
        /// Convert the connection value to "HardwarePartsState.normal" or "HardwarePartsState.error"or else
        /// </summary>
        internal static HardwarePartsState HardwarePartsStatusConvert(ConnectionStatus status)
        {
            // Every status other than OK and NG maps to others.
            if (status == ConnectionStatus.OK)
            {
                return HardwarePartsState.normal;
            }
            else if (status == ConnectionStatus.NG)
            {
                return HardwarePartsState.error;
            }
            else
            {
                return HardwarePartsState.others;
            }
        }

        /// <summary>
        /// [Status] definition for XEN DiskAccess 
        /// are different from Batch Monitoring definition in Cmdb.
        /// Convert the connection value to "HardwarePartsState.normal" or "HardwarePartsState.error"or else
        /// </summary>
        internal static HardwarePartsState HardwarePartsStatusConvert(DiskAccessStatus status)
        {
            // Every status other than available and NG maps to unknown, not others, which differs
            // from the connection-status mapping.
            if (status == DiskAccessStatus.ACCESS_AVAILABLE)
            {
                return HardwarePartsState.normal;
            }
            else if (status == DiskAccessStatus.ACCESS_NG)
            {
                return HardwarePartsState.error;
            }
            else
            {
                return HardwarePartsState.unknown;
            }
        }
        /// <summary>
        /// Get VMServer Machine by virtualMachine from data store.
        /// </summary>
        internal static Machine GetVMServer(Machine virtualMachine)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                CmDao.Machine serverDao = transaction.GetDao<CmDao.Machine>();
                return serverDao.GetVMServer(virtualMachine);
            }
        }


        #endregion
    }
}
