/*
 * Runs the collector thread. After a fixed startup delay it does one startup collection: a full
 * CollectAll job, or only a custom-object collect when the "Startup_Collect_Mode" general
 * parameter is "false". It then clears stale machine and host states in correctAll, and only after
 * that sets the static Ready event. From then on it loops forever, re-reading the polling
 * parameters from the configuration database to decide whether and when to start a RefreshAll job.
 * The waits between runs can be cut short by the listener's CollectorScheduleEvent. Inner handlers
 * rethrow a thread abort so that the outermost handler resets it and Invoke returns.
 */
namespace ZenvoNor.Core
{
    using System;
    using System.Threading;
    using System.Globalization;
    using ZenvoNor;
    using ZenvoNor.DataAccess;
    using ZenvoNor.Model;
    using ZenvoNor.ConfigurationManagement;
    using ZenvoNor.ConfigurationManagement.Dao;
    using ZenvoNor.Core;
    using EventAction = ZenvoNor.Model.EventAction;
    using EventHistory = ZenvoNor.Model.EventHistory;
    using GeneralParameter = ZenvoNor.Model.GeneralParameter;
    using Machine = ZenvoNor.Model.Machine;
    using OperationTarget = ZenvoNor.Model.OperationTarget;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;

    public class Collector : ScheduleThreadBase
    {
        /// <summary>
        /// Manual-reset and created unsignaled by the static constructor, so once Invoke sets it,
        /// every waiter, current or later, passes through; nothing in this class resets it.
        /// </summary>
        public static ManualResetEvent Ready;

        static Collector()
        {
            Collector.Ready = new ManualResetEvent(false);
        }

        public Collector()
        {
        }

