/*
 * Creates a new group together with its default model in one configuration transaction and returns
 * null. The constructor stores both objects in ParameterList. TargetResourceIdList reads the
 * group's parent id for the permission check, and InvokeImpl reads both objects back. While
 * holding the lock on the UniversalConnectorServer type, InvokeImpl checks that the group is
 * available, creates it, and may attach it to a resource group. It then fills the model from the
 * group and creates it beneath it. The information log is written only after the commit succeeds.
 */
using System;
using System.Collections.Generic;
using C = ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Dao;

using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// グループとモデルを作成するクラス
    /// </summary>
    internal class CreateGroupAndModel : OperationContract<object>
    {

        #region 常数定義

        private const string KEY_GROUP = "group";
        private const string KEY_MODEL = "model";
        #endregion

        #region プロパティ

        /// <summary>
        /// 操作を行うために必要な権限を取得
        /// </summary>
        protected override UserAccountType Authority
        {
            get
            {
                return UserAccountType.Sales;
            }
        }

        /// <summary>
        /// イベントを発行するかどうかを取得する
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// ロール権限を判定するかどうかを取得する
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// 権限判定のキーワードを取得する
        /// </summary>
        protected override string PrivilegeKeyword
        {
            get { return "creategroup"; }
        }

        /// <summary>
        /// 権限判定のターゲットのリソースＩｄを取得する
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get
            {
                ZenvoNor.Model.ServerGroup gr = (ZenvoNor.Model.ServerGroup)ParameterList[KEY_GROUP];
                // The privilege is checked on the parent the new group is placed under, since the
                // group itself does not exist yet.
                return new List<Guid>() { gr.ParentGroupId };
            }
        }

        /// <summary>
        /// 権限判定のターゲットのリソース種別を取得する
        /// </summary>
        protected override ElementType TargetResourceType
        {
            get { return ElementType.ServerGroup; }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="group"></param>
        /// <param name="defaultModel"></param>
        public CreateGroupAndModel(ZenvoNor.Model.ServerGroup group, ZenvoNor.Model.ServerGroup defaultModel)
        {
            ParameterList[KEY_GROUP] = group;
            ParameterList[KEY_MODEL] = defaultModel;
        }
        #endregion

        #region InvokeImpl
        /// <summary>
        /// グループ・モデルの同時作成処理を行う
        /// </summary>
        /// <returns></returns>
        protected override object InvokeImpl()
        {
            ZenvoNor.Model.ServerGroup group = (ZenvoNor.Model.ServerGroup)ParameterList[KEY_GROUP];
            ZenvoNor.Model.ServerGroup model = (ZenvoNor.Model.ServerGroup)ParameterList[KEY_MODEL];

            lock (typeof(UniversalConnectorServer))
            {
                // The availability check runs before the transaction opens but under the same lock
                // as the creates, so no other operation holding this lock can add a conflicting
                // group in between.
                if (!UniversalConnectorServer.IsAvailableServerGroup(group))
                {
                    throw new ArgumentException(Resource.ExecuteExceptionNotUnique);
                }
                using (C.Transaction t = C.Cmdb.Default.GetTransaction())
                {
                    Logger.ServerGroupLogging(group);

                    ZenvoNor.ConfigurationManagement.Dao.ServerGroup dao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
                    // The group gets priority 1 here and its default model priority 10 below.
                    group.Priority = 1;
                    Logger.ServerGroupLogging(group);
                    dao.Create(group);

                    // モデルタイプがリソースグループだった場合
                    // 関連付けリストに登録する
                    if (model.Type == ServerGroupType.ResourceGroup && (group.ResourceGroupId != Guid.Empty))
                    {
                        // Attachment depends on the model's type, not the group's: it happens only
                        // when the model is a ResourceGroup and the group names a resource group,
                        // so an empty ResourceGroupId skips it.
                        dao.Attach(group, group.ResourceGroupId);
                    }
                    // The model takes the group's name and is linked through the group's
                    // Identifier as its parent, which is why the group is created before the
                    // model.
                    model.Name = group.Name;
                    model.SubType = ServerGroupSubType.DefaultModel;
                    model.ParentGroupId = group.Identifier;

                    model.Priority = 10;

                    model.PoolServerSearchMode = group.PoolServerSearchMode;

                    dao.Create(model);

                    // 省電力モデルだった場合
                    if (model.Type == ServerGroupType.VMServer)
                    {
                        // For a VMServer model these load thresholds and the reserve count are
                        // added after the model has been created, so the Update below is what
                        // stores them; for other model types no extended parameters are added
                        // here.
                        model.ExtendedParameters.Add("HighLoadBound", "60");
                        model.ExtendedParameters.Add("DesiredLoadUB", "50");
                        model.ExtendedParameters.Add("DesiredLoadLB", "10");
                        model.ExtendedParameters.Add("LowLoadBound", "5");
                        model.ExtendedParameters.Add("NumReserveMachines", "1");
                        model.ExtendedParameters.Add("VMOptimizationIsAvailable", Boolean.FalseString);
                        dao.Update(model);
                    }

                    // トランザクションをコミット
                    t.Commit();

                }
                // Logged outside the transaction but still inside the lock, and reached only when
                // Commit did not throw.
                InformationLog(EventHistoryLevel.Information, ActionLog.GetMessageWithTarget(EventData.EventHistory, ActionLog.GetGroupTypeString(group), group.Name, Resource.ActionAdd));
                // The operation has no result value, so callers always get null.
                return null;
            }
        }
        #endregion
    }
}
