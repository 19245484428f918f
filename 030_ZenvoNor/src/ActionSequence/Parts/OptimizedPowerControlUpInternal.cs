/*
 * Runs a power-control action for target physical and virtual machines, splitting the work into
 * two workflows that run side by side. Execute reads the startup policy, sorts physical machines
 * with CheckForTargetPMs, then sorts virtual machines with CheckForTargetVMs. That second step
 * fetches host status, tests each VM against its current host, gathers candidate hosts, drops
 * failed VMs and moves dependency members. VMs that can stay on their current host reserve
 * capacity there and join the plain workflow, while the rest go to a placement engine that builds
 * its own workflow. Registrations in StartingHostRegistry and cost and host reservations are held
 * in fields until each machine completes or Cleanup runs.
 */
namespace ZenvoNor.ActionSequence.Parts
{
    using System;
    using System.Collections.Generic;
    using Model;
    using OptimalPlacement;
    using Provider;
    // ZenvoNor.Provider.Resource would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;

    /// <summary>
    /// Subclasses supply the engine, the host dependency manager and the scheduling of physical,
    /// virtual and dependency machines; the Schedule*Activity helpers below attach completion
    /// handlers that release what this class reserved.
    /// </summary>
    public abstract class OptimizedPowerControlUpInternal<TDependencyManager> : OptimizedPowerControlInternal<TDependencyManager> where TDependencyManager : DependencyManager, new()
    {
        /// <summary>
        /// Bit 0 of this registry value decides whether the engine may use additional candidate
        /// hosts; the fallback value 1 passed with it has that bit set.
        /// </summary>
        private const string registryKeyPolicy = "StartupPolicy";
        private const int defaultPolicy = 1;

        /// <summary>
        /// Set from the registry policy on each Execute and copied to engine.EnabledAdditional.
        /// </summary>
        private bool enabledAdditional = true;
        /// <summary>
        /// Kept in fields so Cancel, Unlock and Cleanup, which may be called from other threads,
        /// can reach the workflows; they stay null until built.
        /// </summary>
        private Workflow workflowWithEngine;
        private Workflow workflowWithoutEngine;
        /// <summary>
        /// Created in ExecuteWithEngine; GenerateWorkflowWithEngine and PostSearch read it
        /// afterwards, and Cleanup releases it.
        /// </summary>
        private IEngine_PowerControl engine;

        protected OptimizedPowerControlUpInternal()
        {
        }

        /// <summary>
        /// Passed to the engine and used in CheckVMAndCandidateHosts to drop starting hosts that
        /// depend on a VM.
        /// </summary>
        protected abstract DependencyManager_Startup DependencyManagerHost { get; }

        /// <summary>
        /// Called once per ExecuteWithEngine run, which may be on a thread-pool thread when
        /// non-engine work runs at the same time.
        /// </summary>
        protected abstract IEngine_PowerControl CreateEngine();

        /// <summary>
        /// Called from ExecuteWithoutEngine only when the matching list is non-empty; all three add
        /// activities to the same workflow.
        /// </summary>
        protected abstract void SchedulePowerControlPMs(Workflow workflow, List<Machine> pms);
        protected abstract void SchedulePowerControlVMs(Workflow workflow, List<VirtualMachinePerformance> vms);
        protected abstract void SchedulePowerControlDependencyMachines(Workflow workflow, List<MachinePerformance> dependencyMachines);
        /// <summary>
        /// Only forwarded to the engine; the non-engine path ignores it.
        /// </summary>
        public bool IsQuick { get; set; } // default policy : not quick

        /// <summary>
        /// VM servers that this instance itself registered in StartingHostRegistry, keyed by
        /// machine id. An entry is removed when the host's activity completes or in Cleanup. VM
        /// checks also read it to let a VM stay on an inactive host that is being started here.
        /// </summary>
        private Dictionary<Guid, Machine> startupHosts = new Dictionary<Guid, Machine>();

        /// <summary>
        /// Reservations taken for VMs kept on their current host; each is released when that VM
        /// completes, and all are released in Cleanup.
        /// </summary>
        private CostReservationManager costReservation = new CostReservationManager();
        private HostReservationManager hostReservation = new HostReservationManager();

        /// <summary>
        /// Reason, per VM id, why the VM could not stay on its current host; appended to search
        /// notices and to error details.
        /// </summary>
        private Dictionary<Guid, string> currentHostDetails = new Dictionary<Guid, string>();
        /// <summary>
        /// Per host id, caches whether resource-usage checks apply, so CheckRequiresResourceUsage
        /// runs at most once per host for this instance.
        /// </summary>
        private Dictionary<Guid, bool> requiresResourceUsage = new Dictionary<Guid, bool>();

        private string GetCurrentHostDetail(VirtualMachinePerformance vm)
        {
            // An empty result means no reason was recorded; callers test it with IsNullOrEmpty.
            return !currentHostDetails.ContainsKey(vm.MachineId) ? string.Empty : currentHostDetails[vm.MachineId];
        }

        private void SetCurrentHostDetail(VirtualMachinePerformance vm, string format, params object[] args)
        {
            // Overwrites any earlier entry, so only the latest reason for a VM is kept.
            currentHostDetails[vm.MachineId] = string.Format(format, args);
        }

        /// <summary>
        /// When true, CheckForTargetVMs also fetches live VM status through GetVMStatus.
        /// </summary>
        protected virtual bool UseActualVMStatus
        {
            get
            {
                return false;
            }
        }

        private bool EnabledResourceUsage(VirtualMachinePerformance vm)
        {
            // Resource-usage checks need both an enabled engine and the balance policy flag;
            // CheckRequiresResourceUsage uses this to pick the status scope for a host.
            return EnabledEngine(vm) && Cmdb.GetBalancePolicy(vm).EnabledResourceUsage;
        }

        protected virtual bool EnabledEngine(VirtualMachinePerformance vm)
        {
            return Cmdb.EnabledEngine(vm);
        }

        protected override void SortTargetVMs()
        {
            // With zero or one VM no ordering is needed, so scores are left unset in that case.
            if (TargetVMs.Count <= 1)
            {
                return;
            }
            TargetVMs.ForEach(delegate(VirtualMachinePerformance vm)
            {
                SetScore(vm);
            });
            TargetVMs.Sort(CompareVMs);
        }

        private void SetScore(VirtualMachinePerformance vm)
        {
            // The weights make each flag outrank every lower one combined: the most the lower
            // terms can add is 100000 + 10000 + 1000 = 111000, which is below 1000000. Capacity is
            // capped at 1000. Example: an active VM with a negative group that is needed by a
            // dependency, is not restricted and has capacity 250 scores 1000000 + 100000 + 0 + 250
            // = 1100250.
            vm.Score = ((vm.NeGroup != null && vm.NeGroup.Count > 0 && vm.IsActiveOnCmdb) ? 1000000 : 0)
                + ((DependencyRequiredFirst && IsDependencyRequired(vm)) ? 100000 : 0)
                + (IsRestricted(vm) ? 10000 : 0)
                + ((vm.Capacity > 1000) ? 1000 : vm.Capacity);
        }

