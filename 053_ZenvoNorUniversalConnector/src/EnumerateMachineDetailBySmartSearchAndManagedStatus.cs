/*
 * Lists machine details that match both a smart search condition and a managed status, optionally
 * limited to one group. The parent group id and the condition are kept in fields, and the status
 * is kept in ParameterList. ValidateParameter rejects a null condition before InvokeImpl runs.
 * InvokeImpl turns the status into a target condition and, when the parent is not the top, adds an
 * exact match on its group id. It merges that with the smart search into one machine condition,
 * reads the matching machine ids, and collects their details with the same transaction.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// <para>スマート検索条件と運用状態で機器を検索するオペレーションです。</para>
    /// </summary>
    internal class EnumerateMachineDetailBySmartSearchAndManagedStatus : OperationContract<IEnumerable<MachineDetail>>
    {
        /// <summary>
        /// パラメータリストの運用状態キー。
        /// </summary>
        private const string managedStatusParamKey = "managedStatus";

        /// <summary>
        /// 親グループの識別子。
        /// </summary>
        private Guid parentGroupId;

        /// <summary>
        /// スマート検索条件。
        /// </summary>
        private SmartGroupCondition smartSearch;

        /// <summary>
        /// オペレーションを実行するための権限。
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Sub2; }
        }

        /// <summary>
        /// <para>オブジェクトを初期化します。</para>
        /// </summary>
        /// <param name="parentGroupId">親グループの識別子。</param>
        /// <param name="smartSearch">スマート検索条件。</param>
        /// <param name="managedStatus">運用状態条件。</param>
        public EnumerateMachineDetailBySmartSearchAndManagedStatus(Guid parentGroupId, SmartGroupCondition smartSearch, ManagedStatus managedStatus)
        {
            this.parentGroupId = parentGroupId;
            this.smartSearch = smartSearch;
            ParameterList[managedStatusParamKey] = managedStatus;
        }

        /// <summary>
        /// <para>オペレーションのパラメータを検査します。</para>
        /// </summary>
        protected override void ValidateParameter()
        {
            base.ValidateParameter();

            // パラメータが条件部品の場合、nullの場合は処理を中断。
            if (this.smartSearch == null)
            {
                // The message is built from the localized argument-error text with the parameter
                // name "smartSearch".
                throw new ArgumentException(string.Format(base.GetLocalizedMessage(ArgumentExceptionResourceKey), "smartSearch"));
            }
        }

        /// <summary>
        /// スマート検索条件と運用状態で機器を検索します。
        /// </summary>
        /// <returns>
        /// 機器一覧。
        /// </returns>
        protected override IEnumerable<MachineDetail> InvokeImpl()
        {
            // The managed status is read back from ParameterList and cast, so the constructor must
            // store a ManagedStatus under this key.
            ConditionUtility.TargetCondition managedStatusCondition = SmartGroupUtility.GetTargetConditionForResourceMachine((ManagedStatus)this.ParameterList[managedStatusParamKey]);
            using (Transaction t = Cmdb.Default.GetTransaction())
            {
                t.GetDao<ZenvoNor.ConfigurationManagement.Dao.PhysicalGroup>();
                SmartGroupParentDetail parent = new SmartGroupParentDetail(t, this.parentGroupId);

                // For the top group no group filter is added, so the search spans all machines
                // that match the other conditions.
                if (!parent.IsTop)
                {
                    // For a non-top parent with id G, only machines whose logical group id exactly
                    // equals G match.
                    managedStatusCondition.AddGuid(ConditionTargetType.MachineLoadConditionLogicalGroupId, ConditionFormulaType.ExactMatch, parent.GroupId);
                }

                var condition = ZenvoNor.ConfigurationManagement.Condition.ConditionUtility.GetCondition(ElementType.Machine, managedStatusCondition, this.smartSearch);
                var machineDao = t.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                var machines = machineDao.GetMachineIds(condition);
                // The details are collected with the same transaction t that produced the matching
                // ids.
                return MachineUtility.CollectMachineDetail(t, machines);
            }
        }
    }
}
