/*
 * Deletes a set of logical networks from the configuration database and writes one event-history
 * entry that names them. InvokeImpl holds the lock on the UniversalConnectorServer type, which
 * DisconnectNetworkSettingFromGroup also takes. Inside one transaction it resolves the IDs,
 * reserves the networks that exist, and checks that no server group or enabled firewall setting
 * uses each one. It then detaches tenant links, deletes tags and networks, and commits.
 * Reservations are released in a finally block whether or not the work succeeds, and IDs that do
 * not resolve are skipped without an error.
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
    /// ネットワーク削除を行うoperationクラスです。
    /// Operation class of deletion network.
    /// </summary>
    internal class DeleteNetwork : OperationContract<object>
    {
        /// <summary>
        /// Key under which the constructor stores the ID array and InvokeImpl reads it back.
        /// </summary>
        private const string networkIdsParamkey = "networkIds";

        /// <summary>
        /// Authority
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Service; }
        }

        /// <summary>
        /// Whether using event histories
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// コンストラクター
        /// </summary>
        /// <param name="networkIds">対象リソースID一覧</param>
        public DeleteNetwork(Guid[] networkIds)
        {
            this.ParameterList[networkIdsParamkey] = networkIds;
        }

        /// <summary>
        /// 処理
        /// </summary>
        /// <returns>処理結果</returns>
        protected override object InvokeImpl()
        {
            // "as" cast: a stored value of another type becomes null, and the foreach below then
            // throws NullReferenceException.
            Guid[] networkIds = this.ParameterList[networkIdsParamkey] as Guid[];

            List<string> networkNameList = new List<string>();

            // Process-wide monitor on the type object, so operations taking the same lock never
            // run their lock, check and change sequences at the same time.
            lock (typeof(UniversalConnectorServer))
            {
                // Declared outside the try so the finally can release whatever was reserved; if a
                // read or the reservation throws first, it is still null when UnlockResource runs.
                Model.Reservation[] reservations = null;
                try
                {
                    //lock用ネットワークのIDを取得する
                    using (Transaction tran = Cmdb.Default.GetTransaction())
                    {
                        List<Guid> lockResourceIds = new List<Guid>();
                        Dao.Network daoN = tran.GetDao<Dao.Network>();
                        // Only networks that exist are reserved. For IDs {A, B} where B is not
                        // found, lockResourceIds is {A}, and B plays no further part; duplicate
                        // IDs stay duplicated.
                        foreach (Guid networkId in networkIds)
                        {
                            Network network = daoN.Read(networkId);

                            if (network != null)
                            {
                                lockResourceIds.Add(network.Identifier);
                            }
                        }
                        reservations = this.LockResource(lockResourceIds.ToArray());

                        // 検索用オブジェクトの作成
                        Dao.ServerGroup daoSvrGrp = tran.GetDao<Dao.ServerGroup>();
                        Dao.VlanDefinition daoVlanDef = tran.GetDao<Dao.VlanDefinition>();
                        Dao.FirewallSetting daoFswSetting = tran.GetDao<Dao.FirewallSetting>();
                        Dao.Tag daoTag = tran.GetDao<Dao.Tag>();

                        //各ネットワークを削除
                        foreach (Guid networkId in lockResourceIds)
                        {
                            Network network = daoN.Read(networkId);

                            if (network != null)
                            {
                                // グループ使用中チェック
                                foreach (ServerGroup group in daoSvrGrp.Enumerate(network))
                                {
                                    throw new System.ArgumentException(string.Format(Culture,
                                        Resource.ExecuteExceptionCannotChange,
                                        group.Name, network.Name));
                                }

                                // Firewall assigned Check
                                foreach (FirewallSetting setting in daoFswSetting.Enumerate(network))
                                {
                                    // Only enabled firewall settings block deletion; disabled ones
                                    // do not stop it.
                                    if (setting.EnableFlag)
                                    {
                                        throw new System.ArgumentException(string.Format(Culture,
                                            Resource.ExecuteExceptionCannotDeleteByUsed,
                                            setting.FirewallName, network.Name));
                                    }
                                }

                                // cmdbのowner_tenantカラムの値が存在する場合、テナント－論理ネットワーク間の関連情報を削除する
                                if (!String.IsNullOrEmpty(network.TenantId))
                                {
                                    // テナント情報取得
                                    ServerGroup tenant = ProfileUtility.GetTenant(tran, network.TenantId);

                                    // A tenant ID with no matching tenant is tolerated, and the
                                    // network is still deleted.
                                    if (tenant != null)
                                    {
                                        // テナント-VLAN定義の間のマッピング関係削除
                                        daoSvrGrp.Detach(tenant, network.Identifier);
                                    }
                                }

                                // タグを削除する。                                
                                daoTag.Delete(network.Identifier);

                                //returnValue指定なしのDelete()を使用し、戻り値を取得させない
                                daoN.Delete(network);

                                // A null name becomes an empty string, so the log target list
                                // holds one entry per deleted network.
                                networkNameList.Add(network.Name != null ? network.Name : "");
                            }
                        }
                        // One commit for all networks, reached only after every resolved network
                        // has passed its checks.
                        tran.Commit();
                    }
                }
                finally
                {
                    //一括でUnlock
                    this.UnlockResource(reservations);
                }
            }
            // Runs only on success and after the lock is released; it is called even when no ID
            // resolved to a network.
            this.InformationLog(EventHistoryLevel.INFO,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetLogicalNetwork,
                    ActionLog.GetTargets(networkNameList),
                    Resource.ActionDelete));
            return null;
        }
    }
}
