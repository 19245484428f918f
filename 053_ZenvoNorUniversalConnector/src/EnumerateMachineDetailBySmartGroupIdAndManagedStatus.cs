/*
 * Lists machine details for the machines in a smart group that also match a managed-status
 * condition, declaring Viewer as its authority. The constructor keeps the group id in a field and
 * the managed status in ParameterList. InvokeImpl turns the status into a target condition with
 * SmartGroupUtility.GetTargetConditionForResourceMachine and combines it with the group inside a
 * transaction. It then fetches the matching ids from the machine DAO and hands them to
 * MachineUtility.CollectMachineDetail. No running status takes part in the condition.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.ConfigurationManagement.Condition;
using static ZenvoNor.ConfigurationManagement.Condition.ConditionUtility;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.UniversalConnector
{
    using MachineDetail = ZenvoNor.Model.MachineDetail;
    /// <summary>
    /// 機器詳細情報リストを取得する
    /// <para>
    /// 機器情報列挙メソッドからの内容から関連する機器が存在しなかったり、概要情報のみのものは
    /// 戻り値から取り除かれる
    /// </para>
    /// </summary>
    class EnumerateMachineDetailBySmartGroupIdAndManagedStatus : OperationContract<IEnumerable<MachineDetail>>
    {
        #region

        /// <summary>
        /// Set only in the constructor and read when the group condition is built.
        /// </summary>
        Guid smartGroupId;
        private const string managedStatusParamKey = "managedStatus";

        /// <summary>
        /// 利用可能な権限を取得する
        /// </summary>
        protected override UserAccountType Authority
        {
            get { return UserAccountType.Viewer; }
        }
        #endregion
        #region 公開メソッド
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public EnumerateMachineDetailBySmartGroupIdAndManagedStatus(
        	Guid smartGroupId,
        	ManagedStatus managedStatus)
        {
			this.smartGroupId = smartGroupId;
        	// Stored as an object under managedStatusParamKey. InvokeImpl casts it back to
        	// ManagedStatus, so the key and the type must match on both sides.
        	ParameterList[managedStatusParamKey] = managedStatus;
        }

        /// <summary>
        /// Invoke時に実行される処理クラス
        /// </summary>
        /// <returns>スクリプトラン単位で共有するデータ</returns>
        protected override IEnumerable<MachineDetail> InvokeImpl()
        {
        	// Computed before the transaction opens, because only the stored status is needed.
        	var targetCondition = SmartGroupUtility.GetTargetConditionForResourceMachine((ManagedStatus)ParameterList[managedStatusParamKey]);

            using (var transaction = Cmdb.Default.GetTransaction())
            {
            	var condition = ConditionUtility.GetCondition(transaction, ElementType.Machine, targetCondition, smartGroupId);
				var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                // The ids come from the combined group-and-status condition, and only these ids
                // reach CollectMachineDetail.
                var ids = machineDao.GetMachineIds(condition);
                return MachineUtility.CollectMachineDetail(transaction, ids);
            }
        }
		#endregion
	}
}
