/*
 * Reads a restriction group by ID and returns its server definitions; an unknown group ID throws
 * ArgumentException.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using RestrictionGroup = ZenvoNor.Model.RestrictionGroup;
    /// <summary>
    /// Gets server definitions in the specified restriction group.
    /// </summary>
    class EnumerateServerDefinitionByRestrictionGroup :
        OperationContract<IEnumerable<ServerDefinition>>
    {
        private const string groupIdParamKey = "groupId";

        /// <summary>
        /// Gets the authority of user account to perform this operation contract.
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.ApplicationManager; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public EnumerateServerDefinitionByRestrictionGroup(Guid groupId)
            : base()
        {
            // Stored boxed in ParameterList; InvokeImpl reads it back with a direct Guid cast.
            this.ParameterList[groupIdParamKey] = groupId;
        }

        /// <summary>
        /// Performs actual behavior of this operation contract.
        /// </summary>
        protected override IEnumerable<ServerDefinition> InvokeImpl()
        {

            Guid groupId = (Guid)this.ParameterList[groupIdParamKey];

            // Writes the requested group ID to the debug log before the group is looked up.
            Logger.DebugLogging(DLevel.DEBUG, "Group Identifier       : " + groupId);

            List<ServerDefinition> list = null;

            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.RestrictionGroup restrictionGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.RestrictionGroup>();

                ZenvoNor.ConfigurationManagement.Dao.ServerDefinition serverDefinitionDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();

                RestrictionGroup group = restrictionGroupDao.Read(groupId);
                // Throws when the group is missing; the resource message is passed as is, without
                // string.Format.
                if (group == null)
                {
                    throw new ArgumentException(
                        Resource.ArgumentExceptionMessageGroupNotFound);
                }

                // The definitions are copied into a List while the transaction is still open, so
                // enumeration finishes before the session is disposed.
                list = new List<ServerDefinition>(serverDefinitionDao.Enumerate(group));
            }

            return list;

        }
    }
}
