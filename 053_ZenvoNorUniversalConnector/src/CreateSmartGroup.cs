/*
 * Creates one smart group with its condition under a given parent. The work is split across two
 * overrides that share the parentDetail field. ValidateParameter resolves the parent detail in its
 * own transaction, requires the name to be unused in that parent and built only from allowed
 * characters, and keeps the detail. InvokeImpl uses that stored detail, locks the parent unless it
 * is a dummy, creates the group and condition in a second transaction and commits. The add is
 * logged with the group's name after the lock is released.
 */
namespace ZenvoNor.UniversalConnector
{
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    #region "using"

    using System;
    using System.Globalization;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Condition;

    #endregion

    /// <summary>
    /// スマートグループ登録時の処理を行う操作契約クラスです。
    /// </summary>
    internal class CreateSmartGroup : OperationContract<object>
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
        private const string smartGroupParamKey = "smartGroup";
        private const string smartGroupConditionParamKey = "smartGroupCondition";

        /// <summary>
        /// 親グループのID
        /// </summary>
        private Guid parentGroupId;

        /// <summary>
        /// 親グループの詳細
        /// </summary>
        private SmartGroupParentDetail parentDetail;

        #endregion

        #region "Constructor"

        /// <summary>
        /// スマートグループを登録する。
        /// </summary>
        /// <param name="parentGroupId">親グループのID</param>
        /// <param name="smartGroup">スマートグループのモデル情報</param>
        /// <param name="smartGroupCondition">スマートグループ条件の値情報</param>
        public CreateSmartGroup(Guid parentGroupId, PhysicalGroup smartGroup, SmartGroupCondition smartGroupCondition)
        {
            this.parentGroupId = parentGroupId;
            this.ParameterList[smartGroupParamKey] = smartGroup;
            this.ParameterList[smartGroupConditionParamKey] = smartGroupCondition;
        }

        #endregion

        #region "method"

        /// <summary>
        /// パラメータの検証を行います
        /// </summary>
        protected override void ValidateParameter()
        {
            // The base validation runs before the uniqueness and character checks below.
            base.ValidateParameter();

            PhysicalGroup smartGroup = (PhysicalGroup)this.ParameterList[smartGroupParamKey];

            using (Transaction transaction = Cmdb.Default.GetTransaction())
            {
                // The detail is built with this validation transaction but is used again in
                // InvokeImpl with a different transaction.
                this.parentDetail = new SmartGroupParentDetail(transaction, this.parentGroupId);

                // スマートグループ名のユニークチェックを行う
                if (!this.parentDetail.IsNotExistName(transaction, smartGroup.Identifier, smartGroup.Name))
                {
                    throw new ExecuteException(Resource.ExecuteExceptionNotUnique);
                }

            }

            // スマートグループ名に不正な文字列が含まれていないか
            if (!Utility.IsFreeString(smartGroup.Name, Utility.AllowedStringForGroup))
            {
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, Resource.ArgumentExceptionMessage, smartGroup.Name));
            }

        }

        /// <summary>
        /// スマートグループを登録する。
        /// </summary>
        /// <returns>登録結果</returns>
        protected override object InvokeImpl()
        {
            Reservation[] reservations = null;
            // A dummy parent takes no lock, so reservations stays null and UnlockResource receives
            // null in the finally block.
            if (!this.parentDetail.IsDummy)
            {
                reservations = LockResource(this.parentDetail.GroupId);
            }

            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    SmartGroupCommon.CreateSmartGroup(transaction, this.parentDetail, 
                        (PhysicalGroup)this.ParameterList[smartGroupParamKey],
                        (SmartGroupCondition)this.ParameterList[smartGroupConditionParamKey]);

                    transaction.Commit();
                }
            }
            finally
            {
                this.UnlockResource(reservations);
            }

            // The name is read from the model after creation, so any change CreateSmartGroup made
            // to the model's Name appears in the log.
            this.InformationLog(EventHistoryLevel.StandardOutput, ActionLog.GetMessageWithTarget(EventData.EventHistory,
                Resource.TargetSmartGroup,
                ((PhysicalGroup)this.ParameterList[smartGroupParamKey]).Name,
                Resource.ActionAdd));
            return null;
        }
        #endregion
    }
}
