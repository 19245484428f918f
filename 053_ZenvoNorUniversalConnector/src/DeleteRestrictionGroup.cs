/*
 * Deletes a placement restriction group through the shared RestrictionUtil instance. The group's
 * name is first read in a transaction so the result log can name it, then the group is deleted
 * under a lock on the shared instance, and an information log records the removal.
 */
using System;

using ZenvoNor.Model;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// delete restriction group
    /// </summary>
    internal class DeleteRestrictionGroup : OperationContract<object>
    {
        private const string groupIdParamKey = "restrictionGroupId";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        protected sealed override bool UseEvent
        {
            get { return true; }
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">group id</param>
        public DeleteRestrictionGroup(Guid id)
        {
            this.ParameterList[groupIdParamKey] = id;
        }

        /// <summary>
        /// Invoke implement
        /// </summary>
        /// <returns>result</returns>
        protected override object InvokeImpl()
        {
            Guid groupId = (Guid)this.ParameterList[groupIdParamKey];
            Logger.DebugLogging(DLevel.POINT, "Group Identifier       : " + groupId);

            var restriction = OptimalPlacement.RestrictionUtil.Instance;
            string targetGroupName = string.Empty;
            // The transaction is used only to read the name for the log; a group that is not found
            // gives an empty name and does not stop the deletion.
            using (var context = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                var restrictionGroupDao = context.GetDao<Dao.RestrictionGroup>();

                var restrictionGroup = restrictionGroupDao.Read(groupId);

                targetGroupName = restrictionGroup == null ? string.Empty : restrictionGroup.Name;
            }

            // The deletion runs after the transaction is disposed, under the same instance lock
            // that the other restriction operations here use.
            lock (restriction)
            {
                restriction.DeleteGroup(groupId);
            }

            // add result log
            this.InformationLog(EventHistoryLevel.INFORMATION,
                        ActionLog.GetMessageWithTarget(this.EventData.EventHistory,
                        Resource.TargetVMPlaceGroup,
                        targetGroupName,
                        Resource.ActionRemove));

            return null;
        }
    }
}
