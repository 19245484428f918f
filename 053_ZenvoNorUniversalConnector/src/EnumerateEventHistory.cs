/*
 * Returns one page of up to 100 execution histories that match a built condition. Users with a
 * role assigned are rejected first. The condition ANDs a level above None, a date no later than
 * baseDate and each caller filter, and adds an OR group of machine identifiers when any are given.
 * The EventHistory DAO then reads the page that index selects.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using ZenvoNor.ConfigurationManagement.Condition.Core;
using ZenvoNor.ConfigurationManagement.Condition;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
    using EventHistory = ZenvoNor.Model.EventHistory;
	/// <summary>
	/// ジョブを一覧するクラスです。
	/// </summary>
	[OperationBehavior(
		typeof(CommonUniversalFilter),
		"EnumerateEventHistory")]
	[System.ComponentModel.Description("実行履歴(job)一覧を取得する")]
	internal class EnumerateEventHistory : OperationContract<IEnumerable<EventHistory>>
	{
		/// <summary>
		/// Page size; also used to work out the start position from index.
		/// </summary>
		private const int MaxCount = 100;

		/// <summary>
		/// 認証に使用するユーザーアカウントのタイプを取得します。
		/// </summary>
		/// <value>認証に使用するユーザーアカウントのタイプ。</value>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}

		/// <summary>
		/// ログに関するトレース出力を行うかどうかを取得します。
		/// </summary>
		/// <value>ログに関するトレース出力を行う場合は <c>true</c>、
		/// 行わない場合は <c>false</c>。</value>
		protected override bool Logging
		{
			get { return false; }
		}
		private DateTime baseDate;
		private int index;
		private EventFilter[] filterList;
		private Guid[] machineIdentifierList;

		/// <summary>
		/// <see cref="EnumerateEventHistory"/>のインスタンスを初期化します。
		/// </summary>
		internal EnumerateEventHistory(DateTime baseDate, int index, EventFilter[] filterList, Guid[] identifierList)
		{
			this.baseDate = baseDate;
			this.index = index;
			this.filterList = filterList;
			this.machineIdentifierList = identifierList;
		}

		/// <summary>
		/// <see cref="Operation{TResult}.InvokeImpl"/>を参照してください。
		/// </summary>
		protected override IEnumerable<EventHistory> InvokeImpl()
		{
			#region 一般権限はジョブ情報取得不可能
			var user = UserManagement.GetLogOnUser();
			// Users with an assigned role are refused before any query runs.
			if (UserManagement.IsRoleAssignedUser(user.Authority))
			{
				throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ArgumentExceptionMessageNoPermission));
			}
			#endregion 一般権限はジョブ情報取得不可能
			
			List<EventHistory> result = new List<EventHistory>();
			ConditionUtility.TargetCondition conditionRoot;
			conditionRoot = new ConditionUtility.TargetCondition(ConditionJoinType.And);

			// Histories at level None are never returned.
			conditionRoot.AddNumeric(ConditionTargetType.EventHistoryEventHistoryLevel, ConditionFormulaType.Greater, EventHistoryLevel.None);
			conditionRoot.AddDatetime(ConditionTargetType.EventHistoryEventDate, ConditionFormulaType.LessEqual, baseDate);
			if (filterList != null)
			{
				foreach (EventFilter filter in filterList)
				{
					// Each filter is cast into the condition's target type and ANDed with the
					// root; a null filterList adds nothing.
					conditionRoot.AddNumeric(
						(ConditionTargetType)filter.Target, filter.Formula, filter.Value);
				}
			}

            // The nested group ORs the machine IDs, so a history passes if it matches any one of
            // them; an empty array adds no machine restriction.
            if (this.machineIdentifierList != null && this.machineIdentifierList.Length > 0) {
                ConditionUtility.TargetCondition sub = conditionRoot.AddNested(ConditionJoinType.Or);
                foreach(Guid uuid in this.machineIdentifierList){
                    sub.AddGuid(ConditionTargetType.EventHistoryMachineIdentifier,
                        ConditionFormulaType.Equal, uuid);
                }
            }

			GroupCondition condition = ConditionUtility.GetCondition(ElementType.EventHistory, conditionRoot);

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Dao.EventHistory dao = session.GetDao<Dao.EventHistory>();
				// The start is index*100+1, so index 0 passes 1 and index 2 passes 201, each with
				// a count of 100.
				result.AddRange(dao.EnumerateByCondition(condition, (index * MaxCount) + 1, MaxCount));
			}
			return result;
		}
	}
}
