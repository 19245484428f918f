/*
 * Operation classes that read and prune machine access history, plus a job-based backup/restore
 * operation. Each history class opens a transaction from Cmdb.Maintenance or Cmdb.Default, gets a
 * Dao.MachineAccessHistory, and calls one or more DAO methods. It commits only when something was
 * written, then writes a debug line and, for deletions, a NOTICE information log. JobOperation
 * builds a Job from the base EventData and the action orders a subclass supplies, runs it, and
 * converts it into a result. BackupRestoreMachine overrides that flow so it can apply thread and
 * interval limits collected while building one restore action per eligible machine.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// Deletes access history rows for a given set of history ids in one committed transaction,
    /// then records a NOTICE event.
    /// </summary>
    internal class DeleteAccessHistoryByIds : OperationContract<object>
    {
        private Guid[] historyIds;

        /// <summary>
        /// Keeps the caller's array reference rather than a copy, so changes the caller makes
        /// before invocation are seen by InvokeImpl.
        /// </summary>
        public DeleteAccessHistoryByIds(Guid[] historyIds)
            : base()
        {
            this.historyIds = historyIds;
        }


        protected override object InvokeImpl()
        {
            // A null or empty id array is rejected before any transaction is opened, so no DAO
            // call is made for it.
            if (historyIds == null || historyIds.Length < 1)
            {
                throw new ArgumentException("historyIds");
            }

            // If DeleteChargedByHistoryId throws, Commit is skipped and the using block disposes
            // the transaction; neither the debug line nor the information log below is written.
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                dao.DeleteChargedByHistoryId(historyIds);
                tran.Commit();
            }
            // Only the count of ids is logged, not the ids themselves.
            Logger.DebugLogging(DLevel.DEBUG, "DeleteAccessHistoryByIds(" + historyIds.Length.ToString() + ")");

            InformationLog(EventHistoryLevel.NOTICE,
                ActionLog.GetMessageWithoutTarget(EventData.EventHistory,
                Resource.TargetMachineOperationHistory,
                Resource.ActionDelete));
            return null;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Deletes access history by mode: rows whose machine is gone, rows older than a number of
    /// days, or both, all within one transaction.
    /// </summary>
    internal class DeleteAccessHistoryByMode : OperationContract<object>
    {
        private bool noMachineDelete;
        /// <summary>
        /// A negative value turns off age-based deletion; zero is still passed to Delete.
        /// </summary>
        private int deleteOldDays;

        public DeleteAccessHistoryByMode(bool noMachineDelete, int deleteOldDays)
            : base()
        {
            this.noMachineDelete = noMachineDelete;
            this.deleteOldDays = deleteOldDays;
        }


        protected override object InvokeImpl()
        {
            Logger.DebugLogging(DLevel.DEBUG, "DeleteAccessHistoryByMode(" + noMachineDelete.ToString() + ", " + deleteOldDays.ToString() + ") strat");
            // story starts as null; string concatenation treats null as empty. With
            // noMachineDelete true and deleteOldDays 30 it ends as " DeleteNotAvailable()
            // Delete(30)". If neither branch runs it stays null, so the log line ends after ": ".
            string story = null;
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                // Both optional deletions share the transaction and are committed together once. A
                // failure in the second leaves the first uncommitted as well.
                if (noMachineDelete)
                {
                    dao.DeleteNotAvailable();
                    story += " DeleteNotAvailable()";
                }
                if (deleteOldDays >= 0)
                {
                    dao.Delete(deleteOldDays);
                    story += " Delete(" + deleteOldDays.ToString() + ")";
                }
                tran.Commit();
            }
            Logger.DebugLogging(DLevel.DEBUG, "DeleteAccessHistoryByMode(" + noMachineDelete.ToString() + ", " + deleteOldDays.ToString() + ") : " + story);

            // The NOTICE event is written even when neither deletion step ran.
            InformationLog(EventHistoryLevel.NOTICE,
                ActionLog.GetMessageWithoutTarget(EventData.EventHistory,
                Resource.TargetMachineOperationHistory,
                Resource.ActionDelete));
            return null;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Takes no arguments and calls DeleteCharged on the history DAO in one committed transaction,
    /// followed by the same NOTICE event as the other delete operations.
    /// </summary>
    internal class DeleteCharged : OperationContract<object>
    {
        //
        // Constructor
        //
        public DeleteCharged()
            : base()
        {
        }


        protected override object InvokeImpl()
        {
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                dao.DeleteCharged();
                tran.Commit();
            }
            Logger.DebugLogging(DLevel.DEBUG, "DeleteCharged()");
            InformationLog(EventHistoryLevel.NOTICE,
                ActionLog.GetMessageWithoutTarget(EventData.EventHistory,
                Resource.TargetMachineOperationHistory,
                Resource.ActionDelete));
            return null;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }

        protected override bool UseEvent
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Returns access history grouped by machine id, optionally gathering first and optionally
    /// limited to deleted machines or to uncharged rows.
    /// </summary>
    internal class EnumerateMachineAccessHistory : OperationContract<Dictionary<Guid, List<MachineAccessHistoryDetail>>>
    {
        private bool gather;
        private bool notCharged;
        private bool needProfile;
        /// <summary>
        /// Only the four-argument constructor sets this; the three-argument one leaves it false.
        /// </summary>
        private bool isDeletedMachine;

        public EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile)
            : base()
        {
            this.gather = gather;
            this.notCharged = notCharged;
            this.needProfile = needProfile;
        }

        public EnumerateMachineAccessHistory(bool gather, bool notCharged, bool needProfile, bool isDeletedMachine)
            : base()
        {
            this.gather = gather;
            this.notCharged = notCharged;
            this.needProfile = needProfile;
            this.isDeletedMachine = isDeletedMachine;
        }

        protected override Dictionary<Guid, List<MachineAccessHistoryDetail>> InvokeImpl()
        {
            // Exactly one of the three branches below assigns this, so it is non-null afterwards
            // unless the DAO method itself returns null.
            Dictionary<Guid, List<MachineAccessHistoryDetail>> all = null;
            string apiName = null;
            int allHistory = 0;
            int maxHistoryOfMachine = 0;
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                // The flag is set on the DAO before any Gather or enumerate call, so it is already
                // in place when they run.
                if (needProfile)
                {
                    dao.MachineProfileFlag = true;
                }

                if (gather)
                {
                    // apiName collects a label of the calls made, for the debug line. It starts
                    // null, and += treats that as empty when Gather is skipped.
                    apiName = ".Gather() + ";
                    dao.Gather();
                }

                // isDeletedMachine takes precedence: when it is true, notCharged is not consulted
                // at all.
                if (isDeletedMachine)
                {
                    apiName += ".EnumerateNoMachine()";
                    all = dao.EnumerateNoMachine();
                }
                else if (notCharged == false)
                {
                    apiName += ".EnumerateAll()";
                    all = dao.EnumerateAll();
                }
                else
                {
                    // With notCharged true the call is EnumerateCharged(false); the label text is
                    // what appears in the debug log.
                    apiName += ".EnumerateNotCharged(false)";
                    all = dao.EnumerateCharged(false);
                }
                if (needProfile)
                {
                    apiName += " with Profile";
                }

                // The transaction is committed only when Gather ran. A pure enumeration leaves it
                // uncommitted, to be disposed by the using block.
                if (gather)
                {
                    tran.Commit();
                }
            }
            // Computes totals for the log. For lists of 3, 5 and 2 entries, allHistory becomes 10
            // and maxHistoryOfMachine becomes 5.
            foreach (List<MachineAccessHistoryDetail> mahdl in all.Values)
            {
                allHistory += mahdl.Count;
                if (maxHistoryOfMachine < mahdl.Count)
                {
                    maxHistoryOfMachine = mahdl.Count;
                }
            }

            Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
                "EnumerateMachineAccessHistory({0},{1},{2} ={3}) Guid({4}) history({5}) maxHistoryOfMachine({6})",
                gather, notCharged, needProfile, apiName, all.Keys.Count.ToString(), allHistory.ToString(), maxHistoryOfMachine.ToString()));

            return all;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }
    }

    /// <summary>
    /// Returns access history for an explicit list of machine ids, one DAO query per distinct
    /// non-empty id, keyed by machine id in the result.
    /// </summary>
    internal class EnumerateMachineAccessHistoryByMachineIds :
        OperationContract<Dictionary<Guid, List<MachineAccessHistoryDetail>>>
    {
        private bool gather;
        private bool notCharged;
        private Guid[] machineIds;
        private bool needProfile;
        private string apiName;
        /// <summary>
        /// The operation's Name is the value captured from Utility.GetMethodName(2) at
        /// construction, not the class name.
        /// </summary>
        protected override string Name { get { return this.apiName; } }
        /// <summary>
        /// Defaults to System; the three-argument constructor replaces it with Maintenance.
        /// </summary>
        private UserAccountType authority = UserAccountType.System;

        public EnumerateMachineAccessHistoryByMachineIds(bool gather,
            bool notCharged, bool needProfile, Guid[] machineIds)
            : base()
        {
            this.gather = gather;
            this.notCharged = notCharged;
            this.machineIds = machineIds;
            this.needProfile = needProfile;
            this.apiName = Utility.GetMethodName(2);
        }

        /// <summary>
        /// This overload never gathers and reports Maintenance as its Authority, unlike the
        /// four-argument overload.
        /// </summary>
        public EnumerateMachineAccessHistoryByMachineIds(bool notCharged, bool needProfile, Guid[] machineIds)
            : base()
        {
            this.gather = false;
            this.notCharged = notCharged;
            this.machineIds = machineIds;
            this.needProfile = needProfile;
            this.authority = UserAccountType.Maintenance;
            this.apiName = Utility.GetMethodName(2);
        }

        protected override Dictionary<Guid, List<MachineAccessHistoryDetail>> InvokeImpl()
        {
            // Null is rejected, but an empty array is accepted and yields an empty dictionary.
            if (machineIds == null)
            {
                throw new ArgumentException("machineIds");
            }
            Dictionary<Guid, List<MachineAccessHistoryDetail>> all = new Dictionary<Guid, List<MachineAccessHistoryDetail>>();
            int caches = 0;
            int allHistory = 0;
            // Uses Cmdb.Default, whereas the other history operations here use Cmdb.Maintenance.
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                if (needProfile)
                {
                    dao.MachineProfileFlag = true;
                }

                // Guid.Empty is skipped. A repeated id is skipped only if an earlier occurrence
                // already added an entry; an id with no history is queried, and gathered, again
                // each time it repeats.
                foreach (Guid mid in machineIds)
                {
                    if (mid == Guid.Empty)
                    {
                        continue;
                    }
                    if (all.ContainsKey(mid))
                    {
                        continue;
                    }
                    if (gather)
                    {
                        dao.Gather(mid);
                    }
                    Dictionary<Guid, List<MachineAccessHistoryDetail>> mahd;
                    if (notCharged == false)
                    {
                        mahd = dao.EnumerateAll(mid);
                    }
                    else
                    {
                        mahd = dao.EnumerateCharged(mid, false);
                    }
                    // Only the entry for the requested id is taken from the DAO result. Machines
                    // with no history are left out, so caches can be lower than the number of
                    // input ids.
                    if (mahd.ContainsKey(mid))
                    {
                        all.Add(mid, mahd[mid]);
                        caches++;
                        allHistory += mahd[mid].Count;
                    }
                }
                // As in EnumerateMachineAccessHistory, the transaction is committed only when
                // Gather was called for at least one id.
                if (gather)
                {
                    tran.Commit();
                }
            }
            // bool.ToString yields "True"/"False". With gather true, notCharged false and
            // needProfile false this becomes "True,False,False : Gather(id) EnumerateAll(id)".
            string noted = gather.ToString() + "," + notCharged.ToString() + "," + needProfile.ToString() + " : ";
            if (gather)
            {
                noted += "Gather(id) ";
            }
            if (notCharged)
            {
                noted += "EnumerateCharged(id, false)";
            }
            else
            {
                noted += "EnumerateAll(id)";
            }

            Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture,
            "EnumerateMachineAccessHistoryByMachineIds({0}) in Guid({1})  out Guid({2}) history({3})",
                noted, machineIds.Length.ToString(), caches.ToString(), allHistory.ToString()));

            return all;
        }

        protected override UserAccountType Authority
        {
            get { return this.authority; }
        }
    }

    /// <summary>
    /// Lists the distinct machine ids present in access history as reported by EnumerateMachineId.
    /// It reads inside a transaction that is never committed.
    /// </summary>
    internal class EnumerateMachineIdOfAccessHistory : OperationContract<Guid[]>
    {
        //
        // Constructor
        //

        public EnumerateMachineIdOfAccessHistory()
            : base()
        {
        }


        protected override Guid[] InvokeImpl()
        {
            List<Guid> ids = new List<Guid>();

            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                // The DAO result is copied into a list so it can be counted for the log and
                // returned as an array.
                ids.AddRange(dao.EnumerateMachineId());
            }
            Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "EnumerateMachineIdOfAccessHistory() return Guid({0})", ids.Count.ToString()));

            return ids.ToArray();
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }
    }

    /// <summary>
    /// Returns per-machine history summaries from EnumerateSummary, read inside an uncommitted
    /// transaction and returned as an array.
    /// </summary>
    internal class GetMachineAccessHistorySummary : OperationContract<MachineHistorySummary[]>
    {
        //
        // Constructor
        //

        public GetMachineAccessHistorySummary()
            : base()
        {
        }


        protected override MachineHistorySummary[] InvokeImpl()
        {
            List<MachineHistorySummary> summaries = new List<MachineHistorySummary>();

            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                summaries.AddRange(dao.EnumerateSummary());
            }
            Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "GetMachineAccessHistorySummary() return summary({0})", summaries.Count.ToString()));

            return summaries.ToArray();
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }
    }

    /// <summary>
    /// Marks the access history rows with the given ids as charged in one committed transaction.
    /// Unlike the delete operations, it writes no information log.
    /// </summary>
    internal class SetMachineChargedById : OperationContract<object>
    {
        private Guid[] chargeIds;

        public SetMachineChargedById(Guid[] ids)
            : base()
        {
            this.chargeIds = ids;
        }


        protected override object InvokeImpl()
        {
            // Null or empty input throws before a transaction is opened.
            if (chargeIds == null || chargeIds.Length == 0)
            {
                throw new ArgumentException("chargeIds");
            }
            using (Transaction tran = Cmdb.Maintenance.GetTransaction())
            {
                Dao.MachineAccessHistory dao = tran.GetDao<Dao.MachineAccessHistory>();
                dao.SetCharged(chargeIds);
                tran.Commit();
            }
            Logger.DebugLogging(DLevel.DEBUG, string.Format(CultureInfo.CurrentCulture, "SetMachineChargedById() SetCharged({0})", chargeIds.Length.ToString()));
            return null;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.System; }
        }
    }

    /// <summary>
    /// Template for operations that run as a Job. A subclass supplies the action orders and turns
    /// the finished or started job into its result.
    /// </summary>
    abstract internal class JobOperation<T> : OperationContract<T>
    {
        /// <summary>
        /// Passed to DoJob. It stays false unless a subclass overrides or sets IsSync.
        /// </summary>
        private bool isSync = false;

        abstract protected ZenvoNor.Core.ActionOrder[] GetActionOrder();
        abstract protected T GetResult(ZenvoNor.Core.Job job);

        /// <summary>
        /// When set, this text is appended in parentheses to the event message written by
        /// OutputInformationLog.
        /// </summary>
        protected string logParameter;

        /// <summary>
        /// Sealed as true, so no job-based operation can turn off event use; InvokeImpl wraps
        /// base.EventData as the job's only event.
        /// </summary>
        protected sealed override bool UseEvent { get { return true; } }
        virtual protected bool IsSync
        {
            get { return isSync; }
            set { isSync = value; }
        }

        /// <summary>
        /// Order matters: GetActionOrder runs while the Job is constructed, so an exception there
        /// stops the operation before any information log is written or the job runs.
        /// </summary>
        protected override T InvokeImpl()
        {
            ZenvoNor.Core.EventBase[] events = { base.EventData };

            ZenvoNor.Core.Job job = new ZenvoNor.Core.Job(events, GetActionOrder());

            OutputInformationLog();

            job.DoJob(IsSync);

            if (Logging)
            {
                Logger.DebugLogging(DLevel.DEBUG, "JobId : " + job.JobId);
            }

            return GetResult(job);
        }

        /// <summary>
        /// Writes the event message as a NOTICE log, skipping the log entirely when EventData is
        /// null. Message "Restore" with logParameter "3 machines" gives "Restore (3 machines)"; an
        /// empty message gives " (3 machines)".
        /// </summary>
        virtual protected void OutputInformationLog()
        {
            if (EventData == null)
            {
                return;
            }
            string logMessage = "";
            if (EventData.EventHistory != null && !String.IsNullOrEmpty(EventData.EventHistory.Message))
            {
                logMessage = EventData.EventHistory.Message;
            }
            if (!string.IsNullOrEmpty(this.logParameter))
            {
                logMessage = string.Format("{0} ({1})", logMessage, this.logParameter);
            }
            InformationLog(EventHistoryLevel.NOTICE, logMessage);
        }

    }

    /// <summary>
    /// Builds one restore action per operational machine that has a scenario for the requested
    /// point, and runs them as a job with optional parallelism and interval limits.
    /// </summary>
    internal class BackupRestoreMachine : JobOperation<string>
    {
        /// <summary>
        /// Key under which the machine ids are stored in ParameterList.
        /// </summary>
        private const string machineIdsParamKey = "machineIds";

        private ScenarioPoint scenarioSettingPoint;
        private Dictionary<string, int> information;
        private IEnumerable<Guid> machineIds;
        private string apiName;
        private int threadCountLimit;
        private int actionInterval;
        /// <summary>
        /// Comma-separated names of machines skipped because they are not operational or lack a
        /// scenario. It is filled by SetNoOperationMachineName while GetActionOrder runs.
        /// </summary>
        private string noOperationMachine = "";

        public BackupRestoreMachine(ScenarioPoint scenarioPoint, IEnumerable<Guid> machineIds, Dictionary<string, int> info) :
            base()
        {
            // The same enumerable is kept here, in ParameterList, and in the field;
            // TargetResourceIdList enumerates it again later.
            this.ParameterList[machineIdsParamKey] = machineIds;
            this.machineIds = machineIds;
            this.information = info;
            this.scenarioSettingPoint = scenarioPoint;
            this.apiName = Utility.GetMethodName(2);

        }

        protected override ZenvoNor.Core.ActionOrder[] GetActionOrder()
        {
            // Copying into a List enumerates machineIds once; a null enumerable makes the List
            // constructor throw ArgumentNullException.
            List<Guid> targetMachineIds = new List<Guid>(machineIds);

            // A null info dictionary is treated as empty, so both limits stay at 0.
            if (information == null)
            {
                information = new Dictionary<string, int>();
            }

            DLevel dl = DLevel.DETAIL;
            // Both limits are reset on each call, so a missing key always means 0 rather than a
            // value from an earlier call.
            this.threadCountLimit = 0;
            this.actionInterval = 0;

            //multiplicity
            if (information.ContainsKey("Multiplicity"))
            {
                this.threadCountLimit = information["Multiplicity"];
                // Multiplicity must be 1 to 100 when present; 0 or 101 throws.
                if (this.threadCountLimit <= 0 || threadCountLimit > 100)
                {
                    throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, "Multiplicity"));
                }
            }
            if (information.ContainsKey("RunningInterval"))
            {
                this.actionInterval = information["RunningInterval"];
                // RunningInterval must be 0 to 99999 when present.
                if (this.actionInterval < 0 || actionInterval > 99999)
                {
                    throw new ArgumentException(string.Format(Resource.ArgumentExceptionMessageInputDataIsInvalid, "RunningInterval"));
                }
            }

            Logger.DebugLogging(dl, "ScenarioPoint is           : " + this.scenarioSettingPoint.ToString());
            Logger.DebugLogging(dl, "Multiplicity is            : " + this.threadCountLimit.ToString());
            Logger.DebugLogging(dl, "RunningInterval is         : " + this.actionInterval.ToString());

            // Gives each action a sequential index 0, 1, 2 and so on, in the order the actions are
            // created.
            int orderParallelCount = 0;
            List<ZenvoNor.Core.ActionOrder> actions = new List<ZenvoNor.Core.ActionOrder>();
            using (Transaction tran = Cmdb.Default.GetTransaction())
            {
                Dao.Machine machineDao = tran.GetDao<Dao.Machine>();
                Dao.Scenario scenarioDao = tran.GetDao<Dao.Scenario>();
                Dictionary<Machine, ScenarioCollection> actionTargets = new Dictionary<Machine, ScenarioCollection>();
                foreach (Machine target in machineDao.Enumerate(targetMachineIds))
                {
                    // Machines that are not Operational are recorded by name and get no action.
                    if (target.ManagedStatus != ManagedStatus.Operational)
                    {
                        SetNoOperationMachineName(target.Name);
                        continue;
                    }

                    ScenarioSetting scenario = scenarioDao.FindScenarioSetting(target, scenarioSettingPoint);
                    // A missing setting, a null scenario list or an empty scenario list all count
                    // as no scenario.
                    if (scenario == null || scenario.Scenarios == null || scenario.Scenarios.Count == 0)
                    {
                        SetNoOperationMachineName(target.Name);
                        continue;
                    }
                    ScenarioCollection newScenarios = new ScenarioCollection();
                    // The scenario objects themselves, not copies, go into the new collection,
                    // after extend parameters are applied to them when the setting has a non-empty
                    // SourceId.
                    foreach (Model.Scenario originalScenario in scenario.Scenarios)
                    {
                        if (scenario.SourceId != Guid.Empty)
                        {
                            DataAccess.DeploymentUtl.SetScenarioExtendParameters(originalScenario, scenario.SourceId, this.scenarioSettingPoint);
                        }
                        newScenarios.Add(originalScenario);
                    }
                    actionTargets.Add(target, newScenarios);
                }

                foreach (Machine target in actionTargets.Keys)
                {
                    Logger.DebugLogging(DLevel.DEBUG,
                        string.Format(CultureInfo.CurrentCulture, "ActionOrder.BackupRestoreMachine: {0}", target.Name));

                    ZenvoNor.Core.ActionOrder action = ZenvoNor.Core.ActionOrder.
                        DistributeSoftwareToMachineWithScenarioOrder(Guid.Empty, orderParallelCount, target, actionTargets[target]);
                    // The condition is always the Restore value's name, whatever
                    // scenarioSettingPoint was given.
                    action.Condition = PolicyActionCondition.Restore.ToString();
                    action.Description += string.Format(CultureInfo.CurrentCulture, " ({0})", target.Name);
                    orderParallelCount++;
                    actions.Add(action);
                }
            }

            // With no actions at all, including an empty id list, this throws with the skipped
            // names, which may be empty. When some actions exist, the skipped names are logged
            // instead in InvokeImpl.
            if (actions.Count == 0)
            {
                Logger.DebugLogging(DLevel.DEBUG, "Target == null");
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noOperationMachine));
            }
            else
            {
                return actions.ToArray();
            }
        }

        /// <summary>
        /// Joins names with ", ": adding "A" then "B" gives "A, B".
        /// </summary>
        private void SetNoOperationMachineName(string addName)
        {
            if (string.IsNullOrEmpty(noOperationMachine))
            {
                noOperationMachine += addName;
                return;
            }
            noOperationMachine = noOperationMachine + ", " + addName;
        }

        /// <summary>
        /// Replaces JobOperation.InvokeImpl so the limits can be set. GetActionOrder runs inside
        /// the Job constructor, which is what fills noOperationMachine, threadCountLimit and
        /// actionInterval before they are read below.
        /// </summary>
        protected override string InvokeImpl()
        {
            ZenvoNor.Core.EventBase[] events = { base.EventData };

            ZenvoNor.Core.Job job = new ZenvoNor.Core.Job(events, GetActionOrder());

            // Skipped machines are reported as an Error-level log against this event, even though
            // the job still runs for the others.
            if (!String.IsNullOrEmpty(this.noOperationMachine))
            {
                DataAccess.ManagementLog.InformationLog(EventData.ID, EventHistoryLevel.Error, string.Format(CultureInfo.CurrentCulture, Resource.ExecuteExceptionNotAction, noOperationMachine));
            }
            OutputInformationLog();

            // Limits are applied after the Job is built but before DoJob, the point at which they
            // are needed.
            job.ThreadCountLimit = this.threadCountLimit;
            job.ActionInterval = this.actionInterval;
            job.ActionIntervalDisableTime = null;

            job.DoJob(IsSync);

            if (Logging)
            {
                Logger.DebugLogging(DLevel.DEBUG, "JobId : " + job.JobId);
            }

            return GetResult(job);
        }

        /// <summary>
        /// In synchronous mode only the first action frame is checked, and its exception is
        /// rethrown. Otherwise, and in async mode, the job id is returned.
        /// </summary>
        protected override string GetResult(ZenvoNor.Core.Job job)
        {
            if (IsSync && job.GetActionFrame().Length > 0)
            {
                Exception ex = job.GetActionFrame()[0].HappenedException;
                if (ex != null)
                {
                    throw ex;
                }
            }
            return job.JobId;
        }

        protected override UserAccountType Authority
        {
            get { return UserAccountType.OperationManagement; }
        }

        protected override string Name
        {
            get { return apiName; }
        }

        /// <summary>
        /// Returns true, so the base class's role-permission handling applies, using the resource
        /// list and type below.
        /// </summary>
        protected override bool CheckRolePermission
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new list from machineIds on each access, including ids of machines that were
        /// skipped.
        /// </summary>
        protected override List<Guid> TargetResourceIdList
        {
            get { return new List<Guid>(this.machineIds); }
        }

        protected override ElementType TargetResourceType
        {
            get { return ElementType.Machine; }
        }
    }
}
