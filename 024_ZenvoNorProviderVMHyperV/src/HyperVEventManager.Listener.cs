/*
 * Runs one watcher thread per Hyper-V cluster plus one supervising thread, and keeps the set of
 * event kinds that are switched on. EventEnable(true) prepares a cluster object for each cluster
 * manager and starts MonitorMaster; AddMonitor then registers each cluster's EventMonitor, its
 * thread and its current master node. Every interval, MonitorMaster checks each registered
 * monitor: it reconnects, follows master changes, checks disk usage and restarts dead threads. The
 * static runningMonitor dictionary is also the lock that guards it and masterNodes, so every
 * instance works on the same monitors and the same enabled flag.
 */
namespace ZenvoNor.Provider.VM.HyperV
{
    using System;
    using System.Threading;
    using System.Collections.Generic;
    using System.Management;

    using ZenvoNor.Core;
    using ZenvoNor;
    using ZenvoNor.Model;

    [ZenvoNor.Core.Module("HyperVEventManager", RequiredLicenses = OptionLicenses.ReceiveResourceEvent)]
    public class HyperVEventManager : IModule, IResourceEventFilter, IEventListener
    {
        /// <summary>
        /// Enabled event kinds keyed by Detail.Id; IsEnabled answers from this map.
        /// </summary>
        private static Dictionary<string, ResourceEvent> enabledEvents = new Dictionary<string, ResourceEvent>();

        /// <summary>
        /// Maps each cluster's EventMonitor to the thread running its MonitorEvents. It is also the
        /// lock object for itself and for masterNodes.
        /// </summary>
        private static Dictionary<EventMonitor, Thread> runningMonitor = new Dictionary<EventMonitor, Thread>();

        /// <summary>
        /// Last known master node name for each monitor. MonitorMaster compares each fresh
        /// GetMaster result against this value.
        /// </summary>
        private static Dictionary<EventMonitor, string> masterNodes = new Dictionary<EventMonitor, string>();

        private Thread masterMonitor = null;

        private static readonly string KEY_MONITOR_INTERVAL = "MonitorInterval";

        /// <summary>
        /// Value is in seconds: MonitorMaster multiplies it by 1000, so 60 gives a 60000 ms sleep
        /// between passes.
        /// </summary>
        private static readonly int defaultMonitorInterval = 60;

        #region JD-0198
        /// <summary> 死活ログ出力間隔 </summary>
        private static TimeSpan otuputInterval = new TimeSpan(8, 0, 0);

        /// <summary>
        /// Time of the last periodic liveness output. MonitorMaster resets it when it starts and
        /// each time the 8-hour interval has passed.
        /// </summary>
        private static DateTime lastOutput;
        #endregion

        internal static Logger Error
        {
            get { return Logger.Error; }
        }

        internal static Logger Warning
        {
            get { return Logger.Warning; }
        }

        internal static Logger Info
        {
            get { return Logger.Info; }
        }

        internal static Logger Debug
        {
            get { return Logger.Debug; }
        }

        internal static Logger Trace
        {
            get { return Logger.Trace; }
        }

        internal static Logger TraceAll
        {
            get { return Logger.TraceAll; }
        }

        #region IModule メンバ

        public string Name
        {
            get { return GetType().Name; }
        }

        public Version Version
        {
            get { return GetType().Assembly.GetName().Version; }
        }

        public bool Install()
        {
            return true;
        }

        public bool Uninstall()
        {
            return true;
        }

        public bool Load()
        {
            Trace.Log("Loaded.");
            return true;
        }

        public bool Unload()
        {
            // Unloading switches events off, which stops every monitor thread and the master
            // thread.
            EventEnable(false);

            Trace.Log("Unloaded.");
            return true;
        }

        #endregion

        #region IEventListener メンバ

        public Type[] GetListenerInterface()
        {
            return new Type[] { typeof(IResourceEventFilter) };
        }

        public string[] GetBaseModuleName()
        {
            return new string[0];
        }

        #endregion

        #region IResourceEventFilter メンバ

        /// <summary>
        /// Static, so it is shared by all instances. It is read without a lock as the MonitorMaster
        /// loop condition, and checked under the lock by AddMonitor, RecreateMonitor and
        /// RemoveMonitor.
        /// </summary>
        private static bool isEnabled = false;

