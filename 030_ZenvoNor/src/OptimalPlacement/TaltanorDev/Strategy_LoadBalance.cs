/*
 * Plans virtual machine moves, host startups and resource reservations for several operations:
 * load balancing, VM startup and reboot, host power saving, and VM reconfiguration. Each strategy
 * overrides hooks of a shared placement base, such as scores, source and destination checks,
 * validation and output, to decide which hosts may give or take VMs and how candidate plans are
 * ranked. Load balancing and power saving flag problems through RecommendationState and
 * notifications before or after the search. The power-control strategies are filled by repeated
 * AddTargetVMAndCandidateHosts calls and then turn the queued VMs into targets when GetTargetVMs
 * is called. Reconfiguration checks storage first and then estimates and reserves resources for
 * one host under a lock on StorageReservation.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement.TaltanorDev
{
    /// <summary>
    /// Load-balancing strategy that moves VMs off an overloaded source host and may start inactive
    /// hosts to take the load.
    /// </summary>
    internal class Strategy_LoadBalance : Strategy_VMPlacement<IEngine_LoadBalance>
    {
        /// <summary>
        /// Startup dependency manager owned by this instance and used only by SelectStartupHosts to
        /// reject or penalise hosts that depend on others.
        /// </summary>
        private DependencyManager_Startup dependencyManager
            = new DependencyManager_Startup();

        /// <summary>
        /// Picks at most num hosts to start. The filter lambda also sets Score on every host it
        /// visits, including hosts it rejects. The loop then takes the best-scored host and removes
        /// it from the pool each round, so the result is ordered best first and never holds a host
        /// twice. If num is zero or less, the array is empty.
        /// </summary>
        protected override HostMachinePerformance[] SelectStartupHosts(int num)
        {
            StrategyBase.Trace5.Log("called num={0}", num);
            List<HostMachinePerformance> startingHostList = AllHost(
                (HostMachinePerformance hostPerf) =>
                {
                    // The score starts from Capacity and drops by 16777216 for a host already
                    // starting. Example: a starting host with capacity 1000 scores 1000 -
                    // 16777216.
                    hostPerf.Score = hostPerf.IsStarting ? hostPerf.Capacity - 16777216L
                        : hostPerf.Capacity;

                    // A strong dependency rejects the host outright. A weak one keeps it but
                    // lowers the score by a further 33554432, so it ranks below any host with no
                    // dependency and similar capacity.
                    if (dependencyManager.IsDependent(hostPerf.Machine))
                    {
                        if (!dependencyManager.IsWeakDependency(hostPerf.Machine))
                            return false;
                        hostPerf.Score -= 33554432L;
                    }

                    // Only hosts that are not active and pass CanStart stay in the pool, whatever
                    // score they were given above.
                    return hostPerf.IsNotActive && CanStart(hostPerf);
                });
            List<HostMachinePerformance> startupHostList
                = new List<HostMachinePerformance>();
            for (int i = 0; i < num; ++i)
            {
                HostMachinePerformance startupHost = BestScoredMachine<HostMachinePerformance>(startingHostList);
                // BestScoredMachine returning null ends the selection early, so fewer than num
                // hosts can be returned.
                if (startupHost == null) break;
                startupHostList.Add(startupHost);
                startingHostList.Remove(startupHost);
            }
            startupHostList.ForEach((HostMachinePerformance hostPerf) =>
            {
                StrategyBase.Trace1.Log("startup candidate: machine={0} score={1}"
                    , hostPerf.Name, hostPerf.Score);
            });
            return startupHostList.ToArray();
        }

        /// <summary>
        /// The number of VMs this strategy may move is capped by the engine's MaxMigrations
        /// setting.
        /// </summary>
        protected override int MaxTargets
        {
            get { return Engine.MaxMigrations; }
        }

        /// <summary>
        /// The load-balance score is negated before the reserved-resource term, weighted by
        /// 4294967296.0, is added. The Power save strategy below adds its own score without
        /// negating it.
        /// </summary>
        protected override double GetScore(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            return -LoadBalanceScore(vm, host)
                + ReservedResourceScore(vm, host, 4294967296.0);
        }

        /// <summary>
        /// The source needs no relief once its usage is no longer over MaxUsage.
        /// </summary>
        protected override bool SourceIsOK(HostMachinePerformance host)
        {
            return (!host.IsUsageOver(MaxUsage));
        }

        /// <summary>
        /// Capacity and usage limits always apply. The memory-usage check and the reserved CPU MHz
        /// and reserved memory checks are added only when UseMemoryCheck is set.
        /// </summary>
        protected override bool DestinationIsOK(HostMachinePerformance host)
        {
            return (!host.IsCapacityOver() &&
                    !host.IsUsageOver(MaxUsage) &&
                    (!UseMemoryCheck ||
                    (!host.IsMemoryUsageOver() &&
                     !host.IsReservedCpuMHzOver() &&
                     !host.IsReservedMemorySizeOver())));
        }

        /// <summary>
        /// Refuses the search only when exactly one master exists and it is not active. With no
        /// master or several masters, the search goes on. A source that is already within limits
        /// only produces an informational notice, and the method still returns true.
        /// </summary>
        protected override bool ValidateForSearch()
        {
            List<HostMachinePerformance> masters = AllHost((HostMachinePerformance hostPerf) => { return hostPerf.Master; });
            if (masters.Count == 1 && masters[0].IsNotActive)
            {
                Machine master = masters[0].Machine;
                StrategyBase.Trace1.Log("the loadbalance is not allowed because master({0}) is down."
                    , master.Name);
                NotifyMessageAndEvent(EventHistoryLevel.None, PlacementEventId.LoadBalance_Warning,
                    ActionSequence.Resource.Loadbalance_MasterIsNotActive,
                    master.Name);
                return false;
            }
            if (SourceIsOK(SourceHost))
            {
                StrategyBase.Trace1.Log("Source host({0}) is already ok."
                    , SourceHost.Name);
                NotifyMessageAndEvent(EventHistoryLevel.Info,
                    PlacementEventId.LoadBalance_Info,
                    ActionSequence.Resource.Loadbalance_SourceIsAlreadyOK,
                    SourceHost.Name, MaxUsage);
            }
            return true;
        }

        /// <summary>
        /// Candidates whose CPU usage exceeds MaxUsage times the source's CPU count are pushed
        /// above 4294967296, with usage times 256 (the shift by 8) plus the startup host count.
        /// Otherwise each startup host adds 16777216. Example: MaxUsage 80 on 4 CPUs gives a
        /// threshold of 320. Usage 300 with 2 startups scores 300 + 33554432 = 33554732. Usage 400
        /// with 1 startup scores 4294967296 + 102400 + 1 = 4295069697.
        /// </summary>
        protected override double GetCandidateScore(Candidate candidate)
        {
            double usage = candidate.CpuUsage;
            if (candidate.CpuUsage > MaxUsage * SourceHost.CpuCount)
            {
                usage = 4294967296L + (candidate.CpuUsage << 8) + candidate.StartupHosts.Count;
            }
            else
            {
                usage += 16777216L * candidate.StartupHosts.Count;
            }
            return usage;
        }

        /// <summary>
        /// The base notification is sent first. The load-balance warning is added only when the
        /// TargetIsNotFound flag is set.
        /// </summary>
        protected override void SendNotifyForEmptyResult()
        {
            base.SendNotifyForEmptyResult();
            if ((Flags & StrategyFlags.TargetIsNotFound) == StrategyFlags.TargetIsNotFound)
            {
                NotifyMessageAndEvent(EventHistoryLevel.None, PlacementEventId.LoadBalance_Warning,
                    ActionSequence.Resource.VMPlacement_TargetHostIsNotFound);
            }
        }
    }

    /// <summary>
    /// 電源操作の戦略を表す抽象クラスです。
    /// </summary>
    /// <typeparam name="T">読み込み専用のエンジンを表す型。<see cref="IEngine_PowerControl"/>型</typeparam>
    internal abstract class Strategy_PowerControl<T>
        : Strategy_ImmediateVMPlacement<T>
        where T : IEngine_PowerControl
    {
        /// <summary>
        /// Becomes true once any added balance policy enables resource usage, and nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool hostResourceUsage;

        /// <summary>
        /// Final target list returned by GetTargetVMs. Plain VMs go in immediately, while eq groups
        /// and ne VMs are appended later when GetTargetVMs converts them.
        /// </summary>
        private List<VirtualMachinePerformance> targetVMs
            = new List<VirtualMachinePerformance>();
        /// <summary>
        /// Candidate hosts per VM, keyed by MachineId. Adding the same VM again replaces its
        /// earlier list.
        /// </summary>
        private Dictionary<Guid, List<HostMachinePerformance>> vmToCandidateHosts
            = new Dictionary<Guid, List<HostMachinePerformance>>();
        /// <summary>
        /// Balance policy per VM MachineId, read back by GetBalancePolicy.
        /// </summary>
        private Dictionary<Guid, BalancePolicy> vmToBalancePolicy
            = new Dictionary<Guid, BalancePolicy>();
        /// <summary>
        /// Eq-group VMs waiting to be merged into one combined target in GetTargetVMs.
        /// </summary>
        private List<VirtualMachinePerformance> eqGroups
            = new List<VirtualMachinePerformance>();
        /// <summary>
        /// VMs with an NeGroup, waiting for their group members to be resolved in GetTargetVMs.
        /// </summary>
        private List<VirtualMachinePerformance> neVMs
            = new List<VirtualMachinePerformance>();

        /// <summary>
        /// Disables retrieval of existing VM placement and limits performance data to hosts.
        /// </summary>
        public Strategy_PowerControl()
        {
            RetrieveVMPlacement = false;
            base.MachinePerfScope = MachinePerfScope.Host;
        }

        protected override bool HostResourceUsage
        {
            get { return hostResourceUsage; }
        }

        /// <summary>
        /// Registers every candidate host as a destination and records their performance objects
        /// under the VM's MachineId together with the policy. An eq group registers each member
        /// through AddVM and queues the group itself. Other VMs are registered directly and are
        /// either queued as ne VMs or added to targetVMs at once.
        /// </summary>
        public void AddTargetVMAndCandidateHosts(VirtualMachinePerformance vm,
            ICollection<Machine> candidateHosts, BalancePolicy balancePolicy)
        {
            List<HostMachinePerformance> candidateHostPerfs
                = new List<HostMachinePerformance>();
            foreach (Machine host in candidateHosts)
            {
                base.AddDestinationHost(host);
                candidateHostPerfs.Add(GetHost(host));
            }
            vmToCandidateHosts[vm.MachineId] = candidateHostPerfs;
            vmToBalancePolicy[vm.MachineId] = balancePolicy;
            if (balancePolicy.EnabledResourceUsage)
            {
                hostResourceUsage = true;
            }
            if (vm.IsEqGroup)
            {
                vm.EqGroup.ForEach(AddVM);
                eqGroups.Add(vm);
            }
            else
            {
                AddVM(vm);
                if (vm.NeGroup != null) neVMs.Add(vm);
                else targetVMs.Add(GetVM(vm.Machine));
            }
        }

        /// <summary>
        /// Conversion runs only while something is queued, and both queues are cleared afterwards.
        /// Later calls therefore add nothing twice and return the same targetVMs list.
        /// </summary>
        protected override List<VirtualMachinePerformance> GetTargetVMs()
        {
            if (eqGroups.Count > 0 || neVMs.Count > 0)
            {
                foreach (VirtualMachinePerformance eqGroup in eqGroups)
                {
                    List<VirtualMachinePerformance> eqVMs
                        = new List<VirtualMachinePerformance>();
                    foreach (VirtualMachinePerformance eq in eqGroup.EqGroup)
                        eqVMs.Add(GetVM(eq.Machine));
                    // The combined VM is built from the members' registered performance objects.
                    // It takes the group's MachineId as its identifier, which is the key under
                    // which the group's candidate hosts and policy were stored.
                    VirtualMachinePerformance vm = new VirtualMachinePerformance(eqVMs);
                    vm.Machine.Identifier = eqGroup.MachineId;
                    targetVMs.Add(vm);
                }
                eqGroups.Clear();

                // Members not registered in this strategy are kept here by MachineId, so one
                // unregistered VM named in several ne groups becomes a single shared object.
                Dictionary<Guid, VirtualMachinePerformance> neVMDic
                    = new Dictionary<Guid, VirtualMachinePerformance>();
                foreach (VirtualMachinePerformance neGroup in neVMs)
                {
                    VirtualMachinePerformance vm = GetVM(neGroup.Machine);
                    // The registered VM's NeGroup is replaced by a new list of resolved
                    // performance objects. This changes that object in place.
                    vm.NeGroup = new List<VirtualMachinePerformance>();
                    foreach (VirtualMachinePerformance ne in neGroup.NeGroup)
                    {
                        VirtualMachinePerformance neVM = GetVM(ne.Machine);
                        if (neVM != null)
                            vm.NeGroup.Add(neVM);
                        else if (neVMDic.TryGetValue(ne.MachineId, out neVM))
                            vm.NeGroup.Add(neVM);
                        else
                        {
                            // An unregistered member's simulated parent is re-pointed to this
                            // strategy's own host performance object for the same machine.
                            if (ne.SimulatedParent != null)
                                ne.SimulatedParent = GetHost(ne.SimulatedParent.Machine);

                            neVMDic[ne.MachineId] = ne;
                            vm.NeGroup.Add(ne);
                        }
                    }
                    targetVMs.Add(vm);
                }
                neVMs.Clear();
            }
            return targetVMs;
        }

        /// <summary>
        /// A VM that was never added gets a new empty list, so it has no destination candidates.
        /// </summary>
        protected override List<HostMachinePerformance> GetTargetDestinationCandidates(
            VirtualMachinePerformance vm)
        {
            List<HostMachinePerformance> hosts;
            if (vmToCandidateHosts.TryGetValue(vm.MachineId, out hosts) == false)
                return new List<HostMachinePerformance>();
            return hosts;
        }

        /// <summary>
        /// VMs added without a policy, or never added, fall back to BalancePolicy.Default.
        /// </summary>
        public override BalancePolicy GetBalancePolicy(Machine vm)
        {
            BalancePolicy balancePolicy;
            if (vmToBalancePolicy.TryGetValue(vm.Identifier, out balancePolicy) == false)
                return BalancePolicy.Default;
            return balancePolicy;
        }

        /// <summary>
        /// Inside one transaction, first registers every VM child of every known host. Then it
        /// fills in missing memory size (zero or less) and disk locations for all VM performance
        /// entries. The second loop needs the first, because it also covers the VMs the first loop
        /// just added.
        /// </summary>
        protected override void PreAdditionalSearch()
        {

            using (MyTransaction transaction = MyTransaction.Begin())
            {
                // ホストに所属するVMを取得
                foreach (HostMachinePerformance hostPerf in hostPerfs.Values)
                {
                    foreach (Machine vm in transaction.GetChildren(hostPerf.Manager))
                    {
                        EngineLogger.Trace1.Log("{0} : {1}", hostPerf.Name, vm.Name);
                        AddVM(vm, hostPerf);
                    }
                }

                // shutdown時に必要なデータを取得
                foreach (VirtualMachinePerformance vmPerf in vmPerfs.Values)
                {
                    if (vmPerf.MemorySize <= 0)
                        vmPerf.MemorySize = transaction.GetMemorySize(vmPerf.Machine);
                    if (vmPerf.DiskLocations == null)
                        vmPerf.DiskLocations = transaction.GetDiskLocations(vmPerf.Machine);
                }
            }
        }
    }

    /// <summary>
    /// Startup uses the power-control behaviour unchanged.
    /// </summary>
    internal class Strategy_Startup : Strategy_PowerControl<IEngine_PowerControl>
    {

    }

    /// <summary>
    /// Reboot strategy that treats VMs with no placement solution as shut down, so their capacity
    /// is freed for the other VMs.
    /// </summary>
    internal class Strategy_Reboot
        : Strategy_PowerControl<IEngine_PowerControl>
    {
        /// <summary>
        /// Turns off the base behaviour of requiring dependencies first, which the power-control
        /// base otherwise inherits.
        /// </summary>
        protected override bool DependencyRequiredFirst { get { return false; } }

        /// <summary>
        /// VM dependencies follow reboot rules, while host dependencies still follow startup rules.
        /// </summary>
        protected override DependencyManager NewDependencyManager()
        {
            return new DependencyManager_Reboot();
        }

        protected override DependencyManager NewDependencyManagerHost()
        {
            return new DependencyManager_Startup();
        }

        private List<VirtualMachinePerformance> shutdownVMs
             = new List<VirtualMachinePerformance>();

        /// <summary>
        /// Runs after the base has loaded all VMs. Eq groups are skipped, so only single VMs are
        /// simulated as shut down.
        /// </summary>
        protected override void PreAdditionalSearch()
        {
            base.PreAdditionalSearch();
            foreach (VirtualMachinePerformance vm in NoSolutionVMs)
            {
                if (vm.IsEqGroup) continue;
                SimulateShutdown(vm);
            }
        }

        /// <summary>
        /// Only a VM active on the CMDB gives its capacity back to the parent's estimated cost.
        /// Example: a parent cost of 500 minus a capacity of 120 becomes 380. The VM is then marked
        /// powered off with its OS not ready, its diff is reset, and it is recorded.
        /// </summary>
        private void SimulateShutdown(VirtualMachinePerformance vm)
        {
            if (vm.IsActiveOnCmdb)
                vm.Parent.EstimatedCost -= vm.Capacity;
            vm.Machine.OperatingSystemStatus = OperatingSystemStatus.NotReady;
            vm.Machine.PowerStatus = PowerStatus.Off;
            vm.Machine.ResetDiff();
            shutdownVMs.Add(vm);
        }

        /// <summary>
        /// Returns the live list, so callers see every VM that SimulateShutdown records.
        /// </summary>
        public List<VirtualMachinePerformance> ShutdownVMs
        {
            get { return shutdownVMs; }
        }
    }

    /// <summary>
    /// 電源オフの戦略を表すクラスです。
    /// </summary>
    internal class Strategy_PowerSave
        : Strategy_VMPlacement<IEngine_PowerSave>
    {
        /// <summary>
        /// Registry key for the ratio applied to the additional-host score in OutputResult.
        /// </summary>
        private const string keyAdditionalScoreRatio = "PowerSave_AdditionalScoreRatio";
        /// <summary>
        /// Registry key for the lower bound on that score.
        /// </summary>
        private const string keyAdditionalScoreMin = "PowerSave_AdditionalScoreMin";

        /// <summary>
        /// Defaults used when the registry has no usable value.
        /// </summary>
        private double additionalScoreRatio = 1.5;
        private int additionalScoreMin = 8;

        /// <summary>
        /// Read from the registry on every access, with the default passed as a string fallback.
        /// Unparsable text falls back to 1.5, and so does a negative value. Zero and positive
        /// values are returned as read.
        /// </summary>
        private double AdditionalScoreRatio
        {
            get
            {
                double value;
                string str = EngineRegistry.GetValue(
                    keyAdditionalScoreRatio, "" + additionalScoreRatio);
                try { value = double.Parse(str); }
                catch { value = additionalScoreRatio; }
                if (!(value < 0)) return value;
                return additionalScoreRatio;
            }
        }

        /// <summary>
        /// Adds the power-save score and the reserved-resource term directly, without negation.
        /// </summary>
        protected override double GetScore(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            return PowerSaveScore(vm, host)
                + ReservedResourceScore(vm, host, 4294967296.0);
        }

        /// <summary>
        /// The source is done when no target VM in TargetVMBase is still unmoved, meaning the host
        /// could be emptied.
        /// </summary>
        protected override bool SourceIsOK(HostMachinePerformance host)
        {
            return (!TargetVMBase.Exists(
                (VirtualMachinePerformance vmPerf) => { return IsTarget(vmPerf) && vmPerf.IsNotMoved; }));
        }

        /// <summary>
        /// The reserved CPU and reserved memory checks always apply here. UseMemoryCheck gates only
        /// the memory-usage check.
        /// </summary>
        protected override bool DestinationIsOK(HostMachinePerformance host)
        {
            return ((!host.IsCapacityOver() &&
                     !host.IsUsageOver(MaxUsage)) &&
                    (!UseMemoryCheck ||
                     !host.IsMemoryUsageOver()) &&
                    !host.IsReservedCpuMHzOver() &&
                    !host.IsReservedMemorySizeOver());
        }

        /// <summary>
        /// Left empty, so a power-save search never starts hosts.
        /// </summary>
        protected override void SearchWithStartup(int num)
        {
            /* 電源オフでは起動して最適化しません */
            /* 有効な候補がない場合は、すでに安定しているとみなす仕様 */
        }

        /// <summary>
        /// Compares the cost of emptying the source with the cheapest alternative host. Example: an
        /// alternative needs 3 VMs moved, so ceiling(1.5 × 3) = 5, and the minimum of 8 raises it
        /// to 8. A source with 10 target VMs then gives 8 &lt; 10, and the result is marked low
        /// priority and output without the base result. With no alternative the value stays at
        /// Int32.MaxValue after clamping, so the base output runs.
        /// </summary>
        protected override void OutputResult()
        {
            int additional = SearchAdditionalHost();

            if (Candidates.Count > 0)
            {
                double ratio = AdditionalScoreRatio;
                int min = EngineRegistry.GetValue(
                    keyAdditionalScoreMin, additionalScoreMin);
                double dtmp = Math.Ceiling(ratio * additional);
                additional = dtmp > Int32.MaxValue ? Int32.MaxValue : (int)dtmp;
                additional = additional < min ? min : additional;

                StrategyBase.Trace1.Log("candidate score={0}, additional score={1}(ratio={2})"
                    , TargetVMBase.Count, additional, ratio);

                if (additional < TargetVMBase.Count)
                {
                    Engine.RecommendationState |= RecommendationState.LowPriority;
                    NotifyMessage(EventHistoryLevel.Info,
                        ActionSequence.Resource.PowerSave_DetectLowPriority,
                        SourceHost.Name);
                    ResetPerfs();
                    Output();
                    return;
                }
            }
            base.OutputResult();
        }


        /// <summary>
        /// Returns the smallest number of active VMs on any lightly loaded destination whose VMs
        /// could all be moved over shared storage, or Int32.MaxValue when none qualifies or there
        /// are no candidates.
        /// </summary>
        private int SearchAdditionalHost()
        {
            int additional = Int32.MaxValue;

            if (Candidates.Count == 0)
                return additional;

            int numOfZeroVM = 0;

            ResetPerfs();

            foreach (var hostPerf in AllHost(
                (HostMachinePerformance perf) =>
                {
                    return IsDestination(perf);
                }))
            {
                // Hosts above MinUsage are skipped.
                if (hostPerf.NormalizedUsage > MinUsage) continue;

                List<VirtualMachinePerformance> targetHostActiveVMs
                    = (hostPerf.Children != null) ?
                      hostPerf.Children.FindAll(
                        (VirtualMachinePerformance vmPerf) => { return vmPerf.IsActive; })
                      : new List<VirtualMachinePerformance>();
                int vmLength = targetHostActiveVMs.Count;

                // Empty hosts count as reserve hosts up to NumReserveMachines. An empty host
                // beyond that falls into the next branch, and with no active VMs it sets the
                // result to 0. Example: with a reserve of 1, a second empty host yields 0.
                if (vmLength == 0 && numOfZeroVM < Engine.NumReserveMachines)
                    numOfZeroVM++;
                else if (!hostPerf.Children.Exists(
                    (VirtualMachinePerformance vmPerf) =>
                    {
                        return vmPerf.IsActive &&
                            (!IsTarget(vmPerf) ||
                             this.RestrictionManager.IsRestricted(vmPerf.Machine) ||
                             this.RestrictionManager.HasEq(vmPerf.Machine));
                    }))
                {
                    // Becomes true as soon as any active VM lacks shared storage, which rules this
                    // host out. With no active VMs it stays false.
                    bool notShared = false;
                    foreach (VirtualMachinePerformance targetHostActiveVM in targetHostActiveVMs)
                    {
                        if (HasSharedStorage(targetHostActiveVM))
                        {
                            continue;
                        }
                        else
                        {
                            notShared = true;
                            break;
                        }
                    }
                    StrategyBase.Trace5.Log("host={0} best={1} vmNum={2} not_shared={3}",
                        hostPerf.Name, additional, vmLength, notShared);
                    if (additional > vmLength && notShared == false)
                        additional = vmLength;
                }
            }
            return additional;
        }

        /// <summary>
        /// Each failed check sets its own RecommendationState flag and notification, and checking
        /// continues, so several flags can build up. Only the capacity check returns at once, which
        /// skips the checks after it. AllowShutdown does not stop early but makes the result false.
        /// </summary>
        protected override bool ValidateForSearch()
        {
            if (!SourceHost.AllowShutdown)
            {
                StrategyBase.Trace1.Log("the powersave is not allowed for host({0}).",
                    SourceHost.Name);
                Engine.RecommendationState |= RecommendationState.NotAllowed;
                NotifyMessageAndEvent(EventHistoryLevel.Info,
                    PlacementEventId.PowerSave_Info,
                    ActionSequence.Resource.PowerSave_NotAllowedShutdown,
                    SourceHost.Machine.Name);
            }

            if (!CheckFreeCapacity())
            {
                StrategyBase.Trace1.Log("not enough capacity on all hosts.");
                Engine.RecommendationState |= RecommendationState.Capacity;
                NotifyMessage(EventHistoryLevel.Info,
                    ActionSequence.Resource.PowerSave_NotEnoughCapacity);
                return false;
            }

            bool hasUnmanaged, hasHold, hasHardRestriction;
            CheckChildren(out hasUnmanaged, out hasHold, out hasHardRestriction);
            if (hasUnmanaged)
            {
                StrategyBase.Trace1.Log("Unmanaged vm is detected on host({0}).",
                    SourceHost.Name);
                Engine.RecommendationState |= RecommendationState.Unmanaged;
                NotifyMessage(EventHistoryLevel.Info,
                    ActionSequence.Resource.PowerSave_DetectUnmanaged,
                    SourceHost.Name);
            }
            if (hasHold)
            {
                StrategyBase.Trace1.Log("vm with hold-restriction is detected on host({0})."
                    , SourceHost.Name);
                Engine.RecommendationState |= RecommendationState.Hold;
                NotifyMessage(EventHistoryLevel.Info,
                    ActionSequence.Resource.PowerSave_DetectHoldRestriction,
                    SourceHost.Name);
            }
            if (hasHardRestriction)
            {
                StrategyBase.Trace1.Log("vm with complex-restrictions is detected on host({0}).",
                    SourceHost.Name);
                Engine.RecommendationState |= RecommendationState.ComplexRestriction;
                NotifyMessage(EventHistoryLevel.Info,
                    ActionSequence.Resource.PowerSave_DetectComplexRestriction,
                    SourceHost.Name);
            }

            HostMachinePerformance hostPerf = DetectHighLoadDestination();
            if (hostPerf != null)
            {
                StrategyBase.Trace1.Log("the host({0}) has high-load state."
                    , hostPerf.Name);
                Engine.RecommendationState |= RecommendationState.HighLoad;
                NotifyMessage(EventHistoryLevel.Info,
                    ActionSequence.Resource.PowerSave_DetectHighLoadMember,
                    hostPerf.Name);
            }

            return (SourceHost.AllowShutdown && !hasUnmanaged &&
                !hasHold && !hasHardRestriction && hostPerf == null);
        }

        /// <summary>
        /// Returns the first destination over MaxUsage in AllHost order, or null when none is.
        /// </summary>
        private HostMachinePerformance DetectHighLoadDestination()
        {
            foreach (HostMachinePerformance hostPerf in AllHost(
                (HostMachinePerformance perf) => { return IsDestination(perf); }))
            {
                if (hostPerf.NormalizedUsage > MaxUsage) return hostPerf;
            }
            return null;
        }

        /// <summary>
        /// Compares the active cost of all VMs with the total destination capacity minus the
        /// smallest capacities of up to NumReserveMachines destinations that have no children.
        /// Example: destinations total 400, empty hosts have capacities 50, 80 and 100, and the
        /// reserve is 2. That leaves 400 - 130 = 270, which is enough for a cost of 250.
        /// </summary>
        private bool CheckFreeCapacity()
        {
            // totalCostを求める
            int totalCost = 0;
            AllVM().ForEach((VirtualMachinePerformance vmPerf) => { totalCost += vmPerf.ActiveCost; });
            // 全ホストの総容量を求める（減算後）
            int totalCapacity = 0;
            List<HostMachinePerformance> targetMachines
                = AllHost((HostMachinePerformance hostPerf) => { return IsDestination(hostPerf); });
            foreach (HostMachinePerformance hostPerf in targetMachines)
                totalCapacity += hostPerf.Capacity;

            if (Engine.NumReserveMachines > 0)
            {
                List<int> freeHostCapacities = new List<int>();
                foreach (HostMachinePerformance hostPerf in targetMachines)
                    if (hostPerf.Children.Count == 0)
                        freeHostCapacities.Add(hostPerf.Capacity);
                // The sort is ascending, so the smallest empty hosts are the ones set aside as
                // reserve.
                freeHostCapacities.Sort();
                int nc = 0;
                foreach (int capacity in freeHostCapacities)
                {
                    if (++nc > Engine.NumReserveMachines) break;
                    totalCapacity -= capacity;
                }
            }

            return (totalCapacity >= totalCost);
        }

        /// <summary>
        /// True if the VM's storage is shared with the source or with any destination other than
        /// its current parent.
        /// </summary>
        private bool HasSharedStorage(VirtualMachinePerformance vmPerf)
        {
            if (IsOnSharedDatastore(vmPerf, SourceHost)) return true;
            foreach (HostMachinePerformance hostPerf in AllHost(
                (HostMachinePerformance perf) => { return IsDestination(perf); }))
            {
                if (hostPerf.MachineId == vmPerf.Parent.MachineId) continue;
                if (IsOnSharedDatastore(vmPerf, hostPerf)) return true;
            }
            return false;
        }

        /// <summary>
        /// Looks only at active children of the source. A hard restriction needs both an eq
        /// relation and a restriction on the same VM.
        /// </summary>
        private void CheckChildren(out bool hasUnmanaged, out bool hasHold, out bool hasHardRestriction)
        {
            hasUnmanaged = false;
            hasHold = false;
            hasHardRestriction = false;
            foreach (VirtualMachinePerformance vmPerf in SourceHost.Children)
            {
                if (vmPerf.IsNotActive) continue;
                if (!hasUnmanaged && vmPerf.IsNotManaged) hasUnmanaged = true;
                if (!hasHold && RestrictionManager.HasHold(vmPerf.Machine)) hasHold = true;
                if (!hasHardRestriction && RestrictionManager.HasEq(vmPerf.Machine)
                      && RestrictionManager.IsRestricted(vmPerf.Machine))
                    hasHardRestriction = true;
            }
        }

        /// <summary>
        /// The score is the number of VMs in TargetVM that are still not moved.
        /// </summary>
        protected override double GetCandidateScore(Candidate candidate)
        {
            List<VirtualMachinePerformance> movedVMs =
                TargetVM.FindAll((VirtualMachinePerformance vmPerf) => { return vmPerf.IsNotMoved; });

            return movedVMs.Count;
        }

        /// <summary>
        /// Only the outermost level (depth 0) reports that no target was found and sets the
        /// Capacity flag.
        /// </summary>
        protected override void ConfirmIncompleteOutput(int depth)
        {
            StrategyBase.Trace5.Log("called: depth={0}", depth);
            if (depth == 0)
            {
                NotifyMessageAndEvent(EventHistoryLevel.Info,
                    PlacementEventId.PowerSave_Info,
                    ActionSequence.Resource.VMPlacement_TargetHostIsNotFound);
                Engine.RecommendationState |= RecommendationState.Capacity;
            }
        }
    }

    /// <summary>
    /// VMの構成の戦略を表すクラスです。
    /// </summary>
    internal class Strategy_Reconfigure : Strategy_Create<IEngine_Reconfigure>
    {
        /// <summary>
        /// Host set by AddHost and used throughout Search, so AddHost must be called before Search.
        /// </summary>
        private HostMachinePerformance targetHost;
        /// <summary>
        /// Stays null until Search gets past the storage check. Until then the Get*Datastores and
        /// GetBestStorages methods return empty lists.
        /// </summary>
        private SubStrategy_Create substrategy;
        /// <summary>
        /// Set by CheckCandidateStorages and then by CheckResult, and holds the last failure
        /// message from Search.
        /// </summary>
        private string error;
        private ZenvoNor.Model.MachineProfile vmProfile;
        private DiskPartition systemDiskLocation;

        public Strategy_Reconfigure()
        {
            MachinePerfScope = MachinePerfScope.None;
        }

        public string Error
        {
            get { return error; }
        }

        public override ZenvoNor.Model.MachineProfile VMProfile
        {
            get { return vmProfile; }
            set { vmProfile = value; }
        }

        public DiskPartition SystemDiskLocation
        {
            get { return systemDiskLocation; }
            set { systemDiskLocation = value; }
        }

        public void AddHost(ZenvoNor.Model.Machine host,
                            ZenvoNor.Provider.ResourcePoolSummary resourcePool)
        {
            AddCandidate(host, resourcePool);
            targetHost = GetHost(host);
        }

        public void AddStorageProfilesToCreate(
            List<ZenvoNor.Model.StorageProfile> profiles)
        {
            AddVirtualDiskProfiles(profiles);
        }

        public List<StoragePerformance> GetBestStorages()
        {
            if (substrategy == null)
                return new List<StoragePerformance>();
            return substrategy.GetBestStorages(targetHost);
        }

        /// <summary>
        /// 容量超過データストアの一覧を取得します。
        /// </summary>
        /// <returns>データストアの性能のリスト。<see cref="StoragePerformance">List&lt;StoragePerformance&gt;</see>型</returns>
        public List<StoragePerformance> GetCapacityOverDatastores()
        {
            if (substrategy == null)
                return new List<StoragePerformance>();
            return substrategy.GetCapacityOverDatastores(targetHost);
        }

        /// <summary>
        /// 全使用率超過データストアの一覧を取得します。
        /// </summary>
        /// <returns>データストアの性能のリスト。<see cref="StoragePerformance">List&lt;StoragePerformance&gt;</see>型</returns>
        public List<StoragePerformance> GetUsageOverDatastores()
        {
            if (substrategy == null)
                return new List<StoragePerformance>();
            return substrategy.GetUsageOverDatastores(targetHost);
        }

        /// <summary>
        /// Candidate storages are checked before taking the lock. Estimation, checking and
        /// reservation run under the StorageReservation.Instance lock, so other code locking that
        /// instance cannot reserve in between. Every path that does not throw ends in Output.
        /// </summary>
        public override void Search()
        {
            StrategyBase.Trace1.Log("called");

            if (!CheckCandidateStorages(targetHost, out error))
            {
                Output();
                return;
            }

            lock (StorageReservation.Instance)
            {
                InitForEstimation(targetHost);

                substrategy = SubStrategy();
                // The system disk location is resolved to a storage performance object before the
                // host is added to the substrategy.
                substrategy.SystemDiskLocation = GetStorage(systemDiskLocation);
                substrategy.AddCandidate(targetHost);
                // Adding the host must leave the substrategy with at least one candidate host.
                // Otherwise Search throws instead of producing output.
                if (substrategy.CandidateHosts.Count <= 0)
                    throw new ActionSequence.FailOperationException("internal error");

                if (!substrategy.CheckResult(targetHost, out error))
                {
                    Output();
                    return;
                }

                // 論理的なリソース使用量の更新を行います。
                ReserveResources(targetHost, substrategy);
            }

            Output();
        }

        /// <summary>
        /// Fails at the first virtual disk profile that has no candidate storage on the host,
        /// naming the host and that profile's candidate string. With no profiles at all, it returns
        /// true with a null message.
        /// </summary>
        private bool CheckCandidateStorages(HostMachinePerformance host, out string errorMessage)
        {
            foreach (VirtualDiskProfile profile in VirtualDiskProfiles.All)
            {
                if (Cmdb.GetCandidateStorages(host, profile).Count <= 0)
                {
                    StrategyBase.Trace1.Log("{0} : no candidate storages", host.Name);
                    errorMessage = String.Format(ZenvoNor.ActionSequence.Resource.Create_Detail_NotFoundCandidateStorages,
                        host.Name, profile.CandidateStorageString);
                    return false;
                }
            }            
            errorMessage = null;
            return true;
        }
    }
}
