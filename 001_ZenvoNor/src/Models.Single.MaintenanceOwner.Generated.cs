namespace ZenvoNor;

using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.Flags()]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum MaintenanceOwner
{

    [EnumMember()]
    None = 0,

    [EnumMember()]
    Self = 1,

    [EnumMember()]
    VM = 2,
    // 036 VM builders: maintenance set by a user
    [EnumMember()]
    User = 4,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values on free bits
    [EnumMember()]
    Esxi = 4096,
    [EnumMember()]
    ProviderUser = 8192,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HardwareMonitoring = 0x8,  // free bit 3
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Internal = 0x10,  // free bit 4
    // Other versions' owners of a machine's own maintenance (the connector's SetMaintenanceMode for the console and
    // ac_pvm, the shell's maint modes, the NIC edit's check): this version's Self, which the console reads; a VM
    // server's VM-level maintenance (the shell's maintvm): this version's VM.
    OneCommand = Self,
    OverCommit = VM,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SOFTWARE_BY_CALTETIX = 0x80,  // free bit 7
    Server = Self,
    SystemProvisioning = Self,
    Provision = SystemProvisioning,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OSOpe = 0x400,  // free bit 10
    UC = Self,
    // 061 MachineDetailAction.ashx: another version's name of Self (maintenance set on the machine itself)
    Machine = Self,
}