        /// <summary>
        /// Only a real change of state acts, so repeated calls with the same mode do nothing but
        /// log. Enabling creates no monitors itself; AddMonitor adds them later.
        /// </summary>
        public void EventEnable(bool mode)
        {
            Trace.Log("from " + isEnabled + " to " + mode);

            if (mode && !isEnabled)
            {
                isEnabled = mode;

                // Create clusters.
                List<Manager> clusters = DaoUtility.GetAllClusterManagers();
                foreach (Manager manager in clusters)
                {
                    try
                    {
                        // A failure for one cluster is logged and skipped so the remaining
                        // clusters are still prepared.
                        HyperVWMI.Instance.GetCluster(manager);
                    }
                    catch (Exception ex)
                    {
                        Warning.Log("Scope object for cluster {0} was not created. {1}", manager.HostName, ex.ToString());
                    }
                }

                // Start Master monitoring thread.
                masterMonitor = new Thread(new ThreadStart(this.MonitorMaster));
                masterMonitor.Start();
            }
            else if (!mode && isEnabled)
            {
                Dictionary<EventMonitor, Thread> runningMonitor2 = null;

                try
                {
                    Trace.Log("Stopping threads. Count:" + runningMonitor.Count);
                    // The lock is taken through runningMonitor2 so that finally releases the same
                    // object that was locked. isEnabled is cleared inside the lock, which makes
                    // AddMonitor and RecreateMonitor refuse new threads from then on.
                    Monitor.Enter(runningMonitor2 = runningMonitor);
                    isEnabled = mode;

                    foreach (KeyValuePair<EventMonitor, Thread> keyValue in runningMonitor)
                    {
                        // Entries are stopped but left in the dictionaries.
                        StopEventMonitor(keyValue.Key, keyValue.Value);
                    }

                    if (masterMonitor != null && masterMonitor.IsAlive)
                    {
                        Trace.Log("Aborting masterMonitor from State:" + masterMonitor.ThreadState);
                        // MonitorMaster catches this abort, resets it and leaves its loop.
                        masterMonitor.Abort();
                        Trace.Log("MasterMonitoring thread aborted.");
                    }
                }
                finally
                {
                    Monitor.Exit(runningMonitor2);
                }
            }
        }

