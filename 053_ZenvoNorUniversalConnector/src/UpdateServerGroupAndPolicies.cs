/*
 * Updates a server group and its policy links under a process-wide lock and a resource reservation
 * on the group. ValidateParameter takes the ServerGroupPolicyDetail from ParameterList and keeps
 * it in a field that InvokeImpl reads. InvokeImpl first reads the stored group in an uncommitted
 * transaction to learn whether the resource-group ID may change and whether the name changed. It
 * then updates the group, the default model type for resource groups, and the policies. After the
 * lock is released, it logs the update and, on a name change only, sends a group-tree notification
 * carrying the path read before the update.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.DataAccess;
using ZenvoNor.Model;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// サーバグループの編集を行うコントラクトです。
    /// WCFへ持たせることを想定していない引数を持っています。
    /// </summary>
    internal class UpdateServerGroupAndPolicies : OperationContract<Object>
    {
        #region コンストラクタ

        /// <summary>
        /// 初期化済みのコンストラクタです。
        /// </summary>
        /// <param name="serverGroupPolicyDetail">サーバグループ・ポリシー情報</param>
        public UpdateServerGroupAndPolicies(ServerGroupPolicyDetail serverGroupPolicyDetail)
        {
            // The detail is stored under KEY_DETAIL, an instance field whose initializer runs
            // before this constructor body, even though the field is declared below.
            ParameterList[KEY_DETAIL] = serverGroupPolicyDetail;
        }

        #endregion

        #region 属性

        /// <summary>
        /// サーバグループ・ポリシー情報。
        /// </summary>
        readonly private string KEY_DETAIL = "serverGroupDetail";

        #endregion

        /// <summary>
        /// フィールド。
        /// </summary>
        private ServerGroupPolicyDetail serverGroupPolicyDetail = null;

        /// <summary>
        /// プロパティ（権限基準）。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.SystemManagerModifiable; }
        }

        /// <summary>
        /// プロパティ（ロール別 権限チェック要否）。
        /// </summary>
        protected override Boolean CheckRolePermission
        {
            // Role permission checking is on for this operation; the three properties below supply
            // its resource IDs, resource type and privilege keyword.
            get { return true; }
        }

        /// <summary>
        /// プロパティ（ロール別 権限チェック用のリソースグループID）。
        /// </summary>
        protected override List<System.Guid> TargetResourceIdList
        {
            get
            {
                // Reads ParameterList directly instead of the serverGroupPolicyDetail field, so it
                // does not depend on ValidateParameter having run.
                ServerGroupPolicyDetail setting = ParameterList[KEY_DETAIL] as ServerGroupPolicyDetail;

                Guid targetId = setting.ServerGroup.Identifier;
                // A resource group is checked against its own ID, and any other type of group
                // against its parent group's ID; for example, a group inside resource group R
                // yields R's ID.
                if (setting.ServerGroup.Type != ServerGroupType.ResourceGroup)
                {
                    targetId = setting.ServerGroup.ParentGroupId;
                }
                return new List<Guid>(){targetId};
            }
        }

        /// <summary>
        /// プロパティ（ロール別 権限チェック用のリソースタイプ）。
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.ServerGroup; }
        }

        /// <summary>
        /// プロパティ（ロール別 権限チェック用の操作権限キーワード）。
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "propertygroupsetting"; }
        }

        /// <summary>
        /// プロパティ（イベントログ送出要否）。
        /// </summary>
        protected override bool UseEvent
        {
            get { return true; }
        }

        #region パラメータ検証

        /// <summary>
        /// パラメータを検証する。
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // This field is what InvokeImpl reads later.
            serverGroupPolicyDetail = ParameterList[KEY_DETAIL] as ServerGroupPolicyDetail;
            if (serverGroupPolicyDetail == null)
            {
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), KEY_DETAIL));
            }

            // サーバグループ
            if (serverGroupPolicyDetail.ServerGroup == null)
            {
                // A detail without a ServerGroup is rejected with the same KEY_DETAIL message.
                throw new ArgumentException(
                    string.Format(GetLocalizedMessage(ArgumentExceptionResourceKey), KEY_DETAIL));
            }
        }
        #endregion

        #region 操作実行

        /// <summary>
        /// サーバグループ編集処理の本体。
        /// </summary>
        protected override object InvokeImpl()
        {
            ServerGroup serverGroup = serverGroupPolicyDetail.ServerGroup;
            // ログにパラメータを出力
            Logger.ServerGroupLogging(serverGroup);

            bool groupNameUpdated = false;
            string groupPath = string.Empty;
            bool updateResourceGroupId = true;

            // Locking on the UniversalConnectorServer type object serializes this update with any
            // other code in the process that locks the same object.
            lock (typeof(UniversalConnectorServer))
            {
                using (ReserveResource reserveResource
                     = new ReserveResource(new ModelBase[] { serverGroup }))
                {
                    // When IsAvailableServerGroup returns false, the update stops with
                    // ExecuteExceptionNotUnique before anything is read or written.
                    if (false == UniversalConnectorServer.IsAvailableServerGroup(serverGroup))
                    {
                        throw new System.ArgumentException(Resource.ExecuteExceptionNotUnique);
                    }
                    else
                    {
                        Dao.ServerGroup serverGroupDao;
                        ServerGroup serverGroupUpdate;

                        // This transaction is only read from and is disposed without Commit.
                        using (Transaction transaction = Cmdb.Default.GetTransaction())
                        {
                            serverGroupDao = transaction.GetDao<Dao.ServerGroup>();
                            // serverGroupUpdate holds the stored state before the update, may be
                            // null, and is passed to CheckNewResourceGroupId as it is.
                            serverGroupUpdate = serverGroupDao.Read(serverGroup.Identifier);

                            //RPの変更がある場合は、リソースグループIDを更新することが可能かチェック
                            ResourcePoolUtility.CheckNewResourceGroupId(
                                transaction,
                                serverGroupUpdate,
                                serverGroup.ResourceGroupId,
                                out updateResourceGroupId);

                            // groupPath is built from the stored group before UpdateGroup runs, so
                            // it holds the path under the old name, which the notification later
                            // receives; for example, renaming "Web" to "App" records the path
                            // ending in "Web".
                            if (serverGroupUpdate != null)
                            {
                                // リソースグループの名称変更を検知する
                                if (serverGroup.Name != serverGroupUpdate.Name)
                                {
                                    groupNameUpdated = true;
                                    groupPath = serverGroupDao.GetFullPath(serverGroupUpdate, PathDelimiter.SubGroup, true);
                                }
                            }

                            //コミットはなし。トランザクションの完了だけ。
                        }

                        // updateResourceGroupId, as set by CheckNewResourceGroupId above, is
                        // passed through to UpdateGroup.
                        DataAccess.ServerGroup.UpdateGroup(
                            serverGroup, false, updateResourceGroupId);

                        // デフォルト運用種別を処理
                        if (serverGroup.Type == ServerGroupType.ResourceGroup)
                        {
                            // Only resource groups have their default model type updated.
                            UpdateDefaultModelType(serverGroup, serverGroupPolicyDetail.DefaultModelType);
                        }

                        // 自分とポリシー列を比較し、追加と削除を行う
                        ServerGroupUtility.Relate(serverGroup, new List<string>(serverGroupPolicyDetail.PolicyNameList));
                    }
                }
            }

            //グループ名・全般タブの更新をUCの操作ログに出力
            InformationLog(EventHistoryLevel.Default,
                ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetGeneralTab,
                    (serverGroup.Name != null) ? serverGroup.Name : String.Empty,
                    Resource.ActionUpdate));


            //グループ名が変更された場合は、DPMにツリーの更新の通知を行う
            if (groupNameUpdated)
            {
                // The notification runs after the lock and the reservation are released and after
                // the log entry is written.
                NotifyGroupTreeToDPM notifyingGroupTreeToDPM
                    = new NotifyGroupTreeToDPM(NotifyGroupTreeToDPM.ActionType.NotifyGroupEdit,
                                                    serverGroup.Identifier,
                                                    groupPath,
                                                    EventData,
                                                    "NotifyGroupEdit"
                                                    );

                notifyingGroupTreeToDPM.InvokeOp();
            }

            return null;
        }

        /// <summary>
        /// リソースグループの運用種別情報を更新します。
        /// </summary>
        /// <param name="serverGroup">サーバグループ情報</param>
        /// <param name="defaultModelType">新しい運用種別</param>
        private void UpdateDefaultModelType(ServerGroup serverGroup, ServerGroupType defaultModelType)
        {
            // Uses its own transaction, separate from the one UpdateGroup works with.
            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                Dao.ServerGroup serverGroupNew = transaction.GetDao<Dao.ServerGroup>();

                // 現行値を取得する。
                ServerGroup targetModel = serverGroupNew.GetDefaultModel(serverGroup);
                // Returns early when no default model is stored or the stored type already matches.
                if (targetModel == null || targetModel.Type == defaultModelType)
                {
                    // 運用種別は変更されていない。
                    return;
                }
                // The old type is saved because targetModel.Type is overwritten below, and
                // ChangeType needs the previous value.
                ServerGroupType oldDefaultModelType = targetModel.Type;

                using (ReserveResource reserveResource
                     = new ReserveResource(new ModelBase[] { targetModel }))
                {
                    // リソースホルダーに変更する
                    ServerGroup targetDefaultModel = serverGroup;
                    // Switching to ResourceHolder moves the resource-group ID from the group to
                    // the default model: the model takes the ID, the group is detached from it,
                    // and the group's own ID is cleared.
                    if (defaultModelType == ServerGroupType.ResourceHolder)
                    {
                        // デフォルトモデルにグループのリソースグループIDを引き継ぐ。
                        targetModel.ResourceGroupId = serverGroup.ResourceGroupId;

                        // グループのリソースグループIDをデタッチして削除する。
                        targetDefaultModel = serverGroupNew.Read(serverGroup.Identifier);
                        serverGroupNew.Detach(targetDefaultModel, serverGroup.ResourceGroupId);
                        targetDefaultModel.ResourceGroupId = Guid.Empty;
                        serverGroupNew.Update(targetDefaultModel);
                    }

                    // リソースホルダーから通常のモデルに変更する
                    if (defaultModelType == ServerGroupType.Model
                        && targetModel.Type == ServerGroupType.ResourceHolder)
                    {
                        // グループのリソースグループIDにデフォルトモデルのリソースグループIDを設定して、アタッチする。
                        targetDefaultModel = serverGroupNew.Read(serverGroup.Identifier);
                        // Switching from ResourceHolder back to Model moves the ID the other way;
                        // the test above still sees the old type because targetModel.Type is only
                        // set afterwards.
                        targetDefaultModel.ResourceGroupId = targetModel.ResourceGroupId;
                        serverGroupNew.Attach(targetDefaultModel, targetDefaultModel.ResourceGroupId);
                        serverGroupNew.Update(targetDefaultModel);

                        // デフォルトモデルのリソースグループIDを削除する。
                        targetModel.ResourceGroupId = Guid.Empty;
                    }

                    // targetDefaultModel is still serverGroup unless one of the two branches
                    // re-read it from the database.
                    targetModel.Type = defaultModelType;
                    serverGroupNew.Update(targetModel);

                    // 種別の変更を反映する。
                    serverGroupNew.ChangeType(targetDefaultModel, oldDefaultModelType);
                    // Commit runs inside the reservation on the default model, so all these writes
                    // are committed while it is held.
                    transaction.Commit();
                }
            }
        }
        #endregion
    }
}
