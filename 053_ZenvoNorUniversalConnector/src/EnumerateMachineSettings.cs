/*
 * Builds a map from machine identifier to its stored machine settings for callers at the User
 * level. InvokeImpl reads every settings record through the MachineSettings DAO in one transaction
 * and keys each record by its MachineId.
 */
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

using System;
using System.Collections.Generic;

using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ﾏｼﾝｺﾝﾌｨｸﾞﾚｰｼｮﾝ列挙
    /// </summary>
    internal class EnumerateMachineSettings :
        OperationContract<Dictionary<Guid, Model.MachineSettings>>
    {
        /// <summary>
        /// 認可
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.User; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateMachineSettings()
        {

        }

        /// <summary>
        /// 論理ﾏｼﾝ列挙実行
        /// </summary>
        /// <returns>マシンコンフィグレーション情報一覧</returns>
        protected override Dictionary<Guid, Model.MachineSettings> InvokeImpl()
        {
            Dictionary<Guid, Model.MachineSettings> machineSettingsList =
                new Dictionary<Guid, Model.MachineSettings>();

            using (Transaction transaction =
                Cmdb.Default.GetTransaction())
            {
                Dao.MachineSettings machineSettingsDao =
                    transaction.GetDao<Dao.MachineSettings>();
                foreach (
                    Model.MachineSettings each in machineSettingsDao.Enumerate())
                {
                    // The indexer overwrites instead of throwing, so if two records share a
                    // MachineId, the one enumerated last is kept; Add would throw
                    // ArgumentException on such a duplicate.
                    machineSettingsList[each.MachineId] = each;
                }
            }

            // An empty store returns an empty dictionary.
            return machineSettingsList;
        }
    }
}