        /// <summary>
        /// Loop run by the master thread until isEnabled is cleared or the thread is aborted. Each
        /// pass works on a snapshot of the monitors, so AddMonitor or RemoveMonitor can change the
        /// dictionaries while the snapshot is being walked.
        /// </summary>
        private void MonitorMaster()
        {
            int monitorInterval = HyperVOperation.GetTimeout(KEY_MONITOR_INTERVAL, defaultMonitorInterval) * 1000;
            #region JD-0198

            lastOutput = System.DateTime.Now;
            bool isOutput = false;
            #endregion
            // Disk checks run only if the disk-shortage event is in the report list, and this is
            // read once when the thread starts.
            bool isReportDiskAlert = WMIEvent.ReportList.ContainsKey(WMIEvent.DiskScarceId);

            #region JD-0229
            // Counts consecutive passes that had at least one exception, starting at 1. Example:
            // the first failing pass calls InitializeMaster with false and the count becomes 2. If
            // the next pass also fails, it passes true. A clean pass resets the count to 1.
            int exceptionCount = 1;
            #endregion
            while (isEnabled)
            {
                List<EventMonitor> nodeList;
                lock (runningMonitor)
                {
                    nodeList = new List<EventMonitor>(masterNodes.Keys);
                }

                #region JD-0198
                try
                {
                    // Sets isOutput for about one pass every 8 hours. That pass logs the unchanged
                    // master and lets CheckDiskUsage produce its output.
                    if ((System.DateTime.Now - lastOutput) > otuputInterval)
                    {
                        isOutput = true;
                        lastOutput = System.DateTime.Now;
                    }
                    else
                    {
                        isOutput = false;
                    }
                #endregion
                #region JD-0229
                bool isOccurringException = false;
                #endregion
                string currentMaster = null;
                foreach (EventMonitor monitor in nodeList)
                {
                    currentMaster = null;

                    #region JD-0229
                    try
                    #endregion
                    {
                        // The monitor may have been removed since the snapshot was taken. It is
                        // then skipped.
                        if (!masterNodes.TryGetValue(monitor, out currentMaster))
                        {
                            Trace.Log("not found.");
                            continue;
                        }

                        // A true result from Reconnect means the connection was rebuilt, so the
                        // event thread is restarted on the same EventMonitor.
                        if (monitor.Reconnect(currentMaster))
                        {
                            RecreateMonitor(monitor);
                        }

                        if (!monitor.IsAlive())
                        {
                            continue;
                        }

                        string newMaster = monitor.GetMaster();
                        if (!String.IsNullOrEmpty(newMaster))
                        {

                            // When the master changes, masterNodes is updated under the lock. The
                            // monitor is reinitialised only if its own MasterNode does not already
                            // hold the new name.
                            if (!newMaster.Equals(currentMaster))
                            {
                                Debug.Log("master has been changed from " + currentMaster + " to " + newMaster);
                                lock (runningMonitor)
                                {
                                    masterNodes[monitor] = newMaster;
                                }
                                if (monitor.MasterNode != newMaster)
                                {
                                    Debug.Log("It's not initialized.");
                                    // The previous master name is passed, and the thread is
                                    // restarted only when initialisation reports true.
                                    if (monitor.InitializeMaster(currentMaster))
                                    {
                                        RecreateMonitor(monitor);
                                    }
                                }
                                else
                                {
                                    Debug.Log("It has been initialized.");
                                }
                            }
                            #region JD-0198
                            else if (isOutput)
                            {
                                TraceAll.Log("master:" + newMaster);
                            }
                            #endregion
                        }

                        if (isReportDiskAlert)
                        {
                            monitor.CheckDiskUsage(isOutput);
                        }

                        // IsRunning returns false only for a tracked monitor whose thread has
                        // died. The watcher is rebuilt before the new thread starts.
                        if (!IsRunning(monitor))
                        {
                            monitor.RecreateWatcher();
                            RecreateMonitor(monitor);
                        }
                    }
                    #region JD-0229
                    catch (ThreadAbortException)
                    {
                        // This rethrow keeps an abort from being handled as a check failure, which
                        // would call InitializeMaster during shutdown. The abort then reaches the
                        // outer catch.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        isOccurringException = true;
                        Debug.Log("exception while checking master:" + ex.ToString());

                        // currentMaster is still null if the failure happened before the lookup
                        // succeeded, and recovery is skipped in that case.
                        if (currentMaster != null)
                        {
                            if (monitor.InitializeMaster(currentMaster, exceptionCount > 1, ClusterReportMessageType.QueryMasterNodeFailure))
                            {
                                RecreateMonitor(monitor);
                            }
                        }
                    }
                    #endregion
                }
                #region JD-0229
                if (isOccurringException)
                {
                    exceptionCount++;
                }
                else
                {
                    exceptionCount = 1;
                }
                #endregion

                // The sleep is inside the outer try, so an abort that arrives while sleeping also
                // ends the loop.
                System.Threading.Thread.Sleep(monitorInterval);
                }
                #region JD-0198
                catch (Exception ex)
                {
                    if (ex is System.Threading.ThreadAbortException)
                    {
                    TraceAll.Log("Monitoring terminated.");
                    // ResetAbort cancels the automatic rethrow of the abort, so the thread leaves
                    // through break and ends normally. Any other exception is logged, and the loop
                    // goes on while isEnabled stays true.
                    System.Threading.Thread.ResetAbort();
                    break;
                    }
                    Debug.Log("Error occurred:" + ex.ToString());

                }
                #endregion

            }
        }

        /// <summary>
        /// Returns true for a null or untracked monitor, so MonitorMaster never tries to restart a
        /// monitor that is not registered.
        /// </summary>
        private static bool IsRunning(EventMonitor em)
        {
            Dictionary<EventMonitor, Thread> runningMonitor2 = null;
            try
            {
                Monitor.Enter(runningMonitor2 = runningMonitor);
                if (em == null || !runningMonitor.ContainsKey(em))
                {
                    return true;
                }
                Thread thread = null;
                if (runningMonitor.TryGetValue(em, out thread) && thread != null && thread.IsAlive)
                {
                    return true;
                }
                return false;
            }
            finally
            {
                Monitor.Exit(runningMonitor2);
            }
        }

