namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.Flags()]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MachineSummaryScope
{

    [EnumMember()]
    None = 0,

    [EnumMember()]
    MachineBasic = 1,

    [EnumMember()]
    MachineResource = 2,

    [EnumMember()]
    Storage = 4,

    [EnumMember()]
    IPAddress = 8,

    [EnumMember()]
    QuickStatsStandard = 16,

    [EnumMember()]
    QuickStatsAdvanced = 32,

    [EnumMember()]
    Standard = 19,

    [EnumMember()]
    All = 63,
    // 028 KVM provider: other names of MachineBasic, MachineResource and IPAddress
    [EnumMember()]
    Basic = MachineBasic,
    [EnumMember()]
    Processors = MachineResource,
    [EnumMember()]
    NetworkInfo = IPAddress,
    // 030 placement: other spellings of QuickStatsStandard and Storage
    QuickStats = QuickStatsStandard,
    Storages = Storage,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
    IPAddresses = IPAddress,
    Nothing = None,
    [EnumMember()]
    ProcessorQuantityUsage = 4096,
    [EnumMember()]
    StorageUsage = 8192,
    // 053 server set: names of another version that the connector's operations read
    [EnumMember()]
    Cpu = 0x400, // free bit 10
    [EnumMember()]
    DiskIo = 0x800, // free bit 11
    [EnumMember()]
    Memory = 256, // free bit 8
    [EnumMember()]
    NetIo = 512, // free bit 9
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Boot = 0x40,  // free bit 6
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Current = 0x80,  // free bit 7
}
