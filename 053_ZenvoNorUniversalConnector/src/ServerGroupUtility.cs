namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Collections.Generic;

    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Model;

    using Dao = ZenvoNor.ConfigurationManagement.Dao;

    /// <summary>
    /// Provides a utility class that is related with a server group.
    /// </summary>
    internal static class ServerGroupUtility
    {
        /// <summary>
        /// Updates a default model name.
        /// </summary>
        /// <param name="dao">A server group DAO.</param>
        /// <param name="groupId">A server group ID.</param>
        /// <param name="name">A server group name.</param>
        internal static void UpdateDefaultModelName(Dao.ServerGroup dao, Guid groupId, string name)
        {
            // Gets a server group.
            Model.ServerGroup group = dao.Read(groupId);

            // If a server group is null, this method returns.
            if (group == null)
            {
                // A group that cannot be read leaves nothing to rename.
                return;
            }

            // Gets a default model.
            Model.ServerGroup model = dao.GetDefaultModel(group);

            // If a default model is null, this method returns.
            if (model == null)
            {
                return;
            }

            // If a model name is not same as a name, this method returns.
            if (name.ToUpper() != model.Name.ToUpper())
            {
                // The rename applies only while the default model still has the old name, compared
                // without regard to case, so a model that was renamed by hand is kept as it is.
                return;
            }

            // Updates the default model name.
            model.Name = ZenvoNor.Utility.GetDefaultModelName(group.Name);
            dao.Update(model);
        }

        /// <summary>
        /// Relates a server group and policies.
        /// </summary>
        /// <remarks>
        /// Policy names that are not found are ignored.
        /// </remarks>
        /// <param name="serverGroup">A target server group.</param>
        /// <param name="policyNameList">A policy name list.</param>
        internal static void Relate(Model.ServerGroup serverGroup, List<string> policyNameList)
        {
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                var daoServerGroup = t.GetDao<Dao.ServerGroup>();
                var daoPolicy = t.GetDao<Dao.Policy>();

                // at first, disconnect all policies
                daoPolicy.Disconnect(serverGroup, daoPolicy.Enumerate(serverGroup));

                // load policies and connect
                var policyList = new List<Model.Policy>();
                // A name that appears twice in the list is looked up and added twice.
                foreach (var policyName in policyNameList)
                {
                    var policy = daoPolicy.GetPolicy(policyName);
                    if (policy == null)
                    {
                        Logger.DebugLogging(DLevel.DEBUGWARN, string.Format("{0} is not found.", policyName));
                        // An unknown name is logged and skipped, so the remaining names are still
                        // linked.
                        continue;
                    }

                    policyList.Add(policy);
                }

                // every time refresh all
                if (policyList.Count > 0)
                {
                    // Connect runs only when at least one name resolved; with an empty or
                    // all-unknown list the group is left with no policies, since every link was
                    // already removed above.
                    daoPolicy.Connect(serverGroup, policyList);
                }

                // Disconnect and connect are committed together here; if anything before this
                // throws, the using block disposes the transaction without committing.
                t.Commit();
            }
        }
    }
}