        /// <summary>
        /// Registers and starts a monitor for one cluster under the lock, and does nothing while
        /// events are disabled. The thread starts before the dictionary entries are added. If any
        /// step fails, the catch stops the thread and removes the entries, then rethrows the
        /// exception to the caller.
        /// </summary>
        internal static void AddMonitor(Manager manager)
        {
            EventMonitor monitor = null;
            Thread monitorThread = null;
            Dictionary<EventMonitor, Thread> runningMonitor2 = null;
            try
            {
                Monitor.Enter(runningMonitor2 = runningMonitor);
                try
                {
                    if (!isEnabled)
                    {
                        Debug.Log("Event is disabled.");
                        return;
                    }
                    monitor = new EventMonitor(manager);

                    monitorThread = new Thread(new ThreadStart(monitor.MonitorEvents));
                    monitorThread.Start();
                    runningMonitor.Add(monitor, monitorThread);
                    // GetMaster is called while the lock is held, and its result becomes the
                    // baseline that MonitorMaster compares against.
                    masterNodes.Add(monitor, monitor.GetMaster());

                    Trace.Log("Started monitoring thread." + monitorThread.ThreadState);
                }
                catch (Exception ex)
                {
                    StopEventMonitor(monitor, monitorThread);
                    RemoveMonitor(monitor);
                    Warning.Log("Monitoring thread didn't start for " + manager.HostName + ". cause:" + ex.ToString());
                    throw ex;
                }
            }
            finally
            {
                Monitor.Exit(runningMonitor2);
            }
        }

        /// <summary>
        /// Replaces a registered monitor's thread: it aborts the old thread and starts a new one on
        /// the same EventMonitor instance, so the masterNodes key stays valid. Exceptions are
        /// logged and swallowed, and it does nothing when events are disabled or the monitor is
        /// unregistered.
        /// </summary>
        private static void RecreateMonitor(EventMonitor em)
        {
            Dictionary<EventMonitor, Thread> runningMonitor2 = null;
            try
            {
                Monitor.Enter(runningMonitor2 = runningMonitor);
                try
                {
                    if (!isEnabled)
                    {
                        Debug.Log("Event is disabled.");
                        return;
                    }
                    if (em == null || !runningMonitor.ContainsKey(em))
                    {
                        Debug.Log("Not Creating monitor. Requested monitor does not exist.");
                        return;
                    }
                    Thread monitorThread = null;
                    if (runningMonitor.TryGetValue(em, out monitorThread) && monitorThread != null)
                    {
                        Debug.Log("Aborting monitoring thread. " + monitorThread.ManagedThreadId);
                        monitorThread.Abort();
                        monitorThread = null;
                    }
                    monitorThread = new Thread(new ThreadStart(em.MonitorEvents));
                    monitorThread.Start();
                    runningMonitor[em] = monitorThread;
                    Debug.Log("Monitoring thread recreated. " + monitorThread.ManagedThreadId);
                }
	            catch (Exception ex)
	            {
                    Debug.Log("exception:" + ex);
	            }
            }
            finally
            {
                Monitor.Exit(runningMonitor2);
            }
        }

