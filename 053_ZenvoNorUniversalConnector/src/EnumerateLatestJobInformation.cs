/*
 * Returns the latest jobs with their actions and status counts, or the latest management logs, for
 * the logged-on user and their child users. When the caller passes the update time it last saw and
 * the matching table's UpdateDate is unchanged, an empty result is returned without any query.
 * Otherwise one transaction reads the latest jobs and their actions, counting statuses in the same
 * pass, and then either stores the job list or reads the log list, depending on isLogTarget. Any
 * exception is logged, and whatever was filled so far is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using System.Globalization;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 最近の job の情報一式を取得します
	/// (負荷軽減化のため、外部から job の更新情報を反映する仕様になっています。)
	/// </summary>
	[OperationBehavior(
		typeof(CommonUniversalFilter),
		"EnumerateLatestJobInformation")]
	[System.ComponentModel.Description("操作履歴一式を取得する")]
	internal class EnumerateLatestJobInformation : OperationContract<LatestJobInformation>
	{
		/// <summary>
		/// 認証に使用するユーザーアカウントのタイプを取得します。
		/// </summary>
		/// <value>認証に使用するユーザーアカウントのタイプ。</value>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}

		/// <summary>
		/// <see cref="EnumerateLatestJobInformation"/>のトレース出力を行うかどうかを取得します。
		/// </summary>
		/// <value>トレース出力を行う場合は <c>true</c>、
		/// 行わない場合は <c>false</c>。</value>
		protected override bool Logging
		{
			get { return false; }
		}

		/// <summary>
		/// Default look-back of one hour, which stays in effect for the constructor that takes no
		/// interval.
		/// </summary>
		TimeSpan interval = new TimeSpan(1, 0, 0);

		int count;

		DateTime? logUpdateDate = null;

		DateTime? jobUpdateDate = null;

		DateTime? actionUpdateDate = null;

		bool isLogTarget;

		/// <summary>
		/// <see cref="EnumerateLatestJobInformation"/>のインスタンスを初期化します。
		/// </summary>
		/// <param name="interval">問い合わせる期間。</param>
		/// <param name="count">問い合わせる数。</param>
		public EnumerateLatestJobInformation(
			TimeSpan interval,
			int count,
			DateTime? jobUpdateDate,
			DateTime? actionUpdateDate,
			bool isLogTarget)
		{
			this.interval = interval;
			this.count = count;
			this.jobUpdateDate = jobUpdateDate;
			this.actionUpdateDate = actionUpdateDate;
			this.isLogTarget = isLogTarget;
		}

		/// <summary>
		/// <see cref="EnumerateLatestJobInformation"/>のインスタンスを初期化します。
		/// </summary>
		/// <param name="count">問い合わせる数。</param>
		/// <param name="logUpdateDate">既に持っている統合ログの最終更新日時。</param>
		public EnumerateLatestJobInformation(
			int count,
			DateTime? logUpdateDate,
			bool isLogTarget)
		{
			// This constructor leaves interval at its one-hour default and sets no job or action
			// update times.
			this.count = count;
			this.logUpdateDate = logUpdateDate;
			this.isLogTarget = isLogTarget;
		}

		/// <summary>
		/// <see cref="Operation{TResult}.InvokeImpl"/>を参照してください。
		/// </summary>
		protected override LatestJobInformation InvokeImpl()
		{
			LatestJobInformation result = new LatestJobInformation();

			try
			{
				// ジョブ
				if (this.logUpdateDate.HasValue || this.jobUpdateDate.HasValue || this.actionUpdateDate.HasValue)
				{
					// Equal times mean nothing has changed since the caller's last read, so an
					// empty result is returned.
					if (this.isLogTarget &&
						Dao.Element<ManagementLogHistory>.UpdateDate == this.logUpdateDate)
					{
						return result;
					}
					if (!this.isLogTarget &&
						Dao.Element<EventAction>.UpdateDate == this.actionUpdateDate)
					{
						return result;
					}
				}

				// DBから全てのジョブ情報、ログ情報を取得します。
				using (Transaction session = Cmdb.Default.GetTransaction())
				{
					// 最新のnジョブ
					Dao.EventHistory jobDao = session.GetDao<Dao.EventHistory>();
					Dao.EventAction actionDao = session.GetDao<Dao.EventAction>();
					Dao.ManagementLogHistory logDao = session.GetDao<Dao.ManagementLogHistory>();

					List<JobDetail> details = new List<JobDetail>();

					// ログイン・ログアウト時は、参照権限がないOperatorでもシステムログからログを見れるように対応。
					// ただし、自分が所属しているアベイラビリティゾーンに関与するログのみ参照可能になります。
					List<string> userTarget = UserManagement.GetLogOnUserAndChildUserNameList(session);

					foreach (EventHistory history in jobDao.EnumerateLatestJob(this.interval, this.count, userTarget))
					{
						JobDetail detail = new JobDetail(history);

						// 末尾が最終ステータス
						foreach (EventAction action in actionDao.Enumerate(history).Reverse())
						{
							// ステータスのカテゴリを数える
							CountJobStatus(action, result);

							detail.EventActionList.Add(action);
						}

						details.Add(detail);
					}

					// The job list is returned only when isLogTarget is false; for a log request
					// only the counts and LogList are filled.
					if (!this.isLogTarget)
					{
						result.JobList = details.ToArray();
						return result;
					}

					// 最新のnログ
					result.LogList = new List<Model.ManagementLogHistory>(logDao.Enumerate(EventHistoryLevel.Debug,
						System.Guid.Empty, userTarget, SortOrder.Descending, this.count)).ToArray();
				}
			}
			catch (System.Exception e)
			{
				// Only the message is logged; the partly filled result is still returned instead
				// of the exception propagating.
				Logger.DebugLogging(DLevel.Error, 
					string.Format(CultureInfo.CurrentCulture, "EnumerateLatestJobInformation is failed : {0}.", e.Message));
			}

			return result;
		}

		/// <summary>
		/// アクションのステータスに応じてジョブの数を数えます。
		/// </summary>
		/// <param name="action">数える対象のアクション。</param>
		/// <param name="info">数えた結果を格納する情報。</param>
		private static void CountJobStatus(EventAction action, LatestJobInformation info)
		{
			// Aborted, Canceled and Failed all count as failed; any status other than those,
			// Running and Warning is not counted.
			if (action.ActionStatus == EventActionStatus.Aborted
				|| action.ActionStatus == EventActionStatus.Canceled
				|| action.ActionStatus == EventActionStatus.Failed)
			{
				info.FailedJobCount += 1;
			}
			else if (action.ActionStatus == EventActionStatus.Running)
			{
				info.InProcessJobCount += 1;
			}
			else if (action.ActionStatus == EventActionStatus.Warning)
			{
				info.WarningJobCount += 1;
			}
		}
	}
}
