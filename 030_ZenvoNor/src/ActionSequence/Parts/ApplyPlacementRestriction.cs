/*
 * Builds a workflow that moves virtual machines so their placement restrictions hold, for a VM
 * server group or a single VM server. SetupEngine loads the hosts, gives each to the engine as a
 * source, and marks which are targets and which are destinations; GetWorkflow then runs the
 * search. While the hosts load, a CPU range is remembered for each host's running group.
 * PostSearch then checks each VM left without a solution, judging it by its Eq group, its Ne group
 * or on its own. Any failure is stored in Exception, which stops ValidateWorkflow from reporting
 * success.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;
using Machine = ZenvoNor.Model.Machine;
using ServerDefinition = ZenvoNor.Model.ServerDefinition;
using ServerGroup = ZenvoNor.Model.ServerGroup;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// VM再配置作業パーツクラス
    /// </summary>
    [Accessible]
    public class ApplyPlacementRestriction : ExecuteWorkflowParts
    {
        /// <summary>
        /// Either parameter may be omitted, but not both. When both are set, the host decides which
        /// hosts are loaded.
        /// </summary>
        public const String keyTargetGroup = "TargetVMServerGroup";
        public const String keyTargetHost = "TargetVMServer";

        /// <summary>
        /// Bit 0 of this registry value sets the engine's EnabledAdditional flag. The default 1
        /// turns it on.
        /// </summary>
        const string registryKeyPolicy = "ApplyRestrictionPolicy";
        const int defaultPolicy = 1;

        private ServerGroup valueTargetGroup;
        private ServerDefinition valueTargetHost;

        /// <summary>
        /// Machine of valueTargetHost, resolved during validation. A null value makes every loaded
        /// host a target.
        /// </summary>
        private Machine targetHost;
        private IEngine_ApplyRestriction engine;
        private bool enabledAdditional = true;
        /// <summary>
        /// Maps host ids to the CPU range of their running group. It is filled while the hosts
        /// load, and hosts sharing a running group share one range object.
        /// </summary>
        private Dictionary<Guid, TargetCpuRange> hostToCpuRange = new Dictionary<Guid, TargetCpuRange>();

        public ApplyPlacementRestriction()
        {
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetGroup, typeof(ServerGroup)));
            ParamKeyList.Add(new KeyValuePair<string, Type>(keyTargetHost, typeof(ServerDefinition)));

            PartsDescription = Resource.PartsDescription_ApplyRestriction;
        }

        /// <summary>
        /// パーツパラメータ検証
        /// </summary>
        protected sealed override void ValidatePartsParams()
        {
            Object obj;
            if (PartsParams.TryGetValue(ApplyPlacementRestriction.keyTargetGroup, out obj))
            {
                this.valueTargetGroup = obj as ServerGroup;
            }
            if (PartsParams.TryGetValue(ApplyPlacementRestriction.keyTargetHost, out obj))
            {
                this.valueTargetHost = obj as ServerDefinition;
            }

            // Without a host, the group alone is enough and no machine lookup is needed.
            if (valueTargetHost == null)
            {
                if (valueTargetGroup == null)
                {
                    ThrowArgumentException(String.Format("{0}/{1}", keyTargetGroup, keyTargetHost));
                }
                return;
            }

            using (MyTransaction txn = MyTransaction.Begin())
            {
                targetHost = txn.GetMachine(valueTargetHost);
            }
            // A host definition with no assigned machine fails the part here instead of producing
            // an empty search.
            if (targetHost == null)
            {
                // 制御対象の仮想マシンが割り当てられていない。
                ThrowFailOperationException(String.Format(Resource.ApplyRestriction_TargetHostIsNotAssigned, valueTargetHost.HostName));
            }
        }

        /// <summary>
        /// 配置ワークフロー作成
        /// </summary>
        protected sealed override Workflow GetWorkflow()
        {
            Trace.Log("called");
            SetupEngine();

            if (IsCanceled)
            {
                ThrowCancelException();
            }

            try
            {
                // PostSearch runs in finally so unplaced VMs are checked even when the search
                // throws. It catches its own exceptions, so an exception from the search still
                // propagates.
                return engine.ImFeelingLucky();
            }
            finally
            {
                PostSearch();
            }
        }

        private void PostSearch()
        {
            try
            {
                // Nothing needs checking when the engine found a place for every VM.
                if (engine.NoSolutionVMs.Count <= 0)
                {
                    return;
                }

                bool hasError = false;
                foreach (VirtualMachinePerformance vm in engine.NoSolutionVMs)
                {
                    if (!IsAcceptable(vm))
                    {
                        NotifyAndLog(EventHistoryLevel.None, Resource.ApplyRestriction_NoSolution_VM, vm.Name);
                        hasError = true;
                    }
                }

                if (!hasError)
                {
                    return;
                }
                // Thrown only to be caught below and kept in Exception, so no exception leaves
                // this method.
                throw new FailOperationException(Resource.ApplyRestriction_NoSolution_SomeVMs);
            }
            catch (Exception ex)
            {
                Exception = ex;
            }
        }

        private bool IsAcceptable(VirtualMachinePerformance vm)
        {
            // A VM in an Eq group is judged together with its whole group. Otherwise, a non-empty
            // Ne group means it is also checked against its Ne peers; failing both, it is judged
            // alone.
            bool _located = vm.IsEqGroup ? IsAcceptableEq(vm) : (vm.NeGroup != null && vm.NeGroup.Count > 0) ? IsAcceptableNe(vm) : IsAcceptableVM(vm);
            Trace.Log("{0} : acceptable={1}", vm.Name, _located);
            return _located;
        }

        /// <summary>
        /// A VM without a solution is still acceptable if it may stay where it is. That requires
        /// its current host to be a destination, its restriction manager to allow it there, and
        /// both IsActive and IsActiveOnCmdb to hold.
        /// </summary>
        private bool IsAcceptableVM(VirtualMachinePerformance vm)
        {
            return vm.Parent.IsDestination
                && engine.RestrictionManagers.GetManager(vm).CanMove(vm.Machine, vm.Parent.Machine)
                && vm.IsActive && vm.IsActiveOnCmdb;
        }

        /// <summary>
        /// An Eq group is acceptable only when it sits on one host, that host is a destination, the
        /// restriction manager allows the primary machine there, and every member passes both
        /// activity checks. A group spread over several hosts is always rejected.
        /// </summary>
        private bool IsAcceptableEq(VirtualMachinePerformance eq)
        {
            if (eq.HasMultipleParents)
            {
                return false;
            }
            if (!eq.Parent.IsDestination)
            {
                return false;
            }
            if (!engine.RestrictionManagers.GetManager(eq).CanMove(eq.PrimaryMachine, eq.Parent.Machine))
            {
                return false;
            }
            foreach (VirtualMachinePerformance peq in eq.EqGroup)
            {
                if (!peq.IsActive || !peq.IsActiveOnCmdb)
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsAcceptableNe(VirtualMachinePerformance ne)
        {
            // An Ne VM must first pass every single-VM condition before its peers are compared.
            if (!IsAcceptableVM(ne))
            {
                return false;
            }
            foreach (VirtualMachinePerformance pne in ne.NeGroup)
            {
                if (pne.IsSelected)
                {
                    // シミュレーション上の配置先が、Ne ペアと同じにはならないことのみ確認する。
                    if (ne.Parent == pne.SimulatedParent)
                    {
                        return false;
                    }
                }
                // 物理配置先が、Ne ペアと同じにならないことを確認する。
                else if (ne.Parent == pne.Parent)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ワークフロー検証
        /// </summary>
        /// <param name="workflow">ワークフロー</param>
        protected sealed override void ValidateWorkflow(Workflow workflow)
        {
            // A null or empty workflow means nothing had to move. A stored exception means an
            // earlier step has already failed, so no success is reported.
            if (workflow != null && workflow.IsNotEmpty)
            {
                return;
            }

            if (this.Exception != null)
            {
                return;
            }

            if (this.valueTargetHost != null)
            {
                NotifyAndLog(EventHistoryLevel.Success, Resource.ApplyRestriction_TargetHostIsAlreadyOK,
                        valueTargetHost.HostName);
                return;
            }

            if (this.valueTargetGroup != null)
            {
                NotifyAndLog(EventHistoryLevel.Success, Resource.ApplyRestriction_TargetGroupIsAlreadyOK,
                          valueTargetGroup.Name);
                return;
            }
        }

        private void SetupEngine()
        {
            enabledAdditional = (EngineRegistry.GetValue<int>(registryKeyPolicy, defaultPolicy) & 1) == 1;
            Trace.Log("additional={0}", enabledAdditional);

            this.engine = EngineFactory.ApplyRestriction();
            this.engine.EnabledAdditional = enabledAdditional;
            SetReportingEvent(engine);

            // Every loaded host is a source. When a target host is given, these are all the hosts
            // of its running group, and only that one host is a target.
            foreach (Machine host in GetHosts())
            {
                engine.AddSource(host);

                bool target = IsTarget(host);
                if (target)
                {
                    engine.AddTarget(host);
                }

                // A host may receive VMs only when all of these hold: it is managed, it is in a
                // valid state, it is not reserved unless registered as starting, it is not faulted
                // unless UseFaultedHost allows it, and it is not restrained from powering on VMs.
                bool destination =
                     IsManaged(host)
                  && !IsInvalidState(host)
                  && (!IsReserved(host) || IsStarting(host))
                  && (!IsFaulted(host) || UseFaultedHost)
                  && !RestrainedVmPowerOn(host)
                  ;
                if (destination)
                {
                    engine.AddDestination(host);
                }

                Trace.Log("{0} : target={1}, destination={2} : managed={3}, maintenance={4}, locked={5}(starting={6}), fault={7}(useFaultHost={8}), restrained={9}",
                    host.Name,
                    target, destination,
                    IsManaged(host),
                    IsInvalidState(host),
                    IsReserved(host), IsStarting(host),
                    IsFaulted(host), UseFaultedHost,
                    RestrainedVmPowerOn(host));
            }
        }

        /// <summary>
        /// With neither parameter set, an empty array is returned and the engine gets no sources.
        /// </summary>
        private Machine[] GetHosts()
        {
            if (valueTargetHost == null)
            {
                if (valueTargetGroup == null)
                {
                    return new Machine[0];
                }
                return GetHosts(valueTargetGroup);
            }
            return GetHosts(valueTargetHost);
        }

        /// <summary>
        /// Loads every host of the definition's running group, not only the definition's own
        /// machine, and gives them one shared CPU range. If there is no running group, an empty
        /// array is returned.
        /// </summary>
        private Machine[] GetHosts(ServerDefinition serverDefinition)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                ServerGroup runningGroup = txn.GetRunningGroup(serverDefinition);
                if (runningGroup == null)
                {
                    return new Machine[0];
                }
                Trace.Log("runningGroup found : {0}", runningGroup.Name);
                Machine[] hosts = txn.GetMachines(runningGroup);

                TargetCpuRange range = new TargetCpuRange(runningGroup);
                foreach (Machine host in hosts)
                {
                    this.hostToCpuRange[host.Identifier] = range;
                }
                return hosts;
            }
        }

        /// <summary>
        /// Creates one CPU range per distinct running group and reuses it for every host in that
        /// group; for example, four hosts in two running groups produce two range objects. Hosts
        /// without a running group are still returned but get no range entry.
        /// </summary>
        private Machine[] GetHosts(ServerGroup serverGroup)
        {
            using (MyTransaction txn = MyTransaction.Begin())
            {
                Machine[] hosts = txn.GetMachines(serverGroup);

                Dictionary<Guid, TargetCpuRange> groupIdToCpuRange = new Dictionary<Guid, TargetCpuRange>();
                foreach (Machine host in hosts)
                {
                    ServerGroup runningGroup = txn.GetRunningGroup(host);
                    if (runningGroup == null)
                    {
                        continue;
                    }
                    TargetCpuRange range;
                    if (groupIdToCpuRange.ContainsKey(runningGroup.Identifier))
                    {
                        range = groupIdToCpuRange[runningGroup.Identifier];
                    }
                    else
                    {
                        Trace.Log("runningGroup found : {0}", runningGroup.Name);
                        range = new TargetCpuRange(runningGroup);
                        groupIdToCpuRange[runningGroup.Identifier] = range;
                    }
                    this.hostToCpuRange[host.Identifier] = range;
                }
                return hosts;
            }
        }

        private TargetCpuRange GetTargetCpuRange(Machine host)
        {
            if (!hostToCpuRange.ContainsKey(host.Identifier))
            {
                return TargetCpuRange.Default;
            }
            return hostToCpuRange[host.Identifier];
        }

        private bool IsTarget(Machine host)
        {
            if (targetHost == null)
            {
                // ターゲットが指定されていない場合には、すべてのホストが制御対象の仮想マシンの配置先の候補となる。
                return true;
            }

            // Matching is by identifier, so when a host was given, only that validated machine is
            // a target.
            return host.Identifier == targetHost.Identifier;
        }

        private bool IsStarting(Machine host)
        {
            // A reserved host still counts as a destination when it is registered as starting.
            return StartingHostRegistry.Instance.IsRegistered(host);
        }

        /// <summary>
        /// 内部変数クリーンアップ
        /// </summary>
        protected sealed override void Cleanup()
        {
            Trace.Log("called");
            base.Cleanup();
            // engine stays null until SetupEngine has run, hence the check.
            if (this.engine != null)
            {
                this.engine.Cleanup();
            }
        }
    }
}
