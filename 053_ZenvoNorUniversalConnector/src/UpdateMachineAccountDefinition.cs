/*
 * Updates the machine account of a server definition and adds, changes or deletes its protocol
 * entries. The constructor stores the definition id and the requested account in ParameterList and
 * keeps the protocol list, with null replaced by an empty array. ValidateParameter rejects an
 * empty user name or hostname and records whether the hostname is an FQDN, IPv4 or IPv6 address.
 * InvokeImpl checks that the definition exists and is not in use, then locks it. It copies the
 * non-null account fields and reconciles each requested protocol against the stored ones. After
 * committing it unlocks and writes a management event log entry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Cmdb = ZenvoNor.ConfigurationManagement.Cmdb ;

namespace ZenvoNor.UniversalConnector
{

    /// <summary>
    /// マシンアカウント定義(サーバ構成)更新契約クラスです。
    /// </summary>
    class UpdateMachineAccountDefinition : OperationContract<Object>
    {

        #region パラメータキー定数

        /// <summary>
        /// サーバ識別子パラメータキー
        /// </summary>
        const string targetHostIdParamKey = "serverDefinitionId";

        /// <summary>
        /// マシンアカウントパラメータキー
        /// </summary>
        const string machineAccountParamKey = "machineAccount";

        #endregion

        #region フィールド

        /// <summary>
        /// ターゲットプロトコル一覧
        /// </summary>
        private KeyValuePair<Model.Protocol, bool>[] targetProtocolList;

        #endregion

        #region プロパティ

        /// <summary>
        /// 契約情報が用いるUserAccountTypeを取得します。
        /// </summary>
        /// <value>System</value>
        protected override UserAccountType Authority
        {
            // Updating the account requires the System account type.
            get { return UserAccountType.System; }
        }

        /// <summary>
        /// イベント処理を使用し、イベント記録を行う契約であるかどうか
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                // Returning true marks this contract as one that records events; InvokeImpl writes
                // its own log entry after the commit.
                return true;
            }
        }

        #endregion

        /// <summary>
        /// 操作コントラクトのコンストラクタです。
        /// </summary>
        /// <param name="serverDefinitionId">サーバ定義識別子</param>
        /// <param name="machineAccount">マシンアカウント</param>
        /// <param name="protocolList">プロトコルリスト 
        ///                            Key = Protocol:プロトコル情報、
        ///                            Value = bool:true:削除対象、false:編集対象)</param>
        [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "2#", Justification = "コードが自動生成の許可NULLなため抑止")]
        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods")]
        internal UpdateMachineAccountDefinition(
            Guid serverDefinitionId,
            Model.MachineAccount machineAccount, 
            KeyValuePair<Model.Protocol, bool>[] protocolList)
            :base()
        {
            // Only the id and the account go into ParameterList; the protocol list is kept in a
            // field.
            ParameterList[targetHostIdParamKey] = serverDefinitionId;
            ParameterList[machineAccountParamKey] = machineAccount;
        
            if (protocolList == null)
            {
                // Replacing null with an empty array lets InvokeImpl loop over it without a null
                // check.
                targetProtocolList = new KeyValuePair<Model.Protocol, bool>[] { };
            }
            else
            {
                targetProtocolList = protocolList;
            }
        }

        /// <summary>
        /// パラメータの妥当性検証を行います。
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base validation runs first, then the account-specific checks.
            base.ValidateParameter();

            // A null field means "leave unchanged" in InvokeImpl, while an empty string is
            // rejected here.
            Model.MachineAccount machineAccount = (Model.MachineAccount)ParameterList[machineAccountParamKey];
            
            //Checking UserName
            if (machineAccount.UserName == "")
            {
                throw new ArgumentException(
                    String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), 
                    "UserName")
                    );
            }

            //Checking Hostname
            if (machineAccount.Hostname == "")
            {
                throw new ArgumentException(
                    String.Format(GetLocalizedMessage(ArgumentExceptionResourceKey),
                    "Hostname")
                    );
            }
            // The hostname type is written into the request object itself; InvokeImpl copies it
            // together with Hostname.
            if (machineAccount.Hostname != null)
            {
                IPAddress address;
                if (!IPAddress.TryParse(machineAccount.Hostname, out address))
                {
                    // Any hostname that IPAddress.TryParse rejects is treated as an FQDN, and the
                    // method returns early.
                    machineAccount.HostnameType = HostnameType.FQDN;
                    return;
                }
                // A parsed address is classed by its AddressFamily: InterNetworkV6 means IPv6, and
                // any other family is recorded as IPv4.
                if (address.AddressFamily == AddressFamily.InterNetworkV6)
                {
                    machineAccount.HostnameType = HostnameType.IPv6Address;
                }
                else
                {
                    machineAccount.HostnameType = HostnameType.IPv4Address;
                }
            }
         }

        [SuppressMessage("Microsoft.Usage", "CA2241:ProvideCorrectArgumentsToFormattingMethods")]
        protected override Object InvokeImpl()
        {
            // パラメータ取得
            Guid serverDefinitionId = (Guid)ParameterList[targetHostIdParamKey];
            // The account object is the one ValidateParameter may have updated with a
            // HostnameType.
            Model.MachineAccount machineAccount = (Model.MachineAccount)ParameterList[machineAccountParamKey];

            // 対象存在チェック及び編集
            Model.ServerDefinition serverDefinition;
            using (ZenvoNor.ConfigurationManagement.Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConfigurationManagement.Dao.ServerDefinition serverDao = transaction.GetDao<ConfigurationManagement.Dao.ServerDefinition>();
                ConfigurationManagement.Dao.MachineAccount machineAccountDao = transaction.GetDao<ConfigurationManagement.Dao.MachineAccount>();
                ConfigurationManagement.Dao.Protocol protocolDao = transaction.GetDao<ConfigurationManagement.Dao.Protocol>();
                // The existence and in-use checks come before the lock, as in the other profile
                // operations.
                serverDefinition = serverDao.Read(serverDefinitionId);
                if (serverDefinition == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageServerDefinitionNotFound));
                }
                if (serverDefinition.UsedFlag)
                {
                    throw new ArgumentException(
                        String.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionIsHostRunning, serverDefinition.HostName)
                    );
                }
                // The stored account is found by definition id and account Type; a missing one is
                // reported as not available for that host.
                Model.MachineAccount targetMachineAccount = machineAccountDao.Read(serverDefinitionId, machineAccount.Type);
                if (targetMachineAccount == null)
                {
                    throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAvailable, serverDefinition.HostName, Resource.MachineAccount));
                }

                // The lock is taken after the reads and released in finally, whether the edit
                // succeeds or fails.
                Model.Reservation[] reservations = LockResource(new Guid[] { serverDefinition.Identifier });

                try
                {
                    // マシンアカウント編集
                    if (machineAccount.Hostname != null)
                    {
                        // Hostname and HostnameType are copied together so the stored type matches
                        // the stored name.
                        targetMachineAccount.Hostname = machineAccount.Hostname;
                        targetMachineAccount.HostnameType = machineAccount.HostnameType;
                    }
                    if (machineAccount.UserName != null)
                    {
                        targetMachineAccount.UserName = machineAccount.UserName;
                    }
                    if (machineAccount.Password != null)
                    {
                        // The password is passed through Encoding.Encode before it is stored.
                        targetMachineAccount.Password = Encoding.Encode(machineAccount.Password);
                    }
                    // The account is updated even when every field in the request is null.
                    machineAccountDao.Update(targetMachineAccount);

                    // プロトコル編集
                    List<Model.Protocol> protocolList = new List<Model.Protocol>(protocolDao.Enumerate(targetMachineAccount.Identifier));
                    foreach (KeyValuePair<Model.Protocol, bool> item in targetProtocolList)
                    {
                        // Stored protocols are matched by AccountProtocol only; the first match is
                        // used.
                        Model.Protocol protocol = protocolList.Find(p => p.AccountProtocol == item.Key.AccountProtocol);
                        // A true value with a match deletes it; a true value with no match falls
                        // to the final branch and is skipped.
                        if ((protocol != null) && (item.Value == true))
                        {
                            // 削除
                            protocolDao.Delete(protocol);
                        }
                        else if ((protocol != null) && (item.Value == false)
                        && ((protocol.AuthType != item.Key.AuthType)
                        || (protocol.ConnectStatus != item.Key.ConnectStatus)
                        || (protocol.Enable != item.Key.Enable)
                        || (protocol.Encryption != item.Key.Encryption)
                        || (protocol.EndPointType != item.Key.EndPointType)
                        || (protocol.PortNo != item.Key.PortNo)
                        || (protocol.ProtocolOption != item.Key.ProtocolOption)
                        || (protocol.Secure != item.Key.Secure)
                        || (protocol.Version != item.Key.Version)))
                        {
                            // 更新
                            item.Key.ParentId = protocol.ParentId;
                            // The request object takes over the stored entry's ParentId and
                            // ElementId, so Update writes to the existing record. An update
                            // happens only when at least one compared field differs.
                            item.Key.ElementId = protocol.ElementId;
                            protocolDao.Update(item.Key);
                        }
                        else if ((protocol == null) && (item.Value == false))
                        {
                            // 新規登録
                            item.Key.ParentId = targetMachineAccount.Identifier;
                            // An unmatched protocol with a false value is created under the target
                            // account.
                            protocolDao.Create(item.Key);
                        }
                        else
                        {
                            // An unchanged match, or a delete request for an absent protocol, is
                            // ignored.
                            continue;
                        }
                    }
                    // Account and protocol changes are committed together.
                    transaction.Commit();
                }
                finally
                {
                    // ロック解除
                    UnlockResource(reservations);
                }
            }
            // The event is logged only after the transaction completes without an exception, using
            // the definition read earlier.
            InformationLog(EventHistoryLevel.MANAGEMENT, ActionLog.GetMessageWithTarget(EventData.EventHistory, Resource.TargetHostMachineAccount, serverDefinition.HostName, Resource.ActionUpdate));
            return null;
        }
    }
}
