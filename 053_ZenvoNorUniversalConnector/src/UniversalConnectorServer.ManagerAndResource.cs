/*
 * Serves manager lookups and physical-group (resource) maintenance. Every public method puts its
 * work in a delegate passed to TryInvokeUsers for reads or TryInvokeAdministrators for changes,
 * then casts the delegate's object result back to its return type. Data comes either from static
 * ZenvoNor.DataAccess helpers or from DAOs taken from one Cmdb transaction, and manager passwords
 * go through UserManagement.ReplacePassword before they are returned. Create, update and delete
 * validate identifiers and names, reject sibling names that differ only in case, commit the
 * session, and in most cases then write an operation log entry from the event stored for the
 * current thread. Datacenter groups take their own paths: SetDataCenter for renames, machine
 * registration for status changes, and DeleteDataCenter for deletion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using System.IO;
using System.ComponentModel.DataAnnotations;
using System.IO.Pipes;

namespace ZenvoNor.UniversalConnector
{
    using Manager = ZenvoNor.Model.Manager;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using MachineDao = ZenvoNor.ConfigurationManagement.Dao.Machine;
    using ManagerDao = ZenvoNor.ConfigurationManagement.Dao.Manager;
    using PhysicalGroupDao = ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup;
    using Machine = ZenvoNor.Model.Machine;
    public partial class UniversalConnectorServer : IUniversalConnectorServer, IDisposable
    {
        #region Manager class


        #region Get Method

        /// <summary>
        /// Enumerates the Manager by Type.
        /// </summary>
        /// <param name="managerType">The Manager type.</param>
        /// <returns>ManagerCollection Instance.</returns>
        public ManagerCollection EnumerateManagerByType(ManagerType managerType)
        {
            // The delegate returns object and the result is cast with as, so anything other than a
            // ManagerCollection, including null, reaches the caller as null.
            return TryInvokeUsers(delegate
            {
                Logger.DebugLogging(DLevel.Information, "Manager Type : " + managerType);

                // ManagerType.None is treated as a missing argument and rejected with
                // ArgumentNullException, even though the parameter is an enum value rather than a
                // reference.
                if (managerType == ManagerType.None)
                {
                    throw new ArgumentNullException(nameof(managerType));
                }

                ManagerCollection managers = ZenvoNor.DataAccess.Manager.Enumerate(managerType);
                // Every manager's password is passed through UserManagement.ReplacePassword before
                // the collection is logged or returned, so neither the debug log nor the caller
                // receives the value as it was read.
                foreach (var temp in managers)
                {
                    temp.Password = UserManagement.ReplacePassword(temp.Password);
                }

                Logger.ManagerCollectionLogging(managers);

                return managers;
            }) as ManagerCollection;
        }

        /// <summary>
        /// Enumerates the Manager by machine identifier.
        /// </summary>
        /// <param name="machineIdentifier">The machine identifier.</param>
        /// <returns>ManagerCollection Instance</returns>
        public ManagerCollection EnumerateManagerByMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                Logger.DebugLogging(DLevel.Information, "Machine Identifier : " + machineIdentifier);

                // An empty Guid is rejected before any database read is made.
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException(nameof(machineIdentifier));
                }

                // The machine object is read first and the managers are then enumerated for that
                // object; the result of Read goes straight into Manager.Enumerate without a
                // separate check.
                var machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);
                var result = ZenvoNor.DataAccess.Manager.Enumerate(machine);
                foreach (var temp in result)
                {
                    temp.Password = UserManagement.ReplacePassword(temp.Password);
                }

                Logger.ManagerCollectionLogging(result);

                return result;
            }) as ManagerCollection;
        }

        /// <summary>
        /// The method to get VMS management information by child machine ID
        /// </summary>
        /// <param name="vmServerMachineIdentifier">The machine ID of the VM to be referred</param>
        /// <returns>Management information Instance</returns>
        public Manager GetVMServerManagerByVmsMachineId(Guid vmServerMachineIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                if (vmServerMachineIdentifier == Guid.Empty)
                {
                    throw new ArgumentNullException("machineIdentifier");
                }

                // Both DAOs come from the same transaction, so the machine read and the manager
                // lookup share one session; nothing is written, so Commit is never called.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    MachineDao machineDao = session.GetDao<MachineDao>();
                    ManagerDao managerDao = session.GetDao<ManagerDao>();

                    // Retrieve physical machine information from VM
                    Machine machine = machineDao.Read(vmServerMachineIdentifier);
                    // An unknown machine gives null rather than an exception, and the as-cast
                    // hands that null on to the caller.
                    if (machine == null)
                    {
                        return null;
                    }

                    // Retrieve management information from physical machine information
                    Manager vmsManager = managerDao.Find(machine);
                    // When Find returns no manager for the machine, the caller also receives null.
                    if (vmsManager == null)
                    {
                        return null;
                    }

                    // Only the single manager that was found has its password replaced before it
                    // is returned.
                    vmsManager.Password = UserManagement.ReplacePassword(vmsManager.Password);
                    return vmsManager;
                }
            }) as Manager;
        }

        /// <summary>
        /// Enumerates the Manager by Manager Identifier.
        /// </summary>
        /// <param name="managerIdentifier">The Manager Identifier.</param>
        /// <returns>Manager Instance.</returns>
        public ManagerCollection EnumerateManagerByManagerId(Guid managerIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                // This lookup has no empty-Guid check, so the identifier goes straight to
                // managerDao.Read.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ManagerDao managerDao = session.GetDao<ManagerDao>();

                    var manager = managerDao.Read(managerIdentifier);
                    // Results are copied into a new collection inside the using block, so the
                    // returned collection holds items that were read while the session was still
                    // open.
                    var result = new ManagerCollection();

                    // Enumerate receives the manager object read above, and each related manager
                    // has its password replaced as it is copied.
                    foreach (var temp in managerDao.Enumerate(manager))
                    {
                        temp.Password = UserManagement.ReplacePassword(temp.Password);
                        result.Add(temp);
                    }
                    return result;
                }
            }) as ManagerCollection;
        }

        #endregion

        #endregion

        /// <summary>
        /// Creates the resource.
        /// </summary>
        /// <param name="physicalGroup">The physicalGroup.</param>
        /// <param name="managerIdentifier">The managerIdentifier.</param>
        /// <param name="physicalGroupIdentifier">The physicalGroupIdentifier.</param>
        public void CreateResource(PhysicalGroup physicalGroup, Guid managerIdentifier, Guid physicalGroupIdentifier)
        {
            // The delegate returns true because the wrapper expects a result; this void method
            // discards it.
            TryInvokeAdministrators(delegate
            {
                Logger.DebugLogging(DLevel.Information, "Manager Identifier       : " + managerIdentifier);
                Logger.DebugLogging(DLevel.Information, "ResourceGroup Identifier : " + physicalGroupIdentifier);
                // A null group is rejected here, before the name check below dereferences it.
                if (physicalGroup == null)
                {
                    throw new ArgumentNullException("physicalGroup");
                }

                // check Group Name
                if (!Utility.IsFreeString(physicalGroup.Name, Utility.AllowedStringForGroup))
                {
                    // The name must pass Utility.IsFreeString against AllowedStringForGroup. The
                    // message is formatted with the invariant culture and contains the rejected
                    // name.
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, physicalGroup.Name));
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();
                    IEnumerable<PhysicalGroup> physicalGroups = null;
                    PhysicalGroup treePhysicalGroup = null;
                    // An empty parent id creates the group at the top level. The top machine group
                    // becomes the parent, and the top-level groups are the siblings checked for a
                    // name clash. Otherwise the parent is read by id, and the groups that
                    // Enumerate returns for it are the siblings.
                    if (physicalGroupIdentifier == Guid.Empty)
                    {
                        treePhysicalGroup = GetMachineGroupTop(session);
                        physicalGroups = EnumerateMachineGroupTop(session);
                    }
                    else
                    {
                        // get the parent group.
                        treePhysicalGroup = physicalGroupDao.Read(physicalGroupIdentifier);
                        physicalGroups = physicalGroupDao.Enumerate(treePhysicalGroup);
                    }

                    // check duplication of node name.
                    foreach (var physicalGroupElement in physicalGroups)
                    {
                        // The group's own identifier is skipped, so it never clashes with itself.
                        if (physicalGroupElement.Identifier != physicalGroup.Identifier)
                        {
                            // Both names are upper-cased before CompareTo, which makes the check
                            // ignore case. For example, "Rack1" against an existing "RACK1" gives
                            // "RACK1" on both sides, CompareTo returns 0, and
                            // ExecuteExceptionNotUnique is thrown.
                            if (physicalGroupElement.Name.ToUpper().CompareTo(physicalGroup.Name.ToUpper()) == 0)
                            {
                                throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                            }
                        }
                    }

                    // add physical group
                    physicalGroup.ManagedStatus = ManagedStatus.Managed;
                    // ManagedStatus and NodeCapability are set to fixed values, overriding
                    // whatever the caller sent in these fields.
                    physicalGroup.NodeCapability = NodeCapability.PatchApply;
                    // Create runs before Connect, so the group exists in the session before it is
                    // linked to its parent.
                    physicalGroupDao.Create(physicalGroup);

                    // When no parent group is available, the link step is skipped. Connect takes a
                    // collection, so the single new group is wrapped in one.
                    if (treePhysicalGroup != null)
                    {
                        // connect between physical group of parent's and self's.
                        var tempPhysicalGroups = new PhysicalGroupCollection();
                        tempPhysicalGroups.Add(physicalGroup);
                        physicalGroupDao.Connect(treePhysicalGroup, tempPhysicalGroups);
                    }

                    // commit db.
                    session.Commit();
                }

                //operation log
                UniversalConnectorEvent connectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The log entry uses the event stored in activeEventList under the current managed
                // thread id. It is written only after the commit, so a create that throws earlier
                // logs nothing.
                ManagementLog.InformationLog(connectorEvent.ID, EventHistoryLevel.Middle, ActionLog.GetMessageWithTarget(connectorEvent.EventHistory, ActionLog.GetGroupTypeString(physicalGroup), physicalGroup.Name, Resource.ActionAdd));
                return true;
            });
        }

        /// <summary>
        /// Updates the resource.
        /// </summary>
        /// <param name="physicalGroup">The physicalGroup.</param>
        /// <param name="managerIdentifier">The managerIdentifier.</param>
        /// <param name="physicalGroupIdentifier">The physicalGroupIdentifier.</param>
        [API(Outline = "SetDataCenter")]
        public void UpdateResource(PhysicalGroup physicalGroup, Guid managerIdentifier, Guid physicalGroupIdentifier)
        {
              // Same validation and sibling-name check as creation. The stored record is then
              // updated inside a reservation, with an extra machine-registration path for
              // datacenters whose managed status changes.
              TryInvokeAdministrators(delegate
            {
                Logger.DebugLogging(DLevel.Information, "Manager Identifier       : " + managerIdentifier);
                Logger.DebugLogging(DLevel.Information, "ResourceGroup Identifier : " + physicalGroupIdentifier);
                if (physicalGroup == null)
                {
                    // Unlike CreateResource, a null group raises ArgumentException. The parameter
                    // name is formatted into the message using the current culture.
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "physicalGroup"));
                }

                // check Group Name
                if (!Utility.IsFreeString(physicalGroup.Name, Utility.AllowedStringForGroup))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, physicalGroup.Name));
                }

                // ManagedStatus.None is rejected because the caller's status may be copied onto
                // the stored record further down.
                if (physicalGroup.ManagedStatus == ManagedStatus.None)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "managementStatus"));
                }

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();
                    IEnumerable<PhysicalGroup> physicalGroups = null;
                    PhysicalGroup treePhysicalGroup = null;
                    // With an empty parent id, only the top-level groups are checked for name
                    // clashes and no parent is read, so treePhysicalGroup stays null.
                    if (physicalGroupIdentifier == Guid.Empty)
                    {
                        physicalGroups = EnumerateMachineGroupTop(session);
                    }
                    else
                    {
                        // get the parent group.
                        treePhysicalGroup = physicalGroupDao.Read(physicalGroupIdentifier);
                        physicalGroups = physicalGroupDao.Enumerate(treePhysicalGroup);
                    }

                    // check duplication of node name.
                    foreach (var physicalGroupElement in physicalGroups)
                    {
                        if (physicalGroupElement.Identifier != physicalGroup.Identifier)
                        {
                            if (physicalGroupElement.Name.ToUpper().CompareTo(physicalGroup.Name.ToUpper()) == 0)
                            {
                                throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                            }
                        }
                    }

                    // get the update group.
                    var updatePhysicalGroup = physicalGroupDao.Read(physicalGroup.Identifier);
                    // The stored group must exist. This first read supplies the old name and the
                    // old ManagedStatus that the steps below compare against.
                    if (updatePhysicalGroup == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "physicalGroup"));
                    }
                    //if physical group is datacenter then send notifigration of network
                    if (physicalGroup.Type == PhysicalGroupType.DataCenter & updatePhysicalGroup.Name != physicalGroup.Name)
                    {
                        // For a datacenter whose name differs, the new name is put on the stored
                        // copy and passed to SetDataCenter before the reservation is taken. The
                        // name assignment inside the reservation is skipped for datacenters, so
                        // this is where a datacenter rename happens.
                        updatePhysicalGroup.Name = physicalGroup.Name;
                        SetDataCenter(updatePhysicalGroup);
                    }

                    // isChanged records whether the status differs from the pre-reservation read.
                    // Together with the group type, it decides later between a plain commit and
                    // registering or unregistering machines.
                    bool isChanged = false;
                    if (physicalGroup.ManagedStatus != updatePhysicalGroup.ManagedStatus)
                    {
                        isChanged = true;
                    }

                    // The reservation covers the re-read, the update and any machine registration,
                    // and is released when this using block ends.
                    using (new ReserveResource(physicalGroup))
                    {
                        // Read agin before update, for not use older updated time value.
                        updatePhysicalGroup = physicalGroupDao.Read(physicalGroup.Identifier);
                        // The group can disappear between the first read and the reservation, so
                        // the existence check is repeated on the fresh copy.
                        if (updatePhysicalGroup == null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "physicalGroup"));
                        }

                        // Description is always overwritten with the caller's value, whatever that
                        // value is.
                        updatePhysicalGroup.Description = physicalGroup.Description;

                        // Name is copied only for non-datacenter groups, because datacenter
                        // renames already went through SetDataCenter above.
                        if (physicalGroup.Type != PhysicalGroupType.DataCenter)
                        {
                            updatePhysicalGroup.Name = physicalGroup.Name;
                        }
                        // Comparing against the re-read record means the status is written only if
                        // it still differs once the reservation is held.
                        if (physicalGroup.ManagedStatus != updatePhysicalGroup.ManagedStatus)
                        {
                            updatePhysicalGroup.ManagedStatus = physicalGroup.ManagedStatus;
                        }

                        // commit db.
                        physicalGroupDao.Update(updatePhysicalGroup);

                        // A plain commit happens for every non-datacenter group and for a
                        // datacenter whose status is unchanged. For example, renaming a datacenter
                        // that stays Managed takes this branch, while switching a datacenter away
                        // from Managed takes the else branch.
                        if (physicalGroup.Type != PhysicalGroupType.DataCenter || !isChanged)
                        {
                            session.Commit();
                        }
                        else
                        {
                            MachineDao machineDao = session.GetDao<MachineDao>();
                            MachineDao childMachineDao = session.GetDao<MachineDao>();
                            List<Machine> machines = new List<Machine>();
                            // Every machine directly in the group must have a manager, or the
                            // update fails with a "vmsManager" argument error. Each machine is
                            // added to the list, followed by the machines enumerated under its
                            // manager; for example, two hosts with three child machines each give
                            // a list of eight.
                            foreach (Machine machine in machineDao.Enumerate(physicalGroup))
                            {
                                ManagerDao managerDao = session.GetDao<ManagerDao>();
                                Manager manager = managerDao.Find(machine);
                                if (manager == null)
                                {
                                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessage, "vmsManager"));
                                }
                                machines.Add(machine);

                                foreach (Machine childMachine in childMachineDao.Enumerate(manager))
                                {
                                    machines.Add(childMachine);
                                }
                            }

                            // An empty list leaves nothing to register or unregister, so the
                            // update is committed and the delegate returns true at once.
                            if (machines == null || machines.Count <= 0)
                            {
                                session.Commit();
                                return true;
                            }

                            // The collected machines go to RegisterMachines with an empty Guid
                            // when the new status is Managed, and to UnRegisterMachines otherwise.
                            // The session is passed in, and this method calls no Commit on this
                            // path.
                            if (physicalGroup.ManagedStatus == ManagedStatus.Managed)
                            {
                                //group managed is true then register machine in CMDB of this group.

                                RegisterMachines(session, Guid.Empty, machines);
                            }
                            else
                            {
                                //group managed is false then remove machine from CMDB of this group.
                                UnRegisterMachines(session, machines);
                            }
                        }
                    }

                }
                // Datacenter updates write no operation log entry here; other group types log an
                // update against the current thread's event.
                if (physicalGroup.Type != PhysicalGroupType.DataCenter)
                {
                    //operation log
                    UniversalConnectorEvent connectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                    ManagementLog.InformationLog(connectorEvent.ID, EventHistoryLevel.Middle, ActionLog.GetMessageWithTarget(connectorEvent.EventHistory, ActionLog.GetGroupTypeString(physicalGroup), physicalGroup.Name, Resource.ActionUpdate));
                }
                return true;
            });
        }

        /// <summary>
        /// Deletes the resource.
        /// </summary>
        /// <param name="physicalGroupIdentifier">The physicalGroupIdentifier.</param>
        [API(Outline = "DeleteDataCenter")]
        public void DeleteResource(Guid physicalGroupIdentifier)
        {
            TryInvokeAdministrators(delegate
            {
                // An empty identifier and an unknown group both produce the same argument error
                // naming physicalGroupIdentifier; a null format provider makes string.Format use
                // the current culture.
                if (physicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }

                var physicalGroup = ZenvoNor.DataAccess.PhysicalGroup.Read(physicalGroupIdentifier);
                if (physicalGroup == null)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }

                // Datacenters are handed entirely to DeleteDataCenter and return before the
                // reservation, the transaction and the operation log below.
                if (physicalGroup.Type == PhysicalGroupType.DataCenter)
                {
                    DeleteDataCenter(physicalGroup);
                    return true;
                }
                // The reservation is taken before the transaction opens and is held until after
                // the commit.
                using (new ReserveResource(physicalGroup))
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();
                        MachineDao machineDao = session.GetDao<MachineDao>();

                        // check the child-node of physical group
                        foreach (var temp in physicalGroupDao.Enumerate(physicalGroup))
                        {
                            // The loop body always throws, so the loop works as an emptiness test:
                            // any group that Enumerate returns for this group blocks deletion.
                            throw new ArgumentException(string.Format(null, Resource.ExecuteExceptionIsChildNode, physicalGroup.Name));
                        }
                        foreach (var temp1 in machineDao.Enumerate(physicalGroup))
                        {
                            // In the same way, any machine in the group blocks deletion, so only
                            // an empty group reaches Delete.
                            throw new ArgumentException(string.Format(null, Resource.ExecuteExceptionIsChildNode, physicalGroup.Name));
                        }

                        // Delete and Commit run only after both checks pass; the log entry is
                        // written afterwards, outside the reservation.
                        physicalGroupDao.Delete(physicalGroup);
                        session.Commit();
                    }
                }

                //operation log
                UniversalConnectorEvent connectorEvent = UniversalConnectorServer.activeEventList[Thread.CurrentThread.ManagedThreadId];
                ManagementLog.InformationLog(connectorEvent.ID, EventHistoryLevel.Middle, ActionLog.GetMessageWithTarget(connectorEvent.EventHistory, ActionLog.GetGroupTypeString(physicalGroup), physicalGroup.Name, Resource.ActionDelete));

                return true;
            });
        }


        /// <summary>
        /// Moves the resource.
        /// </summary>
        /// <param name="physicalGroupIdentifierList">The physicalGroupIdentifierList.</param>
        /// <param name="sourceParentPhysicalGroupIdentifier">Parent PhysicalGroupId of Move Source</param>
        /// <param name="destinationParentPhysicalGroupIdentifier">Parent PhysicalGroupId of Move Destination</param>
        public void MoveResource(Guid[] physicalGroupIdentifierList, Guid sourceParentPhysicalGroupIdentifier, Guid destinationParentPhysicalGroupIdentifier)
        {
            TryInvokeAdministrators(delegate
            {
                Logger.DebugLogging(DLevel.Information, "Source PhysicalGroup Identifier       : " + sourceParentPhysicalGroupIdentifier);
                Logger.DebugLogging(DLevel.Information, "Destination PhysicalGroup Identifier : " + destinationParentPhysicalGroupIdentifier);

                if (physicalGroupIdentifierList == null)
                {
                    // A null list and an empty list both raise the same argument error.
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifierList"));
                }

                if (physicalGroupIdentifierList.Length <= 0)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifierList"));
                }

                // Both parent ids must be non-empty, so groups cannot be moved to or from the top
                // level through this method.
                if (sourceParentPhysicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "sourceParentPhysicalGroupIdentifier"));
                }

                if (destinationParentPhysicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "destinationParentPhysicalGroupIdentifier"));
                }



                // create a parent of physical group.
                var parentPhysicalGroup = ZenvoNor.DataAccess.PhysicalGroup.Read(destinationParentPhysicalGroupIdentifier);

                // create a information of physical group.
                var physicalGroups = new PhysicalGroupCollection();
                // Each id is read on its own with the static DataAccess helper. These reads and
                // the link changes below are separate calls, not one Cmdb transaction.
                foreach (var phisicalGroupIdentifier in physicalGroupIdentifierList)
                {
                    Logger.DebugLogging(DLevel.Information, "PhysicalGroup Identifier       : " + phisicalGroupIdentifier);
                    var physicalGroup = ZenvoNor.DataAccess.PhysicalGroup.Read(phisicalGroupIdentifier);
                    physicalGroups.Add(physicalGroup);
                }

                // connect between physical group of parent's and self's.
                ZenvoNor.DataAccess.PhysicalGroup.Connect(parentPhysicalGroup, physicalGroups);

                // disconnect between physical group of parent's and self's.
                var sourcePhysicalGroup = ZenvoNor.DataAccess.PhysicalGroup.Read(sourceParentPhysicalGroupIdentifier);
                // Links to the destination parent are added before the links to the source parent
                // are removed, each in one call for the whole collection. No operation log entry
                // is written for moves.
                ZenvoNor.DataAccess.PhysicalGroup.Disconnect(sourcePhysicalGroup, physicalGroups);

                return true;
            });
        }

        /// <summary>
        /// Queries the resource.
        /// </summary>
        /// <param name="physicalGroupIdentifier">The physicalGroupIdentifier.</param>
        public PhysicalGroup QueryResource(Guid physicalGroupIdentifier)
        {
              return TryInvokeUsers(delegate
            {
                // An empty id is rejected. Otherwise the result of Read is returned as it is, so
                // an unknown id reaches the caller as null.
                if (physicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }

                var result = ZenvoNor.DataAccess.PhysicalGroup.Read(physicalGroupIdentifier);
                return result;
            }) as PhysicalGroup;
        }

        /// <summary>
        /// Enumerates the resource.
        /// </summary>
        /// <returns>PhysicalGroupCollection Instance</returns>
        public PhysicalGroupCollection EnumerateResource()
        {
            return TryInvokeUsers(delegate
            {
                // Returns every physical group with no filter applied.
                var result = ZenvoNor.DataAccess.PhysicalGroup.Enumerate();
                return result;
            }) as PhysicalGroupCollection;
        }

        /// <summary>
        /// Enumerates the root of resource.
        /// </summary>
        /// <returns>PhysicalGroupCollection Instance.</returns>
        public PhysicalGroupCollection EnumerateResourceTop()
        {
            return TryInvokeUsers(delegate
            {
                // Top-level nodes are used only for their Guid; each one is read again so the
                // caller gets full PhysicalGroup objects, in the order the nodes were enumerated.
                var temp = ZenvoNor.DataAccess.Node.EnumeratePhysicalGroupTop();
                var result = new PhysicalGroupCollection();
                foreach (var temp1 in temp)
                {
                    var dest = ZenvoNor.DataAccess.PhysicalGroup.Read(temp1.Guid);
                    result.Add(dest);
                }

                return result;
            }) as PhysicalGroupCollection;
        }


        /// <summary>
        /// Enumerates the resource by physicalGroup identifier.
        /// </summary>
        public PhysicalGroupCollection EnumerateResourceByPhysicalGroupId(Guid physicalGroupIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                if (physicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }
                var ret = new PhysicalGroupCollection();
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();
                    var baseGroup = physicalGroupDao.Read(physicalGroupIdentifier);
                    // Dependency.ChildOnly limits the result to child groups, and the items are
                    // copied out while the transaction is still open.
                    foreach (var temp in physicalGroupDao.Enumerate(baseGroup, Dependency.ChildOnly))
                    {
                        ret.Add(temp);
                    }
                }

                return ret;
            }) as PhysicalGroupCollection;
        }

        /// <summary>
        /// Enumerates the resource by machine identifier.
        /// </summary>
        public PhysicalGroupCollection EnumerateResourceByMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                var machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);

                var result = ZenvoNor.DataAccess.PhysicalGroup.Enumerate(machine);
                return result;
            }) as PhysicalGroupCollection;
        }

        /// <summary>
        /// Gets the parent of resource by physicalGroup identifier.
        /// </summary>
        public PhysicalGroup GetParentResourceByPhysicalGroupId(Guid physicalGroupIdentifier)
        {
            return TryInvokeUsers(delegate
            {
                if (physicalGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                }
                PhysicalGroup ret = null;
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();
                    var baseGroup = physicalGroupDao.Read(physicalGroupIdentifier);
                    // Only the first parent returned is used; the loop breaks after taking it.
                    foreach (var temp in physicalGroupDao.Enumerate(baseGroup, Dependency.ParentOnly))
                    {
                        ret = temp;
                        break;
                    }
                }
                //When Group has no node Ex DataCenter, NodeType is NullableNode
                if (ret == null || ret.NodeType == NodeType.NullableNode)
                {
                    // With no parent, or a parent whose NodeType is NullableNode, an empty
                    // PhysicalGroup is returned instead of null, so callers must inspect its
                    // fields rather than test for null.
                    return new PhysicalGroup();
                }
                return ret;
            }) as PhysicalGroup;
        }

        /// <summary>
        /// Gets the parent by physicalGroupId .
        /// </summary>
        private static PhysicalGroup GetParent(PhysicalGroup physicalGroup, ZenvoNor.ConfigurationManagement.Transaction session)
        {
            // Follows the same first-parent rule but returns null for a missing or NullableNode
            // parent. The caller supplies the session, and nothing here commits it.
            PhysicalGroupDao physicalGroupDao = session.GetDao<PhysicalGroupDao>();

            foreach (var tempPhysicalGroup in physicalGroupDao.Enumerate(physicalGroup, Dependency.ParentOnly))
            {
                //When Group has no node Ex DataCenter, NodeType is NullableNode
                if (tempPhysicalGroup.NodeType == NodeType.NullableNode)
                {
                    return null;
                }
                return tempPhysicalGroup;
            }

            return null;
        }

        /// <summary>
        /// move tree node.
        /// </summary>
        [RoleEffective]
        [API(Outline = "NotifyGroupConfigure")]
        public void MoveTreeNode(ViewType viewType, Guid targetIdentifier, Guid destinationIdentifier)
        {
            TryInvokeAdministrators(delegate
            {
                // Only the target must be non-empty; the destination id is passed on unchecked to
                // the view-specific move.
                if (targetIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "targetIdentifier"));
                }

                // if view type equal to group view.
                switch (viewType)
                {
                    // The group view first runs the API execution policy check on the target id,
                    // then delegates to MoveTreeNodeInGroupView.
                    case ViewType.GroupView:
                        // PolicyCheck : API call machine operation policy check.
                        RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid>() { targetIdentifier }, ElementType.ServerGroup | ElementType.ServerGroup,UserAccountType.Administrators, true);

                        MoveTreeNodeInGroupView(viewType, targetIdentifier, destinationIdentifier);
                        break;

                    case ViewType.ResourceView://when operated by Non Administrator is not allowed
                        // The resource view instead requires the logged-on user to have
                        // Administrators authority, and throws the no-permission ArgumentException
                        // otherwise.
                        var logonUser = UserManagement.GetLogOnUser();
                        if (logonUser.Authority != UserAccountType.Administrators)
                        {
                            throw new ArgumentException(Resource.ArgumentExceptionMessageNoPermission);
                        }
                        MoveTreeNodeInResourceView(viewType, targetIdentifier, destinationIdentifier);
                        break;

                    default:
                        // Any other view type is rejected, with "viewType" as the exception
                        // message.
                        throw new ArgumentException("viewType");
                }
                return true;
            });
        }
    }
}
