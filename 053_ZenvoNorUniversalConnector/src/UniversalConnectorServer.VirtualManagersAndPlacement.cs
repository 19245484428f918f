/*
 * Looks up virtual managers and placement restrictions, and turns placement-rule and
 * VM-server-connect requests into jobs. It also holds the comparers and the Target class that
 * resolves an event's machine or group identifier. Each public operation of the server class wraps
 * its body in a ModifyCommand lambda, passes it to TryInvokeUsers, TryInvokeOperators or
 * TryInvokeAdministrators, and casts the returned object back to its type. Reads go through a Cmdb
 * transaction and the DAOs it hands out. The job-creating operations check every input, build
 * their ActionOrder list, and only then create and run a Job tied to the UniversalConnectorEvent
 * registered in activeEventList for the calling thread. Target resolves its Guid lazily from the
 * UUID, IP address, host name, MAC address or group path captured at construction, and caches what
 * it finds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Permissions;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Threading;
using System.Runtime.CompilerServices;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Core;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.Provider;



namespace ZenvoNor.UniversalConnector
{
    using EventActionParameter = ZenvoNor.Model.EventActionParameter;
    using EventHistory = ZenvoNor.Model.EventHistory;
    using IpAddressDefinition = ZenvoNor.Model.IpAddressDefinition;
    using Manager = ZenvoNor.Model.Manager;
    using PlacementRestriction = ZenvoNor.Model.PlacementRestriction;
    using Machine = ZenvoNor.Model.Machine;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
    using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
    using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
    using PlacementRestrictionDao = ZenvoNor.ConfigurationManagement.Dao.PlacementRestriction;
    using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
    using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;
    /// <summary>
    /// This class implements the interface of IUniversalConnectorService
    /// for consigned operation of the task to a management server.
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region Manager
        /// <summary>
        /// Returns the virtual managers in the specified group identifier.
        /// </summary>
        /// <param name="dataCenterIdentifier">Identifier of the data center to get a virutal manager from.</param>
        /// <returns>Virtual manager.</returns>
        public Manager GetVirtualManagerByDataCenterId(Guid dataCenterIdentifier)
        {
            // The lookup runs as a ModifyCommand lambda through TryInvokeUsers, and the returned
            // object is cast back with as, so anything that is not a Manager comes out as null.
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // An empty identifier is refused before any transaction is opened.
                if (dataCenterIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "dataCenterIdentifier"));
                }

                // Default result when the data center holds no virtual manager: a new, empty
                // Manager rather than null, so callers must inspect its fields instead of testing
                // for null.
                Manager ret = new Manager();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    PhysicalGroupDao physicalGroupDao = transaction.GetDao<PhysicalGroupDao>();
                    // The data center identifier is read as a physical group, and the managers of
                    // that group are then scanned.
                    PhysicalGroup physicalGroup = physicalGroupDao.Read(dataCenterIdentifier);

                    foreach (Manager manager in managerDao.Enumerate(physicalGroup))
                    {
                        // The first manager that ManagerUtility.IsVirtualManager accepts wins;
                        // break ends the scan, so any later virtual managers in the same group are
                        // never seen.
                        if (ManagerUtility.IsVirtualManager(manager))
                        {
                            ret = manager;
                            break;
                        }
                    }
                }
                return ret;
            })) as Manager;
        }

        /// <summary>
        /// Returns the virtual managers in the specified VMmachine identifier.
        /// </summary>
        /// <param name="vmServerMachineIdentifier">Identifier of the VM server to get a virutal manager from.</param>
        /// <returns>Virtual manager.</returns>
        public Manager GetVirtualManagerByVMServerMachineId(Guid vmServerMachineIdentifier)
        {
            // Same wrapper and cast as the data center lookup, but the search goes from the VM
            // server machine through its VM-type physical groups.
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // An empty identifier is refused before any transaction is opened.
                if (vmServerMachineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmServerMachineIdentifier"));
                }

                Manager ret = new Manager();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    PhysicalGroupDao physicalGroupDao = transaction.GetDao<PhysicalGroupDao>();
                    ManagerDao managerDao;
                    Machine vmsMachine = machineDao.Read(vmServerMachineIdentifier);
                    
                    // Walks only the physical groups of type VM that contain the machine; the
                    // manager DAO is fetched from the same transaction again for each group.
                    foreach (PhysicalGroup physicalGroup in physicalGroupDao.Enumerate(vmsMachine, PhysicalGroupType.VM))
                    {
                        managerDao = transaction.GetDao<ManagerDao>();
                        foreach (Manager manager in managerDao.Enumerate(physicalGroup))
                        {
                            // Returns the first manager of the first group that has any, without
                            // the IsVirtualManager test used by the other two lookups.
                            return manager;
                        }
                    }
                }

                // Reached only when no VM group of the machine has a manager; unlike the other two
                // lookups, this case throws instead of returning an empty Manager.
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture
                                , Resource.ArgumentExceptionMessage, "VMServer not found"));
            })) as Manager;
        }

        /// <summary>
        /// Returns the virtual managers in the specified machinename.
        /// </summary>
        /// <param name="vmMachineIdentifier">Identifier of the VM to get a virutal manager from.</param>
        /// <returns>Virtual manager.</returns>
        public Manager GetVirtualManagerByVMMachineId(Guid vmMachineIdentifier)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // An empty identifier is refused before any transaction is opened.
                if (vmMachineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture
                                , Resource.ArgumentExceptionMessage, "vmMachineIdentifier"));
                }

                // Returned unchanged, as an empty Manager, when no virtual manager is linked to
                // the VM.
                Manager ret = new Manager();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();
                    Machine vmMachine = machineDao.Read(vmMachineIdentifier);

                    // Managers are enumerated for the VM machine itself; the first one
                    // ManagerUtility.IsVirtualManager accepts is returned.
                    foreach (Manager manager in managerDao.Enumerate(vmMachine))
                    {
                        if (ManagerUtility.IsVirtualManager(manager))
                        {
                            ret = manager;
                            break;
                        }
                    }
                }

                return ret;
            })) as Manager;
        }

        #endregion

        #region PlacementRestriction
        /// <summary>
        /// Get a list of placement restrictions.
        /// </summary>
        /// <returns>Placement restrictions list.</returns>
        public PlacementRestriction[] EnumeratePlacementRestriction()
        {
            // Runs through TryInvokeUsers and returns every restriction with no filtering.
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    PlacementRestrictionDao placementRestrictionDao = transaction.GetDao<PlacementRestrictionDao>();
                    // The array is built inside the using block, so all restrictions are read
                    // while the transaction is still open.
                    return new List<PlacementRestriction>(placementRestrictionDao.Enumerate()).ToArray();
                }
            })) as PlacementRestriction[];
        }

        /// <summary>
        /// Get the placement restriction details of the specified group.
        /// </summary>
        /// <returns>Placement restriction details list.</returns>
        public PlacementRestrictionDetail[] EnumeratePlacementRestrictionDetailByGroupId(Guid groupID)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    PlacementRestrictionDao placementRestrictionDao = transaction.GetDao<PlacementRestrictionDao>();
                    ServerGroupDao serverGroupDao = transaction.GetDao<ServerGroupDao>();
                    // A group that does not exist and a group that is not a VM server model both throw
                    // ArgumentException, with different messages.
                    ServerGroup serverGroup = serverGroupDao.Read(groupID);

                    // A missing group is reported with its own message, before the type test.
                    if (serverGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    // Placement restriction details are only defined for VM server models (VMServer, the
                    // model the shell's and the web connector's callers send; another version's Specify
                    // group is none of this version's groups); any other type is refused with the group name.
                    if (serverGroup.Type != ServerGroupType.VMServer)
                    {
                        throw new ArgumentException(
                            string.Format(
                                CultureInfo.CurrentCulture
                                , Resource.ArgumentExceptionMessageSpecifyNotUsed
                                , serverGroup.Name)
                            );
                    }

                    // Details are copied into an array inside the using block, so they are all
                    // read before the transaction is disposed.
                    return new List<PlacementRestrictionDetail>(placementRestrictionDao.EnumerateDetail(serverGroup))
                               .ToArray();
                }
            })) as PlacementRestrictionDetail[];
        }

        /// <summary>
        /// Apply an OptimizedPlacementRule.
        /// </summary>
        /// <param name="groupId">Identifier of a group.</param>
        /// <param name="hostId">Identifier of a host.</param>
        /// <returns>Job identifier.</returns>
        [API(Outline = "ApplyOptimizedPlacementRule")]
        public string ApplyOptimizedPlacementRule(Guid groupId, Guid hostId)
        {
            // Runs through TryInvokeAdministrators, unlike the read operations above that use
            // TryInvokeUsers; the result is the new job's identifier.
            return (string)TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // Only groupId is required; an empty hostId means the rule is applied to the group
                // with no host given.
                if (groupId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture
                                        , Resource.ArgumentExceptionMessage, "groupId"));
                }

                // The event for this request is found by the current managed thread ID; the
                // Dictionary indexer throws KeyNotFoundException if no event was registered for
                // this thread before the call.
                UniversalConnectorEvent ucEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The job is tied to this single event.
                EventBase[] events = new EventBase[] { ucEvent };
                List<ActionOrder> actionOrderList = new List<ActionOrder>();

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Logger.DebugLogging(DLevel.INFO, "Group Identifier : " + groupId);
                    Logger.DebugLogging(DLevel.INFO, "Host Identifier  : " + hostId);
                    ServerGroupDao serverGroupDao = transaction.GetDao<ServerGroupDao>();
                    ServerDefinitionDao serverDefinitionDao = transaction.GetDao<ServerDefinitionDao>();
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    // The group must exist and be a VM server model, the same rules as for reading
                    // its restriction details.
                    ServerGroup serverGroup = serverGroupDao.Read(groupId);

                    if (serverGroup == null)
                    {
                        throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                    }

                    if (serverGroup.Type != ServerGroupType.VMServer)
                    {
                        throw new ArgumentException(
                            string.Format(
                                CultureInfo.CurrentCulture
                                , Resource.ArgumentExceptionMessageSpecifyNotUsed
                                , serverGroup.Name)
                            );
                    }

                    // Stays null when hostId is empty and is then passed to the order as null.
                    ServerDefinition serverDefinition = null;
                    // Builds the text later appended to the order description, e.g. "Group is
                    // <full path>", or "Group is <full path>, Host is <host name>" when a host is
                    // given.
                    string messageOrder = "Group is " + serverGroupDao.GetFullPath(serverGroup);

                    if (hostId != Guid.Empty)
                    {
                        // hostId names a server definition, not a machine; the machine is reached
                        // through the definition's MachineId.
                        serverDefinition = serverDefinitionDao.Read(hostId);

                        if (serverDefinition == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerDefinitionNotFound);
                        }

                        // A server definition with no machine bound to it is refused before any
                        // machine lookup.
                        if (serverDefinition.MachineId == Guid.Empty)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
                        }

                        Machine machine = machineDao.Read(serverDefinition.MachineId);

                        if (machine == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }

                        // Type is treated as a flag set: the Host bit must be present, and other
                        // bits may be present too.
                        if ((machine.Type & MachineType.Host) != MachineType.Host)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.CurrentCulture
                                    , Resource.ArgumentExceptionMessageSpecifyNotUsed
                                    , machine.Name)
                                );
                        }

                        messageOrder = messageOrder + ", Host is " + serverDefinition.HostName;
                    }

                    Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture
                                        , "ActionOrder.ApplyOptimizedPlacementRule: {0}", messageOrder));

                    // The order is created with an empty identifier and index 0; this job holds
                    // exactly one order.
                    ActionOrder optimizedPlacementOrder = ActionOrder.ApplyOptimizedPlacementRuleOrder(Guid.Empty
                                                                                                     , 0
                                                                                                     , serverGroup
                                                                                                     , serverDefinition
                                                                                                     );
                    optimizedPlacementOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", messageOrder);

                    actionOrderList.Add(optimizedPlacementOrder);
                }

                // Writes the event's history message, or an empty string when the event has no
                // history, to the management log under the event's ID.
                ManagementLog.InformationLog(ucEvent.ID, EventHistoryLevel.Debug
                                            , string.Format(CultureInfo.CurrentCulture, "{0}", (ucEvent.EventHistory != null) ? 
                                                                                          ucEvent.EventHistory.Message : ""));
                // The job is built after the transaction is closed, from the single order
                // collected inside it.
                Job job = new Job(events, actionOrderList.ToArray());

                // DoJob is called with false, and the job ID is returned without inspecting the
                // action frames, unlike ConnectVirtualMachineServer.
                job.DoJob(false);
                Logger.DebugLogging(DLevel.TRACE, "JobId : " + job.JobId);

                return job.JobId;
            }));
        }
        #endregion

        #region VmManager
        /// <summary>
        /// Connect a virtual machine server.
        /// </summary>
        /// <param name="vmsMachineIds">Identifiers of virtual machine servers.</param>
        /// <returns>Job identifier.</returns>
        [API(Outline = "ChangeVMSConnectionStatus")]
        public string ConnectVirtualMachineServer(Guid[] vmsMachineIds)
        {
            // Runs through TryInvokeOperators; the result is the job identifier.
            return (string)TryInvokeOperators(new ModifyCommand(() =>
            {
                // A null array and an empty array are both refused with ArgumentNullException.
                if ((vmsMachineIds == null) || vmsMachineIds.Length <= 0) {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture
                                        , Resource.ArgumentExceptionMessage, "vmsMachineIds"));
                }

                UniversalConnectorEvent ucEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                EventBase[] events = new EventBase[] { ucEvent };
                List<ActionOrder> actionOrderList = new List<ActionOrder>();
                // Gives each order its position, e.g. three identifiers yield orders numbered 0, 1
                // and 2.
                int targetCount = 0;
                // Collects the names of all managers for the job log message.
                string managerNameList = "";

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = transaction.GetDao<MachineDao>();
                    ManagerDao managerDao = transaction.GetDao<ManagerDao>();

                    // Every identifier is checked before any job exists: a missing machine, a
                    // machine with no manager, or a manager that is not a VM server aborts the
                    // whole call, and nothing is connected.
                    foreach (Guid vmsMachineId in vmsMachineIds)
                    {
                        Machine vmsMachine = machineDao.Read(vmsMachineId);
                        
                        if (vmsMachine == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }
                        
                        // Finds the manager bound to the machine; a machine with no manager is
                        // refused just below.
                        Manager manager = managerDao.Find(vmsMachine);
                        
                        if (manager == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageVMServerNotFound);
                        }

                        if (manager.Type != ManagerType.VMServer)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture
                                                        , Resource.ExecuteExceptionNotUsed));
                        }

                        // Get manager name.
                        String managerName = this.GetManagerNameInternal(manager);
                        // A separator goes before every name except the first, so managers A and B
                        // give "A, B".
                        if (managerNameList != string.Empty)
                        {
                            managerNameList += ", ";
                        }
                        managerNameList += managerName;
                        Logger.DebugLogging(DLevel.TRACE, string.Format(CultureInfo.CurrentCulture
                                            , "ActionOrder.ConnectVirtualMachineServerOrder: Manager is {0}", managerName));

                        ActionOrder vmsOrder = ActionOrder.ConnectVirtualMachineServerOrder(Guid.Empty, targetCount, manager);
                        vmsOrder.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", managerName);
                        // Each order carries the Synchronization condition, stored as the enum
                        // member's name.
                        vmsOrder.Condition = PolicyActionCondition.Synchronization.ToString();
                        actionOrderList.Add(vmsOrder);
                        targetCount++;
                    }
                }

                // Create JobLog message.
                string message = string.Format(CultureInfo.CurrentCulture
                                  , "Manager is {0}", managerNameList);

                Logger.DebugLogging(
                    DLevel.TRACE, string.Format(CultureInfo.CurrentCulture
                        , "ActionOrder.ConnectVirtualMachineServer: {0}", message));
                ManagementLog.InformationLog(ucEvent.ID, EventHistoryLevel.Debug
                                            , string.Format(CultureInfo.CurrentCulture, "{0} ({1})", (ucEvent.EventHistory != null) ?
                                                                                          ucEvent.EventHistory.Message : "", message));
                // One job holds one order per identifier, in the order the identifiers were given.
                Job job = new Job(events, actionOrderList.ToArray());

                // Unlike ApplyOptimizedPlacementRule, DoJob is called with true here, and the
                // action frames are examined afterwards.
                job.DoJob(true);

                if (job.GetActionFrame().Length > 0)
                {
                    // Each action frame is checked in turn; the first recorded exception is
                    // rethrown, so one failed connection makes the whole call throw and no job ID
                    // is returned, even if other frames succeeded.
                    for(int i=0; i<job.GetActionFrame().Length; i++)
                    {
                        Exception exception = job.GetActionFrame()[i].HappenedException;
                        if (exception != null)
                        {
                            throw exception;
                        }
                    }
                }

                Logger.DebugLogging(DLevel.TRACE, "JobId : " + job.JobId);

                return job.JobId;
            }));
        }
        #endregion

        #region ScenarioImage
        public string ReconstructImage(Guid[] scenarioImageIds)
        {
            return TryInvokeOperators(new ModifyCommand(() =>
            {
                return "JobId";
            })) as string;
        }
        #endregion

        #region Software
        public string GetDefaultImageName(Guid machineId, Guid softwareId)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                return "Image";
            })) as string;
        }
        #endregion

        #region SoftwareDetail
        public SoftwareDetail GetSoftwareDetailByScenarioImageId(Guid scenarioImageId)
        {
            // The detail of the image's software (GetSoftwareDetail), given that image.
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // The image is read in its own transaction, which is already closed when
                // GetSoftwareDetail runs.
                Model.ScenarioImage image;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    image = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ScenarioImage>().Read(scenarioImageId);
                }
                // A missing image is reported as an ArgumentException naming scenarioImageId.
                if (image == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "scenarioImageId"));
                }
                // The detail is built from the image's scenario ID, and the image's identifier and
                // the image itself are then attached to it before it is returned.
                SoftwareDetail detail = GetSoftwareDetail(image.ScenarioId);
                detail.ScenarioImageId = image.Identifier;
                detail.ScenarioImage = image;
                return detail;
            })) as SoftwareDetail;
        }
        #endregion

        #region static field
        // Control of the correspondence management server.
        internal static Dictionary<string, ManagementServerInformation> managementServerInformationList = new Dictionary<string, ManagementServerInformation>();
        /// <summary>
        /// Static and internal like the dictionary above, so one instance is shared by every server
        /// object and thread; it maps a Guid to a string.
        /// </summary>
        internal static Dictionary<Guid, string> managementServerIdentifierList = new Dictionary<Guid, string>();
        /// <summary>
        /// Also static and shared, keyed by string with an Exception per key.
        /// </summary>
        internal static Dictionary<string, Exception> exeptionControlList = new Dictionary<string, Exception>();

        /// <summary>
        /// The management of the event which UC event processing thread has in charge.
        /// </summary>
        private static Dictionary<int, UniversalConnectorEvent> activeEventList
                = new Dictionary<int, UniversalConnectorEvent>();
        #endregion

        #region static internal method
        /// <summary>
        /// Sort comparer by event action identifier. 
        /// </summary>
        public class EventActionParameterComparerByEventActionId : IComparer<EventActionParameter>
        {
            #region Compare
            /// <summary>
            /// Compare by event action identifier.
            /// </summary>
            /// <param name="x">Event action parameter.</param>
            /// <param name="y">Event action parameter.</param>
            /// <returns>Compare result.</returns>
            public int Compare(EventActionParameter x, EventActionParameter y)
            {
                // Ascending order by EventActionId, e.g. IDs 3 and 7 compare negative, so 3 sorts
                // first.
                return x.EventActionId.CompareTo(y.EventActionId);
            }
            #endregion
        }

        /// <summary>
        /// Sort comparer by job update date, newest first. 
        /// </summary>
        internal class EventHistoryComparerByJobUpdateDate : IComparer<EventHistory>
        {
            #region Compare
            /// <summary>
            /// Compare by JobUpdateDate.
            /// </summary>
            /// <param name="x">Event history.</param>
            /// <param name="y">Event history.</param>
            /// <returns>Compare result.</returns>
            public int Compare(EventHistory x, EventHistory y)
            {
                // The arguments are swapped so that the later JobUpdateDate sorts first; a history
                // updated later compares as smaller.
                return y.JobUpdateDate.CompareTo(x.JobUpdateDate);
            }
            #endregion
        }

        /// <summary>
        /// The expansion comparer of the IpAddressDefinition class.
        /// </summary>
        internal class IpAddressDefinitionCompare : IComparer<IpAddressDefinition>
        {
            /// <summary>
            /// The comparison of the object of IpAddressDefinition.
            /// </summary>
            /// <param name="x">The IpAddressDefinition class object to compare</param>
            /// <param name="y">The IpAddressDefinition class object to compare</param>
            /// <returns>The comparison of the object of IpAddressDefinition</returns>
            public int Compare(IpAddressDefinition x, IpAddressDefinition y)
            {
                // Null arguments throw ArgumentNullException instead of sorting first or last.
                if (x == null)
                {
                    throw new ArgumentNullException("x");
                }
                if (y == null)
                {
                    throw new ArgumentNullException("y");
                }

                // NicNumber is the primary key and NicIndex breaks ties: (1, 2) against (1, 0) is
                // positive, and (0, 5) against (1, 0) is negative whatever the indexes.
                if (x.NicNumber == y.NicNumber)
                {
                    return x.NicIndex.CompareTo(y.NicIndex);
                }
                else
                {
                    return x.NicNumber.CompareTo(y.NicNumber);
                }
            }
        }
        #endregion

        #region Internal class
        /// <summary>
        /// This L-Server operation terget target.
        /// </summary>
        public partial class Target : ITargetIdentifier
        {
            #region Log
            /// <summary>
            /// Picks one identifying key in a fixed priority: UUID, then IP and host name together,
            /// IP alone, host name, MAC address, group name, and finally the GUID.
            /// </summary>
            public string LogMessage
            {
                get 
                {
                    Logger.DebugLogging(DLevel.TRACE, "Get LogMessage");
                    string log = "";
                    try
                    {
                        // Tests the guid field, not the Guid property, so building the message
                        // never starts a search; a target whose identifier is not resolved yet
                        // logs as an empty string.
                        if (guid == Guid.Empty)
                        {
                            log = "";
                        }
                        else if (uuid != Guid.Empty)
                        {
                            log = string.Format(CultureInfo.CurrentCulture, "UUID [{0}]", uuid);
                        }
                        else if ((ipAddress != null) && (!String.IsNullOrEmpty(hostName)))
                        {
                            // When both IP address and host name are known, both are shown
                            // together.
                            log = string.Format(CultureInfo.CurrentCulture, "IPAddress [{0}] HostName [{1}]", ipAddress.ToString(), hostName);
                        }
                        else if (ipAddress != null)
                        {
                            log = string.Format(CultureInfo.CurrentCulture, "IPAddress [{0}]", ipAddress.ToString());
                        }
                        else if (!String.IsNullOrEmpty(hostName))
                        {
                            log = string.Format(CultureInfo.CurrentCulture, "HostName [{0}]", hostName);
                        }
                        else if (!String.IsNullOrEmpty(macAddress))
                        {
                            log = string.Format(CultureInfo.CurrentCulture, "MacAddress [{0}]", macAddress);
                        }
                        else if (!String.IsNullOrEmpty(serverGroupName))
                        {
                            log = string.Format(CultureInfo.CurrentCulture, "GroupName [{0}]", serverGroupName);
                        }
                        else
                        {
                            // Only reached when guid is set but none of the other keys is, e.g. a
                            // target whose manager GUID was preset by the constructor.
                            log = string.Format(CultureInfo.CurrentCulture, "GUID [{0}]", guid);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Exceptions are logged and the message built so far, possibly empty, is
                        // returned, so reading LogMessage does not throw.
                        Logger.ExceptionLogging(exception);
                    }
                    Logger.DebugLogging(DLevel.TRACE
                                , "LogMessage : " + log);
                    return log; 
                }
            }
            #endregion

            #region Uuid
            /// <summary>
            /// Returns the UUID, trying once to learn it from a machine search when nothing is
            /// known yet.
            /// </summary>
            public Guid Uuid
            {
                get 
                {
                    // A search is started only when neither uuid nor guid is known and no search
                    // has been done; reading the Guid property runs GetMachineGuid, which can fill
                    // uuid from the machine it finds.
                    if ((uuid == Guid.Empty) && (!uuidSearched) && (guid == Guid.Empty))
                    {
                        // Get uuid.
                        Logger.DebugLogging(DLevel.TRACE, "Uuid Empty... -> get uuid (Get Guid action)");
                        Guid tmp = Guid;
                        // Marked even when nothing was found, so later reads return empty without
                        // searching again, and the Guid getter then returns at once as well.
                        uuidSearched = true;
                    }
                    return uuid; 
                }
            }
            #endregion

            #region Guid
            /// <summary>
            /// The resolved identifier; empty until a search succeeds, the setter assigns it, or
            /// the constructor presets a manager GUID.
            /// </summary>
            private Guid guid = Guid.Empty;
            /// <summary>
            /// Taken from the event and possibly filled later from the machine that GetMachineGuid
            /// finds.
            /// </summary>
            private Guid uuid = Guid.Empty;
            /// <summary>
            /// When set, it is searched as a single-address range.
            /// </summary>
            private System.Net.IPAddress ipAddress;
            private string hostName = string.Empty;
            private string macAddress = string.Empty;
            /// <summary>
            /// Held with a leading double backslash once the constructor has set it.
            /// </summary>
            private string serverGroupName = string.Empty;
            private string managerType = string.Empty;
            /// <summary>
            /// Set only by the Uuid getter.
            /// </summary>
            private bool uuidSearched = false;

            /// <summary>
            /// Returns the cached identifier, or resolves it from the machine keys first and from
            /// the group path second.
            /// </summary>
            public Guid Guid
            {
                get
                {
                    Logger.DebugLogging(DLevel.TRACE, "Get Guid");

                    try
                    {
                        if (guid != Guid.Empty)
                        {
                            Logger.DebugLogging(DLevel.TRACE, "Guid : " + guid);
                            return guid;
                        }

                        // If you have already searched by Uuid, it end if it is not found.
                        if ((uuid == Guid.Empty) && (uuidSearched))
                        {
                            Logger.DebugLogging(DLevel.TRACE, "Guid : " + guid);
                            return guid;
                        }

                        // Any machine key (UUID, IP, host name or MAC) sends the search to
                        // machines; the group path is used only when none of them is set.
                        if ((uuid != Guid.Empty)
                         || (ipAddress != null)
                         || (!string.IsNullOrEmpty(hostName))
                         || (!string.IsNullOrEmpty(macAddress)))
                        {
                            // The result is cached in guid; a failed search leaves it empty, so
                            // the search runs again on the next read unless uuidSearched stops it.
                            guid = GetMachineGuid();
                        }
                        else if (!string.IsNullOrEmpty(serverGroupName))
                        {
                            guid = GetGroupGuid();
                        }
                        else
                        {
                            Logger.DebugLogging(DLevel.TRACE, "Failed to get Guid : No key of Machine or ServerGroup.");
                        }
                    }
                    catch (Exception exception)
                    {
                        // Exceptions are logged and swallowed; the caller gets whatever guid
                        // holds, usually Guid.Empty.
                        Logger.ExceptionLogging(exception);
                    }

                    Logger.DebugLogging(DLevel.TRACE
                                , "Guid : " + guid);
                    return guid;
                }
                set 
                {
                    // The setter only assigns while guid is empty, so a resolved or preset
                    // identifier can never be overwritten.
                    if (guid == Guid.Empty)
                    {
                        guid = value;
                    }
                }
            }
            #endregion

            #region Target constructor
            /// <summary>
            /// Target constructor form ResourceEventInformation.
            /// </summary>
            /// <param name="eventInformation">Resource event information.</param>
            public Target(ResourceEventInformation eventInformation)
            {
                guid = Guid.Empty;
                // The keys are copied from the event as given; no search happens until Guid or
                // Uuid is read.
                uuid = eventInformation.Uuid;
                uuidSearched = false;
                ipAddress = eventInformation.IpAddress;
                hostName = eventInformation.HostName;
                macAddress = eventInformation.MacAddress;
                // A leading double backslash is added when missing, so "Pool" and "\\Pool" both
                // end up as "\\Pool" before GetGroupGuid compares them with full group paths.
                if ((!string.IsNullOrEmpty(eventInformation.ServerGroupName))
                    && (!eventInformation.ServerGroupName.StartsWith(@"\\")))
                {
                    serverGroupName = @"\\";
                }
                // A null or empty group name leaves serverGroupName empty, because concatenating
                // null adds nothing.
                serverGroupName = serverGroupName + eventInformation.ServerGroupName;
                // A preset manager GUID is taken only when a manager type is also given; once set,
                // the Guid getter returns it without any search.
                if (!string.IsNullOrEmpty(eventInformation.ManagerType))
                {
                    managerType = eventInformation.ManagerType;
                    if (eventInformation.MangerGuidOfPvm != Guid.Empty)
                    {
                        guid = eventInformation.MangerGuidOfPvm;
                    }
                }
            }
            #endregion

            #region GetGroupGuid
            /// <summary>
            /// Method to search a ServerGroup.
            /// </summary>
            /// <returns>Group identifier.</returns>
            private Guid GetGroupGuid()
            {
                string MethodName = Utility.GetMethodName(2);
                Logger.StartLogging(MethodName);
                Guid searchGuid = Guid.Empty;

                // Without a group name no transaction is opened and Guid.Empty is returned.
                if (string.IsNullOrEmpty(serverGroupName))
                {
                    Logger.DebugLogging(DLevel.TRACE, "Failed to Search ServerGroup : SeverGroup(NullOrEmpty)");
                    return Guid.Empty;
                }

                try
                {
                    // Seach ServerGroup.
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ServerGroupDao serverGroupDao = transaction.GetDao<ServerGroupDao>();

                        // Every group is enumerated, and its full path is compared
                        // case-insensitively by upper-casing both sides; the first match wins.
                        foreach (ServerGroup tmpGroup in serverGroupDao.Enumerate())
                        {
                            if (serverGroupDao.GetFullPath(tmpGroup).ToUpper() == serverGroupName.ToUpper())
                            {
                                searchGuid = tmpGroup.Identifier;
                                break;
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Exceptions are logged and swallowed, and the search counts as failed.
                    Logger.ExceptionLogging(exception);
                }

                // CompleteLogging runs only on success; both failure paths return before it.
                if (searchGuid == Guid.Empty)
                {
                    Logger.DebugLogging(DLevel.TRACE, "Failed to Search ServerGroup : SeverGroup(" + serverGroupName + ")");
                    return Guid.Empty;
                }

                // Group search is completed.
                Logger.CompleteLogging(MethodName);
                return searchGuid;
            }
            #endregion

            #region GetMachineGuid
            /// <summary>
            /// Method to search a Machine.
            /// The search follows the following step. 
            /// (1) Uuid is not empty -> 
            ///     Search by Uuid.
            /// (2) Uuid is empty, IP address or host name is not empty ->
            ///     Search by IP address and host name (by host name when it is given).
            /// (3) Otherwise, MAC address is not empty -> 
            ///     Search by MAC address.
            /// If the uuid is empty, it is taken from the machine found.
            /// </summary>
            /// <returns>Machine identifier.</returns>
            private Guid GetMachineGuid()
            {
                // Start Log.
                string MethodName = Utility.GetMethodName(2);
                Logger.StartLogging(MethodName);
                Machine searchMachine = null;

                #region Create Search condition
                // The condition is filled by priority: UUID first, then IP and host name, then MAC
                // address; only one branch runs.
                SearchCondition searchCondition = new SearchCondition();
                Logger.StartLogging("Create SearchCondition");
                if (uuid != Guid.Empty)
                {
                    Logger.DebugLogging(DLevel.TRACE, "Search Machine by Uuid : " + uuid);
                    searchCondition.Uuid = uuid;
                    searchMachine = SearchMachineByOther(searchCondition);
                }
                else if ((ipAddress != null) || (!string.IsNullOrEmpty(hostName)))
                {
                    if (ipAddress != null)
                    {
                        Logger.DebugLogging(DLevel.TRACE, "Search Machine by IpAddress : " + ipAddress);
                        // Min and Max are set to the same address, giving a range of exactly one
                        // address.
                        searchCondition.IpAddressMin = ipAddress;
                        searchCondition.IpAddressMax = ipAddress;
                    }
                    if (!string.IsNullOrEmpty(hostName))
                    {
                        Logger.DebugLogging(DLevel.TRACE, "Search Machine by HostName : " + hostName);
                        // The host name goes in as the only Option entry.
                        searchCondition.Option = new string[] { hostName };
                    }
                    // With a host name, the host-name search is used, together with the IP range
                    // if one was set; an IP address alone goes to SearchMachineByOther.
                    if (!string.IsNullOrEmpty(hostName))
                    {
                        searchMachine = SearchMachineByHostName(searchCondition);
                    }
                    else
                    {
                        searchMachine = SearchMachineByOther(searchCondition);
                    }
                }
                else if (!String.IsNullOrEmpty(macAddress))
                {
                    Logger.DebugLogging(DLevel.TRACE, "Search Machine by Address : " + macAddress);
                    searchCondition.Address = macAddress;
                    searchMachine = SearchMachineByOther(searchCondition);
                }
                #endregion

                // No key set, or no matching machine, gives Guid.Empty.
                if (searchMachine == null)
                {
                    Logger.DebugLogging(DLevel.TRACE, "Failed to Search Machine.");
                    return Guid.Empty;
                }

                // Compensation of Uuid.
                if ((uuid == Guid.Empty)
                 && (searchMachine.Uuid != Guid.Empty))
                {
                    Logger.DebugLogging(DLevel.TRACE, "Update uuid : " + searchMachine.Uuid.ToString());
                    uuid = searchMachine.Uuid;
                }
                
                // Machine search is completed.
                Logger.CompleteLogging(MethodName);

                // The machine's identifier becomes the target's Guid in the getter.
                return searchMachine.Identifier;
            }
            #endregion
        }
        #endregion
    }
}
