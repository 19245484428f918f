/*
 * Moves a running machine back into a pool and builds display paths for a machine in the virtual,
 * resource and group views. It also checks a manager's stored password and summarizes a cluster
 * group's configuration, either for the cluster or for each child group. Each public method runs
 * its body as a ModifyCommand lambda handed to TryInvokeAdministrators or TryInvokeUsers, then
 * casts the returned object back to its own result type. Each public body opens its own Cmdb
 * transaction and reads through DAOs from that session; the private path and password helpers take
 * the caller's session or open their own. Only the pool update writes, commits, takes a
 * process-wide lock and writes operation logs.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Text;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Pvm = ZenvoNor;
using ZenvoNor.DataAccess;
using ZenvoNor;
using System.Security.Principal;
using ZenvoNor.Provider;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;

namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Machine = ZenvoNor.Model.Machine;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using Manager = ZenvoNor.Model.Manager;
    using Policy = ZenvoNor.Model.Policy;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// UniversalConnectr Server
    /// </summary>
    public partial class UniversalConnectorServer : IUniversalConnectorServer, System.IDisposable
    {
        /// <summary>
        /// Updates the running machine to pool.
        /// </summary>
        /// <param name="serverGroupIdentifier">The server group identifier.</param>
        /// <param name="machineIdentifier">The machine identifier.</param>
        /// <param name="sharedPool">if set to <c>true</c> [shared pool].</param>
        /// <example>
        /// UC$020212_003
        /// UC$030103_003
        /// </example>
        [APIAttribute(Outline = "ForceRelease", IsJob = false)]
        public void UpdateRunningMachineToPool(Guid serverGroupIdentifier, Guid machineIdentifier, bool sharedPool)
        {
            // The method discards the lambda's result, so the ArgumentExceptions thrown inside the
            // body are its only failure signal; the final return of true just completes the
            // command.
            this.TryInvokeAdministrators(new ModifyCommand(() =>
                {
                    Logger.DebugLogging(DLevel.INFO, "ServerGroup Identifier : " + serverGroupIdentifier.ToString("B"));
                    Logger.DebugLogging(DLevel.INFO, "Machine Identifier     : " + machineIdentifier.ToString("B"));
                    #region Check input

                    //Check ServerGroup Identifier
                    if (serverGroupIdentifier == Guid.Empty)
                    {
                        // Empty identifiers are rejected before the lock or any transaction is
                        // taken, so a call that cannot succeed never blocks other pool updates.
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                    }
                    //Check Machine Identifier
                    if (machineIdentifier == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                    }

                    #endregion

                    #region Update

                    // Locking on the type object serializes this block across every server
                    // instance in the process, so two pool updates never interleave their reads,
                    // pool moves and commit; the transaction is disposed inside the lock, before
                    // it is released.
                    lock (typeof(UniversalConnectorServer))
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
                        ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

                        //Find ServerGroup
                        ZenvoNor.Model.ServerGroup serverGroup = serverGroupDao.Read(serverGroupIdentifier);
                        // A missing group and a missing machine raise different messages, so the
                        // caller can tell which identifier failed.
                        if (serverGroup == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                        }

                        //Check ServerGroup Type
                        if (serverGroup.Type == ServerGroupType.EXECUTION_GROUP)
                        {
                            // Groups of type EXECUTION_GROUP are refused at this point; every
                            // other group type goes on to the machine lookup.
                            throw new ArgumentException(Resource.ArgumentExceptionMessageNotExecuteGroup);
                        }
                        //Find Machine
                        ZenvoNor.Model.Machine machine = machineDao.Read(machineIdentifier);
                        if (machine == null)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                        }

                        //Exclusive Lock
                        ReserveResource reserveResource = new ReserveResource(machine, serverGroup);
                        // The reservation is created before this try, so if its constructor throws
                        // there is nothing to release; once it exists, the finally below disposes
                        // it on every path, including each throw in the checks.
                        try
                        {
                            #region [localize] Check machine exist in relavant server group UC$030202_001

                            // [localize] Find Machine
                            ZenvoNor.Model.Machine attachedMachine = machineDao.Read(machineIdentifier);
                            // The machine is read again while the reservation is held, and its
                            // running group comes from this copy; a machine not running in any
                            // group fails with the server-not-found message.
                            if (attachedMachine == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            ServerGroup runningGroup = serverGroupDao.GetRunning(attachedMachine);
                            if (runningGroup == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            // [localize] Find ServerGroup
                            ServerGroup zero1group = serverGroupDao.Read(serverGroupIdentifier);
                            // The requested group is also re-read under the reservation, and the
                            // rest of the method works from this copy rather than serverGroup.
                            if (zero1group == null)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                            }

                            ZenvoNor.Model.ServerGroup attachedgroup = null;

                            // Check Group Type
                            // [localize] If the group is ZERO, find the group which the machine belongs to
                            if (zero1group.Type == ServerGroupType.CLUSTER_GROUP)
                            {
                                // For a cluster group, the machine must be running in one of the
                                // cluster's direct child groups, and the search stops at the first
                                // child whose running machines include it. Example: cluster C with
                                // children G1 and G2 and the machine running in G2: G1 has no
                                // match, G2 matches, so attachedgroup becomes G2. For any other
                                // group type, the requested group itself is the candidate.
                                foreach (ServerGroup childgroup in serverGroupDao.Enumerate(zero1group))
                                {
                                    foreach (Machine childmachine in machineDao.EnumerateRunning(childgroup))
                                    {
                                        if (childmachine.Identifier == attachedMachine.Identifier)
                                        {
                                            attachedgroup = childgroup;
                                            // This break leaves only the inner machine loop; the
                                            // null check after it ends the outer child-group loop.
                                            break;
                                        }
                                    }

                                    if (attachedgroup != null)
                                    {
                                        break;
                                    }
                                }

                                if (attachedgroup == null)
                                {
                                    throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                                }
                            }
                            else
                            {
                                attachedgroup = zero1group;
                            }
                            // The chosen group must be the one GetRunning reported, so a request
                            // naming a group the machine is not running in is refused before
                            // anything changes.
                            if (attachedgroup.Identifier != runningGroup.Identifier)
                            {
                                throw new ArgumentException(Resource.ArgumentExceptionMessageServerNotFound);
                            }

                            #endregion
    
                            //Get Path
                            string groupPath = serverGroupDao.GetFullPath(attachedgroup);
                            //Get Pool Type Name
                            string poolType = "";
                            Machine registeredmachine = null;

                            #region [localize] Update Running Machine UC$030202_001

                            // A shared-pool request moves the machine to the shared pool.
                            // Otherwise, a machine whose subtype has the PhysicalMachine bit set
                            // also goes to the shared pool, whatever other subtype bits it has.
                            // Any other machine goes to the group pool.
                            if (sharedPool)
                            {
                                //Shared Pool
                                machineDao.ToSharedPool(attachedMachine, attachedgroup);
                                poolType = Resource.SharedPool;
                            }
                            else if ((attachedMachine.MachineSubType & MachineSubType.PhysicalMachine) == MachineSubType.PhysicalMachine)
                            {
                                machineDao.ToSharedPool(attachedMachine, attachedgroup);
                                poolType = Resource.SharedPool;
                                // For a physical machine, ReadPhysical may return a registered
                                // counterpart, which is then moved into the group pool. In the
                                // other two branches registeredmachine stays null. A non-null
                                // value later adds a log target and a second log line.
                                registeredmachine = registeredmachine = machineDao.ReadPhysical(attachedMachine);
                                if (registeredmachine != null)
                                {
                                    machineDao.ToPool(registeredmachine, attachedgroup);
                                }
                            }
                            else
                            {
                                //GroupPool
                                machineDao.ToPool(attachedMachine, attachedgroup);
                                poolType = Resource.GroupPool;
                            }
                            #endregion
                            
                            // Commit comes before any logging, so the operation log is written
                            // only for a committed change; if Commit throws, the logging is
                            // skipped and the finally still releases the reservation.
                            session.Commit();

                            #region Operation Log
                            List<ModelBase> targets = new List<ModelBase>();
                            // The active event is looked up by the current managed thread id, so
                            // an event must already be registered for this thread before the body
                            // runs; every log entry below attaches to that event.
                            UniversalConnectorEvent activeEvent = activeEventList[System.Threading.Thread.CurrentThread.ManagedThreadId];
                            // Targets are recorded only when the event has a history. Example: a
                            // cluster request resolved to child G2 records the machine, the
                            // cluster and G2. A non-cluster request records the machine and the
                            // group once, because the requested and running groups are then the
                            // same.
                            if (activeEvent.EventHistory != null)
                            {
                                targets.Add(attachedMachine);
                                targets.Add(zero1group);
                                if (zero1group.Identifier != runningGroup.Identifier)
                                {
                                    targets.Add(runningGroup);
                                }
                                if (registeredmachine != null)
                                {
                                    targets.Add(registeredmachine);
                                }                            
                                ManagementLog.CreateOperationTarget(activeEvent.EventHistory, targets, StatusType.NORMAL);

                            }
                            // This message names the machine, the group path read before the pool
                            // move, and the pool used: shared for a shared request or a physical
                            // machine, group pool otherwise. Without an event history, the
                            // target-information slot is an empty string.
                            ManagementLog.InformationLog(activeEvent.ID,
                                                            EventHistoryLevel.APPLICATION, string.Format(CultureInfo.CurrentCulture,
                                                                Resource.UpdateRunningMachineToPool,
                                                                (activeEvent.EventHistory != null) ? activeEvent.EventHistory.TargetInformation : "",
                                                                attachedMachine.Name,
                                                                groupPath,
                                                                poolType));
                            // The second message appears only for a physical machine with a
                            // registered counterpart. It records that counterpart's move into the
                            // group pool, written as machine --> registered machine.
                            if (registeredmachine != null)
                            {
                                ManagementLog.InformationLog(activeEvent.ID,
                                                            EventHistoryLevel.APPLICATION, string.Format(CultureInfo.CurrentCulture,
                                                                Resource.UpdateRunningMachineToPool,
                                                                (activeEvent.EventHistory != null) ? activeEvent.EventHistory.TargetInformation : "",
                                                                attachedMachine.Name + " --> " + registeredmachine.Name,
                                                                groupPath,
                                                                Resource.GroupPool));
                            }
                        
                            #endregion
                        }
                        finally
                        {
                            if (reserveResource != null)
                            {
                                reserveResource.Dispose();
                            }
                        }
                    }

                    #endregion

                    // Reaching this return means every check passed and the commit succeeded.
                    return true;
                }));
        }
        #region GetMachineViewPath
        /// <summary>
        /// Gets the machine view path.
        /// </summary>
        /// <param name="machineId">The machine id.</param>
        /// <returns></returns>
        public Dictionary<ViewType, string> GetMachineViewPath(Guid machineId)
        {
            // Every failure inside, including the argument checks, is caught and logged, and an
            // empty dictionary is returned, so callers see a bad identifier the same way as a
            // machine with no paths.
            return this.TryInvokeUsers(new ModifyCommand(() =>
            {
                Dictionary<ViewType, string> paths = new Dictionary<ViewType, string>();
                try
                {
                    #region Parameter check
                    if (machineId == Guid.Empty)
                    {
                        throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifer"));
                    }
                    #endregion
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();

                        // Keys are added in the order VirtualView, ResourceView, GroupView, each
                        // only while its condition holds. Example: a managed, running VM gets all
                        // three; an unmanaged VM gets only the virtual path; an unmanaged physical
                        // machine gets an empty dictionary.
                        ZenvoNor.Model.Machine targetMachine = machineDao.Read(machineId);
                        if (targetMachine == null)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "targetMachine"));
                        }
                        //host or virtual mset or template
                        //virtual:
                        if ((targetMachine.Type & MachineType.VM_SERVER) == MachineType.VM_SERVER ||
                            (targetMachine.Type & MachineType.VM_SERVER_TEMPLATE) == MachineType.VM_SERVER_TEMPLATE ||
                            (targetMachine.Type & MachineType.FAILOVER_SERVER_TEMPLATE) == MachineType.FAILOVER_SERVER_TEMPLATE)
                        {
                            // The machine type is a flag value, so any of the three VM-related
                            // bits selects the virtual path; that path can be an empty string when
                            // no host or manager is found.
                            paths[ViewType.VirtualView] = GetFullPathInVirtualView(session, targetMachine);
                        }

                        // Unmanaged machines stop here, with at most the virtual path.
                        if (targetMachine.ManagedStatus != ManagedStatus.Managed)
                        {
                            return paths;
                        }
                        //resouce:
                        paths[ViewType.ResourceView] = GetFullPathInResourceView(session, targetMachine);

                        // The group-view path is added only when the machine runs (this version's On); any
                        // other status returns after the resource path.
                        if (targetMachine.RunningStatus != RunningStatus.On)
                        {
                            return paths;
                        }
                        //operation: the group view, as the console reads the running group
                        paths[ViewType.GroupView] = GetFullPathInGroupView(session, targetMachine);
                        return paths;
                    }
                }
                catch (Exception ex)
                {
                    // The error is logged, and a fresh empty dictionary replaces any paths
                    // collected before the failure.
                    Logger.ExceptionLogging(ex);
                    return new Dictionary<ViewType, string>();
                }
            })) as Dictionary<ViewType, string>;
        }

        /// <summary>
        /// Gets the path in virtual view.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="targetMachine">The target machine.</param>
        /// <returns></returns>
        private string GetFullPathInVirtualView(Transaction session, Machine targetMachine)
        {
            // All three DAOs come from the caller's session, so this lookup shares
            // GetMachineViewPath's transaction instead of opening a new one.
            ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
            ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
            ConfigurationManagement.Dao.PhysicalGroup groupDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            string virtualPath = "";
            //Get Physical Machine
            if (targetMachine == null)
            {
                return virtualPath;
            }
            ZenvoNor.Model.Machine vmServer = null;
            //If Template
            if ((targetMachine.Type & MachineType.VM_SERVER_TEMPLATE) == MachineType.VM_SERVER_TEMPLATE)
            {
                // A VM server template is its own anchor, and the path tail is just its name. Any
                // other machine is placed under the machine hosting the manager that GetVMServer
                // returns, giving host/machine. A missing manager or host machine yields an empty
                // string.
                vmServer = targetMachine;
                virtualPath = vmServer.Name;
            }
            else
            {
                ZenvoNor.Model.Manager manager = managerDao.GetVMServer(targetMachine);
                if (manager == null)
                {
                    return "";
                }
                vmServer = machineDao.Read(manager.InstalledMachineId);
                if (vmServer == null)
                {
                    return "";
                }
                virtualPath = vmServer.Name + "/" + targetMachine.Name;
            }
            if (vmServer == null)
            {
                return "";
            }
            Manager virtualCenter = null;
            PhysicalGroup datacenter = null;
            //Get Manager's Path
            foreach (PhysicalGroup pGroup in groupDao.Enumerate(vmServer, PhysicalGroupType.VIRTUAL_VIEW))
            {
                // Across all virtual-view groups of the anchor, the first manager found is kept
                // until a VCENTER manager appears, and each later VCENTER manager replaces it, so
                // the last VCENTER manager and its group win. Example: group D1 with manager M1 of
                // another type, then D2 with V1 of type VCENTER, gives V1 in D2.
                foreach (Manager manager in managerDao.Enumerate(pGroup))
                {
                    //If not find vcenter,at first is setteded 
                    //or Virtual Center is "managerType" == ManagerType.VCENTER
                    if (virtualCenter == null || manager.Type == ManagerType.VCENTER)
                    {
                        virtualCenter = manager;
                        datacenter = pGroup;
                    }
                }
            }
            if (virtualCenter == null || datacenter == null)
            {
                return "";
            }
            // The result has the form virtual:/manager/datacenter/host/machine, or
            // virtual:/manager/datacenter/template for a template; a null or empty datacenter name
            // is shown as Default Name.
            virtualPath = "virtual:/" + GetManagerNameInternal(virtualCenter) + "/" +
                (String.IsNullOrEmpty(datacenter.Name) ? "Default Name" : datacenter.Name) +// if null than default name
                "/" + virtualPath;
            return virtualPath;
        }

        /// <summary>
        /// Gets the full path in resource view.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="targetMachine">The target machine.</param>
        /// <returns></returns>
        private string GetFullPathInResourceView(Transaction session, Machine targetMachine)
        {
            ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
            ConfigurationManagement.Dao.PhysicalGroup groupDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();

            //Get Physical Machine
            if (targetMachine == null)
            {
                return "";
            }

            // The display name comes from MachineUtility rather than the Name property that the
            // virtual and group views use.
            string machineName = MachineUtility.GetMachineName(targetMachine);
            ZenvoNor.Model.PhysicalGroup parentGroup = null;
            //Load Resource Group
            foreach (ZenvoNor.Model.PhysicalGroup model in groupDao.Enumerate(targetMachine))
            {
                // Only the first group of resource-view or chassis type counts; any other group
                // types the machine belongs to are skipped.
                if (model.Type.Equals(PhysicalGroupType.RESOURCE_VIEW) || model.Type.Equals(PhysicalGroupType.CHASSIS))
                {
                    parentGroup = model;
                    break;
                }
            }
            if (parentGroup == null || parentGroup.NodeType == NodeType.LOCATION)
            {
                // With no such group, or when that group is a location node, the path is only the
                // view prefix and the machine name. Example: machine M directly under a location
                // gives ResourceViewStr followed by /M.
                return ResourceViewStr + "/" + machineName;
            }
            // Otherwise the tail is the group's own name plus the machine name, and GetGrouppath
            // prepends the names of the groups above it.
            return ResourceViewStr + GetGrouppath(session, parentGroup, string.Format("/{0}/{1}", parentGroup.Name, machineName));
        }

        /// <summary>
        /// Walks up resource-view parents one level per call, prepending each parent's name to
        /// path. It returns when a group has no such parent or its parent is a location node, whose
        /// name is left out. Only the first parent returned is followed, since both loop branches
        /// break. Example: M in B, B under A, A under a location: /B/M becomes /A/B/M, then the
        /// walk stops.
        /// </summary>
        private string GetGrouppath(Transaction session, PhysicalGroup group, string path)
        {
            ConfigurationManagement.Dao.PhysicalGroup groupDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
            foreach (PhysicalGroup childGrp in groupDao.Enumerate(group, PhysicalGroupType.RESOURCE_VIEW, Dependency.Parent))
            {
                if (childGrp.NodeType == NodeType.LOCATION)
                {
                    break;
                }
                // Each recursive call receives the path already extended with this parent's name,
                // and its result becomes the final value returned up the chain.
                path = GetGrouppath(session, childGrp, string.Format("/{0}{1}", childGrp.Name, path));
                break;
            }
            return path;
        }

        /// <summary>
        /// Fulls the name of the path in group view.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="targetMachine">The target machine.</param>
        /// <returns></returns>
        private string GetFullPathInGroupView(Transaction session, Machine targetMachine)
        {
            ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ConfigurationManagement.Dao.Machine>();
            ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();

            //Get Physical Machine
            if (targetMachine == null)
            {
                return "";
            }
            // The running group itself is not shown; the group-view path ends at its parent group,
            // and a missing running group or parent gives an empty string.
            ZenvoNor.Model.ServerGroup zeroGroup = serverGroupDao.GetRunning(targetMachine);
            if (zeroGroup == null)
            {
                return "";
            }
            // Example: a machine running in child group G of cluster C gives OperatingViewStr
            // followed by C's full path, not G's.
            ZenvoNor.Model.ServerGroup group = serverGroupDao.Read(zeroGroup.ParentGroupId);
            if (group == null)
            {
                return "";
            }
            // Backslashes from GetFullPath become forward slashes, and each non-overlapping //
            // pair then becomes /, so a prefix ending in / joined to a path starting with / leaves
            // a single slash.
            string path = OperatingViewStr + serverGroupDao.GetFullPath(group).Replace("\\", "/");
            return path.Replace("//", "/");
        }
        #endregion
        #region CheckPassword
        /// <summary>
        /// Checks the password.
        /// </summary>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="targetId">The target id.</param>
        /// <param name="oldPassword">The old password.</param>
        /// <returns></returns>
        /// <example>
        /// UC$031202_001
        /// UC$031202_002
        /// UC$031202_003
        /// UC$031202_004
        /// UC$031202_005
        /// UC$031202_006
        /// UC$031202_007
        /// UC$031202_008
        /// UC$031202_009
        /// UC$031202_010
        /// UC$031202_011
        /// UC$031202_012
        /// </example>
        public bool CheckPassword(ElementType modelType, Guid targetId, string oldPassword)
        {
            // The command result is unboxed to bool; every path through the lambda that does not
            // throw returns a bool.
            return (bool)this.TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // This pre-check and the switch below accept the manager type;
                // any other element type ends in the not-used exception.
                if ((modelType != ElementType.Manager) &&
                  (modelType != ElementType.Manager) &&
                  (modelType != ElementType.Manager) &&
                  (modelType != ElementType.Manager))
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "Type"));
                }
                // An empty target is reported with the not-found message, unlike the not-used
                // message raised for an unsupported element type.
                if (targetId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotFound, "target"));
                }
                bool isOK = false;
                //Switch By Type
                switch (modelType)
                {
                    //Manager
                    case ElementType.Manager:
                        isOK = this.CheckManagerPassword(targetId, oldPassword);
                        break;
                    default:
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageSpecifyNotUsed, "Type"));
                }
                return isOK;
            }));
        }

        /// <summary>
        /// Returns whether the given password matches the manager's stored one. Example: stored
        /// empty and given null or empty gives true; stored empty and given any text gives false;
        /// otherwise the decoded stored value must equal the given string exactly, case included.
        /// </summary>
        internal bool CheckManagerPassword(Guid targetId, string oldPassword)
        {
            #region Authentication

            // This check opens its own transaction and does not share one with its caller.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.Manager dao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                ZenvoNor.Model.Manager model = dao.Read(targetId);
                // This two-argument ArgumentException takes the resource text as the message and
                // manager as the parameter name.
                if (model == null)
                    throw new ArgumentException(Resource.ArgumentExceptionMessageSpecifyNotUsed, "manager");
                //If Model Password is not entered
                if (string.IsNullOrEmpty(model.Password))
                {
                    //If Entered Password is not entered, OK
                    if (string.IsNullOrEmpty(oldPassword))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                // The comparison is ordinal string inequality on the decoded stored value, so a
                // null oldPassword against a non-empty stored password returns false.
                if (Pvm.Encoding.Decode(model.Password) != oldPassword)
                {
                    return false;
                }
            }
            #endregion

            return true;
        }
        #endregion
        #region GetGroupConfigInfoByGroupId
        /// <summary>
        /// Gets the group config info by group id.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns></returns>
        ///  <example>
        /// UC$031202_001
        /// </example>
        public GroupConfigInfo GetGroupConfigInfoByGroupId(Guid groupId)
        {
            return this.TryInvokeUsers(new ModifyCommand(() =>
            {
                if (groupId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                }
                GroupConfigInfo model = new GroupConfigInfo();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    #region DAO

                    // Get Dao
                    ConfigurationManagement.Dao.ServerGroup groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                    ConfigurationManagement.Dao.Policy policyDao = session.GetDao<ConfigurationManagement.Dao.Policy>();
                    ConfigurationManagement.Dao.Scenario scenarioDao = session.GetDao<ConfigurationManagement.Dao.Scenario>();
                    ConfigurationManagement.Dao.Network networkDao = session.GetDao<ConfigurationManagement.Dao.Network>();
                    ConfigurationManagement.Dao.DeviceVlan deviceNetworkDao = session.GetDao<ConfigurationManagement.Dao.DeviceVlan>();
                    ConfigurationManagement.Dao.LoadBalancerGroup lbGroupDae = session.GetDao<ConfigurationManagement.Dao.LoadBalancerGroup>();
                    ConfigurationManagement.Dao.CustomProfile profileDao = session.GetDao<ConfigurationManagement.Dao.CustomProfile>();
                    ConfigurationManagement.Dao.DiskPartition diskPartitionDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();

                    #endregion

                    #region GET Condition

                    // Only a cluster group is accepted; a missing group and a group of any other
                    // type raise the same exception.
                    ZenvoNor.Model.ServerGroup firstModel = groupDao.Read(groupId);
                    //If Group Data is null
                    if (firstModel == null || firstModel.Type != ServerGroupType.CLUSTER_GROUP)
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));

                    model.Name = firstModel.Name;
                    // The summary takes its Type from the first child group returned, or 0 when
                    // the cluster has no children; the other children's types are not examined.
                    List<ServerGroup> zeroGroupL = new List<ServerGroup>(groupDao.Enumerate(firstModel));
                    if (zeroGroupL == null || zeroGroupL.Count == 0)
                    {
                        model.Type = 0;
                    }
                    else
                    {
                        model.Type = zeroGroupL[0].Type;
                    }
                    // The default password itself is never copied; when the custom profile has
                    // one, only a fixed mask is set, otherwise Password is left as GroupConfigInfo
                    // starts it.
                    CustomProfile profile = profileDao.GetCustomProfile(firstModel);
                    if (profile != null && profile.OsCustomSetting != null && !string.IsNullOrEmpty(profile.OsCustomSetting.DefaultPassword))
                    {
                        model.Password = "*****";
                    }
                    model.VmsLicenseMode = firstModel.VmsLicenseMode;

                    // GET Policy
                    foreach (Policy policy in policyDao.Enumerate(firstModel))
                    {
                        // Each info dictionary is keyed by identifier, so a duplicate returned by
                        // the DAO keeps the first name seen instead of making Add throw.
                        if (!model.PolicyInfo.ContainsKey(policy.Identifier))
                        {
                            model.PolicyInfo.Add(policy.Identifier, policy.Name);
                        }
                    }
                    // GET Scenario
                    foreach (Model.Scenario scenario in scenarioDao.Enumerate(firstModel, ScenarioPoint.Release))
                    {
                        // Only scenarios at the Release point are listed as software.
                        if (!model.SoftwareInfo.ContainsKey(scenario.Identifier))
                        {
                            model.SoftwareInfo.Add(scenario.Identifier, scenario.Name);
                        }
                    }
                    // GET Network
                    foreach (ZenvoNor.Model.Network network in networkDao.Enumerate(firstModel))
                    {
                        if (!model.VlanInfo.ContainsKey(network.Identifier))
                        {
                            model.VlanInfo.Add(network.Identifier, network.Name);
                        }
                    }
                    // GET LoadbalancerGroup
                    foreach (ZenvoNor.Model.LoadBalancerGroup lbGroup in lbGroupDae.Enumerate(firstModel))
                    {
                        if (!model.LBInfo.ContainsKey(lbGroup.Identifier))
                        {
                            model.LBInfo.Add(lbGroup.Identifier, lbGroup.Name);
                        }
                    }

                    #region Resource pool
                    // Description is only overwritten when non-empty, so an empty group
                    // description leaves the model's starting value.
                    if (!string.IsNullOrEmpty(firstModel.Description))
                    {
                        model.Description = firstModel.Description;
                    }
                    // The resource-pool summary is built by GetResourcePoolInfo in the same
                    // session.
                    model.ResourcePoolInfo = GetResourcePoolInfo(session, firstModel);
                    #endregion

                    string optimizedStartupName = string.Empty;
                    // An explicit OptimizedStartup value of exactly Enabled or Disabled decides
                    // the label. Any other value, or a missing key, falls back to
                    // IsSetOptimizedStartup, which can also supply a name. Example: Enabled gives
                    // ON; a lower-case enabled, or no key, gives ON (name) when the check succeeds
                    // and OFF otherwise.
                    if (firstModel.ExtendedParameters.ContainsKey("OptimizedStartup"))
                    {
                        if (firstModel.ExtendedParameters["OptimizedStartup"] == "Enabled")
                        {
                            model.OptimizedStartupInfo = "ON";
                        }                            
                        else if (firstModel.ExtendedParameters["OptimizedStartup"] == "Disabled")
                        {
                            model.OptimizedStartupInfo = "OFF";
                        }
                        else if (IsSetOptimizedStartup(session, firstModel, ref optimizedStartupName))
                        {
                            model.OptimizedStartupInfo = "ON (" + optimizedStartupName + ")";
                        }
                        else
                        {
                            model.OptimizedStartupInfo = "OFF";
                        }
                    }
                    else if (IsSetOptimizedStartup(session, firstModel, ref optimizedStartupName))
                    {
                        model.OptimizedStartupInfo = "ON (" + optimizedStartupName + ")";
                    }
                    else
                    {
                        model.OptimizedStartupInfo = "OFF";
                    }

                    // A stored DPM manager address means ON with no name. Otherwise IsDPMManager
                    // decides, and its ON label uses optimizedStartupName as it stands after that
                    // call, since the same variable is passed by ref.
                    if (firstModel.DpmManagerIpAddress != null)
                    {
                        model.DPMRegisteredInfo = "ON";
                    }
                    else if (IsDPMManager(session, firstModel, ref optimizedStartupName))
                    {
                        model.DPMRegisteredInfo = "ON (" + optimizedStartupName + ")";
                    }
                    else
                    {
                        model.DPMRegisteredInfo = "OFF";
                    }

                    // GET DiskPartition
                    List<DiskPartition> ldiskPartition = new List<DiskPartition>(diskPartitionDao.Enumerate(firstModel));
                    // Storage counts as established when at least one disk partition is defined
                    // for the cluster group.
                    if (ldiskPartition.Count > 0)
                    {
                        model.StorageConfigStatus = ConfigStatus.Established;
                    }
                    else
                    {
                        model.StorageConfigStatus = ConfigStatus.Unestablished;
                    }
                    #endregion
                }
                return model;
            })) as GroupConfigInfo;
        }
        #endregion

        #region EnumerateModelGroupConfigInfoByGroupId

        /// <summary>
        /// Enumerates the model group config info by group id.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns>
        /// ModelGroupConfigInfo[]
        /// </returns>
        /// <exception cref="System.ArgumentException">
        /// Empty Identifier specified or 
        /// However, if we not find the group
        /// </exception>
        /// <exception cref="System.ArgumentException" /> 
        /// <example>
        /// UC$031202_001
        /// </example>
        public ModelGroupConfigInfo[] EnumerateModelGroupConfigInfoByGroupId(Guid groupId)
        {
            // The same cluster check as GetGroupConfigInfoByGroupId applies, but the result
            // describes each child group separately instead of the cluster as a whole.
            return this.TryInvokeUsers(new ModifyCommand(() =>
            {
                if (groupId == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                }
                List<ModelGroupConfigInfo> models = new List<ModelGroupConfigInfo>();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    #region DAO

                    // Get Dao
                    ConfigurationManagement.Dao.ServerGroup groupDao = session.GetDao<ConfigurationManagement.Dao.ServerGroup>();
                    ConfigurationManagement.Dao.Policy policyDao = session.GetDao<ConfigurationManagement.Dao.Policy>();
                    ConfigurationManagement.Dao.Scenario scenarioDao = session.GetDao<ConfigurationManagement.Dao.Scenario>();
                    ConfigurationManagement.Dao.PhysicalGroup rGroupDao = session.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                    ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ConfigurationManagement.Dao.Manager>();
                    ConfigurationManagement.Dao.VirtualNetworkDefinition vnDao = session.GetDao<ConfigurationManagement.Dao.VirtualNetworkDefinition>();
                    ConfigurationManagement.Dao.DiskPartition diskPartitionDao = session.GetDao<ConfigurationManagement.Dao.DiskPartition>();

                    #endregion

                    #region GET Condition

                    ZenvoNor.Model.ServerGroup firstModel = groupDao.Read(groupId);
                    //If Group Data is null
                    if (firstModel == null || firstModel.Type != ServerGroupType.CLUSTER_GROUP)
                    {
                        throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "groupIdentifier"));
                    }

                    // One ModelGroupConfigInfo is built per direct child of the cluster, in
                    // enumeration order. The cluster itself gets no entry, so a cluster with no
                    // children yields an empty array.
                    foreach (ZenvoNor.Model.ServerGroup secondModel in groupDao.Enumerate(firstModel))
                    {
                        ModelGroupConfigInfo model = new ModelGroupConfigInfo();
                        model.Identifier = secondModel.Identifier;
                        model.Name = secondModel.Name;
                        model.Type = secondModel.Type;
                        model.SubType = secondModel.SubType;

                        // GET Policy
                        foreach (Policy policy in policyDao.Enumerate(secondModel))
                        {
                            if (!model.PolicyInfo.ContainsKey(policy.Identifier))
                            {
                                model.PolicyInfo.Add(policy.Identifier, policy.Name);
                            }
                        }
                        // GET Scenario
                        List<Model.Scenario> smodel = new List<Model.Scenario>(scenarioDao.Enumerate(secondModel, ScenarioPoint.Release));
                        // Software counts as established when at least one Release-point scenario
                        // exists; unlike the cluster summary, the scenario names are not copied.
                        if (smodel != null && smodel.Count > 0)
                        {
                            model.SoftwareConfigStatus = ConfigStatus.Established;
                        }
                        else
                        {
                            model.SoftwareConfigStatus = ConfigStatus.Unestablished;
                        }


                        // GET DiskPartition
                        List<DiskPartition> ldiskPartition = new List<DiskPartition>(diskPartitionDao.Enumerate(secondModel));
                        if (ldiskPartition.Count > 0)
                        {
                            model.StorageConfigStatus = ConfigStatus.Established;
                        }
                        else
                        {
                            model.StorageConfigStatus = ConfigStatus.Unestablished;
                        }

                        // Job groups are returned with only identity, policies, software status
                        // and storage status; the VM-related fields set below keep their starting
                        // values.
                        if (secondModel.Type == ServerGroupType.JOB_GROUP)
                        {
                            models.Add(model);
                            continue;
                        }

                        //Check Virtual Machine Optimization Option
                        if (secondModel.ExtendedParameters.ContainsKey("VMOptimizationIsAvailable")
                            && secondModel.ExtendedParameters["VMOptimizationIsAvailable"] == Boolean.TrueString)
                        {
                            // Only the exact string Boolean.TrueString turns this on; any other
                            // value leaves IsVMOptimization untouched.
                            model.IsVMOptimization = true;
                        }

                        //GET ResourceGroup
                        ZenvoNor.Model.PhysicalGroup rGroup = rGroupDao.Read(secondModel.ResourceGroupId);
                        if (rGroup != null)
                        {
                            foreach (Manager manager in managerDao.Enumerate(rGroup))
                            {
                                // Because the key is the resource group's identifier, only the
                                // first manager enumerated contributes, giving manager/group as
                                // the data center label; later managers of the same group are
                                // skipped.
                                if (!model.DataCenterInfo.ContainsKey(rGroup.Identifier))
                                {
                                    string virtualCenterName = GetManagerNameInternal(manager);
                                    model.DataCenterInfo.Add(rGroup.Identifier, virtualCenterName + "/" + rGroup.Name);
                                }
                            }
                        }

                        // Service start-and-stop clusters stop after the data center info, without
                        // template, pool or startup fields.
                        if (secondModel.Type == ServerGroupType.SERVICE_START_AND_STOP_CLUSTER)
                        {
                            models.Add(model);
                            continue;
                        }
                        //GET VmServerTemplate
                        ZenvoNor.Model.ServerGroup serverGroupTemplateParent = groupDao.Read(secondModel.ResourceGroupId);
                        // The resource group identifier is looked up again, this time through the
                        // server group DAO, and is recorded as a template entry only when a server
                        // group with that identifier exists.
                        if (serverGroupTemplateParent != null && !model.VMSModelInfo.ContainsKey(serverGroupTemplateParent.Identifier))
                        {
                            model.VMSModelInfo.Add(serverGroupTemplateParent.Identifier, serverGroupTemplateParent.Name);
                        }
                        #region Resource pool
                        model.ResourcePoolInfo = GetResourcePoolInfo(session, secondModel);
                        #endregion

                        #region Optimized startup flag
                        string vmServerName = string.Empty;
                        // The rule matches the cluster summary: exactly Enabled or Disabled
                        // decides, and anything else falls back to IsSetOptimizedStartup.
                        if (secondModel.ExtendedParameters.ContainsKey("OptimizedStartup"))
                        {
                            if (secondModel.ExtendedParameters["OptimizedStartup"] == "Enabled")
                            {
                                model.IsOptimizedStartup = true;
                            }
                            else if (secondModel.ExtendedParameters["OptimizedStartup"] == "Disabled")
                            {
                                model.IsOptimizedStartup = false;
                            }
                            else
                            {
                                model.IsOptimizedStartup = IsSetOptimizedStartup(session, secondModel, ref vmServerName);
                            }
                        }
                        else
                        {
                            model.IsOptimizedStartup = IsSetOptimizedStartup(session, secondModel, ref vmServerName);
                        }
                        // A stored DPM manager address is enough to mark the group as registered;
                        // otherwise IsDPMManager decides.
                        if (secondModel.DpmManagerIpAddress != null)
                        {
                            model.IsDPMRegistered = true;
                        }
                        else
                        {
                            model.IsDPMRegistered = IsDPMManager(session, secondModel, ref vmServerName);
                        }
                        #endregion
                        models.Add(model);
                        #endregion
                    }
                }
                // The array order follows the enumeration order of the cluster's child groups.
                return models.ToArray();
            })) as ModelGroupConfigInfo[];
        }
        #endregion
    }
}
