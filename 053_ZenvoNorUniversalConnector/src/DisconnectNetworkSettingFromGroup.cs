/*
 * Removes network settings from a server group and deletes any direct networks those settings
 * point at. Access is checked by role against the group: the constructor copies the group ID into
 * targetGroupId, and TargetResourceIdList exposes it with the ServerGroup type and the privilege
 * keyword. InvokeImpl takes the shared type lock and reserves the group. It then disconnects each
 * setting's network from the group by NIC number, deletes the direct networks after all
 * disconnects, and commits. The reservation is released in a finally block, and one event names
 * the group.
 */
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using System;
using System.Collections.Generic;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// ServerGroupとNetworkの関係を削除する
    /// </summary>
    internal class DisconnectNetworkSettingFromGroup : OperationContract<object>
    {
        /// <summary>
        /// Kept outside ParameterList so the role-check properties can read the group ID; it is
        /// Guid.Empty until the constructor sets it.
        /// </summary>
        private Guid targetGroupId = Guid.Empty;

        private const string groupIdParamKey = "groupId";

        private const string networkSettingListParamKey = "networkSettings";

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Service; }
        }

        /// <summary>
        /// ロールによるアクセス制御判定の使用
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Operation名
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "propertynetworksettingtogroup"; }
        }

        /// <summary>
        /// ロールによるアクセス制御判定に使用するリソースID一覧
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // Returns a new one-element list on each read, holding the group to check.
            get { return new List<Guid>() { this.targetGroupId }; }
        }

        /// <summary>
        /// アクセス可・不可を判断するリソースのタイプ
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.ServerGroup; }
        }

        protected override sealed bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="groupId">対象リソースのID</param>
        /// <param name="networkSettings">切断するネットワーク設定の一覧</param>
        public DisconnectNetworkSettingFromGroup(Guid groupId, List<NetworkSetting> networkSettings)
        {
            this.ParameterList[groupIdParamKey] = groupId;
            this.ParameterList[networkSettingListParamKey] = networkSettings;
            this.targetGroupId = groupId;
        }

        /// <summary>
        /// 処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override object InvokeImpl()
        {
            // "as" cast: null when the stored value is of another type, and the foreach below then
            // throws.
            List<NetworkSetting> networkSettingList = this.ParameterList[networkSettingListParamKey] as List<NetworkSetting>;

            // Used only by the log at the end, which is reached only on success.
            string groupName = string.Empty;

            lock (typeof(UniversalConnectorServer))
            {
                Model.Reservation[] reservations = null;
                try
                {
                    // DAO作成                    
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        Dao.ServerGroup daoSvrGrp = tran.GetDao<Dao.ServerGroup>();
                        Dao.Network daoNet = tran.GetDao<Dao.Network>();

                        // Holds only direct networks, keyed by identifier; it serves both as the
                        // set of networks to delete and as the duplicate check below.
                        Dictionary<Guid, Network> deleteNetworkDic = new Dictionary<Guid, Network>();

                        // This first read supplies the identifier to reserve.
                        ServerGroup serversGroup = daoSvrGrp.Read((Guid)this.ParameterList[groupIdParamKey]);

                        if (serversGroup == null)
                        {
                            throw new System.ArgumentException(string.Format(
                                this.Culture,
                                Resource.ArgumentExceptionMessageServerNotFound));
                        }

                        // ResourceLockのIDを取得（固定IDなので、API内はoverrideで対応 
                        reservations = this.LockResource(new Guid[] { serversGroup.Identifier });

                        // Read again after the reservation, so the name and the disconnects use
                        // the record as it stands while reserved.
                        ServerGroup serverGroup = daoSvrGrp.Read((Guid)this.ParameterList[groupIdParamKey]);
                        if (serverGroup == null)
                        {
                            throw new System.ArgumentException(string.Format(
                                this.Culture,
                                Resource.ArgumentExceptionMessageServerNotFound));
                        }
                        groupName = serverGroup.Name;

                        // ロジカルネットワーク設定削除
                        foreach (NetworkSetting networkSetting in networkSettingList)
                        {
                            // 物理ネットワーク切断
                            if (!deleteNetworkDic.ContainsKey(networkSetting.Network.Identifier))
                            {
                                Network network = daoNet.Read(networkSetting.Network.Identifier);
                                if (network == null)
                                {
                                    throw new System.ArgumentException(string.Format(
                                        this.Culture,
                                        Resource.ArgumentExceptionMessageSpecifyNotFound,
                                        "NetworkSetting"));
                                }

                                if (network.DirectFlag)
                                {
                                    deleteNetworkDic.Add(network.Identifier, network);
                                }
                                daoNet.Disconnect(serverGroup, network, networkSetting.NicNumber);
                            }
                        }

                        // Deletion follows all disconnects, so no network is removed while a later
                        // setting in the loop still refers to it.
                        foreach (Network network in deleteNetworkDic.Values)
                        {
                            daoNet.Delete(network);
                        }

                        // コミット
                        tran.Commit();
                    }
                }
                finally
                {
                    // Runs even when a read or check throws; reservations is still null if the
                    // group lookup failed before locking.
                    this.UnlockResource(reservations);
                }
            }

            // One entry per call, naming the group rather than the individual networks.
            this.InformationLog(EventHistoryLevel.INFO,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                Resource.TargetNetworkSetting,
                groupName,
                Resource.ActionRemove));
            return null;
        }

    }
}