        public void Invoke()
        {
            JobListener.Logger(DLevel.INFO, "start collector thread");
            try
            {
                // Fixed 10-second delay before the first database read.
                Thread.Sleep(10000);

                // StartUp Collect
                int RefreshAllInterval = 0;
                // -1 means no interval has been seen yet. It differs from any positive interval,
                // so the first positive value is logged. It is also not 0, so the first pass waits
                // a full interval instead of refreshing right after the startup collection.
                var OldInterval = -1;
                // getStartupCollectMode returns null when the key is missing or the read fails,
                // and null is not equal to "false", so CollectAll runs in those cases too; only a
                // case-insensitive "false" selects the custom-object collect.
                if (!string.Equals(getStartupCollectMode(), "false", StringComparison.OrdinalIgnoreCase))
                {
                    JobListener.Logger(DLevel.INFO, "------ CollectAll() start --------");
                    try
                    {
                        var collectAllEventBase = new ScheduleEvent("automatic CollectAll", "Scheduler");
                        collectAllEventBase.CreateEventHistory();
                        var jobCollectAll = ActionOrder.CollectAll(Guid.Empty, new EventBase[] { collectAllEventBase }, true);
                        // Blocks until every action frame of the job reports Resulted, polling
                        // once a second with no time limit, so Ready is not set before the
                        // collection finishes.
                        foreach (ActionFrame actionFrame in jobCollectAll.GetActionFrame())
                        {
                            while (!actionFrame.Resulted)
                            {
                                Thread.Sleep(1000);
                            }
                        }
                    }
                    catch (Exception collectException)
                    {
                        // An abort is rethrown to reach the outer handler that resets it; any
                        // other failure is logged and startup goes on, so Ready is still set.
                        if (collectException is ThreadAbortException)
                        {
                            throw;
                        }
                        JobListener.LoggerOfException(collectException);
                    }
                    JobListener.Logger(DLevel.INFO, "------ CollectAll() end   --------");
                }
                else
                {
                    try
                    {
                        CustomObjectManagement.Collect();
                    }
                    catch (Exception customException)
                    {
                        JobListener.Logger(DLevel.ERROR,
                            String.Format(CultureInfo.InvariantCulture, "Failed to collect CustomObject. Detail : {0}",
                            customException.Message)
                        );
                    }
                }

                // correctAll runs before Ready.Set, so anything waiting on Ready sees machine and
                // host states already cleaned up.
                correctAll();

                Collector.Ready.Set();
                while (true)
                {
                    try
                    {
                        // Called with exceptions enabled so a database failure can be told apart
                        // from a disabled setting; both otherwise yield 0.
                        RefreshAllInterval = Collector.GetRefreshAllInterval(true);
                    }
                    catch (Exception dbException)
                    {
                        // RefreshAllInterval still holds the previous pass's value here. The FATAL
                        // line is therefore written only when a failure follows a working
                        // interval; repeated failures leave it at 0 and are not logged again on
                        // every 3-minute retry.
                        if (RefreshAllInterval != 0)
                        {
                            JobListener.Logger(DLevel.FATAL, "RefreshAll interval DB error..." + dbException.Message);
                        }
                        RefreshAllInterval = 0;
                    }
                    if (RefreshAllInterval > 0)
                    {
                        if (RefreshAllInterval != OldInterval)
                        {
                            JobListener.Logger(DLevel.INFO,
                                String.Format(CultureInfo.CurrentCulture, "****** RefreshAll interval: {0} -> {1}[Sec]",
                                    OldInterval.ToString(CultureInfo.CurrentCulture), RefreshAllInterval.ToString(CultureInfo.CurrentCulture)
                                )
                            );
                        }
                        // OldInterval is 0 only after a disabled or failed pass, so when polling
                        // is switched back on the refresh starts at once instead of first waiting
                        // a whole interval.
                        if (OldInterval == 0)
                        {
                            // Start RefreshAll directly
                            OldInterval = RefreshAllInterval;
                        }
                        else
                        {
                            OldInterval = RefreshAllInterval;

                            // Wait while RefreshAllInterval[Sec].
                            int left = 0;
                            bool signaled = false;
                            while (left < RefreshAllInterval)
                            {
                                var wait = RefreshAllInterval - left;
                                if (wait > 300)
                                {
                                    wait = 300;
                                }
                                // A signal from the listener ends the wait early; the event is
                                // reset before the break so one signal starts only one refresh.
                                signaled = JobListener.Instance.CollectorScheduleEvent.WaitOne(wait * 1000);
                                left += wait;
                                RefreshAllInterval = Collector.GetRefreshAllInterval(false);
                                if (signaled)
                                {
                                    JobListener.Logger(DLevel.INFO, "CollectorScheduleEvent signaled!");
                                    JobListener.Instance.CollectorScheduleEvent.Reset();
                                    break;
                                }
                            }
                            // Catches polling being switched off, or the read failing, during the
                            // wait; OldInterval 0 makes the next positive value refresh
                            // immediately.
                            if (RefreshAllInterval <= 0)
                            {
                                JobListener.Logger(DLevel.INFO, "****** RefreshAll Disable....");
                                // Wait to slow this loging.
                                OldInterval = 0;
                                Thread.Sleep(3 * 60 * 1000);
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // Polling is disabled or unreadable: check again in 3 minutes, with
                        // OldInterval 0 so a refresh starts at once when it is enabled.
                        OldInterval = 0;
                        Thread.Sleep(3 * 60 * 1000);
                        continue;
                    }

                    // While another job runs, this pass is dropped and the loop returns to reading
                    // the interval. The refresh then waits for the next full interval or signal.
                    if (JobListener.Instance.IsExecuteJob())
                    {
                        JobListener.Logger(DLevel.INFO, "RefreshAll is skipped, because the job is being executed.");
                        continue;
                    }

                    JobListener.Logger(DLevel.INFO, "------ RefreshAll() start --------");
                    try
                    {
                        var refreshAllEventBase = new ScheduleEvent("automatic RefreshAll", "Scheduler");
                        refreshAllEventBase.CreateEventHistory();
                        // As at startup, all frames are awaited with a one-second poll before the
                        // next pass, so this thread never starts a RefreshAll while its previous
                        // one is unresolved.
                        var jobRefreshAll = ActionOrder.RefreshAll(Guid.Empty, new EventBase[] { refreshAllEventBase }, true);
                        foreach (ActionFrame actionFrame in jobRefreshAll.GetActionFrame())
                        {
                            while (!actionFrame.Resulted)
                            {
                                Thread.Sleep(1000);
                            }
                        }
                    }
                    catch (Exception refreshException)
                    {
                        if (refreshException is ThreadAbortException)
                        {
                            throw;
                        }
                        JobListener.LoggerOfException(refreshException);
                    }
                    JobListener.Logger(DLevel.INFO, "------ RefreshAll() end   --------");
                }
            }
            catch (ThreadAbortException)
            {
                // Resetting the abort stops it from propagating further; Invoke then returns and
                // the thread ends.
                JobListener.Logger(DLevel.INFO, "collector ThreadAbort");
                Thread.ResetAbort();
            }
            catch (Exception Exception)
            {
                // Any other exception that escapes the loop also ends Invoke; the loop is not
                // restarted.
                JobListener.Logger(DLevel.ERROR, string.Format(CultureInfo.CurrentCulture, "collector Exception!:{0}", Exception.GetType().Name));
                JobListener.LoggerOfException(Exception);
            }
        }

        /// <summary>
        /// Returns the "Polling" general parameter times 60 as seconds, e.g. "5" gives 300, and
        /// returns 0 unless "PollingAvailable" is exactly "1". A non-numeric value, a failed read
        /// or any other exception is rethrown when exceptionEnable is true and otherwise becomes 0,
        /// which callers treat as disabled.
        /// </summary>
        private static int GetRefreshAllInterval(bool exceptionEnable)
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var auto = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                    var generalParameter = auto.Read("PollingAvailable");
                    if (generalParameter.Value != "1")
                    {
                        return 0;
                    }
                    var generalParameter2 = auto.Read("Polling");
                    return 60 * Convert.ToInt32(generalParameter2.Value, CultureInfo.CurrentCulture);
                }
            }
            catch
            {
                if (exceptionEnable)
                {
                    throw;
                }
                return 0;
            }
        }

