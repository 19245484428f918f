/*
 * Exposes job, log and event-history operations to the console by forwarding each call to the
 * matching method on WcfClient, passing the arguments through unchanged and returning the service
 * result as delivered. No method filters, validates or caches anything, so null handling, ranges
 * and paging are whatever the service applies. Each method uses the same try/catch shape around a
 * single WcfClient call. WcfClient is the only state the methods share. No method relies on
 * another having been called first, so callers may use them in any order.
 */
using System;
using System.Collections.Generic;
using WebConsole.Web.Util;

using log4net;
using log4net.Config;

using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

using ZenvoNor;

using ZenvoNor.Model;

namespace WebConsole.Business
{
    /// <summary>
    /// ログ管理、ジョブ管理機能を実現するマネージャ
    /// </summary>
    public class JobLogManager : AbstractManager, IJobLogManager
    {

        /// <summary>
        /// 最近のジョブ情報を取得する
        /// </summary>
        /// <param name="interval">取得間隔</param>
        /// <param name="count">取得件数上限</param>
        /// <param name="updateDate">ジョブ情報の最終更新日付nullの場合すべて</param>
        /// <param name="actionUpdateDate">アクションの最終更新日付nullの場合すべて</param>
        ///  <returns>最終更新日付以降に更新されたジョブ情報</returns>
        public LatestJobInformation EnumerateLatestJob(TimeSpan interval, int count,
            DateTime? updateDate, DateTime? actionUpdateDate)
        {
            // Every method in this manager follows one pattern: call the WCF client and rethrow
            // only FaultException as TALTANORException. Communication or timeout errors that are not
            // faults pass through unwrapped.
            try
            {
                // Both date filters are nullable and forwarded as is, so a null updateDate or
                // actionUpdateDate reaches the service unchanged. interval and count are not
                // range-checked here, so a zero or negative value goes to the service as well.
                return WcfClient.EnumerateLatestJob(interval, count, updateDate, actionUpdateDate);
            }
            catch (System.ServiceModel.FaultException e)
            {
                // The fault is passed into TALTANORException so the console error can carry the
                // service-side fault.
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// 最近のログ情報を取得する
        /// </summary>
        /// <param name="count">取得件数上限</param>
        /// <param name="updateDate">最終更新日付nullの場合すべて</param>
        /// <returns>最終更新日付以降に更新されたログ情報</returns>
        public LatestJobInformation EnumerateLatestLogHistory(int count, DateTime? updateDate)
        {
            // Same wrapping as EnumerateLatestJob, but only the log-history side is fetched, with
            // a single optional date filter instead of two.
            try
            {
                // The returned type is the same LatestJobInformation used for jobs, so callers
                // read log results from that container rather than from a log-specific type.
                return WcfClient.EnumerateLatestLogHistory(count, updateDate);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// モデルに関連したログを取得する
        /// </summary>
        /// <param name="identifier">モデルの識別子</param>
        /// <param name="name">モデルの名前</param>
        /// <param name="type">モデルのタイプ</param>
        /// <param name="baseId">モデルのベースの識別子</param>
        /// <param name="periodFlag">期間レーダ表示を使うかどうか</param>
        /// <param name="maxCount">ログの最大取得件数</param>
        /// <param name="level">取得するログレベル</param>
        /// <returns>条件にあうログの配列</returns>
        public ManagementLogHistory[] EnumerateLogHistoryByModel(Guid identifier, string name,
            ElementType type, Guid baseId, bool periodFlag, int maxCount, EventHistoryLevel level)
        {
            // Only FaultException is converted; any other exception from the call, including ones
            // raised before the request is sent, leaves this method unwrapped.
            try
            {
                // All seven model criteria go to the service in one call; maxCount and level are
                // not adjusted or defaulted here, so a zero maxCount is sent as zero.
                return WcfClient.EnumerateLogHistoryByModel(identifier, name, type,
                    baseId, periodFlag, maxCount, level);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }

        }

        /// <summary>
        /// モデルに関連したジョブを取得する
        /// </summary>
        /// <param name="identifier">モデルの識別子</param>
        /// <param name="name">モデルの名前</param>
        /// <param name="type">モデルの種別</param>
        /// <param name="baseId">モデルのベースの識別子</param>
        /// <param name="periodFlag">期間レーダ表示を使うかどうか</param>
        /// <param name="maxCount">ジョブの最大取得件数</param>
        /// <returns>条件にあうジョブの配列</returns>
        public JobDetail[] EnumerateJobHistoryByModel(Guid identifier, string name,
            ElementType type, Guid baseId, bool periodFlag, int maxCount)
        {
            try
            {
                // Unlike the log variant just above, no EventHistoryLevel is sent, so level
                // filtering does not apply to jobs fetched here.
                return WcfClient.EnumerateJobHistoryByModel(identifier, name, type, baseId, periodFlag, maxCount);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ログを取得する
        /// </summary>
        /// <param name="guid">対象識別子</param>
        /// <param name="dateTime">取得日時。日数と合わせて指定する日数分の過去ログを取得する</param>
        /// <param name="days">取得日時と合わせて指定する日数分の過去ログを取得する</param>
        /// <param name="search">検索条件</param>
        /// <param name="level">取得レベル</param>
        /// <returns>ログ一覧</returns>
        public ManagementLogHistoryCollection EnumerateLogHistory(Guid guid, DateTime dateTime ,int days , EventHistoryLevel level , Dictionary<string, string> search)
        {


            // This empty collection is never returned as it stands: on success the service result
            // replaces it, even if that result is null, and on a fault the method throws instead
            // of reaching the return.
            ManagementLogHistoryCollection historyCollection = new ManagementLogHistoryCollection();
            
            try
            {
                // dateTime and days are sent as a pair, and search is passed by reference without
                // being copied or checked, so a null dictionary reaches the service as null.
                historyCollection = WcfClient.EnumerateLogHistory(guid, dateTime, days, level, search);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
            // Returns the service result assigned inside the try; the return is outside the try
            // only because of the local variable, and the behaviour matches the other methods.
            return historyCollection;
        }

        /// <summary>
        /// イベントを無効化する
        /// </summary>
        /// <param name="eventNumList">イベント番号リスト</param>
        /// <param name="disableEventType">イベント無効化(手動/自動)</param>
        public void UpdateDisableEventByNumber(string[] eventNumList,DisableEventType disableEventType)
        {
            try
            {
                // The array is sent as given, so an empty or null array is the service's to
                // handle; disableEventType selects manual or automatic disabling for every number
                // in the array.
                WcfClient.UpdateDisableEventByNumber(eventNumList, disableEventType);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// イベントを無効化する
        /// </summary>
        /// <param name="eventInfoList">イベント情報リスト</param>
        /// <param name="disableEventType">イベント無効化(手動/自動)</param>
        public void UpdateDisableEvent(List<EventInfo> eventInfoList, DisableEventType disableEventType)
        {
            // Same wrapping as UpdateDisableEventByNumber, but the events are identified by
            // EventInfo objects instead of by number strings.
            try
            {
                // ToArray is called before the try, so a null list throws NullReferenceException
                // here, not TALTANORException.
                WcfClient.UpdateDisableEvent(eventInfoList.ToArray(), disableEventType);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 無効化したイベント情報の一覧を取得します。
        /// </summary>
        /// <returns>イベント情報リスト</returns>
        public Dictionary<EventInfo, DisableEventType> EnumerateDisableEvents()
        {
            try
            {
                // The dictionary is keyed by EventInfo, so callers that look up entries depend on
                // how EventInfo implements equality and hashing.
                return WcfClient.EnumerateDisableEvents();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// イベント無効化情報を削除する
        /// </summary> 
        /// <param name="eventInfoList">イベント情報リスト</param>
        public void DeleteDisableEvent(List<EventInfo> eventInfoList)
        {
            try
            {
                // The list is converted to an array for the service call; a null list raises
                // NullReferenceException, which is not a FaultException and so leaves the method
                // unwrapped.
                WcfClient.DeleteDisableEvent(eventInfoList.ToArray());
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 対象識別子に関連するジョブを取得する
        /// </summary>
        /// <param name="guid">対象識別子</param> 
        /// <param name="dateTime">取得開始日時。日数と合わせて指定する日数分の過去ログを取得する</param>
        /// <param name="days">取得開始日時と合わせて指定する日数分の過去ログを取得する</param>
        /// <param name="search">検索条件</param>
        /// <returns>ジョブが保存された配列</returns>
        public JobDetail[] EnumerateJobDetail(Guid guid, DateTime dateTime, int days, Dictionary<string, string> search)
        {
            try
            {
                // Same date and days pairing as EnumerateLogHistory, but it returns JobDetail
                // items and takes no log level.
                return WcfClient.EnumerateJobDetail(guid, dateTime, days, search);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 実行中のジョブをキャンセルする
        /// </summary>
        /// <param name="jobId">ジョブID</param>
        public void CancelJob(string jobId)
        {
            try
            {
                // jobId is forwarded without any check, so an empty or unknown id is handled, or
                // rejected with a fault, by the service.
                WcfClient.CancelJob(jobId);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// 最新のジョブを取得する
        /// </summary>
        /// <param name="lastUpdateTime">最終取得日時</param>
        /// <returns>ジョブ一覧</returns>
        public JobDetail[] EnumerateJobDetailLastUpdate(DateTime lastUpdateTime)
        {
            try
            {
                // Only jobs newer than lastUpdateTime are requested; passing the time of the
                // previous fetch gives an incremental refresh.
                return WcfClient.EnumerateJobDetailLastUpdate(lastUpdateTime);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// EventHistrory一覧を取得する
        /// </summary>
        /// <param name="baseDate">表示開始日時</param>
        /// <param name="index">表示開始番号</param>
        /// <param name="filterList">フィルタ</param>
        /// <param name="identifierList">資源の識別子リスト</param>
        /// <returns>EventHistory一覧</returns>
        public EventHistory[] EnumerateEventHistory(DateTime baseDate, int index, EventFilter[] filterList, Guid[] identifierList)
        {

            try
            {
                // baseDate and index together pick the start of the displayed page, and both
                // filter and identifier arrays are passed as given, including when they are null.
                return WcfClient.EnumerateEventHistory(baseDate, index, filterList, identifierList);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// EventHistoryの情報を更新する
        /// </summary>
        /// <param name="confirmed">更新情報</param>
        public void UpdateEventConfirmed(KeyValuePair<Guid, bool>[] confirmed)
        {
            try
            {
                // Each pair is sent unchanged as a Guid key with a bool confirmed flag; if the
                // same Guid appears twice, the service decides which value wins.
                WcfClient.UpdateEventConfirmed(confirmed);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// EventNumberから、EventHistoryを取得する
        /// </summary>
        /// <param name="eventNumber">イベント番号</param>
        /// <returns>EventHistory</returns>
        public EventHistory GetEventHistoryByEventNumber(string eventNumber)
        {
            try
            {
                // A single EventHistory is returned; if the service returns null for an unknown
                // number, that null reaches the caller unchanged.
                return WcfClient.GetEventHistoryByEventNumber(eventNumber);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// EventActionの情報を取得する
        /// </summary>
        /// <param name="eventHistoryIdentifier">EventHistoryの識別子</param>
        /// <returns>EventActionのリスト</returns>
        public EventAction[] EnumerateEventActionByEventHistoryId(Guid eventHistoryIdentifier)
        {
            try
            {
                // Looks actions up by the EventHistory Guid rather than by event number, so
                // callers holding only a number first resolve it with
                // GetEventHistoryByEventNumber.
                return WcfClient.EnumerateEventActionByEventHistoryId(eventHistoryIdentifier);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// EventNumber情報からラベルから、ログ情報を取得する
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="eventNumber">取得対象のEventNumber</param>
        /// <returns>ログ一覧</returns>
        public ManagementLogHistory[] EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber)
        {
            try
            {
                // level is sent along with the event number, so which log levels are included is
                // decided by the service for that event.
                return WcfClient.EnumerateLogHistoryByEventNumber(level, eventNumber);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// JobNumber情報からログ情報を取得する
        /// </summary>
        /// <param name="level">ログレベル</param>
        /// <param name="jobnumberList">取得対象のJOBNumberのリスト</param>
        /// <returns>ログ一覧</returns>
        public ManagementLogHistory[] EnumerateLogHistoryByJobNumber(EventHistoryLevel level,KeyValuePair<int,int>[] jobnumberList)
        {
            try
            {
                // The int pairs are passed through unchanged; this method does not interpret, sort
                // or deduplicate them before sending.
                return WcfClient.EnumerateLogHistoryByJobNumber(level, jobnumberList);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }

        /// <summary>
        /// ターゲットIDと種別からEventHistory配列を取得する
        /// </summary>
        /// <param name="TargetId">取得対象のEventHistory</param>
        /// <param name="type">資源の種別</param>
        /// <returns>EventHistory一覧</returns>
        public EventHistory[] EnumerateEventHistoryOfTarget(Guid TargetId, ZenvoNor.ElementType type)
        {
            try
            {
                // The type is sent together with TargetId, so the same Guid can be queried under
                // different element types.
                return WcfClient.EnumerateEventHistoryOfTarget(TargetId, type);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new TALTANORException(e);
            }
        }


    }
}
