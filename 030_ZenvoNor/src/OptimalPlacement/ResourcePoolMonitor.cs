/*
 * Periodically checks resource pools against configured usage thresholds and raises assert and
 * de-assert events when a pool's level changes. Start reads the enable flag and timing settings
 * and creates a thread-pool timer whose callback runs CheckResources. A working flag keeps those
 * runs from overlapping. Each run loads all pools, splits them into root and sub pools, and
 * gathers live host statistics once for all root pools. ResourceAnalyser then turns each pool's
 * capacity, consumed and used figures into leveled ResourceAssertion objects.
 * CheckCurrentAssertion compares those levels with the set kept from the previous run, passes
 * rises and drops to OptimalPlacementEvent, and then replaces the stored set.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using Machine = ZenvoNor.Model.Machine;
using ResourcePool = ZenvoNor.Model.ResourcePool;
using ResourcePoolCompound = ZenvoNor.Model.ResourcePoolCompound;
using ServerGroup = ZenvoNor.Model.ServerGroup;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using DatastoreSetting = ZenvoNor.Model.DatastoreSetting;

namespace ZenvoNor.OptimalPlacement
{
    /// <summary>
    /// Process-wide singleton. Start, Stop and ChangePeriod lock on the instance, while the timer
    /// callback uses lockObject and the working flag, so the stored assertion state is only touched
    /// by one run at a time.
    /// </summary>
    public class ResourcePoolMonitor
    {
        #region Constants
        /// <summary>
        /// Setting names read through MonitorRegistry.GetValue, each with a default supplied at the
        /// call site; WaitMinutes, IntervalMinutes and LoggingInterval are in minutes.
        /// </summary>
        private const string regKeyEnabled = "Enable";
        private const string regKeyDue = "WaitMinutes";
        private const string regKeyPeriod = "IntervalMinutes";
        private const string regKeyMonitorRoot = "MonitorRootResourcePool";
        private const string regKeyMonitorSub = "MonitorSubResourcePool";
        private const string regKeyLogInterval = "LoggingInterval";

        /// <summary>
        /// Labels used in event message lines by ToStr(ResourceType).
        /// </summary>
        private const string resourceProcessor = "CPU";
        private const string resourceVcpu = "vCPU";
        private const string resourceMemory = "Memory";
        private const string resourceLogicalDisk = "Storage";
        private const string resourceComputerSystem = "VM";

        /// <summary>
        /// Labels for ToStr(SummaryType), shown in parentheses after the resource label in event
        /// messages.
        /// </summary>
        private const string summaryCapacity = "Capacity";
        private const string summaryCurrentlyConsumed = "Consumed";
        private const string summaryUsed = "Actual";

        /// <summary>
        /// Fallbacks used when the configured wait or interval is zero, negative or above maxPeriod
        /// (10080 minutes).
        /// </summary>
        private const int defaultDue = 30; // min
        private const int defaultPeriod = 60; // min
        private const int maxPeriod = 7 * 24 * 60; // 1 week
        /// <summary>
        /// Milliseconds per minute; minute settings are multiplied by it for Timer, so 30 minutes
        /// becomes 1,800,000 ms. The long suffix keeps these products in long arithmetic.
        /// </summary>
        private const long mBase = 60 * 1000L;
        #endregion

        #region Singleton
        /// <summary>
        /// Created by the static initializer, so the single instance exists before any member is
        /// used; the constructor is private.
        /// </summary>
        private static ResourcePoolMonitor instance = new ResourcePoolMonitor();
        private ResourcePoolMonitor()
        {
            Timers = new List<Timer>();
            // Per-pool state kept across runs: pool identifier to the assertions above Low from
            // the last check, and pool identifier to the UTC time its thresholds were last logged.
            asserted = new Dictionary<Guid, ResourceAssertionSet>();
            logTimingTable = new Dictionary<Guid, DateTime>();
        }
        public static ResourcePoolMonitor Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Settings are read on each call, so a change takes effect at the next Start; a zero
        /// Enable value returns before any timer is created.
        /// </summary>
        public void Start()
        {
            lock (instance)
            {
                if (MonitorRegistry.GetValue<int>(regKeyEnabled, 1) == 0)
                {
                    MonitorLogger.Info.Log("monitor - disabled");
                    return;
                }

                int due = MonitorRegistry.GetValue<int>(regKeyDue, defaultDue);
                // Out-of-range waits fall back to 30 minutes; maxPeriod itself is accepted.
                if (due <= 0 || due > maxPeriod)
                {
                    due = defaultDue;
                }

                int interval = MonitorRegistry.GetValue<int>(regKeyPeriod, defaultPeriod);
                if (interval <= 0 || interval > maxPeriod)
                {
                    interval = defaultPeriod;
                }

                int loggingInterval = MonitorRegistry.GetValue<int>(regKeyLogInterval, logTiming);
                // Unlike the timer settings, an out-of-range logging interval keeps the current
                // logTiming (1440 by default), and maxPeriod itself is rejected.
                if (loggingInterval > 0 && loggingInterval < maxPeriod)
                {
                    logTiming = loggingInterval;
                }

                MonitorLogger.Info.Log("monitor - start(due={0}min period={1}min logging={2}min)", due, interval, logTiming);
                // The first check fires after due minutes and then every interval minutes, on a
                // thread-pool thread; due 30 and interval 60 give 1,800,000 and 3,600,000 ms.
                Timer timer = new Timer(CheckResourcesCallback, null, due * mBase, interval * mBase);
                Timers.Add(timer);
            }
        }

        /// <summary>
        /// Disposes every tracked timer under the instance lock and replaces the list, so a
        /// following Start begins from an empty list. An exception while disposing is swallowed.
        /// </summary>
        public void Stop()
        {
            lock (instance)
            {
                MonitorLogger.Info.Log("monitor - stop");
                try
                {
                    foreach (Timer timer in Timers)
                    {
                        timer.Dispose();
                    }
                }
                catch
                { /* ignore */ }
                Timers = new List<Timer>();
            }
        }

        /// <summary>
        /// Sets both the due time and the period of every running timer to the same value, so the
        /// next check comes one new period after this call rather than on the old schedule.
        /// </summary>
        public void ChangePeriod(int periodMin)
        {
            lock (instance)
            {
                MonitorLogger.Info.Log("monitor - change(period={0}min)", periodMin);
                // Positive minutes become milliseconds. Zero or negative values pass through
                // unchanged, so -1 is Timeout.Infinite and halts the timers, while 0 triggers one
                // immediate callback with no repeat.
                long period = periodMin > 0 ? periodMin * mBase : periodMin;
                foreach (Timer timer in Timers)
                {
                    try
                    {
                        timer.Change(period, period);
                    }
                    catch
                    {
                        MonitorLogger.Warning.Log("failed to change period");
                    }
                }
            }
        }
        #endregion

        #region Core process
        /// <summary>
        /// Timer callback. The working flag is read and set under lockObject, so a callback that
        /// arrives while a previous run is still going returns at once instead of running a second
        /// check in parallel.
        /// </summary>
        private void CheckResourcesCallback(object o)
        {
            try
            {
                lock (lockObject)
                {
                    if (working)
                    {
                        MonitorLogger.Info.Log("working other thread");
                        return;
                    }
                    working = true;
                }
                // Checks run only when the event side reports itself enabled; otherwise the tick
                // does nothing but still clears the flag in finally.
                if (OptimalPlacementEvent.Instance.Enabled)
                {
                    CheckResources();
                }
            }
            catch (Exception e)
            {
                // Any exception escaping CheckResources ends this run here and is logged; this
                // includes a rethrown CmdbOperationException and the NotSupportedException from
                // RetriveSummary. The timer keeps firing.
                MonitorLogger.Error.Log(e.ToString());
            }
            finally
            {
                // Cleared in finally so that a failed run does not block every later tick.
                lock (lockObject)
                {
                    working = false;
                }
            }
        }

        /// <summary>
        /// One monitoring pass. The root and sub switches are re-read on each pass, and any nonzero
        /// value counts as enabled.
        /// </summary>
        private void CheckResources()
        {
            bool rootEnabled = !(0 == MonitorRegistry.GetValue(regKeyMonitorRoot, 1));
            bool subEnabled = !(0 == MonitorRegistry.GetValue(regKeyMonitorSub, 1));
            MonitorLogger.Debug.Log("Target: root={0} sub={1}", rootEnabled, subEnabled);
            List<ResourcePoolCompound> rootPools = new List<ResourcePoolCompound>();
            List<ResourcePoolCompound> subPools = new List<ResourcePoolCompound>();
            using (MyTransaction session = MyTransaction.Begin())
            {
                // Pools with an empty ParentId are roots; all others are sub pools.
                foreach (ResourcePoolCompound rpc in session.rpcDao.Enumerate())
                {
                    if (rpc.ParentId == Guid.Empty)
                    {
                        rootPools.Add(rpc);
                    }
                    else
                    {
                        subPools.Add(rpc); 
                    }
                }
            }
            // Live host statistics are fetched once for the hosts of every root pool, deduplicated
            // by GetVMServers, and shared by all root checks. This call sits outside the per-pool
            // try blocks, so its failure stops the whole pass.
            Dictionary<Guid, MachineSummary> hostSummaryMap = RetriveSummary(GetVMServers(rootPools));
            if (rootEnabled)
            {
                foreach (ResourcePoolCompound rp in rootPools)
                {
                    try
                    {
                        CheckRootResourcePool(rp, hostSummaryMap);
                    }
                    catch (CmdbOperationException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        // ignore
                        MonitorLogger.Warning.Log("failed : {0}", rp.Name);
                        MonitorLogger.Debug.Log(e.ToString());
                    }
                }
            }
            if (subEnabled)
            {
                foreach (ResourcePoolCompound rp in subPools)
                {
                    try
                    {
                        CheckSubResourcePool(rp);
                    }
                    catch (CmdbOperationException)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        // ignore
                        MonitorLogger.Warning.Log("failed : {0}", rp.Name);
                        MonitorLogger.Debug.Log(e.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Root pools take capacity, consumed and used totals from the database. Used CPU, memory
        /// and storage are then replaced with live host figures before levels are computed.
        /// </summary>
        private void CheckRootResourcePool(ResourcePoolCompound rpc, Dictionary<Guid, MachineSummary> summaryMap)
        {
            MonitorLogger.Info.Log("target->{0}", rpc.Name);
            // Gather the informations related to Resource-Pool
            ResourceSummary capacity;
            ResourceSummary consumed;
            ResourceSummary used;
            ICollection<Machine> vmServers;
            using (MyTransaction session = MyTransaction.Begin())
            {
                capacity = session.GetResourceSummary(rpc, SummaryType.Capacity);
                consumed = session.GetResourceSummary(rpc, SummaryType.Consumed);
                used = session.GetResourceSummary(rpc, SummaryType.Used);
                vmServers = GetVMServers(session, rpc);
            }
            // Analyse
            ResourceAnalyser analyser = new ResourceAnalyser(rpc, capacity, consumed, used);
            // False when a host not in maintenance has no live summary. The pool is then skipped,
            // and its previously stored levels stay in place until a later pass succeeds.
            bool supportedProvider = analyser.ComplementFromRealSummary(vmServers, summaryMap);
            if (!supportedProvider)
            {
                MonitorLogger.Warning.Log("failed to complement: {0}", rpc.Name);
                return;
            }
            // Retrive report threshold
            Dictionary<ResourceType, ResourceSummaryThreshold> thresholds = ResourcePoolMonitorUtility.GetMonitorThresholds(rpc.Identifier);
            // Thresholds are logged at most once per logTiming minutes per pool.
            LogThreshold(rpc, thresholds);
            ICollection<ResourceAssertion> assertionSet = analyser.GetAssertionSet(thresholds);
            // Logging for debug
            MonitorLogger.Debug.Log(analyser.ToString());
            // Notify event
            CheckCurrentAssertion(rpc, assertionSet);
        }

        /// <summary>
        /// Sub pools use no host statistics. Capacity comes from the limits on the pool's
        /// ResourcePool entries, and consumed and used come from the database only; used Processor
        /// is not assessed.
        /// </summary>
        private void CheckSubResourcePool(ResourcePoolCompound rpc)
        {
            MonitorLogger.Info.Log("target->{0}", rpc.Name);
            // Gather the informations related to Resource-Pool
            ResourceCapacity capacity = GetResourceCapacity(rpc);
            ResourceSummary consumed;
            ResourceSummary used;
            using (MyTransaction session = MyTransaction.Begin())
            {
                consumed = session.GetResourceSummary(rpc, SummaryType.Consumed);
                used = session.GetResourceSummary(rpc, SummaryType.Used);
            }
            // Analyse
            ResourceAnalyser analyser = new ResourceAnalyser(rpc, capacity, consumed, used);
            // Retrive report threshold
            Dictionary<ResourceType, ResourceSummaryThreshold> thresholds = ResourcePoolMonitorUtility.GetMonitorThresholds(rpc.Identifier);
            LogThreshold(rpc, thresholds);
            ICollection<ResourceAssertion> assertionSet = analyser.GetAssertionSet(thresholds);
            // Logging for debug
            MonitorLogger.Debug.Log(analyser.ToString());
            // Notify event
            CheckCurrentAssertion(rpc, assertionSet);
        }

        /// <summary>
        /// Edge-triggered notification: an event is produced only when the level for a summary and
        /// resource pair differs from the previous pass, so a pool that stays at High does not
        /// raise repeated events.
        /// </summary>
        private void CheckCurrentAssertion(ResourcePoolCompound rpc, ICollection<ResourceAssertion> assertionSet)
        {
            // A pool with no stored entry compares against an empty set, so every missing previous
            // level counts as Low.
            ResourceAssertionSet previousSet = asserted.ContainsKey(rpc.Identifier)
                ? asserted[rpc.Identifier] : new ResourceAssertionSet();
            // Compare the asserted status in the past
            ResourceAssertionSet thisTimeSet = new ResourceAssertionSet();
            List<ResourceAssertion> assertTargets = new List<ResourceAssertion>();
            List<ResourceAssertion> deassertTargets = new List<ResourceAssertion>();
            foreach (ResourceAssertion assertion in assertionSet)
            {
                ResourceAssertion previous = previousSet.Get(assertion.SummaryType, assertion.ResourceType);
                ResourceLevel prevLevel = previous == null ? ResourceLevel.Low : previous.Level;
                ResourceLevel thisTimeLevel = assertion.Level;
                // An Invalid level (capacity zero or below) neither notifies nor is carried into
                // the new set. A pair stored earlier is therefore dropped once the new set
                // replaces the old one.
                if (thisTimeLevel == ResourceLevel.Invalid)
                {
                    continue;
                }
                // Stored High and now Full goes to assertTargets. Stored High and now Middle or
                // Low goes to deassertTargets. Equal levels produce neither.
                if (prevLevel < thisTimeLevel)
                {   // Notify event for asserting.
                    assertTargets.Add(assertion);
                }
                else if (prevLevel > thisTimeLevel)
                {   // Notify event for de-assertion.
                    deassertTargets.Add(assertion);
                }
                // Only levels above Low are remembered, so the stored set describes what is
                // currently asserted.
                if (assertion.Level > ResourceLevel.Low)
                {
                    thisTimeSet.Set(assertion);
                }
            }
            // Notification happens before the new set is stored, because NotifyEvent reads the
            // previous set to report the old percentages.
            NotifyEvent(rpc, assertTargets, deassertTargets, previousSet);
            // Retain asserted information
            if (thisTimeSet.Count > 0)
            {
                // The stored set is replaced, or removed below once nothing is above Low, whether
                // or not NotifyEvent found a target group. The same change is therefore not
                // reported again on the next pass.
                asserted[rpc.Identifier] = thisTimeSet;
            }
            else if (previousSet.Count > 0 && asserted.ContainsKey(rpc.Identifier))
            {
                asserted.Remove(rpc.Identifier);
            }
        }

        /// <summary>
        /// Resolves the pool's VM server group once and sends at most two events: one for rising
        /// levels and one for falling levels.
        /// </summary>
        private void NotifyEvent(ResourcePoolCompound rpc, List<ResourceAssertion> assertTargets, List<ResourceAssertion> deassertTargets, ResourceAssertionSet prevSet)
        {
            ServerGroup targetGroup;
            using (MyTransaction session = MyTransaction.Begin())
            {
                targetGroup = session.GetVMServerGroup(rpc);
            }
            // Without a group there is nowhere to send the event, so both lists are dropped with a
            // warning.
            if (targetGroup == null)
            {
                MonitorLogger.Warning.Log("target group is not found (pool={0}).", rpc.Name);
                return;
            }
            if (assertTargets.Count > 0)
            {
                NotifyEvent(rpc, targetGroup, assertTargets, prevSet, true);
            }
            if (deassertTargets.Count > 0)
            {
                NotifyEvent(rpc, targetGroup, deassertTargets, prevSet, false);
            }
        }

        /// <summary>
        /// Builds one event whose first line names the pool and whose following lines describe each
        /// changed pair, joined with a comma and a newline.
        /// </summary>
        private void NotifyEvent(ResourcePoolCompound rpc, ServerGroup targetGroup, ICollection<ResourceAssertion> targets, ResourceAssertionSet previousSet, bool isAssert)
        {
            ResourceLevel notifyLevel = ResourceLevel.Low;
            List<string> valueSet = new List<string>();
            valueSet.Add(String.Format("Resource-Pool: {0}", rpc.Name));
            foreach (ResourceAssertion target in targets)
            {
                ResourceAssertion thatTime = previousSet.Get(target.SummaryType, target.ResourceType);
                // A de-assertion needs the earlier reading for its level, so a target without one
                // is skipped.
                if (!isAssert && thatTime == null)
                {
                    MonitorLogger.Warning.Log("previous is not found.");
                    continue;
                }
                string previousPercentage = thatTime != null ? "" + thatTime.Percentage : "--";
                // Assertions report the new level and de-assertions report the level being left,
                // and the event carries the highest such level. For example, falling from High to
                // Low yields a Warning de-assertion.
                ResourceLevel evenTimeLevel = isAssert ? target.Level : thatTime.Level;
                if (notifyLevel < evenTimeLevel)
                {
                    notifyLevel = evenTimeLevel;
                }
                // Example line: 'Critical: Memory(Consumed) 85% -> 93%'. A first assertion with no
                // earlier reading shows '--%' as the previous value.
                valueSet.Add(String.Format("{0}: {1}({2}) {3}% -> {4}%", ConvertLevel(evenTimeLevel), ToStr(target.ResourceType), ToStr(target.SummaryType), previousPercentage, target.Percentage));
            }
            // Low means no usable line was added, so nothing is sent.
            if (notifyLevel == ResourceLevel.Low)
            {
                return;
            }
            string message = String.Join(",\n", valueSet.ToArray());
            // Whether the pool is a root is passed along with the event.
            bool isRoot = rpc.ParentId == Guid.Empty;
            OptimalPlacementEvent.Instance.NotifyResource(targetGroup, ConvertLevel(notifyLevel), isRoot, isAssert, message);
        }

        /// <summary>
        /// Maps Full, High and Middle to Critical, Warning and Info; Low and Invalid become None.
        /// </summary>
        private PoolEventLevel ConvertLevel(ResourceLevel level)
        {
            switch (level)
            {
                case ResourceLevel.Full:
                    return PoolEventLevel.Critical;
                case ResourceLevel.High:
                    return PoolEventLevel.Warning;
                case ResourceLevel.Middle:
                    return PoolEventLevel.Info;
                default:
                    return PoolEventLevel.None;
            }
        }

        #endregion
        #region Utilities
        /// <summary>
        /// Any summary type other than the three named ones prints as Unknown.
        /// </summary>
        private string ToStr(SummaryType type)
        {
            switch (type)
            {
                case SummaryType.Capacity:
                    return summaryCapacity;
                case SummaryType.Consumed:
                    return summaryCurrentlyConsumed;
                case SummaryType.Used:
                    return summaryUsed;
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Unmatched values, such as ComputerSystemCapacity, print as Unknown.
        /// </summary>
        private string ToStr(ResourceType type)
        {
            switch (type)
            {
                case ResourceType.Processor:
                    return resourceProcessor;
                case ResourceType.PhysicalVCpu:
                    return resourceVcpu;
                case ResourceType.Memory:
                    return resourceMemory;
                case ResourceType.LogicalDisk:
                    return resourceLogicalDisk;
                case ResourceType.ComputerSystem:
                    return resourceComputerSystem;
                default:
                    return "Unknown";
            }
        }

        /// <summary>
        /// Stores each ResourcePool's capacity under its type. When two pools share a type, the
        /// later one in ResourcePools overwrites the earlier.
        /// </summary>
        private ResourceCapacity GetResourceCapacity(ResourcePoolCompound subRpc)
        {
            ResourceCapacity capacity = new ResourceCapacity();
            foreach (ResourcePool rp in subRpc.ResourcePools)
            {
                capacity.Merge(rp);
            }
            return capacity;
        }

        /// <summary>
        /// Gathers the hosts of root pools only, within one transaction. The HashSet drops hosts
        /// that appear in several pools, as judged by Machine's equality.
        /// </summary>
        private ICollection<Machine> GetVMServers(ICollection<ResourcePoolCompound> rpcs)
        {
            HashSet<Machine> set = new HashSet<Machine>();
            using (MyTransaction session = MyTransaction.Begin())
            {
                foreach (ResourcePoolCompound rpc in rpcs)
                {
                    if (rpc.ParentId != Guid.Empty)
                    {
                        continue;
                    }
                    foreach (Machine vm in GetVMServers(session, rpc))
                    {
                        set.Add(vm);
                    }

                }
            }
            return set;
        }

        /// <summary>
        /// Reads the pool's VM server group and its machines; it must run inside an open
        /// transaction supplied by the caller.
        /// </summary>
        private ICollection<Machine> GetVMServers(MyTransaction session, ResourcePoolCompound rpc)
        {
            ServerGroup vmGroup = session.GetVMServerGroup(rpc); // in transaction
            Machine[] machines = session.GetMachines(vmGroup);
            return machines;
        }

        /// <summary>
        /// Same pattern as GetVMServers, but for the machines behind each pool's consumer server
        /// definitions.
        /// </summary>
        private ICollection<Machine> GetConsumerVMs(ICollection<ResourcePoolCompound> rpcs)
        {
            HashSet<Machine> vmSet = new HashSet<Machine>();
            using (MyTransaction session = MyTransaction.Begin())
            {
                foreach (ResourcePoolCompound rpc in rpcs)
                {
                    GetConsumerVMs(session, rpc).ForEach(vm => vmSet.Add(vm));
                }
            }
            return vmSet;
        }

        private List<Machine> GetConsumerVMs(MyTransaction session, ResourcePoolCompound rpc)
        {
            List<Machine> vms = new List<Machine>();
            // Definitions with no machine record are skipped.
            foreach (ServerDefinition sd in session.EnumerateConsumers(rpc))
            {
                Machine machine = session.GetMachine(sd);
                if (machine != null)
                {
                    vms.Add(machine);
                }
            }
            return vms;
        }

        /// <summary>
        /// Fetches quick stats and storage data for all machines, keyed by machine identifier. An
        /// empty input returns an empty map without creating operations, and a result with no
        /// operations at all raises NotSupportedException.
        /// </summary>
        private Dictionary<Guid, MachineSummary> RetriveSummary(ICollection<Machine> machines)
        {
            Dictionary<Guid, MachineSummary> machineSummaryMap = new Dictionary<Guid, MachineSummary>();
            if (machines.Count == 0)
            {
                return machineSummaryMap;
            }
            IGetMachineSummary[] operations = OperationFactory.GetMachineSummary(machines, MachineSummaryScope.QuickStats | MachineSummaryScope.Storages);
            if (operations.Length == 0)
            {
                throw new NotSupportedException("not supported");
            }
            // All operations but the last start asynchronously, the last runs on this thread, and
            // then the others are awaited, so the calls overlap. With three operations, 0 and 1
            // run in the background while 2 runs here.
            for (int i = 0; i < operations.Length - 1; i++)
            {
                operations[i].InvokeAsync();
            }
            operations[operations.Length - 1].Invoke();
            for (int i = 0; i < operations.Length - 1; i++)
            {
                operations[i].WaitAsync();
            }
            // A failed operation is logged and its machines are left out of the map.
            // ComplementFromRealSummary then returns false for any root pool that has one of those
            // machines out of maintenance. When two operations return the same key, the later one
            // wins.
            foreach (IGetMachineSummary op in operations)
            {
                if (op.Exception != null)
                {
                    MonitorLogger.Warning.Log("GetMachineStatus failed --> {0}", op.Exception);
                    continue;
                }
                Dictionary<Guid, MachineSummary> summaryMap = op.MachineSummary;
                foreach (Guid key in summaryMap.Keys)
                {
                    machineSummaryMap[key] = summaryMap[key];
                }
            }
            return machineSummaryMap;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Ordered so that numeric comparison gives severity. Invalid sorts below Low and is
        /// filtered out before any comparison in CheckCurrentAssertion.
        /// </summary>
        private enum ResourceLevel
        {
            Invalid = 0,
            Low = 1,
            Middle = 2,
            High = 3,
            Full = 4,
        }

        /// <summary>
        /// Holds per-pool capacity, consumed and used figures as maps from ResourceType to long and
        /// turns them into leveled assertions. The constructor used decides root or sub behavior:
        /// root pools follow the pool's vCPU allocation setting and assess used Processor, while
        /// sub pools are forced to Auto and skip it.
        /// </summary>
        private class ResourceAnalyser
        {
            private ResourcePoolCompound rpc;
            private VcpuAllocationType vcpuType;
            private Dictionary<ResourceType, long> capacity;
            private Dictionary<ResourceType, long> consumed;
            private Dictionary<ResourceType, long> used;
            private ICollection<ResourceType> consumedTargets;
            private ICollection<ResourceType> usedTargets;
            /// <summary>
            /// Read by Analyse for FixedAllocation, and by AnalyseCapacity in both branches.
            /// </summary>
            private int VcpuUnit
            {
                get { return rpc.ResourcePoolSetting.VcpuAllocationValue; }
            }
            private bool IsRoot
            {
                get { return rpc.ParentId == Guid.Empty; }
            }
            /// <summary>
            /// Consumed is checked for all five types in both kinds of pool; the used checks leave
            /// out Processor for sub pools.
            /// </summary>
            private ResourceType[] consumedTargetsBase = new ResourceType[]{ ResourceType.Processor, ResourceType.PhysicalVCpu, ResourceType.Memory, ResourceType.LogicalDisk, ResourceType.ComputerSystem };
            private ResourceType[] subUsedTargetsBase = new ResourceType[] { ResourceType.PhysicalVCpu, ResourceType.Memory, ResourceType.LogicalDisk, ResourceType.ComputerSystem };
            private ResourceType[] rootUsedTargetsBase = new ResourceType[] { ResourceType.Processor, ResourceType.PhysicalVCpu, ResourceType.Memory, ResourceType.LogicalDisk, ResourceType.ComputerSystem };

            public ResourceAnalyser(ResourcePoolCompound rpc, ResourceSummary capacity, ResourceSummary consumed, ResourceSummary used)
            {
                this.rpc = rpc;
                this.vcpuType = rpc.ResourcePoolSetting.Type;
                this.usedTargets = rootUsedTargetsBase;
                this.consumedTargets = consumedTargetsBase;
                // For a root pool, capacity goes through AnalyseCapacity, which derives vCPU
                // capacity, while consumed and used share Analyse.
                this.capacity = AnalyseCapacity(capacity);
                this.consumed = Analyse(consumed);
                this.used = Analyse(used);
            }

            public ResourceAnalyser(ResourcePoolCompound rpc, ResourceCapacity capacity, ResourceSummary consumed, ResourceSummary used)
            {
                this.rpc = rpc;
                this.usedTargets = subUsedTargetsBase;
                this.consumedTargets = consumedTargetsBase;
                // Fixing the type to Auto makes Analyse set Processor to 0 for consumed and used,
                // and VcpuUnit is never read for sub pools.
                this.vcpuType = VcpuAllocationType.Auto;
                // Capacity is the pool's own CapacityMap dictionary, not a copy.
                this.capacity = Analyse(capacity);
                this.consumed = Analyse(consumed);
                this.used = Analyse(used);
            }

            /// <summary>
            /// A missing entry reads as 0, which GetPercentage turns into -1 and GetAssertion into
            /// Invalid.
            /// </summary>
            public long GetCapacity(ResourceType type)
            {
                if (!capacity.ContainsKey(type))
                {
                    return 0;
                }
                return capacity[type];
            }

            public long GetConsumed(ResourceType type)
            {
                if (!consumed.ContainsKey(type))
                {
                    return 0;
                }
                return consumed[type];
            }

            public long GetUsed(ResourceType type)
            {
                if (!used.ContainsKey(type))
                {
                    return 0;
                }
                return used[type];
            }

            /// <summary>
            /// Replaces used Processor, Memory and LogicalDisk with live totals across the pool's
            /// hosts; vCPU and VM counts keep the database values. Returns false, without changing
            /// anything, when a host not in maintenance lacks a summary.
            /// </summary>
            public bool ComplementFromRealSummary(ICollection<Machine> hosts, Dictionary<Guid, MachineSummary> summaryMap)
            {
                long cpu = 0;
                long memory = 0;
                long disk = 0;
                Dictionary<string, Storage> diskMap = new Dictionary<string, Storage>();
                foreach (Machine host in hosts)
                {
                    // Maintenance hosts add nothing to CPU, memory or storage usage.
                    if (host.HardwareStatus == HardwareStatus.Maintenance)
                    {
                        continue;
                    }
                    if (!summaryMap.ContainsKey(host.Identifier))
                    {
                        return false;
                    }
                    MachineSummary summary = summaryMap[host.Identifier];
                    if (summary.QuickStats != null)
                    {
                        float thisTime = summary.QuickStats.CpuUsageMHz;
                        // NaN readings count as 0, and other readings are truncated by the cast,
                        // so 1234.9 MHz adds 1234.
                        cpu += float.IsNaN(thisTime) ? 0 : (long)thisTime;
                        thisTime = summary.QuickStats.MemoryUsageMB;
                        memory += float.IsNaN(thisTime) ? 0 : (long)thisTime;
                    }
                    if (summary.Storages == null)
                    {
                        continue;
                    }
                    foreach (Storage disks in summary.Storages)
                    {
                        // Only storages with the 0x100 bit of DiskType set are counted. A name
                        // already seen on an earlier host keeps its first entry, so a datastore
                        // shared by several hosts is summed once.
                        if (((int)disks.DiskType & 0x100) == 0x100 && !diskMap.ContainsKey(disks.Name))
                        {
                            diskMap[disks.Name] = disks;
                        }
                    }
                }
                Dictionary<string, DatastoreSetting> datastoreSettingMap = new Dictionary<string, DatastoreSetting>();
                using (MyTransaction session = MyTransaction.Begin())
                {
                    // Datastore settings are gathered from every host, including maintenance
                    // hosts, and merged by name with the first one kept.
                    foreach (Machine host in hosts)
                    {
                        Dictionary<Guid, DatastoreSetting> datastoreSettingMap2 = session.GetDatastoreSettings(host);
                        foreach (Guid key in datastoreSettingMap2.Keys)
                        {
                            DatastoreSetting datastoreSetting = datastoreSettingMap2[key];
                            if (!datastoreSettingMap.ContainsKey(datastoreSetting.Name))
                            {
                                datastoreSettingMap[datastoreSetting.Name] = datastoreSetting;
                            }
                        }
                    }
                }
                foreach (string diskName in diskMap.Keys)
                {
                    Storage disks2 = diskMap[diskName];
                    if (!datastoreSettingMap.ContainsKey(disks2.Name))
                    {
                        continue;
                    }
                    DatastoreSetting datastoreSetting2 = datastoreSettingMap[disks2.Name];
                    // Usage counts only for datastores marked as candidates that have a partition
                    // with a nonzero DesiredMax. Disks with no matching setting are skipped.
                    if (datastoreSetting2.CandidateFlag && datastoreSetting2.DiskPartition != null && datastoreSetting2.DiskPartition.DesiredMax != 0)
                    {
                        float thisTime2 = disks2.Usage;
                        disk += float.IsNaN(thisTime2) ? 0 : (long)thisTime2;
                    }
                }
                // Used Processor becomes the summed CpuUsageMHz and is compared against the
                // Processor capacity, which AnalyseCapacity takes from CpuSpec.
                used[ResourceType.Processor] = cpu;
                used[ResourceType.Memory] = memory;
                used[ResourceType.LogicalDisk] = disk;
                return true;
            }

            /// <summary>
            /// Produces one assertion per resource type that has a threshold, first for consumed
            /// and then for used. Types without a threshold entry are not assessed at all.
            /// </summary>
            public ICollection<ResourceAssertion> GetAssertionSet(Dictionary<ResourceType, ResourceSummaryThreshold> thresholds)
            {
                List<ResourceAssertion> assertions = new List<ResourceAssertion>();
                ResourceSummaryThreshold threshold;
                foreach (ResourceType type in consumedTargets)
                {
                    if (!thresholds.ContainsKey(type))
                    {
                        // no threshold
                        continue;
                    }
                    threshold = thresholds[type];
                    ResourceAssertion assertion = GetAssertion(SummaryType.Consumed, type, threshold.Info, threshold.Warning, threshold.Critical);
                    if (assertion != null)
                    {
                        assertions.Add(assertion);
                    }
                }
                foreach (ResourceType type in usedTargets)
                {
                    if (!thresholds.ContainsKey(type))
                    {
                        // no threshold
                        continue; ;
                    }
                    threshold = thresholds[type];
                    ResourceAssertion assertion = GetAssertion(SummaryType.Used, type, threshold.Info, threshold.Warning, threshold.Critical);
                    if (assertion != null)
                    {
                        assertions.Add(assertion);
                    }
                }
                return assertions;
            }

            /// <summary>
            /// Computes the percentage of capacity and picks the highest level whose threshold is
            /// met. Thresholds are checked from Critical down, and a threshold of 0 or below
            /// disables its level. With thresholds 50/70/90, 45 of 60 gives 75% and High, while 30
            /// of 60 gives 50% and Middle.
            /// </summary>
            private ResourceAssertion GetAssertion(SummaryType summaryType, ResourceType resourceType, int info, int warning, int critical)
            {
                // Comparing capacity with itself has no meaning, so that summary type is rejected.
                if (summaryType == SummaryType.Capacity)
                {
                    throw new ArgumentException("invalid resource type");
                }
                GetValue getterMethod = GetConsumed;
                if (summaryType == SummaryType.Used)
                {
                    getterMethod = GetUsed;
                }
                long capacityValue = GetCapacity(resourceType);
                long actualValue = getterMethod(resourceType);
                long percentage = GetPercentage(actualValue, capacityValue);
                ResourceLevel level = ResourceLevel.Low;
                // A -1 percentage means the capacity was zero or missing.
                if (percentage < 0)
                {
                    level = ResourceLevel.Invalid;
                }
                else if (critical > 0 && percentage >= critical)
                {
                    level = ResourceLevel.Full;
                }
                else if (warning > 0 && percentage >= warning)
                {
                    level = ResourceLevel.High;
                }
                else if (info > 0 && percentage >= info)
                {
                    level = ResourceLevel.Middle;
                }
                return new ResourceAssertion(resourceType, summaryType, level, actualValue, capacityValue);
            }

            /// <summary>
            /// Integer percentage rounded down, so 199 of 200 gives 99. Zero or negative capacity
            /// yields -1 as a marker.
            /// </summary>
            private long GetPercentage(long actual, long capacity)
            {
                if (capacity <= 0)
                {
                    return -1L;
                }
                return 100 * actual / capacity;
            }

            /// <summary>
            /// Debug text for one pair, such as '75%(45/60)'; a capacity of zero shows '-1%'.
            /// </summary>
            private string GetString(SummaryType summaryType, ResourceType resourceType)
            {
                GetValue getterMethod = GetConsumed;
                if (summaryType == SummaryType.Used)
                {
                    getterMethod = GetUsed;
                }
                long capacityValue = GetCapacity(resourceType);
                long actualValue = getterMethod(resourceType);
                return String.Format("{0}%({1}/{2})", GetPercentage(actualValue, capacityValue), actualValue, capacityValue);
            }

            /// <summary>
            /// Multi-line debug dump of every consumed and used pair, written after the assertions
            /// are built.
            /// </summary>
            override public string ToString()
            {
                return string.Format("pool={0}\n\tconsumed: cpu={1} vcpu={2} mem={3} disk={4} vm={5}\n\tused: cpu={6} vcpu={7} mem={8} disk={9} vm={10}",
                    rpc.Name,
                    GetString(SummaryType.Consumed, ResourceType.Processor),
                    GetString(SummaryType.Consumed, ResourceType.PhysicalVCpu),
                    GetString(SummaryType.Consumed, ResourceType.Memory),
                    GetString(SummaryType.Consumed, ResourceType.LogicalDisk),
                    GetString(SummaryType.Consumed, ResourceType.ComputerSystem),
                    GetString(SummaryType.Used, ResourceType.Processor),
                    GetString(SummaryType.Used, ResourceType.PhysicalVCpu),
                    GetString(SummaryType.Used, ResourceType.Memory),
                    GetString(SummaryType.Used, ResourceType.LogicalDisk),
                    GetString(SummaryType.Used, ResourceType.ComputerSystem)
                );
            }


            /// <summary>
            /// Lets GetAssertion and GetString choose GetConsumed or GetUsed once and then read
            /// through the delegate.
            /// </summary>
            delegate long GetValue(ResourceType type);
            private Dictionary<ResourceType, long> Analyse(ResourceCapacity capacity)
            {
                return capacity.CapacityMap;
            }

            /// <summary>
            /// Turns a consumed or used summary into a map. With FixedAllocation, Processor is
            /// CpuQuantity times VcpuUnit, so 8 vCPUs at 500 give 4000. Otherwise Processor is 0,
            /// so consumed CPU rates Low against any positive capacity.
            /// </summary>
            private Dictionary<ResourceType, long> Analyse(ResourceSummary summary)
            {
                Dictionary<ResourceType, long> summaryMap = new Dictionary<ResourceType, long>();
                if (vcpuType == VcpuAllocationType.FixedAllocation)
                {
                    summaryMap[ResourceType.Processor] = summary.CpuQuantity * VcpuUnit;
                }
                else
                {
                    summaryMap[ResourceType.Processor] = 0;
                }
                summaryMap[ResourceType.PhysicalVCpu] = summary.CpuQuantity;
                summaryMap[ResourceType.Memory] = summary.MemoryQuantity;
                AnalyseCommon(summaryMap, summary);
                return summaryMap;
            }

            /// <summary>
            /// Capacity map for root pools. With FixedAllocation, vCPU capacity is CpuSpec divided
            /// by VcpuUnit, e.g. 24000 / 500 = 48. Otherwise it is CpuCores times VcpuUnit, e.g. 16
            /// cores times 2 = 32.
            /// </summary>
            private Dictionary<ResourceType, long> AnalyseCapacity(ResourceSummary summary)
            {
                Dictionary<ResourceType, long> summaryMap = new Dictionary<ResourceType, long>();
                summaryMap[ResourceType.Processor] = summary.CpuSpec;
                if (vcpuType == VcpuAllocationType.FixedAllocation)
                {
                    summaryMap[ResourceType.PhysicalVCpu] = summary.CpuSpec / VcpuUnit;
                }
                else
                {
                    summaryMap[ResourceType.PhysicalVCpu] = summary.CpuCores * VcpuUnit;
                }
                summaryMap[ResourceType.Memory] = summary.MemorySpec;
                AnalyseCommon(summaryMap, summary);
                return summaryMap;
            }

            /// <summary>
            /// Storage and VM counts are shared by the capacity and summary maps.
            /// ComputerSystemCapacity is stored but appears in no target list, so it is never
            /// assessed.
            /// </summary>
            private void AnalyseCommon(Dictionary<ResourceType, long> data, ResourceSummary summary)
            {
                data[ResourceType.LogicalDisk] = summary.StorageSize;
                data[ResourceType.ComputerSystem] = summary.MachineNumber;
                data[ResourceType.ComputerSystemCapacity] = summary.MachineCapacity;
            }
        }

        /// <summary>
        /// One leveled reading for a resource and summary type. It carries the raw values so that
        /// events can print old and new percentages.
        /// </summary>
        private class ResourceAssertion
        {
            public ResourceType ResourceType { get; private set; }
            public SummaryType SummaryType { get; private set; }
            public ResourceLevel Level { get; private set; }
            public long ActualValue { get; private set; }
            public long CapacityValue { get; private set; }

            /// <summary>
            /// Same rule as GetPercentage: -1 when capacity is zero or below, otherwise rounded
            /// down.
            /// </summary>
            public long Percentage
            {
                get
                {
                    if (CapacityValue <= 0)
                    {
                        return -1;
                    }
                    return 100 * ActualValue / CapacityValue;
                }
            }

            /// <summary>
            /// This short form leaves both values at 0, so Percentage is -1.
            /// </summary>
            public ResourceAssertion(ResourceType rType, SummaryType sType, ResourceLevel level)
            {
                this.ResourceType = rType;
                this.SummaryType = sType;
                this.Level = level;
            }

            public ResourceAssertion(ResourceType rType, SummaryType sType, ResourceLevel level, long actual, long capacity)
                : this(rType, sType, level)
            {
                this.ActualValue = actual;
                this.CapacityValue = capacity;
            }

            public override string ToString()
            {
                return String.Format("{0}: {1}->{2} {3}%({4}/{5})", SummaryType, ResourceType, Level, Percentage, ActualValue, CapacityValue);
            }
        }

        /// <summary>
        /// Keeps at most one assertion per resource type for consumed and one for used; Count is
        /// the sum of both.
        /// </summary>
        private class ResourceAssertionSet
        {
            private Dictionary<ResourceType, ResourceAssertion> consumed;
            private Dictionary<ResourceType, ResourceAssertion> used;

            public ResourceAssertionSet()
            {
                this.consumed = new Dictionary<ResourceType, ResourceAssertion>();
                this.used = new Dictionary<ResourceType, ResourceAssertion>();
            }

            public int Count
            {
                get
                {
                    return consumed.Count + used.Count;
                }
            }

            /// <summary>
            /// Any summary type other than Consumed reads the used map. Returns null when nothing
            /// is stored.
            /// </summary>
            public ResourceAssertion Get(SummaryType summaryType, ResourceType resourceType)
            {
                Dictionary<ResourceType, ResourceAssertion> dest = summaryType == SummaryType.Consumed ? consumed : used;
                if (!dest.ContainsKey(resourceType))
                {
                    return null;
                }
                return dest[resourceType];
            }

            /// <summary>
            /// Replaces any existing entry for the same pair.
            /// </summary>
            public void Set(ResourceAssertion assertion)
            {
                Dictionary<ResourceType, ResourceAssertion> dest = assertion.SummaryType == SummaryType.Consumed ? consumed : used;
                dest[assertion.ResourceType] = assertion;
            }
        }

        /// <summary>
        /// Capacity for sub pools, built from the pool's ResourcePool limits keyed by their type.
        /// Missing types read as 0.
        /// </summary>
        private class ResourceCapacity
        {
            public Dictionary<ResourceType, long> CapacityMap { get; set; }

            public ResourceCapacity()
            {
                this.CapacityMap = new Dictionary<ResourceType, long>();
            }

            public void Merge(ResourcePool rp)
            {
                CapacityMap[rp.Type] = rp.Capacity;
            }
            /// <summary>
            /// Readers for single types; the CPU reader returns PhysicalVCpu.
            /// </summary>
            public long Cpu
            {
                get { return GetValue(ResourceType.PhysicalVCpu); }
            }
            public long Memory
            {
                get { return GetValue(ResourceType.Memory); }
            }
            public long Disk
            {
                get { return GetValue(ResourceType.LogicalDisk); }
            }
            public long System
            {
                get { return GetValue(ResourceType.ComputerSystem); }
            }
            public long Capacity
            {
                get { return GetValue(ResourceType.ComputerSystemCapacity); }
            }

            private long GetValue(ResourceType type)
            {
                if (!CapacityMap.ContainsKey(type))
                {
                    return 0L;
                }
                return CapacityMap[type];
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// True while a pass is running; read and written only under lockObject.
        /// </summary>
        private bool working;
        /// <summary>
        /// Timers created by Start; Stop replaces the list under the instance lock.
        /// </summary>
        private List<Timer> Timers
        {
            get;
            set;
        }
        /// <summary>
        /// Minutes between threshold logs for the same pool; 1440 unless Start read a valid
        /// LoggingInterval.
        /// </summary>
        private int logTiming = 1440;
        /// <summary>
        /// Guards only the working flag. It is separate from the instance lock, so Start and Stop
        /// never wait for a running pass.
        /// </summary>
        private object lockObject = new object();
        private Dictionary<Guid, ResourceAssertionSet> asserted;
        private Dictionary<Guid, DateTime> logTimingTable;
        #endregion
        /// <summary>
        /// Logs a pool's thresholds when they have never been logged, or when at least logTiming
        /// minutes have passed. With 1440 and a last log 600 minutes ago, nothing is written. An
        /// elapsed time of zero or below, as after a clock change, also logs again.
        /// </summary>
        private void LogThreshold(ResourcePoolCompound rpc, Dictionary<ResourceType, ResourceSummaryThreshold> thresholds)
        {
            if (logTimingTable.ContainsKey(rpc.Identifier))
            {
                DateTime lastLog = logTimingTable[rpc.Identifier];
                TimeSpan period = DateTime.UtcNow - lastLog;
                if (period.TotalMinutes < logTiming && period.TotalMinutes > 0)
                {
                    return;
                }
            }
            ResourcePoolMonitorUtility.LogSetting(MonitorLogger.Debug, String.Format("monitor threshold for {0}", rpc.Name), thresholds);
            logTimingTable[rpc.Identifier] = DateTime.UtcNow;
        }
    }
}
