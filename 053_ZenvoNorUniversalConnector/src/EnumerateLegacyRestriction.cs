using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Restrictions on a legacy collection class.
    /// </summary>
    internal class EnumerateLegacyRestriction
        : OperationContract<IEnumerable<PlacementRestrictionDetail>>
    {
        /// <summary>
        /// API authority level.
        /// </summary>
        protected override UserAccountType Authority
        {
            // Read-only query, so Monitor authority is enough.
            get { return UserAccountType.Monitor; }
        }

        #region private field
        // Involved in the group identifier key parameter value.
        private const String groupIdParamKey = "groupId";

        // Invalid host name.
        private const String invalidHost = "(Unknown)";

        #endregion

        /// <summary>
        /// Constructs a new instance of the EnumerateLegacyRestriction class.
        /// </summary>
        /// <param name="groupId">Identifier.</param>
        public EnumerateLegacyRestriction(
            Guid groupId)
        {
            ParameterList[groupIdParamKey] = groupId;
        }

        /// <summary>
        /// It is a processing of internal acquisition Placement Restriction of the coexistence of limits of the old type.
        /// </summary>
        /// <returns>Legacy restriction EnumerateLegacyRestriction detailed list.</returns>
        protected override IEnumerable<PlacementRestrictionDetail> InvokeImpl()
        {
            // For return value
            List<PlacementRestrictionDetail> retList
                = new List<PlacementRestrictionDetail>();

            // Get the restrictions of old type that belongs to groupId.
            Guid groupId = (Guid)ParameterList[groupIdParamKey];

            // This logs only the group id; the restrictions themselves are not logged.
            Logger.DebugLogging(DLevel.INFO, "Group Identifier       : " + groupId);

            // The restrictions are read through RestrictionUtil before the transaction opens, so
            // they are not part of that transaction.
            RestrictionUtil util = RestrictionUtil.Instance;
            PlacementRestriction[] restrictions
                = util.GetRestrictionsByOldStyle(groupId);

            using (Transaction trans = Cmdb.Default.GetTransaction())
            {
                // Get the host name of source/target from the server definition identifier.
                ConfigurationManagement.Dao.ServerDefinition srvdefDao = trans.GetDao<ConfigurationManagement.Dao.ServerDefinition>();

                // Get the group name from server group identifier.
                ConfigurationManagement.Dao.ServerGroup groupDao = trans.GetDao<ConfigurationManagement.Dao.ServerGroup>();

                // Each restriction is copied into a detail and then filled with the names read in
                // this transaction.
                foreach (PlacementRestriction restriction in restrictions)
                {
                    // Element of PlacementRestrictionDetail.
                    PlacementRestrictionDetail detail = CreateDetailBase(restriction);

                    /*
                     * "Invalid host name" is used when the host doesn't exists.
                     * There are following 2 cases as a host doesn't exists.
                     *  - The target/servr group is deleted.
                     *  - The target/server is deleted from target/servr group.
                     * Target/server group may be deleted from Managed Object, however
                     * COM+ service regard it as a valid group identifier as it doesn't be deleted from restrictions.
                     * But, we expect that it notifies clearly for the invalid host in this API.
                    */

                    // Get the group name to show.
                    ServerGroup group = groupDao.Read(detail.GroupId);

                    // If the group exists, this restrictions included by the group is regarded as valid restriction.
                    if (group != null)
                    {
                        // Add the group name to restriction.
                        detail.GroupName = group.Name;

                        // Add the host name of source.
                        ServerDefinition sourceDef = srvdefDao.Read(detail.SourceId);
                        // A deleted source definition is shown as "(Unknown)" instead of dropping
                        // the restriction.
                        detail.SourceHostName = sourceDef != null ? sourceDef.HostName : invalidHost;

                        // Add the host name of target.
                        if (detail.TargetId != Guid.Empty)
                        {
                            ServerDefinition targetDef = srvdefDao.Read(detail.TargetId);
                            // A deleted target is also marked "(Unknown)", while an empty target
                            // id means there is no target and gives an empty string.
                            detail.TargetHostName = targetDef != null ? targetDef.HostName : invalidHost;
                        }
                        else
                        {
                            detail.TargetHostName = string.Empty;
                        }
                        // Restrictions whose group no longer exists are left out of the result.
                        retList.Add(detail);
                    }
                }
            }
            return retList;
        }

        // Create an instance of PlacementRestrictionDetail class.
        private PlacementRestrictionDetail CreateDetailBase(
            PlacementRestriction rest
            )
        {
            // Create an instance of PlacementRestrictionDetail class.
            return new PlacementRestrictionDetail()
            {
                // Element of PlacementRestriction
                Identifier = rest.Identifier,
                GroupId = rest.GroupId,
                SourceId = rest.SourceId,
                TargetId = rest.TargetId,
                Type = rest.Type,
                Priority = rest.Priority,
                Flag = rest.Flag
            };
        }
    }
}
