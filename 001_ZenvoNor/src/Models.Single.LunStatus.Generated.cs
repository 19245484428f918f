namespace ZenvoNor;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum LunStatus
{

    [EnumMember()]
    None,

    [EnumMember()]
    Clean,

    [EnumMember()]
    InUse,

    [EnumMember()]
    Dirty,
    [EnumMember()]
    Use = 4,
    // 036 VM builders: Unused is another name of Clean; an RDM LUN that may not be deleted
    [EnumMember()]
    Unused = Clean,
    [EnumMember()]
    NotDeletable = 371,
    // 036 ResourceUtility: a LUN in use under other names
    [EnumMember()]
    AssignedToVm = InUse,
    [EnumMember()]
    Attached = Use,
    // 030 placement: another spelling of Clean
    Free = Clean,
    // VM providers (024 Hyper-V, 057 VMware, 062 Xen): other versions' names; respellings are aliases, the others new values
    [EnumMember()]
    Unoccupied = 968,
    // 053 server pieces: another version's members (aliases are other spellings of the built ones)
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Available = 1221,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NotUse = 1222,
    // 022 parts: members of another version
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Cleaning = 2047,
}