        /// <summary>
        /// Scans every general parameter for the first key equal to "Startup_Collect_Mode",
        /// ignoring case, and returns its raw value; a missing key or any exception gives null.
        /// </summary>
        private static string getStartupCollectMode()
        {
            try
            {
                using (Transaction transaction = Cmdb.Default.GetTransaction())
                {
                    var auto = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.GeneralParameter>();
                    foreach (GeneralParameter param in auto.Enumerate())
                    {
                        if (string.Equals(param.ParameterKey, "Startup_Collect_Mode", StringComparison.OrdinalIgnoreCase))
                        {
                            return param.Value;
                        }
                    }
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Re-sets the status to the one without execution WFJob.
        /// Change the machine status when it is in "state change reserved" status.
        /// Change the host request status when it is in Under edit.
        /// </summary>
        private static void correctAll()
        {
            JobListener.Logger(DLevel.INFO, "------Start CorrectAll: Clean up machine status and host request status ------");

            // The flags mark the job and action logs as started but not completed, so the outer
            // catch writes failure entries only for logs that are open.
            bool logMngJob = false;
            bool logMngAct = false;

            string id = null;
            string actid = null;

            try
            {
                // All clean-up in this call is recorded under one job id with one child action;
                // per-item failures are written against actid.
                var eb = new ScheduleEvent("Clean up machine status", "Scheduler");
                eb.CreateEventHistory();
                id = ManagementLog.AssignJobId(eb);
                ManagementLog.JobStartLog(EventHistoryLevel.DETAIL, id, 1);
                logMngJob = true;
                actid = ManagementLog.AssignChildJobId(id, 0);
                EventAction eventAction = new EventAction
                {
                    ActionName = "Clean up machine status and host request status",
                    JobNumber = actid,
                    Summary = "Clean up machine status and host request status",
                    StartDate = DateTime.UtcNow, // reserve execution is not supported.
                    UpdateDate = DateTime.UtcNow,
                };
                ManagementLog.ActionStartLog(EventHistoryLevel.DETAIL, actid, eventAction);
                logMngAct = true;

                JobListener.Logger(DLevel.INFO, "------Start CorrectAll: machine loop ------");

                // Each machine is re-read inside its own reservation and transaction, so the
                // status checked is current. Only machines left InProcess are changed. A continue
                // leaves both using blocks without calling Commit.
                foreach (Machine machine in ZenvoNor.DataAccess.Machine.Enumerate())
                {
                    try
                    {
                        using (var a = new ReserveResource(new ModelBase[] { machine }))
                        using (Transaction transaction = Cmdb.Default.GetTransaction())
                        {
                            var machineDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                            var machineModel = machineDao.Read(machine.Identifier);
                            if (machineModel.ExecuteStatus != ExecuteStatus.InProcess)
                            {
                                continue;
                            }

                            // Sets the machine to Unknown, and moves any server definition tied to
                            // it to CLEARING unless it is already there; both updates share one
                            // transaction and one Commit.
                            machineModel.ExecuteStatus = ExecuteStatus.Unknown;
                            machineDao.Update(machineModel);
                            var message = String.Format(CultureInfo.CurrentCulture, "Clean up machine status ({0})", machineModel.Name);

                            var serverDefDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                            // as a rule there are no values.
                            var serverDefModel = serverDefDao.Read(machineModel);
                            if (serverDefModel != null && serverDefModel.Identifier != Guid.Empty)
                            {
                                if (serverDefModel.RequestStatus != RequestStatus.CLEARING)
                                {
                                    serverDefModel.RequestStatus = RequestStatus.CLEARING;
                                    serverDefDao.Update(serverDefModel);
                                    message += String.Format(CultureInfo.CurrentCulture, " and host RequestStatus ({0})", serverDefModel.HostName);
                                }
                            }
                            transaction.Commit();
                            JobListener.Logger(DLevel.INFO, message);
                            // history
                            EventHistory eventHStart = ManagementLog.JobLog(EventHistoryLevel.ERROR, id, message);
                            ManagementLog.CreateOperationTarget(eventHStart,
                                id,
                                new System.Collections.Generic.List<ModelBase>(new ModelBase[] { machineModel }),
                                new System.Collections.Generic.Dictionary<Guid, OperationTarget>(),
                                StatusType.ExecuteStatus
                                );
                        }
                    }
                    catch (Exception bex)
                    {
                        // A failure on one machine is written as an action failure and the loop
                        // moves on to the next machine; only an abort leaves the loop.
                        if (bex is ThreadAbortException)
                        {
                            throw;
                        }

                        JobListener.LoggerOfException(bex);
                        var exmessage = PvmEventLog.OutputEventLogAndGetMessage(actid, PvmEventLog.EventLogID.CorrectAllError, machine.Name);
                        exmessage = exmessage + " Exception:" + bex.Message;
                        JobListener.Logger(DLevel.WARN, exmessage);
                        ManagementLog.ActionFailureStatusLog(EventHistoryLevel.DETAIL, actid, exmessage);
                    }
                }

                JobListener.Logger(DLevel.INFO, "------Start CorrectAll: host loop ------");

                // Second pass over all server definitions: those still EDITING become CLEARING,
                // each under its own reservation and transaction. A host already moved to CLEARING
                // by the machine pass no longer matches here.
                foreach (ServerDefinition serverDefinition in ZenvoNor.DataAccess.ServerDefinition.Enumerate())
                {
                    try
                    {
                        using (var a = new ReserveResource(new ModelBase[] { serverDefinition }))
                        using (Transaction transaction = Cmdb.Default.GetTransaction())
                        {
                            var serverDefDao = transaction.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerDefinition>();
                            // as a rule there are no values.
                            var serverDefModel = serverDefDao.Read(serverDefinition.Identifier);
                            if (serverDefModel == null)
                            {
                                // never enter.
                                continue;
                            }
                            if (serverDefModel.RequestStatus != RequestStatus.EDITING)
                            {
                                continue;
                            }
                            serverDefModel.RequestStatus = RequestStatus.CLEARING;
                            serverDefDao.Update(serverDefModel);
                            transaction.Commit();

                            var message = String.Format(CultureInfo.CurrentCulture, "Clean up host RequestStatus ({0})", serverDefModel.HostName);
                            JobListener.Logger(DLevel.INFO, message);
                            ManagementLog.JobLog(EventHistoryLevel.ERROR, id, message);
                        }
                    }
                    catch (Exception bex)
                    {
                        if (bex is ThreadAbortException)
                        {
                            throw;
                        }

                        JobListener.LoggerOfException(bex);
                        var exmessage = PvmEventLog.OutputEventLogAndGetMessage(actid, PvmEventLog.EventLogID.CorrectAllError, serverDefinition.HostName);
                        exmessage = exmessage + " (host) Exception:" + bex.Message;
                        JobListener.Logger(DLevel.WARN, exmessage);
                        ManagementLog.ActionFailureStatusLog(EventHistoryLevel.DETAIL, actid, exmessage);
                    }
                }

                // Reached even when single items failed, because those failures were caught per
                // item; clearing the flags marks both logs as closed.
                ManagementLog.ActionCompleteLog(EventHistoryLevel.DETAIL, actid);
                logMngAct = false;
                ManagementLog.JobCompleteLog(EventHistoryLevel.DETAIL, id);
                logMngJob = false;
            }
            catch (Exception ex)
            {
                // log other exception
                if (logMngAct)
                {
                    // Failure entries are written before the abort check, so an aborted clean-up
                    // is still recorded as failed. Other exceptions are then logged and the method
                    // returns, so startup continues.
                    ManagementLog.ActionExceptionLog(EventHistoryLevel.DETAIL, actid, ex);
                }
                if (logMngJob)
                {
                    ManagementLog.JobFailedLog(EventHistoryLevel.DETAIL, id, ex.Message);
                }

                if (ex is ThreadAbortException)
                {
                    throw;
                }
                JobListener.LoggerOfException(ex);
            }

            JobListener.Logger(DLevel.INFO, "------ end CorrectAll: Clean up machine status and host request status ------");
        }
    }
}
