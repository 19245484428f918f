using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;

namespace ZenvoNor {
  /// <summary>
  /// A service provider layer associated to Manufacturer.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="ManufacturerId", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum ManufacturerId : int {
    /// <summary>
    /// Unknown
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// IBM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IBM = 2,
    /// <summary>
    /// HP
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HP = 11,
    /// <summary>
    /// CALTETIX
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CALTETIX = 119,
    /// <summary>
    /// DELL
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DELL = 674,
    /// <summary>
    /// Cisco Systems
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Cisco = 5771,
    /// <summary>
    /// EMC
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    EMC = 1139,
    /// <summary>
    /// NETAPP
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NetApp = 789,
  }
  
  /// <summary>
  /// This enumeration type specifies Target machines to Modify settings.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="ModifyMachineType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum ModifyMachineType : int {
    /// <summary>
    /// None
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Storage
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Storage = 1,
    /// <summary>
    /// Network
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Network = 2,
    /// <summary>
    /// Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Software = 4,
    /// <summary>
    /// LoadBalancer
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LoadBalancer = 8,
    /// <summary>
    /// Shutdown
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Shutdown = 16,
    /// <summary>
    /// VirtualNetwork
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualNetwork = 32,
    /// <summary>
    /// LogicalMachine
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LogicalMachine = 64,
    /// <summary>
    /// VirtualMachineServer
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachineServer = 128,
    /// <summary>
    /// VirtualTenantNetwork
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualTenantNetwork = 256,
  }
  
  /// <summary>
  /// Application-provided name server type.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NameServerType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NameServerType : int {
    /// <summary>
    /// Unknown category.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Dns category.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Dns = 1,
    /// <summary>
    /// Wins category.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Wins = 2,
    /// <summary>
    /// IpAddress which wasn't applicable the other categories.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    IpAddress = 3,
  }
  
  /// <summary>
  /// List types of Network device.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NetworkDeviceType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NetworkDeviceType : int {
    /// <summary>
    /// Unknown Network device type.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Network device type of SwitchBlade.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SwitchBlade = 1,
    /// <summary>
    /// Common network device types.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    GeneralSwitch = 2,
    /// <summary>
    /// LoadBalancer network device types.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LoadBalancer = 3,
    /// <summary>
    /// Network device type of Virtual Switch in Virtual environment.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualSwitch = 4,
    /// <summary>
    /// Network device type of Distributed Virtual Switch in Virtual environment.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DistributedVirtualSwitch = 5,
    /// <summary>
    /// Firewall network device types.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Firewall = 6,
    /// <summary>
    /// Router network device types.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Router = 7,
  }
  
  /// <summary>
  /// List types of Network configuration device connection point.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NetworkNodeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NetworkNodeType : int {
    /// <summary>
    /// None
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    TenantNetwork = 1,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Switch = 2,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Router = 3,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Interface = 4,
  }
  
  /// <summary>
  /// Network Resource Mapping Type.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NetworkResourceMappingType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NetworkResourceMappingType : int {
    /// <summary>
    /// None Network Resource
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Vlan Network Resource
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Vlan = 1,
    /// <summary>
    /// OpenFlow Network Resource
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Ofs = 2,
  }
  
  /// <summary>
  /// List types of Network.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NetworkType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NetworkType : int {
    /// <summary>
    /// None
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Unknown Type of Network.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Network adapter of Physical Server.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NetworkAdapter = 1,
    /// <summary>
    /// Virtual port group of Virtual Machine Server.</summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualPortGroup = 2,
    /// <summary>
    /// Switch of Virtual Machine Server.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualSwitch = 4,
    /// <summary>
    /// Distributed Virtual Switch of Virtual Machine Server.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DistributedVirtualSwitch = 8,
    /// <summary>
    /// Vlan of Virtual Machine Server.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Vlan = 16,
    /// <summary>
    /// Logical network in Logical Machine Server.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Logical = 32,
    /// <summary>
    /// Physical network to the conversion information of Physical LAN Segment.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PhysicalNic = 256,
    /// <summary>
    /// VirtualMachine NIC
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualNic = 512,
    /// <summary>
    /// VirtualMachine NIC (Emulated HW), compatible with the previous product.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualLegacyNic = 1024,
    /// <summary>
    /// VirtualMachine's Network.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachine = 65536,
    /// <summary>
    /// VMKernel's Network.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMKernel = 131072,
    /// <summary>
    /// ServiceConsole's Network.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ServiceConsole = 262144,
    /// <summary>
    /// Uplink  .
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Uplink = 524288,
  }
  
  /// <summary>
  /// Network Virtualization Type.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NetworkVirtualizationType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NetworkVirtualizationType : int {
    /// <summary>
    /// None Network Virtualization
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// ProgrammableFlow Network Virtualization
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ProgrammableFlow = 1,
  }
  
  /// <summary>
  /// Indicator of capability for a node.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NodeCapability", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NodeCapability : int {
    /// <summary>
    /// Indicator of no capability for a node.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Indicator of Modify dose support for a node.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ModifySupported = 1,
  }
  
  /// <summary>
  /// Node status.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NodeStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NodeStatus : int {
    /// <summary>
    /// None Node status
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Unknown Node status
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Normal status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Normal = 1,
    /// <summary>
    /// Error status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Error = 2,
    /// <summary>
    /// Warning status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Warning = 4,
    /// <summary>
    /// Maintenance status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Maintenance = 8,
    /// <summary>
    /// Execute status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Execute = 16,
    /// <summary>
    /// Pool status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Pool = 32,
    /// <summary>
    /// Discovered status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Discovered = 64,
    /// <summary>
    /// Lost status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Lost = 128,
    /// <summary>
    /// DeletePending status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DeletePending = 256,
    /// <summary>
    /// PowerOn status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PowerOn = 512,
    /// <summary>
    /// PowerOff status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PowerOff = 1024,
    /// <summary>
    /// PowerSuspend status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PowerSuspend = 2048,
    /// <summary>
    /// Managed status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Managed = 4096,
    /// <summary>
    /// PartsStatusNotified status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PartsStatusNotified = 8192,
    /// <summary>
    /// ConnectionUnknown status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionUnknown = 65536,
    /// <summary>
    /// ConnectionConnected status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionConnected = 131072,
    /// <summary>
    /// ConnectionDisconnected status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionDisconnected = 262144,
    /// <summary>
    /// ConnectionNotResponding status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionNotResponding = 524288,
    /// <summary>
    /// ConnectionMaintenanceMode status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionMaintenanceMode = 1048576,
    /// <summary>
    /// ConnectionNotAuthenticate status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionNotAuthenticate = 2097152,
    /// <summary>
    /// ConnectionInvalid status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ConnectionInvalid = 4194304,
  }
  
  /// <summary>
  /// List types of Group, Operation Target and Node.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="NodeType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum NodeType : int {
    /// <summary>
    /// Unknown type of node.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// The group which groups objects according to category, and management object and Operation etc..
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CategoryGroup = 1,
    /// <summary>
    /// The group which governs operation of the monitored device which configures a physical machine.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OperationGroup = 2,
    /// <summary>
    /// The group which manages Virtual Machine template model of each server virtualization kinds.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMModelGroup = 3,
    /// <summary>
    /// The group which manages Virtual Machine Server template model of each server virtualization kinds.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMSModelGroup = 4,
    /// <summary>
    /// The group which manages Physical Machine template model of Configuring a physical machine.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PhysicalModelGroup = 5,
    /// <summary>
    /// The root group which manages Machine group nodes, target to systemic management.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MachineGroupTop = 6,
    /// <summary>
    /// The root group which manages Network group nodes, target to systemic management.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NetworkGroupTop = 7,
    /// <summary>
    /// The root group which manages Storage group nodes, target to systemic management.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StorageGroupTop = 8,
    /// <summary>
    /// The root group which manages Software group nodes, target to systemic management.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SoftwareGroupTop = 9,
    /// <summary>
    /// The group which manages User node.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    UserGroup = 10,
    /// <summary>
    /// The group which displays Rack nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    RackGroup = 11,
    /// <summary>
    /// The group which manages rack nodes(Node manages multiple blade servers.)
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ChassisGroup = 12,
    /// <summary>
    /// The group which manages device group nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DeviceGroup = 13,
    /// <summary>
    /// The group which manages data center nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DataCenter = 14,
    /// <summary>
    /// The group which displays Smart Groups nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SmartGroup = 15,
    /// <summary>
    /// Host node
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Host = 16,
    /// <summary>
    /// The group which manages OS Image nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OSImageGroup = 17,
    /// <summary>
    /// The group which manages template nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    TemplateGroup = 18,
    /// <summary>
    /// The group which manages Backup task nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BackupTaskGroup = 19,
    /// <summary>
    /// The group which manages Software group nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AppAndUpdateGroup = 20,
    /// <summary>
    /// The group which manages Script group nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ScriptGroup = 21,
    /// <summary>
    /// The group which manages OtherSoftware group nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OtherSoftwareGroup = 22,
    /// <summary>
    /// The group which manages OS Image scenario nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OSImageScenario = 23,
    /// <summary>
    /// The group which manages Backup task scenario nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BackupTaskScenario = 24,
    /// <summary>
    /// he group which manages Software group scenario nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AppAndUpdateScenario = 25,
    /// <summary>
    /// The group which manages Script group scenario nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Script = 26,
    /// <summary>
    /// The group which manages Local Script group scenario nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LocalScript = 27,
    /// <summary>
    /// The group which manages Create Clone template nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    FullCloneTemplate = 28,
    /// <summary>
    /// The group which manages Hardware profile template nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HWProfileCloneTemplate = 29,
    /// <summary>
    /// The group which manages Create Differential Clone template nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DifferentialCloneTemplate = 30,
    /// <summary>
    /// The group which manages Create Disk Clone template nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DiskCloneTemplate = 31,
    /// <summary>
    /// The group which manages Other software nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OtherSoftware = 32,
    /// <summary>
    /// The group which manages Scenario Image nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ScenarioImage = 33,
    /// <summary>
    /// The group which manages Snapshot nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Snapshot = 34,
    /// <summary>
    /// Network configuration device type of Switch group.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SwitchGroup = 35,
    /// <summary>
    /// Network configuration device type of LoadBalancer group.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LBGroup = 36,
    /// <summary>
    /// Network configuration device type of Firewall group.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    FirewallGroup = 37,
    /// <summary>
    /// Network configuration device type of SwitchBlade.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SwitchBlade = 38,
    /// <summary>
    /// Network configuration device type of GeneralSwitch.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    GeneralSwitch = 39,
    /// <summary>
    /// Network configuration device type of LoadBalancer.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LoadBalancer = 40,
    /// <summary>
    /// Network configuration device type of Virtual Switch.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualSwitch = 41,
    /// <summary>
    /// Network configuration device type of Vlan.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Vlan = 42,
    /// <summary>
    /// Network configuration device type of Vlan group.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VlanGroup = 43,
    /// <summary>
    /// Storage management object type of Disk Array.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DiskArray = 44,
    /// <summary>
    /// Storage management object type of Disk Volume.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DiskVolume = 45,
    /// <summary>
    /// Server type of Unitary.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unitary = 46,
    /// <summary>
    /// Server type of Blade.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Blade = 47,
    /// <summary>
    /// Server type of Partition.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Partition = 48,
    /// <summary>
    /// Server type of SigmaBlade.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SigmaBlade = 49,
    /// <summary>
    /// Server type of AsA,mA.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AsAmA = 50,
    /// <summary>
    /// Server Virtualization Kind VMware Virtual Machine
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareVM = 51,
    /// <summary>
    /// Server Virtualization Kind VMware Virtual Machine Server
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareVMS = 52,
    /// <summary>
    /// Server Virtualization Kind VMware Master VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareMasterVM = 53,
    /// <summary>
    /// Server Virtualization Kind VMware Master Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareMasterReplicaVM = 54,
    /// <summary>
    /// Server Virtualization Kind VMware EdgeCache Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareEdgeCacheReplicaVM = 55,
    /// <summary>
    /// Server Virtualization Kind VMware Differential Clone VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VMwareDifferentialCloneVM = 56,
    /// <summary>
    /// Server Virtualization Kind Xen Virtual Machine
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenVM = 57,
    /// <summary>
    /// Server Virtualization Kind Xen Virtual Machine Server
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenVMS = 58,
    /// <summary>
    /// Server Virtualization Kind Xen Master VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenMasterVM = 59,
    /// <summary>
    /// Server Virtualization Kind XenMaster Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenMasterReplicaVM = 60,
    /// <summary>
    /// Server Virtualization Kind Xen EdgeCache Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenEdgeCacheReplicaVM = 61,
    /// <summary>
    /// Server Virtualization Kind Xen Differential Clone VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenDifferentialCloneVM = 62,
    /// <summary>
    /// Server Virtualization Kind HyperV Virtual Machine
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVVM = 63,
    /// <summary>
    /// Server Virtualization Kind HyperV Virtual Machine Server
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVVMS = 64,
    /// <summary>
    /// Server Virtualization Kind HyperV Master VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVMasterVM = 65,
    /// <summary>
    /// Server Virtualization Kind HyperV Master Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVMasterReplicaVM = 66,
    /// <summary>
    /// Server Virtualization Kind HyperV EdgeCache Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVEdgeCacheReplicaVM = 67,
    /// <summary>
    /// Server Virtualization Kind HyperV Differential Clone VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVDifferentialCloneVM = 68,
    /// <summary>
    /// Server Virtualization Kind Lost VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LostVM = 69,
    /// <summary>
    /// VMware VirtualCenter of Virtual Server Management Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualCenter = 70,
    /// <summary>
    /// Xen of Virtual Server Management Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    XenPoolMaster = 71,
    /// <summary>
    /// HyperV of Virtual Server Management Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVManager = 72,
    /// <summary>
    /// HyperV cluster of Virtual Server Management Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    HyperVCluster = 73,
    /// <summary>
    /// VMware standalone VirtualCenter of Virtual Server Management Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StandaloneEsxManager = 74,
    /// <summary>
    /// Monitored device type of DPM Win/Linux general.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmWinLinux = 75,
    /// <summary>
    /// Monitored device type of DPM HP-UX.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmHpux = 76,
    /// <summary>
    /// Monitored device type of DPM web server
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DpmWebServer = 77,
    /// <summary>
    /// Monitored device type of Netvisor Professional
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NetvisorPro = 78,
    /// <summary>
    /// Monitored device type of Caltetix Storage.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SeldaTor = 79,
    /// <summary>
    /// Monitored device type of EMC.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Symmetrix = 80,
    /// <summary>
    /// Monitored device type of Clarix.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Clarix = 81,
    /// <summary>
    /// Monitored device type of GlobalMaster.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    GlobalMaster = 82,
    /// <summary>
    /// Monitored device type of PIM.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Pim = 83,
    /// <summary>
    /// POWER CONTROL
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PowerControl = 84,
    /// <summary>
    /// Operation Top
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OperationTop = 85,
    /// <summary>
    /// Resource Top
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ResourceTop = 86,
    /// <summary>
    /// Virtual Top
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualTop = 87,
    /// <summary>
    /// Monitoring Top
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    MonitoringTop = 88,
    /// <summary>
    /// Control Top
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ControlTop = 89,
    /// <summary>
    /// Server Virtualization Kind KVM Virtual Machine
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmVM = 90,
    /// <summary>
    /// Server Virtualization Kind KVM Virtual Machine Server
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmVMS = 91,
    /// <summary>
    /// Server Virtualization Kind KVM Master VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmMasterVM = 92,
    /// <summary>
    /// Server Virtualization Kind KVM Master Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmMasterReplicaVM = 93,
    /// <summary>
    /// Server Virtualization Kind KVM EdgeCache Replica
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmEdgeCacheReplicaVM = 94,
    /// <summary>
    /// Server Virtualization Kind KVM Differential Clone VM
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmDifferentialCloneVM = 95,
    /// <summary>
    /// KVM of Virtual Server Management Software
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KvmManager = 96,
    /// <summary>
    /// Network configuration device type of Distributed Virtual Switch.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DistributedVirtualSwitch = 97,
    /// <summary>
    /// The group which manages organization (Resource Pool in  VMware system) nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    OrganizationGroup = 98,
    /// <summary>
    /// The group which manages department (Resource Pool in  VMware system) nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DepartmentGroup = 99,
    /// <summary>
    /// The group which manages section (Resource Pool in  VMware system) nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    SectionGroup = 100,
    /// <summary>
    /// The group which manages container (vApp in  VMware system) nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    ContainerGroup = 101,
    /// <summary>
    /// The group which manages deploy file nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DeployFileGroup = 102,
    /// <summary>
    /// The deploy file nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    DeployFile = 103,
    /// <summary>
    /// The node or group node under the node of System Image/Backup/Restore scenario.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BackupImageGroup = 104,
    /// <summary>
    /// The node scenario is made of node System Image/Backup/Restore.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    BackupImageScenario = 105,
    /// <summary>
    /// The group which manages, target to systemic management customer object group nodes.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CustomObjectGroupTop = 106,
    /// <summary>
    /// Application Node
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CustomObject = 107,
    /// <summary>
    /// Storage management object type of Storage Pool.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    StoragePool = 108,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CustomPhysicalSwitch = 109,
    [System.Runtime.Serialization.EnumMemberAttribute()]
    CustomDiskArray = 110,
    /// <summary>
    /// FCSW
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    FCSwitch = 111,
    /// <summary>
    /// UPS
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    UPS = 112,
    /// <summary>
    /// EMCard
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    EMCard = 113,
  }
  
  /// <summary>
  /// A service provider layer associated to ObjectManipulator.Add/Copy/Move etc...
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="ObjectDirection", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum ObjectDirection : int {
    /// <summary>
    /// no-direction specified.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    non = 0,
    /// <summary>
    /// Forward direction.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    forward = 1,
    /// <summary>
    /// Backward direction.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    backward = 2,
    /// <summary>
    /// Both direction.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    both = 3,
  }
  
  /// <summary>
  /// Operating system status.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="OperatingSystemStatus", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum OperatingSystemStatus : int {
    /// <summary>
    /// Unknown status.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Shuted down by way of Windows.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Off = 1,
    /// <summary>
    /// Initialized by way of Windows.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    On = 2,
  }
  
  /// <summary>
  /// List types of Operating system.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="OperatingSystemType", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum OperatingSystemType : int {
    /// <summary>
    /// None
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Windows Server.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WindowsServer = 1,
    /// <summary>
    /// Red Hat Linux/Miracle Linux.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Linux = 2,
    /// <summary>
    /// HP-UX operating system.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Hpux = 4,
    /// <summary>
    /// Windows Client.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WindowsClient = 8,
    /// <summary>
    /// Windows IPF type.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    WindowsIpf = 16,
    /// <summary>
    /// Linux IPF type.
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    LinuxIpf = 32,
  }
  
  /// <summary>
  /// Optimized placement information flag.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="OptimizedPlacementFlag", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum OptimizedPlacementFlag : int {
    /// <summary>
    /// None
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Resource Arrangement Reservation Flag
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Reserved = 1,
    /// <summary>
    /// Using Resource Flag
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Opened = 2,
    /// <summary>
    /// Reserve Continuation flag after use of resources
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    KeepReserved = 4,
    /// <summary>
    /// Auto Startup Flag
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    AutoStartup = 65536,
  }
  
  /// <summary>
  /// This enumeration type specifies licenses.
  /// </summary>
  [System.Runtime.Serialization.DataContractAttribute(Name="OptionLicenses", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor")]
  [System.FlagsAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
  public enum OptionLicenses : int {
    /// <summary>
    /// None
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    None = 0,
    /// <summary>
    /// Unknown
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Unknown = 0,
    /// <summary>
    /// Base license
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Base = 1,
    /// <summary>
    /// For Virtual Machine
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    VirtualMachine = 2,
    /// <summary>
    /// For Itanium
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Ipf = 4,
    /// <summary>
    /// For Network
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Network = 8,
    /// <summary>
    /// For Storage
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Storage = 16,
    /// <summary>
    /// For Performance Monitor
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    PerformanceMonitor = 32,
    /// <summary>
    /// For Oracle
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Oracle = 64,
    /// <summary>
    /// For Security break check
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Sbc = 128,
    /// <summary>
    /// For Unified CMC
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    Ucs = 256,
    /// <summary>
    /// For Non Core (Not use core count licenses)
    /// </summary>
    [System.Runtime.Serialization.EnumMemberAttribute()]
    NotCore = 32768,
  }
}
