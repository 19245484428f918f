/*
 * Handles host operations for the connector server: moving hosts to another group or model, and
 * creating, updating or deleting a host's IP address definitions. Each public method puts its work
 * in a delegate, wraps it in a ModifyCommand, hands it to TryInvokeAdministrators and returns true
 * from it. Writes happen under a lock on the UniversalConnectorServer type object, with
 * ReserveResource held on the touched groups, machines or hosts. MoveHost and the create and
 * update methods also run their writes in a Cmdb transaction that is committed last. Each method
 * then writes a management log entry for the event that activeEventList holds under the current
 * thread's managed ID. IP changes end with ReportUsingSameIpAddress, and IsHostRunning stops
 * non-API users from changing the IPs of a host in use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using Model = ZenvoNor.Model;
using DAC = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using MachineOwner = ZenvoNor.MaintenanceOwner;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Class used by UniversalConnector ( UniversalConnectorServer ).
    /// This class is used for host operation.
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region Public Methods

        /// <summary>
        /// The host belonging to the host group seized to the designation is moved on the specified host group.
        /// </summary>
        /// <param name="hostIds">All of the host  IDs to move</param>
        /// <param name="destinationModelId">Move destination ID</param>
        [APIAttribute(Outline = "NotifyGroupConfigure")]
        public void MoveHost(Guid[] hostIds, Guid destinationModelId)
        {
            // The whole move runs inside this delegate, and every check throws ArgumentException.
            // Because transaction.Commit is the last step inside the transaction, a failure in any
            // check leaves nothing committed.
            TryInvokeAdministrators(new ModifyCommand(delegate
            {
                // The destination is validated before the host list, so a call with both arguments
                // bad reports destinationModelId.
                if (destinationModelId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "destinationModelId"));
                }

                // Both a null array and an empty array are rejected here. After this check,
                // hostIds[0] always exists.
                if (hostIds == null || hostIds.Length <= 0)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "hostIds"));
                }
                // These are declared outside the lock because the notification after the lock is
                // released needs the destination model, the collected machine IDs and the event.
                Model::ServerGroup moveModelGroup = null;
                List<Guid> MoveHostIds = new List<Guid>();

                UniversalConnectorEvent Event = null;
                // Locking the type object serializes this move with the IP methods below, which
                // lock the same object. The lock is held across the whole transaction and all
                // reservations.
                lock (typeof(UniversalConnectorServer))
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DAC::ServerGroup serverGroupDao = transaction.GetDao<DAC::ServerGroup>();
                        DAC::ServerDefinition serverDefinitionDao = transaction.GetDao<DAC::ServerDefinition>();
                        DAC::Machine machineDao = transaction.GetDao<DAC::Machine>();
                        DAC::BatchCollector batchCollectorDao = transaction.GetDao<DAC::BatchCollector>();

                        // Every requested host must have a definition. If the returned count
                        // differs from hostIds.Length, for example because one ID has no
                        // definition, the move is rejected before anything is read further.
                        List<Model::ServerDefinition> srcServerDefinitions = new List<Model::ServerDefinition>(serverDefinitionDao.Enumerate(hostIds));
                        if (srcServerDefinitions == null || srcServerDefinitions.Count != hostIds.Length)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
                        }

                        // The source group comes from the first definition only. The loop below
                        // checks that every other host has the same owner group.
                        Model::ServerGroup srcServerGroup = serverGroupDao.Read(srcServerDefinitions[0].OwnerGroupId);
                        if (srcServerGroup == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                        }

                        // (this version's general group owns its hosts, as another version's provision group)
                        if (srcServerGroup.Type != ServerGroupType.Provision && srcServerGroup.Type != ServerGroupType.General)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup);
                        }

                        // These values are only used in the final log message. For three hosts
                        // whose first is "web01", srcServerDefinitionName becomes "web01...".
                        string srcModelFullName = serverGroupDao.GetFullPath(srcServerGroup);
                        string srcServerDefinitionName = srcServerDefinitions[0].HostName;
                        if (srcServerDefinitions.Count > 1) srcServerDefinitionName = srcServerDefinitionName + "...";
                        string destModelFullName1 = string.Empty;

                        List<Model.ServerGroup> groups = new List<Model::ServerGroup>();
                        groups.Add(srcServerGroup);
                        // Only hosts linked to a machine (non-empty MachineId) are collected.
                        // Hosts without a machine are still moved, but they skip the
                        // virtual-machine checks.
                        List<Guid> srcMachineIds = new List<Guid>();
                        foreach (Model::ServerDefinition vm in srcServerDefinitions)
                        {
                            if (vm.MachineId != Guid.Empty) srcMachineIds.Add(vm.MachineId);
                        }

                        List<Model::Machine> srcMachines = new List<Model::Machine>();
                        if (srcMachineIds.Count > 0)
                        {
                            srcMachines = new List<Model::Machine>(machineDao.Enumerate(srcMachineIds));
                            // Every linked machine ID must resolve to a machine. One that is
                            // missing raises host-not-found.
                            if (srcMachines == null || srcMachines.Count != srcMachineIds.Count)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                            }
                        }

                        Model::ServerGroup destModel = serverGroupDao.Read(destinationModelId);
                        if (destModel == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                        }

                        // (the destination is this version's general group, which takes the host itself, or one of its models)
                        if (destModel.Type != ServerGroupType.Model && destModel.Type != ServerGroupType.General && !ZenvoNor.Utility.IsModel(destModel.Type))
                        {
                            throw new ArgumentException(Resource.ExecuteExceptionNotUsed) ;
                        }

                        // A General destination owns its hosts directly. For a model destination,
                        // the owning group is the model's parent.
                        Model::ServerGroup destModelParent = destModel.Type == ServerGroupType.General ? destModel : serverGroupDao.GetParent(destModel);
                        if (destModelParent == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                        }

                        // The source group is always reserved. The destination's owning group is
                        // added only when it differs, so the same group is never reserved twice.
                        if (destModelParent.Identifier != srcServerGroup.Identifier)
                        {
                            groups.Add(destModelParent);
                        }
                        // The groups, machines and host definitions stay reserved for the rest of
                        // the move and are released in reverse order when these using blocks end.
                        using (new ReserveResource(groups.ToArray()))
                        using (new ReserveResource(srcMachines.ToArray()))
                        using (new ReserveResource(srcServerDefinitions.ToArray()))
                        {
                            // The definitions are read again after reserving, and these fresh
                            // copies are the ones updated. The earlier list only served the
                            // pre-checks and the reservation.
                            List<Model::ServerDefinition> destServerDefinitions = new List<Model::ServerDefinition>(serverDefinitionDao.Enumerate(hostIds));
                            if (destServerDefinitions == null || destServerDefinitions.Count != hostIds.Length)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
                            }

                            // Check that Provision is in progress
                            Dictionary<Guid, Model::Machine> of =
                                    batchCollectorDao.GetRunningMachineWithDefinition(hostIds);
                            // This map goes from a host definition ID to its running machine and
                            // is used per host in the loop. A null map is treated as
                            // host-not-found.
                            if (of == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                            }

                            // Every running machine the map returns must be one of the source
                            // machines. Otherwise the move is refused with
                            // ExecuteExceptionNotUsed.
                            foreach (Model::Machine m in of.Values)
                            {
                                if (!srcMachineIds.Contains(m.Identifier))
                                {
                                    throw new ArgumentException(Resource.ExecuteExceptionNotUsed);
                                }
                            }

                            // The destination is read and validated again under the reservations,
                            // with the same type rules and the same parent resolution as before
                            // reserving.
                            moveModelGroup = serverGroupDao.Read(destinationModelId);
                            if (moveModelGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }

                            if (moveModelGroup.Type != ServerGroupType.Model && moveModelGroup.Type != ServerGroupType.General && !ZenvoNor.Utility.IsModel(moveModelGroup.Type))
                            {
                                throw new ArgumentException(Resource.ExecuteExceptionNotUsed);
                            }

                            Model::ServerGroup moveGroup = moveModelGroup.Type == ServerGroupType.General ? moveModelGroup : serverGroupDao.GetParent(moveModelGroup);
                            if (moveGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }

                            destModelFullName1 = serverGroupDao.GetFullPath(moveModelGroup);

                            // The owner group is read again here. Every host in the loop must
                            // belong to it.
                            Model::ServerGroup ownerGroup = serverGroupDao.Read(srcServerDefinitions[0].OwnerGroupId);
                            if (ownerGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }
                            // This holds the groups enumerated from the owner group, keyed by
                            // identifier, with duplicates skipped. Each host's RunningGroupId is
                            // looked up here. If a running group is not among them, the indexer
                            // throws KeyNotFoundException.
                            Dictionary<Guid, Model::ServerGroup> targetRoutedGroups =
                                new Dictionary<Guid, Model::ServerGroup>();
                            IEnumerable<Model::ServerGroup> enumerate = serverGroupDao.Enumerate(ownerGroup);
                            foreach (Model::ServerGroup group2 in enumerate)
                            {
                                if (!targetRoutedGroups.ContainsKey(group2.Identifier))
                                {
                                    targetRoutedGroups.Add(group2.Identifier, group2);
                                }
                            }

                            //Get all host list in transfer destination group other than transfer set.
                            List<string> entryTargetHostNames = new List<string>();
                            // Host names are lowercased so that the duplicate-name check is
                            // case-insensitive. For example, "Web01" being moved collides with an
                            // existing "web01" in the destination group.
                            foreach (Model.ServerDefinition serverDef in
                                     serverDefinitionDao.Enumerate(moveGroup))
                            {
                                entryTargetHostNames.Add(serverDef.HostName.ToLower());
                            }

                            //Get all VM IDs of transfer destination model.
                            List<Guid> entryTargetVmIds = new List<Guid>();
                            // These are the machines already pooled in the destination model. They
                            // are used to reject a machine that is already registered there.
                            foreach (Model.Machine m in
                                     machineDao.EnumeratePool(moveModelGroup))
                            {
                                entryTargetVmIds.Add(m.Identifier);
                            }

                            // Despite its name, this list holds the identifiers of running groups
                            // already compared. It ensures CompareGroupSetting runs once per
                            // distinct old group, not once per host.
                            List<Guid> checkMachineIds = new List<Guid>();
                            foreach (Model::ServerDefinition vm in destServerDefinitions)
                            {
                                Model::Machine destMachine = null;
                                if (of.ContainsKey(vm.Identifier))
                                {
                                    destMachine = of[vm.Identifier];
                                }

                                // A host linked to a machine must also have a running machine in
                                // the map. A linked host with no entry is rejected.
                                if (vm.MachineId != Guid.Empty && destMachine == null)
                                {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                                }
                                // Every host must share the first host's owner group, so a
                                // selection spanning several groups fails with the hostIds
                                // argument message.
                                if (ownerGroup.Identifier != vm.OwnerGroupId)
                                {
                                    throw new ArgumentException(
                                        string.Format(CultureInfo.CurrentCulture,
                                                      Resource.ArgumentExceptionMessage, "hostIds"));
                                }

                                //Is destination model included in the same Model/Group?
                                if (moveGroup.Identifier != ownerGroup.Identifier && entryTargetHostNames.Contains(vm.HostName.ToLower()))
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                        Resource.ArgumentExceptionMessageTargetDuplicated, new object[] { moveGroup.Name, vm.HostName}));
                                }

                                //Checks in the available host (VM server) only
                                if (destMachine != null)
                                {
                                    // The machine's type must include the Virtual flag. A
                                    // physical-only machine cannot be moved this way.
                                    if ((destMachine.Type & MachineType.Virtual) == MachineType.None)
                                    {
                                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageServerNotVM));
                                    }

                                    Model::ServerGroup oldGroup = targetRoutedGroups[vm.RunningGroupId];
                                    //If VMM is registered already then it displays warning message and skips the registration on destination machines.
                                    if (entryTargetVmIds.Contains(destMachine.Identifier))
                                    {
                                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                            Resource.ArgumentExceptionMessageAlreadyRegistered, new object[] {destMachine.Name}));
                                    }

                                    // The old group's settings are compared with the destination
                                    // once. Later hosts from the same running group skip the
                                    // comparison.
                                    if (!checkMachineIds.Contains(oldGroup.Identifier))
                                    {
                                        CompareGroupSetting(transaction, ownerGroup, oldGroup, moveGroup, moveModelGroup) ;
                                        checkMachineIds.Add(oldGroup.Identifier);
                                    }

                                    // A machine is queued for notification only if its old running
                                    // group and the destination model have different parents.
                                    // Moves that stay under the same parent send nothing.
                                    if (oldGroup.ParentGroupId != moveModelGroup.ParentGroupId)
                                    {
                                        MoveHostIds.Add(destMachine.Identifier);
                                    }

                                    // The machine records the destination model as its
                                    // PreviousGroupId and is saved before the host definition is
                                    // changed.
                                    destMachine.PreviousGroupId = moveModelGroup.Identifier;
                                    machineDao.Update(destMachine);
                                }


                                // The host's owner becomes the destination's owning group. Its
                                // running group becomes the destination model, unless the
                                // destination is a General group.
                                vm.OwnerGroupId = moveGroup.Identifier;
                                // (moved to a general group itself, the host keeps the running group it has)
                                vm.RunningGroupId = moveModelGroup.Type == ServerGroupType.General ? vm.RunningGroupId : moveModelGroup.Identifier;
                                serverDefinitionDao.Update(vm, false);

                                if (destMachine != null)
                                {
                                    // The machine's running group path is refreshed only after the
                                    // definition update above, so that it reflects the new running
                                    // group.
                                    machineDao.UpdateRunningGroupPath(destMachine);
                                }

                                Logger.DebugLogging(DLevel.INFO, "Host Name      : " + vm.HostName + "[" + vm.Identifier + "]");
                            }

                            // Commit happens only after every host has passed its checks and been
                            // updated, so the move is applied for all hosts or for none.
                            transaction.Commit();
                            // The event is looked up after the commit and kept in the outer
                            // variable so that the notification after the lock can pass it along.
                            Event = activeEventList[Thread.CurrentThread.ManagedThreadId];
                            ManagementLog.InformationLog(Event.ID,
                                EventHistoryLevel.Middle,
                                string.Format(CultureInfo.CurrentCulture,
                                    Resource.UpdateRunningGroupOfHost, 
                                    Event.EventHistory == null ? "" : Event.EventHistory.TargetInformation,
                                    srcServerDefinitionName,srcModelFullName,destModelFullName1));
                        }
                    }
                }
                // The notification runs after the lock and the transaction are released, and only
                // if at least one machine changed parent. All queued machines go to the
                // destination model's ID.
                if (MoveHostIds.Count > 0)
                {
                    NotifyGroupTreeToDPM notifyGroup = new NotifyGroupTreeToDPM(NotifyGroupTreeToDPM.ActionType.NotifyMachineMove, MoveHostIds, moveModelGroup.Identifier, Event);
                    notifyGroup.InvokeOp();
                }
                return true;
            }));
        }


        /// <summary>
        /// An IP address is registered to host.
        /// </summary>
        /// <param name="serverDefinitionIdentifier">Host ID registered by IP address.</param>
        /// <param name="ipAddressDefinition">IP address definition.</param>
        [RoleEffective]
        public void CreateIPAddressDefinition(
            Guid serverDefinitionIdentifier,
            Model.IpAddressDefinition ipAddressDefinition)
        {
            // The checks run before any lock, so invalid arguments and missing authority fail
            // without reading or reserving the host.
            TryInvokeAdministrators(new ModifyCommand(delegate
            {
                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                if (ipAddressDefinition == null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "ipAddressDefinition"));
                }
                //Execution authority judgment
                RoleUtility.CheckApiExecutionAuthority("propertyipaddresssettingtohost", new List<Guid>() { serverDefinitionIdentifier }, ElementType.ServerDefinition, UserAccountType.Administrators, true);

                // IsHostRunning throws ArgumentException when this read returns null, so for
                // non-API users an unknown host is rejected here. API users skip the running-host
                // check entirely.
                Model.ServerDefinition serverDefinition = ServerDefinition.Read(serverDefinitionIdentifier);
                if (!UserManagement.IsApiUser() && IsHostRunning(serverDefinition))
                {
                    throw new ArgumentException(Resource.ExecuteExceptionRunning);
                }

                //supplement ipaddress-guid from ipaddress
                HostUtility.Supplement(ipAddressDefinition);

                Logger.DebugLogging(DLevel.INFO, "ServerDefinition Identifier : " + serverDefinitionIdentifier);
                Logger.IpAddressDefinitionLogging(ipAddressDefinition);

                // When the new address is monitored, every stored address of the host that is
                // monitored is switched off in the loop below. After commit, the new address is
                // the host's only monitored one.
                bool monitoring = ipAddressDefinition.Monitoring;
                lock (typeof(UniversalConnectorServer))
                {
                    // The host is reserved before the transaction opens. Both are released when
                    // the block ends, before the duplicate report runs.
                    using (new ReserveResource(serverDefinition))
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DAC::IpAddressDefinition dac =   transaction.GetDao<DAC::IpAddressDefinition>();
                        //Exclusion control check
                        foreach (Model.IpAddressDefinition storeIpAddressDefinition in IPAddressDefinition.Enumerate(serverDefinition))
                        {
                            if (monitoring &&
                                storeIpAddressDefinition.Monitoring)
                            {
                                storeIpAddressDefinition.Monitoring = false;
                                dac.Update(storeIpAddressDefinition);
                            }
                            // Addresses are compared by their text form. A duplicate on the same
                            // host throws before commit, so the monitoring changes made earlier in
                            // this loop are not committed.
                            if (ipAddressDefinition.IpAddress != null &&
                                ipAddressDefinition.IpAddress.ToString() == storeIpAddressDefinition.IpAddress.ToString())
                            {
                                throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                            }
                        }
                        //Set the information on IP address definition registration.
                        ipAddressDefinition.ServerDefinitionId = serverDefinitionIdentifier;

                        // The information on IP address definition is registered.
                        dac.Create(ipAddressDefinition);

                        // After commit, ReportUsingSameIpAddress still runs under the lock, so it
                        // scans data that includes the new definition.
                        transaction.Commit();
                    }
                    // Overlapping of the IP address registration is reported.
                    ReportUsingSameIpAddress(ipAddressDefinition);
                }

                //Log storage (Fixed part of start text)
                UniversalConnectorEvent Event = activeEventList[Thread.CurrentThread.ManagedThreadId];

                // The log names the host read earlier. Its target text comes from the current
                // thread's event history.
                ManagementLog.InformationLog(Event.ID, EventHistoryLevel.Low, ActionLog.GetMessageWithTarget(Event.EventHistory,
                    Resource.TargetNetworkTab, serverDefinition.HostName, Resource.ActionUpdate));
                return true;
            }));
        }

        // Overlapping of the IP address registration is reported.
        internal void ReportUsingSameIpAddress(Model::IpAddressDefinition ipAddressDefinition)
        {
            //Host list of Overlapping of acquisition
            Model::ServerDefinitionCollection serverDefinitionCollection = new Model::ServerDefinitionCollection();

            // This scans the stored definitions of every host, matching with Equals. A null
            // address matches nothing, so nothing is logged.
            foreach (Model::IpAddressDefinition storeIpAddressDefinition in IPAddressDefinition.Enumerate())
            {
                // The caller's own definition is already stored when this runs, so the collection
                // includes its host. A count above one therefore means at least one other host
                // uses the address.
                if (ipAddressDefinition.IpAddress != null &&
                    ipAddressDefinition.IpAddress.Equals(storeIpAddressDefinition.IpAddress))
                {
                    serverDefinitionCollection.Add(ServerDefinition.Read(storeIpAddressDefinition.ServerDefinitionId));
                }
            }

            //Log storage (Fixed part of start text)
            if (serverDefinitionCollection.Count > 1)
            {
                UniversalConnectorEvent Event = activeEventList[Thread.CurrentThread.ManagedThreadId];

                Model.ServerDefinition serverDefinition =
                    ServerDefinition.Read(ipAddressDefinition.ServerDefinitionId);
                // If the host or its owner group can no longer be read, no duplicate entry is
                // logged, and this is silent.
                if (serverDefinition == null) return;
                Model.ServerGroup serverGroup = ServerGroup.Read(serverDefinition.OwnerGroupId);
                if (serverGroup == null) return ;
                // The list starts with this host as its group's full path, a backslash and the
                // host name. Each other matching host is appended after ", " in the same form.
                string routedServerDefinitionName =
                    ServerGroup.GetFullPath(serverGroup) + "\\" + serverDefinition.HostName;

                foreach (Model.ServerDefinition list in serverDefinitionCollection)
                {
                    if (list.Identifier != serverDefinition.Identifier)
                    {
                        Model::ServerGroup ownerGroup = ServerGroup.Read(list.OwnerGroupId);
                        if (ownerGroup != null && list != null)
                        {
                            routedServerDefinitionName += ", " + ServerGroup.GetFullPath(ownerGroup) + "\\" + list.HostName;
                        }
                    }
                }
                // One entry is logged at Detail level, holding the address and the list of every
                // host that uses it.
                ManagementLog.InformationLog(Event.ID, EventHistoryLevel.Detail,
                    String.Format(CultureInfo.CurrentCulture, Resource.IPAddressIsRegisteredInDuplicate,
                    new object[] { ipAddressDefinition.IpAddress, routedServerDefinitionName }));
            }
        }

        /// <summary>
        /// IP address definition updates it.
        /// </summary>
        /// <param name="ipAddressDefinition">IP address definition.</param>
        [RoleEffective]
        public void UpdateIPAddressDefinition(Model.IpAddressDefinition ipAddressDefinition)
        {
            // The updated definition's ServerDefinitionId decides both the authority check and the
            // running check. The stored record is matched by the definition's Identifier.
            TryInvokeAdministrators(new ModifyCommand(delegate
            {
                if (ipAddressDefinition == null)
                {
                    throw new ArgumentException(String.Format(
                        CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "ipAddressDefinition"));
                }
                //Execution authority judgment
                RoleUtility.CheckApiExecutionAuthority("propertyipaddresssettingtohost", new List<Guid>() { ipAddressDefinition.ServerDefinitionId }, ElementType.ServerDefinition, UserAccountType.Administrators, true);
                // This overload reads the host from the IP definition. A null definition never
                // reaches it, because of the check above.
                if (!UserManagement.IsApiUser() && IsHostRunning(ipAddressDefinition))
                {
                    throw new ArgumentException(Resource.ExecuteExceptionRunning);
                }

                string hostName = string.Empty;
                bool monitoring = ipAddressDefinition.Monitoring;
                List<Model.IpAddressDefinition> ipAddressDefinitionsChanging = new List<Model::IpAddressDefinition>();
                lock (typeof(UniversalConnectorServer))
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        DAC::IpAddressDefinition dac = transaction.GetDao<DAC::IpAddressDefinition>();
                       
                        // If the host cannot be read, hostName stays empty and the log entry shows
                        // an empty target.
                        Model::ServerDefinition serverDefinition = ServerDefinition.Read(ipAddressDefinition.ServerDefinitionId);
                        if (serverDefinition != null) hostName = serverDefinition.HostName;
                        //Exclusion control check
                        foreach (Model.IpAddressDefinition storeIpAddressDefinition in IPAddressDefinition.Enumerate(serverDefinition))
                        {
                            // The definition being updated is skipped by Identifier, so keeping
                            // its own address is not counted as a duplicate.
                            if (ipAddressDefinition.Identifier != storeIpAddressDefinition.Identifier)
                            {
                                // Monitoring changes are only collected here. They are written
                                // after the host is reserved, so a duplicate found later leaves
                                // every record untouched.
                                if ( monitoring &&
                                    storeIpAddressDefinition.Monitoring)
                                {
                                    storeIpAddressDefinition.Monitoring = false;
                                    ipAddressDefinitionsChanging.Add(storeIpAddressDefinition);
                                }
                                if (ipAddressDefinition.IpAddress != null &&
                                    ipAddressDefinition.IpAddress.ToString() == storeIpAddressDefinition.IpAddress.ToString())
                                {
                                    throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                                }

                            }
                        }

                        // Unlike the create path, the host is reserved only for the writing phase,
                        // after the checks have passed.
                        using (new ReserveResource(serverDefinition))
                        {
                            // Update the monitor flag of the other IP address which is defined in the same host when the monitor flag of IP address is true.
                            foreach (Model.IpAddressDefinition ipAddressDefinitionChanging in ipAddressDefinitionsChanging)
                            {
                                // The other definitions lose their monitoring flag first, then the
                                // given definition is written. All of these go in one commit.
                                dac.Update(ipAddressDefinitionChanging);
                                
                            }

                            // Update the IP address information specified by parameter.
                            dac.Update(ipAddressDefinition);
                            Logger.IpAddressDefinitionLogging(ipAddressDefinition);
                            transaction.Commit();
                        }
                    }
                    // Overlapping of the IP address registration is reported.
                    ReportUsingSameIpAddress(ipAddressDefinition);
                }

                // Log storage (Fixed part of start text)
                UniversalConnectorEvent Event = activeEventList[Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(Event.ID, EventHistoryLevel.Low,
                    ActionLog.GetMessageWithTarget(Event.EventHistory,
                    Resource.TargetNetworkTab, hostName, Resource.ActionUpdate));
                return true;
            }));
        }

        /// <summary>
        /// IP address definition registered by the host is deleted.
        /// </summary>
        /// <param name="iPAddressDefinitionIdentifier">IP address definition ID to delete</param>
        [RoleEffective]
        public void DeleteIPAddressDefinition(Guid iPAddressDefinitionIdentifier)
        {
            TryInvokeAdministrators(new ModifyCommand(delegate
            {
                // The identifier is logged before validation, so empty IDs appear in the debug log
                // too.
                Logger.DebugLogging(DLevel.INFO, "IPAddressDefinition Identifier : " + iPAddressDefinitionIdentifier);
                if (iPAddressDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(String.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "iPAddressDefinitionIdentifier"));
                }
                // Acquire the IP address definition data which specified by the parameter.
                Model.IpAddressDefinition ipAddressDefinition = IPAddressDefinition.Read(iPAddressDefinitionIdentifier);
                string hostName = string.Empty;
                // An unknown identifier fails before the authority check. The message names
                // "IPAddressDefinition".
                if (ipAddressDefinition == null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageSpecifyNotFound, "IPAddressDefinition"));
                }

                //Execution authority judgment
                RoleUtility.CheckApiExecutionAuthority("propertyipaddresssettingtohost", new List<Guid>() { ipAddressDefinition.ServerDefinitionId }, ElementType.ServerDefinition, UserAccountType.Administrators, true);

                //A state of a resource is confirmed.
                if (!UserManagement.IsApiUser() && IsHostRunning(ipAddressDefinition))
                {
                    throw new ArgumentException(Resource.ExecuteExceptionRunning);
                }

                lock (typeof(UniversalConnectorServer))
                {
                    // The host is read under the lock. Its name is kept for the log even after the
                    // definition is gone.
                    Model::ServerDefinition def = ServerDefinition.Read(ipAddressDefinition.ServerDefinitionId);
                    if (def != null) hostName = def.HostName;
                    using (new ReserveResource(def))
                    {
                        //Delete IP address information specified by parameter.
                        IPAddressDefinition.Delete(ipAddressDefinition);
                        //Get all IP address definitions of server definitions, and obtain the list of IP address definition related all NIC.
                        SortedDictionary<int, Model::IpAddressDefinition> nicIndexToDefinitionMapping =
                            new SortedDictionary<int, Model::IpAddressDefinition>();

                        foreach (Model.IpAddressDefinition ipDefinition in IPAddressDefinition.Enumerate(def))
                        {
                            if (ipAddressDefinition.NicNumber == ipDefinition.NicNumber)
                            {
                                nicIndexToDefinitionMapping.Add(ipDefinition.NicIndex, ipDefinition);
                            }
                        }

                        //Order of NicIndex is arranged
                        Int32 nicIndex = 0;
                        // The remaining indexes become 1..n in their existing order. For example,
                        // after deleting 2 from {1,2,3}, index 1 stays and 3 becomes 2. Only
                        // definitions whose index changes are reserved and updated.
                        foreach (Int32 index in nicIndexToDefinitionMapping.Keys)
                        {
                            nicIndex++;
                            if (nicIndex != index)
                            {
                                Model.IpAddressDefinition storeIpAddressDefinition = nicIndexToDefinitionMapping[index];
                                using (new ReserveResource(storeIpAddressDefinition))
                                {
                                    storeIpAddressDefinition.NicIndex = nicIndex;

                                    // Update IP address information.
                                    global::ZenvoNor.DataAccess.IPAddressDefinition.Update(
                                        storeIpAddressDefinition);
                                }
                            }
                        }
                    }
                }

                // Log storage (Fixed part of start text)
                UniversalConnectorEvent Event = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The deletion is logged as an update of the host's network tab.
                ManagementLog.InformationLog(Event.ID, EventHistoryLevel.Low,
                    ActionLog.GetMessageWithTarget(Event.EventHistory,
                    Resource.TargetNetworkTab, hostName, Resource.ActionUpdate));

                return true;
            }));
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// This resolves the host that owns the IP definition and applies the host rule. A null
        /// definition raises IP-definition-not-found.
        /// </summary>
        internal static bool IsHostRunning(Model.IpAddressDefinition ipAddressDefinition)
        {
            if (ipAddressDefinition == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageIpAddressDefinitionNotFound);
            }

            Model.ServerDefinition serverDefinition = ServerDefinition.Read(ipAddressDefinition);

            return IsHostRunning(serverDefinition);
        }

        /// <summary>
        /// A host whose UsedFlag is false counts as not running without reading its machine.
        /// Otherwise, the result depends on the machine's state.
        /// </summary>
        internal static bool IsHostRunning(Model.ServerDefinition serverDefinition)
        {
            if (serverDefinition == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
            }

            if (serverDefinition.UsedFlag == false)
            {
                return false;
            }

            return IsMachineRunning(serverDefinition.MachineId);
        }

        /// <summary>
        /// A missing machine raises host-not-found. A machine whose MaintenanceOwner includes the
        /// Provision flag counts as not running, and any other machine counts as running.
        /// </summary>
        internal static bool IsMachineRunning(Guid machineIdentifier)
        {
            Model.Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);

            if (machine == null)
            {
                throw new ArgumentException (Resource.ArgumentExceptionMessageHostNotFound);
            }

            if ((machine.MaintenanceOwner & MachineOwner.Provision) == MachineOwner.Provision)
            {
                return false;
            }

            return true;
        }


        #endregion 
    }
}
