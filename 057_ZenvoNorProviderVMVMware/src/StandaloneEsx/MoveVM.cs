/*
 * Moves a VM to another datastore through the MigrationOperation pipeline and supplies its power
 * hooks. Before the move, a powered-on VM is refused unless withShutdown is set. If it is set, the
 * VM is shut down, the wait continues until it is off, and the CMDB is updated. After the move,
 * and after a failed move, power is left as it is. The onlySystemDisk flag is stored and exposed
 * through OnlySystemDisk.
 */
using ZenvoNor.Provider.VM.VMware;
using Model = ZenvoNor.Model;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware.StandaloneEsx
{
    /// <summary>
    /// 仮想マシンのデータストア移動
    /// </summary>
    public class MoveVM : MigrationOperation, IMoveVM
    {
        /// <summary>
        /// 1800 seconds, passed as the default to GetTimeout("Move").
        /// </summary>
        const int TIMEOUT = 30 * 60;    // 30分でタイムアウト

        private bool withShutdown;
        private bool onlySystemDisk;

        public Model.DiskPartition Datastore { get { return datastore; } } // 移動先データストア
        public bool WithShutdown { get { return withShutdown; } }
        public bool OnlySystemDisk { get { return onlySystemDisk; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="vm"></param>
        /// <param name="vmServerManager"></param>
        /// <param name="vmServerMachine"></param>
        /// <param name="datastore"></param>
        public MoveVM(Model.Manager manager, Model.Machine vm, Model.Manager vmServerManager, Model.Machine vmServerMachine, Model.DiskPartition datastore, bool withShutdown, bool onlySystemDisk)
            : base(manager, vm, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout("Move", TIMEOUT))
        {
            this.withShutdown = withShutdown;
            this.onlySystemDisk = onlySystemDisk;
        }

        /// <summary>
        /// データストア移動する前に行う
        /// パワーステータスがonの場合、シャットダウンし、オフになるまでチェックする
        /// </summary>
        /// <param name="vm"></param>
        protected override void PrePowerControll(VirtualMachine vm)
        {
            // Any state other than poweredOn, such as off or suspended, goes ahead without a power
            // change.
            if (vm.PowerState != VirtualMachinePowerState.poweredOn)
            {
                return;
            }
            
            if (!WithShutdown)
            {
                throw new InvalidVMException(string.Format(Resource.VMPowerStatusOn, vm.Name));
            }
            DbUtil.UpdateEventPolicyStatus(VM, EventPolicyStatus.unregisterED, EventPolicyStatus.registered);
            // TryShutdownAndPowerOff may return null, in which case only the power-state wait
            // below applies. The CMDB is marked off and unconfigured only after that wait confirms
            // poweredOff.
            Task shutdownAndPowerOffTask = vm.TryShutdownAndPowerOff();
            if (shutdownAndPowerOffTask != null)
            {
                WaitFor(shutdownAndPowerOffTask, ExpectedPowerOff);
            }
            WaitFor(vm, VirtualMachinePowerState.poweredOff);
            DbUtil.UpdateMachineStatus(VM, PowerStatus.off, OperatingSystemStatus.unconfigured);
        }

        /// <summary>
        /// データストア移動後に行う。電源操作は行わない。
        /// </summary>
        /// <param name="vm"></param>
        protected override void PostPowerControll(VirtualMachine vm)
        {
        }

        /// <summary>
        /// データストア移動に失敗した時に行う。電源操作は行わない。
        /// </summary>
        /// <param name="vm"></param>
        protected override void CleanUpPowerControll(VirtualMachine vm)
        {
            // データストアの移動に失敗した場合は電源を起動させない
        }
    }
}