        /// <summary>
        /// Sorts by descending score. Equal scores fall back to a culture-sensitive name
        /// comparison, so the order of ties is stable across runs.
        /// </summary>
        private int CompareVMs(VirtualMachinePerformance vm1, VirtualMachinePerformance vm2)
        {
            if (vm1.Score > vm2.Score)
            {
                return -1;
            }
            if (vm1.Score < vm2.Score)
            {
                return 1;
            }
            return String.Compare(vm1.Name, vm2.Name);
        }

        /// <summary>
        /// When true, VMs that a dependency requires receive the 100000 boost in SetScore and are
        /// ordered earlier.
        /// </summary>
        protected virtual bool DependencyRequiredFirst
        {
            get
            {
                return true;
            }
        }

        protected override void Execute()
        {
            // The policy is read again on every Execute, so a registry change takes effect on the
            // next run.
            enabledAdditional = (EngineRegistry.GetValue(registryKeyPolicy, defaultPolicy) & 1) == 1;
            Trace.Log("additional={0}", enabledAdditional);

            if (IsCanceled)
            {
                ThrowCancelException();
            }
            List<Machine> pms = new List<Machine>();
            // Maps each VM that needs a placement search to its list of candidate hosts.
            Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine = new Dictionary<VirtualMachinePerformance, List<Machine>>();
            List<VirtualMachinePerformance> vmsNoEngine = new List<VirtualMachinePerformance>();
            List<MachinePerformance> dmsEngine = new List<MachinePerformance>();
            List<MachinePerformance> dmsNoEngine = new List<MachinePerformance>();
            // Hosts that are valid but fail a VM's restriction or FT check; they are keyed by id
            // so that a host shared by several VMs is offered to the engine once.
            Dictionary<Guid, Machine> hostsForAdditinoal = new Dictionary<Guid,Machine>();
            // Physical machines must be handled first, because CheckForTargetPMs registers
            // starting hosts that the VM checks then consult through startupHosts.
            CheckForTargetPMs(pms, dmsNoEngine);
            CheckForTargetVMs(vmsEngine, vmsNoEngine, dmsEngine, dmsNoEngine, hostsForAdditinoal);
            if (IsCanceled)
            {
                ThrowCancelException();
            }
            // The engine runs only when some VM needs a search; the plain workflow runs when there
            // is any physical machine, non-engine VM or non-engine dependency machine.
            bool executeEngine = vmsEngine.Count > 0;
            bool executeNoEngine = (pms.Count > 0) || (vmsNoEngine.Count > 0) || (dmsNoEngine.Count > 0);
            // With no plain work, the engine path runs synchronously on this thread and any
            // exception it throws leaves Execute directly.
            if (!executeNoEngine)
            {
                if (executeEngine)
                {
                    ExecuteWithEngine(vmsEngine, hostsForAdditinoal.Values, dmsEngine);
                }
                return;
            }
            ExecuteWithEngineDelegate withEngine = ExecuteWithEngine;
            IAsyncResult result = null;
            if (executeEngine)
            {
                // With both kinds of work, the engine path is started through BeginInvoke on a
                // thread-pool thread while the plain workflow runs on this one.
                result = withEngine.BeginInvoke(vmsEngine, hostsForAdditinoal.Values, dmsEngine, null, null);
            }
            try
            {
                ExecuteWithoutEngine(pms, vmsNoEngine, dmsNoEngine);
            }
            catch (Exception exEngine)
            {
                // The failure is recorded in Exception instead of rethrown, so the code below
                // still waits for the engine path to finish.
                Error.Log("Error : {0}", exEngine);
                Exception = exEngine;
            }
            if (executeEngine)
            {
                // EndInvoke blocks until ExecuteWithEngine returns and rethrows any exception it
                // raised.
                withEngine.EndInvoke(result);
            }
        }

