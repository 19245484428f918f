/*
 * Defines two clone operations that hand their settings to CloneVMBase, which does the cloning.
 * They differ only in the machine sub type they report, whether a custom profile is passed, and
 * whether BackingStore is forced to true.
 */
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.Kvm.Libvirt;

// デプロイ機能は現状CLONE用のI/Fを踏襲しています
namespace ZenvoNor.Provider.VM.Kvm
{
    /// <summary>
    /// VM作成を行うオペレーションクラスです。
    /// </summary>
    internal class DiskClone : CloneVMBase, IFullCloneVM
    {
        /// <summary>
        /// Forwards every argument unchanged; this clone reports status Running and sub type
        /// TemplateDisk.
        /// </summary>
        public DiskClone(Manager manager, Machine vm, Scenario template, Machine sourceVM, CustomProfile customProfile, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, Model.DiskPartition datastore)
            : base(manager, vm, template, sourceVM, customProfile, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get
            {
                return ManagedStatus.Running;
            }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get
            {
                return MachineSubType.TemplateDisk;
            }
        }
    }

    /// <summary>
    /// リンククローン作成を行うオペレーションクラスです。
    /// </summary>
    internal class DifferentialClone : CloneVMBase, ILinkedCloneVM
    {
        /// <summary>
        /// This constructor takes no custom profile and passes null to the base constructor, so
        /// CloneVMBase must accept a null profile on this path.
        /// </summary>
        public DifferentialClone(Manager manager, Machine vm, Scenario template, Machine sourceVM, MachineProfile machineProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
            : base(manager, vm, template, sourceVM, null, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Running; }
        }

        /// <summary>
        /// Only this sub type and the BackingStore override below set this class apart from
        /// DiskClone.
        /// </summary>
        protected override MachineSubType MachineMachineSubType
        {
            get
            {
                return MachineSubType.TemplateDifference;
            }
        }

        /// <summary>
        /// 差分クローンにおいては、バッキングファイルを使用するので、BackingStoreは真固定。
        /// </summary>
        protected override bool BackingStore
        {
            get
            {
                return true;
            }
        }
    }
}
