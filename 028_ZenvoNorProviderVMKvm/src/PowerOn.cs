/*
 * Validates and locates a VM, powers it on, and records the result in the CMDB. If PowerOnVM
 * returns false, only the power status is set to On and the stored OS status is kept. Otherwise
 * the OS status is set to Off and the CPU share is applied.
 */
namespace ZenvoNor.Provider.VM.Kvm
{
    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    public class PowerOn : KvmPowerOperation, IPowerOn, IOperation
    {
        public PowerOn(Manager manager, Machine machine)
            : base(manager, machine)
        {
            this.machine = machine;
        }

        protected override void WorkerImpl()
        {
            this.CheckVM();
            this.SearchVM();

            if (!this.PowerOnVM())
            {
                this.UpdateCmdbMachineStatus(PowerStatus.On, this.Machine.OperatingSystemStatus);
                return;
            }

            this.UpdateCmdbMachineStatus(PowerStatus.On, OperatingSystemStatus.Off);

            this.SetCpuShare();
        }
    }
}