        private void CheckForTargetPMs(List<Machine> pms, List<MachinePerformance> dmsNoEngine)
        {
            if (TargetPMs.Count <= 0)
            {
                return;
            }
            foreach (MachinePerformance pm in TargetPMs)
            {
                // A physical machine rejected by the hook is skipped without a notice and is never
                // registered as starting.
                if (false == PreCheckPM(pm))
                {
                    continue;
                }
                // Dependency machines are kept as MachinePerformance for
                // SchedulePowerControlDependencyMachines; other machines are kept as plain Machine
                // objects.
                if (pm.Dependency)
                {
                    dmsNoEngine.Add(pm);
                }
                else
                {
                    pms.Add(pm.Machine);
                }
                if (false == IsVMServer(pm.Machine))
                {
                    NotifyAndLog(EventHistoryLevel.Common, Resource.PowerControl_PhysicalMachine, GetActionType(pm.Machine), pm.Name);
                }
                else
                {
                    // Locking the shared registry keeps the register-and-record step atomic
                    // against other actions. The host is recorded only when Register returns true,
                    // so Cleanup and UnreservePM later unregister only registrations made here.
                    lock (StartingHostRegistry.Instance)
                    {
                        if (StartingHostRegistry.Instance.Register(pm.Machine))
                        {
                            startupHosts[pm.MachineId] = pm.Machine;
                        }
                    }
                    NotifyAndLog(EventHistoryLevel.Common, Resource.PowerControl_VMServer, GetActionType(pm.Machine), pm.Name);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; returning false drops the physical machine from this run.
        /// </summary>
        protected virtual bool PreCheckPM(MachinePerformance pm)
        {
            return true;
        }

        private void CheckForTargetVMs(Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine, List<VirtualMachinePerformance> vmsNoEngine, List<MachinePerformance> dmsEngine, List<MachinePerformance> dmsNoEngine, Dictionary<Guid, Machine> hostsForAdditinoal)
        {
            if (TargetVMs.Count <= 0)
            {
                return;
            }
            List<VirtualMachinePerformance> vms = new List<VirtualMachinePerformance>();
            // Status fetching, estimation setup and current-host reservation all run under one
            // lock, so other code that holds the same lock never sees estimates half updated.
            lock (HostReservation.Instance)
            {
                GetHostStatus();
                if (UseActualVMStatus)
                {
                    GetVMStatus();
                }
                // Must follow GetHostStatus, which seeds EstimatedUsage and EstimatedMemoryUsage
                // from live status; this step then sets up estimation for hosts that need
                // resource-usage checks.
                InitForEstimation(TargetVMs);
                foreach (VirtualMachinePerformance vm in TargetVMs)
                {
                    if (!PreCheckVM(vm))
                    {
                        continue;
                    }
                    // The vms list collects VMs that could not stay on their current host; it is
                    // the input to the candidate search below.
                    CheckVMAndCurrentHost(vm, vms, vmsNoEngine, dmsNoEngine);
                }
            }
            // Candidate gathering runs outside the lock, because it only reads host state and
            // writes per-call collections and the details cache.
            foreach (VirtualMachinePerformance vm in vms)
            {
                CheckVMAndCandidateHosts(vm, vmsEngine, hostsForAdditinoal);
            }
            // Removal comes after the candidate search so that VMs listed in Failed at that point
            // leave the engine input; the dependency move then sees only the VMs that remain.
            RemoveFailed(vmsEngine, dmsNoEngine);
            ExtractDependencyToEngine(vmsEngine, dmsEngine, dmsNoEngine);
        }

        protected virtual bool PreCheckVM(VirtualMachinePerformance vm)
        {
            return true;
        }

        private void RemoveFailed(Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine, List<MachinePerformance> dmsNoEngine)
        {
            if (Failed.Count <= 0)
            {
                return;
            }
            // The keys are copied first, because removing from a Dictionary while enumerating its
            // own keys would throw.
            List<VirtualMachinePerformance> vms = new List<VirtualMachinePerformance>(vmsEngine.Keys);
            foreach (VirtualMachinePerformance vm in vms)
            {
                // A VM outside an equal-priority group is dropped when its id is in Failed.
                if (!vm.IsEqGroup)
                {
                    if (Failed.Contains(vm.MachineId))
                    {
                        vmsEngine.Remove(vm);
                    }
                    continue;
                }
                // For a group, only members that have not failed are kept. Example: in a group of
                // 3 with 1 failed, the group is re-initialised with the other 2; with all 3
                // failed, the VM is removed below.
                List<VirtualMachinePerformance> equalPriorityVMs = vm.EqGroup.FindAll(delegate(VirtualMachinePerformance m) {
                    return !Failed.Contains(m.MachineId);
                });
                if (equalPriorityVMs.Count == vm.EqGroup.Count)
                {
                    continue;
                }
                if (equalPriorityVMs.Count > 0)
                {
                    vm.InitEqGroup(equalPriorityVMs);
                    continue;
                }
                // 等順位VMが除外された場合は移動対象から除外する
                vmsEngine.Remove(vm);
            }
            // FindAll returns a separate list, so removing from dmsNoEngine inside this loop does
            // not disturb the enumeration.
            foreach (MachinePerformance host in dmsNoEngine.FindAll(delegate(MachinePerformance m) {
                return Failed.Contains(m.MachineId);
            }))
            {
                dmsNoEngine.Remove(host);
            }
        }

        private void ExtractDependencyToEngine(Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine, List<MachinePerformance> dmsEngine, List<MachinePerformance> dmsNoEngine)
        {
            // Tracks the dependency sets already handled, so that several VMs from one set move
            // its members only once.
            HashSet<MachineSet> processed = new HashSet<MachineSet>();
            foreach (VirtualMachinePerformance vm in vmsEngine.Keys)
            {
                if (!vm.Dependency)
                {
                    continue;
                }
                MachineSet depMembers = GetDependencyMembers(vm.Machine);
                if (depMembers == null)
                {
                    continue;
                }
                if (processed.Contains(depMembers))
                {
                    continue;
                }
                // Members of the VM's dependency set that were headed for the plain workflow move
                // to dmsEngine, where the engine takes them as dependency attendants.
                foreach (MachinePerformance member in dmsNoEngine.FindAll(delegate(MachinePerformance m) {
                    return depMembers.Contains(m.Machine);
                }))
                {
                    dmsNoEngine.Remove(member);
                    dmsEngine.Add(member);
                }
                processed.Add(depMembers);
            }
        }

        /// <summary>
        /// Returns the first set in DependencySet that contains the machine, or null when there are
        /// no sets or no set contains it.
        /// </summary>
        private MachineSet GetDependencyMembers(Machine machine)
        {
            if (DependencySet == null)
            {
                return null;
            }
            foreach (MachineSet members in DependencySet)
            {
                if (members.Contains(machine))
                {
                    return members;
                }
            }
            return null;
        }

        /// <summary>
        /// The last parameter is a List while ExecuteWithEngine takes an ICollection; method group
        /// conversion allows the wider parameter type, so Execute can bind the method to this
        /// delegate.
        /// </summary>
        private delegate void ExecuteWithEngineDelegate(Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine, ICollection<Machine> hostsAdditional, List<MachinePerformance> dmsEngine);

        private void ExecuteWithEngine(Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine, ICollection<Machine> hostsAdditional, ICollection<MachinePerformance> dmsEngine)
        {
            Trace.Log("execute with engine : start (jobid={0})", JobId);
            // Set here because this method may run on a thread-pool thread, where the job id would
            // otherwise be missing.
            ThreadLocal.JobId = JobId;
            // create and setup engine
            engine = CreateEngine();
            engine.Cmdb = Cmdb;
            engine.IsQuick = IsQuick;
            engine.EnabledAdditional = enabledAdditional;
            engine.DependencyManager = DependencyManager;
            engine.DependencyManagerHost = DependencyManagerHost;
            engine.RestrictionManagers = RestrictionManagers;
            engine.MachineProgressChanged += PassMachineProgressChanged;
            // With dependency attendants, completions release reservations through
            // PowerControlMachineCompleted; otherwise they are passed straight through.
            if (dmsEngine.Count > 0)
            {
                engine.AddDependencyAttendant(dmsEngine);
                engine.MachineCompleted += PowerControlMachineCompleted;
            }
            else
            {
                engine.MachineCompleted += PassMachineCompleted;
            }
            SetReportingEvent(engine);
            foreach (VirtualMachinePerformance target in vmsEngine.Keys)
            {
                // Each VM is handed over with its own candidate list and its balance policy.
                engine.AddTargetVMAndCandidateHosts(target, vmsEngine[target], Cmdb.GetBalancePolicy(target));
            }
            foreach (Machine additionalHost in hostsAdditional)
            {
                engine.AddAdditionalCandidateHost(additionalHost);
            }
            // Null means the search threw and the error is already reported, so there is nothing
            // to execute.
            workflowWithEngine = GenerateWorkflowWithEngine();
            if (workflowWithEngine == null)
            {
                return;
            }
            if (IsCanceled)
            {
                ThrowCancelException();
            }
            ExecuteWorkflow(workflowWithEngine);
        }

        private void ExecuteWithoutEngine(List<Machine> pms, List<VirtualMachinePerformance> vmsNoEngine, List<MachinePerformance> dmsNoEngine)
        {
            Trace.Log("execute without engine : start (jobid={0})", JobId);
            // Assigned to the field before scheduling, so a Cancel arriving during scheduling can
            // still reach this workflow.
            workflowWithoutEngine = new Workflow();
            if (pms.Count > 0)
            {
                SchedulePowerControlPMs(workflowWithoutEngine, pms);
            }
            if (vmsNoEngine.Count > 0)
            {
                SchedulePowerControlVMs(workflowWithoutEngine, vmsNoEngine);
            }
            if (dmsNoEngine.Count > 0)
            {
                SchedulePowerControlDependencyMachines(workflowWithoutEngine, dmsNoEngine);
            }
            // This last check before running catches a cancel that arrived while activities were
            // being scheduled.
            if (IsCanceled)
            {
                ThrowCancelException();
            }
            ExecuteWorkflow(workflowWithoutEngine);
        }

        private Workflow GenerateWorkflowWithEngine()
        {
            try
            {
                return engine.ImFeelingLucky();
            } catch (Exception e)
            {
                // On failure the error is notified and stored in Exception, the engine is cleaned
                // up, and null is returned to the caller.
                NotifyAndLog(EventHistoryLevel.Error, e.Message);
                Exception = e;
                engine.Cleanup();
            }
            finally
            {
                // Runs on both success and failure, so VMs without a solution and dependency
                // exclusions are reported in either case.
                PostSearch();
            }
            return null;
        }

        private void PostSearch()
        {
            // Each VM without a solution is reported as an error without affected machines.
            foreach (VirtualMachinePerformance vm in engine.NoSolutionVMs)
            {
                ErrorProcessWithDetail(vm, false, Resource.PowerControl_VM_Detail_NoSolution, vm.Name);
            }
            // Each key is a machine that was excluded because of its dependency on the VM in the
            // value; the message names both machines.
            foreach (KeyValuePair<Machine, VirtualMachinePerformance> exclusion in engine.ExcludedByDependency)
            {
                ErrorProcess(exclusion.Key,
                    Resource.Action_Machine_Failed_Detail, GetActionType(exclusion.Key), exclusion.Key.Name,
                    String.Format(Resource.Action_Detail_DependencyMachineFailed, GetActionType(exclusion.Value.Machine), DependencyRequiredType, exclusion.Value.Name)
                );
            }
        }

        /// <summary>
        /// The base cancel runs first. Workflows not built yet are skipped here, but the IsCanceled
        /// checks placed before each ExecuteWorkflow still stop them later.
        /// </summary>
        public override void Cancel()
        {
            Trace.Log("called");
            base.Cancel();
            if (workflowWithEngine != null)
            {
                workflowWithEngine.Cancel();
            }
            if (workflowWithoutEngine != null)
            {
                workflowWithoutEngine.Cancel();
            }
        }

        /// <summary>
        /// Only forwards to the workflows that exist; no base Unlock is called.
        /// </summary>
        public override void Unlock()
        {
            Trace.Log("called");
            if (workflowWithEngine != null)
            {
                workflowWithEngine.Unlock();
            }
            if (workflowWithoutEngine != null)
            {
                workflowWithoutEngine.Unlock();
            }
        }

        /// <summary>
        /// Releases every cost and host reservation, unregisters each starting host recorded here
        /// under the startupHosts lock, then cleans up the engine and both workflows.
        /// </summary>
        protected override void Cleanup()
        {
            Trace.Log("called");
            base.Cleanup();
            costReservation.UnreserveAll();
            hostReservation.UnreserveAll();

            lock (startupHosts)
            {
                foreach (Machine host in startupHosts.Values)
                {
                    StartingHostRegistry.Instance.Unregister(host);
                }
                startupHosts.Clear();
            }
            if (engine != null)
            {
                engine.Cleanup();
            }
            if (workflowWithEngine != null)
            {
                workflowWithEngine.Cleanup();
            }
            if (workflowWithoutEngine != null)
            {
                workflowWithoutEngine.Cleanup();
            }
        }

        /// <summary>
        /// When a physical machine completes, it is unregistered from StartingHostRegistry,
        /// provided this instance had registered it.
        /// </summary>
        protected void SchedulePMActivity<TActivity>(Workflow workflow, TActivity activity) where TActivity : Activity, IMultipleMachinesParts
        {
            activity.MachineCompleted += PowerControlPMCompleted;
            activity.MachineProgressChanged += PassMachineProgressChanged;
            workflow.Schedule(activity);
        }

        /// <summary>
        /// When a VM completes, its cost and host reservations are released before the completion
        /// is passed on.
        /// </summary>
        protected void ScheduleVMActivity<TActivity>(Workflow workflow, TActivity activity) where TActivity : Activity, IMultipleMachinesParts
        {
            activity.MachineCompleted += PowerControlVMCompleted;
            activity.MachineProgressChanged += PassMachineProgressChanged;
            workflow.Schedule(activity);
        }

        /// <summary>
        /// Chooses VM or physical-machine release from the kind of machine that completed.
        /// </summary>
        protected void ScheduleMachineActivity<TActivity>(Workflow workflow, TActivity activity) where TActivity : Activity, IMultipleMachinesParts
        {
            activity.MachineCompleted += PowerControlMachineCompleted;
            activity.MachineProgressChanged += PassMachineProgressChanged;
            workflow.Schedule(activity);
        }
        /// <summary>
        /// With completeIfSuccess false, only a canceled or failed completion is reported here.
        /// Progress is forwarded with the progressFrom–progressTo pair so it can be mapped into
        /// that band.
        /// </summary>
        protected void ScheduleMachineActivity<TActivity>(Workflow workflow, TActivity activity, bool completeIfSuccess, int progressFrom, int progressTo) where TActivity : Activity, IMultipleMachinesParts
        {
            if (completeIfSuccess)
            {
                activity.MachineCompleted += PowerControlMachineCompleted;
            }
            else
            {
                activity.MachineCompleted += PowerControlMachineCompletedIfNotSuccess;
            }
            activity.MachineProgressChanged += delegate(object sender, MachineActionEventArgs args)
            {
                NotifyMachineProgressChanged(args.Machine, args.ProgressPercentage, progressFrom, progressTo);
            };
            workflow.Schedule(activity);
        }

        private void PowerControlPMCompleted(object sender, MachineActionEventArgs args)
        {
            UnreservePM(args.Machine);
            NotifyMachineCompleted(args);
        }
        private void PowerControlVMCompleted(object sender, MachineActionEventArgs args)
        {
            UnreserveVM(args.Machine);
            NotifyMachineCompleted(args);
        }

        /// <summary>
        /// Builds a completion event with progress 100, no cancel and no exception, used for VMs
        /// that were not targets but were kept on their host.
        /// </summary>
        private void PowerControlVMCompleted(Machine vm, bool canceled, Exception exception)
        {
            PowerControlVMCompleted(this, new MachineActionEventArgs(vm, true, canceled, exception, 100));
        }

        private void PowerControlMachineCompleted(object sender, MachineActionEventArgs args)
        {
            UnreserveMachine(args.Machine);
            NotifyMachineCompleted(args);
        }

        /// <summary>
        /// A successful completion is ignored; only a cancel or an exception releases the
        /// reservation and notifies.
        /// </summary>
        private void PowerControlMachineCompletedIfNotSuccess(object sender, MachineActionEventArgs args)
        {
            if ((args.Canceled == false) && (args.Exception == null))
            {
                return;
            }
            PowerControlMachineCompleted(sender, args);
        }

        /// <summary>
        /// Hosts that this instance did not register are ignored, so another action's registration
        /// is never removed.
        /// </summary>
        private void UnreservePM(Machine pm)
        {
            lock (startupHosts)
            {
                if (false == startupHosts.ContainsKey(pm.Identifier))
                {
                    return;
                }
                StartingHostRegistry.Instance.Unregister(pm);
                startupHosts.Remove(pm.Identifier);
            }
        }

        private void UnreserveVM(Machine vm)
        {
            costReservation.Unreserve(vm);
            hostReservation.Unreserve(vm);
        }

        protected override void UnreserveMachine(Machine machine)
        {
            if (IsVM(machine))
            {
                UnreserveVM(machine);
            }
            else
            {
                UnreservePM(machine);
            }
        }

        /// <summary>
        /// Runs ordered tests on the VM's current host. The first test that fails adds the VM to
        /// the search list and, for most tests, records the reason. If every test passes, capacity
        /// is reserved on the host and the VM, or its whole equal-priority group, goes to the plain
        /// workflow.
        /// </summary>
        private void CheckVMAndCurrentHost(VirtualMachinePerformance vm, List<VirtualMachinePerformance> vmsEngine, List<VirtualMachinePerformance> vmsNoEngine, List<MachinePerformance> dmsNoEngine)
        {
            // Already failed VMs are skipped here; they are reported later.
            if (IsFailed(vm))
            {
                // 対象外情報入りなのであとで通知を出す
                return;
            }
            // A VM with more than one parent always needs a search.
            if (vm.HasMultipleParents)
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_AgainstEq, vm.Name);
                return;
            }
            // Per the checks below, a selected VM in the negative group already placed on this
            // host, or a restriction between that VM and this host, sends the VM to search.
            HostMachinePerformance currentHost = vm.Parent;
            bool enabledSearch = EnabledEngine(vm);
            // ネガティブ
            if ((vm.NeGroup != null) && (vm.NeGroup.Count > 0))
            {
                foreach (VirtualMachinePerformance negativeVM in vm.NeGroup)
                {
                    if (negativeVM.IsSelected && (negativeVM.SimulatedParent == currentHost))
                    {
                        vmsEngine.Add(vm);
                        SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_AgainstNe, currentHost.Name, vm.Name, negativeVM.Name);
                        return;
                    }
                    if (enabledSearch && IsRestricted(negativeVM, currentHost))
                    {
                        vmsEngine.Add(vm);
                        SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_HasNeRestriction, currentHost.Name, vm.Name, negativeVM.Name);
                        return;
                    }
                }
            }
            BalancePolicy policy = Cmdb.GetBalancePolicy(vm);
            // A managed VM with search enabled goes to search unless its policy prefers the
            // current host; no reason is recorded, so its search notice carries no detail.
            if (enabledSearch && vm.IsManaged && !policy.PreferredCurrentHost)
            {
                vmsEngine.Add(vm);
                return;
            }
            if (currentHost.RestrainedVmPowerOn)
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_RestrainedVmPowerOn, currentHost.Name);
                return;
            }
            if (currentHost.IsMaintenance)
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_InMaintenance, currentHost.Name);
                return;
            }
            if (currentHost.IsFaulted && (false == UseFaultedHost))
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_AtFault, currentHost.Name);
                return;
            }
            // An inactive host is kept only when this action is starting it and the VM's
            // dependency destinations include that host.
            if (false == currentHost.IsActive)
            {
                bool startup = startupHosts.ContainsKey(currentHost.MachineId);
                if (false == (startup && HasDependencyVMToHost(vm, currentHost)))
                {
                    vmsEngine.Add(vm);
                    SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_NotActive, currentHost.Name);
                    return;
                }
            }
            if (currentHost.IsReserved)
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_Locked, currentHost.Name);
                return;
            }
            // When the host is a starting target and depends on this VM, the VM fails with an
            // error instead of being searched.
            if (WillRebootActiveTargetHost && startupHosts.ContainsKey(currentHost.MachineId) && HasDependencyHostToVM(vm, currentHost))
            {
                ErrorProcessWithDetail(vm, true, Resource.PowerControl_VM_CurrentHost_ExecutionTarget, currentHost.Name, ActionType);
                return;
            }
            // Failing a placement restriction moves the VM to search. Further down, so does a
            // managed, search-enabled VM whose current host is not its best restricted choice.
            if (!IsRestrictionOK(vm, currentHost.Machine))
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_AgainstRestriction, currentHost.Name, vm.Name);
                return;
            }
            if (enabledSearch && vm.IsManaged && !IsRestrictionBest(vm, currentHost.Machine))
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_NotBest, currentHost.Name, vm.Name);
                return;
            }
            if (vm.IsFT && !Cmdb.IsAvailableForFTPrimary(currentHost, vm))
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_AgainstFT, currentHost.Name, vm.Name);
                return;
            }
            // Increments are estimated against the host's CPU range; range.Max is the CPU usage
            // limit used in the check below.
            TargetCpuRange range = Cmdb.GetTargetCpuRange(currentHost);
            int cpyIncrement = vm.EstimatedCpuIncrement(currentHost, range);
            int memoryIncrement = vm.EstimatedMemoryIncrement(currentHost);
            int cpuReservationIncrement = vm.EstimatedCpuReservationIncrement(currentHost);
            int memoryReservationIncrement = vm.EstimatedMemoryReservationIncrement(currentHost);
            Trace.Log("{0}: cpu={1}|{2},memory={3}|{4},host={5}(max={6}%)", vm.Name, cpyIncrement, cpuReservationIncrement, memoryIncrement, memoryReservationIncrement, currentHost.Name, range.Max);
            // The four resource checks apply only when search is enabled, the host is managed and
            // the policy enables resource usage.
            if (enabledSearch &&  currentHost.IsManaged && policy.EnabledResourceUsage)
            {
                if (WillCpuUsageOver(currentHost, cpyIncrement, range.Max))
                {
                    // cpu使用率オーバー
                    vmsEngine.Add(vm);
                    SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_CpuOver, currentHost.Name);
                    return;
                }
                if (WillMemoryUsageOver(currentHost, memoryIncrement))
                {
                    vmsEngine.Add(vm);
                    SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_MemoryOver, currentHost.Name);
                    return;
                }
                // cpu予約オーバー
                if (WillCpuReservationOver(currentHost, cpuReservationIncrement))
                {
                    vmsEngine.Add(vm);
                    SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_CpuReservationOver, currentHost.Name);
                    return;
                }
                // Memory予約オーバー
                if (WillMemoryReservationOver(currentHost, memoryReservationIncrement))
                {
                    vmsEngine.Add(vm);
                    SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_MemoryReservationOver, currentHost.Name);
                    return;
                }
            }
            // 複数仮想マシン間の最適化
            if (!costReservation.Reserve(currentHost, vm))
            {
                vmsEngine.Add(vm);
                SetCurrentHostDetail(vm, Resource.PowerControl_VM_CurrentHost_CapacityOver, currentHost.Name);
                return;
            }
            hostReservation.Reserve(currentHost, vm, cpyIncrement, memoryIncrement, range, Cmdb.UseVMSizeAsHostMemoryUsage);
            // 複数回チェックしないため
            IncreaseEstimated(currentHost, cpyIncrement, memoryIncrement, cpuReservationIncrement, memoryReservationIncrement);
            // Engine なしにして続行
            if (vm.IsEqGroup)
            {
                // Every member of the group stays on its own current host through the plain path.
                vm.EqGroup.ForEach(delegate(VirtualMachinePerformance m)
                {
                    CheckVMNoEngine(m, vmsNoEngine, dmsNoEngine);
                });
            }
            else
            {
                CheckVMNoEngine(vm, vmsNoEngine, dmsNoEngine);
            }
        }

        private void CheckVMNoEngine(VirtualMachinePerformance vm, List<VirtualMachinePerformance> vmsNoEngine, List<MachinePerformance> dmsNoEngine)
        {
            // Marks the VM as placed on its current host, so later negative-group checks on other
            // VMs see it there.
            vm.SimulatedParent = vm.Parent;
            vm.IsSelected = true;
            // A non-target VM is completed at once, which releases the reservations just taken for
            // it; it is not scheduled.
            if (!vm.IsTarget)
            {
                PowerControlVMCompleted(vm.Machine, false, null);
                return;
            }
            // Dependency VMs go with dependency machines, so ExtractDependencyToEngine can still
            // move them to the engine.
            if (vm.Dependency)
            {
                dmsNoEngine.Add(vm);
            }
            else
            {
                vmsNoEngine.Add(vm);
            }
            NotifyAndLog(EventHistoryLevel.Common, Resource.PowerControl_VM_WithoutSearch, GetActionType(vm.Machine), vm.Name, vm.Parent.Name);
        }

        /// <summary>
        /// True only for a dependency VM whose dependency destinations include the host.
        /// </summary>
        private bool HasDependencyVMToHost(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            if (!vm.Dependency)
            {
                return false;
            }
            Dictionary<Guid, Machine> dict = DependencyManager.GetDependencyDestinationAll(vm.Machine);
            return (dict != null) && dict.ContainsKey(host.MachineId);
        }

        /// <summary>
        /// True only for a dependency VM whose dependency sources include the host.
        /// </summary>
        private bool HasDependencyHostToVM(VirtualMachinePerformance vm, HostMachinePerformance host)
        {
            if (!vm.Dependency)
            {
                return false;
            }
            Dictionary<Guid, Machine> dict = DependencyManager.GetDependencySourceAll(vm.Machine);
            return (dict != null) && dict.ContainsKey(host.MachineId);
        }

        /// <summary>
        /// When true, CheckVMAndCurrentHost fails a VM whose current host is being started and
        /// depends on that VM.
        /// </summary>
        protected virtual bool WillRebootActiveTargetHost
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the candidate host list for a VM that needs a search, or reports why none exists.
        /// Hosts that fail only restriction or FT checks go to the shared additional candidates
        /// instead.
        /// </summary>
        private void CheckVMAndCandidateHosts(VirtualMachinePerformance vm, Dictionary<VirtualMachinePerformance, List<Machine>> vmsEngine, Dictionary<Guid, Machine> additionalCandidateHosts)
        {
            if (IsFailed(vm))
            {
                // 対象外情報入りなのであとで通知を出す
                return;
            }
            HostMachinePerformance currentHost = vm.Parent;
            if (vm.IsNotManaged)
            {
                ErrorProcessWithDetail(vm, true, Resource.PowerControl_VM_Detail_NotManaged, vm.Name);
                return;
            }
            if (!EnabledEngine(vm))
            {
                ErrorProcessWithDetail(vm, true, Resource.PowerControl_VM_Detail_DisabledSearch);
                return;
            }
            // Hosts of the running group come first; the datacenter is used only when the group
            // yields none.
            Machine[] candidateMachines = Cmdb.GetHostsFromRunningGroup(currentHost);
            if ((candidateMachines == null) || (candidateMachines.Length == 0))
            {
                candidateMachines = Cmdb.GetHostsFromDatacenter(currentHost);
                if ((candidateMachines == null) || (candidateMachines.Length == 0))
                {
                    ErrorProcessWithDetail(vm, true, Resource.PowerControl_VM_Detail_HostNotFound);
                    return;
                }
            }
            // The check depends on the parent's state: an inactive parent needs failover support,
            // an active one needs migration support.
            bool supported = IsMoveSupported(vm);
            List<Machine> candidates = new List<Machine>();
            foreach (Machine host in candidateMachines)
            {
                // Without move support, only the current host can remain a candidate.
                if (!supported && host.Identifier != currentHost.MachineId)
                {
                    // 移動がサポートされていないとき
                    Trace.Log("{0} : excluded : move({1}) is not supported", host.Name, vm.Name);
                    continue;
                }
                bool managed = IsManaged(host);
                bool maintenance = IsInvalidState(host);
                bool locked = IsReserved(host);
                bool starting = IsStarting(host);
                bool fault = IsFaulted(host);
                bool restrained = RestrainedVmPowerOn(host);
                // Example: a managed, locked host that is also starting and not in maintenance
                // stays a candidate; a faulted host stays one only when UseFaultedHost is set; a
                // restrained host never does.
                bool candidate = managed && !maintenance && (!locked || starting) && (!fault || UseFaultedHost) && !restrained;
                bool restriction = IsRestrictionOK(vm, host);
                Trace.Log("{0} : candidate={1} : managed={2}, maintenance={3}, locked={4}(starting={5}), fault={6}(useFaultHost={7}), restriction({8})={9}, restrained={10}", host.Name, candidate, managed, maintenance, locked, starting, fault, UseFaultedHost, vm.Name, restriction ? "ok" : "ng", restrained);
                if (!candidate)
                {
                    continue;
                }
                // A host that this action is starting and that depends on a VM is never a
                // candidate.
                if (startupHosts.ContainsKey(host.Identifier) && DependencyManagerHost.IsDependentOnVM(host))
                {
                    Trace.Log("{0} : excluded : starting and dependent on vm", host.Name);
                    continue;
                }
                // A host that fails the restriction is not a candidate for this VM, but it is
                // offered to the engine as an additional host.
                if (!restriction)
                {
                    additionalCandidateHosts[host.Identifier] = host;
                    continue;
                }
                if (vm.IsFT && !Cmdb.IsAvailableForFTPrimary(host, vm.Machine))
                {
                    Trace.Log("{0} : excluded : unavailable for ftprimary ({1})", host.Name, vm.Name);
                    additionalCandidateHosts[host.Identifier] = host;
                    continue;
                }
                candidates.Add(host);
            }
            // An empty list fails the VM, together with its affected machines.
            if (candidates.Count <= 0)
            {
                ErrorProcessWithDetail(vm, true, Resource.PowerControl_VM_Detail_NoDestinationCandidates);
                return;
            }
            vmsEngine[vm] = candidates;
            NotifyAndLogSearchSolution(vm);
        }

        /// <summary>
        /// Adds the recorded current-host reason to the notice when one exists.
        /// </summary>
        protected virtual void NotifyAndLogSearchSolution(VirtualMachinePerformance vm)
        {
            string hostDetail = GetCurrentHostDetail(vm);
            if (String.IsNullOrEmpty(hostDetail))
            {
                NotifyAndLog(EventHistoryLevel.Common, Resource.PowerControl_VM_SearchSolution, vm.Name);
            }
            else
            {
                NotifyAndLog(EventHistoryLevel.Common, Resource.PowerControl_VM_SearchSolution_Detail, vm.Name, hostDetail);
            }
        }

        /// <summary>
        /// A group counts as failed only when every member has failed. Example: with 2 of 3 members
        /// failed this returns false.
        /// </summary>
        private bool IsFailed(VirtualMachinePerformance vm)
        {
            if (Failed.Count <= 0)
            {
                return false;
            }
            if (!vm.IsEqGroup)
            {
                return Failed.Contains(vm.MachineId);
            }
            foreach (VirtualMachinePerformance m in vm.EqGroup)
            {
                if (!Failed.Contains(m.MachineId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Each distinct parent host is set up once, even when several VMs share it.
        /// </summary>
        private void InitForEstimation(List<VirtualMachinePerformance> vmList)
        {
            Dictionary<Guid, HostMachinePerformance> processed = new Dictionary<Guid, HostMachinePerformance>();
            foreach (VirtualMachinePerformance vm in vmList)
            {
                if (!processed.ContainsKey(vm.Parent.MachineId))
                {
                    InitForEstimation(vm.Parent);
                    processed[vm.Parent.MachineId] = vm.Parent;
                }
            }
        }

        private void InitForEstimation(HostMachinePerformance host)
        {
            // Only hosts that need resource-usage checks get estimation setup; all hosts are
            // logged.
            if (RequiresResourceUsage(host))
            {
                Cmdb.SetupHostEstimation(host, false);
            }
            Trace.Log("{0} : cpu={1}|{2}/{3},memory={4}|{5}/{6}", host.Name, host.EstimatedUsage, host.EstimatedReservedCpuMHz, host.TotalCpuMHz, host.EstimatedMemoryUsage, host.EstimatedReservedMemorySize, host.MemorySize);
        }

        /// <summary>
        /// The increment is added only for the test and then removed, so the estimate is left
        /// unchanged.
        /// </summary>
        private bool WillCpuUsageOver(HostMachinePerformance host, int increment, int maxUsage)
        {
            host.EstimatedUsage += increment;
            bool over = host.IsUsageOver(maxUsage);
            host.EstimatedUsage -= increment;
            return over;
        }

        private bool WillMemoryUsageOver(HostMachinePerformance host, int increment)
        {
            host.EstimatedMemoryUsage += increment;
            bool over = host.IsMemoryUsageOver();
            host.EstimatedMemoryUsage -= increment;
            return over;
        }

        private bool WillCpuReservationOver(HostMachinePerformance host, int increment)
        {
            return (host.EstimatedReservedCpuMHz + increment) > host.TotalCpuMHz;
        }

        private bool WillMemoryReservationOver(HostMachinePerformance host, int increment)
        {
            return (host.EstimatedReservedMemorySize + increment) > host.MemorySize;
        }

        /// <summary>
        /// Makes the kept VM count against the host, so later VMs on the same host are checked
        /// against the raised estimates.
        /// </summary>
        private void IncreaseEstimated(HostMachinePerformance host, int incrementCpuUsage, int incrementMemoryUsage, int incrementCpuReservation, int incrementMemoryReservation)
        {
            host.EstimatedUsage += incrementCpuUsage;
            host.EstimatedMemoryUsage += incrementMemoryUsage;
            host.EstimatedReservedCpuMHz += incrementCpuReservation;
            host.EstimatedReservedMemorySize += incrementMemoryReservation;
            Trace.Log("{0}: cpu={1}|{2},memory={3}|{4}", host.Name, host.EstimatedUsage, host.EstimatedReservedCpuMHz, host.EstimatedMemoryUsage, host.EstimatedReservedMemorySize);
        }

        /// <summary>
        /// Collects the parent hosts of all target VMs, including group members, and splits them
        /// into request and normal scopes by RequiresResourceUsage. It fetches status for both,
        /// fails the children of hosts whose fetch failed or returned nothing, and seeds estimates
        /// from live data.
        /// </summary>
        private void GetHostStatus()
        {
            Dictionary<Guid, HostMachinePerformance> hosts = new Dictionary<Guid, HostMachinePerformance>();
            foreach (VirtualMachinePerformance vm in TargetVMs)
            {
                if (vm.IsEqGroup)
                {
                    vm.EqGroup.ForEach(delegate(VirtualMachinePerformance m)
                    {
                        hosts[m.Parent.MachineId] = m.Parent;
                    });
                }
                else
                {
                    hosts[vm.Parent.MachineId] = vm.Parent;
                }
            }
            Dictionary<Machine, HostMachinePerformance> requestHosts = new Dictionary<Machine, HostMachinePerformance>();
            Dictionary<Machine, HostMachinePerformance> normalHosts = new Dictionary<Machine, HostMachinePerformance>();
            foreach (HostMachinePerformance host in hosts.Values)
            {
                Dictionary<Machine, HostMachinePerformance> target = RequiresResourceUsage(host) ? requestHosts : normalHosts;
                target[host.Machine] = host;
            }
            List<IGetMachineStatus> operations = new List<IGetMachineStatus>();
            if (requestHosts.Count > 0)
            {
                operations.AddRange(GetMachineStatusOperations(requestHosts, MachineStatusScope.Request));
            }
            if (normalHosts.Count > 0)
            {
                operations.AddRange(GetMachineStatusOperations(normalHosts, MachineStatusScope.Normal));
            }
            // No operation means no scope was supported; the children of those hosts were already
            // failed.
            if (operations.Count <= 0)
            {
                return;
            }
            ExecuteGetMachineStatus(operations);
            foreach (IGetMachineStatus operation in operations)
            {
                if (operation.Exception == null)
                {
                    continue;
                }
                Trace.Log("{0} : failed to get machine status -> {1}", operation.Manager.Type, operation.Exception);
                // Each host in a failed operation has its children failed and is removed, so the
                // loop below skips it.
                foreach (Machine host in operation.Machines)
                {
                    if (!hosts.ContainsKey(host.Identifier))
                    {
                        continue;
                    }
                    ErrorProcessGetStatusFailed(hosts[host.Identifier], operation.Exception);
                    hosts.Remove(host.Identifier);
                }
            }
            foreach (HostMachinePerformance host in hosts.Values)
            {
                // The first successful operation that holds status for the host supplies the
                // status and the memory overcommit ratio.
                foreach (IGetMachineStatus operation in operations)
                {
                    if ((operation.Exception != null) || !operation.MachineStatus.ContainsKey(host.MachineId))
                    {
                        continue;
                    }
                    host.Set(operation.MachineStatus[host.MachineId]);
                    host.OverCommitRatio = operation.MemoryOverCommitRatio;
                    break;
                }
                if (!host.HasActualStatus)
                {
                    ErrorProcessGetStatusNotFound(host);
                    continue;
                }
                // Example: a normalized usage of 40 on 4 CPUs gives an estimated usage of 160;
                // negative memory usage is clamped to 0 on the next line.
                host.EstimatedUsage = host.NormalizedUsage * host.CpuCount;
                host.EstimatedMemoryUsage = host.MemoryUsage > 0 ? host.MemoryUsage : 0;
            }
        }
            
        /// <summary>
        /// Fetches live status for target VMs and group members; failures are only traced and do
        /// not fail any VM.
        /// </summary>
        private void GetVMStatus()
        {
            Dictionary<Machine, VirtualMachinePerformance> vms = new Dictionary<Machine, VirtualMachinePerformance>();
            foreach (VirtualMachinePerformance vm in TargetVMs)
            {
                if (vm.IsEqGroup)
                {
                    vm.EqGroup.ForEach(delegate(VirtualMachinePerformance m)
                    {
                        vms[m.Machine] = m;
                    });
                }
                else
                {
                    vms[vm.Machine] = vm;
                }
            }
            IGetMachineStatus[] operations = OperationFactory.GetMachineStatus(MachineStatusScope.Normal, vms.Keys);
            if (operations.Length == 0)
            {
                return;
            }
            ExecuteGetMachineStatus(operations);
            // When every operation failed there is no status to apply, so the loop below is
            // skipped.
            bool allFailed = true;
            foreach (IGetMachineStatus operation in operations)
            {
                if (operation.Exception == null)
                {
                    allFailed = false;
                    continue;

                }
                Trace.Log("{0} : failed to get machine status -> {1}", operation.Manager.Type, operation.Exception);
            }
            if (allFailed)
            {
                return;
            }
            foreach (VirtualMachinePerformance vm in vms.Values)
            {
                foreach (IGetMachineStatus operation in operations)
                {
                    if ((operation.Exception != null) || !operation.MachineStatus.ContainsKey(vm.MachineId))
                    {
                        continue;
                    }
                    vm.Set(operation.MachineStatus[vm.MachineId]);
                    break;
                }
                if (!vm.HasActualStatus)
                {
                    Trace.Log("{0} : failed to get power status", vm.Name);
                }
            }
        }

        /// <summary>
        /// Consults the cache first; a miss computes the value and stores it by host id.
        /// </summary>
        private bool RequiresResourceUsage(HostMachinePerformance host)
        {
            bool requires;
            if (!requiresResourceUsage.TryGetValue(host.MachineId, out requires))
            {
                requires = CheckRequiresResourceUsage(host);
                requiresResourceUsage[host.MachineId] = requires;
            }
            return requires;
        }

        /// <summary>
        /// An unmanaged host never needs resource-usage checks; otherwise one child with resource
        /// usage enabled is enough.
        /// </summary>
        private bool CheckRequiresResourceUsage(HostMachinePerformance host)
        {
            if (host.IsNotManaged)
            {
                return false;
            }
            lock (host.Children)
            {
                foreach (VirtualMachinePerformance vm in host.Children)
                {
                    if (EnabledResourceUsage(vm))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// When no operation supports the scope, all child VMs of these hosts are failed and an
        /// empty array is returned.
        /// </summary>
        private IGetMachineStatus[] GetMachineStatusOperations(Dictionary<Machine, HostMachinePerformance> hosts, MachineStatusScope scope)
        {
            IGetMachineStatus[] operations = OperationFactory.GetMachineStatus(scope, hosts.Keys);
            if (operations.Length <= 0)
            {
                foreach (HostMachinePerformance host in hosts.Values)
                {
                    ErrorProcessGetStatusNotSupported(host);
                }
            }
            return operations;
        }

        /// <summary>
        /// Fails every child VM of the host, with affected machines, because status cannot be
        /// fetched for it.
        /// </summary>
        private void ErrorProcessGetStatusNotSupported(HostMachinePerformance host)
        {
            lock (host.Children)
            {
                foreach (VirtualMachinePerformance vm in host.Children)
                {
                    ErrorProcess(vm.Machine, true, Resource.GetMachineStatus_NotSupported);
                }
            }
        }

        /// <summary>
        /// Fails every child VM, naming the host and the fetch exception's message.
        /// </summary>
        private void ErrorProcessGetStatusFailed(HostMachinePerformance host, Exception exception)
        {
            lock (host.Children)
            {
                foreach (VirtualMachinePerformance vm in host.Children)
                {
                    ErrorProcess(vm.Machine, true, Resource.PowerControl_VM_Failed_HostStatusFailed, ActionType, vm.Name, host.Name, exception.Message);
                }
            }
        }

        /// <summary>
        /// Fails every child VM when the fetch succeeded but held no status for the host.
        /// </summary>
        private void ErrorProcessGetStatusNotFound(HostMachinePerformance host)
        {
            lock (host.Children)
            {
                foreach (VirtualMachinePerformance vm in host.Children)
                {
                    ErrorProcess(vm.Machine, true, Resource.PowerControl_VM_Failed_HostStatusNotFound, ActionType, vm.Name, host.Name);
                }
            }
        }

        /// <summary>
        /// Formats the detail once and uses a not-available text when no current-host reason
        /// exists; for a group, every member receives the same error.
        /// </summary>
        private void ErrorProcessWithDetail(VirtualMachinePerformance vm, bool withAffected, string detailFormat, params object[] args)
        {
            string detail = String.Format(detailFormat, args);
            string hostDetail = GetCurrentHostDetail(vm);
            if (String.IsNullOrEmpty(hostDetail))
            {
                hostDetail = Resource.PowerControl_VM_CurrentHost_NotAvailable;
            }
            if (vm.IsEqGroup)
            {
                vm.EqGroup.ForEach(delegate(VirtualMachinePerformance m)
                {
                    ErrorProcess(m, withAffected, detail, hostDetail);
                });
            }
            else
            {
                ErrorProcess(vm, withAffected, detail, hostDetail);
            }
        }

        private void ErrorProcess(VirtualMachinePerformance vm, bool withAffected, string detail, string hostDetail)
        {
            ErrorProcess(vm.Machine, withAffected, 
                Resource.PowerControl_VM_Failed_Detail, GetActionTypeWithEngine(vm), vm.Name, detail, hostDetail);
        }

        /// <summary>
        /// Targets are reported with the action's own type; other VMs, moved only to make room, are
        /// reported as a move.
        /// </summary>
        protected virtual string GetActionTypeWithEngine(VirtualMachinePerformance vm)
        {
            return vm.IsTarget ? ActionType : Resource.Action_Type_Move;
        }

        private bool IsMoveSupported(VirtualMachinePerformance vm)
        {
            if (!vm.Parent.IsActive)
            {
                return OperationFactory.FailoverVM(vm.Machine, vm.Parent.Manager) != null;
            }
            return OperationFactory.MigrateVM(vm.Machine, vm.Parent.Manager, false) != null;
        }

        /// <summary>
        /// True while any action has the host registered as starting, not only this one.
        /// </summary>
        private bool IsStarting(Machine host)
        {
            return StartingHostRegistry.Instance.IsRegistered(host);
        }
    }
}
