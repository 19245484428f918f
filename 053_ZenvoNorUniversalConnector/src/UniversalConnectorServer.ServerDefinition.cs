/*
 * Implements the connector's group and host-definition operations. Each public method wraps its
 * work in a ModifyCommand lambda and runs it through TryInvokeAdministrators for changes or
 * TryInvokeUsers for reads. Writes follow the same order: validate the input, check authority on
 * the owning group, reserve the model, re-read it, change it, commit, and then write a management
 * log entry for the current thread's event. Host updates and deletes also lock on the class type,
 * so within this process they never overlap each other. Read methods pass every returned password
 * through UserManagement.ReplacePassword before handing the definitions back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Server group and host definition operations of the connector service.
    /// </summary>
    public partial class UniversalConnectorServer
    {
        /// <summary>
        /// Sets the alive monitoring options of a group.
        /// </summary>
        [RoleEffective]
        public void SetEsmproSettingToGroup(Guid groupIdentifier, Dictionary<string, string> esmproSettingOption)
        {
            // Merges the given options into the group's ExtendedParameters. Existing keys are
            // overwritten, new keys are added, and keys missing from the options stay as they are.
            // For example, stored {A:1, B:2} with options {B:3, C:4} becomes {A:1, B:3, C:4}.
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                if (groupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "groupIdentifier"));
                }

                // The authority check runs before any database access, so an unauthorized caller
                // fails without the group being read.
                RoleUtility.CheckApiExecutionAuthority("propertyalivemonitoringsetting",
                    new List<Guid> { groupIdentifier }, ElementType.ServerGroup, UserAccountType.Administrators, true);

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.ServerGroup groupDao = transaction.GetDao<Dao.ServerGroup>();
                    // This first read only provides the model object to reserve. The copy that is
                    // actually changed is read again once the reservation is held.
                    Model.ServerGroup group = groupDao.Read(groupIdentifier);
                    if (group == null)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                            Resource.ArgumentExceptionMessage, "groupIdentifier"));
                    }

                    using (new DataAccess.ReserveResource(new Model.ModelBase[] { group }))
                    {
                        // The group is read again under the reservation because it may have been
                        // deleted between the first read and the reservation. The changes are
                        // applied to this fresh copy.
                        Model.ServerGroup reservedGroup = groupDao.Read(groupIdentifier);
                        if (reservedGroup == null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessage, "groupIdentifier"));
                        }

                        foreach (string key in esmproSettingOption.Keys)
                        {
                            if (reservedGroup.ExtendedParameters.ContainsKey(key))
                            {
                                reservedGroup.ExtendedParameters[key] = esmproSettingOption[key];
                            }
                            else
                            {
                                reservedGroup.ExtendedParameters.Add(key, esmproSettingOption[key]);
                            }
                        }

                        // The commit happens inside the reservation scope, so the reservation is
                        // released only after the update is stored.
                        groupDao.Update(reservedGroup);
                        transaction.Commit();
                    }
                }

                // The current thread's event is looked up by its managed thread ID, so this code
                // relies on an entry for this thread being in activeEventList. The log is written
                // only after the transaction has been disposed.
                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.Information,
                    ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetAliveMonitorTab,
                        Resource.TargetEsmproSetting, Resource.ActionUpdate));
                return true;
            }));
        }

        /// <summary>
        /// Checks whether the group can be registered with its name.
        /// </summary>
        internal static bool IsAvailableServerGroup(Model.ServerGroup serverGroup)
        {
            // Bad input and smart-group name clashes throw an exception. A clash with a regular
            // group returns false instead, so callers must handle both outcomes.
            if (serverGroup == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    Resource.ArgumentExceptionMessageInputDataIsInvalid, "serverGroup"));
            }

            if (!Utility.IsFreeString(serverGroup.Name, Utility.AllowedStringForGroup))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    Resource.ArgumentExceptionMessage, serverGroup.Name));
            }

            // A group with an empty ParentGroupId is top level. Its name is compared against every
            // top-level group, and only this branch also checks the tenant ID.
            if (serverGroup.ParentGroupId == Guid.Empty)
            {
                foreach (Model.ServerGroup topGroup in DataAccess.ServerGroup.EnumerateTop())
                {
                    // The group's own identifier is skipped so that saving an existing group under
                    // its current name is not reported as a clash. Names are compared after
                    // ToUpper, so "Web" and "WEB" count as the same name.
                    if (topGroup.Identifier != serverGroup.Identifier &&
                        topGroup.Name.ToUpper() == serverGroup.Name.ToUpper())
                    {
                        return false;
                    }
                }

                // The empty ParentGroupId is passed through here, and isNotExistSmartGroupName
                // then checks the smart groups of its fixed top-level parent.
                if (!isNotExistSmartGroupName(serverGroup.ParentGroupId, serverGroup.Identifier, serverGroup.Name))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ExecuteExceptionNameUsedSmartGroup, serverGroup.Name));
                }

                CheckTenantId(serverGroup);
                return true;
            }

            // Under a parent group, a sibling with the same name only blocks registration when it
            // is not a Model subgroup.
            bool sameNameModelExists = false;
            Model.ServerGroup parentGroup = DataAccess.ServerGroup.Read(serverGroup.ParentGroupId);
            foreach (Model.ServerGroup childGroup in DataAccess.ServerGroup.Enumerate(parentGroup))
            {
                if (childGroup.Identifier != serverGroup.Identifier &&
                    childGroup.Name.ToUpper() == serverGroup.Name.ToUpper())
                {
                    // A same-named Model sibling is only noted and the loop continues. A later
                    // non-model sibling with that name still returns false.
                    if (childGroup.SubType == ServerGroupSubType.Model)
                    {
                        sameNameModelExists = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            // When a same-named Model sibling exists, the method returns true without the
            // smart-group name check. For example, a Model sibling "Web" and a new group "web"
            // with no other match give true.
            if (sameNameModelExists)
            {
                return true;
            }

            if (!isNotExistSmartGroupName(serverGroup.ParentGroupId, serverGroup.Identifier, serverGroup.Name))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    Resource.ExecuteExceptionNameUsedSmartGroup, serverGroup.Name));
            }

            return true;
        }

        /// <summary>
        /// Checks that the tenant ID is valid and not used by another group.
        /// </summary>
        private static void CheckTenantId(Model.ServerGroup serverGroup)
        {
            // A null or empty tenant ID is not validated or checked for duplicates.
            if (string.IsNullOrEmpty(serverGroup.TenantId))
            {
                return;
            }

            // The format check uses Utility.StringChecke with the ResourceId rule and must pass
            // before the database lookup.
            if (!Utility.StringChecke(Utility.StringCheckType.ResourceId, serverGroup.TenantId))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    Resource.ArgumentExceptionMessageDataIsTooLong,
                    string.IsNullOrEmpty(serverGroup.TenantId) ? "ResourceID" : serverGroup.TenantId));
            }

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup groupDao = transaction.GetDao<Dao.ServerGroup>();
                // Any group found with this tenant ID other than the one being checked counts as a
                // duplicate. A match on the group's own identifier is allowed, so an existing
                // group can be saved again unchanged.
                foreach (Model.ServerGroup group in groupDao.FindByTenantId(serverGroup.TenantId))
                {
                    if (group.Identifier != serverGroup.Identifier)
                    {
                        throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                            Resource.ArgumentExceptionMessageAlreadyRegistered,
                            Resource.ResourceManagementId + " : " + serverGroup.TenantId));
                    }
                }
            }
        }

        /// <summary>
        /// Checks that no smart group under the parent has the name.
        /// </summary>
        private static bool isNotExistSmartGroupName(Guid parentId, Guid selfId, string name)
        {
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // An empty parent means a top-level group, and in that case its smart-group
                // siblings are looked up under FixedDummyId.OperationTopDummyId.
                Guid smartGroupParentId = parentId != Guid.Empty ? parentId : FixedDummyId.OperationTopDummyId;
                // This is true only when the fallback identifier is itself empty. In that case no
                // smart-group lookup is made and the name is treated as free.
                if (smartGroupParentId == Guid.Empty)
                {
                    return true;
                }

                SmartGroupParentDetail parentDetail = new SmartGroupParentDetail(transaction, smartGroupParentId);
                // selfId is passed through so that SmartGroupParentDetail can leave the group's
                // own entry out of the name comparison.
                return parentDetail.IsNotExistName(transaction, selfId, name);
            }
        }

        /// <summary>
        /// Copies the default model settings into the group.
        /// </summary>
        private Model.ServerGroup SetDefaultModelInfo(Model.ServerGroup group)
        {
            // The transaction is used only for reading and is never committed. The method changes
            // the group object that was passed in and returns that same instance.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup groupDao = transaction.GetDao<Dao.ServerGroup>();
                Model.ServerGroup defaultModel = groupDao.GetDefaultModel(group);
                if (defaultModel == null)
                {
                    Logger.DebugLogging(DLevel.Error, "DefaultModel is not found");
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }

                group.Priority = defaultModel.Priority;
                // Priority is always copied. ResourceGroupId is copied only when the default model
                // is a resource pool, and otherwise it keeps the group's existing value.
                if (defaultModel.Type == ServerGroupType.ResourcePool)
                {
                    group.ResourceGroupId = defaultModel.ResourceGroupId;
                }
            }

            return group;
        }

        /// <summary>
        /// Creates a host definition.
        /// </summary>
        public void CreateServerDefinition(Guid groupId, Model.ServerDefinition host)
        {
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // Creates exactly one host, with a count of 1. No IP definition, tag or event is
                // passed, and this path makes no authority check and writes no management log.
                HostUtility.CreateHostInfo(groupId, host, 1, null, null, null, null);
                return true;
            }));
        }

        /// <summary>
        /// Creates one or more hosts in a group.
        /// </summary>
        [RoleEffective]
        public void CreateHost(Guid groupId, Model.ServerDefinition host, int hostCount,
            Model.IpAddressDefinition ipAddressDefinition, string tag)
        {
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // Authority is checked on the target group before the event is looked up, and
                // before any host is created.
                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3), new List<Guid> { groupId },
                    ElementType.ServerGroup, UserAccountType.Administrators, true);
                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                // The active event is passed into CreateHostInfo and is also used afterwards to
                // write the log entry.
                HostUtility.CreateHostInfo(groupId, host, hostCount, ipAddressDefinition, tag, null, activeEvent);
                // A single host is logged with its host name as the target. With any other count,
                // the message is written without a target.
                DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.Information,
                    hostCount == 1
                        ? ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetHost, host.HostName, Resource.ActionAdd)
                        : ActionLog.GetMessageWithoutTarget(activeEvent.EventHistory, Resource.TargetHost, Resource.ActionAdd));
                return true;
            }));
        }

        /// <summary>
        /// Updates a host definition.
        /// </summary>
        [RoleEffective]
        public void UpdateServerDefinition(Model.ServerDefinition serverDefinition, bool updatePassword)
        {
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // Every check before the lock uses only the caller's object: null input, host name
                // format, and whether the host is running. These checks run without the class
                // lock.
                if (serverDefinition == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "serverDefinition"));
                }

                // The pattern allows 1 to 63 characters, made of letters, digits, '-' and the
                // listed symbols. Spaces, dots and longer names are rejected.
                if (!Utility.IsFreeString(serverDefinition.HostName, "^[-a-zA-Z0-9!%*+,/:=?@\\[\\]^_{}~]{1,63}$"))
                {
                    throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessageDataIsTooLong, serverDefinition.HostName));
                }

                if (IsHostRunning(serverDefinition))
                {
                    throw new ArgumentException(Resource.ExecuteExceptionRunning);
                }

                Logger.ServerDefinitionLogging(serverDefinition);

                // Deletes also take this class-wide lock, so updates and deletes of host
                // definitions run one at a time within this process. The reservation is taken
                // first, and the transaction is opened after it.
                lock (typeof(UniversalConnectorServer))
                {
                    using (new DataAccess.ReserveResource(new Model.ModelBase[] { serverDefinition }))
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        Dao.ServerGroup groupDao = transaction.GetDao<Dao.ServerGroup>();
                        Dao.ServerDefinition definitionDao = transaction.GetDao<Dao.ServerDefinition>();
                        // Changes are applied to the stored copy rather than to the caller's
                        // object. As a result, any field not copied below, such as the owner group
                        // or the machine assignment, keeps its stored value.
                        Model.ServerDefinition storedDefinition = definitionDao.Read(serverDefinition.Identifier);
                        Model.ServerGroup ownerGroup = storedDefinition == null ? null : groupDao.Read(storedDefinition.OwnerGroupId);
                        if (storedDefinition == null || ownerGroup == null)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                Resource.ArgumentExceptionMessage, "serverDefinition"));
                        }

                        // Authority is checked against the owner group of the stored definition,
                        // so the caller cannot change which group is checked.
                        RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3),
                            new List<Guid> { ownerGroup.Identifier }, ElementType.ServerGroup,
                            UserAccountType.Administrators, true);

                        // Host names must be unique within the owner group regardless of case. The
                        // definition's own record is skipped, so a name that stays the same does
                        // not clash with itself.
                        foreach (Model.ServerDefinition definition in definitionDao.Enumerate(ownerGroup))
                        {
                            if (definition.Identifier != serverDefinition.Identifier &&
                                definition.HostName.ToUpper() == serverDefinition.HostName.ToUpper())
                            {
                                throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                            }
                        }

                        storedDefinition.HostName = serverDefinition.HostName;
                        storedDefinition.ProductKey = serverDefinition.ProductKey;
                        storedDefinition.Account = serverDefinition.Account;
                        storedDefinition.Priority = serverDefinition.Priority;
                        storedDefinition.Description = serverDefinition.Description;
                        storedDefinition.OptimizedPlacementFlag = serverDefinition.OptimizedPlacementFlag;

                        ServerGroupType groupType = HostUtility.GetServerGroupType(transaction, ownerGroup);
                        // The password is validated only when it will be replaced and is not null
                        // or empty.
                        if (updatePassword && !string.IsNullOrEmpty(serverDefinition.Password))
                        {
                            // Because && binds tighter than ||, a password is rejected in two
                            // cases. The first is when it is not 1 to 256 characters free of
                            // double quotes and commas. The second is when the group is a virtual
                            // machine server group and the password contains any character outside
                            // printable ASCII (space to tilde). For example, "pässwort" is
                            // accepted elsewhere but rejected for a VM server group.
                            if (!Utility.IsFreeString(serverDefinition.Password, "^[^\",]{1,256}$") ||
                                groupType == ServerGroupType.VirtualMachineServer &&
                                Utility.IsFreeString(serverDefinition.Password, "[^ -~]"))
                            {
                                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageDataIsTooLong, Resource.Password));
                            }
                        }

                        if (updatePassword)
                        {
                            // When updatePassword is set, the value is encoded and stored even if
                            // it was empty, because that case skipped the check above.
                            storedDefinition.Password = Encoding.Encode(serverDefinition.Password);
                        }

                        // updatePassword is passed on to the DAO, which receives both the
                        // definition and the flag.
                        definitionDao.Update(storedDefinition, updatePassword);
                        transaction.Commit();
                    }
                }

                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.Information,
                    ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetGeneralTab,
                        serverDefinition.HostName, Resource.ActionUpdate));
                return true;
            }));
        }

        /// <summary>
        /// Deletes a host definition that is not in use.
        /// </summary>
        [RoleEffective]
        public void DeleteServerDefinition(Guid serverDefinitionIdentifier)
        {
            TryInvokeAdministrators(new ModifyCommand(() =>
            {
                // The identifier is logged before validation, so even an empty identifier appears
                // in the debug log.
                Logger.DebugLogging(DLevel.Detail, "ServerGroup Identifier : " + serverDefinitionIdentifier);
                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                Model.ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                if (serverDefinition == null)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                RoleUtility.CheckApiExecutionAuthority(Utility.GetMethodName(3),
                    new List<Guid> { serverDefinition.OwnerGroupId }, ElementType.ServerGroup,
                    UserAccountType.Administrators, true);

                // This running check uses the definition read before the reservation. A second,
                // stricter check follows under the lock.
                if (IsHostRunning(serverDefinition))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName));
                }

                lock (typeof(UniversalConnectorServer))
                {
                    using (new DataAccess.ReserveResource(new Model.ModelBase[] { serverDefinition }))
                    {
                        // The definition is read again under the lock and the reservation. If a
                        // machine was assigned in the meantime (a non-empty MachineId), the delete
                        // is refused with the same "host is running" message.
                        Model.ServerDefinition reservedDefinition = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                        if (reservedDefinition != null && reservedDefinition.MachineId != Guid.Empty)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                                Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName));
                        }

                        // The delete uses the definition read before the reservation, which has
                        // the same identifier as the re-read copy.
                        DataAccess.DataAccessBase<Model.ServerDefinition, Model.ServerDefinitionCollection>.Delete(serverDefinition);
                    }
                }

                // Graph settings for host definitions are refreshed only after the lock and the
                // reservation have been released.
                GraphSettingManager.Instance.UpdateGraphSetting(ElementType.ServerDefinition);
                UniversalConnectorEvent activeEvent = activeEventList[Thread.CurrentThread.ManagedThreadId];
                DataAccess.ManagementLog.InformationLog(activeEvent.ID, EventHistoryLevel.Information,
                    ActionLog.GetMessageWithTarget(activeEvent.EventHistory, Resource.TargetHost,
                        serverDefinition.HostName, Resource.ActionDelete));
                return true;
            }));
        }

        /// <summary>
        /// Reads a host definition.
        /// </summary>
        public Model.ServerDefinition QueryServerDefinition(Guid serverDefinitionIdentifier)
        {
            // The lambda's result comes back from TryInvokeUsers as an object, and the 'as' cast
            // turns anything that is not a ServerDefinition, including null, into null.
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                Logger.DebugLogging(DLevel.Detail, "ServerDefinition Identifier : " + serverDefinitionIdentifier);
                if (serverDefinitionIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "serverDefinitionIdentifier"));
                }

                // An unknown identifier is not an error here, and null is returned to the caller.
                Model.ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(serverDefinitionIdentifier);
                Logger.ServerDefinitionLogging(serverDefinition);
                if (serverDefinition != null)
                {
                    serverDefinition.Password = UserManagement.ReplacePassword(serverDefinition.Password);
                }

                return serverDefinition;
            })) as Model.ServerDefinition;
        }

        /// <summary>
        /// Reads the host definitions with the given identifiers.
        /// </summary>
        public Model.ServerDefinition[] QueryHosts(Guid[] hostIds)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // A null or empty ID array is rejected before any database access.
                if (hostIds == null || hostIds.Length < 1)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "hostIds"));
                }

                List<Model.ServerDefinition> hosts = null;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Dao.ServerDefinition definitionDao = transaction.GetDao<Dao.ServerDefinition>();
                    hosts = new List<Model.ServerDefinition>(definitionDao.Enumerate(hostIds));
                }

                // The lookup must return exactly one definition per requested ID. For example,
                // three IDs where one is unknown return two definitions, and the call throws
                // instead of returning a partial result.
                if (hosts == null || hosts.Count != hostIds.Length)
                {
                    throw new ArgumentNullException(string.Format(CultureInfo.CurrentCulture,
                        Resource.ArgumentExceptionMessage, "hostIds"));
                }

                foreach (Model.ServerDefinition host in hosts)
                {
                    // Every returned password is replaced with the output of
                    // UserManagement.ReplacePassword before the array is built.
                    host.Password = UserManagement.ReplacePassword(host.Password);
                }

                return hosts.ToArray();
            })) as Model.ServerDefinition[];
        }

        /// <summary>
        /// Enumerates all host definitions.
        /// </summary>
        public Model.ServerDefinitionCollection EnumerateServerDefinition()
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                // Reads every host definition, with no group filter.
                Model.ServerDefinitionCollection definitions =
                    DataAccess.DataAccessBase<Model.ServerDefinition, Model.ServerDefinitionCollection>.Enumerate();
                Logger.ServerDefinitionCollectioLogging(definitions);
                foreach (Model.ServerDefinition definition in definitions)
                {
                    // The password of each definition in the collection is replaced in place, and
                    // the same collection is then returned.
                    definition.Password = UserManagement.ReplacePassword(definition.Password);
                }

                return definitions;
            })) as Model.ServerDefinitionCollection;
        }

        /// <summary>
        /// Enumerates the host definitions of a group.
        /// </summary>
        public Model.ServerDefinitionCollection EnumerateServerDefinitionOfGroup(Guid serverGroupIdentifier)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                Logger.DebugLogging(DLevel.Detail, "ServerGroup Identifier : " + serverGroupIdentifier);
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }

                // The group is read without a null check, and the result is passed straight to
                // Enumerate.
                Model.ServerGroup group = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                Model.ServerDefinitionCollection definitions = DataAccess.ServerDefinition.Enumerate(group);
                Logger.ServerDefinitionCollectioLogging(definitions);
                foreach (Model.ServerDefinition definition in definitions)
                {
                    definition.Password = UserManagement.ReplacePassword(definition.Password);
                }

                return definitions;
            })) as Model.ServerDefinitionCollection;
        }

        /// <summary>
        /// Enumerates the unused host definitions of a group.
        /// </summary>
        public Model.ServerDefinitionCollection EnumerateUnusedServerDefinitionOfGroup(Guid serverGroupIdentifier)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                Logger.DebugLogging(DLevel.Detail, "ServerGroup Identifier : " + serverGroupIdentifier);
                if (serverGroupIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "serverGroupIdentifier"));
                }

                Model.ServerGroup group = DataAccess.ServerGroup.Read(serverGroupIdentifier);
                // The only difference from EnumerateServerDefinitionOfGroup is the use of
                // EnumerateUnused. The validation, logging and password replacement are the same.
                Model.ServerDefinitionCollection definitions = DataAccess.ServerDefinition.EnumerateUnused(group);
                Logger.ServerDefinitionCollectioLogging(definitions);
                foreach (Model.ServerDefinition definition in definitions)
                {
                    definition.Password = UserManagement.ReplacePassword(definition.Password);
                }

                return definitions;
            })) as Model.ServerDefinitionCollection;
        }

        /// <summary>
        /// Reads the host definition assigned to a machine.
        /// </summary>
        public Model.ServerDefinition GetServerDefinitionByMachineId(Guid machineIdentifier)
        {
            return TryInvokeUsers(new ModifyCommand(() =>
            {
                if (machineIdentifier == Guid.Empty)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                        Resource.ArgumentExceptionMessage, "machineIdentifier"));
                }

                // The definition is found through the Machine object that was read, not directly
                // by the machine identifier.
                Model.Machine machine = DataAccess.Machine.Read(machineIdentifier);
                Logger.MachineLogging(machine);
                Model.ServerDefinition serverDefinition = DataAccess.ServerDefinition.Read(machine);
                Logger.ServerDefinitionLogging(serverDefinition);
                if (serverDefinition != null)
                {
                    serverDefinition.Password = UserManagement.ReplacePassword(serverDefinition.Password);
                }

                return serverDefinition;
            })) as Model.ServerDefinition;
        }
    }
}
