/*
 * Deletes, in one request, the named datastore settings of a single server or server group. The
 * constructor stores the target ID and the name list in ParameterList and keeps the target type in
 * a field. The overrides give the base class the required authority, privilege keyword and target
 * resource, and ValidateParameter accepts only a server or group type. InvokeImpl reads the
 * parameters back, locks the target resource, deletes matching settings in one transaction and,
 * after the locks are released, writes a manager log entry.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;
using DatastoreSetting = ZenvoNor.Model.DatastoreSetting;
using DatastoreSettingDao = ZenvoNor.ConfigurationManagement.Dao.DatastoreSetting;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerDefinitionDao = ZenvoNor.ConfigurationManagement.Dao.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerGroupDao = ZenvoNor.ConfigurationManagement.Dao.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// データストア設定情報の一括削除.
    /// 本クラスは、UniversalConnectorサーバが受け付けたデータストア設定情報の一括削除処理を行います.
    /// </summary>
    internal class DeleteDatastoreSetting : OperationContract<object>
    {
        // パラメータキー：operationContractのメンバのnameを定義します.
        /// <summary>
        /// 削除対象IDのキー
        /// </summary>
        private const string targetIdParamKey = "targetId";
        /// <summary>
        /// データストア設定情報名のキー
        /// </summary>
        private const string datastoreSettingNameParamKey = "datastoreSettingName";

        // UniversalConnectorServer向けインターフェイスメンバ
        private System.Guid targetResourceId = System.Guid.Empty; // targetTypeがServerの場合はサーバID/Groupの場合はグループIDを格納.

        // 非公開メンバ
        /// <summary>
        /// 削除対象タイプ
        /// </summary>
        private ElementType targetType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="type">対象タイプ</param>
        /// <param name="targetId">削除対象ID</param>
        /// <param name="datastoreName">データストア設定情報の名前</param>
        public DeleteDatastoreSetting(ElementType type, Guid targetId, List<string> datastoreName)
        {
            // InvokeImpl reads the list back under the same key and uses it as the set of setting
            // names to delete; names not present on the target are ignored.
            this.ParameterList[datastoreSettingNameParamKey] = datastoreName;
            // The chained assignment stores the ID in ParameterList, from which InvokeImpl reads
            // it, and in targetResourceId, which TargetResourceIdList reports to the base class.
            this.ParameterList[targetIdParamKey] = this.targetResourceId = targetId;
            this.targetType = type;
        }

        /// <summary>
        /// アクセス権限.システム管理者
        /// </summary>        
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Administrators; }
        }

        /// <summary>
        /// ロールによるアクセスが可能かどうか.可能
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// オペレーションの実行権限に関連するキーワード
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "datastorepropertysetting"; }
        }

        /// <summary>
        /// オペレーションの対象とするリソースのIDリストを取得.
        /// グループIDを設定します.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            // A one-element list holding the server or group ID, paired with TargetResourceType
            // below.
            get { return new List<Guid> { this.targetResourceId }; }
        }

        /// <summary>
        /// オペレーションの対象とするリソースのタイプを取得.
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return this.targetType; }
        }

        /// <summary>
        /// マネージャーログ参照のUSE_EVENT.
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        /// <summary>
        /// パラメータの検証に失敗した場合はArgumentexceptionを発生させます.
        /// サーバかグループの指定が間違っている場合は例外.
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base checks run first; only then is the type restricted, so any other
            // ElementType, such as a disk array, is rejected with an ArgumentException.
            base.ValidateParameter();

            // targetType: 対象タイプ(Server:サーバ、Group:グループ)
            if (this.targetType != ElementType.ServerDefinition &&
                this.targetType != ElementType.ServerGroup)
            {
                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessage, "targetType"));
            }
        }

        /// <summary>
        /// データストア設定情報の一括削除処理.
        /// </summary>
        /// <returns>返却値</returns>
        protected override object InvokeImpl()
        {
            // パラメータを取り出す
            Guid targetId = (Guid)ParameterList[targetIdParamKey];
            List<string> targetKeys = ParameterList[datastoreSettingNameParamKey] as List<string>;

            // Filled with the group name or the host name below and used only in the manager log
            // after the transaction.
            string targetName = "";
            Model.Reservation[] locks;
            // データストア設定情報の削除
            lock (typeof(UniversalConnectorServer)) // transaction単位での排他（notifyManagerCacheEventに関わる処理を実行）
            {
                // Reset inside the lock so that the finally block receives null when the target
                // lookup throws before LockResource is reached.
                locks = null;
                try
                {
                    // Reads, deletes and the final Commit share this transaction; an exception
                    // before Commit means Commit is not called.
                    using (var session = Cmdb.Default.GetTransaction())
                    {
                        // Daoを取得
                        DatastoreSettingDao datastoreSettingDao = session.GetDao<DatastoreSettingDao>();
                        ServerGroupDao serverGroupDao = session.GetDao<ServerGroupDao>();
                        ServerDefinitionDao serverDefinitionDao = session.GetDao<ServerDefinitionDao>();

                        IEnumerable<DatastoreSetting> datastoreSettings = null;
                        // Any type other than group takes the server-definition branch, and after
                        // validation that can only be a server.
                        if (this.targetType == ElementType.ServerGroup)
                        {                        
                            ServerGroup group = serverGroupDao.Read(targetId);
                            if (group == null)
                            {
                                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageGroupNotFound));
                            }
                            // The target is locked only after it is known to exist; the finally
                            // block releases the lock even if enumeration or deletion fails.
                            locks = LockResource(new[] { group.Identifier });
                            targetName = group.Name;
                        }
                        else
                        {
                            ServerDefinition host = serverDefinitionDao.Read(targetId);
                            if (host == null)
                            {
                                throw new ArgumentException(string.Format(Culture, Resource.ArgumentExceptionMessageHostNotFound));
                            }
                            locks = LockResource(new[] { host.Identifier });
                            targetName = host.HostName;
                        }

                        // 削除対象のデータストア設定情報のエントリを取得する
                        switch (this.targetType)
                        {
                            // The switch repeats the type decision to choose enumeration by group
                            // ID or by host ID; validation leaves only these two cases.
                            case ElementType.ServerGroup:
                                datastoreSettings = StorageUtility.EnumerateDatastoreSettingByGroupId(session, targetId);
                                break;
                            case ElementType.ServerDefinition:
                                datastoreSettings = StorageUtility.EnumerateDatastoreSettingByHostId(session, targetId);
                                break;
                        }

                        // エントリに対応するデータストア設定情報を削除する
                        foreach (DatastoreSetting setting in datastoreSettings)
                        {
                            // Only settings whose names appear in the request are deleted, and a
                            // requested name with no matching setting is skipped without error.
                            // Example: settings A, B, C with the list [B, X] delete only B.
                            if (targetKeys.Contains(setting.Name))
                            {
                                datastoreSettingDao.Delete(setting);
                            }
                        }
                        // Commit runs once after all deletions, while both the resource lock and
                        // the class-wide lock are still held.
                        session.Commit();
                    }
                }
                finally
                {
                    // Runs on success and on failure alike, releasing whatever LockResource
                    // returned.
                    UnlockResource(locks);
                }
            }
            //// マネージャーログ
            this.InformationLog(EventHistoryLevel.ProcessNormal,
                ActionLog.GetMessageWithTarget(
                    EventData.EventHistory,
                    Resource.TargetDatastoreSettingTab,
                    targetName,
                    Resource.ActionDestroy));
            // The log above is reached only when the transaction committed without an exception;
            // the operation itself returns no value.
            return null;
        }
    }
}
