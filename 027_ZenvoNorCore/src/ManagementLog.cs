using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Core;
using ZenvoNor.Model;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// The management log of events and jobs: numbers events and jobs, keeps each event history and
    /// event action in the CMDB, and queues the log lines of jobs and actions
    /// (ManagementLogHistory), which the core's ManagementLogWriter thread writes to the CMDB
    /// through ManagementLogQueueWorkerThread.
    /// </summary>
    public class ManagementLog
    {
        private static readonly Queue<ManagementLogHistory> queue = new Queue<ManagementLogHistory>();
        private static int eventSequence = (int)(DateTime.UtcNow - new DateTime(2020, 1, 1)).TotalSeconds;
        private static int jobSequence;
        // The event histories of the latest events, whose account and address their log lines carry (the
        // connector's operations: the operating log shows and searches them; a log-on writes its line after its
        // event's end), the oldest dropped past 1000.
        private static readonly Dictionary<string, EventHistory> recentEvents = new Dictionary<string, EventHistory>();
        private static readonly Queue<string> recentEventOrder = new Queue<string>();

        /// <summary>
        /// Number of a new event in the form 053's EventUtility.ConvertEventNumber reads: the two letters of its
        /// event type (RE, SY, UC) and its event index. This tree's own: service events are SY, the connector's
        /// UC, all others RE; the index runs on from the seconds since 2020 at the service's start.
        /// </summary>
        public static string AssignEventNumber(EventHistoryNumberType type)
        {
            string kind = type == EventHistoryNumberType.SystemServiceEvent ? "SY" : type == EventHistoryNumberType.ProviderEvent ? "UC" : "RE";
            return string.Format(CultureInfo.InvariantCulture, "{0}{1:D9}", kind, Interlocked.Increment(ref eventSequence));
        }

        /// <summary>Levels of the notices that end an action with a warning or an error.</summary>
        public enum EventNoticeError
        {
            ERROR = EventHistoryLevel.ERROR,
            WARN = EventHistoryLevel.WARN,
            CONFIRM_WARN = EventHistoryLevel.CONFIRM_WARN
        }

        /// <summary>Number of the job that handles the event (Job hands its first event as an object).</summary>
        public static string AssignJobId(object evt)
        {
            int sequence = Interlocked.Increment(ref jobSequence) % 100000;
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyyMMddHHmmss}-{1:D5}", DateTime.UtcNow, sequence);
        }

        /// <summary>Number of the order-th action of a job.</summary>
        public static string AssignChildJobId(string jobId, int order)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}-{1:D2}", jobId, order);
        }

        /// <summary>Keeps the event history in the CMDB and logs its message.</summary>
        public static void Create(EventHistory eventHistory, EventBase evt, EventHistoryLevel level)
        {
            if (eventHistory.Identifier == Guid.Empty) eventHistory.Identifier = Guid.NewGuid();
            eventHistory.JobUpdateDate = DateTime.UtcNow;
            EventHistoryNumberType eventType;
            int eventIndex;
            // The type and index as 053 reads them back (GetEventHistoryByEventNumber).
            if (ZenvoNor.UniversalConnector.EventUtility.ConvertEventNumber(eventHistory.EventNumber, out eventType, out eventIndex))
            {
                eventHistory.EventType = eventType;
                eventHistory.EventIndex = eventIndex;
            }
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().Create(eventHistory);
                tran.Commit();
            }
            if (eventHistory.EventNumber != null)
            {
                lock (recentEvents)
                {
                    recentEvents[eventHistory.EventNumber] = eventHistory;
                    recentEventOrder.Enqueue(eventHistory.EventNumber);
                    if (recentEventOrder.Count > 1000) recentEvents.Remove(recentEventOrder.Dequeue());
                }
            }
            Put(level, eventHistory.EventNumber, eventHistory.JobNumber, eventHistory.Message);
        }

        /// <summary>The event histories of a target accepted at or after checkTime (UTC).</summary>
        public static EventHistoryCollection EnumerateEventHistory(Guid targetId, DateTime checkTime)
        {
            EventHistoryCollection histories = new EventHistoryCollection();
            DateTime now = DateTime.UtcNow;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (EventHistory history in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().EnumerateByAcceptDate(now > checkTime ? now - checkTime : TimeSpan.Zero))
                {
                    if (history.TargetId == targetId && history.AcceptDate >= checkTime) histories.Add(history);
                }
            }
            return histories;
        }

        /// <summary>Logs the final message of an event history that Create kept.</summary>
        public static void UpdateEventHistoryFin(string eventNumber, EventHistoryLevel level, string message)
        {
            Put(level, eventNumber, null, message);
        }

        /// <summary>Logs an information message of an event.</summary>
        public static void InformationLog(string eventNumber, EventHistoryLevel level, string message)
        {
            Put(level, eventNumber, null, message);
        }

        /// <summary>Keeps the event history of a received indication (025's operation log).</summary>
        public static void Create(EventHistory eventHistory, IndicationData data)
        {
            Create(eventHistory, (EventBase)null, EventHistoryLevel.Normal);
        }

        /// <summary>The actions kept under the job's event history that belong to the job (its number or a child number).</summary>
        public static EventActionCollection EnumerateActionOfJob(string jobId)
        {
            EventActionCollection actions = new EventActionCollection();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (EventHistory history in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().EnumerateByJobNumber(jobId))
                {
                    foreach (EventAction action in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventAction>().Enumerate(history))
                    {
                        if (action.JobNumber != null && action.JobNumber.StartsWith(jobId, StringComparison.Ordinal)) actions.Add(action);
                    }
                }
            }
            return actions;
        }

        /// <summary>Keeps the event history of a received trap (046's operation log).</summary>
        public static void Create(EventHistory eventHistory, SNMPTrap trap, EventHistoryLevel level)
        {
            Create(eventHistory, (EventBase)null, level);
        }

        public static void JobStartLog(EventHistoryLevel level, string jobId, int actionCount)
        {
            Put(level, null, jobId, string.Format(CultureInfo.InvariantCulture, "Job start (actions: {0})", actionCount));
        }

        public static void JobStartLog(EventHistoryLevel level, string jobId, int actionCount, string additional)
        {
            Put(level, null, jobId, string.Format(CultureInfo.InvariantCulture, "Job start (actions: {0}){1}", actionCount, additional));
        }

        public static void JobCompleteLog(EventHistoryLevel level, string jobId)
        {
            Put(level, null, jobId, "Job complete");
        }

        public static void JobWarningLog(EventHistoryLevel level, string jobId)
        {
            Put(level, null, jobId, "Job complete with warnings");
        }

        public static void JobFailedLog(EventHistoryLevel level, string jobId, string message)
        {
            Put(level, null, jobId, "Job failed: " + message);
        }

        /// <summary>Logs a message of the job and returns the event history kept under the job, or null.</summary>
        public static EventHistory JobLog(EventHistoryLevel level, string jobId, string message)
        {
            EventHistory history = null;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (EventHistory found in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().EnumerateByJobNumber(jobId))
                {
                    history = found;
                    break;
                }
            }
            Put(level, history == null ? null : history.EventNumber, jobId, message);
            return history;
        }


        /// <summary>
        /// Deletes the event histories beyond the newest eventMax (the CMDB's EnumerateBeyond) and
        /// returns how many it deleted. The log lines are kept: their table offers no order to
        /// cut logMax at.
        /// </summary>
        public static int MaintenanceHistory(int logMax, int eventMax)
        {
            int deleted = 0;
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.EventHistory dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>();
                foreach (EventHistory history in new List<EventHistory>(dao.EnumerateBeyond(eventMax)))
                {
                    dao.Delete(history);
                    deleted++;
                }
                tran.Commit();
            }
            return deleted;
        }

        /// <summary>Logs a warning for each history setting that the general parameters lack.</summary>
        public static void CheckGeneralParameter()
        {
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.GeneralParameter dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                foreach (string key in new string[] { "ULogSize", "ULogDay", "EventHistorySize", "EventHistoryDay" })
                {
                    if (dao.Read(key) == null)
                    {
                        Put(EventHistoryLevel.Warning, null, null, "General parameter not set: " + key);
                    }
                }
            }
        }

        /// <summary>The event histories whose job started and did not finish yet.</summary>

        public static List<EventHistory> EnumerateRunningJob()
        {
            List<EventHistory> running = new List<EventHistory>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                foreach (EventHistory history in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().EnumerateJob())
                {
                    if ((history.JobStatus & EventHistorySituation.Started) != 0 && (history.JobStatus & EventHistorySituation.Finished) == 0)
                    {
                        running.Add(history);
                    }
                }
            }
            return running;
        }

        /// <summary>The actions kept under the event history.</summary>
        public static List<EventAction> EnumerateEventAction(EventHistory eventHistory)
        {
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                return new List<EventAction>(tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventAction>().Enumerate(eventHistory));
            }
        }

        /// <summary>Marks a kept action failed with the message, and logs it.</summary>
        public static void CleanupActionLog(EventAction action, string message)
        {
            action.ActionStatus = EventActionStatus.Failure;
            action.EndDate = DateTime.UtcNow;
            action.UpdateDate = action.EndDate;
            action.Information = message;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventAction>().Update(action);
                tran.Commit();
            }
            Put(EventHistoryLevel.Warning, action.EventNumber, action.JobNumber, "Action failed: " + message);
        }

        public static void ActionCancelLog(EventHistoryLevel level, string jobId)

        {
            Put(level, null, jobId, "Action canceled");
        }

        public static void ActionWarningLog(EventHistoryLevel level, string jobId)
        {
            Put(level, null, jobId, "Action complete with warnings");
        }

        public static void ActionSkipLog(EventHistoryLevel level, string jobId, int index, string description)
        {
            Put(level, null, jobId, string.Format(CultureInfo.InvariantCulture, "Action skipped: [{0}] {1}", index, description));
        }

        public static void ActionExceptionLog(EventHistoryLevel level, string jobId, Exception exception)
        {
            Put(level, null, jobId, "Action failed: " + (exception == null ? string.Empty : exception.GetType().Name + ": " + exception.Message));
        }

        public static void ActionProgressLog(string jobId, int progress)
        {
            Put(EventHistoryLevel.DEBUG, null, jobId, string.Format(CultureInfo.InvariantCulture, "Action progress ({0}%)", progress));
        }

        public static void ActionLogUpdateSummary(EventHistoryLevel level, string jobId, string summary)
        {
            Put(level, null, jobId, "Action summary: " + summary);
        }

        /// <summary>
        /// Keeps in the CMDB, under the event history and the job, one operation target for each
        /// target that registered doesn't hold yet, and adds it to registered.
        /// </summary>
        /// <summary>Operation targets of the event history's own job (053's form).</summary>
        public static void CreateOperationTarget(EventHistory eventHistory, List<ModelBase> targets, StatusType changedStatusType)
        {
            CreateOperationTarget(eventHistory, eventHistory == null ? null : eventHistory.JobNumber, targets, new Dictionary<Guid, OperationTarget>(), changedStatusType);
        }

        public static void CreateOperationTarget(EventHistory eventHistory, string jobId, List<ModelBase> targets, Dictionary<Guid, OperationTarget> registered, StatusType changedStatusType)

        {
            if (targets == null || targets.Count == 0) return;
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.OperationTarget dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.OperationTarget>();
                foreach (ModelBase target in targets)
                {
                    if (target == null || registered.ContainsKey(target.ElementId)) continue;
                    ElementType type;
                    if (!Enum.TryParse(target.GetType().Name, out type)) type = ElementType.Unknown;
                    OperationTarget operationTarget = new OperationTarget();
                    operationTarget.Identifier = Guid.NewGuid();
                    operationTarget.EventNumber = eventHistory == null ? null : eventHistory.EventNumber;
                    operationTarget.JobNumber = jobId;
                    operationTarget.TargetId = target.ElementId;
                    operationTarget.TargetInformation = target.ToString();
                    operationTarget.TargetType = type;
                    operationTarget.ChangedStatusType = changedStatusType;
                    dao.Create(operationTarget);
                    registered[target.ElementId] = operationTarget;
                }
                tran.Commit();
            }
        }


        /// <summary>Keeps the event action in the CMDB and logs its start.</summary>
        public static void ActionStartLog(EventHistoryLevel level, string jobId, EventAction action)
        {
            if (action.Identifier == Guid.Empty) action.Identifier = Guid.NewGuid();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventAction>().Create(action);
                tran.Commit();
            }
            Put(level, action.EventNumber, jobId, "Action start: " + action.ActionName + " (" + action.Summary + ")");
        }

        public static void ActionCompleteLog(EventHistoryLevel level, string jobId)
        {
            Put(level, null, jobId, "Action complete");
        }

        public static void ActionStatusLog(EventHistoryLevel level, string jobId, string message, int progress)
        {
            Put(level, null, jobId, string.Format(CultureInfo.InvariantCulture, "{0} ({1}%)", message, progress));
        }

        public static void ActionFailureStatusLog(EventHistoryLevel level, string jobId, string message)
        {
            Put(level, null, jobId, "Action failure: " + message);
        }

        public static void ActionFailureLog(EventHistoryLevel level, string jobId, string message)
        {
            Put(level, null, jobId, "Action failed: " + message);
        }

        /// <summary>
        /// Writes up to writeAtOnce queued log lines to the CMDB in one transaction, waiting up to
        /// a second for lines to come. Lines whose write fails are put back in front of the queue.
        /// </summary>
        public static void ManagementLogQueueWorkerThread(int writeAtOnce)
        {
            List<ManagementLogHistory> lines = new List<ManagementLogHistory>();
            lock (queue)
            {
                if (queue.Count == 0) Monitor.Wait(queue, 1000);
                while (queue.Count > 0 && lines.Count < Math.Max(1, writeAtOnce))
                {
                    lines.Add(queue.Dequeue());
                }
            }
            if (lines.Count == 0) return;
            try
            {
                using (Transaction tran = Cmdb.Default.GetTransaction())
                {
                    ZenvoNor.ConfigurationManagement.Dao.ManagementLogHistory dao = tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.ManagementLogHistory>();
                    foreach (ManagementLogHistory line in lines) dao.Create(line);
                    tran.Commit();
                }
            }
            catch
            {
                lock (queue)
                {
                    List<ManagementLogHistory> rest = new List<ManagementLogHistory>(queue);
                    queue.Clear();
                    foreach (ManagementLogHistory line in lines) queue.Enqueue(line);
                    foreach (ManagementLogHistory line in rest) queue.Enqueue(line);
                }
                throw;
            }
        }

        private static void Put(EventHistoryLevel level, string eventNumber, string jobId, string message)
        {
            ManagementLogHistory line = new ManagementLogHistory();
            line.Identifier = Guid.NewGuid();
            line.EntryDate = DateTime.UtcNow;
            line.LogLevel = ((int)level).ToString(CultureInfo.InvariantCulture);
            line.EventIndividualNumber = eventNumber;
            EventHistoryNumberType eventType;
            int eventIndex;
            // 053 reads an event's log lines by its type and index (EnumerateLogHistoryByEventNumber)
            if (eventNumber != null && ZenvoNor.UniversalConnector.EventUtility.ConvertEventNumber(eventNumber, out eventType, out eventIndex))
            {
                line.EventType = eventType;
                line.EventIndex = eventIndex;
            }
            line.JobNumber = jobId;
            line.Message = message;
            EventHistory history = null;
            if (eventNumber != null)
            {
                lock (recentEvents) recentEvents.TryGetValue(eventNumber, out history);
            }
            if (history != null)
            {
                line.TargetInformation = history.TargetInformation;
                line.TargetIPAddress = history.TargetIPAddress;
            }
            lock (queue)
            {
                queue.Enqueue(line);
                Monitor.Pulse(queue);
            }
        }
    }
}
