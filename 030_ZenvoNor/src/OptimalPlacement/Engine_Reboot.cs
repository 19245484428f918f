/*
 * Reboot engine: each target VM is rebooted or started. When placement moves it, its shutdown,
 * migration and host startup are chained so that each step waits for the previous one to succeed.
 * A VM is rebooted only if it is active, not auto-started by dependencies, and a target; any other
 * VM is only started. Management servers that are not dependency machines are migrated without a
 * prior shutdown and then rebooted. Shutdowns of dependency machines are recorded while activities
 * are scheduled and consumed later by ScheduleDependency, so that must run after scheduling.
 * Progress is split at ProgressVMDown (50) when no host must start first, and at ProgressHostUp
 * when one does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenvoNor.ActionSequence;
using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    // ZenvoNor.Resource of the one library would hide this part's resources otherwise.
    using Resource = ZenvoNor.ActionSequence.Resource;
    /// <summary>
    /// IEngine_Reboot が処理を実行するエンジンの実装クラスです。
    /// </summary>
    internal class Engine_Reboot<T> : Engine_PowerControl<T, IEngine_PowerControl>
        where T : TaltanorDev.Strategy_Reboot, new()
    {
        /// <summary>
        /// 管理サーバとして扱う仮想化サーバの機器種別
        /// </summary>
        private const MachineSubType virtualizationServerTypes = MachineSubType.HYPER_V_TYPE | MachineSubType.KVM_TYPE;

        /// <summary>
        /// 従属機能でシャットダウンするマシンのリスト
        /// </summary>
        private List<Machine> dependencyShutdownMachines = new List<Machine>();

        /// <summary>
        /// 従属機能でシャットダウンするマシンの Shutdown Activity のハッシュ
        /// </summary>
        private Dictionary<Guid, Activity> dependencyShutdownActivities = new Dictionary<Guid, Activity>();

        #region IEngine_PowerControl の実装

        public Engine_Reboot()
        {
            Strategy.Engine = this;
        }

        #endregion IEngine_PowerControl の実装

        #region IEngine_ImmediateVMPlacement の実装

        protected override int ProgressVMDown
        {
            // The first half of progress covers the shutdown, and the second half covers the
            // migration or startup that follows it.
            get { return 50; }
        }

        #endregion IEngine_ImmediateVMPlacement の実装

        #region オーバーライド

        // 実行予約成功メッセージを出力する
        protected override void NotifyHowToDo(VirtualMachinePerformance vm)
        {
            // Non-target VMs were only moved for room, so they only get a move notice.
            if (!vm.IsTarget)
            {
                NotifyIfMove(vm);
                return;
            }

            HostMachinePerformance host = vm.SimulatedParent;
            // Active VMs that are not auto-started get reboot wording, and all others get startup
            // wording. Within each group, a host being started takes priority over a host being
            // waited for. For example, an active VM moving to a host that is starting gets
            // Reboot_VM_ShutdownAndMove_StartupHost.
            string messageId =
                IsActive(vm) && !IsAutoStartup(vm) ?
                (WillStartup(host) ?
                (WillMove(vm) ? Resource.Reboot_VM_ShutdownAndMove_StartupHost : Resource.Reboot_VM_Reboot_StartupHost) :
                (WillWait(host) ?
                (WillMove(vm) ? Resource.Reboot_VM_ShutdownAndMove_WaitHost : Resource.Reboot_VM_Reboot_WaitHost) :
                (WillMove(vm) ? Resource.Reboot_VM_ShutdownAndMove_ActiveHost : Resource.Reboot_VM_Reboot_ActiveHost))) :
                (WillStartup(host) ? Resource.Startup_VM_Startup_StartupHost :
                (WillWait(host) ? Resource.Startup_VM_Startup_WaitHost :
                Resource.Startup_VM_Startup_ActiveHost));

            NotifyAndLog(EventHistoryLevel.Info, messageId, vm.Name, host.Name);
        }

        #endregion

        #region IEngine_PowerControl の実装

        /// <summary>
        /// parameter 分類した再起動、startup のワークフローを作る
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="vmList"></param>
        protected override void ScheduleActivityWithoutMove(Workflow workflow, List<VirtualMachinePerformance> vmList)
        {
            List<VirtualMachinePerformance> toReboot, toStartup;
            // A VM that CanShutdown is rebooted; any other VM is only started.
            ClassifyVMs(vmList, out toReboot, out toStartup);

            if (toReboot.Count > 0)
            {
                List<RebootActivity> rebootActivities = ActivityMaker.RebootVMs(IsQuick, toReboot);
                foreach (RebootActivity activity in rebootActivities)
                {
                    SetPostProcessForVM(activity);
                    // With no host startup in front, each reboot uses the full 0 to 100 progress
                    // range.
                    SetProgressProcess(activity, 0, 100);
                    workflow.Schedule(activity);
                }
            }

            if (toStartup.Count > 0)
            {
                // 再起動を付加できないVMの起動位置付
                ScheduleStartup(workflow, toStartup);
            }
        }

        /// <summary>
        /// parameter 分類した再起動、startup のワークフローを作る
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="vmList"></param>
        /// <param name="hostActivity"></param>
        protected override void ScheduleActivityWithoutMove(Workflow workflow, List<VirtualMachinePerformance> vmList, Activity hostActivity)
        {
            // The host activity's failure handler and progress cover every VM in the list, before
            // any reboot is chained to it.
            SetPostProcessIfNotSuccess(hostActivity, vmList);
            SetProgressProcess(hostActivity, vmList, 0, ProgressHostUp);
            List<VirtualMachinePerformance> toReboot, toStartup;
            ClassifyVMs(vmList, out toReboot, out toStartup);

            if (toReboot.Count > 0)
            {
                List<RebootActivity> rebootActivities = ActivityMaker.RebootVMsOnSameHost(IsQuick, toReboot);
                foreach (RebootActivity activity in rebootActivities)
                {
                    SetPostProcessForVM(activity);
                    SetProgressProcess(activity, ProgressHostUp, 100);
                    workflow.Schedule(activity);
                    // Each reboot waits for the host activity to succeed and reports progress from
                    // ProgressHostUp to 100.
                    activity.ScheduleAfterSuccess(hostActivity);
                }
            }

            if (toStartup.Count > 0)
            {
                // 再起動を付加できないVMの起動位置付
                ScheduleStartup(workflow, toStartup, hostActivity);
            }
        }

        /// <summary>
        /// Migrate, Shutdown, Reboot/Startupを対応付け
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="vm"></param>
        /// <param name="hostActivity"></param>
        protected override void ScheduleActivityWithMove(Workflow workflow, VirtualMachinePerformance vm, Activity hostActivity)
        {
            // Dependency machines take the ordinary path even when they are management servers.
            if (!vm.Dependency && IsManagementServer(vm.Machine))
            {
                ScheduleActivityWithMoveForManagementServer(workflow, vm, hostActivity);
                return;
            }

            // Migrate
            Activity migrateActivity = CreateAndScheduleMoveActivity(workflow, vm,
                hostActivity == null ? ProgressVMDown : ProgressHostUp, 100);

            // ホスト起動処理と待合せ
            if (hostActivity != null)
            {
                SetPostProcessIfNotSuccess(hostActivity, vm);
                SetProgressProcess(hostActivity, vm, 0, ProgressHostUp);
                migrateActivity.ScheduleAfterSuccess(hostActivity);
            }

            // Shutdown成功後 Migrate
            if (!CanShutdown(vm))
            {
                // シャットダウンしない場合は、コスト情報の解放指示を登録します
                if (vm.IsActiveOnCmdb && !vm.Dependency)
                    SetReleaseCostActivity(migrateActivity, vm);
                return;
            }

            // With a host activity, the range 0 to 0 is empty, so CreateAndScheduleShutdown sets
            // no progress for the shutdown.
            Activity shutdownActivity = CreateAndScheduleShutdown(workflow, vm, 0,
                (hostActivity == null ? ProgressVMDown : 0),
                SetPostProcessForVMIfNotSuccess);

            // The migration now waits for both the shutdown and, if one exists, the host activity.
            migrateActivity.ScheduleAfterSuccess(shutdownActivity);
            // コスト情報の解放指示を登録します
            if (vm.IsActiveOnCmdb)
                SetReleaseCostActivity(shutdownActivity, vm);
        }

        /// <summary>
        /// StartupやReboot単機能と従属処理のActivityを関連づけます。
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="vm"></param>
        /// <param name="hostActivity"></param>
        protected override void ScheduleActivityDependencyWithoutMove(Workflow workflow, VirtualMachinePerformance vm, Activity hostActivity)
        {
            // Startup
            Activity startupActivity = CreateAndScheduleStartup(workflow, vm,
                hostActivity == null ? ProgressVMDown : ProgressHostUp,
                100, SetPostProcessForVM);

            // ホスト起動処理と待合せ
            if (hostActivity != null)
            {
                SetPostProcessIfNotSuccess(hostActivity, vm);
                SetProgressProcess(hostActivity, vm, 0, ProgressHostUp);
                startupActivity.ScheduleAfterSuccess(hostActivity);
            }

            // Shutdown成功後 Startup
            if (!CanShutdown(vm))
            {
                return;
            }

            startupActivity.ScheduleAfterSuccess(CreateAndScheduleShutdown(workflow, vm, 0,
                (hostActivity == null ? ProgressVMDown : 0),
                SetPostProcessForVMIfNotSuccess));
        }

        /// <summary>
        /// 従属処理対象でMigration対象でないマシンのアクティビティの関連付けを行う。
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="m"></param>
        protected override void ScheduleActivityDependencyAttendant(Workflow workflow, MachinePerformance m)
        {
            // Attendant machines never wait for a host, so startup covers 50 to 100 and any
            // shutdown covers 0 to 50.
            Activity startupActivity = CreateAndScheduleStartup(workflow, m, ProgressVMDown, 100, SetPostProcessForMachine);
            if (!CanShutdown(m))
            {
                return;
            }

            startupActivity.ScheduleAfterSuccess(CreateAndScheduleShutdown(workflow, m, 0, ProgressVMDown, SetPostProcessForMachineIfNotSuccess));
        }

        /// <summary>
        /// 引数で渡されたActivityを生成しWorkflowへ登録、ErrorHandlerのセットを行う。
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="m"></param>
        /// <param name="progressFrom"></param>
        /// <param name="progressTo"></param>
        /// <returns></returns>
        private Activity CreateAndScheduleShutdown(Workflow workflow, MachinePerformance m, int progressFrom, int progressTo, Action<IMultipleMachinesParts> setPostProcess)
        {
            ShutdownActivity activity = ActivityMaker.Shutdown(IsVMServer(m.Machine), m.Machine);
            setPostProcess(activity);
            // An empty or reversed range leaves the activity without progress reporting.
            if (progressFrom < progressTo)
                SetProgressProcess(activity, progressFrom, progressTo);

            workflow.Schedule(activity);

            // Dependency shutdowns are recorded for ScheduleDependency. Without this, their
            // dependent machines would not be linked to them.
            if (m.Dependency)
            {
                dependencyShutdownMachines.Add(m.Machine);
                dependencyShutdownActivities[m.MachineId] = activity;
            }

            return activity;
        }

        #endregion IEngine_PowerControl の実装

        #region 従属ユニット処理

        /// <summary>
        /// 従属機能のアクティビティを関連付けるフック用メソッドです。
        /// </summary>
        protected override void ScheduleDependency()
        {
            // Base dependencies come first. Then each recorded machine is linked, through the
            // inherited overload, using the recorded shutdown activities and the DependencyManager
            // source lookups.
            base.ScheduleDependency();

            foreach (var sourceMachine in dependencyShutdownMachines)
            {
                ScheduleDependency(
                    sourceMachine,
                    dependencyShutdownActivities,
                    (m1) => this.DependencyManager.GetDependencySource(m1),
                    (m1, m2) => this.DependencyManager.GetDependencySourceTo(m1, m2),
                    Resource.Action_Type_Shutdown,
                    Resource.Dependency_Machine_Source
                    );
            }
        }

        #endregion 従属ユニット処理

        #region Extended

        /// <summary>
        /// oppに渡された最適化対象リソース(vm/host)を起点に行なう機能特有の追加処理
        /// </summary>
        protected override void ScheduleAdditionalSearchExtended(Workflow workflow, Dictionary<VirtualMachinePerformance, Activity> mainActivities)
        {
            // ============================ Reboot -> Shutdown VM
            foreach (VirtualMachinePerformance vm in Strategy.ShutdownVMs)
            {
                // Inactive VMs in the shutdown list get no activity at all.
                if (IsActive(vm))    // シャットダウン対象 active VM
                {
                    ShutdownActivity activity = ActivityMaker.Shutdown(vm.Machine);
                    workflow.Schedule(activity);

                    if (vm.Dependency)
                    {
                        dependencyShutdownMachines.Add(vm.Machine);
                        dependencyShutdownActivities[vm.MachineId] = activity;
                    }
                    // Shutdown と マイグレーションの関連づけを行います。
                    // マイグレーションがスケジュールされていない場合（シャットダウンだけのVMの場合）は、CMDBのコスト情報を解放する指示を登録するだけです。
                    SetReleaseCostActivity(activity, vm);
                    EngineBase.Trace1.Log("{0} : shutdown : {1}", vm.Name, activity);

                    // A VM for which placement found no solution is shut down and then marked
                    // AbortSequence, and is never linked to a move.
                    if (Strategy.NoSolutionVMs.Contains(vm))
                    {
                        SetAbortWhenCompleted(activity, vm);
                        continue;
                    }

                    Activity moveActivity;
                    // A VM without a main activity is only shut down and keeps no progress or
                    // failure handling.
                    if (!mainActivities.TryGetValue(vm, out moveActivity))
                        continue;

                    SetPostProcessForVMIfNotSuccess(activity);
                    SetProgressProcess(activity, 0, ProgressVMDown);
                    // The move waits for this shutdown's success, and the shutdown reports
                    // progress from 0 to 50.
                    moveActivity.ScheduleAfterSuccess(activity);
                    EngineBase.Trace1.Log("({0}) after ({1})", moveActivity.Id, activity.Id);
                }
            }
        }

        #endregion Extended

        #region PrivateMethods

        /// <summary>
        /// 管理VMのホスト間移動を行い成功したら管理VMの再起動を行います
        /// </summary>
        /// <param name="workflow"></param>
        /// <param name="vm"></param>
        /// <param name="hostActivity"></param>
        private void ScheduleActivityWithMoveForManagementServer(Workflow workflow, VirtualMachinePerformance vm, Activity hostActivity)
        {
            Activity moveActivity = CreateMigrateActivity(vm);
            // Migration runs without a prior shutdown and skips the lock, and any host startup
            // must succeed first.
            moveActivity.SkipLock = true;
            SetPostProcessIfNotSuccess(moveActivity, vm);
            // Migration reports progress up to 90, leaving 90 to 100 for the reboot that follows
            // it.
            SetProgressProcess(moveActivity, vm,
                hostActivity == null ? 0 : ProgressHostUp,
                90);
            workflow.Schedule(moveActivity);

            // ホスト起動処理と待合せ
            if (hostActivity != null)
            {
                SetPostProcessIfNotSuccess(hostActivity, vm);
                SetProgressProcess(hostActivity, vm, 0, ProgressHostUp);
                moveActivity.ScheduleAfterSuccess(hostActivity);
            }

            // Migrate成功後 Reboot
            RebootActivity rebootActivity = ActivityMaker.Reboot(vm.Machine);
            SetPostProcessForVM(rebootActivity);
            SetProgressProcess(rebootActivity, 90, 100);
            workflow.Schedule(rebootActivity);
            // The reboot runs only after the migration succeeds, so a failed move leaves the
            // server running on its old host.
            rebootActivity.ScheduleAfterSuccess(moveActivity);
        }

        /// <summary>
        /// VM分類する。
        /// </summary>
        /// <param name="vmList"></param>
        /// <param name="toReboot"></param>
        /// <param name="toStartup"></param>
        private void ClassifyVMs(List<VirtualMachinePerformance> vmList, out List<VirtualMachinePerformance> toReboot, out List<VirtualMachinePerformance> toStartup)
        {
            toReboot = new List<VirtualMachinePerformance>();
            toStartup = new List<VirtualMachinePerformance>();
            foreach (VirtualMachinePerformance vm in vmList)
            {
                (CanShutdown(vm) ? toReboot : toStartup).Add(vm);
            }
        }

        private bool IsActive(VirtualMachinePerformance vm)
        {
            // The host must be active. The VM's actual status is used when it has one, and the
            // CMDB status otherwise. For example, with no actual status, a VM active on the CMDB
            // on an active host counts as active.
            return vm.Parent.IsActive && (!vm.HasActualStatus ? vm.IsActiveOnCmdb : vm.IsActive);
        }

        private bool CanShutdown(VirtualMachinePerformance vm)
        {
            // All three conditions must hold. An auto-started VM is never shut down here, because
            // dependency handling starts it.
            return !IsAutoStartup(vm) && IsExecutablePowerControl(vm) && IsActive(vm);
        }

        private bool CanShutdown(MachinePerformance m)
        {
            // For a machine that is not a VM, only the auto-startup check applies.
            VirtualMachinePerformance vm = m as VirtualMachinePerformance;
            if (vm != null)
                return CanShutdown(vm);
            else
                return !IsAutoStartup(m);
        }

        /// <summary>
        /// ShutdownActivity の終了時に、指定した VM の実行状態を中断に変更します。
        /// </summary>
        private void SetAbortWhenCompleted(ShutdownActivity activity, VirtualMachinePerformance vm)
        {
            // The handler ignores its argument and changes the VM's status on the captured
            // shutdown activity after it ends.
            activity.OnEnd += delegate(Activity finished)
            {
                activity.ChangeTo(vm.Machine, ExecuteStatus.AbortSequence);
            };
        }

        private bool IsAutoStartup(MachinePerformance m)
        {
            return this.DependencyManager.IsAutoStartup(m.Machine);
        }

        private bool IsVMServer(Machine machine)
        {
            // All VM_SERVER bits must be set, not just any one of them.
            return (machine.Type & MachineType.VM_SERVER) == MachineType.VM_SERVER;
        }

        private bool IsManagementServer(Machine machine)
        {
            return IsTaltanorServer(machine) || IsVirtualizationServer(machine);
        }

        private bool IsTaltanorServer(Machine machine)
        {
            return ((machine.MachineSubType & MachineSubType.TALTANOR_TYPE) == MachineSubType.TALTANOR_TYPE);
        }

        private bool IsVirtualizationServer(Machine machine)
        {
            // Matches either of the flags in virtualizationServerTypes, unlike the exact-match
            // test in IsTaltanorServer.
            return (machine.MachineSubType & virtualizationServerTypes) != 0;
        }

        #endregion PrivateMethods
    }
}