        /// <summary>
        /// Finds the first monitor whose cluster manager host name equals cluster.HostName
        /// (case-sensitive), then stops it and removes it. Nothing happens when events are
        /// disabled. Exceptions are logged, not thrown.
        /// </summary>
        public static void RemoveMonitor(Manager cluster)
        {
            EventMonitor monitor = null;
            Thread monitorThread = null;
            Dictionary<EventMonitor, Thread> runningMonitor2 = null;
            try
            {
                Monitor.Enter(runningMonitor2 = runningMonitor);
                if (!isEnabled)
                {
                    Debug.Log("Event is disabled.");
                    return;
                }
                Debug.Log("Removing cluster:" + cluster.HostName);
                foreach (KeyValuePair<EventMonitor, Thread> keyValue in runningMonitor)
                {
                    Debug.Log("em:" + keyValue.Key.Cluster.Manager.HostName);
                    if (keyValue.Key.Cluster.Manager.HostName.Equals(cluster.HostName))
                    {
                        monitor = keyValue.Key;
                        monitorThread = keyValue.Value;
                        Debug.Log("Removing " + monitor.Cluster.Manager.HostName);
                        break;
                    }
                }

                if (monitor == null)
                {
                    Debug.Log("Monitor for manager({0}) not found", cluster.HostName);
                    return;
                }

                StopEventMonitor(monitor, monitorThread);
                // Resolves to the private EventMonitor overload and runs while this method still
                // holds the lock.
                RemoveMonitor(monitor);
            }
            catch (Exception ex)
            {
                Debug.Log("exception:" + ex.ToString());
            }
            finally
            {
                Monitor.Exit(runningMonitor2);
            }
        }

        /// <summary>
        /// Acts only on a live thread: it asks the monitor to stop first, then aborts the thread.
        /// Exceptions are logged and swallowed so that callers stopping several monitors continue.
        /// </summary>
        private static void StopEventMonitor(EventMonitor em, Thread t)
        {
            try
            {
                if (t != null && t.IsAlive)
                {
                    Trace.Log("Aborting from State:" + t.ThreadState);
                    if (em != null)
                    {
                        em.Stop();
                    }
                    t.Abort();
                    Trace.Log("Monitoring thread aborted.");
                }
            }
            catch (Exception ex)
            {
                Debug.Log("exception:" + ex.ToString());
            }
        }
        /// <summary>
        /// Takes no lock of its own; every caller already holds the runningMonitor lock.
        /// </summary>
        private static void RemoveMonitor(EventMonitor em)
        {
            try
            {
                if (em != null)
                {
                    runningMonitor.Remove(em);
                    masterNodes.Remove(em);
                }
            }
            catch (Exception ex)
            {
                Debug.Log("exception:" + ex.ToString());
            }
        }

        public bool EventEnable()
        {
            return isEnabled;
        }

        public ResourceEvent[] AllEvents()
        {
            Trace.Log("Returning event list.");
            List<ResourceEvent> returnList = new List<ResourceEvent>(WMIEvent.ReportList.Values);
            return returnList.ToArray();
        }

        public ResourceEvent[] Filter()
        {
            Trace.Log("Returning filter.");
            List<ResourceEvent> returnList = new List<ResourceEvent>(enabledEvents.Values);
            return returnList.ToArray();
        }

        public void AddEnableEvents(ResourceEvent[] items)
        {
            if (items == null || items.Length == 0)
            {
                Debug.Log("No events added.");
                return;
            }
            foreach (ResourceEvent item in items)
            {
                Trace.Log(item.Detail.Id);
                // A later item with the same Detail.Id replaces the earlier one.
                enabledEvents[item.Detail.Id] = item;
            }
        }

        public void RemoveEnableEvents(ResourceEvent[] item)
        {
            Trace.Log("Removing enabled events. Not yet implemented.");
            return;
        }

        internal static bool IsEnabled(string detailId)
        {
            return enabledEvents.ContainsKey(detailId);
        }

        /// <summary>
        /// Matches the master name case-insensitively against masterNodes and uses the first match.
        /// It returns an empty list when no monitor has that master.
        /// </summary>
        internal static List<ManagementBaseObject> GetDisposeEventsByManager(string masterNodeName)
        {
            List<ManagementBaseObject> result = new List<ManagementBaseObject>();

            EventMonitor monitor = null;
            foreach (KeyValuePair<EventMonitor, string> item in masterNodes)
            {
                if (masterNodeName.Equals(item.Value, StringComparison.OrdinalIgnoreCase))
                {
                    monitor = item.Key;
                    break;
                }
            }
            if (monitor != null)
            {
                result = monitor.GetDisposeEvents();
            }
            else
            {
                Debug.Log("Specified cluster's event monitor is not existed. cluster name:{0}", masterNodeName);
            }

            return result;
        }
        #endregion
    }
}
