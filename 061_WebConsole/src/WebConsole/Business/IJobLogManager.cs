/*
 * Declares queries and updates for job history, management log history, event history and
 * disabled-event settings. Queries select records in one of three ways: a base date with a day
 * span, an event or job number, or a model target with a count limit.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.UniversalConnector;
using ZenvoNor;
using ZenvoNor.Model;

namespace WebConsole.Business
{
	public interface IJobLogManager
	{
        /// <summary>
        /// Besides the date window, free-form search criteria arrive as a string-to-string
        /// dictionary whose keys the compiler does not check.
        /// </summary>
        ManagementLogHistoryCollection EnumerateLogHistory(Guid guid, DateTime dateTime, int days, EventHistoryLevel level,
            Dictionary<string, string> search);
        JobDetail[] EnumerateJobDetail(Guid guid, DateTime dateTime, int days, Dictionary<string, string> search);
        /// <summary>
        /// Takes only a timestamp, so callers can ask just for jobs updated since their last poll.
        /// </summary>
        JobDetail[] EnumerateJobDetailLastUpdate(DateTime lastUpdateTime);
        void CancelJob(string jobId);
        EventHistory[] EnumerateEventHistory(DateTime baseDate, int index, EventFilter[] filterList, Guid[] identifierList);
        /// <summary>
        /// Each pair pairs an event history Guid with its confirmed flag, so one call sets several
        /// events at once.
        /// </summary>
        void UpdateEventConfirmed(KeyValuePair<Guid, bool>[] confirmed);
        EventHistory GetEventHistoryByEventNumber(string eventNumber);
        EventAction[] EnumerateEventActionByEventHistoryId(Guid eventHistoryIdentifier);
        ManagementLogHistory[] EnumerateLogHistoryByEventNumber(EventHistoryLevel level, string eventNumber);
        /// <summary>
        /// Job numbers are pairs of ints whose roles the signature does not name.
        /// </summary>
        ManagementLogHistory[] EnumerateLogHistoryByJobNumber(EventHistoryLevel level, KeyValuePair<int, int>[] jobnumberList);
        ManagementLogHistory[] EnumerateLogHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId,
            bool periodFlag, int maxCount, EventHistoryLevel level);
        JobDetail[] EnumerateJobHistoryByModel(Guid identifier, string name, ElementType type, Guid baseId, bool periodFlag, int maxCount);
        /// <summary>
        /// Disabled events can be set by event number strings or by EventInfo lists; deletion is
        /// only by EventInfo.
        /// </summary>
        void UpdateDisableEventByNumber(string[] eventNumList, DisableEventType disableEventType);
        Dictionary<EventInfo, DisableEventType> EnumerateDisableEvents();
        void UpdateDisableEvent(List<EventInfo> eventInfoList, DisableEventType disableEventType);
        void DeleteDisableEvent(List<EventInfo> eventInfoList);
        /// <summary>
        /// Both "latest" queries take nullable update dates, so null is a valid argument.
        /// </summary>
        LatestJobInformation EnumerateLatestJob(TimeSpan interval, int count, DateTime? updateDate, DateTime? actionUpdateDate);
        LatestJobInformation EnumerateLatestLogHistory(int count, DateTime? updateDate);
        EventHistory[] EnumerateEventHistoryOfTarget(Guid TargetId, ElementType type);
	}
}
