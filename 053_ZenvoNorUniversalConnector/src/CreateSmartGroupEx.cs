/*
 * Creates a smart group from a path string, or updates an existing one when the path already names
 * a smart group. ValidateParameter splits the path into a view and a group path and resolves it to
 * groupDetail, whose GroupId being Guid.Empty selects creation. On creation it resolves and checks
 * the parent, checks the name's characters and turns the join string into a new root condition. On
 * update it requires a smart group that has the Delete capability and loads that group's stored
 * condition tree as the root. Either way the target, formula and values are then checked against
 * that root. InvokeImpl repeats the GroupId test to lock the parent or the group, saves
 * topCondition, and logs Create or Update.
 */
namespace ZenvoNor.UniversalConnector
{
    #region "using"

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement.Condition;
    using ZenvoNor.ConfigurationManagement;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;

    #endregion

    /// <summary>
    /// スマートグループ登録時の処理を行う操作契約クラスです。
    /// </summary>
    internal class CreateSmartGroupEx : OperationContract<object>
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
        private const string smartGroupPathParamKey = "smartGroupPath";
        private const string joinParamKey = "join";
        private const string targetParamKey = "target";
        private const string formulaParamKey = "formula";

        /// <summary>
        /// パラメタ情報の値情報
        /// </summary>
        private List<string> values;

        /// <summary>
        /// 作成・更新する対象の詳細
        /// </summary>
        private SmartGroupdExtendedDetail groupDetail;

        /// <summary>
        /// 親グループの詳細
        /// </summary>
        private SmartGroupParentDetail parentDetail;

        /// <summary>
        /// スマートグループ条件の最上位情報
        /// </summary>
        private SmartGroupCondition topCondition;

        /// <summary>
        /// スマートグループ条件の情報
        /// </summary>
        private SmartGroupCondition condition;

        #endregion

        #region "Constructor"

        /// <summary>
        /// スマートグループを登録する。
        /// </summary>
        /// <param name="smartGroupPath">スマートグループのパス文字列</param>
        /// <param name="join">結合条件文字列</param>
        /// <param name="target">検索対象文字列</param>
        /// <param name="formula">条件式文字列</param>
        /// <param name="values">値</param>
        public CreateSmartGroupEx(string smartGroupPath, string join, string target, string formula, List<string> values)
        {
            this.ParameterList[smartGroupPathParamKey] = smartGroupPath;
            this.ParameterList[joinParamKey] = join;
            this.ParameterList[targetParamKey] = target;
            this.ParameterList[formulaParamKey] = formula;
            this.values = values;
        }

        #endregion

        #region "method"

