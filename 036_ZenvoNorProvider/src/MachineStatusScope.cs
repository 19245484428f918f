using System;

namespace ZenvoNor.Provider
{
    /// <summary>
    /// Flags enum, so scopes can be combined; All is Power | Performance, which is 3.
    /// </summary>
    [Flags]
    public enum MachineStatusScope
    {
        None = 0,
        Power = 1 << 0,
        Performance = 1 << 1,
        All = Power | Performance,
        // 030 placement: the VMs of the hosts, and which machines a placement reads (bits of their own)
        Vm = 1 << 2,
        Active = 1 << 3,
        ActiveAddStarting = 1 << 4,
        Current = 1 << 5,
        BeforeMaintenance = 1 << 6,
        UnplacedActionTarget = 1 << 7,
        // 030 power control: the power status alone, and the status with the resource usage
        Normal = Power,
        Request = All,
        // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
        Hardware = 256,
        OperatingSystemStatus = 512,
        Software = 1024,
        // 022 parts: members of another version
        Machine = 0x00000800, // free bit 11
    }
}
