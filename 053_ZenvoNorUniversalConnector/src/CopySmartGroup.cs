/*
 * Copies each requested smart group under the same parent, giving the copy a new unique name, a
 * fresh identifier and a rebuilt copy of the source's condition tree. The constructor stores the
 * ID list in ParameterList, and InvokeImpl reads it back, locks all the IDs, then creates every
 * copy inside one transaction that is committed only after the whole loop finishes. Any throw
 * inside the loop leaves before Commit is reached. The reservations are released in a finally
 * block, and afterwards one event log entry lists the source groups' names.
 */
namespace ZenvoNor.UniversalConnector
{
    #region "using"

    using System;
    using System.Collections.Generic;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Condition;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using SystemProvisioning = ZenvoNor;

    #endregion

    /// <summary>
    /// スマートグループのコピー時の処理を行う操作契約クラスです。
    /// </summary>
    internal class CopySmartGroup : OperationContract<object>
    {
        #region "Property"
        /// <summary>
        /// 操作権限
        /// </summary>
        protected override UserAccountType Authority { get { return UserAccountType.Administrators; } }

        /// <summary>
        /// 操作ログ用のイベントを行うか
        /// </summary>
        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region "Field"

        /// <summary>
        /// パラメタ情報のキー文字列
        /// </summary>
        private const string smartGroupIdsParamKey = "smartGroupIds";

        #endregion

        #region "Constructor"

        /// <summary>
        /// コピーのスマートグループを取得する。
        /// </summary>
        /// <param name="smartGroupIds">スマートグループのID一覧</param>
        public CopySmartGroup(List<Guid> smartGroupIds)
        {
            // InvokeImpl reads the list back from ParameterList with this same key and casts it to
            // List<Guid>, so the key and the stored type must match in both places.
            this.ParameterList[smartGroupIdsParamKey] = smartGroupIds;
        }

        #endregion

        #region "method"

        /// <summary>
        /// スマートグループを登録する。
        /// </summary>
        /// <returns>登録結果</returns>
        protected override object InvokeImpl()
        {
            List<Guid> smartGroupIds = (List<Guid>)this.ParameterList[smartGroupIdsParamKey];
            List<string> groupNames = new List<string>();

            // Every source group is locked before the transaction opens; UnlockResource in the
            // finally block releases these reservations even when a copy throws.
            Reservation[] reservations = LockResource(smartGroupIds.ToArray());
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    // 対象を取得する
                    ConfigurationManagement.Dao.PhysicalGroup physicalGroupDao = transaction.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                    ConfigurationManagement.Dao.SmartGroupCondition smartGroupConditionDao = transaction.GetDao<ConfigurationManagement.Dao.SmartGroupCondition>();
                    foreach (Guid id in smartGroupIds)
                    {
                        PhysicalGroup model = physicalGroupDao.Read(id);
                        if (model != null && model.Name != null)
                        {
                            // The name is recorded before the model is renamed below, so the log
                            // lists the source groups' names rather than the generated ones; a
                            // group read as null or with a null name is left out of the log.
                            groupNames.Add(model.Name);
                        }

                        // 詳細情報取得
                        SmartGroupParentDetail detail = new SmartGroupParentDetail(transaction, id, true);

                        // コピー後の新しいグループ名を生成する
                        List<string> groupNameList = new List<string>(detail.GetGroupNameInParent(transaction, id));
                        string newGroupName;
                        // MakeUniqueName derives a name that avoids groupNameList, and
                        // TryCutOverStringFromName fits it to the maximum smart group name length.
                        // If that fails, ExecuteException leaves the loop before Commit, so this
                        // group and any earlier copies in the same call are never committed.
                        if (!SystemProvisioning.Utility.TryCutOverStringFromName(SystemProvisioning.Utility.MakeUniqueName(model.Name, groupNameList), groupNameList,
                                Utility.GetMaxLength(Utility.StringCheckType.SmartGroupName), out newGroupName))
                        {
                            throw new ExecuteException(Resource.ExceptionMessageCannotCopyWithName);
                        }

                        // スマートグループの名称項目とIdentifierを差し替える
                        model.Name = newGroupName;
                        // The copy receives a new identifier so it does not carry the source
                        // group's identifier into CreateSmartGroup.
                        model.Identifier = Guid.NewGuid();

                        // スマートグループの条件構造を取得し作り直す
                        SmartGroupCondition condition = ConditionUtility.MakeHierarchy(
                            smartGroupConditionDao.Enumerate(id)
                        );
                        // A source with no stored condition rows yields a null hierarchy and is
                        // reported as group not found, which aborts the whole copy.
                        if (condition == null)
                        {
                            throw new ExecuteException(Resource.ArgumentExceptionMessageGroupNotFound);
                        }
                        // The condition passes through ResetCondition before it is attached to the
                        // new group.
                        condition = SmartGroupUtility.ResetCondition(condition);

                        detail.CreateSmartGroup(transaction, model, condition);

                    }

                    // There is one commit for all groups, reached only after every copy in the
                    // list has been created.
                    transaction.Commit();
                }
            }
            finally
            {
                this.UnlockResource(reservations);
            }

            // The log runs after the locks are released and only when the transaction was
            // committed, because any exception above skips this line.
            this.InformationLog(EventHistoryLevel.StandardOutput, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                Resource.TargetSmartGroup,
                ActionLog.GetTargets(groupNames),
                Resource.ActionCopy));
            return null;
        }

        #endregion
    }
}
