/*
 * Migrates a VM on a standalone ESX host, suspending it first when it is powered on and the caller
 * allowed suspension. Two flags record what was changed: updateEventPolicyStatus is set once the
 * event policy is moved to StopedForMigrate, and executeSuspend once the suspend succeeds and the
 * database shows the VM suspended. PostPowerControll undoes both on rollback and
 * CleanUpPowerControll does so on cleanup; each clears a flag once its step is done, so the other
 * does not repeat it.
 */
using System;
using ZenvoNor.Provider.VM.VMware;
using ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// VM移行を行う。
    /// </summary>
    public class MigrateVM : MigrationOperation, IMigrateVM
    {
        /// <summary>
        /// タイムアウト時間（秒単位）
        /// </summary>
        private const int TIMEOUT = 1800;

        private bool withSuspend = false;
        private bool executeSuspend = false;
        private bool updateEventPolicyStatus = false;

        /// <summary>
        /// VM移動にVM一時停止を伴うならtrue。
        /// </summary>
        /// <value>VM移行にVM一時停止を伴うならtrue。</value>
        public bool WithSuspend
        {
            get { return withSuspend; }
        }

        public MigrateVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine, bool withSuspend)
            : base(manager, vm, vmServerManager, vmServerMachine, null, VMwareOperation.GetTimeout("Migrate",TIMEOUT))
        {
            this.withSuspend = withSuspend;
        }

        /// <summary>
        /// 必要なVM電源制御を行う。
        /// </summary>
        /// <param name="vm">対象VM。</param>
        protected override void PrePowerControll(VirtualMachine vm)
        {
            // Only a powered-on VM needs action, and without WithSuspend it is refused. The event
            // policy is switched before suspending and its flag set right away, so a failed
            // suspend still lets cleanup restore the policy.
            if (vm.PowerState != VirtualMachinePowerState.poweredOn)
            {
                return;
            }
            if (!WithSuspend)
            {
                throw new InvalidVMException(
                    String.Format(Resource.VMPowerStatusOn,vm.Name));
            }
            DbUtil.UpdateEventPolicyStatus(VM, EventPolicyStatus.StopedForMigrate, EventPolicyStatus.Valid);
            updateEventPolicyStatus = true;

            WaitFor(vm.Suspend(), ExpectedSuspended);
            DbUtil.UpdateMachineStatus(VM, PowerStatus.suspend, OperatingSystemStatus.unknown);
            executeSuspend = true;
        }

        /// <summary>
        /// 必要なVM電源制御を行う（ロールバック用）。
        /// </summary>
        /// <param name="vm">対象VM。</param>
        protected override void PostPowerControll(VirtualMachine vm)
        {
            // Does nothing unless this operation suspended the VM. Otherwise it powers the VM on,
            // waits for the guest to run, and restores the database status and the event policy.
            if (!executeSuspend)
            {
                return;
            }
            WaitFor(vm.PowerOn(), ExpectedPowerOn);
            WaitFor(vm, GuestState.running);
            DbUtil.UpdateMachineStatus(VM, PowerStatus.poweredOn, OperatingSystemStatus.running);
            executeSuspend = false;
            DbUtil.UpdateEventPolicyStatus(VM, EventPolicyStatus.Valid, EventPolicyStatus.StopedForMigrate);
            updateEventPolicyStatus = false;
        }

        /// <summary>
        /// 必要なVM電源制御を行う（クリーンアップ用）。
        /// </summary>
        /// <param name="vm">対象VM。</param>
        protected override void CleanUpPowerControll(VirtualMachine vm)
        {
            // ExtendTimeout(300) gives the power-on more time first. Power-on failures here are
            // only logged, and the event policy is restored even when power-on failed.
            if (vm != null && executeSuspend)
            {
                ExtendTimeout(300);
                try
                {
                    WaitFor(vm.PowerOn(), ExpectedPowerOn);
                    WaitFor(vm, GuestState.running);
                    DbUtil.UpdateMachineStatus(VM, PowerStatus.poweredOn, OperatingSystemStatus.running);
                    executeSuspend = false;
                }
                catch (Exception ex)
                {
                    Logger.Out.Exception(ex);
                }
            }
            if (updateEventPolicyStatus)
            {
                DbUtil.UpdateEventPolicyStatus(VM, EventPolicyStatus.Valid, EventPolicyStatus.StopedForMigrate);
                updateEventPolicyStatus = false;
            }
        }
    }
}
