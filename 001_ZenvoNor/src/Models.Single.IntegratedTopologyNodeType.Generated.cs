namespace ZenvoNor;

using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Xml.Serialization;


[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
[System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
public enum IntegratedTopologyNodeType
{

    [EnumMember()]
    None,

    [EnumMember()]
    OperationTop,

    [EnumMember()]
    Tenant,

    [EnumMember()]
    Category,

    [EnumMember()]
    OperationGroup,

    [EnumMember()]
    Model,

    [EnumMember()]
    PhysicalMachine,

    [EnumMember()]
    VirtualMachine,

    [EnumMember()]
    VirtualMachineServer,

    [EnumMember()]
    LogicalMachine,

    [EnumMember()]
    DiskArray,

    [EnumMember()]
    StoragePool,

    [EnumMember()]
    DiskVolume,

    [EnumMember()]
    DevicePort,

    [EnumMember()]
    PhysicalSwitch,

    [EnumMember()]
    PhysicalLoadBalancer,

    [EnumMember()]
    SoftwareLoadBalancer,

    [EnumMember()]
    Router,

    [EnumMember()]
    VirtualSwitch,

    [EnumMember()]
    LogicalNetwork,

    [EnumMember()]
    CustomObject,

    [EnumMember()]
    CustomSwitch,

    [EnumMember()]
    CustomDiskArray,

    [EnumMember()]
    CustomOther,

    [EnumMember()]
    FCSwitch,

    [EnumMember()]
    UPS,

    [EnumMember()]
    EMCard,

    [EnumMember()]
    Rack,

    [EnumMember()]
    NIC,

    [EnumMember()]
    HBA,

    [EnumMember()]
    Firewall,

    [EnumMember()]
    Reserved5,

    [EnumMember()]
    Reserved6,

    [EnumMember()]
    Reserved7,

    [EnumMember()]
    Reserved8,

    [EnumMember()]
    Reserved9,

    [EnumMember()]
    Reserved10
}