        /// <summary>
        /// パラメータの検証を行います
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // And is the join used when the join parameter is missing or empty.
            ConditionJoinType join=ConditionJoinType.And;

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                ConditionUtility.TargetView view = ConditionUtility.TargetView.Resource;
                // These starting values are overwritten through the out parameters of
                // SplitGroupPath.
                string groupPath = "";
                // パスの分解
                SmartGroupUtility.SplitGroupPath((string)this.ParameterList[smartGroupPathParamKey], out view, out groupPath);
                this.groupDetail = new SmartGroupdExtendedDetail(transaction, view, groupPath);
                // An empty GroupId means the path did not resolve to an existing group, so a new
                // one is built under ParentGroupPath.
                if(this.groupDetail.GroupId == Guid.Empty)
                {
                    // Idが不明な場合は新規
                    this.parentDetail = new SmartGroupParentDetail(transaction, this.groupDetail.ViewType, this.groupDetail.ParentGroupPath);

                    //親グループのタイプをチェックする
                    SmartGroupUtility.CheckSmartGroupCreateToParent(transaction, this.parentDetail, this.groupDetail.ParentGroupPath);

                    // スマートグループ名に不正な文字列が含まれていないか
                    if (!Utility.IsFreeString(this.groupDetail.SmartGroupName, Utility.AllowedStringForGroup))
                    {
                        throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, this.groupDetail.SmartGroupName));
                    }

                    // 結合条件の変換
                    if (this.ParameterList.ContainsKey(joinParamKey) && ((string)this.ParameterList[joinParamKey]).Length > 0)
                    {
                        object obj = ConditionUtility.ConvertValue(this.ParameterList[joinParamKey], typeof(ConditionJoinType));
                        join = obj == null ? ConditionJoinType.None : (ConditionJoinType)obj;
                        if (join == ConditionJoinType.None || !Enum.IsDefined(typeof(ConditionJoinType), join))
                        {
                            throw new ArgumentException(
                                String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageInputDataIsInvalid,
                                    (string)this.ParameterList[joinParamKey]));
                        }
                    }
                    // The new group starts with a fresh root condition carrying the chosen join,
                    // and CheckConditionSetting below works against this root.
                    this.condition = new SmartGroupCondition(join);
                }
                else
                {
                    // Idがわかっている場合は更新
                    if (this.groupDetail.GroupType != GroupTypeForSmartGroup.SmartGroup)
                    {
                        // 普通のグループ以外にはできない
                        throw new ArgumentException(
                            String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessageSpecifyNotSmartGroup,
                                (string)this.ParameterList[smartGroupPathParamKey]));
                    }

                    // 削除可能機能を持つかチェック
                    ConfigurationManagement.Dao.PhysicalGroup physicalGroupDao = transaction.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                    PhysicalGroup physicalGroup = physicalGroupDao.Read(this.groupDetail.GroupId);
                    // The stored group must have the Delete bit in its NodeCapability flags. For
                    // example, capabilities without Delete give a masked result that is not equal
                    // to Delete, and the update is refused.
                    if ((physicalGroup.NodeCapability & NodeCapability.Delete) != NodeCapability.Delete)
                    {
                        // 削除不可の場合もエラーになる
                        throw new ArgumentException(
                            String.Format(CultureInfo.InvariantCulture, Resource.ExecuteExceptionCannotDelete,
                            (string)this.ParameterList[smartGroupPathParamKey]));
                    }

                    // 最上位の条件構造を取得
                    ConfigurationManagement.Dao.SmartGroupCondition dao = transaction.GetDao<ConfigurationManagement.Dao.SmartGroupCondition>();
                    // The existing tree is loaded so that the new condition setting is checked
                    // against, and saved with, the group's current conditions.
                    this.condition = ConditionUtility.MakeHierarchy(dao.Enumerate(this.groupDetail.GroupId));
                    join = this.condition.JoinType;
                }
                // Both branches end here so topCondition refers to the root condition that
                // InvokeImpl will save.
                this.topCondition = this.condition;

                // データ自体の検証
                SmartGroupCommon.CheckConditionSetting(this.condition, view,
                    this.ParameterList[targetParamKey], this.ParameterList[formulaParamKey], this.values);
            }

        }

        /// <summary>
        /// スマートグループを登録する。
        /// </summary>
        /// <returns>登録結果</returns>
        protected override object InvokeImpl()
        {
            Reservation[] reservations = null;
            string name = string.Empty;
            // This repeats the validation-time test: an empty GroupId creates the group and any
            // other value updates it.
            if (this.groupDetail.GroupId == Guid.Empty)
            {
                // A dummy parent is not locked, and the null reservations are passed to
                // UnlockResource.
                if (!this.parentDetail.IsDummy)
                {
                    reservations = LockResource(this.parentDetail.GroupId);
                }

                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        // The model is built from the name alone and then created under the stored
                        // parent detail with the validated root condition.
                        PhysicalGroup physicalGroup = SmartGroupCommon.MakeSmartGroupModel(this.groupDetail.SmartGroupName);
                        SmartGroupCommon.CreateSmartGroup(transaction, this.parentDetail, physicalGroup, this.topCondition);
                        // The name is captured inside the transaction so the log after unlocking
                        // can use it.
                        name = physicalGroup.Name;
                        transaction.Commit();
                    }
                }
                finally
                {
                    this.UnlockResource(reservations);
                }

                this.InformationLog(EventHistoryLevel.StandardOutput, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetSmartGroup,
                    name,
                    Resource.ActionCreate));

            }
            else
            {
                // An update locks the group itself rather than its parent.
                reservations = LockResource(this.groupDetail.GroupId);
                try
                {
                    using (Transaction transaction = Cmdb.Default.GetTransaction())
                    {
                        ConfigurationManagement.Dao.PhysicalGroup physicalGroupDao = transaction.GetDao<ConfigurationManagement.Dao.PhysicalGroup>();
                        // The group is re-read in this transaction and passed to UpdateSmartGroup
                        // together with the condition tree validated earlier.
                        PhysicalGroup physicalGroup = physicalGroupDao.Read(this.groupDetail.GroupId);
                        SmartGroupCommon.UpdateSmartGroup(transaction, physicalGroup, this.topCondition, false);
                        name = physicalGroup.Name;

                        transaction.Commit();
                    }
                }
                finally
                {
                    this.UnlockResource(reservations);
                }

                this.InformationLog(EventHistoryLevel.StandardOutput, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                    Resource.TargetSmartGroup,
                    name,
                    Resource.ActionUpdate));
            }
            return null;
        }
        #endregion
    }
}
