/*
 * Gathers machine data from the configuration database through DAOs from the `Transaction`
 * session, and runs the checks that management operations on machines need. `CollectMachineDetail`
 * loads several lookup dictionaries once, then enriches each machine detail from them and returns
 * one sorted detail per machine. The group and resource-pool helpers resolve a group and return
 * running or pooled machines, VM servers, or virtual machines. `ConfirmLicense` and
 * `CheckExistLogicalMachine` signal a failed check by throwing. The remaining helpers build
 * display strings, refresh hardware status, call provider operations and test whether a manager
 * can connect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Stateless holder of static helpers. Every method except the parameterless-session overloads
    /// works inside the caller's `Transaction`, and all DAOs come from that session.
    /// </summary>
    internal class MachineUtility
    {
        /// <summary>
        /// <para type="description">
        /// Collect machine details.
        /// </para>
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="machineIds">Machine identifier list</param>
        public static IEnumerable<MachineDetail> CollectMachineDetail(Transaction session, IEnumerable<Guid> machineIds)
        {
            // A null or empty identifier list yields an empty list rather than null, so callers
            // can enumerate the result without a null check. `Count()` enumerates the sequence
            // once for this test.
            if (machineIds == null || machineIds.Count() <= 0)
            {
                return new List<MachineDetail>();
            }

            Dao.Machine machineDao = session.GetDao<Dao.Machine>();
            // Resolves the identifiers to machines and passes them to the overload below, so both
            // entry points share the same enrichment and sorting.
            return CollectMachineDetail(session, machineDao.Enumerate(machineIds));
        }

        /// <summary>
        /// <para type="description">
        /// Collect machine details.
        /// </para>
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="machineCollection">Machine collection list</param>
        public static IEnumerable<MachineDetail> CollectMachineDetail(Transaction session, IEnumerable<Machine> machineCollection)
        {
            // Same empty rule as the identifier overload: nothing to enrich gives a new empty
            // list.
            if (machineCollection == null || machineCollection.Count() <= 0)
            {
                return new List<MachineDetail>();
            }

            List<MachineDetail> results = null;
            Dao.MachineDetail machineDetailDao = session.GetDao<Dao.MachineDetail>();
            // Keyed by machine identifier so each machine appears once in the output, even when
            // the detail DAO yields several rows for it.
            Dictionary<Guid, MachineDetail> toSort = new Dictionary<Guid, MachineDetail>();

            //---- each machine
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.ServerDefinition serverdDao = session.GetDao<Dao.ServerDefinition>();
            Dao.IpAddressDefinition ipAddressDao = session.GetDao<Dao.IpAddressDefinition>();
            // Reset at the top of every iteration. It tells the end of the loop to overwrite the
            // entry for this machine instead of adding one, since adding an existing key would
            // throw.
            bool isDuplicate = false;

            // These four lookups are loaded once before the loop, so the per-detail work is only
            // dictionary hits and no further queries.
            Dictionary<Guid, int[]> costList = machineDetailDao.GetVMServerTotalCost();

            Dictionary<Guid, Manager> vmsServerList = managerDao.GetVMServerInfo();
            Dictionary<Guid, Guid> serverDefinitionList = serverdDao.GetRunningInfo();
            Dictionary<Guid, IPAddress> ipAddressList = ipAddressDao.GetRunningPrimary();

            // Materialised into a list because it is scanned linearly once per VM-managed server
            // detail.
            List<Manager> managerList = new List<Manager>(managerDao.Enumerate());

            foreach (MachineDetail detail in machineDetailDao.Enumerate(machineCollection))
            {
                isDuplicate = false;

                // A second detail for a machine already in the map is dropped when its HostName is
                // null. Otherwise it is processed in full and replaces the earlier one, so a later
                // detail with a host name wins.
                if (toSort.ContainsKey(detail.Machine.Identifier))
                {
                    if (detail.HostName == null)
                    {
                        continue;
                    }
                    else
                    {
                        isDuplicate = true;
                    }
                }

                // A flag test: it is true only when every bit of `PhysicalVmManagedServer` is set
                // in the machine type, not just any of them.
                if ((detail.Machine.Type & MachineType.PhysicalVmManagedServer) == MachineType.PhysicalVmManagedServer)
                {
                    // Default used when the cost map has no entry for this server, so all three
                    // counters become "0".
                    int[] tmpArray = new int[3] { 0, 0, 0 };
                    if (costList.ContainsKey(detail.Machine.Identifier))
                    {
                        tmpArray = costList[detail.Machine.Identifier];
                    }

                    // The array is read by position: index 0 is the total cost, 1 the VM count and
                    // 2 the running VM count. For example, {1200, 3, 2} gives "1200", "3" and "2".
                    detail.ExtendedParameters.Add("VmsTotalCost", tmpArray[0].ToString());
                    detail.ExtendedParameters.Add("VmCount", tmpArray[1].ToString());
                    detail.ExtendedParameters.Add("RunningVmCount", tmpArray[2].ToString());

                    // Set VMs Connection Status
                    foreach (Manager tmpManager in managerList)
                    {
                        // The first manager installed on this machine decides the connection
                        // status. If no manager matches, the key is never added.
                        if (detail.Machine.Identifier == tmpManager.InstalledMachineId)
                        {
                            detail.ExtendedParameters.Add("VmsConnectionStatus", tmpManager.ConnectionStatus.ToString());
                            break;
                        }
                    }
                }

                // (Service Processor(VMServer)) or (Service Processor(Satelite))
                if ((detail.Machine.Type & MachineType.ServicePocessorVMServer) == MachineType.ServicePocessorVMServer ||
                    (detail.Machine.Type & MachineType.ServicePocessorManager) == MachineType.ServicePocessorManager)
                {
                    // Covers both service-processor flags. A missing map entry or a null manager
                    // leaves both "VmsManagerName" and "VMServerIdentifier" unset.
                    if (vmsServerList.ContainsKey(detail.Machine.Identifier))
                    {
                        Manager vmsManager = vmsServerList[detail.Machine.Identifier];
                        if (vmsManager != null)
                        {
                            // Name preference is HostName, then the IP address text, then an empty
                            // string when neither is set.
                            string name = string.Empty;
                            if (!string.IsNullOrEmpty(vmsManager.HostName))
                            {
                                name = vmsManager.HostName;
                            }
                            else if (vmsManager.IpAddress != null)
                            {
                                name = vmsManager.IpAddress.ToString();
                            }
                            detail.ExtendedParameters.Add("VmsManagerName", name);
                            detail.ExtendedParameters.Add("VMServerIdentifier", vmsManager.InstalledMachineId.ToString());
                        }
                    }
                }

                // RunningStatus is Running
                if (detail.Machine.RunningStatus == RunningStatus.Running)
                {
                    // serverDefinitionList
                    if (serverDefinitionList.ContainsKey(detail.Machine.Identifier))
                    {
                        // Only running machines get a server definition identifier and an IP
                        // address from the preloaded maps. Non-running details keep whatever
                        // IpAddress the detail DAO supplied.
                        detail.ExtendedParameters.Add("ServerDefinitionIdentifier", serverDefinitionList[detail.Machine.Identifier].ToString());
                    }

                    // Ip Address
                    if (ipAddressList.ContainsKey(detail.Machine.Identifier))
                    {
                        detail.IpAddress = ipAddressList[detail.Machine.Identifier];
                    }
                    else
                    {
                        // A running machine with no primary address entry gets its IP cleared
                        // explicitly, so no address is shown for it.
                        detail.IpAddress = null;
                    }
                }

                if (isDuplicate)
                {
                    // Indexer assignment replaces the earlier detail for this identifier. `Add` is
                    // used only for first sightings.
                    toSort[detail.Machine.Identifier] = detail;
                }
                else
                {
                    toSort.Add(detail.Machine.Identifier, detail);
                }
            }

            ////---- sort
            results = new List<MachineDetail>(toSort.Values);

            // Dictionary value order is not defined, so the list is sorted with
            // `MachineDetailCompare`. An `ArgumentException` from the sort is swallowed and the
            // list is still returned.
            try
            {
                results.Sort(new MachineDetailCompare());
            }
            catch (ArgumentException)
            {
                // not record log
            }

            return results;
        }

        /// <summary>
        /// Get ParentGroup Real Id.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="parentGroupId">Parent group identifier</param>
        /// <returns>ParentGroup ID.</returns>
        public static Guid GetRealParentGroupId(Transaction session, Guid parentGroupId)
        {
            Guid id = Guid.Empty;

            // A non-empty identifier is returned as given without checking that such a group
            // exists.
            if (parentGroupId != Guid.Empty)
            {
                id = parentGroupId;
            }
            else
            {
                Dao.PhysicalGroup pgDao = session.GetDao<Dao.PhysicalGroup>();

                // With no identifier given, the first top-level physical group the DAO yields is
                // used. The loop breaks after one element.
                IEnumerable<PhysicalGroup> topPhysicalGroups = pgDao.EnumerateTop();
                foreach (PhysicalGroup topPhysicalGroup in topPhysicalGroups)
                {
                    id = topPhysicalGroup.Identifier;
                    break;
                }
            }

            // Reached when no top group exists, or when the chosen one has an empty identifier.
            // Either way an `ExecuteException` is thrown, never `Guid.Empty` returned.
            if (id == Guid.Empty)
            {
                throw new ExecuteException(Resource.ArgumentExceptionMessageGroupNotFound);
            }

            return id;
        }

        /// <summary>
        /// Enumerate running machine.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="groupId">Group identifier</param>
        /// <returns>Machines.</returns>
        public static IEnumerable<Machine> EnumerateRunningMachine(Transaction session, Guid groupId)
        {
            // Fresh list per call, returned empty when the group cannot be read.
            List<Machine> toRetrun = new List<Machine>();
            Dao.ServerGroup sgDao = session.GetDao<Dao.ServerGroup>();
            Dao.Machine mDao = session.GetDao<Dao.Machine>();

            ServerGroup parent = sgDao.Read(groupId);
            if (parent == null)
            {
                return toRetrun;
            }

            // Running machines directly in the group come first. For a composite group, those of
            // each direct child follow in child order, one level deep only.
            foreach (Machine machine in mDao.EnumerateRunning(parent))
            {
                toRetrun.Add(machine);
            }

            // Non-composite groups stop after their own machines. Composite groups add each child
            // group's running machines.
            if (parent.Type == ServerGroupType.Composite)
            {
                foreach (ServerGroup child in sgDao.Enumerate(parent))
                {
                    foreach (Machine machine in mDao.EnumerateRunning(child))
                    {
                        toRetrun.Add(machine);
                    }
                }
            }

            return toRetrun;
        }

        /// <summary>
        /// Enumerate running machine by GroupId
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="groupId">Group identifier</param>
        /// <returns>Machines.</returns>
        public static MachineCollection EnumerateRunningMachineByGroupId(Transaction session, Guid groupId)
        {
            // Copies the list-based result into a `MachineCollection` for callers that need that
            // type, keeping the same order.
            MachineCollection toRetrun = new MachineCollection();

            foreach (Machine machine in EnumerateRunningMachine(session, groupId))
            {
                toRetrun.Add(machine);
            }

            return toRetrun;
        }

        /// <summary>
        /// Enumerate pool machine.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="groupId">Group identifier</param>
        /// <returns>Machines.</returns>
        public static IEnumerable<Machine> EnumeratePoolMachine(Transaction session, Guid groupId)
        {
            // Mirrors `EnumerateRunningMachine` but calls `EnumeratePool`, so the null-group and
            // composite-child rules are the same.
            List<Machine> toRetrun = new List<Machine>();
            Dao.ServerGroup sgDao = session.GetDao<Dao.ServerGroup>();
            Dao.Machine mDao = session.GetDao<Dao.Machine>();

            ServerGroup parent = sgDao.Read(groupId);
            if (parent == null)
            {
                return toRetrun;
            }

            foreach (Machine machine in mDao.EnumeratePool(parent))
            {
                toRetrun.Add(machine);
            }

            // Only composite groups pull pool machines from their direct child groups.
            if (parent.Type == ServerGroupType.Composite)
            {
                foreach (ServerGroup child in sgDao.Enumerate(parent))
                {
                    foreach (Machine machine in mDao.EnumeratePool(child))
                    {
                        toRetrun.Add(machine);
                    }
                }
            }

            return toRetrun;
        }

        /// <summary>
        /// Enumerate pool machine by GroupId
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="groupId">Group identifier</param>
        /// <returns>Machines.</returns>
        public static MachineCollection EnumeratePoolMachineByGroupId(Transaction session, Guid groupId)
        {
            // Wraps `EnumeratePoolMachine` into a `MachineCollection` in the same order.
            MachineCollection toRetrun = new MachineCollection();

            foreach (Machine machine in EnumeratePoolMachine(session, groupId))
            {
                toRetrun.Add(machine);
            }

            return toRetrun;
        }

        /// <summary>
        /// Check license is enough.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="machine">Machine.</param>
        public static void ConfirmLicense(Transaction session, Machine machine)
        {
            // Licences are checked only for a machine that is both unmanaged and running. Any
            // other combination returns silently.
            if (machine.ManagedStatus != ManagedStatus.UnManaged ||
                machine.RunningStatus != RunningStatus.Running)
            {
                return;
            }

            Dao.ServerGroup sgDao = session.GetDao<Dao.ServerGroup>();
            // The running group and its parent are both required. A missing one is logged with the
            // machine name and raises an `ArgumentException`.
            ServerGroup trueGroup = sgDao.GetRunning(machine);
            if (trueGroup == null)
            {
                Logger.DebugLogging(DLevel.Info, string.Format(CultureInfo.CurrentCulture, "Machine is {0} runnning group Error", machine.Name));
                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
            }

            ServerGroup trueParentGroup = sgDao.GetParent(trueGroup);
            if (trueParentGroup == null)
            {
                Logger.DebugLogging(DLevel.Info, string.Format(CultureInfo.CurrentCulture, "Machine is {0} parent group Error", machine.Name));
                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
            }

            Dao.License licDao = session.GetDao<Dao.License>();

            License total = null;
            // The running group's type picks the check, while the licence mode or OS type always
            // comes from the parent group.
            switch (trueGroup.Type)
            {
                // VM server groups check the total licence against the parent's VMS licence mode.
                case ServerGroupType.VMServer:
                    total = licDao.GetTotalLicense();
                    total.ConfirmVMServer(trueParentGroup.VmsLicenseMode);
                    break;
                // VM groups delegate to the DAO with the machine itself and the parent's OS type.
                case ServerGroupType.VM:
                    licDao.ConfirmVM(machine, trueParentGroup.OperatingSystemType);
                    break;
                // Host groups check the total licence against the parent's OS type.
                case ServerGroupType.Host:
                    total = licDao.GetTotalLicense();
                    total.Confirm(trueParentGroup.OperatingSystemType);
                    break;
                // Any other group type is treated like a missing group.
                default:
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
            }
        }

        /// <summary>
        /// Enumerate VM Servers.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="hostId">Host manager identifier</param>
        /// <param name="groupId">Group identifier</param>
        /// <param name="resourcePoolId">Resource pool identifier</param>
        /// <returns>Machines.</returns>
        public static IEnumerable<Machine> EnumerateVMServerByGroupInfo(
            Transaction session,
            Guid hostId,
            Guid groupId,
            Guid resourcePoolId)
        {
            List<Machine> returns = new List<Machine>();
            Dao.ServerGroup sgDao = session.GetDao<Dao.ServerGroup>();
            Dao.ServerDefinition sdDao = session.GetDao<Dao.ServerDefinition>();
            Dao.Scenario scenarioDao = session.GetDao<Dao.Scenario>();
            Dao.ScenarioRelation scDao = session.GetDao<Dao.ScenarioRelation>();
            Dao.PhysicalGroup pgDao = session.GetDao<Dao.PhysicalGroup>();
            Dao.Machine mDao = session.GetDao<Dao.Machine>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.ManagerRelation manRelDao = session.GetDao<Dao.ManagerRelation>();
            Dao.ResourcePoolCompound rpDao = session.GetDao<Dao.ResourcePoolCompound>();

            // With no group, every running machine that has all `PhysicalVmManagedServer` bits is
            // returned, and the host and resource-pool arguments are ignored.
            if (groupId == Guid.Empty)
            {
                foreach (Machine machine in mDao.Enumerate(MachineType.PhysicalVmManagedServer, true, RunningStatus.Running))
                {
                    returns.Add(machine);
                    Logger.DebugLogging(DLevel.Info, "VMS.Name        : " + machine.Name);
                }

                return returns;
            }

            // An unreadable group is an error here, unlike the enumerate helpers above that return
            // empty.
            ServerGroup parentGroup = sgDao.Read(groupId);
            if (parentGroup == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageGroupNotFound, "Group"));
            }

            // Passed by ref to `ResourcePoolUtility`, which may set it. It is not read afterwards
            // in this method.
            bool isOnlybelongToResourcePool = false;
            List<ServerGroup> vmsGroups = new List<ServerGroup>();

            if (resourcePoolId == Guid.Empty)
            {
                // Without a pool identifier, the VM server groups come from the resource pools
                // related to the group.
                vmsGroups = new List<ServerGroup>(ResourcePoolUtility.EnumerateVmsGroupAtResourcePool(session, groupId, ref isOnlybelongToResourcePool));
            }
            else
            {
                // With a pool identifier, only the pool's owner group is used. An unreadable pool
                // or missing owner leaves the list empty and falls through to the scenario search.
                ResourcePoolCompound rpComp = rpDao.Read(resourcePoolId);
                if (rpComp != null)
                {
                    ServerGroup ownerGroup = sgDao.GetOwnerGroup(rpComp);
                    if (ownerGroup != null)
                    {
                        vmsGroups.Add(ownerGroup);
                    }
                }
            }

            // When pool-derived groups exist, the result comes from them alone and the scenario
            // search below is skipped.
            if (vmsGroups.Count > 0)
            {
                // Return a list of VMS with the non-monitoring settings.
                Dictionary<Guid, Machine> managerUnMatchList = new Dictionary<Guid, Machine>();

                foreach (ServerGroup selectedServerGroup in vmsGroups)
                {
                    foreach (Machine machine in mDao.EnumerateRunningAll(selectedServerGroup))
                    {
                        // Only VM-managed servers are kept. The dictionary removes machines seen
                        // in more than one group, keeping the first occurrence.
                        if ((machine.Type & MachineType.PhysicalVmManagedServer) == MachineType.PhysicalVmManagedServer)
                        {
                            if (!managerUnMatchList.ContainsKey(machine.Identifier))
                            {
                                managerUnMatchList.Add(machine.Identifier, machine);
                                Logger.DebugLogging(DLevel.Info, "VMS.Name        : " + machine.Name);
                            }
                        }
                    }
                }
                
                // Returns the dictionary's value collection directly, without the `returns` list.
                return managerUnMatchList.Values;
            }

            // The scenario search applies only to VM and composite groups. Others return an empty
            // list.
            if (parentGroup.Type != ServerGroupType.VM &&
                parentGroup.Type != ServerGroupType.Composite)
            {
                return returns;
            }

            // Get the VMS associated with the manager object by determining the vmType.
            List<ScenarioPoint> scenarioPoints = new List<ScenarioPoint>();
            Type enumScPoint = typeof(ScenarioPoint);
            // `Enum.GetValues` returns values sorted by unsigned magnitude, so that sets the order
            // in which the six operations below are tried.
            Array enumScPointOperation = Enum.GetValues(enumScPoint);

            // Only the creation, configuration, deploy, move, clone and decommission points are
            // searched. Other points are skipped.
            foreach (ScenarioPoint operation in enumScPointOperation)
            {
                switch (operation)
                {
                    case ScenarioPoint.Create:
                    case ScenarioPoint.Configuration:
                    case ScenarioPoint.Deploy:
                    case ScenarioPoint.Move:
                    case ScenarioPoint.Clone:
                    case ScenarioPoint.Decommission:
                        scenarioPoints.Add(operation);
                        break;
                    default:
                        break;
                }
            }

            List<Model.Scenario> scenarios = new List<Model.Scenario>();
            Model.Scenario scenario = new Model.Scenario();

            // For each point in turn, VM scenarios are looked up at the host's server definition,
            // then the group, then its parent group. The search stops at the first level and point
            // yielding any VM scenario.
            foreach (ScenarioPoint opr in scenarioPoints)
            {
                // The host level is tried only when a host identifier was given.
                if (hostId != Guid.Empty)
                {
                    foreach (Model.Scenario selectedScenario in scenarioDao.Enumerate(sdDao.Read(hostId), opr))
                    {
                        if ((selectedScenario.Type & ScenarioType.VMScenario) == ScenarioType.VMScenario)
                        {
                            scenarios.Add(selectedScenario);
                        }
                    }

                    // Stops the point loop at once, so the group levels are not consulted.
                    if (scenarios.Count >= 1)
                    {
                        break;
                    }
                }

                // `Type & VMScenario` must contain every VM scenario bit to count.
                foreach (Model.Scenario selectedScenario in scenarioDao.Enumerate(parentGroup, opr))
                {
                    if ((selectedScenario.Type & ScenarioType.VMScenario) == ScenarioType.VMScenario)
                    {
                        scenarios.Add(selectedScenario);
                    }
                }

                if (scenarios.Count >= 1)
                {
                    break;
                }

                // Composite groups skip the parent-group level. Other groups also consult the
                // scenarios of their parent group.
                if (parentGroup.Type != ServerGroupType.Composite)
                {
                    foreach (Model.Scenario selectedScenario in scenarioDao.Enumerate(sgDao.Read(parentGroup.ParentGroupId), opr))
                    {
                        if ((selectedScenario.Type & ScenarioType.VMScenario) == ScenarioType.VMScenario)
                        {
                            scenarios.Add(selectedScenario);
                        }
                    }

                    if (scenarios.Count >= 1)
                    {
                        break;
                    }
                }
            }

            // No VM scenario at any level for any point gives an empty result, not an error.
            if (scenarios.Count == 0)
            {
                // No scenario found.
                return returns;
            }

            // Only the first collected scenario is used. Its managers and target scope drive the
            // rest.
            scenario = scenarios[0];

            // Target VMS Machine 
            Manager vmsManager = null;
            // The first VM-server manager attached to the scenario is taken. Having none throws.
            foreach (Manager hostManager in managerDao.Enumerate(scenario))
            {
                if (ManagerUtility.IsVMServerManager(hostManager))
                {
                    vmsManager = hostManager;
                    break;
                }
            }

            // VM mode does not include parents.
            if (vmsManager == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageVMServerNotFound));
            }

            PhysicalGroup targetVmsPhysicalGroup = null;
            // The manager's installed machine must exist, otherwise the same not-found error is
            // raised.
            Machine targetVmsMachine = mDao.Read(vmsManager.InstalledMachineId);
            if (targetVmsMachine == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageVMServerNotFound));
            }

            // The first physical group of type `VMServerGroup` containing that machine is the base
            // group. If there is none, the result is empty.
            foreach (PhysicalGroup physicalGroup in pgDao.Enumerate(targetVmsMachine))
            {
                if (physicalGroup.Type == PhysicalGroupType.VMServerGroup)
                {
                    targetVmsPhysicalGroup = physicalGroup;
                    break;
                }
            }

            if (targetVmsPhysicalGroup == null)
            {
                return returns;
            }

            // Starts with the base group. Plural scope may add more groups before machines are
            // collected.
            List<PhysicalGroup> parentPhysicalGroups = new List<PhysicalGroup>();
            parentPhysicalGroups.Add(targetVmsPhysicalGroup);

            // Check plural virtual management
            // If you have a wild PhysicalGroup cycle causing 
            // collapse, processing on Provider
            // We have defined PhysicalGroupLevel, 
            // Therefore the cycle of management is 
            // defined by database constraints.
            // Only constraint that a infinite recursive call.
            if (scenario.TargetScope == TargetScope.Plural)
            {
                // For plural scope, the first virtual manager of the base group is found, and
                // every other physical group it manages is added.
                Manager parentVmsManager = null;
                foreach (Manager pManager in managerDao.Enumerate(targetVmsPhysicalGroup))
                {
                    if (ManagerUtility.IsVirtualManager(pManager))
                    {
                        parentVmsManager = pManager;
                        break;
                    }
                }

                if (parentVmsManager != null)
                {
                    foreach (PhysicalGroup pg in pgDao.Enumerate(parentVmsManager))
                    {
                        // Skips the base group so its machines are not listed twice.
                        if (pg.Identifier == targetVmsPhysicalGroup.Identifier)
                        {
                            continue;
                        }

                        parentPhysicalGroups.Add(pg);
                    }
                }
            }

            // Every machine in each collected group is added, base group first.
            foreach (PhysicalGroup parentPhysicalGroup in parentPhysicalGroups)
            {
                foreach (Machine machine in mDao.Enumerate(parentPhysicalGroup))
                {
                    Logger.DebugLogging(DLevel.Info, "VMS.Name        : " + machine.Name);
                    returns.Add(machine);
                }
            }
            
            return returns;
        }

        /// <summary>
        /// Display Unit Name if exist else Display Name.
        /// </summary>
        /// <param name="machine">Machine.</param>
        public static string GetMachineName(Machine machine)
        {
            // A null machine gives an empty string rather than an exception.
            if (machine == null)
            {
                return string.Empty;
            }

            // `UnitName` wins when it has text. Null or empty falls back to `Name`.
            if (string.IsNullOrEmpty(machine.UnitName))
            {
                return machine.Name;
            }

            return machine.UnitName;
        }

        /// <summary>
        /// Check exist logical machine.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="machine">Machine.</param>
        public static void CheckExistLogicalMachine(Transaction session, Machine machine)
        {
            // If the physical machine, not checked.
            if ((machine.Type & MachineType.HardwareErrorStatus) == MachineType.HardwareErrorStatus)
            {
                // Machines with the `HardwareErrorStatus` flag skip the lookup entirely.
                return;
            }

            // Logical machine assures that no mapping tapes of physical machines
            Dao.Machine mDao = session.GetDao<Dao.Machine>();

            // Any logical machine found for this machine makes the operation fail, and its name
            // goes into the error message.
            Machine read = mDao.ReadLogical(machine);
            if (read != null)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotExecuteOperationForLogical, read.Name));
            }
        }

        /// <summary>
        /// Check exist logical machine.
        /// </summary>
        public static void CheckExistLogicalMachine(Machine machine)
        {
            // Opens its own transaction from the default CMDB and disposes it after the check, for
            // callers without a session.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                CheckExistLogicalMachine(session, machine);
            }
        }

        /// <summary>
        /// Enumerate virtual machine by resource pool.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="resourcePoolId">Resource pool identifier</param>
        public static Dictionary<Guid, Machine> EnumerateVirtualMachineByResourcePool(
            Transaction session,
            Guid resourcePoolId)
        {
            // Keyed by VM identifier, so a VM reachable through more than one VM server appears
            // once.
            Dictionary<Guid, Machine> returns = new Dictionary<Guid, Machine>();
            Dao.ServerGroup sgDao = session.GetDao<Dao.ServerGroup>();
            Dao.Machine mDao = session.GetDao<Dao.Machine>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();
            Dao.ResourcePoolCompound rpDao = session.GetDao<Dao.ResourcePoolCompound>();

            // An empty identifier, an unreadable pool or a pool without owner group all give an
            // empty dictionary instead of throwing.
            if (resourcePoolId == Guid.Empty)
            {
                return returns;
            }

            ResourcePoolCompound rpComp = rpDao.Read(resourcePoolId);
            if (rpComp == null)
            {
                return returns;
            }

            ServerGroup owner = sgDao.GetOwnerGroup(rpComp);
            if (owner == null)
            {
                return returns;
            }

            // Walks every running machine in the owner group and keeps only VM-managed servers.
            foreach (Machine machine in mDao.EnumerateRunningAll(owner))
            {
                if ((machine.Type & MachineType.PhysicalVmManagedServer) == MachineType.PhysicalVmManagedServer)
                {
                    // A server without a manager contributes no VMs.
                    Manager vmsManager = managerDao.Find(machine);
                    if (vmsManager != null)
                    {
                        foreach (Machine vm in mDao.Enumerate(vmsManager))
                        {
                            // The first sighting of a VM is kept. Later duplicates from other
                            // servers are ignored.
                            if (!returns.ContainsKey(vm.Identifier))
                            {
                                returns.Add(vm.Identifier, vm);
                            }
                        }
                    }
                }
            }

            return returns;
        }

        /// <summary>
        /// Collect Storage ExtendedParameter.
        /// </summary>
        /// <param name="session">Transaction session.</param>
        /// <param name="parts">Parts.</param>
        public static Parts CollectStorageExtendedParameter(Transaction session, Parts parts)
        {
            // Several DAOs and the collection below are created here, but only the controller,
            // array and manager DAOs are queried.
            Dao.Parts partsDao = session.GetDao<Dao.Parts>();
            Dao.DiskController controllerDao = session.GetDao<Dao.DiskController>();
            Dao.DiskArray arrayDao = session.GetDao<Dao.DiskArray>();
            Dao.PartsGroup partsGroupDao = session.GetDao<Dao.PartsGroup>();
            Dao.Manager managerDao = session.GetDao<Dao.Manager>();

            PartsCollection coll = new PartsCollection();

            // Logs each existing extended parameter before the HBA keys are added.
            foreach (KeyValuePair<string, string> myEntry in parts.ExtendedParameters)
            {
                Logger.DebugLogging(DLevel.Info, " +- Key[ " + myEntry.Key + " ] : Value[" + parts.ExtendedParameters[myEntry.Key] + " ]");
            }

            // Null and empty both become "", so the concatenations below never see null.
            string expand = string.IsNullOrEmpty(parts.ExpandedAddress) ? "" : parts.ExpandedAddress;
            string address = string.IsNullOrEmpty(parts.Address) ? "" : parts.Address;

            if (!string.IsNullOrEmpty(expand))
            {
                // With an expanded address, both parts are joined with a slash. For example, "A1"
                // and "B2" give "A1/B2". Without one, only the address is stored.
                parts.ExtendedParameters.Add("HBAAddress", expand + "/" + address);
            }
            else
            {
                parts.ExtendedParameters.Add("HBAAddress", address);
            }

            string connector;
            Manager manager;
            DiskArray array;
            // Arrays already reported for ThinCli managers, so one array name appears once however
            // many of its controllers this part uses.
            List<Guid> arrays = new List<Guid>();

            // Each disk controller of the part may add one connector to "HBAConnector". A
            // controller without an array, or without a matching storage manager, adds nothing.
            foreach (DiskController selectedController in controllerDao.Enumerate(parts))
            {
                connector = "";
                manager = null;
                array = arrayDao.Read(selectedController);
                if (array != null)
                {
                    foreach (Manager selectedManager in managerDao.Enumerate(array))
                    {
                        // The first manager of one of these four types decides how the connector
                        // text is formed.
                        if (selectedManager.Type == ManagerType.Storage || selectedManager.Type == ManagerType.DxBelderenCli || selectedManager.Type == ManagerType.ThinCli || selectedManager.Type == ManagerType.TofuEwComplete)
                        {
                            manager = selectedManager;
                            break;
                        }
                    }

                    if (manager != null)
                    {
                        if (manager.Type == ManagerType.ThinCli)
                        {
                            // A repeat array under ThinCli skips this controller via `continue`.
                            if (arrays.Contains(array.Identifier))
                            {
                                continue;
                            }

                            arrays.Add(array.Identifier);
                            connector = array.Name;
                        }
                        else if (manager.Type == ManagerType.TofuEwComplete)
                        {
                            // Under TofuEwComplete, a non-empty raw controller name that differs
                            // from the display name is appended in parentheses.
                            if (selectedController.ExtendedParameters.ContainsKey("RawControllerName") && !string.IsNullOrEmpty(selectedController.ExtendedParameters["RawControllerName"]) &&
                            !selectedController.Name.Equals(selectedController.ExtendedParameters["RawControllerName"]))
                            {
                                // For example, array "ArrA", controller "C0" and raw name "R0"
                                // give "ArrA/C0(R0)".
                                connector = string.Format("{0}/{1}({2})", array.Name, selectedController.Name, selectedController.ExtendedParameters["RawControllerName"]);
                            }
                            else
                            {
                                // Same array/controller form without the raw name, for example
                                // "ArrA/C0".
                                connector = string.Format("{0}/{1}", array.Name, selectedController.Name);
                            }
                        }
                        else
                        {
                            // Storage and DxBelderenCli managers use the controller name alone.
                            connector = selectedController.Name;
                        }

                        // Connectors accumulate as a comma-separated list. For example, "C0"
                        // followed by "C1" gives "C0, C1".
                        if (parts.ExtendedParameters.ContainsKey("HBAConnector"))
                        {
                            parts.ExtendedParameters["HBAConnector"] += ", " + connector;
                        }
                        else
                        {
                            parts.ExtendedParameters.Add("HBAConnector", connector);
                        }
                    }
                }
            }

            return parts;
        }

        /// <summary>
        /// Refreshes the hardware status of the target machine, and of a different physical machine
        /// when given. A machine whose refreshed status is `Problem` gets its parts status reset,
        /// and any failure is only logged.
        /// </summary>
        public static void UpdateHardwarePartsStatus(Machine targetMachine, Machine physicalMachine)
        {
            // Update the HardwarePartsStatus status in HardwarePartsStatus.xml
            try
            {
                // Get the latest HardwareStatus value from DB after the MonD notification
                DataAccess.Machine.UpdateManagedVmVMServerStatus(targetMachine);
                // Checked after the refresh call above so that the reset decision uses the latest
                // status.
                if (targetMachine.HardwareStatus == HardwareStatus.Problem)
                {
                    DataAccess.HardwarePartsStatusSetting.ResetHardwarePartsStatus(targetMachine.Identifier);
                }

                // If the physical machine and the target machine are different 
                // Update the HardwarePartsStatus status in HardwarePartsStatus.xml
                if (physicalMachine != null &&
                    targetMachine.Identifier != physicalMachine.Identifier)
                {
                    // Get the latest HardwareStatus value from DB after the MonD notification
                    DataAccess.Machine.UpdateManagedVmVMServerStatus(physicalMachine);
                    // The physical machine is handled only when it is non-null and has a different
                    // identifier, so the same machine is never processed twice.
                    if (physicalMachine.HardwareStatus == HardwareStatus.Problem)
                    {
                        DataAccess.HardwarePartsStatusSetting.ResetHardwarePartsStatus(physicalMachine.Identifier);
                    }
                }
            }
            catch (Exception hwpsEx)
            {
                // Every exception is swallowed here. If the target step throws, the physical
                // machine step does not run.
                Logger.DebugLogging(DLevel.Info, string.Format(CultureInfo.CurrentCulture, "ResetHardwareStatus: Update HardwarePartsStatus Error : {0}", hwpsEx.Message));
            }
        }

        /// <summary>
        /// Provider process and create VirtualMachineFormats.
        /// </summary>
        /// <param name="machine">Machine.</param>
        public static IEnumerable<VirtualMachineFormat> GetVirtualMachineFormat(Machine machine)
        {
            // The factory picks a provider operation for this machine. When it returns null, no
            // formats are available.
            IGetVirtualMachineFormat operation = ZenvoNor.Provider.OperationFactory.GetVirtualMachineFormat(machine);
            // All three failure paths return an empty sequence rather than null, so callers cannot
            // tell the causes apart except from the log.
            if (operation == null)
            {
                Logger.DebugLogging(DLevel.Info, "operation == null");
                return Enumerable.Empty<VirtualMachineFormat>();
            }

            // Errors are read from the operation's `Exception` property after `Invoke()`, not
            // caught here.
            operation.Invoke();
            if (operation.Exception != null)
            {
                Logger.DebugLogging(DLevel.Info, "operation.Exception");
                return Enumerable.Empty<VirtualMachineFormat>();
            }

            if (operation.Formats == null)
            {
                Logger.DebugLogging(DLevel.Info, "operation.Formats");
                return Enumerable.Empty<VirtualMachineFormat>();
            }

            // The provider's formats are passed through `VirtualMachineFormatUtility.Enumerate`
            // before being returned.
            return VirtualMachineFormatUtility.Enumerate(operation.Formats);
        }

        /// <summary>
        /// True only when both objects are present, the machine is powered on and the manager is
        /// connectable or in parts-error state.
        /// </summary>
        public static bool IsConnectable(ZenvoNor.Model.Manager manager, Machine machine)
        {
            if (manager == null || machine == null)
            {
                return false;
            }

            // Any power state other than `PowerOn` means not connectable, whatever the manager
            // status.
            if(machine.PowerStatus != PowerStatus.PowerOn)
            {
                return false;
            }

            // `PartsError` still counts as connectable. Every other connection status returns
            // false.
            if (manager.ConnectionStatus == ConnectionStatus.Connectable ||
                manager.ConnectionStatus == ConnectionStatus.PartsError)
            {
                return true;
            }

            return false;
        }
    }
}
