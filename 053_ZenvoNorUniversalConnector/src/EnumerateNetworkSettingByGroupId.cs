/*
 * Reads the server group whose identifier the constructor stored in the parameter list and returns
 * the network settings the setting DAO enumerates for it. If the group is absent, it throws
 * ArgumentException with the group-not-found message.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// グループのネットワーク設定を列挙します。
    /// </summary>
    internal class EnumerateNetworkSettingByGroupId : OperationContract<IEnumerable<Model.NetworkSetting>> {
        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        /// <summary>
        /// Key shared by the constructor and InvokeImpl for the group identifier in ParameterList.
        /// </summary>
        private string groupIdParamKey = "groupId";

        public EnumerateNetworkSettingByGroupId(Guid groupId) {
            ParameterList[groupIdParamKey] = groupId;
        }

        protected override IEnumerable<Model.NetworkSetting> InvokeImpl() {
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.NetworkSetting settingDao = session.GetDao<Dao.NetworkSetting>();
                Dao.ServerGroup groupDao = session.GetDao<Dao.ServerGroup>();
                Model.ServerGroup group = groupDao.Read((Guid)ParameterList[groupIdParamKey]);
                if (group == null) {
                    throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                }
                // The list is filled while the transaction is still open.
                return new List<Model.NetworkSetting>(settingDao.Enumerate(group));
            }
        }
    }
}
