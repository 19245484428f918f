/*
 * Builds JobDetail objects for the execution histories of one model, chosen either by identifier
 * or by name. InvokeImpl reads the histories, sorted by periodFlag and limited by maxCount, and
 * then all actions of the same model in one transaction. It attaches to each history the actions
 * that share its EventNumber, keeping their order from the DAO.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	[OperationBehavior(
		typeof(CommonUniversalFilter),
		"EnumerateJobHistoryByModel")]
	[System.ComponentModel.Description("ジョブ一覧情報を取得する")]
	internal class EnumerateJobHistoryByModel : OperationContract<IEnumerable<JobDetail>>
	{
		private Guid identifier;
		private string name;
		private ElementType type;
		private Guid baseId;
		private bool periodFlag;
		private int maxCount;
        
		// 認証に使用するユーザーアカウントのタイプを取得します。
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}

		internal EnumerateJobHistoryByModel(
				Guid identifier, string name, ElementType type,
				Guid baseId, bool periodFlag, int maxCount)
		{
			this.identifier = identifier;
			this.name = name;
			this.type = type;
			this.baseId = baseId;
			this.periodFlag = periodFlag;
			this.maxCount = maxCount;
		}
		protected override IEnumerable<JobDetail> InvokeImpl()
		{
			List<JobDetail> result = new List<JobDetail>();

			// CMDBアクセスする処理をトランザクションが掛かった同一スコープ直下で記述
			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				// periodFlag true sorts ascending, false sorts descending.
				SortOrder so = periodFlag ? SortOrder.Ascending : SortOrder.Descending;
				Dao.EventHistory historyDao = session.GetDao<Dao.EventHistory>();
				historyDao.ExtendedParameterFlag = false;
				List<EventHistory> histories = new List<EventHistory>();

				// A non-empty identifier takes precedence over name; when both are empty no
				// histories are read and the result is empty.
				if (this.identifier != Guid.Empty)
				{
					histories = new List<EventHistory>(historyDao.Enumerate(
						this.identifier, this.type, this.baseId, so, this.maxCount));
				}
				else if (!string.IsNullOrEmpty(this.name))
				{
					histories = new List<EventHistory>(historyDao.Enumerate(
						this.name, this.type, this.baseId, so, this.maxCount));
				}

				Dao.EventAction actionDao = session.GetDao<Dao.EventAction>();
				List<EventAction> actions = new List<EventAction>();

				// Actions are chosen by the same identifier-or-name rule, so they come from the
				// model whose histories were read.
				if (this.identifier != Guid.Empty)
				{
					actions = new List<EventAction>(
						actionDao.Enumerate(this.identifier, this.type));
				}
				else if (!string.IsNullOrEmpty(this.name))
				{
					actions = new List<EventAction>(actionDao.Enumerate(this.name, this.type));
				}

				foreach (EventHistory history in histories)
				{
					JobDetail detail = new JobDetail(history);
					List<EventAction> filtered = new List<EventAction>();
					// Every action is scanned once per history, so the work grows with histories
					// times actions.
					foreach (EventAction ea in actions)
					{
						if (ea.EventNumber == history.EventNumber)
						{
							filtered.Add(ea);
						}
					}
					foreach (EventAction ea in filtered)
					{
						detail.EventActionList.Add(ea);
					}
					result.Add(detail);
				}
			}

			return result;
		}
	}
}
