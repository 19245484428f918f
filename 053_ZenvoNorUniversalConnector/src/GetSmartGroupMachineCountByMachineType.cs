/*
 * Counts, for each requested smart group, the machines of a given machine type, optionally limited
 * by running status, and returns the counts keyed by group ID. All groups are handled in one
 * transaction. For each group a fresh target condition is built, narrowed to the group as parent
 * when the group is not at the top. The condition is then turned into a group condition and passed
 * to the machine DAO's count.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using DfDao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.ConfigurationManagement.Condition;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.Model;


namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// スマートグループ自身 と スマートグループにグループ指定で所属しているスマートグループの台数を指定したマシン種別のみで計算して取得するクラスです。
	/// </summary>
	class GetSmartGroupMachineCountByMachineType : OperationContract<Dictionary<Guid, int>>
	{
		private const string smartGroupIdsParamKey = "smartGroupIds";
		private const string machineTypeParamKey = "machineType";
		/// <summary>
		/// Kept outside ParameterList and passed unchanged, including null, to
		/// GetTargetConditionForVirtual.
		/// </summary>
		private RunningStatus? runningStatus;

		/// <summary>
		/// 操作を実行する権限を取得します。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.ViewGroup; }
		}


		public GetSmartGroupMachineCountByMachineType(List<Guid> smartGroupIds, MachineType machineType,
			RunningStatus? runningStatus)
		{
			this.runningStatus = runningStatus;
			this.ParameterList[smartGroupIdsParamKey] = smartGroupIds;
			this.ParameterList[machineTypeParamKey] = machineType;
		}

		/// <summary>
		/// スマートグループ自身 と スマートグループにグループ指定で所属しているスマートグループの台数を指定したマシン種別のみで計算して取得します。
		/// </summary>
		protected override Dictionary<Guid, int> InvokeImpl()
		{
			Dictionary<Guid, int> result = new Dictionary<Guid, int>();

			using (Transaction tran = Cmdb.Default.GetTransaction())
			{
				DfDao.Machine machineDao = tran.GetDao<DfDao.Machine>();

				// An empty list gives an empty dictionary; a repeated ID is counted again and its
				// entry is overwritten.
				foreach (Guid groupId in (List<Guid>)this.ParameterList[smartGroupIdsParamKey])
				{
					SmartGroupParentDetail groupInfo = new SmartGroupParentDetail(tran, groupId, true);

					//指定マシン種別の許可条件で絞込んだ条件式を取得 (each group's own, so one group's parent is not added to the next)
					ConditionUtility.TargetCondition condition
						= SmartGroupUtility.GetTargetConditionForVirtual((MachineType)this.ParameterList[machineTypeParamKey],
																		 this.runningStatus);

					//上位階層にグループ自身が存在していないかの条件を追加(Excludeのみで入れると条件が成り立たない為、存在していない条件も加える)
					if (groupInfo.IsTop == false)
					{
						// Top groups get no parent condition; the others are restricted to
						// machines whose ParentPhysicalGroupId equals the group's ID.
						condition.AddGuid(ConditionTargetType.ParentPhysicalGroupId, ConditionFormulaType.Equal, groupInfo.GroupId);
					}
					
					// グループに所属している物理サーバ・仮想サーバの台数を取得
					GroupCondition groupCondition
						= ConditionUtility.GetCondition(tran, ElementType.Machine, condition, groupId);
					result[groupId] = machineDao.GetMachineCount(groupCondition);
				}
			}
			return result;
		}
	}
}
