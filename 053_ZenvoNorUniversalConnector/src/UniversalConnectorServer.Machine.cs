/*
 * Answers machine queries for the connector server by wrapping each public method's work in a
 * delegate inside a ModifyCommand, passing it to TryInvokeUsers and casting the returned object to
 * the declared type. Inside each delegate, identifier arguments are checked against Guid.Empty
 * first. Data is then read either through the DataAccess helpers or through Dao objects taken from
 * a Cmdb transaction held in a using block. Methods that return details first gather a
 * MachineCollection and then expand it with one of two private CollectMachineDetail overloads: the
 * one given a group fills group fields itself, and the other passes the work to MachineUtility.
 * The two internal helpers open their own transaction and are not wrapped in TryInvokeUsers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using ZenvoNor.Model;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;

namespace ZenvoNor.UniversalConnector
{
    public partial class UniversalConnectorServer : IUniversalConnectorServer 
    {

        /// <summary>Obtains the MAC address.</summary>
        /// <param name="other"><paramref name="machineIdentifier"/></param>
        /// <returns>MAC address.</returns>
        /// <exception cref="System.ArgumentException">
        /// machineIdentifier is Empty.
        /// </exception>
        public string GetMachinePrimaryMacAddress(Guid machineIdentifier)
        {
            // The delegate runs only when TryInvokeUsers invokes the command. This direct cast
            // throws InvalidCastException if a non-string object comes back, whereas the 'as'
            // casts in the other methods yield null instead.
            return (string)TryInvokeUsers(new ModifyCommand(
                delegate()
                {
                    // Logged before the empty check, so a call with Guid.Empty still leaves a
                    // trace entry.
                    Logger.DebugLogging(DLevel.TRACE, "Machine Identifier : " + machineIdentifier);

                    if (machineIdentifier == Guid.Empty)
                    {
                        // A null format provider makes string.Format use the current culture, and
                        // the parameter name is supplied as the message's format argument.
                        throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                    }
                    
                    // The Machine read here goes straight into GetPrimaryMacAddress. What happens
                    // when no machine matches the identifier depends on those DataAccess calls.
                    Machine primary = DataAccess.Machine.Read(machineIdentifier);
                    string mac = DataAccess.Machine.GetPrimaryMacAddress(primary);
                    return mac;
                }
            ));
        }

        /// <summary>GET serverList.</summary>
        /// <returns>Machine List.</returns>
        public MachineCollection EnumerateMachine()
        {
            // Takes no filter and returns whatever DataAccess.Machine.Enumerate yields, logging
            // the collection before returning it.
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        MachineCollection tmp_collection = DataAccess.Machine.Enumerate();
                        Logger.MachineCollectionLogging(tmp_collection);

                        return tmp_collection;
                    }
                )
            ) as MachineCollection;
        }

        /// <summary>Obtains serverList from physical cluster group ID.</summary>
        /// <param name="other"><paramref name="physicalGroupIdentifier"/></param>
        /// <returns>Machine List.</returns>

        public MachineCollection EnumerateMachineByPhysicalGroupId(Guid physicalGroupIdentifier)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        if (physicalGroupIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                        }

                        // The group is resolved first, and the enumeration filters on the
                        // resulting object rather than on the identifier.
                        PhysicalGroup physicalGroup = DataAccess.PhysicalGroup.Read(physicalGroupIdentifier);
                        MachineCollection machineCollection = DataAccess.Machine.Enumerate(physicalGroup);

                        Logger.MachineCollectionLogging(machineCollection);

                        return machineCollection;
                    }
                )
            ) as MachineCollection;
        }

        /// <summary>List of taking a server from the port ID.</summary>
        /// <param name="other"><paramref name="devicePortIdentifier"/></param>
        /// <returns>Machine List</returns>
        public MachineCollection EnumerateMachineByPortId(Guid devicePortIdentifier)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        if (devicePortIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "devicePortIdentifier"));
                        }
                        
                        DevicePort devicePort = DataAccess.DevicePort.Read(devicePortIdentifier); 
                        // Logging the port first puts the port record ahead of its machine list in
                        // the log.
                        Logger.DevicePortLogging(devicePort);

                        MachineCollection machineCollection = DataAccess.Machine.Enumerate(devicePort);
                        Logger.MachineCollectionLogging(machineCollection);

                        return machineCollection;
                    }
                )
            ) as MachineCollection; 
        }

        /// <summary>Obtains serverList from server group ID.</summary>
        /// <param name="other"><paramref name="serverGroupIdentifier"/></param>
        /// <returns>Machine List.</returns>
        public MachineCollection EnumerateRunningMachineByServerGroupId(Guid serverGroupIdentifier)
        {

            // Validation and logging happen in this wrapped delegate. The lookup itself goes to
            // the internal EnumerateRunningMachineByServerGroupIdentifier, which opens its own
            // transaction.
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        Logger.DebugLogging(DLevel.TRACE, "ServerGroup Identifier : " + serverGroupIdentifier);

                        if(serverGroupIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                        }

                        MachineCollection tmp_collection = this.EnumerateRunningMachineByServerGroupIdentifier(serverGroupIdentifier);
                        Logger.MachineCollectionLogging(tmp_collection);

                        return tmp_collection;  
                    }
                )
            ) as MachineCollection;
        }
 
        /// <summary>Obtains the collection of machines running in the server group.</summary>
        /// <param name="serverGroupIdentifier">ServerGroup ID.</param>
        internal MachineCollection EnumerateRunningMachineByServerGroupIdentifier(Guid serverGroupIdentifier)
        {
            // The using block disposes the transaction as soon as MachineUtility returns, so the
            // collection is handed back after the session has closed. This helper has no
            // Guid.Empty check of its own and relies on callers such as
            // EnumerateRunningMachineByServerGroupId to validate.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                return MachineUtility.EnumerateRunningMachineByGroupId(session, serverGroupIdentifier);
            }
        }

        /// <summary>Obtains serverList from group path.</summary>
        /// <param name="other"><paramref name="groupPath"/></param>
        /// <returns>Machine List. Return Machine List with only the running server.</returns>
        public MachineCollection EnumerateRunningMachineByGroupPath(string groupPath)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        // Both null and an empty string are rejected, but a whitespace-only path
                        // passes this check.
                        if (string.IsNullOrEmpty(groupPath))
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "groupPath"));
                        }

                        MachineCollection tmp_collection = DataAccess.Machine.EnumerateRunning(groupPath);

                        Logger.MachineCollectionLogging(tmp_collection);

                        return tmp_collection;
                    }
                )
            ) as MachineCollection;
        }

        /// <summary>Obtains machine collection in the Pool.</summary>
        /// <param name="serverGroupIdentifier">ServerGroup ID.</param>
        internal MachineCollection EnumeratePoolMachineByServerGroupIdentifier(Guid serverGroupIdentifier)
        {
            // Same shape as the running-machine helper: a short-lived transaction around
            // MachineUtility, with no argument check and no TryInvokeUsers wrapper.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                return MachineUtility.EnumeratePoolMachineByGroupId(session, serverGroupIdentifier);
            }
        }

        /// <summary>Obtains MachineDeail Collection.</summary>
        /// <param name="other"><paramref name="serverGroupIdentifier"/>, <paramref name="resourcePoolId"/> </param>
        /// <returns>MachierDetail Collection.</returns>
        public MachineDetailCollection EnumerateSharedPoolMachineDetail(Guid serverGroupIdentifier, Guid resourcePoolId)
        {
            // Neither identifier is checked for Guid.Empty here. An empty serverGroupIdentifier
            // means no group filter, and an empty resourcePoolId means no virtual-machine filter;
            // together they decide which shared-pool machines survive.
            return (MachineDetailCollection)TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        Logger.DebugLogging(DLevel.TRACE, "ServerGroup Identifier : " + serverGroupIdentifier);

                        // Both collections start empty, so every early return below hands back an
                        // empty MachineDetailCollection rather than null.
                        MachineCollection machineCollection = new MachineCollection();
                        MachineDetailCollection machineDetailCollection = new MachineDetailCollection();

                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            //Obtain Dao.
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>();
                            ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

                            // Cleared before any read through this Dao, so the shared-pool
                            // enumeration below runs with the flag off.
                            machineDao.ExtendedParameterFlag = false;

                            //Obtain ServerGroup in designation.
                            ServerGroup serverGroup = null;
                            // With an empty identifier no read happens and serverGroup stays null.
                            // That later selects the branch that keeps every shared-pool machine
                            // passing the resource-pool filter.
                            if (serverGroupIdentifier != Guid.Empty)
                            {
                                serverGroup = serverGroupDao.Read(serverGroupIdentifier);
                            }

                            //Checking Role.
                            if(serverGroup != null 
                                && serverGroup.Type != ServerGroupType.Pool 
                                && serverGroup.Type != ServerGroupType.Repository
                                && resourcePoolId == Guid.Empty)
                            {
                                // Applies only when a group other than Pool or Repository is given
                                // without a resource pool. The top group of its hierarchy is read,
                                // and if none exists or its sub-type is SP, the method returns an
                                // empty result without enumerating. Example: a Tenant group whose
                                // top group has sub-type SP yields zero details.
                                ServerGroup tmp_TopPoolGroup = serverGroupDao.ReadTop(serverGroup);
                                if(tmp_TopPoolGroup == null || tmp_TopPoolGroup.SubType == ServerGroupSubType.SP)
                                {
                                    return machineDetailCollection;
                                }
                            }

                            // Stays null unless a resource pool restricts the result. While it is
                            // null, the loop below does not filter by virtual machine.
                            Dictionary<Guid, Machine> vmList = null;
                            // A resource-pool filter applies when no group is given, or when the
                            // group is neither Pool nor Repository. For Pool and Repository
                            // groups, resourcePoolId is ignored even when set.
                            if ((serverGroup == null && resourcePoolId != Guid.Empty)
                                || (serverGroup != null
                                && serverGroup.Type != ServerGroupType.Pool
                                && serverGroup.Type != ServerGroupType.Repository
                                && resourcePoolId != Guid.Empty)
                                )
                            {
                                // The Dictionary constructor copies the entries MachineUtility
                                // returns, keyed by machine identifier so the loop can test
                                // membership with ContainsKey. An empty pool ends the method with
                                // an empty result.
                                vmList = new Dictionary<Guid, Machine>(MachineUtility.EnumerateVirtualMachineByResourcePool(session, resourcePoolId)); 
                                if (vmList == null || vmList.Count <= 0)
                                {
                                    return machineDetailCollection;
                                }
                            }

                            // Each shared-pool machine passes two filters: membership in vmList
                            // when one was built, then a rule chosen by the group type.
                            foreach (Machine machine in machineDao.EnumerateSharedPool()) //Obtain Machine from Top hierarchy to All.
                            {
                                if (vmList == null || vmList.ContainsKey(machine.Identifier) == true)
                                {
                                    // With no group, a Group or a Tenant, the machine is kept
                                    // unconditionally.
                                    if (serverGroup == null || serverGroup.Type == ServerGroupType.Group || serverGroup.Type == ServerGroupType.Tenant)
                                    {
                                        //In case of All, Group or Tenant, take out all Shared Pools.
                                        machineCollection.Add(machine);
                                    }
                                    else if (serverGroup.Type == ServerGroupType.Model)
                                    {
                                        // For a Model group, only machines whose Type has the Pool
                                        // bit set are kept. Because this is a mask test, a machine
                                        // carrying Pool together with other flags still qualifies.
                                        if ((machine.Type & MachineType.Pool) == MachineType.Pool)
                                        {
                                            machineCollection.Add(machine);
                                        }
                                    }
                                    else if (((machine.Type & MachineType.Pool) != MachineType.Pool) && ((machine.Type & MachineType.Repository) != MachineType.Repository))
                                    {
                                        // Any other group type, including Pool and Repository,
                                        // keeps only machines with neither the Pool nor the
                                        // Repository bit. Example: a machine of Type Pool is
                                        // dropped here, although a Model group would have kept it.
                                        machineCollection.Add(machine);
                                    }
                                }
                            }

                            // The filtered machines are expanded with the overload that takes no
                            // group, so group fields come from whatever MachineUtility supplies
                            // rather than from serverGroup.
                            machineDetailCollection = this.CollectMachineDetail(session, machineCollection);
                        }

                        return machineDetailCollection;
                    }
                )
            );
        }

        /// <summary>Obtains serverList from serverDefinitionIdentifier.</summary>
        /// <param name="other"><paramref name="serverDefinitionIdentifier "/></param>
        /// <returns>Machine List.</returns>
        public Machine GetMachineByServerDefinitionId(Guid serverDefinitionIdentifier)
        {

            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        Logger.DebugLogging(DLevel.TRACE, "ServerDefinition Identifier : " + serverDefinitionIdentifier);

                        if (serverDefinitionIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                        }

                        // The server definition is read first, and the machine is looked up from
                        // that definition object. A non-Machine result from TryInvokeUsers becomes
                        // null through the 'as' cast.
                        ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                        Machine machine = ZenvoNor.DataAccess.Machine.Read(serverDefinition);

                        Logger.MachineLogging(machine);
                        return machine;
                    }
                )
            ) as Machine;
        }

        /// <summary>Obtains VMServer from VM ID.</summary>
        /// <param name="other"><paramref name="machineIdentifier"/></param>
        /// <returns>Machine List.</returns>
        public MachineCollection EnumerateMachineByVMServerMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        // Here the identifier is checked before it is logged, so an empty Guid
                        // throws without a trace entry, unlike GetMachinePrimaryMacAddress.
                        if (machineIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                        }

                        Logger.DebugLogging(DLevel.TRACE, "Machine Identifier : " + machineIdentifier);
                       
                        // Three chained reads: the machine, then the manager DataAccess finds for
                        // it, then the machines enumerated under that manager. The result is that
                        // manager's machine list and is returned without being logged.
                        Machine machine = ZenvoNor.DataAccess.Machine.Read(machineIdentifier);

                        Manager manager = ZenvoNor.DataAccess.Manager.Find(machine);

                        MachineCollection collection = ZenvoNor.DataAccess.Machine.Enumerate(manager);

                        return collection;
                    }
                )
            ) as MachineCollection;
        }

        /// <summary>Collecting MachineDetail.
        /// This method assumes that the target is a Running Machine.</summary>
        /// <param name="machineCollection">Machine Collection.</param>
        /// <returns>MachierDetail Collection.</returns>
        private MachineDetailCollection CollectMachineDetail(Transaction session, MachineCollection machineCollection)
        {
            // Copies each MachineDetail from MachineUtility into a new MachineDetailCollection, so
            // callers receive this concrete collection type. The caller's session must still be
            // open while this runs.
            MachineDetailCollection resultCollection = new MachineDetailCollection();
            foreach (MachineDetail detail in MachineUtility.CollectMachineDetail(session, machineCollection))
            {
                resultCollection.Add(detail);
            }

            return resultCollection;
        }

        /// <summary>Collecting MachineDetail.
        /// This method assumes that the target is a Running Machine.</summary>
        /// <param name="machineCollection">Machine Collection.</param>
        /// <param name="collectGroup">Acquisition Target Server Group.</param>
        /// <returns>MachierDetail Collection.</returns>
        private MachineDetailCollection CollectMachineDetail(Transaction session, MachineCollection machineCollection, ServerGroup collectGroup)
        {
            //Obtain Dao
            ZenvoNor.ConfigurationManagement.Dao.Machine        machineDao         = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            // All Daos come from the caller's session, so every read below shares the caller's
            // transaction. When collectGroup is given, it supplies the server group for every
            // machine in place of the definition's running group or the machine's pool group.
            ZenvoNor.ConfigurationManagement.Dao.ServerDefinition definitionDao   = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
            ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition ipaddressDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.IpAddressDefinition>();
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup     serverGroupDao     = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            MachineDetailCollection resultCollection = new MachineDetailCollection();
            foreach (Machine machine in machineCollection)
            {
                // Each detail gets the machine, its element id and its primary MAC address
                // whatever its running state; the remaining fields depend on the branches below.
                MachineDetail detail = new MachineDetail();
                detail.Machine = machine;
                detail.ElementId = machine.ElementId;
                detail.Address = machineDao.GetPrimaryMacAddress(machine);

                //Obtain Belonging ServerGroup.
                if (collectGroup != null)
                {
                    //If server group acquisition is specified for pool, registration is performed as it is.
                    detail.ServerGroupId = collectGroup.Identifier;
                    detail.ServerGroupName = collectGroup.Name;
                    detail.ServerGroupSubType = collectGroup.SubType;
                }
                //Running If only one. Assuming only runnig.
                if (detail.Machine.RunningStatus == RunningStatus.Running)
                {
                    //Because it is practically Running, the belonging to the ServerDefinition is obtained.
                    ServerDefinition serverDefinition = definitionDao.Read(machine);
                    // Only the first IP definition with NicIndex 1 and NicNumber 1 is used. If
                    // none matches, IpAddress stays unset while HostName is still taken from the
                    // definition.
                    if (serverDefinition != null)
                    {
                        detail.HostName = serverDefinition.HostName;
                        foreach (ZenvoNor.Model.IpAddressDefinition ipdef in ipaddressDao.Enumerate(serverDefinition))
                        {
                            if (ipdef.NicIndex == 1 && ipdef.NicNumber == 1)
                            {
                                detail.IpAddress = ipdef.IpAddress;
                                break;
                            }
                        }
                    }
                    // A running machine without a server definition is added with only the
                    // machine, MAC and any collectGroup fields. The continue skips the owner and
                    // running-group lookups that need the definition.
                    if (serverDefinition == null)
                    {
                        resultCollection.Add(detail);
                        continue;
                    }
                    // OwnerGroupId is copied even when the owner group read below finds nothing;
                    // in that case the owner name and sub-type stay unset.
                    detail.OwnerGroupId = serverDefinition.OwnerGroupId;

                    ServerGroup serverGroup = null;
                    serverGroup = serverGroupDao.Read(serverDefinition.OwnerGroupId);
                    if (serverGroup != null)
                    {
                        detail.OwnerGroupName = serverGroup.Name;
                        detail.OwnerGroupSubType = serverGroup.SubType;
                    }

                    // Without a designated group, the running group from the definition is used.
                    // ServerGroupId is set before the read, so an unreadable group leaves an id
                    // with no name or sub-type.
                    if (collectGroup == null)
                    {
                        //Set running Group if there is no designation group.
                        detail.ServerGroupId = serverDefinition.RunningGroupId;
                        serverGroup = serverGroupDao.Read(serverDefinition.RunningGroupId);
                        if (serverGroup != null)
                        {
                            detail.ServerGroupName = serverGroup.Name;
                            detail.ServerGroupSubType = serverGroup.SubType;
                        }
                    }
                }
                else
                {
                    //Inevitably, the ServerGroup belongs to.
                    if (collectGroup == null)
                    {
                        //Set Pool group if there is no designation group for stopped one.
                        foreach (ServerGroup serverGroup in serverGroupDao.EnumeratePool(machine))
                        {
                            // Only the first pool group returned for the stopped machine is taken,
                            // and the break ends the loop. If the enumeration is empty the group
                            // fields stay unset; with collectGroup given, the values set earlier
                            // are kept.
                            detail.ServerGroupId = serverGroup.Identifier;
                            detail.ServerGroupName = serverGroup.Name;
                            detail.ServerGroupSubType = serverGroup.SubType;
                            break;
                        }
                    }
                }
                // Every machine reaches this add except running ones without a definition, which
                // were added before the continue, so each input machine produces exactly one
                // detail.
                resultCollection.Add(detail);
            }
            return resultCollection;
        }

        /// <summary>Get serverList.</summary>
        /// <param name="other">Nothing.</param>
        /// <returns>MachierDetail Collection.</returns>
        public MachineDetailCollection EnumerateMachineDetail()
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            //Obtain Dao.
                            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>();
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                            MachineCollection machineCollection = new MachineCollection();
                            // The Dao's whole enumeration is copied into a MachineCollection so
                            // the two-argument CollectMachineDetail can expand it within the same
                            // open session.
                            foreach(Machine machine in machineDao.Enumerate())
                            {
                                machineCollection.Add(machine);
                            }

                            machineDetailCollection = this.CollectMachineDetail(session, machineCollection);
                        }
                        return machineDetailCollection; 
                    }
                )
            ) as MachineDetailCollection;
        }

        /// <summary>Obtain belonging serverList from manager ID.</summary>
        /// <param name="other"><paramref name="managerIdentifier "/></param>
        /// <returns>MachierDetail Collection.</returns>
        public MachineDetailCollection EnumerateMachineDetailByManagerId(Guid managerIdentifier)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        if (managerIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "managerIdentifier"));
                        }

                        MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
                        using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            //Obtain Dao.
                            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>();
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();
                            // Cleared before the manager and machine reads that follow in this
                            // session.
                            machineDao.ExtendedParameterFlag = false;

                            // The manager object, not its identifier, is passed to Enumerate. What
                            // an unknown identifier yields depends on the Dao.
                            Manager manager = managerDao.Read(managerIdentifier);

                            MachineCollection machineCollection = new MachineCollection();
                            foreach (Machine machine in machineDao.Enumerate(manager))
                            {
                                machineCollection.Add(machine);
                            }

                            machineDetailCollection = this.CollectMachineDetail(session, machineCollection);
                        }

                        return machineDetailCollection;
                    }
                )
            ) as MachineDetailCollection;
        }

        /// <summary>Obtain from belonging serverList from physical server ID.</summary>
        /// <param name="other"><paramref name="physicalGroupIdentifier "/></param>
        /// <returns>MachierDetail Collection.</returns>
        public MachineDetailCollection EnumerateMachineDetailByPhysicalGroupId(Guid physicalGroupIdentifier)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        if (physicalGroupIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "physicalGroupIdentifier"));
                        }

                        MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
                        using (Transaction session = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
                        {
                            //Obtain Dao.
                            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>();
                            ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup physicalGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            machineDao.ExtendedParameterFlag = false;

                            // The physical group object is what the machine enumeration filters
                            // on. As with the manager variant, an unknown identifier is handled by
                            // the Dao.
                            PhysicalGroup physicalGroup = physicalGroupDao.Read(physicalGroupIdentifier);

                            MachineCollection machineCollection = new MachineCollection();
                            foreach (Machine machine in machineDao.Enumerate(physicalGroup))
                            {
                                machineCollection.Add(machine);
                            }

                            machineDetailCollection = this.CollectMachineDetail(session, machineCollection);
                        }

                        return machineDetailCollection;
                    }
                )
            ) as MachineDetailCollection;
        }

        /// <summary>Obtains MachineDeail Collection from Pool.</summary>
        /// <param name="other"><paramref name="serverGroupIdentifier "/>IP</param>
        /// <returns>MachierDetail Collection.</returns>
        [NotRoleFilter]
        public MachineDetailCollection EnumeratePoolMachineDetailByServerGroupId(Guid serverGroupIdentifier, Guid resourcePoolId)
        {

            // An empty group identifier and a group that cannot be read both raise the same
            // group-not-found ArgumentException.
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        if (serverGroupIdentifier == Guid.Empty)
                        {
                            // Unlike the other checks, this message takes no parameter name and
                            // formats with CurrentCulture explicitly.
                            throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
                        }

                        MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            //Obtain Dao.
                            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>();
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();

                            //Message if there is no ServerGroup.
                            ServerGroup serverGroup = serverGroupDao.Read(serverGroupIdentifier);
                            if (serverGroup == null)
                            {
                                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageGroupNotFound));
                            }

                            Dictionary<Guid, Machine> vmList = null;
                            // Same resource-pool rule as the shared-pool method, except that a
                            // group is always present here, so Pool and Repository groups ignore
                            // resourcePoolId.
                            if (serverGroup.Type != ServerGroupType.Pool
                                && serverGroup.Type != ServerGroupType.Repository
                                && resourcePoolId != Guid.Empty)
                            {
                                vmList = new Dictionary<Guid, Machine>(MachineUtility.EnumerateVirtualMachineByResourcePool(session, resourcePoolId));
                                if (vmList == null || vmList.Count <= 0)
                                {
                                    // An empty virtual-machine set ends the method before any pool
                                    // enumeration. The using block still disposes the session on
                                    // this return.
                                    return machineDetailCollection;
                                }
                            }

                            MachineCollection machineCollection = new MachineCollection();
                            foreach (Machine machine in machineDao.EnumeratePool(serverGroup))
                            {
                                if (vmList == null || vmList.ContainsKey(machine.Identifier))
                                {
                                    machineCollection.Add(machine);
                                }

                            }

                            //Machine in Pool Group.
                            machineDetailCollection = this.CollectMachineDetail(session, machineCollection, serverGroup);

                            //In case of group, Pool machine of child group.
                            if (serverGroup.Type == ServerGroupType.Group)
                            {
                                // Only a Group type descends to the groups
                                // serverGroupDao.Enumerate returns for it. Each child's pool
                                // machines get details that carry that child, not the parent, as
                                // their server group.
                                foreach (ServerGroup childGroup in serverGroupDao.Enumerate(serverGroup))
                                {
                                    // The collection is reused for each child and cleared first,
                                    // so machines of one child never appear in the next child's
                                    // details. The previous call has already built its own result
                                    // from the earlier contents.
                                    machineCollection.Clear();
                                    foreach (Machine machine in machineDao.EnumeratePool(childGroup))
                                    {
                                        // The resource-pool filter applies to child groups exactly
                                        // as it did to the parent.
                                        if (vmList == null || vmList.ContainsKey(machine.Identifier))
                                        {
                                            machineCollection.Add(machine);
                                        }
                                    }

                                    foreach (MachineDetail detail in this.CollectMachineDetail(session, machineCollection, childGroup))
                                    {
                                        machineDetailCollection.Add(detail);
                                    }
                                }
                            }
                        }

                        return machineDetailCollection;
                    }
                )
            ) as MachineDetailCollection;
        }

        /// <summary>Obtains and serverDetail from common MachineId.</summary>
        /// <param name="other"><paramref name="machineIdentifier"/></param>
        /// <returns>MachierDetail.</returns>
        public MachineDetail GetMachineDetailByMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(
                new ModifyCommand(
                    delegate()
                    {
                        // Logged before the empty check, so an empty identifier still appears in
                        // the trace.
                        Logger.DebugLogging(DLevel.TRACE, "Machine Identifier : " + machineIdentifier);

                        if (machineIdentifier == Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(null, Resource.ArgumentExceptionMessage, "machineIdentifier"));
                        }
                        
                        MachineDetailCollection machineDetailCollection = new MachineDetailCollection();
                        using (Transaction session = Cmdb.Default.GetTransaction())
                        {
                            //Obtain Dao.
                            session.GetDao<ZenvoNor.ConfigurationManagement.Dao.MachineDetail>();
                            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

                            //Machine acquisition.
                            Machine machine = machineDao.Read(machineIdentifier);
                            // This fallback detail holds only the machine and is returned
                            // unchanged if collecting details yields nothing.
                            MachineDetail machineDetail = new MachineDetail();
                            machineDetail.Machine = machine;

                            MachineCollection machineCollection = new MachineCollection();
                            machineCollection.Add(machine);

                            //Acquisition of MachineDetail from Machine Collection.
                            machineDetailCollection = this.CollectMachineDetail(session, machineCollection);
                            // One machine goes in, so at most the first detail is taken. Returning
                            // inside the using block disposes the session after the value is
                            // chosen.
                            if (machineDetailCollection.Count >= 1)
                            {
                                machineDetail = machineDetailCollection[0];
                            }

                            return machineDetail;
                        }
                    }
                )
            ) as MachineDetail;
        }
    }
}
