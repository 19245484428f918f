/*
 * Moves virtual network definitions from server groups down to the groups beneath them, all in one
 * transaction. ConfirmGroup walks down from each top-level group through nested groups of type
 * Normal. At the first group of any other type, it takes that group's definitions, deletes them,
 * and hands them to ConfirmSubGroup. ConfirmSubGroup re-creates them under each direct subgroup,
 * or under a Job group it creates when there are no subgroups.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// Convert Virtual Network
    /// </summary>
    class ConvertVirtualNetwork
    {
        /// <summary>
        /// Check Virtual Network And Move Group
        /// </summary>
        internal static void Execute()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "ConvertVirtualNetwork.Execute start", LogLevel.Trace);

                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();

                    // Only top-level groups are enumerated here, and deeper levels are reached
                    // through recursion in ConfirmGroup.
                    foreach (Model.ServerGroup group in groupDao.EnumerateTop())
                    {
                        ConfirmGroup(session, group);
                    }

                    session.Commit();
                }

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }

        /// <summary>
        /// Confirm Group and Def
        /// </summary>
        /// <param name="session"></param>
        /// <param name="group"></param>
        private static void ConfirmGroup(Transaction session, Model.ServerGroup group)
        {
            Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();

            // Normal groups hold no definitions of their own in this walk: their subgroups are
            // visited and the group itself is left unchanged.
            if (group.Type == ServerGroupType.Normal)
            {
                foreach (Model.ServerGroup subGroup in groupDao.Enumerate(group))
                {
                    ConfirmGroup(session, subGroup);
                }

                return;
            }

            Dao.VirtualNetworkDefinition defDao = session.GetDao<Dao.VirtualNetworkDefinition>();

            VirtualNetworkDefinitionCollection defs = new VirtualNetworkDefinitionCollection();
            // The definitions are copied into a collection before any is deleted, so the deletes
            // below never run while defDao is being enumerated.
            foreach (Model.VirtualNetworkDefinition def in defDao.Enumerate(group))
            {
                defs.Add(def);
            }
            // A non-Normal group without definitions is left as it is, and its subgroups are not
            // visited.
            if (defs.Count == 0)
            {
                return;
            }

            foreach (Model.VirtualNetworkDefinition def in defs)
            {
                defDao.Delete(def);
            }

            ConfirmSubGroup(group, groupDao, defs, defDao);
        }

        /// <summary>
        /// Confirm SubGroup
        /// </summary>
        /// <param name="group"></param>
        /// <param name="groupDao"></param>
        /// <param name="defs"></param>
        /// <param name="defDao"></param>
        private static void ConfirmSubGroup(Model.ServerGroup group, Dao.ServerGroup groupDao, Model.VirtualNetworkDefinitionCollection defs, Dao.VirtualNetworkDefinition defDao)
        {
            Model.ServerGroupCollection groups = new ServerGroupCollection();
            foreach (Model.ServerGroup subGroup in groupDao.Enumerate(group))
            {
                groups.Add(subGroup);
            }

            if (groups.Count == 0)
            {
                // The group's own object is reused as the new Job record, with its own Identifier
                // as the parent. The definitions then attach to whatever Identifier the object
                // holds after Create.
                group.ParentGroupId = group.Identifier;
                group.Type = ServerGroupType.Job;
                groupDao.Create(group);

                ConnectGroupToNetwork(group.Identifier, defs, defDao);
                return;
            }

            // The same definition objects are re-created once per direct subgroup. Two definitions
            // and three subgroups give six Create calls.
            foreach (Model.ServerGroup subGroup in groups)
            {
                ConnectGroupToNetwork(subGroup.Identifier, defs, defDao);
            }
        }

        /// <summary>
        /// Connect Group To Network
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="defs"></param>
        /// <param name="defDao"></param>
        private static void ConnectGroupToNetwork(System.Guid parentId, Model.VirtualNetworkDefinitionCollection defs, Dao.VirtualNetworkDefinition defDao)
        {
            foreach (Model.VirtualNetworkDefinition def in defs)
            {
                // ParentId is overwritten on the shared objects for each call, so only the value
                // set by the most recent call remains on them.
                def.ParentId = parentId;
                defDao.Create(def);
            }
        }
    }
}
