/*
 * Registers a management-connection account, and optionally its protocol entries, for a server
 * definition that is not in use. The constructor puts the server definition ID, the account and
 * the overwrite flag into ParameterList, but keeps the protocol array in a field.
 * ValidateParameter checks the account fields and sets its HostnameType from the host-name string.
 * InvokeImpl writes everything in one transaction while the server definition is locked, then logs
 * a history entry after the transaction, so the entry is written only when no exception was
 * thrown.
 */
using System;
using CMGrp = ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using Model = ZenvoNor.Model;
using ZenvoNor.DataAccess;
using System.ServiceModel;
using System.Globalization;
using System.Net;
using System.Net.Sockets;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    ///  稼動していない実サーバに対して、サーバ固有情報をデータベースに登録する。
    /// </summary>
    internal class CreateMachineAccountDefinition : OperationContract<Object>
    {
        #region クラスキー

        /// <summary>
        /// サーバ固有情報を指定するためのキー。
        /// </summary>
        const string targetHostIdParamKey = "serverDefinitionId";

        /// <summary>
        /// 登録モデルの「管理用サーバIP情報」。
        /// </summary>
        const string machineAccountParamKey = "machineAccount";

        /// <summary>
        /// 登録モデルの「エージェント情報」。
        /// </summary>
        const string protocolsParamKey = "protocols";

        /// <summary>
        /// 重複するデータを上書きするか。
        /// </summary>
        const string isOverwriteParamKey = "isOverwrite";

        #endregion

        #region メンバ変数

        /// <summary>
        /// データベースに登録する「エージェント情報」群。
        /// </summary>
        private Model.Protocol[] targetProtocols = null;

        #endregion

        #region プロパティ

        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemManagerModifiable; }
        }

        protected override Boolean UseEvent
        {
            get { return true; }
        }

        #endregion

        #region コンストラクタ

        internal CreateMachineAccountDefinition(
            Guid serverDefinitionId,
            Model.MachineAccount machineAccount,
            Model.Protocol[] protocols,
            Boolean isOverwrite)
        {
            this.ParameterList[targetHostIdParamKey] = serverDefinitionId;
            this.ParameterList[machineAccountParamKey] = machineAccount;
            this.ParameterList[isOverwriteParamKey] = isOverwrite;
            // The protocols are kept in targetProtocols instead of ParameterList and are read only
            // by InvokeImpl; null means no protocols are registered.
            this.targetProtocols = protocols;
        }

        #endregion

        #region 引数チェック

        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // 管理用サーバIP情報セットのチェック
            Model.MachineAccount targetMachineAccount = (Model.MachineAccount)ParameterList[machineAccountParamKey];
            // UserName must be non-empty, while Password only has to be non-null, so an empty
            // password string is accepted.
            if (String.IsNullOrEmpty(targetMachineAccount.UserName))
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "UserName"));
            }

            if (targetMachineAccount.Password == null)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "Password"));
            }
            if (String.IsNullOrEmpty(targetMachineAccount.Hostname))
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), "Hostname"));
            }
            else
            {
                // ホスト名の種別を自動判定する
                IPAddress ip;
                // The account object is modified in place: an IPv6 literal yields
                // HostnameType.IPv6, any other string that IPAddress.TryParse accepts yields IPv4,
                // and anything it rejects, such as an ordinary host name, yields FQDN; any
                // HostnameType the caller set is overwritten.
                if (IPAddress.TryParse(targetMachineAccount.Hostname, out ip))
                {
                    if (ip.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        targetMachineAccount.HostnameType = HostnameType.IPv6;
                    }
                    else
                    {
                        targetMachineAccount.HostnameType = HostnameType.IPv4;
                    }
                }
                else
                {
                    targetMachineAccount.HostnameType = HostnameType.FQDN;
                }
            }
        }

        #endregion

        #region 操作実行

        /// <summary>処理の本体</summary>
        protected override Object InvokeImpl()
        {
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];
            Model.MachineAccount targetMachineAccount = (Model.MachineAccount)ParameterList[machineAccountParamKey];
            Boolean isOverwrite = (Boolean)ParameterList[isOverwriteParamKey];

            Model.ServerDefinition serverDefinition;

            // The existence and UsedFlag checks run before the lock; the lock covers the duplicate
            // check and all the writes.
            using (CMGrp.Transaction transaction = CMGrp.Cmdb.Default.GetTransaction())
            {
                Dao.ServerDefinition serverDefinitionDao = transaction.GetDao<Dao.ServerDefinition>();
                Dao.MachineAccount machineAccountDao = transaction.GetDao<Dao.MachineAccount>();
                Dao.Protocol protocolDao = transaction.GetDao<Dao.Protocol>();

                // 指定されたサーバ定義が存在するか
                serverDefinition = serverDefinitionDao.Read(serverDefinitionId);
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

                Model.Reservation[] guardList =
                    LockResource(new Guid[] { serverDefinition.Identifier });
                try
                {
                    // 新規登録する。
                    // 指定した接続形態の「管理用サーバIP情報」を取得する。
                    Model.MachineAccount dbAccount = machineAccountDao.Read(serverDefinition.Identifier, targetMachineAccount.Type);

                    // 指定された「管理用サーバIP情報」が登録済みの場合
                    if (dbAccount != null)
                    {
                        // With isOverwrite true, the stored account of the same Type is deleted
                        // and then replaced; with false, the call throws and nothing is written.
                        if (isOverwrite)
                        {
                            machineAccountDao.Delete(dbAccount);
                        }
                        else // 指定された「管理用サーバIP情報」が重複している場合
                        {
                            throw new ArgumentException(
                                string.Format(CultureInfo.CurrentCulture,
                                    Resource.ArgumentExceptionMessageTargetDuplicated, serverDefinition.HostName, dbAccount.Hostname));
                        }
                    }

                    // 外部キーをセットする。
                    targetMachineAccount.ParentId = serverDefinitionId;

                    // パスワードを暗号化する。
                    targetMachineAccount.Password = Encoding.Encode(targetMachineAccount.Password);

                    // データベースに登録する
                    machineAccountDao.Create(targetMachineAccount);

                    // 「エージェント情報」が存在する場合
                    if (targetProtocols != null)
                    {
                        // Each protocol's ParentId is taken from targetMachineAccount.Identifier
                        // after machineAccountDao.Create has run, and the protocol objects in the
                        // array are modified in place before being stored.
                        foreach (Model.Protocol protocol in targetProtocols)
                        {
                            // 外部キーをセットする。
                            protocol.ParentId = targetMachineAccount.Identifier;
                            // データベースに登録する。
                            protocolDao.Create(protocol);
                        }
                    }
                    // Commit comes after the account and every protocol are created, so if any
                    // step throws, none of them is committed.
                    transaction.Commit();
                }
                finally
                {
                    // Released in finally, so the reservation ends even when a duplicate or a DAO
                    // failure throws.
                    UnlockResource(guardList);
                }

            }

            // サーバ定義名・サーバ固有情報作成をUCの操作ログに出力
            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetHostMachineAccount,
                    serverDefinition.HostName,
                    Resource.ActionCreate));

            // Returns null on success.
            return null;

        }
        #endregion
    }
}
