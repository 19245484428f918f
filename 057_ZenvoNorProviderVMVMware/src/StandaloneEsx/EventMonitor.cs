/*
 * Watches one standalone ESX host for events and runs the actions configured for them.
 * InitializeMonitor opens the connection, records its status and builds an event history collector
 * whose latestPage is watched by a property filter. Monitor then runs on its own thread, blocking
 * in WaitForUpdates and reading each new batch of events until the initialized flag is cleared.
 * FinalizeMonitor clears that flag, cancels the pending wait, waits on cancelEvent for the loop to
 * end, then destroys the collector and logs out. When Conn.ValidateManagerVersion40Under holds, a
 * periodic datastore writability check also runs, and its Error results are deduplicated through
 * FiredEventList.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using obj = ZenvoNor.Provider.VM.VMware.StandaloneEsx.ObjectDefinition;
using VimApi;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    class EventMonitor : VMwareEventMonitorBase
    {
        #region Fields

        /// <summary>
        /// Milliseconds FinalizeMonitor waits for cancelEvent after cancelling WaitForUpdates.
        /// After 30 seconds it destroys the collector anyway.
        /// </summary>
        private const int CANCEL_TIMEOUT = 30000;
        /// <summary>
        /// Collector created in InitializeMonitor. Its latestPage property is what the property
        /// filter watches, and readNextEvents reads from it.
        /// </summary>
        private ManagedObjectReference collectorForEvents;
        /// <summary>
        /// Set by invokeMonitor when its loop ends, so FinalizeMonitor does not destroy the
        /// collector while the loop may still be using it.
        /// </summary>
        private ManualResetEvent cancelEvent = new ManualResetEvent(false);
        private bool initialized = false;
        internal ManualResetEvent recreateEvent = new ManualResetEvent(false);
        internal volatile int CountOfRecreate;
        /// <summary>
        /// Time of the last datastore check. MinValue makes the first CheckEsxiEvent call check at
        /// once.
        /// </summary>
        private DateTime CheckTime = DateTime.MinValue;
        /// <summary>
        /// Datastore Error results already turned into events. A failing datastore raises one event
        /// until it reports Normal or drops out of a check's results.
        /// </summary>
        private EventInfoList FiredEventList;

        #endregion

        internal bool Initialized
        {
            get { return initialized; }
        }

        internal EventMonitor(Manager ESX)
            : base(ESX)
        {

        }

        #region Methods

        /// <summary>
        /// Returns false at the first failing step and leaves initialized false, which makes
        /// invokeMonitor call recreate instead of looping. The collector depends on the connection,
        /// and the tables are built before any action can run.
        /// </summary>
        internal bool InitializeMonitor()
        {
            Logger.Out.Trace1("in");

            // 接続情報を更新する。
            try
            {
                this.GetConnection();
                this.ReloadManagerModel();

                // The stored status changes only when the reloaded manager is not Disconnected: to
                // Established on success, to NotFound on failure.
                if (Manager.ConnectionStatus != ZenvoNor.ConnectionStatus.Disconnected)
                {
                    DbUtil.UpdateManagerConnection(Manager, ZenvoNor.ConnectionStatus.Established);
                }
            }
            catch (Exception ex)
            {
                this.ReloadManagerModel();

                if (Manager.ConnectionStatus != ZenvoNor.ConnectionStatus.Disconnected)
                {
                    DbUtil.UpdateManagerConnection(Manager, ZenvoNor.ConnectionStatus.NotFound);
                }

                Logger.Out.Trace1("Failed : Get ESX Connection");

                Logger.Out.Exception(ex);
                Logger.Out.Trace1("out");
                return false;
            }

            try
            {
                this.collectorForEvents = EventUtil.initializedEventHistoryCollector(this.Conn);
            }
            catch (Exception)
            {
                Logger.Out.Trace1("Failed : Initialize Collector");
                Logger.Out.Trace1("out");
                return false;
            }

            try
            {
                // Resets the collector right after creating it, so reads start from its latest
                // page.
                VmpSDK.resetCollector(this.collectorForEvents, this.Conn);
            }
            catch (Exception)
            {
                Logger.Out.Trace1("failed : reset collector");
                Logger.Out.Trace1("out");
                return false;
            }
        
            try
            {
                this.CreateNameTable(EventManage.Instance);
                this.CreateEventExTable(EventManage.Instance);
                this.CreateShortEventMessageTable(EventManage.Instance);
                this.CreateTypeTable(EventManage.Instance);
                this.CreateTaskTable(EventManage.Instance);
                this.CreateExtendedEventTable(EventManage.Instance);
                this.CreateFullFormatEventMessageTable(EventManage.Instance);

            }
            catch (Exception)
            {
                Logger.Out.Trace1("failed : create event table");
                Logger.Out.Trace1("out");
                return false;

            }

            this.cancelEvent.Reset();
            this.recreateEvent.Reset();
            this.FiredEventList = new EventInfoList();

            this.initialized = true;

            Logger.Out.Trace1("out");
            return true;
        }

        internal void Monitor()
        {
            Logger.Register(Logger.EsxEvent);
            Logger.Out.Trace1("in : {0}", this.Url.ToString());

            try
            {
                this.invokeMonitor();
            }
            catch (ThreadAbortException)
            {
                // The shared monitor count is decremented on abort. When it reaches zero,
                // removeAllMonitor is set so anything waiting for every monitor to stop is
                // released. ResetAbort then lets the thread finish normally.
                if (Interlocked.Decrement(ref EventManage.Instance.CountOfMonitor) == 0)
                {
                    EventManage.Instance.removeAllMonitor.Set();
                }
                Logger.Out.Trace5("Now running Monitor thread : {0}", EventManage.Instance.CountOfMonitor);
                Thread.ResetAbort(); // Durableチャネル対応
                Logger.Out.Trace1("Abort");
            }
            catch (Exception ex)
            {
                Logger.Out.Exception(ex);
            }

            Logger.Out.Trace1("out : {0}", this.Url.ToString());
            Logger.Unregister();
        }

        /// <summary>
        /// Keeps EventManage.Instance.CountOfMonitor in step with the loop: it is incremented on
        /// entry and decremented on exit, and removeAllMonitor is reset while this monitor runs. If
        /// initialization failed, the method only calls recreate and leaves the count alone.
        /// </summary>
        private void invokeMonitor()
        {
            Logger.Out.Trace1("in : {0}", this.Url.ToString());

            if (!this.initialized)
            {
                Logger.Out.Trace1("initialized failed. recreate monitor.");
                this.recreate();
                Logger.Out.Trace1("out : {0}", this.Url.ToString());
                return;
            }

            EventManage.Instance.removeAllMonitor.Reset();
            Interlocked.Increment(ref EventManage.Instance.CountOfMonitor);
            Logger.Out.Trace5("Now running Monitor thread : {0}", EventManage.Instance.CountOfMonitor);

            // Property collector version. Null asks WaitForUpdates for the initial state, and each
            // call stores the returned version so the next call blocks until something changes.
            string version = null;

            try
            {
                // Priming read that waits once and reads with returnFlag false, so events already
                // present at startup are discarded rather than acted on. A failure here calls
                // recreate, which clears initialized and skips the loop.
                VmpSDK.waitForPropertyUpdate(this.Conn, ref version);
                EventUtil.getEvents(this.collectorForEvents, false, this.Conn, this);
            }
            catch (Exception)
            {
                Logger.Out.Trace1("failed : Throw Garbage Event");
                this.recreate();
            }
            
            // The loop ends when FinalizeMonitor or recreate clears initialized, or on the
            // server-stop SoapException below. Other errors are logged and the next iteration
            // retries.
            while (this.initialized)
            {
                List<VMwareEvent> list = null;

                try
                {
                    this.Conn.HealthCheck(); // for HALib

                    if (this.Conn.ValidateManagerVersion40Under(this.Conn.ServiceContent.about))
                    {
                        this.CheckEsxiEvent();
                    }

                    // Blocks until the collector's latestPage changes, then reads up to
                    // MaxEventCount events.
                    VmpSDK.waitForPropertyUpdate(this.Conn, ref version);
                    list = EventUtil.getEvents(this.collectorForEvents, true, this.Conn, this);
                }
                catch (ZenvoNor.Provider.ConnectionException)
                {
                    // recreate clears initialized, so this iteration is the last.
                    this.recreate();
                }
                catch (System.Web.Services.Protocols.SoapException ex) // サーバ停止時のSoapException
                {
                    if (ex.Message == "The task was canceled by a user.")
                    {
                        // WaitForUpdatesでブロックしている間にサーバ停止した場合は、
                        // 0.5～1秒後に再度WaitForUpdatesを実行してSoapExceptionが発生する
                        break;
                    }
                }
                catch (System.Net.WebException exc) // サーバ停止時のWebException
                {
                    // タイムアウトが通知される場合がある。
                    if (exc.Status != System.Net.WebExceptionStatus.Timeout)
                    {
                        Logger.Out.Exception(exc);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Out.Exception(ex);
                }

                // アクション取得、実行
                if (list != null && list.Count != 0 && EventManage.Instance.EventActionTable != null && EventManage.Instance.EventActionTable.Count != 0)
                {
                    foreach (VMwareEvent vEvent in list)
                    {
                        this.ExecuteAction(EventManage.Instance, vEvent);
                    }
                }
            }

            cancelEvent.Set();
            if (Interlocked.Decrement(ref EventManage.Instance.CountOfMonitor) == 0)
            {
                EventManage.Instance.removeAllMonitor.Set();
            }
            Logger.Out.Trace5("Now running Monitor thread : {0}", EventManage.Instance.CountOfMonitor);
            Logger.Out.Trace1("out : {0}", this.Url.ToString());
        }

        /// <summary>
        /// Clearing initialized ends the loop, and cancelWaitForUpdates unblocks a pending
        /// WaitForUpdates so the loop can reach cancelEvent. If the health check fails, the method
        /// returns without destroying the collector or logging out.
        /// </summary>
        internal void FinalizeMonitor()
        {
            Logger.Out.Trace1("in");

            this.FiredEventList = null;

            if (!this.initialized)
            {
                Logger.Out.Trace1("initialized is false");
                Logger.Out.Trace1("out");
                return;
            }

            this.initialized = false;

            if (this.Conn == null)
            {
                Logger.Out.Trace1("Not ESX Connection");
                Logger.Out.Trace1("out");
                return;
            }

            try
            {
                this.Conn.HealthCheck(); // for HALib
            }
            catch (ZenvoNor.Provider.ConnectionException)
            {
                Logger.Out.Trace1("Connection is dead");
                Logger.Out.Trace1("out");
                return;
            }

            VmpSDK.cancelWaitForUpdates(this.Conn);
            // The collector is destroyed and the session logged out whether or not the signal
            // arrived within CANCEL_TIMEOUT.
            cancelEvent.WaitOne(CANCEL_TIMEOUT,false);

            VmpSDK.destroyCollector(this.collectorForEvents, this.Conn);
            VmpSDK.logout(this.Conn);
            Logger.Out.Trace1("out");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Clearing initialized stops the monitor loop, and the monitor is handed to
        /// EventManage.recreateMonitor. Thread aborts are reset here and other errors are only
        /// logged, so the caller carries on.
        /// </summary>
        private void recreate()
        {
            Logger.Out.Trace5("in");
            try
            {
                this.initialized = false;
                EventManage.Instance.recreateMonitor(this);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort(); // Durableチャネル対応
                Logger.Out.Trace1("Abort");
            }
            catch (Exception ex)
            {
                Logger.Out.Exception(ex);
                Logger.Out.Trace1("Failed to Monitoring");
            }

            Logger.Out.Trace5("out");
        }

        /// <summary>
        /// Checks only when the EnableCheckDisk registry value is 1 (default 1) and at least
        /// MinTimeSpanForCheckDisk seconds have passed since CheckTime. Any exception is traced and
        /// swallowed.
        /// </summary>
        private void CheckEsxiEvent()
        {
            Logger.Out.Trace5("in");

            try
            {
                if (RegistryUtility.TryGetDword("EnableCheckDisk", 1) == 1)
                {
                    int holdSpan = RegistryUtility.TryGetDword("MinTimeSpanForCheckDisk", 100);
                    // The span has a floor of 100 seconds. A setting of 30 with the last check at
                    // 10:00:00 allows the next check only after 10:01:40.
                    if (holdSpan < 100)
                    {
                        holdSpan = 100;
                    }
                    DateTime result = this.CheckTime.AddSeconds(holdSpan);
                    if (DateTime.Now.CompareTo(result) > 0)
                    {
                        // CheckTime is updated before the check, so a failed or invalid check
                        // still waits a full span.
                        this.CheckTime = DateTime.Now;
                        EventWatcher watcher = new EventWatcher(this.Conn, this.Manager);
                        EventInfo[] resultInfos = watcher.Check();
                        // Partial results from a failed Check are dropped, so FiredEventList is
                        // not updated from incomplete data.
                        if (!watcher.IsValidResult)
                        {
                            Logger.Out.Trace5("out");
                            return;
                        }
                        VMwareEvent[] events = this.CreateEvent(resultInfos);

                        foreach (VMwareEvent e in events)
                        {
                            this.ExecuteAction(EventManage.Instance, e);
                        }
                    }
                    else
                    {
                        Logger.Out.Trace5("Next Check Time : " + result);
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.Out.Trace5(exc.Message);
            }

            Logger.Out.Trace5("out");
            return;
        }

        /// <summary>
        /// Null or empty input returns an empty array before pruning, leaving FiredEventList
        /// untouched.
        /// </summary>
        private VMwareEvent[] CreateEvent(EventInfo[] ResultInfos)
        {
            Logger.Out.Trace5("in");

            List<VMwareEvent> eventList = new List<VMwareEvent>();

            if (ResultInfos == null || ResultInfos.Length == 0)
            {
                Logger.Out.Trace1("Result Nothing.");
                return eventList.ToArray();
            }

            foreach (EventInfo info in ResultInfos)
            {
                if (info.Target is Datastore)
                {
                    VMwareEvent vEvent = this.CreateEventByDatastore(info);

                    if (vEvent != null)
                    {
                        eventList.Add(vEvent);
                    }
                }
            }

            // Runs after every info is processed, so it removes only entries absent from this
            // check's results.
            RemoveGarbageEventInfoByDatastore(ResultInfos);

            Logger.Out.Trace5("out : " + eventList.Count);
            return eventList.ToArray();
        }

        /// <summary>
        /// Gives at most one event per result. Ignored, UnKnown and unsupported statuses give null.
        /// Normal clears the datastore from FiredEventList. Error gives an event only the first
        /// time it is seen.
        /// </summary>
        private VMwareEvent CreateEventByDatastore(EventInfo ResultInfo)
        {
            Logger.Out.Trace5("in");

            Datastore target = ResultInfo.Target as Datastore;
            
            if (target == null)
            {
                Logger.Out.Trace1("out : Invalid.");
                return null;
            }

            if (ResultInfo.Status == GeneralStatus.Ignored)
            {
                Logger.Out.Trace1("out : Ignored : " + target.DatastoreInfo.name);
                return null;
            }

            if (ResultInfo.Status == GeneralStatus.UnKnown)
            {
                Logger.Out.Trace1("out : UnKnown : " + target.DatastoreInfo.name);
                return null;
            }

            if (ResultInfo.Status == GeneralStatus.Normal)
            {
                this.FiredEventList.Remove(ResultInfo);
                Logger.Out.Trace5("out : Normal : " + target.DatastoreInfo.name);
                return null;
            }

            if (ResultInfo.Status == GeneralStatus.Error)
            {
                EventInfo existsEvent = this.FiredEventList.Find(ResultInfo);
                if (existsEvent == null)
                {
                    // Recorded before the definition lookup, so the datastore counts as fired even
                    // when no NotAvailableDatastoreEvent definition exists and null is returned.
                    this.FiredEventList.Add(ResultInfo);

                    VMwareEventIdentifier id = obj.EventId.NotAvailableDatastoreEvent;
                    if (!EventManage.Instance.EventTable.ContainsKey(id))
                    {
                        return null;
                    }
                    VMwareEventDefinition eventDefinition = EventManage.Instance.EventTable[id];
                    VMwareEventTargetBase target2 = VMwareEventTargetBase.Create(this, null);
                    VMwareEvent e = new VMwareEvent(eventDefinition, target2, null);

                    // The message combines the datastore name and the manager's host name. The
                    // time is UTC.
                    e.Message = string.Format(Resource.NotAvailableDatastoreMessage, target.DatastoreInfo.name, this.Manager.HostName);
                    e.CreatedTime = DateTime.UtcNow;
                    e.UserName = this.Manager.HostName;

                    Logger.Out.Trace1("out : Error(New) : " + target.DatastoreInfo.name);
                    return e;
                }
                else
                {
                    Logger.Out.Trace1("out : Error(Already) : " + target.DatastoreInfo.name);
                    return null;
                }
            }

            Logger.Out.Trace1("out : Not Supported Status : " + target.DatastoreInfo.name);
            return null;

        }

        /// <summary>
        /// Removes every DatastoreAccess entry in FiredEventList that has no equal
        /// (EventInfo.Equals) result in this check. If A and B were fired and this check returned A
        /// and C, B is removed and can raise a new event later.
        /// </summary>
        private void RemoveGarbageEventInfoByDatastore(EventInfo[] ResultInfos)
        {
            List<EventInfo> targets = new List<EventInfo>(this.FiredEventList.FindByType(VMwareEvnetCategoryType.DatastoreAccess));

            targets.RemoveAll(delegate(EventInfo target) {
                return Array.Exists(ResultInfos, delegate(EventInfo same) { return EventInfo.Equals(same, target); });
            });

            foreach (EventInfo info in targets)
            {
                this.FiredEventList.Remove(info);
            }
        }

        #endregion

        /// <summary>
        /// Virtual machine events get a VirtualMachineTarget built from the event. Every other
        /// event, null included, maps to a new EsxiTarget, whatever host, datastore or network
        /// reference it carries.
        /// </summary>
        internal override VMwareEventTargetBase CreateEventTarget(Event item)
        {
            VMwareEventTargetBase target = new EsxiTarget();
            if (item == null)
            {
                return target;
            }

            // 仮想マシンイベントの場合
            if (item.vm != null)
            {
                return new VirtualMachineTarget(item);
            }

            if (item.host != null)
            {
                // ホストに対するイベント
                return target;
            }


            if (item.ds != null)
            {
                // データストアに関するイベント
                return target;
            }

            if (item.net != null)
            {
                // ネットワークに関するイベント
                return target;
            }

            if (item.dvs != null)
            {
                // ネットワークに関するイベント
                return target;
            }

            return target;
        }
    }
}
