using System;

namespace ZenvoNor
{
    /// <summary>
    /// パワーステータスPETのベンダー識別
    /// </summary>
    [Flags]
    public enum PowerStatePetOfVendor
    {
        /// <summary>
        /// One bit per vendor, so several can be combined, e.g. 0x01|0x04 = 0x05.
        /// </summary>
        Unknown = 0x00,
        CALTETIX = 0x01,
        IBM = 0x02,
        HP = 0x04,
        DELL = 0x08,
        UNISYS = 0x10
        ,
        // 035 PIM: another version's flags: the PET tells a power change by system (ACPI) control or by the dedicated management controller, on free bits
        SystemControl = 0x20,
        DedicatedManagementControl = 0x40
    }

#if DUPLICATE_ENUMS_051 // duplicate of 001_ZenvoNor/src/Reference.cs
    /// <summary>
    /// Values are sparse and not in declaration order, so match by value, never by position.
    /// </summary>
    public enum ManufacturerId
    {
        Unknown = 0,
        IBM = 2,
        HP = 11,
        CALTETIX = 119,
        DELL = 674,
        Cisco = 5771,
        EMC = 1139,
        NetApp = 789
    }
#endif

    /// <summary>
    /// No 0x01 bit is defined; the lowest level is Monitor = 0x02.
    /// </summary>
    [Flags]
    public enum PETAlertLevel
    {
        Unknown = 0x00,
        Monitor = 0x02,
        Information = 0x04,
        OK = 0x08,
        Warning = 0x10,
        Error = 0x20,
        NonRecoverable = 0x40
    }

#if DUPLICATE_ENUMS_051 // duplicate of 049_ZenvoNor/src/TALTANORService.cs
    [Flags]
    public enum ProtocolStatus
    {
        None = 0x0,
        IsDefault = 0x1,
    }
#endif
}
