/*
 * Turns a set of target VMs into migrate or move activities toward one destination manager and
 * datastore, then runs them as one workflow. Execute sends each VM to a single-VM or eq-group
 * path; those paths check management-server and strict-dependency rules for suspend or shutdown
 * modes, placement restrictions, NE conflicts, eq membership and capacity before creating an
 * activity. Capacity is held in costReservation from the check until the activity ends or Cleanup
 * releases everything. Activities and dependency machines are keyed by machine id, so the order of
 * creation affects NE conflict detection.
 */
using System;
using System.Collections.Generic;
using static ZenvoNor.ActionSequence.Resource;
using ZenvoNor.Model;
using ZenvoNor.OptimalPlacement;

namespace ZenvoNor.ActionSequence.Parts
{
    /// <summary>
    /// Migrates or moves target VMs to TargetVmsMachine and TargetDatastore; eq-group members are
    /// handled together and capacity for their running targets is reserved all at once.
    /// </summary>
    public class MigrateVMInternal : MultipleMachinesInternal<DependencyManager_Migrate>
    {
        /// <summary>移動先VMsのマネージャー</summary>
        public Manager TargetVmsManager { get; set;}
        /// <summary>移動先VMsの代表マシン</summary>
        public Machine TargetVmsMachine { get; set; }
        /// <summary>移動先データストア</summary>
        public DiskPartition TargetDatastore { get; set; }
        /// <summary>ライブマイグレートするかどうか</summary>
        public bool DoMigrate { get; set; }
        /// <summary>他ラックへ移動するかどうか</summary>
        public bool DoMove { get; set; }
        /// <summary>高可用移行するかどうか</summary>
        public bool DoFailover { get; set; }
        /// <summary>動作状態下で移動を実行するかどうか</summary>
        public bool AutoOn { get; set; }
        /// <summary>サスペンドで移行するかどうか</summary>
        public bool MigrateWithSuspend { get; set; }
        /// <summary>電源オフで移動するかどうか</summary>
        public bool MoveWithShutdown { get; set; }
        /// <summary>システムディスクのみ移動する</summary>
        public bool MoveOnlySystemDisk {get;set;}
        /// <summary>
        /// When true, single VMs skip both the restriction and NE checks and eq groups skip the
        /// restriction check; the eq-membership check and capacity reservation still apply.
        /// </summary>
        public bool IgnoreRestriction { get; set; }

        protected override string ActionType
        {
            // AutoOn selects the auto-on move action type; it also makes every target count as
            // active in EstimatedActive.
            get { return AutoOn ? Action_Type_MoveAutoOn : Action_Type_Move; }
        }
        protected override string DependencyRequiredType
        {
            get { return Dependency_Machine_Destination; }
        }

