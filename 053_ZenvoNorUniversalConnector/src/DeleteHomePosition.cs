/*
 * Deletes the home-position entries tagged with a keyword in a server group, either for one host
 * or for the whole group. The constructor stores the group and keyword, and the host id only when
 * it is not empty. InvokeImpl checks the keyword length, reads the group and the optional host
 * inside a transaction, then hands the deletion to HomePositionUtil after the transaction is
 * disposed. An information log afterwards names the host, or the group when no host was resolved.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>
    /// delete home position
    /// </summary>
    internal class DeleteHomePosition : OperationContract<object>
    {
        private const string groupIdParamKey = "groupId";
        private const string hostIdParamKey = "hostId";
        private const string keywordParamKey = "keyword";

        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// Constructor for deleting specified position.
        /// </summary>
        /// <param name="groupId">target group id</param>
        /// <param name="hostId">target host id</param>
        /// <param name="keyword">target keyword</param>
        public DeleteHomePosition(Guid groupId, Guid hostId, string keyword)
        {
            this.ParameterList[groupIdParamKey] = groupId;
            this.ParameterList[keywordParamKey] = keyword;
            // An empty host id is not stored, which later leaves host null and selects the
            // group-wide deletion.
            if (hostId != Guid.Empty)
            {
                this.ParameterList[hostIdParamKey] = hostId;
            }
        }

        /// <summary>
        /// Invoke implement
        /// </summary>
        /// <returns>result</returns>
        protected override object InvokeImpl()
        {
            string keyword = (string)this.ParameterList[keywordParamKey];

            ServerGroup group;
            ServerDefinition host = null;
            // A keyword longer than HomePositionUtil.MaxKeywordLength is rejected before any
            // database read.
            if (keyword.Length > HomePositionUtil.MaxKeywordLength)
            {
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageDataIsTooLong, keywordParamKey));
            }

            // The transaction is used only to read the group and host; the deletions run after it
            // is disposed.
            using (var context = Cmdb.Default.GetTransaction())
            {
                var groupId = (Guid)this.ParameterList[groupIdParamKey];
                var serverGroup = context.GetDao<Dao.ServerGroup>();
                group = serverGroup.Read(groupId);
                if (group == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }

                // If a host id was given but the read returns null, host stays null and the
                // group-wide path below is taken.
                if (this.ParameterList.ContainsKey(hostIdParamKey))
                {
                    var hostId = (Guid)this.ParameterList[hostIdParamKey];
                    var serverDefinition = context.GetDao<Dao.ServerDefinition>();
                    host = serverDefinition.Read(hostId);
                }
            }

            // The branch depends only on whether a host was resolved.
            if (host == null)
            {
                this.DeleteAll(group, keyword);
            }
            else
            {
                this.Delete(group, host, keyword);
            }

            // add result log
            this.InformationLog(EventHistoryLevel.INFORMATION,
                 ActionLog.GetMessageWithTarget(this.EventData.EventHistory,
                 Resource.TargetHomePosition,
                 host == null ? group.Name : host.HostName,
                 Resource.ActionDelete));

            return null;
        }

        /// <summary>
        /// Removes the keyword's positions across the whole group; the utility's result is not
        /// checked, so finding nothing to remove does not raise an error here.
        /// </summary>
        private void DeleteAll(ServerGroup group, string keyword)
        {
            HomePositionUtil util = new HomePositionUtil(group);
            
            util.DeletePositions(keyword);
        }

        /// <summary>
        /// Removes the keyword's position for a single host; a false result from DeletePosition
        /// becomes an ArgumentException for the caller.
        /// </summary>
        private void Delete(ServerGroup group, ServerDefinition host, string keyword)
        {
            HomePositionUtil util = new HomePositionUtil(group);
            bool result = util.DeletePosition(keyword, host);
            if (!result)
            {
                throw new ArgumentException(string.Format(
                    Resource.ArgumentExceptionMessagePositionTagNotFound));
            }
        }
    }
}
