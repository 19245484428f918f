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
    IPAddresses = 64,
    Nothing = 128,
    ProcessorQuantityUsage = 256,
    StorageUsage = 512,
}
