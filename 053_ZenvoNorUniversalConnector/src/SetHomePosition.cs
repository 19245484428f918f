using System;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using ServerGroup = ZenvoNor.Model.ServerGroup;
    /// <summary>With method of protecting machine mobile taboo reservation、Set the home position again and action to refer to class</summary>
    internal class SetHomePosition : OperationContract<object>
    {
        /// <summary>Parameters to use when setting home position of server explosion  groupIdentifier </summary>
        private const string groupIdParamKey = "groupId";

        /// <summary>Reserve host identifier parameters</summary>
        private const string sourceIdParamKey = "sourceId";

        /// <summary>Reserve host identifier parameters</summary>
        private const string targetIdParamKey = "targetId";
        
        /// <summary>Keyword parameter</summary>
        private const string keywordParamKey = "keyword";

        /// <summary>Authority</summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>To sue EventService of WMIService/Whether to use EventService Flag</summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>Constructor</summary>
        /// <param name="groupId">IDENTIFIER of server group of objective</param>
        /// <param name="sourceId">Home Position source host IDENTIFIER</param>
        /// <param name="targetId">Host destination clerical entry in ledger identifier to which current placement command server is Host ID that destination of </param>
        /// <param name="keyword">Keyword</param>
        public SetHomePosition(Guid groupId, Guid sourceId, Guid targetId, string keyword)
        {
            this.ParameterList[groupIdParamKey] = groupId;
            this.ParameterList[keywordParamKey] = keyword;
            // Empty host identifiers are left out of the parameters, and InvokeImpl treats absent
            // keys as not given.
            if (sourceId != Guid.Empty)
            {
                this.ParameterList[sourceIdParamKey] = sourceId;
            }
            if (targetId != Guid.Empty)
            {
                this.ParameterList[targetIdParamKey] = targetId;
            }
        }

        /// <summary>Action execution</summary>
        protected override object InvokeImpl()
        {
            string keyword = (string)this.ParameterList[keywordParamKey];
            
            ServerGroup srvGroup = null;
            ServerDefinition srcHost = null;
            ServerDefinition trgHost = null;
            string destination = "";

            // A null keyword throws here, since Length is read before any check.
            if (keyword.Length > HomePositionUtil.MaxKeywordLength)
            {
                throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageDataIsTooLong, keywordParamKey));
            }

            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                Guid groupId = (Guid)this.ParameterList[groupIdParamKey];

                //Server group IDENTIFIER confirmation
                Dao.ServerGroup sgDao = t.GetDao<Dao.ServerGroup>();
                srvGroup = sgDao.Read(groupId);
                // The group must exist even when only hosts are given, since the utility is built
                // from it.
                if(srvGroup == null)
                {
                    throw new ArgumentException(Resource.ArgumentExceptionMessageGroupNotFound);
                }
                
                //Home Position source medlood host IDENTIFIER confirmation
                Dao.ServerDefinition sdDao = t.GetDao<Dao.ServerDefinition>();
                if (this.ParameterList.ContainsKey(sourceIdParamKey))
                {
                    Guid hostId = (Guid)this.ParameterList[sourceIdParamKey];
                    srcHost = this.GetHost(sdDao, hostId);
                }

                //Retrieve destination host
                if (this.ParameterList.ContainsKey(targetIdParamKey))
                {
                    Guid hostId = (Guid)this.ParameterList[targetIdParamKey];
                    trgHost = this.GetHost(sdDao, hostId);
                }
            }

            HomePositionUtil utility = new HomePositionUtil(srvGroup);
            // A target saves a move from source to target; a source alone saves its current
            // position; neither saves the whole group's.
            if(trgHost != null)
            {
                utility.SavePosition(keyword, srcHost, trgHost);
                // A null host or group name is logged as an empty string.
                destination = trgHost.HostName != null ? trgHost.HostName : "";
            }
            else if (srcHost != null)
            {
                utility.SaveCurrentPosition(keyword, srcHost);
                destination = srcHost.HostName != null ? srcHost.HostName : "";
            }
            else
            {
                utility.SaveCurrentPosition(keyword);
                destination = srvGroup.Name != null ? srvGroup.Name : "";
            }
            InformationLog(EventHistoryLevel.Info, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetHomePosition, destination, Resource.ActionSet));
            return null;
        }

        private ServerDefinition GetHost(ZenvoNor.ConfigurationManagement.Dao.ServerDefinition sdDao, Guid hostId)
        {
            // Shared by both host lookups so an unknown source or target fails the same way.
            ServerDefinition host = sdDao.Read(hostId);
            if (host == null)
            {
                throw new ArgumentException(Resource.ArgumentExceptionMessageHostNotFound);
            }
            return host;
        }
    }
}
