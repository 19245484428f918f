/*
 * Lists the events and providers that are currently excluded from monitoring, each with the kind
 * of exclusion. InvokeImpl first collects every resource event from the registered
 * IResourceEventFilter listeners, then reads each GeneralParameter whose key starts with
 * "EventMonitor_". It splits the rest of the key into a provider ID and an event ID, parses the
 * stored value as a DisableEventType, and looks up the event source in the collected list. An
 * entry that fails at any step is logged and skipped, so one bad record does not end the listing.
 */
using System.Text.RegularExpressions;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Core;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
	/// <summary>
	/// 監視できないイベント一覧を返すクラスです。
	/// </summary>
    [OperationBehavior(
		typeof(EventUniversalFilter),
		"EnumerateDisableEvents")]
    [System.ComponentModel.Description("監視できないイベント一覧取得を行う")]
	internal class EnumerateDisableEvents : OperationContract<Dictionary<EventInfo, DisableEventType>>
	{
		// リソースイベント一覧(EventId, EventSource)
		// 監視できないイベントリストから除外イベント(不正なGeneraterParameterKey)を参照して得られた一覧
		// (EventIdがnull文字列であれば監視できなくなったプロバイダ)

		/// <summary>
		/// <see cref="Operation{T}.Authority"/>を参照してください。
		/// </summary>
		protected override UserAccountType Authority
		{
			get { return UserAccountType.Operators; }
		}

		/// <summary>
		/// <see cref="Operation{TResult}.InvokeImpl"/>を参照してください。
		/// </summary>
		protected override Dictionary<EventInfo, DisableEventType> InvokeImpl()
		{
			//戻り値用インスタンス
			Dictionary<EventInfo, DisableEventType> resultDic = new Dictionary<EventInfo, DisableEventType>();

			//リソースイベント一覧
			EventInfo[] eventInfoList = EnumerateLightEventInfoList();

			using (Transaction session = Cmdb.Default.GetTransaction())
			{
				Dao.GeneralParameter dao = session.GetDao<Dao.GeneralParameter>();

				//除外リスト(除外イベントが一覧となる)
				foreach (GeneralParameter disableEvent in dao.Enumerate())
				{
					try
					{
						// The prefix test ignores case, so keys with other casing are accepted
						// too.
						if (!disableEvent.ParameterKey.StartsWith("EventMonitor_", true, null))
						{
							continue;
						}

						//除外タイプ
						DisableEventType eventType =
							(DisableEventType)System.Enum.Parse(typeof(DisableEventType), disableEvent.Value);
						//検索用キー、プロバイダ、イベントID
						string keyword = disableEvent.ParameterKey.Remove(0, "EventMonitor_".Length);
						string providerId = "";
						string eventId = "";
						//イベントソース
						string eventSource = "";
						//文字列からプロバイダとイベントIDを取得
						Match match = Regex.Match(keyword, @"^(.*)\:(.*)$", RegexOptions.Singleline);
						if (match.Success)
						{
							providerId = match.Groups[1].Value;
							eventId = match.Groups[2].Value;
						}
						//区切り文字がなければ全体がプロバイダIDとみなす
						else
						{
							// With no colon the event ID stays empty, which marks an exclusion of
							// the whole provider.
							providerId = keyword;
						}

						//Eventソースを取得
						if (!string.IsNullOrEmpty(eventId))
						{
							// The first resource event matching both provider and event ID
							// supplies the source; if none matches, the source stays empty.
							foreach (EventInfo evInfo in eventInfoList)
							{
								if (evInfo.ProviderId != providerId)
								{
									continue;
								}
								if (evInfo.EventId != eventId)
								{
									continue;
								}
								eventSource = evInfo.EventSource;
								break;
							}
						}

						EventInfo evInfoTemp = new EventInfo();
						evInfoTemp.ProviderId = providerId;
						evInfoTemp.EventId = eventId;
						evInfoTemp.EventSource = eventSource;
						// Dictionary.Add throws on a key already present; that entry is then
						// logged and skipped like any other failure.
						resultDic.Add(evInfoTemp, eventType);
					}
					catch (System.Exception exp)
					{
						Logger.ExceptionDetailLogging(exp);
						continue;
					}
				}
			}
			return resultDic;
		}

		/// <summary>
		/// 全てのイベントIDとそのソースを含むリソースイベント一覧を取得する
		/// </summary>
		/// <returns>リソースイベント一覧。</returns>
		private EventInfo[] EnumerateLightEventInfoList()
		{
			List<EventInfo> resultList = new List<EventInfo>();

			//リソースイベントプロバイダを取得
			IEventListener[] iListenerArray = ListenerRegistry.GetInstance(
				typeof(IResourceEventFilter)).Listeners();
			// Each listener is cast to IResourceEventFilter, so every registered listener must
			// implement it.
			foreach (IEventListener item in iListenerArray)
			{
				IResourceEventFilter iFilter = (IResourceEventFilter)item;
				try
				{
					//リソースイベントを取得
					Core.ResourceEvent[] resEventArray = iFilter.AllEvents();
					//リソースイベント一覧に設定
					foreach (Core.ResourceEvent resEvent in resEventArray)
					{
						EventInfo evInfo = new EventInfo();
						evInfo.ProviderId = resEvent.ProviderId;
						// The event ID and source come from the event's Detail, whose Messages
						// become EventSource.
						evInfo.EventId = resEvent.Detail.Id;
						evInfo.EventSource = resEvent.Detail.Messages;
						resultList.Add(evInfo);
					}
				}
				catch (System.Exception exp)
				{
					//問答無用で例外ログ。
					Logger.ExceptionLogging(exp);
				}
			}
			return resultList.ToArray();
		}
	}
}
