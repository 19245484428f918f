/*
 * Plans a reboot of target machines and of the machines that depend on them. PreExecute runs the
 * base steps, then rejects management servers when the dependency manager holds several targets,
 * then fetches the real power state of some auto-added physical hosts. PreCheckPM and PreCheckVM
 * then drop auto-added machines that need no reboot, removing them from TargetMachines and caching
 * each skip decision in skipAutoRebootResult. At scheduling time, physical hosts get one reboot
 * activity and VMs are split into reboot or startup by their activity. Dependency machines get a
 * shutdown followed by a startup, linked across machines through the dependency manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ZenvoNor.OptimalPlacement;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.ActionSequence;
using Resource = ZenvoNor.ActionSequence.Resource;

namespace ZenvoNor.ActionSequence.Parts
{
    public abstract class OptimizedRebootInternalBase<TDependencyManager> : OptimizedPowerControlUpInternal<TDependencyManager>
        where TDependencyManager : DependencyManager, new()
    {
        /// <summary>
        /// Host-side manager returned by DependencyManagerHost; it is always a startup manager,
        /// whatever TDependencyManager is.
        /// </summary>
        private DependencyManager_Startup dependencyManagerHost = new DependencyManager_Startup();

        /// <summary>
        /// Progress split point for dependency machines: shutdown reports from 0 to 50 and startup
        /// from 50 to 100.
        /// </summary>
        private const int progressMachineDown = 50;

        public OptimizedRebootInternalBase()
        {
            this.PartsDescription = Resource.PartsDescription_Reboot;
        }

        protected override string ActionType
        {
            get { return Resource.Action_Type_Reboot; }
        }

        protected override string GetActionType(Machine machine)
        {
            // Machines that the dependency manager marks as auto-startup are labeled as startup
            // rather than reboot.
            return IsAutoStartup(machine) ? Resource.Action_Type_Startup : ActionType;
        }

        protected override string GetActionTypeWithEngine(VirtualMachinePerformance vm)
        {
            // VMs that are not targets are labeled as moves.
            return vm.IsTarget ? GetActionType(vm.Machine) : Resource.Action_Type_Move;
        }

        protected override string DependencyRequiredType
        {
            get { return Resource.Dependency_Machine_DependencyRelated; }
        }

        protected override bool WillRebootActiveTargetHost
        {
            get { return true; }
        }

        protected override bool DependencyRequiredFirst
        {
            get { return false; }
        }

        protected override DependencyManager_Startup DependencyManagerHost
        {
            get { return this.dependencyManagerHost; }
        }

        protected override void PreExecute()
        {
            base.PreExecute();
            this.CheckForManagementServer();
            this.GetPMStatus();
        }

        private void CheckForManagementServer()
        {
            // The check runs only when the dependency manager holds two or more targets; a lone
            // target may be the management server.
            if (this.DependencyManager.TargetMachines.Count <= 1)
            {
                return;
            }
            foreach (var source in this.TargetMachines.Values)
            {
                if (this.IsManagementServer(source.Machine))
                {
                    this.ErrorProcess(source.Machine, source.Dependency,
                        Resource.Reboot_ManagementServer_ExistsOtherTarget, source.Machine.Name);
                }
            }
        }

        protected override bool PreCheckPM(MachinePerformance pm)
        {
            // Physical hosts that were not added automatically always pass; only auto-added ones
            // go through PreCheckMachine.
            return this.IsAutoDependency(pm) ? PreCheckMachine(pm, false) : true;
        }

        protected override bool PreCheckVM(VirtualMachinePerformance vm)
        {
            if (!this.IsAutoDependency(vm))
            {
                return true;
            }
            else if (vm.IsEqGroup)
            {
                var normals = new List<VirtualMachinePerformance>();
                foreach (var member in vm.EqGroup)
                {
                    // A member that fails is also reported and removed from TargetMachines by
                    // PreCheckMachine.
                    if (this.PreCheckMachine(member, true))
                    {
                        normals.Add(member);
                    }
                }
                if (normals.Count == vm.EqGroup.Count)
                {
                    return true;
                }
                else if (normals.Count <= 0)
                {
                    return false;
                }
                else
                {
                    vm.InitEqGroup(normals);
                    return true;
                }
            }
            else
            {
                return this.PreCheckMachine(vm, false);
            }
        }

        /// <summary>
        /// Specified targets are always kept. Auto-startup machines are kept unless SkipAutoStartup
        /// says otherwise, and all others are kept unless SkipAutoReboot says otherwise. A dropped
        /// machine is reported as completed with false and removed from TargetMachines.
        /// </summary>
        private bool PreCheckMachine(MachinePerformance m, bool isEqMember)
        {
            if (m.IsSpecifiedTarget)
            {
                return true;
            }
            else if (this.IsAutoStartup(m.Machine))
            {
                if (!this.SkipAutoStartup(m, isEqMember))
                {
                    return true;
                }
            }
            else if (!this.SkipAutoReboot(m))
            {
                return true;
            }
            this.NotifyMachineCompleted(m.Machine, false, null);
            // After removal, SkipAutoReboot(Machine) treats this machine as skipped for any later
            // machine that depends on it.
            this.TargetMachines.Remove(m.MachineId);
            return false;
        }

        /// <summary>
        /// Skipped when the machine has no dependency sources, or when every source is auto-startup
        /// or itself skipped. One rebooted source is enough to keep it.
        /// </summary>
        private bool SkipAutoStartup(MachinePerformance m, bool isEqMember)
        {
            var dependencyManager = this.DependencyManager;
            var srcs = dependencyManager.GetAllDependencySource(m.Machine);
            if (srcs == null || srcs.Count <= 0)
            {
                return true;
            }
            foreach (var src in srcs)
            {
                if (!this.IsAutoStartup(src) && !this.SkipAutoReboot(src))
                {
                    return false;
                }
            }
            // An equivalence-group member that is active in the CMDB is kept but no longer counted
            // as an auto target, and no skip notice is logged.
            if (isEqMember && m.IsActiveOnCmdb)
            {
                m.IsAutoTarget = false;
                return false;
            }
            this.NotifyAndLog(EventHistoryLevel.Info, Resource.Reboot_Machine_SkipDependencyAutoStartup, m.Name);
            return true;
        }

        /// <summary>
        /// A machine missing from TargetMachines, because it was never added or was already
        /// removed, counts as skipped.
        /// </summary>
        private bool SkipAutoReboot(Machine m)
        {
            MachinePerformance mp;
            if (!this.TargetMachines.TryGetValue(m.Identifier, out mp))
            {
                return true;
            }
            return SkipAutoReboot(mp);
        }

        /// <summary>
        /// Results are cached per machine id, so the info notice is logged at most once per machine
        /// for this instance.
        /// </summary>
        private bool SkipAutoReboot(MachinePerformance machine)
        {
            bool skipAutoReboot;
            if (this.skipAutoRebootResult.TryGetValue(machine.MachineId, out skipAutoReboot))
            {
                return skipAutoReboot;
            }
            // Skipped when no specified or auto-reboot target depends on this machine and its
            // status does not count as active.
            skipAutoReboot = this.IsPureDependencySourceFromTarget(machine, m => m.IsSpecifiedTarget || this.IsAutoRebootTarget(m))
                && !this.IsAutoRebootTargetStatus(machine);
            if (skipAutoReboot)
            {
                this.NotifyAndLog(EventHistoryLevel.Info,
                    Resource.Reboot_Machine_SkipInactiveDependencySource, machine.Name);
            }
            this.skipAutoRebootResult[machine.MachineId] = skipAutoReboot;
            return skipAutoReboot;
        }

        private bool IsAutoRebootTarget(MachinePerformance m)
        {
            return this.IsDependencyRequired(m) && this.IsAutoRebootTargetStatus(m);
        }

        /// <summary>
        /// An unknown live status counts as rebootable. Otherwise the machine must be active either
        /// live or in the CMDB.
        /// </summary>
        private bool IsAutoRebootTargetStatus(MachinePerformance m)
        {
            return (!m.HasActualStatus) || m.IsActive || m.IsActiveOnCmdb;
        }

        /// <summary>
        /// Cache for SkipAutoReboot(MachinePerformance), keyed by machine id; nothing here clears
        /// it.
        /// </summary>
        private Dictionary<Guid, bool> skipAutoRebootResult = new Dictionary<Guid, bool>();

        protected override IEngine_PowerControl CreateEngine()
        {
            return this.EngineFactory.Reboot();
        }

        protected override void SchedulePowerControlPMs(Workflow workflow, List<Machine> pms)
        {
            // All physical hosts go into a single reboot activity.
            this.SchedulePMActivity<RebootActivity>(workflow, ActivityMaker.Reboot(this.IsQuick, pms.ToArray()));
        }

        protected override void SchedulePowerControlVMs(Workflow workflow, List<VirtualMachinePerformance> vms)
        {
            // VMs that IsActive reports as active are rebooted; inactive ones are started up
            // instead.
            var activeVMs = new List<VirtualMachinePerformance>();
            var inactiveVMs = new List<VirtualMachinePerformance>();
            foreach (var vm in vms)
            {
                (this.IsActive(vm) ? activeVMs : inactiveVMs).Add(vm);
            }
            if (activeVMs.Count > 0)
            {
                foreach (var rebootVMAct in ActivityMaker.RebootVMs(this.IsQuick, activeVMs))
                {
                    this.ScheduleVMActivity<RebootActivity>(workflow, rebootVMAct);
                }
            }
            if (inactiveVMs.Count > 0)
            {
                foreach (var startupVMAct in ActivityMaker.StartupVMs(this.IsQuick, inactiveVMs))
                {
                    this.ScheduleVMActivity<StartupActivity>(workflow, startupVMAct);
                }
            }
        }

        protected override void SchedulePowerControlDependencyMachines(Workflow workflow, List<MachinePerformance> dependencyMachines)
        {
            // Every dependency machine gets a startup in the 50 to 100 progress range. Machines
            // that are not auto-startup, and are either physical or active VMs, also get a
            // shutdown in the 0 to 50 range, and their startup runs only after that shutdown
            // succeeds. Inactive VMs therefore get a startup only.
            var dependencyShutdownActivities = new Dictionary<Guid, Activity>();
            var dependencyStartupActivities = new Dictionary<Guid, Activity>();
            foreach (var m in dependencyMachines)
            {
                var startupAct = ActivityMaker.Startup(this.IsQuick, m.Machine);
                this.ScheduleMachineActivity<StartupActivity>(workflow, startupAct, true, progressMachineDown, 100);
                dependencyStartupActivities[m.MachineId] = startupAct;
                if (!this.IsAutoStartup(m.Machine) && (!IsVM(m.Machine) || this.IsActive(m)))
                {
                    var shutdownAct = ActivityMaker.Shutdown(IsVMServer(m.Machine), m.Machine);
                    this.ScheduleMachineActivity<ShutdownActivity>(workflow, shutdownAct, false, 0, progressMachineDown);
                    dependencyShutdownActivities[m.MachineId] = shutdownAct;
                    startupAct.ScheduleAfterSuccess(shutdownAct);
                }
            }
            // This second pass runs after every activity exists, so ScheduleDependency can link
            // activities across machines: shutdowns are ordered by dependency sources and startups
            // by dependency destinations.
            foreach (var m in dependencyMachines)
            {
                ScheduleDependency(m.Machine, dependencyShutdownActivities, DependencyManager.GetDependencySource, DependencyManager.GetDependencySourceTo,
                    Resource.Action_Type_Shutdown, Resource.Dependency_Machine_Source);
                ScheduleDependency(m.Machine, dependencyStartupActivities, DependencyManager.GetDependencyDestination, DependencyManager.GetDependencyDestinationTo,
                    Resource.Action_Type_Startup, Resource.Dependency_Machine_Destination);
            }
        }

        private bool IsActive(MachinePerformance m)
        {
            // Live status is used when known; otherwise the CMDB state is used.
            return m.HasActualStatus ? m.IsActive : m.IsActiveOnCmdb;
        }

        protected override bool UseActualVMStatus
        {
            get { return true; }
        }

        /// <summary>
        /// Live status is fetched only for target physical hosts that were added automatically and
        /// that no specified target depends on. Power-status operations are tried first. A host
        /// still in getStatusPMs afterwards, because its operation failed or returned no status for
        /// it, falls back to an operating-system status query. When no power-status operation can
        /// be built, every host goes straight to that fallback.
        /// </summary>
        private void GetPMStatus()
        {
            if (this.TargetPMs.Count <= 0)
            {
                return;
            }
            var getStatusPMs = new Dictionary<Guid, MachinePerformance>();
            var getStatusReqs = new List<Machine>();
            foreach (var m in this.TargetPMs)
            {
                if (this.IsAutoDependency(m) && this.IsPureDependencySource(m))
                {
                    getStatusPMs[m.MachineId] = m;
                    getStatusReqs.Add(m.Machine);
                }
            }
            if (getStatusPMs.Count <= 0)
            {
                return;
            }
            var getStatusOps = OperationFactory.GetMachineStatus(MachineStatusScope.Power, getStatusReqs);
            if (getStatusOps.Length <= 0)
            {
                this.GetOperatingSystemStatus(getStatusPMs.Values);
                return;
            }
            this.ExecuteGetMachineStatus(getStatusOps);
            foreach (var getStatusOp in getStatusOps)
            {
                // A failed operation is logged and skipped, so its machines stay in getStatusPMs
                // and reach the fallback.
                if (getStatusOp.Exception != null)
                {
                    Trace.Log("{0} : failed to get machine status -> {1}", getStatusOp.Manager.Type, getStatusOp.Exception);
                    continue;
                }
                foreach (var m in getStatusOp.Machines)
                {
                    MachineStatus status;
                    MachinePerformance mp;
                    if (getStatusOp.MachineStatus.TryGetValue(m.Identifier, out status)
                        && getStatusPMs.TryGetValue(m.Identifier, out mp))
                    {
                        mp.Set(status);
                        // Removing the host marks it as resolved so the fallback skips it.
                        getStatusPMs.Remove(m.Identifier);
                    }
                }
            }
            if (getStatusPMs.Count > 0)
            {
                this.GetOperatingSystemStatus(getStatusPMs.Values);
            }
        }

        private void GetOperatingSystemStatus(ICollection<MachinePerformance> machines)
        {
            foreach (var m in machines)
            {
                this.GetOperatingSystemStatus(m);
            }
        }

        /// <summary>
        /// Each operating-system status operation is tried in turn until one succeeds. Power status
        /// comes from it: an active operating system means active power, and anything else means
        /// inactive. An error is recorded when no operation exists or HasActualStatus is still
        /// false afterwards.
        /// </summary>
        private void GetOperatingSystemStatus(MachinePerformance m)
        {
            var getStatusOps = OperationFactory.GetOperatingSystemStatus(m.Machine);
            if (getStatusOps.Length <= 0)
            {
                ErrorProcessFailedGetStatus(m); return;
            }
            foreach (var op in getStatusOps)
            {
                op.Invoke();
                if (op.Exception != null)
                {
                    Trace.Log("{0} : failed to get os status -> {1}", op.Manager.Type, op.Exception);
                    continue;
                }
                var status = new MachineStatus();
                status.OperatingSystemStatus = op.OperatingSystemStatus;
                status.PowerStatus = op.OperatingSystemStatus == OperatingSystemStatus.Active ?
                    PowerStatus.Active : PowerStatus.Inactive;
                m.Set(status);
                break;
            }
            if (!m.HasActualStatus)
            {
                this.ErrorProcessFailedGetStatus(m);
            }
        }

        private void ErrorProcessFailedGetStatus(MachinePerformance m)
        {
            this.ErrorProcess(m.Machine, true,
                Resource.Action_Machine_Failed_Detail,
                this.ActionType, m.Name, string.Format(Resource.Action_Detail_FailedGetStatus1, m.Name));
        }

        private bool IsPureDependencySource(MachinePerformance machine)
        {
            return this.IsPureDependencySourceFromTarget(machine, m => m.IsSpecifiedTarget);
        }

        /// <summary>
        /// A machine qualifies when it is not specified, needs a dependency, is not auto-startup,
        /// and no target accepted by isTarget appears in its GetDependencySourceAll map. A null or
        /// empty map qualifies at once.
        /// </summary>
        private bool IsPureDependencySourceFromTarget(MachinePerformance m, Func<MachinePerformance, bool> isTarget)
        {
            if (m.IsSpecifiedTarget || !this.IsDependencyRequired(m) || IsAutoStartup(m.Machine))
            {
                return false;
            }
            var dependencyManager = this.DependencyManager;
            var dsts = dependencyManager.GetDependencySourceAll(m.Machine);
            if (dsts == null || dsts.Count <= 0)
            {
                return true;
            }
            // For example, if a specified target's id is a key in dsts, the machine is not a pure
            // source and the method returns false.
            foreach (var t in TargetMachines.Values)
            {
                if (isTarget(t) && dsts.ContainsKey(t.MachineId))
                {
                    return false;
                }
            }
            return true;
        }
        private bool IsAutoStartup(Machine machine)
        {
            var dm = DependencyManager;
            return dm.IsAutoStartup(machine);
        }
    }
}
