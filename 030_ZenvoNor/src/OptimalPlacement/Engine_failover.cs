/*
 * Builds the workflow that evacuates virtual machines from a source host. The strategy's search
 * has already given each selected VM a simulated parent, and GenerateWorkflow turns that plan into
 * failover, startup and move activities. Each activity is recorded in an activity map keyed by
 * machine id. Dependency ordering, notifications, master replacement or preparation, outsourcing,
 * dependent reboots and spare-host unsealing are then added in a fixed order. Several of these
 * steps wrap the current workflow in a new one, so their activity runs before or after everything
 * built so far. The activity map must be filled before the ordering and reboot steps read it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement.TaltanorDev;
using ZenvoNor.ActionSequence;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// Failover用最適配置エンジンのクラス
    /// </summary>
    internal partial class Engine_Failover<T> : Engine_VMPlacement<T>, IEngine_Failover where T : Strategy_Failover, new()
    {
        /// <summary>
        /// Fallback for FailoverNotifyMode when the configured setting is not a defined NotifyMode
        /// value.
        /// </summary>
        private const NotifyMode defaultNotifyMode = NotifyMode.error;
        /// <summary>
        /// EngineRegistry key read by GenerateWorkflow. Only the exact value 1 turns on replacing a
        /// still-active master, and the default of 0 leaves it off.
        /// </summary>
        private const string keyLiveReplace = "EnableLiveReplace";
        /// <summary>
        /// EngineRegistry key read by ScheduleReplaceMaster. Only bit 0 is tested: when it is set,
        /// an inactive host may become the new master after being started.
        /// </summary>
        private const string keyReplacePolicy = "ReplacePolicy";
        private const int defaultLiveReplace = 0;
        private const int defaultReplacePolicy = 0;

        /// <summary>
        /// The implicit values are none=0, warning=1 and error=2. NotifyWarning runs for warning
        /// and error. NotifyError runs only for error.
        /// </summary>
        private enum NotifyMode { none, warning, error }
        private NotifyMode FailoverNotifyMode { get; set; }

        /// <summary>
        /// Write-only pass-throughs: the engine keeps no copy, so the last value written lives only
        /// in Strategy.
        /// </summary>
        public int MaxUsage { set { Strategy.MaxUsage = value; } }
        public int MinUsage { set { Strategy.MinUsage = value; } }
        public bool AllowScaleout { get; set; }

        /// <summary>
        /// The backing fields are read directly by the scheduling methods. The properties only
        /// expose them.
        /// </summary>
        private bool moveAllVM;
        public bool MoveAllVM { get { return moveAllVM; } set { moveAllVM = value; } }
        private bool doMigrate;
        public bool DoMigrate { get { return doMigrate; } set { doMigrate = value; } }
        private bool doMove;
        public bool DoMove { get { return doMove; } set { doMove = value; } }
        private bool doFailover;
        public bool DoFailover { get { return doFailover; } set { doFailover = value; } }

        public bool DependentReboot { get; set; }
        public bool MigrateWithSuspend { get; set; }
        public bool MoveWithShutdown { get; set; }
        public bool MoveOnlySystemDisk { get; set; }

        /// <summary>
        /// When set, ScheduleOutsource passes its identifier as the only destination of the
        /// outsource startup. When null, that activity gets a null destination array.
        /// </summary>
        public Machine SpecifiedDestination { get; set; }
        public DependencyManager DependencyManager { get; private set; }

        /// <summary>
        /// Failover用最適配置エンジン
        /// </summary>
        public Engine_Failover()
        {
            // Gives the strategy a back-reference to this engine before any search runs.
            Strategy.Engine = this;
            DependencyManager = new DependencyManager_Failover();
            // Example: a setting of 1 gives warning mode, while a setting of 7 is not defined in
            // NotifyMode and falls back to error.
            FailoverNotifyMode = Enum.IsDefined(typeof(NotifyMode), Settings.Default.Failover_NotifyMode) ? (NotifyMode)Settings.Default.Failover_NotifyMode : defaultNotifyMode;
        }
        /// <summary>
        /// 移動元台数情報の追加
        /// </summary>
        /// <param name="host">ホストマシン</param>
        /// <param name="path">ファイルパス</param>
        public void AddSource(Machine host, string path)
        {
            // Only records the source host and path in Strategy. Nothing is scheduled until
            // GenerateWorkflow runs.
            Strategy.AddSourceHost(host, path);
        }
        /// <summary>
        /// 移動先台数情報の追加
        /// </summary>
        /// <param name="host">ホストマシン</param>
        /// <param name="path">ファイルパス</param>
        public void AddDestination(Machine host, string path)
        {
            Strategy.AddDestinationHost(host, path);
        }

        #region 最適化指示の作成

        //準備
        protected override void PrepareForSearch()
        {
            // The base preparation runs first, so the source host's children are known before
            // their names are logged.
            base.PrepareForSearch();
            NotifyVMsOnSourceHost();
        }
        //最適化指示の作成
        protected override Workflow GenerateWorkflow()
        {
            // Steps below run in a required order: activities are created and put into
            // activityMap, then ordered, then notified. Then the workflow is wrapped for master
            // handling, outsourcing, reboots and unsealing.
            Trace1.Log("called");

            Workflow wf = new Workflow();

            FailoverDescriptionManager descManager = new FailoverDescriptionManager(this);

            List<VirtualMachinePerformance> failoverAfterStartup = new List<VirtualMachinePerformance>();
            // Maps each machine id to the activity that moves, starts or waits for it. Later
            // ordering and reboot steps look up their predecessors here. An id with no entry gets
            // no ordering.
            Dictionary<Guid, Activity> activityMap = new Dictionary<Guid, Activity>();
            // Activities of VMs outside any dependency. A source host that must be started again
            // waits for all of them.
            List<Activity> independents = new List<Activity>();
            HashSet<Guid> dependencyMachines = new HashSet<Guid>();

            bool shouldNotifyWarning = false;
            bool shouldNotifyError = false;
            bool haveLooseNotMoved;
            bool haveStrictNotMoved;
            bool useLiveReplace;

            // Collects every machine named in DependencyMap, as a key or as a value. Example: {A →
            // [B, C]} gives {A, B, C}, and all three are then kept on their simulated parent
            // instead of getting fallback destinations.
            foreach (Guid key in Strategy.DependencyMap.Keys)
            {
                dependencyMachines.Add(key);
                dependencyMachines.UnionWith(Strategy.DependencyMap[key]);
            }

            List<HostMachinePerformance> destCandidates = GetDestinationCandidates();
            // Sorted once here, so each VM's fallback destinations appear from the highest score
            // down.
            Strategy.SortByScoreDescending(destCandidates);
            foreach (VirtualMachinePerformance vmPerf in Strategy.SelectedVM())
            {
                // Outsourced VMs get one shared activity later in ScheduleOutsource, not a per-VM
                // failover.
                if (Strategy.OutsourceTargets.Contains(vmPerf)) continue;

                // A VM planned onto a host that is down or in an invalid power state cannot move
                // until that host is up. Such VMs are handled in ScheduleFailoverAfterStartup,
                // where each move waits on a startup of its host.
                if (vmPerf.SimulatedParent.IsNotActive || vmPerf.SimulatedParent.IsInvalidPowerStatus)    // IsInvalid
                {
                    failoverAfterStartup.Add(vmPerf);     // VMが特殊なケースの移動はそのホストが起動するのを待つ
                    continue;
                }
                ScheduleBasicTargets(wf, descManager, dependencyMachines, vmPerf, destCandidates, activityMap, independents);
            }
            if (failoverAfterStartup.Count > 0)   // 特殊なケースはスケジュールを別に
            {
                ScheduleFailoverAfterStartup(wf, descManager, failoverAfterStartup, destCandidates, dependencyMachines, activityMap, independents);
            }
            // Must come after all VM activities exist, because a source host startup added here
            // waits on every independent activity gathered so far.
            ScheduleAdditionalStartupHost(wf, activityMap, independents);


            // Runs only once activityMap holds every VM and host activity, since ordering is
            // skipped for any machine not yet in the map.
            SetActivityOrder(dependencyMachines, activityMap);

            if (moveAllVM)
            {
                ScheduleMoveInactiveVMsAndTemplates(wf, descManager, destCandidates, GetHostsToStartup(failoverAfterStartup),
                    out shouldNotifyWarning, out shouldNotifyError);
            }

            // Reads the IsNotMoved state left by the search. Loose remainders raise the warning;
            // strict ones raise the error and the per-VM detail messages.
            DetectRemainMachines(out haveLooseNotMoved, out haveStrictNotMoved);
            NotifyIncompleteMessages(wf, shouldNotifyWarning || shouldNotifyError || haveLooseNotMoved, shouldNotifyError || haveStrictNotMoved, haveStrictNotMoved);

            useLiveReplace = 1 == EngineRegistry.GetValue<int>(keyLiveReplace, defaultLiveReplace);
            // A master source is replaced when it is down or live replace is on; otherwise a
            // prepare step is put in front. Either way, the returned workflow contains the plan
            // built so far.
            wf = SourceHost.Master && (SourceHost.IsNotActive || useLiveReplace) ? ScheduleReplaceMaster(wf) : SchedulePrepareFailover(wf);

            // Outsourcing must run before ScheduleDependentReboot, which reads the map entries it
            // adds for outsourced machines.
            wf = ScheduleOutsource(wf, activityMap);
            ScheduleDependentReboot(wf, activityMap);

            // Last wrap, so unsealing spare hosts comes after every other activity.
            wf = ScheduleUnsealHost(wf);

            // These only log messages and add nothing to the workflow.
            NotifyHold();
            NotifyEmergencyHost();

            return wf;
        }

        private List<HostMachinePerformance> GetDestinationCandidates()
        {
            var candidates = Strategy.AllHost(
                dest =>
                {
                    // Excludes the source, hosts that are down or in an invalid power state, and
                    // faulted hosts unless UseFaultedHost is set. When spare hosts exist, only
                    // spare hosts remain.
                    if (dest.IsSource || dest.IsNotActive) return false;
                    if (dest.IsInvalidPowerStatus) return false;
                    if (dest.IsFaulted && !UseFaultedHost) return false;
                    if (HostManager.HasSpare && !HostManager.IsSpareHost(dest.Machine)) return false;

                    long availCapacity = dest.Capacity - dest.EstimatedCost;
                    // Zero unless the host is a spare, in which case it is MaxPriority minus its
                    // priority. Example: MaxPriority 5 and priority 3 give 2.
                    long decreasing = HostManager.MaxPriority - (HostManager.HasSpare && HostManager.IsSpareHost(dest.Machine) ? HostManager.GetPriority(dest.Machine) : HostManager.MaxPriority);
                    long faulted = dest.IsFaulted ? 1 : 0;
                    long reserved = dest.IsReserved ? 1 : 0;
                    // Free capacity plus bonus bits for spare priority, minus 2^32 if faulted and
                    // 2^33 if reserved. Example: free 1000 and decreasing 2 give 1000 + 536870912;
                    // the same host reserved drops by 8589934592.
                    dest.Score = availCapacity + (decreasing << 28) - (faulted << 32) - (reserved << 33);
                    Trace5.Log("host {0} : score = {1}({2},{3},{4},{5})", dest.Name, dest.Score, availCapacity, decreasing, faulted, reserved);

                    return true;
                }
            );
            return candidates;
        }

        private void ScheduleBasicTargets(Workflow wf, FailoverDescriptionManager descManager, HashSet<Guid> dependencyMachines, VirtualMachinePerformance vm, List<HostMachinePerformance> destCandidates, Dictionary<Guid, Activity> activityMap, List<Activity> independents)
        {
            // Dependency VMs are pinned to their simulated parent, so ordering between dependent
            // machines stays meaningful. Others get the parent first, then fallback candidates.
            bool dependent = dependencyMachines.Contains(vm.MachineId);

            Manager[] destinations = dependent ? (new Manager[] { vm.SimulatedParent.Manager }) : GetDestinations(vm, destCandidates);
            // True when the VM already runs somewhere other than the source host. In that case
            // migrate and failover are forced on, whatever the engine flags say.
            bool failedover = vm.Parent != SourceHost;
            Activity action;

            // A dependent VM the plan leaves in place is only started, not moved. It still gets a
            // map entry, so dependency ordering can refer to it.
            if (dependent && vm.IsNotMoved)
            {
                action = ActivityMaker.Startup(false, true, new Machine[] { vm.Machine });
                action.Description = string.Format(Resource.VMPlacement_StartupVM, vm.Name);
            }
            else
            {
                action = ActivityMaker.Failover(vm.Machine, destinations,
                    doMigrate | failedover, doMove, doFailover | failedover,
                    MigrateWithSuspend, MoveWithShutdown, MoveOnlySystemDisk);
                descManager.SetMigrateDescription(action, vm, doMigrate | failedover, doMove, doFailover | failedover);
            }

            // Overwrites any earlier entry, so the map keeps one activity per machine id.
            activityMap[vm.MachineId] = action;

            if (!dependent)
            {
                independents.Add(action);
            }
            wf.Schedule(action);
        }

        private void ScheduleAdditionalStartupHost(Workflow wf, Dictionary<Guid, Activity> activityMap, List<Activity> independents)
        {
            // Only hosts the search marked as selected are considered. A host that already has an
            // activity, for example from ScheduleFailoverAfterStartup, is not started twice.
            foreach (HostMachinePerformance hostPerf in Strategy.AdditionalStartupHost.FindAll(hostPerf => hostPerf.IsSelected))
            {
                if (!activityMap.ContainsKey(hostPerf.MachineId))
                {
                    StartupOrWaitActivity startup = ActivityMaker.StartupOrWait(false, hostPerf.Machine);
                    startup.Description = string.Format(Resource.VMPlacement_StartupVMServer, hostPerf.Name);
                    activityMap[hostPerf.MachineId] = startup;
                    wf.Schedule(startup);
                    if (hostPerf.IsSource)
                    {
                        Trace1.Log("schedule: [independents:num={0}]-->{1}(source)", independents.Count, hostPerf.Name);
                        // Makes a returning source host start only after every independent VM
                        // activity has been scheduled to run. Dependent VMs are not included in
                        // this wait.
                        independents.ForEach(activity => startup.ScheduleAfter(activity));
                    }
                }
            }
        }

        private void SetActivityOrder(HashSet<Guid> dependencyInfo, Dictionary<Guid, Activity> activityMap)
        {
            Trace5.Log("set order for dependency activities");

            // Strict ordering is set for the dependency VMs and for additional startup hosts that
            // have an activity. The weak pass follows and can add looser links for the same
            // machines.
            List<VirtualMachinePerformance> vmPerfs = Strategy.SelectedVM().FindAll(vmPerf => dependencyInfo.Contains(vmPerf.MachineId));
            vmPerfs.ForEach(vmPerf => SetActivityOrder(vmPerf.Machine, activityMap));

            List<HostMachinePerformance> hostPerfs =
                Strategy.AdditionalStartupHost.FindAll(hostPerf => activityMap.ContainsKey(hostPerf.MachineId));
            hostPerfs.ForEach(hostPerf => SetActivityOrder(hostPerf.Machine, activityMap));

            SetWeakActivityOrder(activityMap);
        }

        private void SetActivityOrder(Machine machine, Dictionary<Guid, Activity> activityMap)
        {

            // A machine with no activity is logged and skipped; ordering is never invented for it.
            if (!activityMap.ContainsKey(machine.Identifier))
            {
                Info.Log("activity is not found for {0}", machine.Name);
                return;
            }
            Dictionary<Guid, Machine> dependencyDestinations =
                DependencyManager.GetDependencyDestinationTo(machine, dm => activityMap.ContainsKey(dm.Identifier));
            // A null result from DependencyManager means no predecessors.
            if (dependencyDestinations == null) return;

            foreach (Guid id in dependencyDestinations.Keys)
            {
                // Predecessors without an activity are skipped. For them, the filter passed above
                // and this check agree.
                if (!activityMap.ContainsKey(id)) continue;

                Machine preceding = dependencyDestinations[id];
                SetActivityOrder(machine, preceding, activityMap, false);
            }
        }

        private void SetWeakActivityOrder(Dictionary<Guid, Activity> activityMap)
        {
            Trace5.Log("set weak order for dependency activity.");

            List<VirtualMachinePerformance> vmPerfs = Strategy.SelectedVM();
            // Only VMs that are dependent and marked weak get the second pass.
            foreach (VirtualMachinePerformance vmPerf in vmPerfs.FindAll(pf => DependencyManager.IsDependent(pf.Machine) && DependencyManager.IsWeakDependency(pf.Machine)))
            {
                if (!activityMap.ContainsKey(vmPerf.MachineId))
                {
                    Info.Log("activity is not found for {0}", vmPerf.Name);
                    continue;
                }

                Dictionary<Guid, Machine> weakDependencyDestinations =
                    DependencyManager.GetDependencyDestinationTo(vmPerf.Machine, dm => activityMap.ContainsKey(dm.Identifier));
                // As in the strict pass, a null result adds no ordering.
                if (weakDependencyDestinations == null) continue;
                foreach (Guid id in weakDependencyDestinations.Keys)
                {
                    if (!activityMap.ContainsKey(id)) continue;
                    Machine preceding = weakDependencyDestinations[id];
                    SetActivityOrder(vmPerf.Machine, preceding, activityMap, true);
                }
            }
        }

        /// <summary>
        /// Makes the machine's activity wait on its predecessor's activity. A strict link uses
        /// ScheduleAfterSuccess. A weak link uses ScheduleAfter with the flag set.
        /// </summary>
        private void SetActivityOrder(Machine machine, Machine preceding, Dictionary<Guid, Activity> activityMap, bool weak)
        {
            // Does nothing if either side has no activity, so callers need not pre-check the map.
            if (!activityMap.ContainsKey(machine.Identifier)) return;
            Activity action = activityMap[machine.Identifier];

            if (!activityMap.ContainsKey(preceding.Identifier))
            {
                Info.Log("destination({0}) activity is not found.", preceding.Name);
                return;
            }
            Activity precedingAction = activityMap[preceding.Identifier];

            Trace5.Log("schedule:{0}-->{1} {2}", preceding.Name, machine.Name, weak?"(weak)":string.Empty);
            if (weak) action.ScheduleAfter(precedingAction, true); else action.ScheduleAfterSuccess(precedingAction);
        }

        private Workflow ScheduleOutsource(Workflow wf, Dictionary<Guid, Activity> activityMap)
        {
            // No outsource targets means no change: the same workflow object is returned.
            if (Strategy.OutsourceTargets.Count == 0) return wf;

            List<Machine> outsourceMachines = new List<Machine>();
            List<string> outsourceNames = new List<string>();
            foreach (VirtualMachinePerformance performance in Strategy.OutsourceTargets)
            {
                outsourceMachines.Add(performance.Machine);
                outsourceNames.Add(performance.Name);
            }

            // The label uses the inverse of MoveWithShutdown as its last argument, the same
            // inversion FailoverDescriptionManager applies to UseStorageMigration.
            string moveMethodText = DescriptionManager.GetMoveMethodLabel(doMigrate, doMove, doFailover, MigrateWithSuspend, !MoveWithShutdown);

            Guid[] destination = null;
            if (SpecifiedDestination != null)
            {
                Trace1.Log("destination is specified : {0}", SpecifiedDestination.Name);
                destination = new Guid[] { SpecifiedDestination.Identifier };
            }

            Workflow sub = new Workflow();
            // Lists source host children that carry a hold restriction, so the outsource startup
            // leaves them out of dependency start. The list is empty when restrictions are
            // disabled.
            Guid[] targetsExcludesDependencyStart = GetExcludeDepencencyStartTargets(SourceHost.Children);
            FailoverStartupActivity startup =
                ActivityMaker.FailoverStartup(DoMigrate, DoMove, DoFailover,
                    MigrateWithSuspend, MoveWithShutdown, MoveOnlySystemDisk, destination, new Guid[] { SourceHost.MachineId }, targetsExcludesDependencyStart, true, outsourceMachines.ToArray());
            startup.Description = string.Format(Resource.Failover_StartupOutsource, moveMethodText, string.Join(", ", outsourceNames.ToArray()));
            // The single outsource startup runs after the whole current workflow. The new sub
            // workflow holds both, so callers see one workflow again.
            startup.ScheduleAfter(wf);
            sub.Schedule(wf);
            sub.Schedule(startup);
            // Every outsourced machine maps to the same activity. The reboot step can then order
            // after it, and its registered set keeps the link from being added twice.
            outsourceMachines.ForEach(m => activityMap[m.Identifier] = startup);

            return sub;
        }

        private Guid[] GetExcludeDepencencyStartTargets(ICollection<VirtualMachinePerformance> candidates)
        {
            if (!RestrictionManager.Enable) return new Guid[0];

            List<Guid> idList = new List<Guid>();
            foreach (VirtualMachinePerformance performance in candidates)
            {
                if (RestrictionManager.HasHold(performance.Machine))
                {
                    Trace1.Log("exclude dep-start: {0}(hold)", performance.Name);
                    idList.Add(performance.MachineId);
                }
            }
            return idList.ToArray();
        }

        private void NotifyIncompleteMessages(Workflow wf, bool notifyWarning, bool notifyError, bool notifyIncompleteDetail)
        {
            // Each flag works independently. The detail messages do not depend on
            // FailoverNotifyMode, while warning and error are filtered by it inside their methods.
            if (notifyWarning) NotifyWarning(wf);
            if (notifyError) NotifyError(wf);
            if (notifyIncompleteDetail) ScheduleNotifyForIncompleted(wf);
        }

        private void NotifyWarning(Workflow wf)
        {
            if (FailoverNotifyMode == NotifyMode.none) return;
            ScheduleNotify(wf, EventHistoryLevel.Warning,
                moveAllVM ? Resource.Failover_CannotMove_AllVMAndTemplate : Resource.Failover_CannotMove_AllVM,
                false);

            List<string> names = new List<string>();
            // Includes maintenance VMs, so the event log lists every managed VM still on the
            // source host.
            GetNotMovedTargets(true).ForEach(vm => names.Add(vm.Name));
            if (names.Count > 0)
            {
                string nameList = string.Join(", ", names.ToArray());
                Activity action = ActivityMaker.EventLog(System.Diagnostics.EventLogEntryType.Warning, PlacementEventId.Failover_Incomplete, Resource.Failover_CannotMove_Info, SourceHost.Name, nameList);
                wf.Schedule(action);
            }
        }

        private void NotifyError(Workflow wf)
        {
            // Stricter than NotifyWarning: warning mode logs the warning but not this critical
            // entry.
            if (FailoverNotifyMode != NotifyMode.error) return;
            ScheduleNotify(wf, EventHistoryLevel.Critical,
                moveAllVM ? Resource.Failover_CannotMove_AllVMAndTemplate : Resource.Failover_CannotMove_AllVM,
                true);
        }

        private void NotifyHold()
        {
            if (SourceHost == null) return;
            // Reports each targeted VM left behind because of a hold restriction. These are the
            // ones ScheduleNotifyForIncompleted leaves out.
            List<VirtualMachinePerformance> children =
                SourceHost.Children.FindAll(vmPerf => Strategy.IsTarget(vmPerf) && vmPerf.IsNotMoved &&
                     RestrictionManager.HasHold((Machine)vmPerf));

            foreach (VirtualMachinePerformance performance in children)
            {
                Trace1.Log("hold: {0}", performance.Name);
                NotifyMessage(EventHistoryLevel.Error, Resource.Failover_HasHoldRestriction, performance.Name);
            }

            if (!moveAllVM) return;

            // With moveAllVM, stopped managed VMs held by a restriction are also reported, as long
            // as they are not in maintenance and not reserved.
            children = SourceHost.Children.FindAll(vmPerf => vmPerf.IsManaged && vmPerf.IsNotActive && vmPerf.IsNotMaintenance && vmPerf.IsNotReserved &&
                 RestrictionManager.HasHold((Machine)vmPerf));
            foreach (VirtualMachinePerformance performance in children)
            {
                Trace1.Log("hold(cold): {0}", performance.Name);
                NotifyMessage(EventHistoryLevel.Error, Resource.Failover_HasHoldRestriction, performance.Name);
            }
        }

        private void NotifyEmergencyHost()
        {
            // Without spare hosts, no emergency-host message is logged.
            if (!HostManager.HasSpare) return;

            List<HostMachinePerformance> onSpares = Strategy.AllHost(hostPerf => HostManager.IsSpareHost(hostPerf.Machine));
            if (onSpares.Count > 0)
            {
                // Names each spare host. The generic message is used only when Strategy.AllHost
                // finds none.
                onSpares.ForEach(hostPerf => NotifyMessage(EventHistoryLevel.Information, Resource.Failover_NotifyEmergencyHostName, hostPerf.Name));
            }
            else
            {
                NotifyMessage(EventHistoryLevel.Information, Resource.Failover_NotifyEmergencyHost);
            }
        }

        private void ScheduleNotifyForIncompleted(Workflow wf)
        {
            if (SourceHost == null) return;

            // Despite the variable name, these are the targeted, unmoved VMs without a hold. Held
            // ones are reported by NotifyHold instead.
            List<VirtualMachinePerformance> holdTargets =
                SourceHost.Children.FindAll(vmPerf => Strategy.IsTarget(vmPerf) && vmPerf.IsNotMoved &&
                     !RestrictionManager.HasHold((Machine)vmPerf));

            // 予約されているし...
            List<VirtualMachinePerformance> reserved =
                SourceHost.Children.FindAll(vmPerf => IsErrorDetectionTarget(vmPerf, false) && vmPerf.IsReserved && vmPerf.IsNotMoved &&
                        !RestrictionManager.HasHold((Machine)vmPerf));

            // 制約しばりできてたらワーニングにする
            List<VirtualMachinePerformance> restrictions = 
                holdTargets.FindAll(vmPerf => RestrictionManager.IsRestricted((Machine)vmPerf));
            // Outsourced VMs are left out, because ScheduleOutsource schedules them later even
            // though the plan left them unmoved.
            List<VirtualMachinePerformance> notMoved = 
                holdTargets.FindAll(vmPerf => !RestrictionManager.IsRestricted((Machine)vmPerf) && !Strategy.OutsourceTargets.Contains(vmPerf));

            // Restricted VMs produce only a warning. Unplanned and locked VMs produce errors, each
            // as one message that lists all their names.
            if(restrictions.Count > 0) ScheduleNotifyForMultipleTargets(wf, EventHistoryLevel.Warning, Resource.Failover_CannotMove_ForRestriction, restrictions);
            if (notMoved.Count > 0) ScheduleNotifyForMultipleTargets(wf, EventHistoryLevel.Error, Resource.Failover_CannotMove_NoPlan, notMoved);
            if (reserved.Count > 0) ScheduleNotifyForMultipleTargets(wf, EventHistoryLevel.Error, Resource.Failover_CannotMove_Locked, reserved);
        }

        private void ScheduleNotifyForMultipleTargets<TPerf>(Workflow wf, EventHistoryLevel level, string messageFormat, List<TPerf> targets) where TPerf : MachinePerformance
        {
            List<string> names = new List<string>(targets.Count);
            targets.ForEach(perf => names.Add(perf.Name));
            // Example: a list holding "a" and "b" with format "x {0}" gives "x a, b".
            ScheduleNotify(wf, level, string.Format(messageFormat, string.Join(", ", names.ToArray())), false);
        }

        private Workflow ScheduleUnsealHost(Workflow wf)
        {
            // Only spare hosts that HostManager reports as open targets are unsealed. The source
            // host is never included, and faulted hosts only with UseFaultedHost.
            List<HostMachinePerformance> hostPerfs =
                    Strategy.AllHost(h => !h.IsSource && (h.IsNotFaulted || UseFaultedHost)
                        && HostManager.IsSpareHost((Machine)h) && HostManager.IsOpenTarget((Machine)h));

            if (hostPerfs.Count == 0)
            {
                Trace1.Log("unsealing target is not detected.");
                return wf;
            }

            List<Machine> hostMachines = new List<Machine>(hostPerfs.Count);
            hostPerfs.ForEach(hp => hostMachines.Add(hp.Machine));

            UnsealActivity activity = ActivityMaker.UnsealHost(hostMachines.ToArray());
            Workflow sub = new Workflow();
            sub.Schedule(wf);
            // The unseal activity waits on every activity already in the wrapped workflow.
            ScheduleAfterOthers(sub, activity);

            return sub;
        }

        private void ScheduleDependentReboot(Workflow wf, Dictionary<Guid, Activity> activityMap)
        {
            Trace1.Log("dependent reboot = {0}", DependentReboot);
            // Dependent reboot is opt-in; nothing is added when the flag is off.
            if (!DependentReboot) return;

            List<VirtualMachinePerformance> selected = Strategy.SelectedVM();
            // Outsourced VMs count as moved machines too, so their dependants can be rebooted.
            Strategy.OutsourceTargets.ForEach(vm => selected.Add(vm));

            if (selected.Count == 0) return;

            HashSet<Guid> ignoreIds = new HashSet<Guid>();
            Dictionary<Guid, Machine> rebootTargetMap = new Dictionary<Guid, Machine>();
            Dictionary<Guid, Machine> excludedTargetMap = new Dictionary<Guid, Machine>();

            // Every moved machine is put in ignoreIds before the search, so none of them is picked
            // as a reboot target.
            selected.ForEach(vm => ignoreIds.Add(vm.MachineId));
            selected.ForEach(vm => FindMachinesForDependentReboot(vm.Machine, ignoreIds, rebootTargetMap, excludedTargetMap));

            foreach (Guid id in excludedTargetMap.Keys)
            {
                Machine component = excludedTargetMap[id];
                Trace1.Log("exclude(reboot) = {0}(Power={1},Maintenance={2},HW={3})",
                    component.Name, component.PowerStatus, component.MaintenanceStatus, component.HardwareStatus);
            }

            if (rebootTargetMap.Count == 0) return;

            // Surplus targets are removed before grouping, so each group is built only from the
            // remaining targets.
            RemoveSurplusRebootTargets(rebootTargetMap);
            ScheduleDependentRebootWithRelation(wf, activityMap, rebootTargetMap);
        }

        /// <summary>
        /// Drops a target whose dependency destinations number more than one and include another
        /// reboot target. Example: if X lists {Y, Z} and Y is also a target, X is removed.
        /// </summary>
        private void RemoveSurplusRebootTargets(Dictionary<Guid, Machine> targets)
        {
            List<Guid> removeIDs = new List<Guid>();

            foreach (Guid id in targets.Keys)
            {
                Machine target = targets[id];
                Dictionary<Guid, Machine> dependents = DependencyManager.GetDependencyDestinationAll(target);

                // A target with zero or one destination is always kept.
                if (dependents == null || dependents.Count <= 1) continue;

                foreach (Guid key in dependents.Keys)
                {
                    if (!targets.ContainsKey(key)) continue;
                        
                    Trace1.Log("detect surplus : {0}", target.Name);
                    removeIDs.Add(id);
                    break;
                }
            }

            if (removeIDs.Count == 0) return;
            // Removal happens after the loop, because the dictionary cannot change while its keys
            // are being enumerated.
            removeIDs.ForEach(id => targets.Remove(id));
        }

        private void ScheduleDependentRebootWithRelation(Workflow wf, Dictionary<Guid, Activity> activityMap, Dictionary<Guid, Machine> rebootTargets)
        {
            List<Activity> rebootActions = new List<Activity>(rebootTargets.Count);
            List<Machine[]> rebootGroups = CreateGroupForReboot(rebootTargets);

            foreach (Machine[] rebootGroup in rebootGroups)
            {
                string logName = GetMachineNames("|", rebootGroup);
                Trace1.Log("reboot -> {0}", logName);

                // One reboot activity per group, tied to the source host's id.
                FailoverRebootActivity action = ActivityMaker.FailoverReboot(new Guid[] { SourceHost.MachineId }, true, rebootGroup);
                action.Description = string.Format(Resource.Failover_DependentReboot, GetMachineNames(", ", rebootGroup));
                rebootActions.Add(action);

                // Per group, so one predecessor activity is linked at most once, even when several
                // members depend on it.
                HashSet<Activity> registered = new HashSet<Activity>();

                foreach (Machine component in rebootGroup)
                {
                    Dictionary<Guid, Machine> dependents = DependencyManager.GetDependencyDestination(component);
                    // The dependency sources are linked only when the member also has dependency
                    // destinations.
                    if (dependents != null && dependents.Count > 0)
                    {
                        ScheduleDependentRebootWithRelation(logName, action, registered, dependents, activityMap);

                        Dictionary<Guid, Machine> sources = DependencyManager.GetDependencySourceAll(component);
                        if (sources != null && sources.Count > 0)
                        {
                            ScheduleDependentRebootWithRelation(logName, action, registered, sources, activityMap);
                        }
                    }
                }
            }
            if (rebootActions.Count > 0)
            {
                // All reboot activities run after everything already in the workflow, but not
                // after one another.
                ScheduleAfterOthers(wf, rebootActions.ToArray());
            }
        }

        /// <summary>
        /// Groups reboot targets whose dependency-source sets overlap. Example: A={x}, B={x,y},
        /// C={y} gives [A,B] and then [C], because B is already taken when C is reached.
        /// </summary>
        private List<Machine[]> CreateGroupForReboot(Dictionary<Guid, Machine> rebootTargets)
        {
            Dictionary<Guid, HashSet<Guid>> depMap = new Dictionary<Guid, HashSet<Guid>>();
            foreach (Guid id in rebootTargets.Keys)
            {
                Machine target = rebootTargets[id];
                Dictionary<Guid, Machine> dependency = DependencyManager.GetDependencySourceAll(target);

                if (dependency == null)
                {
                    // A null result becomes an empty set, which overlaps nothing, so that target
                    // reboots alone.
                    depMap[id] = new HashSet<Guid>();
                }
                else
                {
                    depMap[id] = new HashSet<Guid>(dependency.Keys);
                }
            }

            HashSet<Guid> igv = new HashSet<Guid>();
            List<Machine[]> result = new List<Machine[]>();

            foreach (Guid id in depMap.Keys)
            {
                // Skips targets already placed in a group. A single target is not added to igv,
                // since no other target overlaps it.
                if (igv.Contains(id)) continue;

                List<Guid> overlap = FindOverlapSet(id, depMap);
                if (overlap == null || overlap.Count == 0)
                {
                    Machine m = rebootTargets[id];
                    Trace5.Log("reboot single : {0}", m.Name);
                    result.Add(new Machine[] { m });
                }
                else
                {
                    List<Machine> container = new List<Machine>(overlap.Count + 1);
                    container.Add(rebootTargets[id]);
                    igv.Add(id);
                    foreach (Guid gid in overlap)
                    {
                        // HashSet.Add returns false for an id already grouped, so no machine
                        // appears in two groups.
                        if (!igv.Add(gid)) continue;
                        container.Add(rebootTargets[gid]);
                    }
                    Trace5.Log("reboot multiple : {0}", GetMachineNames("|", container));
                    result.Add(container.ToArray());
                }
            }

            return result;
        }

        private List<Guid> FindOverlapSet(Guid targetId, Dictionary<Guid, HashSet<Guid>> depMap)
        {
            List<Guid> result = new List<Guid>();
            if (!depMap.ContainsKey(targetId)) return result;
            
            HashSet<Guid> targetContainer = depMap[targetId];

            foreach (Guid id in depMap.Keys)
            {
                if (id == targetId) continue;
                // Two empty sets never overlap, so only shared sources bring targets together.
                if (!targetContainer.Overlaps(depMap[id])) continue;

                result.Add(id);
            }
            return result;
        }

        private void ScheduleDependentRebootWithRelation(string names, Activity activity, HashSet<Activity> registered, Dictionary<Guid, Machine> deps, Dictionary<Guid, Activity> activityMap)
        {
            foreach (Guid id in deps.Keys)
            {
                if (activityMap.ContainsKey(id))
                {
                    Activity preceding = activityMap[id];
                    // HashSet tracks predecessor activities, not machine ids, because several
                    // machines can map to the same activity.
                    if (!registered.Contains(preceding))
                    {
                        Trace5.Log("set relation : {0} <-- {1} if success", names, deps[id].Name);
                        activity.ScheduleAfterSuccess(preceding);
                        registered.Add(preceding);
                    }
                }
            }
        }

        private void FindMachinesForDependentReboot(Machine vm, ICollection<Guid> ignoreTargets, Dictionary<Guid, Machine> rebootTarget, Dictionary<Guid, Machine> excludedTarget)
        {
            Dictionary<Guid, Machine> dependents = DependencyManager.GetDependencySource(vm);
            // Weakly dependent VMs never cause their dependants to be rebooted.
            if (dependents == null || dependents.Count == 0 || DependencyManager.IsWeakDependency(vm)) return;

            foreach (Guid id in dependents.Keys)
            {
                if (ignoreTargets.Contains(id)) continue;

                Machine dead = dependents[id];
                if (IsNotRebootTarget(dead))
                {
                    // Excluded machines are kept in their own map, and ScheduleDependentReboot
                    // only logs them.
                    excludedTarget[id] = dead;
                }
                else
                {
                    rebootTarget[id] = dead;
                }
            }
        }

        private bool DetectMultipleTarget(ICollection<Guid> candidates, Dictionary<Guid, Machine> dependencies)
        {
            foreach (Guid id in dependencies.Keys)
            {
                if (candidates.Contains(id)) return true;
            }
            return false;
        }

        private bool IsNotRebootTarget(Machine machine)
        {
            // A machine is skipped if it is not powered on, not managed, in maintenance, has
            // unavailable or blocked hardware, or cannot be locked for failover under the current
            // job.
            return machine.PowerStatus != PowerStatus.ON
                    || machine.ManagedStatus != ManagedStatus.Managed
                    || machine.MaintenanceStatus == MaintenanceStatus.On
                    || machine.HardwareStatus == HardwareStatus.NotAvailable
                    || machine.HardwareStatus == HardwareStatus.Blocked
                    || !CanASLock(machine.Identifier);
        }

        private Workflow SchedulePrepareFailover(Workflow mainWorkflow)
        {
            Workflow wf = new Workflow();
            Activity unmount = ActivityMaker.PrepareFailover((Machine)SourceHost);
            unmount.Description = string.Format(Resource.Failover_Prepare, SourceHost.Machine.Name);
            wf.Schedule(unmount);

            // An empty plan is not attached, so the result then holds only the prepare step.
            // Otherwise every planned activity waits for the prepare step to succeed.
            if (mainWorkflow.IsNotEmpty)
            {
                mainWorkflow.ScheduleAfterSuccess(unmount);
                wf.Schedule(mainWorkflow);
            }
            return wf;
        }

        private Workflow ScheduleReplaceMaster(Workflow mainWorkflow)
        {
            if (!SourceHost.Master) return mainWorkflow;

            bool usePrepStartup = 0 != (EngineRegistry.GetValue<int>(keyReplacePolicy, defaultReplacePolicy) & 1);
            List<HostMachinePerformance> members = Strategy.AllHost(
                h =>
                {
                    // Candidates exclude the source, faulted hosts unless allowed, and inactive
                    // hosts unless bit 0 of ReplacePolicy is set. Reserved hosts count only while
                    // starting.
                    if (h.IsSource || (h.IsFaulted && !UseFaultedHost) || (h.IsNotActive && !usePrepStartup) || (h.IsReserved && !h.IsStarting)) return false;

                    // Capacity minus penalties of 2^32 for starting, 2^33 for inactive and 2^34
                    // for faulted. Example: an active 500 scores 500, while an inactive 900 scores
                    // 900 − 8589934592.
                    h.Score = h.Machine.Capacity;
                    if (h.IsStarting) h.Score -= 0x100000000;
                    if (h.IsNotActive) h.Score -= 0x200000000;
                    if (h.IsFaulted) h.Score -= 0x400000000;

                    return true;
                });

            HostMachinePerformance newMaster = Strategy.BestScoredMachine(members);
            if (newMaster == null)
            {
                Activity notify = new NotifyActivity(EventHistoryLevel.Warning, Resource.VMPlacement_TargetHostIsNotFound, true);
                // With no new master, an active source keeps its plan plus the warning. An
                // inactive source returns only the warning, and the planned moves are dropped.
                Workflow noMoveFit = SourceHost.IsActive ? mainWorkflow : new Workflow();
                noMoveFit.Schedule(notify);
                return noMoveFit;
            }

            Workflow wf = new Workflow();
            Activity action = ActivityMaker.ReplaceMaster((Machine)SourceHost, (Machine)newMaster);
            // An inactive new master is started first, and the replacement waits for that startup
            // to succeed.
            if (newMaster.IsNotActive)
            {
                Activity startup = ActivityMaker.StartupOrWait((Machine)newMaster);
                startup.Description = string.Format(Resource.VMPlacement_StartupVMServer, newMaster.Machine.Name);
                action.ScheduleAfterSuccess(startup);
                wf.Schedule(startup);
            }

            action.Description = string.Format(newMaster.IsActive ? Resource.Failover_ReplaceMaster : Resource.Failover_ReplaceMasterAfterStartup,
                                               SourceHost.Machine.Name, newMaster.Machine.Name);
            wf.Schedule(action);

            if (mainWorkflow.IsNotEmpty)
            {
                // All planned moves wait for the master replacement to succeed.
                mainWorkflow.ScheduleAfterSuccess(action);
                wf.Schedule(mainWorkflow);
            }
            return wf;
        }

        private void ScheduleFailoverAfterStartup(Workflow wf, Engine_VMPlacement<T>.DescriptionManager descManager, ICollection<VirtualMachinePerformance> targets,
            ICollection<HostMachinePerformance> destinations, HashSet<Guid> dependencyInfo, Dictionary<Guid, Activity> activityMap, List<Activity> independents)
        {
            // Groups the deferred VMs by the host they wait for. Each host then gets one
            // StartupOrWait activity that all of its VMs follow.
            Dictionary<HostMachinePerformance, ICollection<VirtualMachinePerformance>> mapping = MakeDestinationInfo(targets);

            foreach (HostMachinePerformance target in mapping.Keys)
            {
                Activity startup = ActivityMaker.StartupOrWait(target.Machine);
                descManager.SetStartupDescription(startup, target.Machine);
                wf.Schedule(startup);
                // The startup is recorded under the host's id, so ScheduleAdditionalStartupHost
                // will not start the same host again.
                activityMap[target.MachineId] = startup;

                foreach (VirtualMachinePerformance victim in mapping[target])
                {
                    bool dependent = dependencyInfo.Contains(victim.MachineId);

                    Manager[] destination = dependent ? (new Manager[] { victim.SimulatedParent.Manager }) : GetDestinations(victim, destinations);

                    bool failedover = victim.Parent != SourceHost;

                    Activity action;

                    if (dependent && victim.IsNotMoved)
                    {
                        action = ActivityMaker.Startup(false, true, new Machine[] { victim.Machine });
                    }
                    else
                    {
                        Trace1.Log("vm:{0} migrate={1}|{3} failover={2}|{3}", victim.Name, doMigrate, doFailover, failedover);
                        action = ActivityMaker.Failover(victim.Machine, destination, doMigrate | failedover, doMove, doFailover | failedover,
                            MigrateWithSuspend, MoveWithShutdown, MoveOnlySystemDisk);
                        descManager.SetMigrateDescription(action, victim);
                    }
                    // The move is linked with ScheduleAfter, not ScheduleAfterSuccess.
                    action.ScheduleAfter(startup);
                    wf.Schedule(action);
                    activityMap[victim.MachineId] = action;

                    if (!dependent)
                    {
                        independents.Add(action);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the simulated parent's manager first, then the other candidates in the order
        /// given, which is score-descending from GenerateWorkflow. Restricted VMs get only the
        /// candidates their restriction allows.
        /// </summary>
        private Manager[] GetDestinations(VirtualMachinePerformance vm, ICollection<HostMachinePerformance> destinations)
        {
            List<Manager> managers = new List<Manager>();
            managers.Add(vm.SimulatedParent.Manager);
            ICollection<HostMachinePerformance> candidates;
            if (RestrictionManager.IsRestricted((Machine)vm))
            {
                candidates = new List<HostMachinePerformance>();
                foreach (HostMachinePerformance hostMachinePerformance in RestrictionManager.GetCandidates(vm.Machine, destinations, true))
                {
                    (candidates as List<HostMachinePerformance>).Add(hostMachinePerformance);
                }
            }
            else
            {
                candidates = destinations;
            }

            foreach (HostMachinePerformance destination in candidates)
            {
                // The parent is skipped here, because it is already first in the list.
                if (destination != vm.SimulatedParent) managers.Add(destination.Manager);
            }
            return managers.ToArray();
        }

        private bool IsErrorDetectionTarget(VirtualMachinePerformance vmPerf, bool excludeMaintenance)
        {
            // When the flag is true the maintenance check is skipped; when false the VM must also
            // be out of maintenance.
            return vmPerf.IsActive && vmPerf.IsManaged && (excludeMaintenance || vmPerf.IsNotMaintenance);
        }
        #region ログ通知メッセージ作成

        private void NotifyVMsOnSourceHost()
        {
            if (SourceHost == null) return;

            List<VirtualMachinePerformance> vmPerfs =
                SourceHost.Children.FindAll(
                    vmPerf => (vmPerf.IsActive || moveAllVM) && vmPerf.IsManaged && vmPerf.IsNotMaintenance
                );

            List<string> nameList = new List<string>();
            vmPerfs.ForEach(vmPerf => nameList.Add(vmPerf.Name));
            // Nothing is logged when no VM qualifies.
            if (nameList.Count == 0) return;

            string names = string.Join(", ", nameList.ToArray());
            NotifyEvent(System.Diagnostics.EventLogEntryType.Information, PlacementEventId.Failover_Info, Resource.Failover_OutputVMNames, names);
        }

        #endregion

        #region Utility
        /// <summary>
        /// Finds the targets left on the source host: any (maintenance included) is a loose
        /// remainder; one out of maintenance that no placement restriction holds is a strict one.
        /// </summary>
        private void DetectRemainMachines(out bool haveLooseNotMoved, out bool haveStrictNotMoved)
        {
            // When SourceHost is null, both lists are empty and both flags are false.
            haveLooseNotMoved = GetNotMovedTargets(true).Count > 0;
            haveStrictNotMoved = GetNotMovedTargets(false).Exists(vmPerf => !RestrictionManager.IsRestricted((Machine)vmPerf));
        }

        private List<VirtualMachinePerformance> GetNotMovedTargets(bool includeMaintenance)
        {
            // Without moveAllVM only active VMs count. With it, stopped ones count as well, as
            // long as they are managed.
            return SourceHost == null ? new List<VirtualMachinePerformance>() :
                SourceHost.Children.FindAll(
                    vmPerf => vmPerf.IsNotMoved && (vmPerf.IsActive || moveAllVM)
                         && vmPerf.IsManaged && (includeMaintenance || vmPerf.IsNotMaintenance));
        }
        #endregion

        
        #region ActivityMaker

        private void ScheduleAfterOthers(Workflow wf, params Activity[] activities)
        {
            // Every new activity is linked to the activities already in the workflow before any of
            // them is added. The new ones therefore wait on the existing activities but not on
            // each other.
            Array.ForEach(activities, activity =>
            {
                wf.Activities.ForEach(unit => activity.ScheduleAfter(unit, true));
            });

            Array.ForEach(activities, activity =>
            {
                wf.Schedule(activity);
            });
        }

        private bool CanASLock(Guid id)
        {
            // Asks the shared lock manager, for this thread's job, whether the machine can be
            // locked for a failover action.
            return ZenvoNor.ActionSequence.ASLockManager.GetInstance().CanLock(
                ThreadLocal.JobId, id, ZenvoNor.ActionSequence.ASLockManager.LockAction.FAILOVER);
        }

        #endregion

        #region MoveAll

        /// <summary>
        /// 移動不可能を含む停止中VMの移動処理を作成する
        /// </summary>
        /// <param name="hostsAlreadyActive">元サーバ停止処理前にすでに稼動中のホスト</param>
        /// <param name="hostsToStartup">個別停止予定のVM用の起動対象ホスト</param>
        private void ScheduleMoveInactiveVMsAndTemplates(Workflow workflow, Engine_VMPlacement<T>.DescriptionManager descManager, List<HostMachinePerformance> hostsAlreadyActive, List<HostMachinePerformance> hostsToStartup,
                                                         out bool shouldNotifyWarning, out bool shouldNotifyError)
        {
            // The out flags are cleared first, so every early return leaves them false unless set
            // below.
            shouldNotifyWarning = false;
            shouldNotifyError = false;

            if (SourceHost == null) return;

            List<VirtualMachinePerformance> inactiveVMs = GetNotActiveVMs(SourceHost, ref shouldNotifyWarning, ref shouldNotifyError);
            List<Scenario> templates = new List<Scenario>();
            if (inactiveVMs.Count <= 0 && templates.Count <= 0)
            {
                Trace1.Log(string.Format("{0} : not found inactive-vm/template to be moved.", SourceHost.Machine.Name));
                NotifyMessage(EventHistoryLevel.Information, Resource.Failover_NotFoundInactiveVMAndTemplate, SourceHost.Machine.Name);
                return;
            }

            // 移動先は稼動中ホストが不足する場合、availableな停止中ホストを起動し設定する
            List<HostMachinePerformance> availableHosts = new List<HostMachinePerformance>();
            // Without hosts to start for deferred VMs, and with no usable active host, one extra
            // host is chosen and started just to receive the stopped VMs.
            if (hostsToStartup.Count <= 0 &&
                (hostsAlreadyActive.Count <= 0 || IsReservedAllHosts(hostsAlreadyActive)))  // none available(reserved)
            {
                List<HostMachinePerformance> candidates = Strategy.AllHost(
                    host =>
                    {
                        if (host.IsSource) return false;
                        // Keeps starting hosts, plus hosts that are not reserved and are either
                        // down or in an invalid power state. Hosts the dependency manager marks as
                        // dependent are excluded.
                        if ((!host.IsStarting) && (host.IsActive && !host.IsInvalidPowerStatus || host.IsReserved)) return false;
                        if (host.IsFaulted && (host.IsNotActive || !UseFaultedHost)) return false;
                        if (DependencyManager.IsDependent(host.Machine)) return false;

                        // スコアリング（ソースと同じストレージを優先）
                        host.Score = host.Machine.Capacity + (host.HasSameStorage(SourceHost) ? 0x17FFFFFFDL : 0L)
                             + (host.IsActive ? 0xFFFFFFFEL : (host.IsStarting ? 0x7FFFFFFFL : 0L));
                        return true;
                    }
                );
                if (candidates.Count <= 0)
                {
                    Trace1.Log(string.Format("no available hosts for failover \"{0}\" (moveall)", SourceHost.Machine.Name));
                    // No host can take the stopped VMs, so the caller raises the error
                    // notification.
                    shouldNotifyError = true;
                    return;
                }
                Strategy.SortByScoreDescending(candidates);
                HostMachinePerformance newHost = candidates[0];
                availableHosts.Add(newHost);
                // 起動処理を追加
                Activity startup = ActivityMaker.StartupOrWait(newHost.Machine);
                descManager.SetStartupDescription(startup, newHost.Machine);
                workflow.Schedule(startup);
            }
            else
            {
                availableHosts.AddRange(hostsAlreadyActive);
                availableHosts.AddRange(hostsToStartup);
            }

            Workflow wfMove = new Workflow();

            foreach (VirtualMachinePerformance target in inactiveVMs)    // スコアリング
            {
                // The hosts are sorted again for each VM, because the previous placement lowered
                // one host's score. Example: A=100 and B=80 with VMs of 30 and 20 put the first on
                // A, leaving 70, and the second on B.
                Strategy.SortByScoreDescending(availableHosts);

                // The move passes every host's manager, best first. Updating SimulatedParent keeps
                // the plan state in line with the chosen host.
                target.SimulatedParent = availableHosts[0];

                ScheduleMoveInactiveVM(wfMove, descManager, target, GetHostManagers(availableHosts));
                availableHosts[0].Score -= target.Machine.Capacity;
            }
            foreach (Scenario target in templates)
            {
                Strategy.SortByScoreDescending(availableHosts);

                ScheduleMoveTemplate(wfMove, descManager, target, GetHostManagers(availableHosts));
                availableHosts[0].Score -= target.Cost;
            }

            // The moves of stopped VMs start only after every activity already in the workflow,
            // including failovers and the extra host startup.
            foreach (Activity action in workflow.Activities)
            {
                wfMove.ScheduleAfter(action, true);
            }
            workflow.Schedule(wfMove);
        }

        /// <summary>
        /// 移動後に起動するホストの一覧を重複なく作成し、各ホストの空き容量をスコアに設定する
        /// </summary>
        private List<HostMachinePerformance> GetHostsToStartup(List<VirtualMachinePerformance> moveAfterOn)
        {
            // Each host is added once, even if several deferred VMs share it, and its score is
            // reset to free capacity. Example: capacity 100 with estimated cost 40 gives 60.
            List<HostMachinePerformance> result = new List<HostMachinePerformance>();
            foreach (VirtualMachinePerformance virtualMachinePerformance in moveAfterOn)
            {
                HostMachinePerformance hostMachinePerformance = virtualMachinePerformance.SimulatedParent;
                if (result.Contains(hostMachinePerformance)) continue;
                hostMachinePerformance.Score = hostMachinePerformance.Machine.Capacity - hostMachinePerformance.EstimatedCost;

                result.Add(hostMachinePerformance);
            }

            return result;
        }

        private List<VirtualMachinePerformance> GetNotActiveVMs(HostMachinePerformance host, ref bool shouldNotifyWarning, ref bool shouldNotifyError)
        {
            List<VirtualMachinePerformance> children = new List<VirtualMachinePerformance>();
            foreach (VirtualMachinePerformance vm in host.Children)
            {
                // Each VM's score is set to its capacity before sorting, so the largest stopped
                // VMs are placed first.
                vm.Score = vm.Machine.Capacity;
                // Only managed, stopped VMs without a hold are considered. Maintenance VMs only
                // set the warning flag and reserved ones only set the error flag, and neither is
                // moved.
                if ((!vm.IsNotManaged) && (!vm.IsActive) && (!RestrictionManager.HasHold(vm.Machine)))
                {
                    if (vm.IsMaintenance)
                    {
                        shouldNotifyWarning = true;
                    }
                    else if (vm.IsReserved)
                    {
                        shouldNotifyError = true;
                    }
                    else
                    {
                        children.Add(vm);
                    }
                }
            }

            Strategy.SortByScoreDescending(children);
            return children;
        }

        private List<Scenario> GetTemplates(HostMachinePerformance host, ref bool shouldNotifyWarning, ref bool shouldNotifyError)
        {
            List<Scenario> ret = new List<Scenario>();
            using (MyTransaction transaction = MyTransaction.Begin())
            {
                // コスト高い方が前になるように
                foreach (Scenario vm in transaction.GetTemplates(host.Manager))
                {
                    if (vm.ManagedStatus == ManagedStatus.Managed)
                    {
                        // A reserved template sets the error flag and is not moved.
                        if (IsReserved(vm.Identifier))
                        {
                            shouldNotifyError = true;
                        }
                        else
                        {
                            ret.Add(vm);
                        }
                    }
                }
            }

            // Sorts by cost, highest first.
            ret.Sort(delegate(Scenario t1, Scenario t2) { return t2.Cost - t1.Cost; });
            return ret;
        }

        private string GetMachineNames(string separator, ICollection<Machine> machines)
        {
            List<string> names = new List<string>(machines.Count);
            foreach (Machine machine in machines)
            {
                names.Add(machine.Name);
            }
            return string.Join(separator, names.ToArray());
        }

        private bool IsReserved(Guid id)
        {
            // Any lock state other than NOT_EXIST for this job counts as reserved.
            return ZenvoNor.ActionSequence.ASLockManager.GetInstance().LockCheck(ThreadLocal.JobId, id) != ZenvoNor.ActionSequence.ASLockManager.LockReturn.NOT_EXIST;
        }

        private bool IsReservedAllHosts(List<HostMachinePerformance> hosts)
        {
            foreach (HostMachinePerformance host in hosts)
            {
                // Returns true for an empty list. The only caller checks Count first, so that case
                // is not reached from it.
                if (host.IsNotReserved) return false;
            }
            return true;
        }

        private Manager[] GetHostManagers(List<HostMachinePerformance> hosts)
        {
            List<Manager> managers = new List<Manager>();
            foreach (HostMachinePerformance host in hosts)
            {
                managers.Add(host.Manager);
            }
            return managers.ToArray();
        }

        private void ScheduleMoveInactiveVM(Workflow wf, Engine_VMPlacement<T>.DescriptionManager descManager, VirtualMachinePerformance vm, Manager[] destinations)
        {
            // Stopped VMs use the engine's move flags as set. The failed-over override used for
            // running VMs does not apply here.
            Activity action = ActivityMaker.Move(vm.Machine, destinations, doMigrate, doMove, doFailover
                    , false, MoveOnlySystemDisk);
            descManager.SetMigrateDescription(action, vm, doMigrate, doMove, doFailover, false, false);
            wf.Schedule(action);
        }

        private void ScheduleMoveTemplate(Workflow wf, Engine_VMPlacement<T>.DescriptionManager descManager, Scenario template, Manager[] destinations)
        {
            Activity activity = ActivityMaker.Move(template, destinations);
            wf.Schedule(activity);
        }
        #endregion
        #endregion

        /// <summary>
        /// Copies the engine's move flags once at construction, so later changes to the engine do
        /// not affect an existing instance. Storage migration is the inverse of MoveWithShutdown.
        /// </summary>
        protected class FailoverDescriptionManager : DescriptionManager
        {
            public FailoverDescriptionManager(Engine_Failover<T> engine)
            {
                DoMigrate = engine.DoMigrate;
                DoMove = engine.doMove;
                DoFailover = engine.DoFailover;
                UseQuickMigration = engine.MigrateWithSuspend;
                UseStorageMigration = !engine.MoveWithShutdown;
            }
        }
    }
}
