/*
 * Deletes the management-connection accounts of a server definition that is not in use, either all
 * of them or only those of the given connection types. The constructor records the server
 * definition ID in ParameterList and the requested types in connectTypeList. InvokeImpl checks the
 * server definition, locks it, chooses the accounts to delete, deletes them in one transaction and
 * then writes a history entry.
 */
using System;
using System.Collections.Generic;
using CMGrp = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using System.Globalization;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;

namespace ZenvoNor.UniversalConnector
{
    using Reservation = ZenvoNor.Model.Reservation;
    /// <summary>
    /// サーバ固有情報の削除を行うコントラクトです。
    /// </summary>
    internal class DeleteMachineAccountDefinition : OperationContract<Object>
    {
        #region クラスキー

        /// <summary>
        /// サーバ固有情報を指定するためのキー。
        /// </summary>
        const string targetHostIdParamKey = "serverDefinitionId";

        /// <summary>
        /// サーバ固有情報の接続種別を指定するためのキー。
        /// </summary>
        const string connectTypeParamKey = "connectTypes";
        #endregion

        #region プロパティ

        /// <summary>
        /// 認可されたユーザ領域クラス。（権限ベースのイベントログ送出）
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemManagerModifiable; }
        }

        /// <summary>
        /// プロパティ（イベントログ送出要否）。
        /// </summary>
        protected override Boolean UseEvent
        {
            get { return true; }
        }

        #endregion

        #region メンバ変数

        /// <summary>
        /// 指定された接続種別一覧。
        /// </summary>
        private List<ConnectType> connectTypeList = new List<ConnectType>();

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化済みのコンストラクタです。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義ID</param>
        /// <param name="connectTypes">削除する接続種別（指定なしの場合は全て）</param>
        internal DeleteMachineAccountDefinition(Guid serverDefinitionId, ConnectType[] connectTypes)
        {
            ParameterList[targetHostIdParamKey] = serverDefinitionId;
            // A null array leaves connectTypeList empty, and InvokeImpl treats that the same as an
            // empty array: every account of the server definition is deleted.
            if (connectTypes != null)
            {
                connectTypeList.AddRange(connectTypes);
            }
        }

        #endregion

        #region 実行メソッド

        /// <summary>処理の本体</summary>
        protected override object InvokeImpl()
        {
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];

            ServerDefinition serverDefinition;

            using (CMGrp.Transaction transaction = CMGrp.Cmdb.Default.GetTransaction())
            {
                Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();
                Dao.MachineAccount machineAccountDao = transaction.GetDao<Dao.MachineAccount>();

                // 指定されたサーバ定義が存在するか
                serverDefinition = serverDefinitionDao.Read(serverDefinitionId);
                // The server definition must exist and must not be marked in use; otherwise
                // ArgumentException is thrown before any lock is taken.
                if (serverDefinition == null)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }

                // 指定されたサーバ定義が 使用中。
                if (serverDefinition.UsedFlag)
                {
                    throw new ArgumentException(
                        string.Format(CultureInfo.CurrentCulture,
                            Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName));
                }

                // The reservation covers reading the accounts and all the deletes, and the finally
                // block releases it.
                Reservation[] guardList =
                    LockResource(new Guid[] { serverDefinition.Identifier });
                try
                {
                    // サーバ定義に紐づく「管理用サーバIP情報」を取得する。
                    List<MachineAccount> updateTargetList = new List<MachineAccount>(
                        machineAccountDao.Enumerate(serverDefinition.Identifier));

                    // 削除対象の一覧。
                    List<MachineAccount> deleteTargetList = new List<MachineAccount>();

                    // 接続種別の指定がない場合
                    if (connectTypeList.Count == 0)
                    {
                        // サーバ定義固有情報に紐づく全ての「管理用サーバIP情報」を削除対象とする。
                        deleteTargetList.AddRange(updateTargetList);
                    }
                    else // 接続種別の指定がある場合
                    {
                        // For each requested type, the first stored account with a matching Type
                        // is selected, and types with no stored account are skipped silently. For
                        // example, stored accounts of types A and B with a request for B and C
                        // delete only the B account and raise no error for C.
                        foreach (ConnectType targetType in connectTypeList)
                        {
                            // サーバ定義に紐づく「管理用サーバIP情報」から接続種別が一致する情報を取得する。
                            MachineAccount dbAccount = updateTargetList.Find(
                                delegate(MachineAccount account) { return account.Type == targetType; });

                            // 接続種別が存在する場合
                            if (dbAccount != null)
                            {
                                // 削除対象に設定する。
                                deleteTargetList.Add(dbAccount);
                            }
                        }
                    }

                    // 削除対象を削除する。
                    foreach (MachineAccount deleteTarget in deleteTargetList)
                    {
                        // Deletes are made from the separate deleteTargetList, not while iterating
                        // updateTargetList.
                        machineAccountDao.Delete(deleteTarget);
                    }

                    // Commit runs only after every delete; if no account matched, it commits with
                    // nothing changed and the history entry is still written.
                    transaction.Commit();
                }
                finally
                {
                    UnlockResource(guardList);
                }
            }

            // サーバ定義名・サーバ固有情報削除をUCの操作ログに出力
            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetHostMachineAccount,
                    serverDefinition.HostName,
                    Resource.ActionDelete));

            // Returns null on success.
            return null;
        }
        #endregion
    }
}
