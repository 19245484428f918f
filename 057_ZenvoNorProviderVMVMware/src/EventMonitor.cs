/*
 * Watches the event stream of one manager of type VirtualCenter on a thread of its own and runs
 * configured actions for each event it receives. EventManage builds each monitor, calls
 * InitializeMonitor, and starts Monitor on a new thread. Monitor then loops in invokeMonitor until
 * FinalizeMonitor clears the initialized flag. After a failed start or a lost connection, recreate
 * hands control to EventManage.recreateMonitor, which waits, removes this monitor and registers a
 * replacement. All monitors share EventManage.Instance.CountOfMonitor and removeAllMonitor: the
 * last running loop to finish sets that event, and Unload waits on it.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ZenvoNor;
using ZenvoNor.Core;
using ZenvoNor.Provider;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.VMware;
using vim = VimApi;
namespace ZenvoNor.Provider.VM.VMware
{
    /// <summary>
    ///   EventMonitor
    /// </summary>
    /// <remarks>--</remarks>
    internal class EventMonitor : VMwareEventMonitorBase
	{
        /// <summary>
        ///   cancel waiting timeout (in milliseconds)
        /// </summary>
        private const int CANCEL_TIMEOUT = 3000;
        
        /// <summary>
        ///   VCEventCollector Moid
        /// </summary>
        private vim.ManagedObjectReference collectorForEvents;

        /// <summary>
        ///   close seq
        /// </summary>
        private ManualResetEvent cancelEvent = new ManualResetEvent(false);

        /// <summary>
        ///   initialized
        /// </summary>
        private bool initialized = false;

        /// <summary>
        ///   initialized
        /// </summary>
        internal bool Initialized
        {
            get
            {
                return initialized;
            }
        }
        
        /// <summary>
        ///   reconnection seq
        /// </summary>
        internal ManualResetEvent recreateEvent = new ManualResetEvent(false);
        
        /// <summary>
        ///   count of recreate
        /// </summary>
        internal volatile int CountOfRecreate;

        /// <summary>
        ///   Constructor
        /// </summary>
        /// <param name="VC">Virtual Center</param>
        /// <remarks>--</remarks>
        internal EventMonitor(Manager VC) : base(VC)
		{
		}

        /// <summary>
        ///   Initialize proccess
        /// </summary>
        /// <returns>true(Success) or false(Fail)</returns>
        /// <remarks>--</remarks>
		internal bool InitializeMonitor()
        {
            Logger.Out.Trace1("in");
            
            try {
                // 1. VC connect
                GetConnection();
                
                // 2. VC resource
                ReloadManagerModel();
                // The database status is written only after the model is reloaded, so it refers to
                // the current manager record.
                DbUtil.UpdateManagerConnection(Manager, ConnectionStatus.Normal);

            } catch (Exception e) {
                // 2.5. error return
                ReloadManagerModel();
                // The model is reloaded on the failure path too, so ConnectionError is recorded
                // against a fresh record. Returning false leaves initialized false, and
                // invokeMonitor will then go straight to recreate.
                DbUtil.UpdateManagerConnection(Manager, ConnectionStatus.ConnectionError);
                Logger.Out.Trace1("Failed : Get VC Connection");
                Logger.Out.Exception(e);
                Logger.Out.Trace1("out");
                return false;
            }

            // 2.6. create VM Heartbeat Alarm 
            try {
                // The alarm is made only when the setting is 0. A failure here is logged and does
                // not stop initialization.
                if (EventManage.Instance.DisableHeartbeat == 0) {
                    AlarmManagerUtils alarmMgr = new AlarmManagerUtils(Conn);
                    alarmMgr.CreateHeartbeatAlarm(Conn.ServiceContent.rootFolder);
                }

            } catch (Exception e) {
                Logger.Out.Trace1(e.Message);
                Logger.Out.Trace1("Failed : Create Virtual Machine Heaetbeat Alarm.");
            }

            // 2.7. create Datastore Provision Usage Alarm 
            try {
                // This works like the heartbeat alarm: it is skipped unless DisableDatastore is 0,
                // and an error does not fail initialization.
                if (EventManage.Instance.DisableDatastore == 0) {
                    AlarmManagerUtils alarmMgr = new AlarmManagerUtils(Conn);
                    alarmMgr.CreateDatastoreProvisionAlarm(Conn.ServiceContent.rootFolder);
                }

            } catch (Exception e) {
                Logger.Out.Trace1(e.Message);
                Logger.Out.Trace1("Failed : Create Datastore Provision Usage Alarm.");
            }

            // 3. create HistoryEventCollector
            try {
                // 1 VC - 1 event monitoring
                collectorForEvents = EventUtil.initializedEventHistoryCollector(Conn);
            
            } catch (Exception) {
                // Without a collector there is nothing to poll, so initialization fails and the
                // monitor will be recreated.
                Logger.Out.Trace1("Failed : Initialize Collector");
                Logger.Out.Trace1("out");
                return false;
            }

            // 4. rest seq number of pointer collection
            try {
                // Rewinds the collector's position so that later reads start from a known point.
                VmpSDK.resetCollector(collectorForEvents, Conn);
            } catch (Exception) {
                // endless loop at reconnection
                Logger.Out.Trace1("failed : reset collector");
                Logger.Out.Trace1("out");
                return false;
            }

            // 5. get event table
            try {
                // Each table is built with EventManage.Instance, because it owns the settings and
                // definitions for events and actions. One failure aborts the whole initialization.
                CreateNameTable(EventManage.Instance);
                CreateAlarmTable(Conn, EventManage.Instance);
                CreateEventExTable(EventManage.Instance);
                CreateShortEventMessageTable(EventManage.Instance);
                CreateTypeTable(EventManage.Instance);
                CreateTaskTable(EventManage.Instance);
                CreateExtendedEventTable(EventManage.Instance);
                CreateFullFormatEventMessageTable(EventManage.Instance);
            } catch (Exception) {
                // event id empty
                Logger.Out.Trace1("failed : create event table");
                Logger.Out.Trace1("out");
                return false;
            }
            
            // 5 Event Manager
            cancelEvent.Reset();
            // Both signals are reset only on success, so a stale set from an earlier cancel or
            // recreate cannot end the next wait early. Setting initialized last keeps every
            // failure path above at false.
            recreateEvent.Reset();
            initialized = true;
            Logger.Out.Trace1("out");
            return true;
        }

        /// <summary>
        ///   Monitor function
        /// </summary>
        internal void Monitor()
        {
            // This is the thread entry point. ThreadAbortException arrives here when
            // removeEventMonitor on another thread aborts this one while it is inside
            // invokeMonitor.
            Logger.Register(Logger.Event);
            Logger.Out.Trace1("in : {0}", this.Url.ToString());

            try
            {
                try
                {
                    this.invokeMonitor();
                }
                catch (ThreadAbortException)
                {
                    // Abort => Normal termination

                    // Monitor thread : -1
                    if (System.Threading.Interlocked.Decrement(ref EventManage.Instance.CountOfMonitor) == 0)
                    {
                        // All termination
                        EventManage.Instance.removeAllMonitor.Set();
                    }
                    // The abort path does the same decrement as a normal loop exit, so Unload's
                    // wait on removeAllMonitor can still finish when a thread is aborted.
                    Logger.Out.Trace5("Now running Monitor thread : {0}", EventManage.Instance.CountOfMonitor);

                    // ResetAbort lets the thread run on to the trace lines and end normally,
                    // instead of the exception being rethrown at the end of the catch.
                    Thread.ResetAbort(); // resolution termination
                    Logger.Out.Trace1("Abort");
                }
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
            }

            Logger.Out.Trace1("out : {0}", this.Url.ToString());
            Logger.Unregister();
        }

        internal void invokeMonitor()
        {
            Logger.Out.Trace1("in : {0}", this.Url.ToString());

            // 1. Initialized validate
            if (!initialized)
            {
                // A monitor that failed to initialize never joins the running count. It only asks
                // EventManage to rebuild it and then ends.
                this.recreate();
                Logger.Out.Trace1("initialized failed");
                Logger.Out.Trace1("out : {0}", this.Url.ToString());
                return;
            }

            // This is reset before the increment so that Unload, when it sees a non-zero count,
            // waits for this thread.
            EventManage.Instance.removeAllMonitor.Reset();

            // Monitor thread : +1
            System.Threading.Interlocked.Increment(ref EventManage.Instance.CountOfMonitor);
            Logger.Out.Trace5("Now running Monitor thread : {0}", EventManage.Instance.CountOfMonitor);
 
            // 2. reconnection count is not cleared here

            string version = null;
            
            // 3. clear the old event
            try {
                // This first read clears away events that were already queued when monitoring
                // began, and its result is discarded. The version string is passed by ref and
                // carries the last update version into every later wait.
                VmpSDK.waitForPropertyUpdate(Conn, ref version);
                EventUtil.getEvents(collectorForEvents, false, Conn, this);
            } catch (Exception) {
                Logger.Out.Trace1("failed : Throw Garbage Event");
                // If recreate replaces this monitor, initialized is now false, so the loop below
                // is skipped and the count is still decremented.
                this.recreate();
            }

            // 4. close trigger hold
            while (initialized)
            {
                // 5. add event or continue loop
                List<VMwareEvent> evList = null;

                // 6. acquisition update version, event
                try {
                    // A ConnectionException from the health check or the reads sends control to
                    // recreate. That clears initialized through FinalizeMonitor and ends this
                    // loop.
                    Conn.HealthCheck();
                    VmpSDK.waitForPropertyUpdate(Conn, ref version);
                    // This read blocks until the server reports a property update. The cancel from
                    // FinalizeMonitor ends it with the SoapException handled below, which breaks
                    // out of the loop.
                    evList = EventUtil.getEvents(collectorForEvents, true, Conn, this);
                } catch (ConnectionException) {
                    // change reconnect seq
                    this.recreate();
                } catch(System.Web.Services.Protocols.SoapException se) {
                    // close error count
                    if (se.Message == "The task was canceled by a user.") {
                        // close request
                        break;
                    }
                } catch(System.Net.WebException we) {
                    // A timeout is the normal result of a wait with no updates. It is not logged,
                    // and polling simply goes on.
                    if (we.Status != System.Net.WebExceptionStatus.Timeout) {
                        // close error count
                        Logger.Out.Trace1("Exception at Collect Event ");
                        Logger.Out.Trace1(we.Message);
                    }
                    // Timeout = Normal
                } catch (Exception exc) {
                    // close error count
                    Logger.Out.Trace1("Exception at Collect Event ");
                    Logger.Out.Trace1(exc.Message);
                }

                // 7. execute action for event
                if (evList != null && evList.Count != 0 && EventManage.Instance.EventActionTable != null &&
                        EventManage.Instance.EventActionTable.Count != 0) {

                    // Actions run only when events arrived and at least one action is configured.
                    // Each event is handled in the order the collector returned it.
                    foreach (VMwareEvent vme in evList) {
                        ExecuteAction(EventManage.Instance, vme);
                    }
                }
            }

            // 8. cancel update when close
            // calcel to be called in Unloading of the Dll (do not call here)
            cancelEvent.Set();

            // Monitor thread : -1
            if (System.Threading.Interlocked.Decrement(ref EventManage.Instance.CountOfMonitor) == 0)
            {
                // All termination
                EventManage.Instance.removeAllMonitor.Set();
            }
            // Reached after the loop ends, through either a break or a cleared flag. cancelEvent
            // was set just before this, which releases FinalizeMonitor's wait of up to 3000 ms.
            Logger.Out.Trace5("Now running Monitor thread : {0}", EventManage.Instance.CountOfMonitor);

            Logger.Out.Trace1("out : {0}", this.Url.ToString());
        }
        
        /// <summary>
        /// Finalize processing
        /// </summary>
        /// <returns>true</returns>
        /// <remarks>--</remarks>
        internal bool FinalizeMonitor()
        {
            Logger.Out.Trace1("in");
            
            // Clearing the flag first makes the loop in invokeMonitor stop after its current pass,
            // even when the steps below are skipped.
            initialized = false;

            // No connection
            if (Conn == null) {
                // With no connection, there is no wait to cancel and no collector or session to
                // release.
                Logger.Out.Trace1("Not VC Connection");
                Logger.Out.Trace1("out");
                return true;
            }

            // If you have a connection health check is not bad
            try {
                Conn.HealthCheck();
            } catch (ConnectionException) {
                // Over a dead connection the cancel, destroy and logout calls would fail, so they
                // are skipped. The method still returns true.
                Logger.Out.Trace1("Connection is dead");
                Logger.Out.Trace1("out");
                return true;
            }

            // First the blocking wait is cancelled. Then the method waits for invokeMonitor to
            // confirm its loop has ended before the collector it reads from is destroyed.
            VmpSDK.cancelWaitForUpdates(Conn);
            cancelEvent.WaitOne(CANCEL_TIMEOUT, false);// waiting completion of cancel
            VmpSDK.destroyCollector(collectorForEvents, Conn);
            VmpSDK.logout(Conn);
      
            Logger.Out.Trace1("out");
            return true;
        }

        /// <summary>
        /// Restart the event monitoring
        /// </summary>
		private void recreate()
        {
            // This runs on the monitor's own thread. recreateMonitor waits CountOfRecreate×2
            // minutes, capped at 60, unless recreateEvent is set; for example, a count of 3 gives
            // a wait of 6 minutes. It then removes this monitor, which finalizes it and aborts the
            // current thread; ThreadAbort resets that abort. It then adds a replacement with the
            // count increased by one, and the count goes back to 0 if the replacement initializes.
            Logger.Out.Trace1("in");
      
            // start  termination error
            // initial exception 
            // event close 
            
            try {
                // = it would call restart fromwhere the function calling a recreateMonitor
                EventManage.Instance.recreateMonitor(this);
            
            } catch (ThreadAbortException) {
                // Abort => Normal termination
                Thread.ResetAbort(); // resolution termination
                // An abort that reaches this point is reset so that invokeMonitor can finish its
                // own cleanup and decrement.
                Logger.Out.Trace1("Abort");
            } catch (Exception e) {
                Logger.Out.Exception(e);
                Logger.Out.Trace1("Failed to restart Monitor");
            }
      
            Logger.Out.Trace1("out");
        }

        /// <summary>
        /// Events with no object, or that name only a datastore, network or distributed switch, map
        /// to the vCenter target. A VM takes precedence over a host: an event that names both gives
        /// a VirtualMachineTarget.
        /// </summary>
        internal override VMwareEventTargetBase CreateEventTarget(vim.Event item)
        {
            VMwareEventTargetBase target = new VCenterTarget(item);
            if (item == null)
            {
                return target;
            }
            
            if (item.vm != null)
            {
                return new VirtualMachineTarget(item);
            }
            
            if (item.host != null)
            {
                return new HostSystemTarget(item);
            }
            
            if (item.ds != null)
            {
                return target;
            }
            
            if (item.net != null)
            {
                return target;
            }
            
            if (item.dvs != null)
            {
                return target;
            }
            
            
            return target;
        }
           
    }
}