        /// <summary>
        /// Builds all activities first and schedules them afterwards, so that failed entries can be
        /// removed before anything runs.
        /// </summary>
        protected override void Execute()
        {
            foreach (VirtualMachinePerformance vm in TargetVMs)
            {
                if (vm.IsEqGroup)
                {
                    CreateActivityForEqGroup(vm);
                }
                else
                {
                    CreateActivityForSingleVM(vm);
                }
            }

            // Drops the activity and dependency entry of every machine id in Failed;
            // Dictionary.Remove ignores ids that were never added.
            foreach (Guid id in Failed)
            {
                activities.Remove(id);
                dependencyMachines.Remove(id);
            }

            foreach (Activity activity in activities.Values)
            {
                workflow.Schedule(activity);
            }

            // Dependency scheduling uses destination dependencies and runs after the activities
            // are in the workflow so they can be linked to them.
            foreach (Machine vm in dependencyMachines.Values)
            {
                ScheduleDependency(vm, activities
                    ,m => DependencyManager.GetDependencyDestination(m)
                    ,(id, filter) => DependencyManager.GetDependencyDestinationTo(id, filter)
                    , ActionType, DependencyRequiredType);
            }

            // When every target failed or was skipped, no workflow is executed.
            if (workflow.IsNotEmpty)
            {
                ExecuteWorkflow(workflow);
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure reports an error and returns: already
        /// failed, not a specified target, management server or strictly depended VM in
        /// suspend/shutdown mode, restriction, NE conflict, then capacity.
        /// </summary>
        private void CreateActivityForSingleVM(VirtualMachinePerformance vm)
        {
            if (Failed.Contains(vm.MachineId))
            {
                return;
            }
            // A VM that was not specified as a target is reported as completed without
            // cancellation or error.
            if (!vm.IsSpecifiedTarget)
            {
                NotifyMachineCompleted(vm.Machine, false, null);
                return;
            }
            // migration, move
            if (MigrateWithSuspend || MoveWithShutdown)
            {
                if (IsManagementServer(vm.Machine))
                {
                    ErrorProcessManagementServerVMDown(vm);
                    return;
                }
                if (IsDependedStrictlyForDown(vm))
                {
                    ErrorProcessNotSupportDependedVMDown(vm);
                    return;
                }
            }
            // A VM not estimated to be running gets its activity without restriction, NE or
            // capacity checks and without any reservation.
            if (!EstimatedActive(vm))
            {
                CreateMigrateActivity(vm);
                return;
            }
            if (!IgnoreRestriction)
            {
                if (!IsRestrictionOK(vm, TargetVmsMachine))
                {
                    ErrorProcessAgainstRestriction(vm);
                    return;
                }
                VirtualMachinePerformance conflict = GetNeConflictVM(vm);
                if (conflict != null)
                {
                    ErrorProcessAgainstNe(vm, conflict);
                    return;
                }
            }
            // The reservation made here is released in the activity's OnEnd handler, in
            // UnreserveMachine, or by UnreserveAll in Cleanup.
            if (!costReservation.Reserve(TargetVmsManager, vm.Machine))
            {
                ErrorProcessCapacityOver(vm);
                return;
            }
            CreateMigrateActivity(vm);
        }

        /// <summary>
        /// Sorts the group into running targets, stopped targets and non-targets, then applies the
        /// group rules to the running targets only; stopped targets still get activities on every
        /// path.
        /// </summary>
        private void CreateActivityForEqGroup(VirtualMachinePerformance eq)
        {
            var activeTargets = new List<VirtualMachinePerformance>();
            var inactiveTargets = new List<VirtualMachinePerformance>();
            var notTargetList = new List<Machine>();
            var notTargetActiveOnOtherVMsList = new List<Machine>();
            foreach (VirtualMachinePerformance vm in eq.EqGroup)
            {
                if (vm.IsSpecifiedTarget)
                {
                    if (!Failed.Contains(vm.MachineId))
                    {
                        if (EstimatedActive(vm))
                        {
                            activeTargets.Add(vm);
                        }
                        else
                        {
                            inactiveTargets.Add(vm);
                        }
                    }
                }
                else
                {
                    notTargetList.Add(vm.Machine);
                    // A non-target member running on any host other than TargetVmsMachine blocks
                    // the group, e.g. group {A,B,C} with A and B as running targets and C running
                    // elsewhere makes A and B fail with C named.
                    if (vm.IsActiveOnCmdb && vm.Parent.MachineId != TargetVmsMachine.Identifier)
                    {
                        notTargetActiveOnOtherVMsList.Add(vm.Machine);
                    }
                }
            }
            // migration, move
            if (MigrateWithSuspend || MoveWithShutdown)
            {
                // One management server among the running targets fails the whole running set;
                // every running target, the server included, also gets a failed-member error
                // naming it.
                VirtualMachinePerformance managementServer = activeTargets.Find(m => IsManagementServer(m.Machine));
                if (managementServer != null)
                {
                    ErrorProcessManagementServerVMDown(managementServer);
                    ErrorProcessFailedEqMember(activeTargets, managementServer);
                    activeTargets.Clear();
                }
                // FindAll returns a new list, so removing from inactiveTargets while looping over
                // it is allowed.
                foreach (VirtualMachinePerformance vm in inactiveTargets.FindAll(m => IsManagementServer(m.Machine)))
                {
                    ErrorProcessManagementServerVMDown(vm);
                    inactiveTargets.Remove(vm);
                }
                VirtualMachinePerformance dependended = activeTargets.Find(m => IsDependedStrictlyForDown(m));
                if (dependended != null)
                {
                    ErrorProcessNotSupportDependedVMDown(dependended);
                    ErrorProcessFailedEqMember(activeTargets, dependended);
                    activeTargets.Clear();
                }
                foreach (VirtualMachinePerformance vm in inactiveTargets.FindAll(m => IsDependedStrictlyForDown(m)))
                {
                    ErrorProcessNotSupportDependedVMDown(vm);
                    inactiveTargets.Remove(vm);
                }
            }
            // Reached also after the suspend/shutdown checks cleared the running set; non-targets
            // are reported completed and only the stopped targets proceed.
            if (activeTargets.Count <= 0)
            {
                NotifyMachineCompleted(notTargetList, false, null);
                CreateMigrateActivity(inactiveTargets);
                return;
            }

            // The restriction check is made for the whole group entry, not for each running
            // target.
            if (!IgnoreRestriction && !IsRestrictionOK(eq, TargetVmsMachine))
            {
                ErrorProcessAgainstRestriction(activeTargets);
                NotifyMachineCompleted(notTargetList, false, null);
                CreateMigrateActivity(inactiveTargets);
                return;
            }
            if (notTargetActiveOnOtherVMsList.Count > 0)
            {
                ErrorProcessAgainstEq(activeTargets, notTargetActiveOnOtherVMsList);
                NotifyMachineCompleted(notTargetList, false, null);
                CreateMigrateActivity(inactiveTargets);
                return;
            }
            // reserve all targets or none
            var resourceManagerTargetMachines = activeTargets.ConvertAll(vm => vm.Machine);
            // Reserves capacity for all running targets in one call, so one VM that does not fit
            // fails the whole running set.
            if (!costReservation.Reserve(TargetVmsManager, resourceManagerTargetMachines))
            {
                ErrorProcessCapacityOverEq(activeTargets);
                NotifyMachineCompleted(notTargetList, false, null);
                CreateMigrateActivity(inactiveTargets);
                return;
            }
            // Running targets are created before stopped ones, which affects what GetNeConflictVM
            // later finds in activities.
            CreateMigrateActivity(activeTargets);
            CreateMigrateActivity(inactiveTargets);
        }

        /// <summary>
        /// Created on first use and reused for every later strict-dependency check of this
        /// instance.
        /// </summary>
        private DependencyManager_Shutdown dmForDown = null;
        private bool IsDependedStrictlyForDown(VirtualMachinePerformance vm)
        {
            if (dmForDown == null)
            {
                dmForDown = new DependencyManager_Shutdown();
            }
            return dmForDown.IsDependedStrictly(vm.Machine);
        }

        private bool EstimatedActive(VirtualMachinePerformance vm)
        {
            // Example: AutoOn false, VM active on CMDB, DoMigrate false, DoMove true,
            // MoveWithShutdown true gives false, so the VM is treated as stopped.
            bool active = AutoOn || (vm.IsActiveOnCmdb ? (DoMigrate || (DoMove && !MoveWithShutdown)) : false);
            Trace.Log("{0} : power={1}, active={2}", vm.Name, vm.Machine.PowerStatus, active);
            return active;
        }

        /// <summary>
        /// Finds the first NE-group member that would share the destination: a running target that
        /// already has an activity and has not failed, or a running non-target already on
        /// TargetVmsMachine.
        /// </summary>
        private VirtualMachinePerformance GetNeConflictVM(VirtualMachinePerformance vm)
        {
            if (vm.NeGroup == null || vm.NeGroup.Count <= 0)
            {
                return null;
            }
            foreach (VirtualMachinePerformance conflict in vm.NeGroup)
            {
                if (conflict.IsSpecifiedTarget)
                {
                    // Only activities created earlier count, so with targets A and B in one NE
                    // group the later-processed one fails and the earlier one proceeds.
                    if (EstimatedActive(conflict) && activities.ContainsKey(conflict.MachineId) && !Failed.Contains(conflict.MachineId))
                    {
                        return conflict;
                    }
                }
                // target is specified machine's parent only
                else if (conflict.IsActiveOnCmdb && conflict.Parent.MachineId == TargetVmsMachine.Identifier)
                {
                    return conflict;
                }

            }
            return null;
        }

        private void CreateMigrateActivity(List<VirtualMachinePerformance> vmList)
        {
            foreach (VirtualMachinePerformance vm in vmList)
            {
                CreateMigrateActivity(vm);
            }
        }

        /// <summary>
        /// Builds one activity and registers it under the VM's machine id; a second call for the
        /// same id replaces the first entry.
        /// </summary>
        private void CreateMigrateActivity(VirtualMachinePerformance vm)
        {
            MigrateVMActivity migrate = ActivityMaker.Migrate(vm.Machine, new Manager[]{TargetVmsManager}, TargetDatastore, 
                DoMigrate, DoMove, DoFailover, AutoOn, MigrateWithSuspend, MoveWithShutdown,MoveOnlySystemDisk);
            migrate.SkipLock = true;
            migrate.OnEnd += delegate(Activity finished)
            {
                // An unknown result leaves the reservation in place and sends no completion;
                // Cleanup releases it later.
                if (finished.Result == ActivityResult.unknown)
                {
                    return;
                }
                costReservation.Unreserve(vm.Machine);
                // Cancel marks the machine as cancelled, and only a failure passes the activity's
                // exception on.
                NotifyMachineCompleted(vm.Machine, finished.Result == ActivityResult.cancel
                    , finished.Result == ActivityResult.failure ? finished.Exception : null);
            };
            migrate.ProgressChanged += delegate(Object sender, EventArgs args)
            {
                var activity = sender as Activity;
                if (activity == null)
                {
                    return;
                }
                NotifyMachineProgressChanged(vm.Machine, activity.Progress);
            };
            activities[vm.MachineId] = migrate;
            // Only VMs flagged as having dependencies are kept for ScheduleDependency in Execute.
            if (vm.Dependency)
            {
                dependencyMachines[vm.MachineId] = vm.Machine;
            }
        }

        private void ErrorProcessAgainstRestriction(VirtualMachinePerformance vm)
        {
            ErrorProcess(vm.Machine, vm.Dependency, MigrateVM_AgainstRestriction, vm.Name, TargetVmsMachine.Name);
        }

        private void ErrorProcessAgainstRestriction(List<VirtualMachinePerformance> vmList)
        {
            foreach (VirtualMachinePerformance vm in vmList)
            {
                ErrorProcessAgainstRestriction(vm);
            }
        }

        private void ErrorProcessAgainstEq(List<VirtualMachinePerformance> vmList, List<Machine> notTargetActiveOnOtherVms)
        {
            String inActiveEqMembers = String.Join(",", notTargetActiveOnOtherVms.ConvertAll(m => m.Name));
            foreach (VirtualMachinePerformance vm in vmList)
            {
                ErrorProcess(vm.Machine, vm.Dependency, MigrateVM_AgainstEq, vm.Name, TargetVmsMachine.Name
                    , inActiveEqMembers);
            }
        }

        private void ErrorProcessAgainstNe(VirtualMachinePerformance vm, VirtualMachinePerformance conflict)
        {
            ErrorProcess(vm.Machine, vm.Dependency, MigrateVM_AgainstNe, vm.Name, TargetVmsMachine.Name, conflict.Name);
        }

        private void ErrorProcessCapacityOver(VirtualMachinePerformance vm)
        {
            ErrorProcess(vm.Machine, vm.Dependency, MigrateVM_CapacityOver, vm.Name, TargetVmsMachine.Name);
        }

        private void ErrorProcessCapacityOverEq(List<VirtualMachinePerformance> vmList)
        {
            // Each VM's message names the whole group, e.g. "A,B" for both A and B.
            String overTargetVms = string.Join(",", vmList.ConvertAll(m => m.Name));
            foreach (VirtualMachinePerformance vm in vmList)
            {
                ErrorProcess(vm.Machine, vm.Dependency, MigrateVM_CapacityOver, overTargetVms, TargetVmsMachine.Name);
            }
        }

        private void ErrorProcessManagementServerVMDown(VirtualMachinePerformance vm)
        {
            // Called only in suspend or shutdown mode; MigrateWithSuspend picks the suspend
            // message, otherwise the shutdown one.
            ErrorProcess(vm.Machine, vm.Dependency, MigrateWithSuspend ?
                MigrateVM_CannotSuspendManagementServer : MigrateVM_CannotShutdownManagementServer, vm.Name);
        }

        private void ErrorProcessNotSupportDependedVMDown(VirtualMachinePerformance vm)
        {
            ErrorProcess(vm.Machine, vm.Dependency, MigrateWithSuspend ?
                MigrateVM_NotSupportDependedWithSuspend : MigrateVM_NotSupportDependedWithShutdown, vm.Name);
        }

        private void ErrorProcessFailedEqMember(List<VirtualMachinePerformance> vmList, VirtualMachinePerformance failed)
        {
            foreach (VirtualMachinePerformance vm in vmList)
            {
                ErrorProcess(vm.Machine, vm.Dependency, MigrateVM_FailedEqMember, vm.Name, failed.Name);
            }
        }

        /// <summary>
        /// Releases one machine's capacity reservation when the base class asks for it.
        /// </summary>
        protected override void UnreserveMachine(Machine machine)
        {
            costReservation.Unreserve(machine);
        }

        #region task cycle
        private Workflow workflow = new Workflow();
        private CostReservationManager costReservation = new CostReservationManager();
        /// <summary>
        /// Activities of this run keyed by machine id; GetNeConflictVM reads it as the set of VMs
        /// already accepted.
        /// </summary>
        private Dictionary<Guid, Activity> activities = new Dictionary<Guid, Activity>();
        private Dictionary<Guid, Machine> dependencyMachines = new Dictionary<Guid, Machine>();

        public override void Cancel()
        {
            Trace.Log("called");
            // Cancels the base first, then the running workflow.
            base.Cancel();
            if (workflow != null)
            {
                workflow.Cancel();
            }
        }

        /// <summary>
        /// Only the workflow is unlocked; the base implementation is not called.
        /// </summary>
        public override void Unlock()
        {
            Trace.Log("called");
            if (workflow != null)
            {
                workflow.Unlock();
            }
        }

        protected override void Cleanup()
        {
            Trace.Log("called");
            base.Cleanup();
            // Releases every reservation still held, including those of activities that ended with
            // an unknown result or never ran.
            costReservation.UnreserveAll();
            if (workflow != null)
            {
                workflow.Cleanup();
            }
        } 
        #endregion
    }

}
