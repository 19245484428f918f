/*
 * Returns every network setting whose network is not marked direct. All settings are read through
 * one transaction and filtered in memory.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {
    /// <summary>
    /// 直結でないネットワーク設定を列挙します。
    /// </summary>
    internal class EnumerateNetworkSetting : OperationContract<IEnumerable<Model.NetworkSetting>> {
        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        protected override IEnumerable<Model.NetworkSetting> InvokeImpl() {
            List<Model.NetworkSetting> settings = new List<Model.NetworkSetting>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.NetworkSetting settingDao = session.GetDao<Dao.NetworkSetting>();
                foreach (Model.NetworkSetting setting in settingDao.Enumerate()) {
                    // Reads setting.Network without a null check, so each setting must carry its
                    // network.
                    if (!setting.Network.DirectFlag) {
                        settings.Add(setting);
                    }
                }
            }
            return settings;
        }

        /// <summary>
        /// Takes no parameters, because the operation works over all settings.
        /// </summary>
        public EnumerateNetworkSetting() {
        }
    }
}
