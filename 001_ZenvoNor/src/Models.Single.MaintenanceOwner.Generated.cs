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
    Esxi = 8,
    ProviderUser = 16,
}
