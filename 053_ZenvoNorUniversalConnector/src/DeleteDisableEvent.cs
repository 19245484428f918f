/*
 * Removes entries from the list of events excluded from monitoring. The constructor stores the
 * caller's events under a single parameter key, and InvokeImpl turns each event into a
 * GeneralParameter key, deletes the matching record and commits in one transaction. It then sets
 * the shared GeneralParameterKey.IsUpdateDisableEventMonitor flag and writes an information log
 * naming the event IDs that were removed.
 */
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 監視できないイベント除外リストから指定したイベントを削除するクラスです。
	/// </summary>
    [OperationBehavior(
		typeof(EventUniversalFilter),
		"DeleteDisableEvent")]
    [System.ComponentModel.Description("監視できないイベント除外リストから指定したイベントを削除する")]
	internal class DeleteDisableEvent : OperationContract<object>
	{
		/// <summary>
		/// ParameterList key under which the constructor stores the event list and InvokeImpl reads
		/// it back; the two must stay the same.
		/// </summary>
		private const string EVENTIDLIST_PARAM_KEY = "providerEventList";

		/// <summary>
		/// <see cref="Operation{T}.Authority"/>を参照してください。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Guest; }
		}
		
		/// <summary>
		/// <see cref="OperationContract{T}.UseEvent"/>を参照してください。
		/// </summary>
		protected sealed override bool UseEvent
		{
			get { return true; }
		}

		/// <summary>
		/// <see cref="DeleteDisableEvent"/>のインスタンスを初期化します。
		/// </summary>
		/// <param name="providerEventList">除外リストから削除するイベントのリスト。</param>
		internal DeleteDisableEvent(List<EventInfo> providerEventList)
		{
			// The list is stored as given, so InvokeImpl's cast to List<EventInfo> depends on this
			// exact type.
			ParameterList[EVENTIDLIST_PARAM_KEY] = providerEventList;
		}

		/// <summary>
		/// <see cref="DeleteDisableEvent">InvokeImpl</see>
		/// メソッドを呼び出す場合に必要となるパラメータが有効な値かどうかを調べます。
		/// </summary>
		protected override void ValidateParameter()
		{
			// Adds no checks of its own, so a list that is null or empty is not rejected here.
			base.ValidateParameter();
		}

		/// <summary>
		/// <see cref="Operation{TResult}.InvokeImpl"/>を参照してください。
		/// </summary>
		protected override object InvokeImpl()
		{
			List<string> eventIds = new List<string>();

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Dao.GeneralParameter dao = session.GetDao<Dao.GeneralParameter>();

				foreach (EventInfo evInfo in (List<EventInfo>)ParameterList[EVENTIDLIST_PARAM_KEY])
				{
					// The key is the provider ID, plus ":" and the event ID when one is set, for
					// example ProviderId "P1" and EventId "42" give "EventMonitor_P1:42", while an
					// empty EventId gives "EventMonitor_P1".
					string key = "EventMonitor_" + evInfo.ProviderId;
					if (!string.IsNullOrEmpty(evInfo.EventId))
					{
						key += ":" + evInfo.EventId;
					}

					GeneralParameter gp = dao.Read(key);
					// Skips a key that is not found and continues with the remaining events.
					if (gp == null)
					{
						Logger.DebugLogging(DLevel.Debug,
						string.Format("Key[{0}] is already deleted from GeneralParameter.",
						key));
						continue;
					}
					dao.Delete(gp);
					Logger.DebugLogging(DLevel.Debug,
						string.Format("Key[{0}](Value[{1}]) is deleted from GeneralParameter.",
						gp.ParameterKey,
						gp.Value));

					// Only events whose record was actually deleted are collected, so the final
					// log leaves out skipped keys.
					eventIds.Add(evInfo.EventId);
				}
				// All deletions land in one commit; an exception before this point disposes the
				// session without committing.
				session.Commit();

				// Set only after a successful commit, so other code that reads the flag sees it
				// only once the deletions are stored.
				GeneralParameterKey.IsUpdateDisableEventMonitor = true;
			}

			//ログ表示文字列
			InformationLog(EventHistoryLevel.Info,
				ActionLog.GetMessageWithTarget(
					EventData.EventHistory,
					Resource.TargetEventStatus,
					ActionLog.GetTargets(eventIds),
					Resource.ActionChange));

			// The operation has no result value; its effect is the deletion and the log.
			return null;
		}
	}
}
