/*
 * Lists machine details for the machines matching a smart group combined with a machine-type and
 * optional running-status condition, declaring Viewer as its authority. The constructor stores the
 * group id and status in fields and the machine type in ParameterList. InvokeImpl builds a target
 * condition from type and status and merges it with the smart group's condition inside a
 * transaction. It then asks the machine DAO for the matching ids and passes them to
 * CollectMachineDetail in the same transaction.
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
	/// </summary>
	class EnumerateMachineDetailBySmartGroupIdAndMachineType : OperationContract<IEnumerable<MachineDetail>>
	{
		private const string machineTypeParamKey = "machineType";

		private Guid smartGroupId;
		/// <summary>
		/// A null status is passed through as is to GetTargetConditionForVirtual, which decides
		/// what null means.
		/// </summary>
		private RunningStatus? runningStatus;

		/// <summary>
		/// 利用可能な権限を取得する
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Viewer; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public EnumerateMachineDetailBySmartGroupIdAndMachineType(
			Guid smartGroupId,MachineType machineType,
			RunningStatus? runningStatus)
		{
			this.smartGroupId = smartGroupId;
			this.runningStatus = runningStatus;
			ParameterList[machineTypeParamKey] = machineType;
        }

        /// <summary>
        /// Invoke時に実行される処理クラス
        /// </summary>
        /// <returns>スクリプトラン単位で共有するデータ</returns>
        protected override IEnumerable<MachineDetail> InvokeImpl()
        {
			// Built before the transaction opens, because it needs only the constructor arguments.
			TargetCondition targetCondition = 
				SmartGroupUtility.GetTargetConditionForVirtual((MachineType)ParameterList[machineTypeParamKey], runningStatus);

			using (var transaction = Cmdb.Default.GetTransaction())
			{
				// The group is given by id, so this overload receives the open transaction along
				// with the id.
				GroupCondition condition = ConditionUtility.GetCondition(transaction, ElementType.Machine, targetCondition, smartGroupId);
				var machineDao = transaction.GetDao<ConfigurationManagement.Dao.Machine>();
                var ids = machineDao.GetMachineIds(condition);
				return MachineUtility.CollectMachineDetail(transaction, ids);
			}
        }

    }
}
