/*
 * Static data-access layer for server groups: each public method wraps its work in a TryInvoke
 * delegate, opens a Cmdb transaction, fetches the ServerGroup DAO from it and returns or stores
 * Model objects. Writes (create, update, policy and extended-parameter changes) commit explicitly.
 * The read methods copy DAO results into a fresh collection before the transaction is disposed.
 * Creation and update keep model naming, resource-pool attachment and the default model name
 * consistent across a group and its children. Backslash-separated group paths are resolved by
 * walking from the top-level groups down through child enumeration.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Static facade over the ServerGroup DAO; every public member goes through TryInvoke from the
    /// base class and casts its object result back with "as", so a result of another type comes
    /// back as null.
    /// </summary>
    public class ServerGroup : DataAccessBase<Model.ServerGroup, Model.ServerGroupCollection>
    {
        /// <summary>
        /// Names must be unique among siblings under ParentGroupId, ignoring children whose subtype
        /// is Revision. Choice groups lose their resource group before storing. VM server types get
        /// load defaults, and non-model groups are attached to their resource pool, all within one
        /// transaction.
        /// </summary>
        public static void CreateServerGroup(Model.ServerGroup serverGroup)
        {
            TryInvoke(delegate()
            {
                if (serverGroup == null)
                    throw new ArgumentNullException("serverGroup");

                // check unique within under group
                Model.ServerGroup grp = new Model.ServerGroup();
                // A throwaway group carrying only the parent id is enough for Enumerate to list
                // the siblings; that call opens its own transaction before the write transaction
                // below.
                grp.Identifier = serverGroup.ParentGroupId;
                foreach (Model.ServerGroup child in Enumerate(grp))
                {
                    // Comparison is case-sensitive here, unlike the ToUpper comparisons in
                    // UpdateUnderModel and UpdateDefaultModelName, so "Web" and "WEB" can coexist
                    // as siblings.
                    if (child.Name == serverGroup.Name && child.SubType != ServerGroupSubType.Revision)
                    {
                        throw new DataAccessException(Resource.UNIQUE_ERROR, null);
                    }
                }

                // Clearing the id here also makes the Attach condition further down false, so a
                // Choice group is never attached to a resource pool.
                if (serverGroup.SubType == ServerGroupSubType.Choice)
                {
                    if (serverGroup.ResourceGroupId != Guid.Empty)
                    {
                        serverGroup.ResourceGroupId = Guid.Empty;
                    }
                }
                // The transaction is fetched outside the try, and the finally disposes it whether
                // or not Commit was reached; if any step before Commit throws, nothing is
                // committed.
                Transaction transaction = Cmdb.Default.GetTransaction();
                try
                                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound resourcepoolDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound>();
                    dao.Create(serverGroup);

                    // VM server models get fixed load defaults after the first Create, then a second
                    // Update stores them; Add throws if the caller already supplied any of these
                    // keys.
                    if (serverGroup.Type == ServerGroupType.VMServer)
                    {
                        serverGroup.ExtendedParameters.Add("HighLoadBound", "60");
                        serverGroup.ExtendedParameters.Add("DesiredLoadUB", "50");
                        serverGroup.ExtendedParameters.Add("DesiredLoadLB", "10");
                        serverGroup.ExtendedParameters.Add("LowLoadBound", "5");
                        serverGroup.ExtendedParameters.Add("NumReserveMachines", "1");
                        serverGroup.ExtendedParameters.Add("VMOptimizationIsAvailable", Boolean.FalseString);

                        dao.Update(serverGroup); 
                    }

                    // ServerModel groups are never attached directly. Attaching runs only after
                    // Create (and the VM Update), so it applies to the stored group.
                    if (serverGroup.Type != ServerGroupType.ServerModel && serverGroup.ResourceGroupId != Guid.Empty)
                    {
                        dao.Attach(serverGroup, serverGroup.ResourceGroupId);
                    }

                    // For model types that are not revisions, the parent's default model may share
                    // this name; UpdateDefaultModelName renames it so the two do not collide.
                    if (ZenvoNor.Utility.IsModel(serverGroup.Type) && serverGroup.SubType != ServerGroupSubType.Revision)
                    {
                        UpdateDefaultModelName(dao, serverGroup.ParentGroupId, serverGroup.Name);
                    }

                    transaction.Commit();
                }
                finally
                {
                    transaction.Dispose();
                }
                // The bool is only a value for TryInvoke to hand back; the public method discards
                // it.
                return true;
            });
        }

        /// <summary>
        /// Copies the editable fields from the caller's group onto the stored record and reconciles
        /// resource-pool attachment. It applies scale-out settings and may merge extended
        /// parameters afterwards. updatePassword is passed straight to dao.Update;
        /// detachResourcePool decides whether a changed pool is detached first.
        /// </summary>
        public static void UpdateGroup(Model.ServerGroup group, Boolean updatePassword, Boolean detachResourcePool)
        {
            TryInvoke(delegate()
            {
                if (group == null)
                    throw new ArgumentNullException("group");
                if (group.Identifier == Guid.Empty)
                    throw new ArgumentException("group.Identifier must not be Guid.Empty", "group");

                // Same rule as on create: a Choice group carries no resource group, which later
                // makes toAttach false and, when the stored one is set, triggers a detach.
                if (group.SubType == ServerGroupSubType.Choice)
                {
                    if (group.ResourceGroupId != Guid.Empty)
                    {
                        group.ResourceGroupId = Guid.Empty;
                    }
                }

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    if (group.Type == ServerGroupType.Group)
                    {
                        // Runs before the copy below because UpdateUnderModel can clear
                        // group.ResourceGroupId, moving it to a ServerModel revision child. That
                        // cleared value then drives the detach and attach decisions. Revision
                        // children receive the caller's priority before it is forced to 1. For
                        // example, priority 5 gives children 5 and the group 1.
                        UpdateUnderModel(dao, group);
                        group.Priority = 1;
                    }

                    // Only the fields assigned below are taken from the caller; Type, SubType,
                    // ParentGroupId and anything else keep their stored values.
                    Model.ServerGroup stored = dao.Read(group.ElementId);
                    stored.Name = group.Name;
                    stored.Description = group.Description;
                    stored.Priority = group.Priority;
                    stored.PoolServerSearchMode = group.PoolServerSearchMode;

                    // detach first
                    if (detachResourcePool && stored.Type != ServerGroupType.ServerModel && stored.ResourceGroupId != group.ResourceGroupId && stored.ResourceGroupId != System.Guid.Empty)
                    {
                        // The old pool is detached only if its compound can still be read.
                        // Example: stored pool A, new pool B, detachResourcePool true gives
                        // Detach(A) here and Attach(B) after Update. With new pool Empty it is
                        // Detach(A) only, and with new pool A neither.
                        ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound resourcepoolDAO = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ResourcePoolCompound>();
                        Model.ResourcePoolCompound compound = resourcepoolDAO.Read(stored.ResourceGroupId);
                        if (compound != null)
                        {
                            dao.Detach(stored, stored.ResourceGroupId);
                        }
                    }

                    // attach later
                    bool toAttach = group.ResourceGroupId != System.Guid.Empty;
                    // Both checks use stored values before ResourceGroupId is overwritten two
                    // lines below, so this must stay ahead of that assignment.
                    if (stored.Type == ServerGroupType.ServerModel || (stored.ResourceGroupId == group.ResourceGroupId))
                    {
                        toAttach = false;
                    }

                    stored.ResourceGroupId = group.ResourceGroupId;
                    stored.DefaultAccount = group.DefaultAccount;
                    stored.DpmManagerIpAddress = group.DpmManagerIpAddress;
                    stored.DpmWebIpAddress = group.DpmWebIpAddress;
                    stored.OperatingSystemType = group.OperatingSystemType;
                    stored.MailTo = group.MailTo;

                    if (group.ScaleOutGroup == true)
                    {
                        // A MaxRunningCount of 0 skips the bound check. Min 3 / Max 2 throws, but
                        // Min 3 / Max 0 is accepted.
                        if (group.MaxRunningCount != 0)
                        {
                            if (group.MinRunningCount > group.MaxRunningCount)
                                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, Resource.ArgumentExceptionInvalidInputData, new string[] { Resource.MaxMinRunningCount }));
                        }

                        stored.MaxRunningCount = group.MaxRunningCount;
                        stored.MinRunningCount = group.MinRunningCount;
                        stored.ScaleInCount = group.ScaleInCount;
                        stored.ScaleOutCount = group.ScaleOutCount;
                        stored.ScaleInMode = group.ScaleInMode;
                        stored.ScaleOutGroup = group.ScaleOutGroup;
                    }
                    else
                    {
                        // With scale-out off, counts reset to 0/0, scale-in and scale-out steps to
                        // 1, and the mode to None, whatever the caller sent.
                        stored.MaxRunningCount = 0;
                        stored.MinRunningCount = 0;
                        stored.ScaleInCount = 1;
                        stored.ScaleOutCount = 1;
                        stored.ScaleInMode = ScaleInMode.None;
                        stored.ScaleOutGroup = group.ScaleOutGroup; //スケールアウトオプションの無効化はスケールアウトグループであることを保持しているのでfalseにしない
                    }

                    stored.UseHigherPolicy = group.UseHigherPolicy;

                    dao.Update(stored, updatePassword);

                    // Attach runs after Update so the stored record already holds the new
                    // ResourceGroupId being attached.
                    if (toAttach)
                    {
                        dao.Attach(stored, stored.ResourceGroupId);
                    }

                    if (ZenvoNor.Utility.IsModel(stored.Type) && stored.SubType != ServerGroupSubType.Revision)
                    {
                        UpdateDefaultModelName(dao, stored.ParentGroupId, stored.Name);
                    }

                    transaction.Commit();
                    // Extended parameters are merged only for Revision subtypes with a non-empty
                    // dictionary. The merge goes through UpdateExtendedParameters, which opens its
                    // own transaction after this one committed, so the two writes are not atomic.
                    if (stored.SubType == ServerGroupSubType.Revision && group.ExtendedParameters.Count != 0)
                    {
                        UpdateExtendedParameters(stored.Identifier, group.ExtendedParameters);
                    }
                }
                return true;
            });
        }

        /// <summary>
        /// Pushes the group's PoolServerSearchMode to children whose mode differs and fully
        /// refreshes every Revision child. Those children get the group's name, or a derived
        /// default name on collision, and its priority. A ServerModel revision child also takes
        /// over the group's resource group.
        /// </summary>
        private static void UpdateUnderModel(ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao, Model.ServerGroup group)
        {
            string groupName = group.Name;
            List<Model.ServerGroup> modifyToUpdate = new List<Model.ServerGroup>();

            foreach (Model.ServerGroup child in dao.Enumerate(group))
            {
                if (group.PoolServerSearchMode != child.PoolServerSearchMode || child.SubType == ServerGroupSubType.Revision)
                {
                    modifyToUpdate.Add(child);
                }

                // When a non-revision child already uses the group's name (case-insensitive),
                // revisions get the name from GetDefaultModelName instead. Later children are then
                // compared against that derived name.
                if (child.SubType != ServerGroupSubType.Revision && child.Name.ToUpper() == groupName.ToUpper())
                {
                    groupName = ZenvoNor.Utility.GetDefaultModelName(groupName);
                }
            }
            // Every update of the collected children happens inside one ReserveResource scope
            // built over exactly those children, released when the loop finishes.
            using (new ReserveResource(modifyToUpdate.ToArray()))
            {
                foreach (Model.ServerGroup child in modifyToUpdate)
                {
                    child.PoolServerSearchMode = group.PoolServerSearchMode;

                    if (child.SubType == ServerGroupSubType.Revision)
                    {
                        child.Name = groupName;
                        child.Priority = group.Priority;
                        if (child.Type == ServerGroupType.ServerModel)
                        {
                            child.ResourceGroupId = group.ResourceGroupId;
                            // Clearing the caller's id moves the pool from the group to this
                            // child. Only the first ServerModel revision child receives the real
                            // id; any later one gets Guid.Empty.
                            group.ResourceGroupId = System.Guid.Empty;
                        }
                    }

                    // The false is the same second argument UpdateGroup passes as updatePassword.
                    dao.Update(child, false);
                }
            }
        }

        /// <summary>
        /// Renames the parent's default model when its name matches the given name
        /// case-insensitively. The new name comes from GetDefaultModelName applied to the parent's
        /// name. A missing parent, a missing default model or a different name returns without
        /// writing.
        /// </summary>
        private static void UpdateDefaultModelName(ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao, Guid groupId, string name)
        {
            Model.ServerGroup parent = dao.Read(groupId);
            if (parent == null)
            {
                return;
            }
            Model.ServerGroup model = dao.GetDefaultModel(parent);
            if (model == null)
            {
                return;
            }
            if (name.ToUpper() != model.Name.ToUpper())
            {
                return;
            }
            model.Name = ZenvoNor.Utility.GetDefaultModelName(parent.Name);
            dao.Update(model);
        }

        /// <summary>
        /// Leaves the group connected to at most the one named policy. Every connected policy with
        /// another name (case-sensitive) is disconnected one at a time. The named policy is
        /// connected if it was not already. Example: connected {P1, P2} with "P2" disconnects P1
        /// only, while a null or empty name disconnects all of them.
        /// </summary>
        public static void SetPolicyToGroup(Guid groupIdentifier, string policyName)
        {
            TryInvoke(delegate()
            {
                if (groupIdentifier == Guid.Empty)
                    throw new ArgumentException("group.Identifier must not be Guid.Empty", "group");

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    Model.ServerGroup group = serverGroupDao.Read(groupIdentifier);
                    if (group == null)
                        throw new ArgumentException("Server group not found.");
                    ZenvoNor.ConfigurationManagement.Dao.Policy policyDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Policy>();
                    bool policyIsConnected = false;
                    foreach (Model.Policy policy in policyDao.Enumerate(group))
                    {
                        if (policy.Name == policyName)
                        {
                            policyIsConnected = true; continue;
                        }
                        PolicyCollection poo = new PolicyCollection(); poo.Add(policy); policyDao.Disconnect(group, poo);
                    }

                    // GetPolicy resolves the name inside the same transaction; the connect and the
                    // disconnects above commit together.
                    if (!policyIsConnected && !string.IsNullOrEmpty(policyName))
                    {
                        Model.Policy newPolicy = policyDao.GetPolicy(policyName);
                        PolicyCollection conn = new PolicyCollection();
                        conn.Add(newPolicy);
                        policyDao.Connect(group, conn);
                    }
                    transaction.Commit();
                }

                return true;
            });
        }

        /// <summary>
        /// Merges into the stored dictionary: keys present in updateParameters overwrite or add,
        /// and keys absent from it keep their stored values. The group must exist or an
        /// ArgumentException is thrown.
        /// </summary>
        public static void UpdateExtendedParameters(Guid groupId, Dictionary<string, string> updateParameters)
        {

            TryInvoke(delegate()
            {
                if (groupId == System.Guid.Empty)
                    throw new ArgumentException("groupId must not be Guid.Empty", "groupId");

                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    Model.ServerGroup group = serverGroupDao.Read(groupId);
                    if (group == null)
                        throw new ArgumentException("Server group not found.");

                    foreach (string key in updateParameters.Keys)
                    {
                        // ContainsKey is checked first because Dictionary.Add throws on an
                        // existing key, while the indexer overwrites.
                        if (group.ExtendedParameters.ContainsKey(key))
                        {
                            group.ExtendedParameters[key] = updateParameters[key];
                        }
                        else
                        {
                            group.ExtendedParameters.Add(key, updateParameters[key]);
                        }
                    }

                    serverGroupDao.Update(group);
                    transaction.Commit();
                }

                return true;
            });
        }

        /// <summary>
        /// Top-level groups are copied out while the transaction is open so the caller gets a
        /// materialized collection; it is empty when there are none.
        /// </summary>
        public static ServerGroupCollection EnumerateTop()
        {
            return TryInvoke(delegate()
            {
                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    foreach (Model.ServerGroup group in dao.EnumerateTop())
                    {
                        result.Add(group);
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }

        /// <summary>
        /// Lists the DAO's children of the given group. CreateServerGroup also calls this for its
        /// uniqueness check, passing a group that holds only an identifier.
        /// </summary>
        public static ServerGroupCollection Enumerate(Model.ServerGroup serverGroup)
        {
            return TryInvoke(delegate()
            {
                if (serverGroup == null)
                    throw new ArgumentNullException("serverGroup");
                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    foreach (Model.ServerGroup group in dao.Enumerate(serverGroup))
                    {
                        result.Add(group);
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }

        /// <summary>
        /// An unresolvable path yields an empty collection rather than an error. An empty or null
        /// path throws ArgumentNullException.
        /// </summary>
        public static ServerGroupCollection Enumerate(string serverGroupPath)
        {
            return TryInvoke(delegate()
            {
                if (string.IsNullOrEmpty(serverGroupPath))
                    throw new ArgumentNullException("serverGroupPath");
                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Model.ServerGroup fromPath = GetGroupFromPath(serverGroupPath, transaction);
                    if (fromPath != null)
                    {
                        // This is the public Enumerate(ServerGroup) overload, which opens its own
                        // transaction while the outer one used for path resolution is still open.
                        foreach (Model.ServerGroup group in Enumerate(fromPath))
                        {
                            result.Add(group);
                        }
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }


        /// <summary>
        /// Returns the server groups the DAO associates with the given load balancer group.
        /// </summary>
        public static ServerGroupCollection Enumerate(Model.LoadBalancerGroup loadBalancerGroup)
        {
            return TryInvoke(delegate()
            {
                if (loadBalancerGroup == null)
                    throw new ArgumentNullException("loadBalancerGroup");
                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    foreach (Model.ServerGroup group in dao.Enumerate(loadBalancerGroup))
                    {
                        result.Add(group);
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }

        /// <summary>
        /// The DAO filters by both scenario and point; only a null scenario is rejected here.
        /// </summary>
        public static ServerGroupCollection Enumerate(Model.Scenario scenario, ScenarioPoint point)
        {
            return TryInvoke(delegate()
            {
                if (scenario == null)
                    throw new ArgumentNullException("scenario");

                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    foreach (Model.ServerGroup group in dao.Enumerate(scenario, point))
                    {
                        result.Add(group);
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }

        public static ServerGroupCollection Enumerate(ServerGroupType type)
        {
            return TryInvoke(delegate()
            {
                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    foreach (Model.ServerGroup group in dao.Enumerate(type))
                    {
                        result.Add(group);
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }

        /// <summary>
        /// Returns the pool groups the DAO reports for the given machine, copied into a new
        /// collection.
        /// </summary>
        public static ServerGroupCollection EnumeratePool(Model.Machine machine)
        {
            return TryInvoke(delegate()
            {
                if (machine == null)
                    throw new ArgumentNullException("machine");
                Model.ServerGroupCollection result = new ServerGroupCollection();
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    foreach (Model.ServerGroup group in dao.EnumeratePool(machine))
                    {
                        result.Add(group);
                    }
                }
                return result;
            }) as ServerGroupCollection;
        }

        /// <summary>
        /// Returns whatever the DAO yields for the parent, possibly null for a top-level group.
        /// </summary>
        public static Model.ServerGroup GetParent(Model.ServerGroup serverGroup)
        {
            return TryInvoke(delegate()
            {
                if (serverGroup == null)
                    throw new ArgumentNullException("serverGroup");
                Model.ServerGroup result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    result = dao.GetParent(serverGroup);
                }
                return result;
            }) as Model.ServerGroup;
        }

        /// <summary>
        /// Uses a direct cast rather than "as", so a non-string result from TryInvoke throws
        /// InvalidCastException instead of becoming null.
        /// </summary>
        public static string GetFullPath(Model.ServerGroup serverGroup)
        {
            return (string)TryInvoke(delegate()
            {
                if (serverGroup == null)
                    throw new ArgumentNullException("serverGroup");
                string result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    result = dao.GetFullPath(serverGroup);
                }
                return result;
            });
        }

        /// <summary>
        /// Unlike Enumerate(string), an unresolved or empty path throws ArgumentException. The
        /// group is returned from inside the using block, so the transaction is disposed before the
        /// caller receives it.
        /// </summary>
        public static Model.ServerGroup GetGroupFromFullPath(string groupFullPath)
        {
            return TryInvoke(delegate()
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    Model.ServerGroup group = GetGroupFromPath(groupFullPath, transaction);
                    if (group == null)
                        throw new ArgumentException("group not found", "groupFullPath");
                    return group;
                }
            }) as Model.ServerGroup;
        }

        /// <summary>
        /// Splitting drops empty entries, so "\A\\B\" resolves like "A\B", and a path of only
        /// separators returns null. Top-level names compare case-insensitively with the current
        /// culture. The first matching top group decides the result, even when its subtree does not
        /// contain the rest of the path.
        /// </summary>
        internal static Model.ServerGroup GetGroupFromPath(string groupPath, ZenvoNor.ConfigurationManagement.Transaction session)
        {
            string[] items = groupPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (items.Length == 0)
                return null;

            ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            foreach (Model.ServerGroup group in dao.EnumerateTop())
            {
                if (String.Compare(items[0], group.Name, true, CultureInfo.CurrentCulture) == 0)
                {
                    if (items.Length == 1)
                        return group;

                    // 1 ステップ目のグループを削る
                    string[] remaining = new string[items.Length - 1];
                    for (int i = 0; i < items.Length - 1; i++)
                        remaining[i] = items[i + 1];
                    return GetSubGroupFromPath(group, remaining, session);
                }
            }
            return null;
        }

        /// <summary>
        /// Recursive step over one level of children. Unlike the top level, a matching child whose
        /// subtree fails to resolve does not end the search, so later siblings with the same name
        /// are still tried. A null result means no branch matched the whole path.
        /// </summary>
        private static Model.ServerGroup GetSubGroupFromPath(Model.ServerGroup group, string[] path, ZenvoNor.ConfigurationManagement.Transaction session)
        {
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            foreach (Model.ServerGroup child in dao.Enumerate(group))
            {
                if (String.Compare(path[0], child.Name, true, CultureInfo.CurrentCulture) == 0)
                {
                    if (path.Length == 1)
                        return child;

                    // 1 ステップ目のグループを削る
                    string[] remaining = new string[path.Length - 1];
                    for (int i = 0; i < path.Length - 1; i++)
                        remaining[i] = path[i + 1];

                    Model.ServerGroup grandChild = GetSubGroupFromPath(child, remaining, session);
                    if (grandChild != null)
                        return grandChild;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the group the DAO reports as running on the given machine, or whatever null
        /// result the DAO gives.
        /// </summary>
        public static Model.ServerGroup GetRunning(Model.Machine machine)
        {
            return TryInvoke(delegate()
            {
                if (machine == null)
                    throw new ArgumentNullException("machine");
                Model.ServerGroup result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    result = dao.GetRunning(machine);
                }
                return result;
            }) as Model.ServerGroup;
        }

        /// <summary>
        /// Returns the group that owns the server definition, as reported by the DAO.
        /// </summary>
        public static Model.ServerGroup GetOwner(Model.ServerDefinition serverDefinition)
        {
            return TryInvoke(delegate()
            {
                if (serverDefinition == null)
                    throw new ArgumentNullException("serverDefinition");
                Model.ServerGroup result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    result = dao.GetOwner(serverDefinition);
                }
                return result;
            }) as Model.ServerGroup;
        }

        /// <summary>
        /// Overload for a server definition instead of a machine; both delegate to dao.GetRunning
        /// with the same transaction pattern.
        /// </summary>
        public static Model.ServerGroup GetRunning(Model.ServerDefinition serverDefinition)
        {
            return TryInvoke(delegate()
            {
                if (serverDefinition == null)
                    throw new ArgumentNullException("serverDefinition");
                Model.ServerGroup result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    result = dao.GetRunning(serverDefinition);
                }
                return result;
            }) as Model.ServerGroup;
        }

        /// <summary>
        /// An empty id is rejected with ArgumentNullException; an unknown id returns whatever
        /// dao.Read gives, which callers such as UpdateDefaultModelName treat as possibly null.
        /// </summary>
        public static Model.ServerGroup Read(Guid id)
        {
            return TryInvoke(delegate()
            {
                if (id == Guid.Empty)
                    throw new ArgumentNullException("id");
                Model.ServerGroup result;
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    result = dao.Read(id);
                }
                return result;
            }) as Model.ServerGroup;
        }
    }
}
