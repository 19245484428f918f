/*
 * Stores the operating system status of one managed machine, derived from VMware objects, and
 * exposes it through the OperatingSystemStatus property. The inherited GetStatusOperation flow
 * calls one of three overrides. For a virtual machine the status comes from its power, guest and
 * tools states. For a host it comes from the connection and power states. Otherwise the status is
 * set to Unknown.
 */
using ZenvoNor.Provider;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    public class GetOperatingSystemStatus : GetStatusOperation, IGetOperatingSystemStatus
    {
        private OperatingSystemStatus operatingSystemStatus;
        public OperatingSystemStatus OperatingSystemStatus { get { return operatingSystemStatus; } }

        public GetOperatingSystemStatus(Model.Manager manager, Model.Machine machine)
            : base(manager, machine)
        {
        }

        // 状態取得
        protected override void ConvertStatus(VirtualMachine vm)
        {
            VMwareOperation.Trace.Log("called : " + machine.Name);

            this.operatingSystemStatus = VMwareVirtualMachine.ConvertOSS(vm.PowerState, vm.GuestState, vm.ToolsStatus);

            VMwareOperation.Trace.Log("ok : " + machine.Name);
        }
        protected override void ConvertStatus(HostSystem host)
        {
            VMwareOperation.Trace.Log("called : " + machine.Name);

            this.operatingSystemStatus = VMwareHostMachine.ConvertOSS(host.ConnectionState, host.PowerState);

            VMwareOperation.Trace.Log("ok : " + machine.Name);
        }

        // 状態不明
        protected override void SetUnknownStatus()
        {
            VMwareOperation.Trace.Log("called : " + machine.Name);

            this.operatingSystemStatus = OperatingSystemStatus.Unknown;

            VMwareOperation.Trace.Log("ok : " + machine.Name);
        }
    }
}
