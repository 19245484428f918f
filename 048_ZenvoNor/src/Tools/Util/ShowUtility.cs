/*
 * Turns management-model objects such as machines, scenarios, storage, networks, load balancers,
 * firewalls and custom objects into string dictionaries keyed by column names, then prints them to
 * the console as quoted CSV rows or as aligned key/value blocks. Column-name constants are grouped
 * into static header arrays. GetFormatHeader picks arrays for an element type and a set of option
 * modes, while CheckFormatHeader checks a user-supplied column list against a whitelist. The
 * Get*Info builders fill dictionaries through shared formatters such as GetCommonTypeString and
 * the size converters, and ShowData, ShowCSVFormatData and ShowKeyValue print only the keys named
 * by a header list, showing missing keys as empty. In CSV mode a caller prints the '#' header line
 * once through ShowFormatHeader and then one row per item; in the other layout each item gets its
 * own numbered section.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Net;

using ZenvoNor.Model;
using ZenvoNor.DataAccess;
using ZenvoNor.UniversalConnector;

namespace ZenvoNor.Tools.Util
{
    using ScenarioImage = ZenvoNor.Model.ScenarioImage;
    using CustomProperty = ZenvoNor.Model.CustomProperty;
    using DevicePort = ZenvoNor.Model.DevicePort;
    using PhysicalGroup = ZenvoNor.Model.PhysicalGroup;
    using Storage = ZenvoNor.Model.Storage;
    using Machine = ZenvoNor.Model.Machine;
    using CustomObject = ZenvoNor.Model.CustomObject;
    using Policy = ZenvoNor.Model.Policy;
    using Network = ZenvoNor.Model.Network;
    using DeviceVlan = ZenvoNor.Model.DeviceVlan;
    using DiskPartition = ZenvoNor.Model.DiskPartition;
    using DiskVolume = ZenvoNor.Model.DiskVolume;
    using LoadBalancerGroup = ZenvoNor.Model.LoadBalancerGroup;
    using NetworkDevice = ZenvoNor.Model.NetworkDevice;
    using ServerDefinition = ZenvoNor.Model.ServerDefinition;
    using IpVersion = ZenvoNor.IpVersionType;

    /// <summary>
    /// SSC表示情報 NOTE：FormatListで表示・出力名が指定されているので修正するときFormatListも修正する事
    /// </summary>
    class ShowUtility
    {
        #region Show CSV Element

        /// <summary>
        /// Datastore and LUN column names. These are const, so the aliases further down that copy
        /// them (the disk-volume unique id, the LUN index and the datastore name) are fixed at
        /// compile time and carry exactly the same text, which means they address the same
        /// dictionary key.
        /// </summary>
        const string csvType_DataStoreName = "DatastoreName";
        const string csvType_DataStoreFree = "DatastoreFree (GB)";
        const string csvType_DataStoreUtilization = "DatastoreUtilization (%)";
        const string csvType_DataStorePath = "DataCenterPath";
        const string csvType_DataStoreIndex = "LUN";
        const string csvType_DataStorePathId = "PathId";
        const string csvType_DataStoreUniqueId = "UniqueId";
        const string csvType_DStoreSize = "Size (GB)";
        const string csvType_DataStoreRemoteHost = "RemoteHost";
        const string csvType_DataStoreMountPoint = "MountPoint";
        const string csvType_DataStoreWWPN = "WWPN";
        const string csvType_DataStoreWWNN = "WWNN";

        /// <summary>
        /// Texts that GetCommonTypeString treats as placeholders: any value whose string form
        /// equals Unknown or None, ignoring case, is printed as Status_Unknown instead.
        /// </summary>
        static readonly string Type_Unknown = "Unknown";
        static readonly string Type_None = "None";
        static readonly string Type_Other = "Other";
        /// <summary>
        /// The dash is the common 'no value' marker. The sub-status, disk-type, summary-status and
        /// sub-type formatters fall back to it when no flag matches, and several builders use it
        /// for missing data.
        /// </summary>
        static readonly string Status_Unknown = "-";
        static readonly string Status_On = "On";
        static readonly string Status_Off = "Off";

        /// <summary>
        /// Display words for MachineType bits. GetMachineTypeString joins the words for every bit
        /// that is set, separated by a comma and a space, in a fixed order.
        /// </summary>
        static readonly string machineType_Blade = "Blade";
        static readonly string machineType_Unitary = "Unitary";
        static readonly string machineType_Partition = "Partition";
        static readonly string machineType_VM = "Virtual Machine";
        static readonly string machineType_LostVM = "Lost Virtual Machine";
        static readonly string machineType_VMS = "VM Server";
        static readonly string machineType_VMWare = "VMware";
        static readonly string machineType_Xen = "Xen";
        static readonly string machineType_Hyperv = "Hyper-V";
        static readonly string machineType_Kvm = "KVM";

        /// <summary>
        /// Display words for MachineSubType bits, used by GetMachineSubTypeString. Master, master
        /// replica and edge replica exclude one another there; the clone and appliance words can
        /// appear together.
        /// </summary>
        static readonly string machineSubType_FullClone = "Full";
        static readonly string machineSubType_DiffClone = "Diff";
        static readonly string machineSubType_DiskClone = "Disk";
        static readonly string machineSubType_HWClone = "H/W";
        static readonly string machineSubType_Master = "Master VM";
        static readonly string machineSubType_MasterReplica = "Master Replica VM";
        static readonly string machineSubType_EdgeReplica = "Edge Cache Replica VM";
        /// <summary>
        /// Shown as the machine type in place of Blade, Unitary and Partition when every bit of the
        /// LogicalMachine sub-type is present.
        /// </summary>
        static readonly string machineSubType_Logical = "LogicalMachine";
        static readonly string machineSubType_TaltanorApp = "Taltanor";
        static readonly string machineSubType_VCenterAp = "VCenter";
        static readonly string machineSubType_RescueApp = "Rescue VM";

        /// <summary>
        /// Words for SummaryStatus bits, listed in the order in which GetSummaryStatusString tests
        /// and joins them.
        /// </summary>
        static readonly string machineStatus_Error = "Error";
        static readonly string machineStatus_Warning = "Warning";
        static readonly string machineStatus_Execute = "Execute";
        static readonly string machineStatus_Maintenance = "Maintenance";
        static readonly string machineStatus_Normal = "Normal";

        /// <summary>
        /// Used by GetPowerStateString: Running takes priority over the plain power state whenever
        /// the operating system status is On.
        /// </summary>
        static readonly string macinePowerStatus_Running = "Running";
        static readonly string macinePowerStatus_Suspend = "Suspend";

        /// <summary>
        /// Words for ManagedSubStatus bits, joined in this order by GetManagedSubStatusString.
        /// </summary>
        static readonly string mngSubStatus_DeletePending = "DeletePending";
        static readonly string mngSubStatus_Lost = "Lost";
        static readonly string mngSubStatus_Esm = "Esm";
        static readonly string mngSubStatus_Dpm = "Dpm";
        static readonly string mngSubStatus_RestrainedVmPowerOn = "RestrainedVmPowerOn";

        /// <summary>
        /// Range type words chosen by GetRangeTypeString: Manage for a monitoring range, Assign for
        /// an enabled range, and Exclude for anything else.
        /// </summary>
        static readonly string ipRangeType_Assign = "Assign";
        static readonly string ipRangeType_Exclude = "Exclude";
        static readonly string ipRangeType_Manage = "Manage";

        /// <summary>
        /// Shown in the IP address column when a machine has no recorded address and either has an
        /// empty identifier or is running; see GetMachineInfo.
        /// </summary>
        static readonly string profile_IPTypeDhcp = "DHCP";

        //macine
        public static readonly string showMode_CSV = "CSV";
        /// <summary>
        /// ShowData compares the mode only with showMode_CSV, so this value, like any other non-CSV
        /// text, selects the key/value block layout.
        /// </summary>
        public static readonly string showMode_Vertical = "Vertical";
        /// <summary>
        /// Option modes read by GetFormatHeader. A caller passes any mix of them in the mode list,
        /// and each one either replaces the base column set or appends a group, as traced in that
        /// method.
        /// </summary>
        public static readonly string csvMode_VMServer = "VMServer";
        public static readonly string csvMode_VM = "VirtualMachine";
        public static readonly string csvMode_Performance = "Performance";
        public static readonly string csvMode_Resource = "Resource";
        /// <summary>
        /// MachineAll, and SoftwareAll below, short-circuit GetFormatHeader to the full machine or
        /// scenario whitelist and ignore every other mode.
        /// </summary>
        public static readonly string csvMode_MachineAll = "MachineAll";
        public static readonly string csvMode_Spec = "Spec";

        //scenario
        public static readonly string csvMode_SoftwareAll = "SoftwareAll";
        /// <summary>
        /// Scenario modes that append the image column group and the machine-profile column group
        /// to whatever base list GetFormatHeader has built.
        /// </summary>
        public static readonly string csvMode_ScenarioImage = "Image";
        public static readonly string csvMode_MachineProfile = "MachineProfile";

        //storage
        public static readonly string csvMode_Storage = "Storage";
        /// <summary>
        /// Storage modes. DiskVolume, Snapshot, ExtendedUniqueId, ThinDisk, ThinPool, PoolType and
        /// Tag each append one group. Storage (above) switches to the storage-side datastore
        /// columns, and DiskArray puts array name and serial number in front of the pool columns.
        /// </summary>
        public static readonly string csvMode_DiskVolume = "DiskVolume";
        public static readonly string csvMode_Snapshot = "Snapshot";
        public static readonly string csvMode_ExtendedUniqueId = "ExtendedUniqueId";
        public static readonly string csvMode_ThinDisk = "ThinDisk";
        public static readonly string csvMode_ThinPool = "ThinPool";
        public static readonly string csvMode_PoolType = "PoolType";
        public static readonly string csvMode_Tag = "Tag";
        public static readonly string csvMode_DiskArray = "DiskArray";
        /// <summary>
        /// Also used outside storage: for the FirewallProfile element, this mode makes
        /// GetFormatHeader choose the firewall definition columns instead of the profile columns.
        /// </summary>
        public static readonly string csvMode_Network = "Network";

        //Common
        public static readonly string csvType_Name = "Name";
        /// <summary>
        /// Several constants share the text "Type": this one, the band-control, IP-range and
        /// disk-volume types, and some custom-object columns. One info dictionary can hold only one
        /// of them, so each builder writes just one.
        /// </summary>
        static readonly string csvType_Type = "Type";
        /// <summary>
        /// Printed by GetCPULimitString when the CPU limit is zero.
        /// </summary>
        static readonly string csvType_UnLimited = "Unlimited";

        /// <summary>
        /// Public so these keys can be filled or looked up elsewhere. Dictionaries here use the
        /// default comparer, which is case-sensitive, so the text must match the header arrays
        /// exactly.
        /// </summary>
        public static readonly string csvType_HostName = "HostName";
        public static readonly string csvType_IPAddress = "IPAddress";
        public static readonly string csvType_Priority = "Priority";
        /// <summary>
        /// Emergency host, evacuation policy and auto-startup columns belong to showHostList.
        /// GetEmergencyHostString, GetEvacuationPolicyString and GetAutoStartupString produce the
        /// matching text.
        /// </summary>
        public static readonly string csvtype_EmergencyHost = "EmergencyHost";
        public static readonly string csvtype_EvacuationPolicy = "EvacuationPolicy";
        public static readonly string csvtype_AutoStartup = "AutoStartup";

        public static readonly string csvType_OSName = "OSName";
        public static readonly string csvType_ProductKey = "ProductKey";
        /// <summary>
        /// Besides its use in info dictionaries, CheckFormatHeader appends this name to the
        /// ServerDefinition whitelist, so a user may ask for it there.
        /// </summary>
        internal static readonly string csvType_GroupName = "GroupName";

        /// <summary>
        /// Machine identity and status columns. GetMachineInfo fills them from a MachineDetail and
        /// its Machine, and they form the basic and status column groups.
        /// </summary>
        static readonly string csvType_MachineName = "MachineName";
        static readonly string csvType_MachineType = "MachineType";
        static readonly string csvType_Uuid = "Uuid";
        static readonly string csvType_MacAddress = "MacAddress";
        static readonly string csvType_ProductName = "ProductName";
        static readonly string csvType_ModelName = "ModelName";
        static readonly string csvType_InstalledOS = "OperatingSystem";
        static readonly string csvType_OsVersion = "OSVersion";
        /// <summary>
        /// OperatingGroup carries the same value as ModelName: GetMachineInfo writes both from the
        /// server group name chosen by GetModelName.
        /// </summary>
        static readonly string csvType_ModelName_Compat = "OperatingGroup";
        static readonly string csvType_UnitName = "UnitName";
        static readonly string csvType_MachineTag = "MachineTag";
        static readonly string csvType_VendorID = "VendorID";
        /// <summary>
        /// Filled through GenerateGHzSize, which divides by 1000 and keeps one decimal; for example
        /// 2600 becomes 2.6.
        /// </summary>
        static readonly string csvType_ClockSpeed = "ClockSpeed (GHz)";
        static readonly string csvType_ManagedStatus = "ManagedStatus";
        static readonly string csvType_SummaryStatus = "SummaryStatus";
        static readonly string csvType_PowerStatus = "PowerStatus";
        static readonly string csvType_OSStatus = "OperatingSystemStatus";
        static readonly string csvType_HwStatus = "HardwareStatus";
        static readonly string csvType_MaintenanceStatus = "MaintenanceStatus";
        static readonly string csvType_RunningStatus = "RunningStatus";
        static readonly string csvType_ExecuteStatus = "ExecuteStatus";
        static readonly string csvType_EventPolicyStatus = "EventPolicyStatus";
        static readonly string csvType_PowerState = "PowerState";
        static readonly string csvType_ManagedSubStatus = "ManagedSubStatus";

        /// <summary>
        /// VM server columns. Apart from Capacity and Datacenter, GetMachineInfo copies them from
        /// the machine's ExtendedParameters and uses these same texts as the lookup keys, so
        /// renaming one changes which parameter is read.
        /// </summary>
        static readonly string csvType_VmsTotalCost = "VmsTotalCost";
        static readonly string csvType_Capacity = "Capacity";
        static readonly string csvType_VmCount = "VmCount";
        static readonly string csvType_RunningVmCount = "RunningVmCount";
        static readonly string csvType_VmsConnectStatus = "ConnectionStatus";
        static readonly string csvType_Datacenter = "Datacenter";
        static readonly string csvType_VmsManagerName = "VmsManagerName";

        /// <summary>
        /// For a virtual machine, GetMachineInfo fills Cost from Machine.Capacity. For a VM server,
        /// Capacity is written under its own name.
        /// </summary>
        static readonly string csvType_Cost = "Cost";
        static readonly string csvType_MachineSubType = "MachineSubType";
        /// <summary>
        /// Column name for a configuration file path. It is part of the machine whitelist but is
        /// not filled by any builder shown here, so it prints empty when requested.
        /// </summary>
        static readonly string csvType_ConfigFilePath = "ConfigurationFile";

        /// <summary>
        /// Summary columns filled by GetMachineSummaryInfo from the MachineBasic, Memory and CPU
        /// parts of a MachineSummary.
        /// </summary>
        static readonly string csvType_DomainName = "FQDN";
        static readonly string csvType_BootTime = "LastStartTime";
        static readonly string csvType_UpTime = "Uptime";
        static readonly string csvType_MemorySize = "MemorySize (MB)";
        static readonly string csvType_MemoryLimit = "MemoryLimit";
        static readonly string csvType_MemoryShare = "MemoryShare";
        static readonly string csvType_Reservation = "MemoryReservation";
        static readonly string csvType_CurrentClockSpeed = "CurrentClockSpeed";
        static readonly string csvType_Family = "Family";
        static readonly string csvType_MaxClockSpeed = "MaxClockSpeed";
        static readonly string csvType_NumCores = "NumCores";
        static readonly string csvType_NumLogicalProcessors = "LogicalProcessors";
        static readonly string csvType_NumSockets = "NumSockets";
        static readonly string csvType_NumThreads = "NumThreads";
        static readonly string csvType_Processor = "Processor";

        /// <summary>
        /// Filled through GetCPULimitString, so a zero limit prints Unlimited rather than 0.
        /// </summary>
        static readonly string csvType_CPULimit = "CPULimit (MB)";
        static readonly string csvType_CPUReservation = "CPUReservation";
        static readonly string csvType_CPUCount = "CPUCount";
        static readonly string csvType_CPUShare = "CPUShare";
        /// <summary>
        /// Template counts are summed only over storages carrying the DataStore disk-type bit in
        /// GetMachineSummaryInfo.
        /// </summary>
        static readonly string csvType_NumDiffCloneTemplates = "NumDiffCloneTemplates";
        static readonly string csvType_NumDiskCloneTemplates = "NumDiskCloneTemplates";
        static readonly string csvType_NumFullCloneTemplates = "NumFullCloneTemplates";
        static readonly string csvType_NumHWProfileCloneTemplates = "NumHWProfileCloneTemplates";
        static readonly string csvType_NumTotalTemplates = "NumTotalTemplates";
        /// <summary>
        /// Disk size and usage totals; GetMachineSummaryInfo derives them from the system, extended
        /// and differencing buckets.
        /// </summary>
        static readonly string csvType_DiskSize = "DiskSize (GB)";
        static readonly string csvType_DiskUsage = "DiskUsage (GB)";
        /// <summary>
        /// Per-bucket size and usage sums built in GetMachineSummaryInfo; a storage counts in every
        /// bucket whose flag it carries.
        /// </summary>
        static readonly string csvType_DataStoreSize = "DatastoreSize (GB)";
        static readonly string csvType_DataStoreUsage = "DatastoreUsage (GB)";
        static readonly string csvType_SystemDiskSize = "SystemDiskSize (GB)";
        static readonly string csvType_SystemDiskUsage = "SystemDiskUsage (GB)";
        static readonly string csvType_ExtendedDiskSize = "ExtendedDiskSize (GB)";
        static readonly string csvType_ExtendedDiskUsage = "ExtendedDiskUsage (GB)";
        static readonly string csvType_DiffSize = "DifferentialSize (GB)";
        static readonly string csvType_DiffUsage = "DifferentialUsage (GB)";

        /// <summary>
        /// Columns of the storage part of a machine profile, filled by
        /// GetStorageMachineProfileInfo.
        /// </summary>
        static readonly string csvType_StorageType = "Storage Type";
        static readonly string csvType_Datastore = "Datastore";
        static readonly string csvType_DatastoreTag = "Datastore Tag";
        static readonly string csvType_DiskFile = "Disk File";
        static readonly string csvType_Controller = "Controller";
        static readonly string csvType_DiskNo = "Disk No.";
        static readonly string csvType_DevicePath = "ReferenceDiskFile";
        /// <summary>SCみ。</summary>
        static readonly string csvType_DiskShare = "DiskShare";
        /// <summary>SCみ。</summary>
        static readonly string csvType_DiskReservation = "DiskReservation (IOPS)";
        /// <summary>SCみ。</summary>
        static readonly string csvType_DiskLimit = "DiskLimit (IOPS)";
        /// <summary>
        /// Performance columns filled from QuickStats. Values print as whole numbers, and a NaN
        /// prints as empty text.
        /// </summary>
        static readonly string csvType_CpuUsage = "CpuUsage (%)";
        static readonly string csvType_CpuUsageMHz = "CpuUsage (MHz)";
        static readonly string csvType_CpuTarget = "CpuTarget";
        static readonly string csvType_DiskTransferRate = "DiskTransferRate";
        static readonly string csvType_HostCpuUsage = "HostCpuUsage (%)";
        static readonly string csvType_HostCpuUsageMHz = "HostCpuUsage (MHz)";
        static readonly string csvType_HostMemoryUsage = "HostMemoryUsage (%)";
        static readonly string csvType_HostMemoryUsageMHz = "HostMemoryUsage (MHz)";
        static readonly string csvType_MemoryUsage = "MemoryUsage (%)";
        static readonly string csvType_MemoryUsageMB = "MemoryUsage (MB)";
        static readonly string csvType_NetworkTransferRate = "NetworkTransferRate";
        /// <summary>
        /// IP address definition columns, filled by GetIpAddressDefinitionInfo and listed in
        /// showIpAddressDefinition.
        /// </summary>
        public static readonly string csvType_NicNumber = "NIC Number";
        public static readonly string csvType_NicIndex = "NIC Index";
        public static readonly string csvType_IpAddress = "IpAddress";
        public static readonly string csvType_Mask_PrefixLength = "Mask/PrefixLength";
        public static readonly string csvType_DefaultGateway = "Default Gateway";
        public static readonly string csvType_ManagementIPAddress = "Management IPAddress";

        /// <summary>
        /// Port group, VLAN and band control columns for network devices.
        /// </summary>
        static readonly string csvType_NetworkDeviceName = "NetworkDeviceName";
        static readonly string csvType_PortGroupName = "PortGroupName";
        static readonly string csvType_NetworkType = "NetworkType";
        static readonly string csvType_NetworkNic = "Virtual NIC No.";
        static readonly string csvType_NetworkName = "NetworkName";
        static readonly string csvType_VlanType = "VlanType";
        /// <summary>
        /// Filled only for the Vlan and Private VLAN types in GetVlanInfo; other VLAN types show
        /// the dash.
        /// </summary>
        static readonly string csvType_VlanPrimaryId = "VlanId(PrimaryId)";
        static readonly string csvType_PrimaryId = "PrimaryId";
        static readonly string csvType_SecondaryId = "SecondaryId";
        static readonly string csvType_PrivateType = "PrivateType";
        static readonly string csvType_BandcontrolType = "Type";
        /// <summary>
        /// Bandwidths pass through GenerateKBitSize (divide by 1000, truncated) and the burst size
        /// through GenerateKByteSize (divide by 1024, truncated).
        /// </summary>
        static readonly string csvType_AverageBandWidth = "AverageBandWidth(Kbits/s)";
        static readonly string csvType_PeakBandWidth = "PeakBandWidth(Kbits/s)";
        static readonly string csvType_BurstSize = "BurstSize(Kbytes)";
        /// <summary>
        /// Inbound and outbound limits for a machine profile's NIC. The dash marks a missing policy
        /// for that direction.
        /// </summary>
        static readonly string csvType_InNetLimit = "Limit(kbps)(In)";
        static readonly string csvType_InNetBurstLimit = "BurstLimit(kbps)(In)";
        static readonly string csvType_InNetBurstSize = "BurstSize(KB)(In)";
        static readonly string csvType_OutNetLimit = "Limit(kbps)(Out)";
        static readonly string csvType_OutNetBurstLimit = "BurstLimit(kbps)(Out)";
        static readonly string csvType_OutNetBurstSize = "BurstSize(KB)(Out)";
        static readonly string csvType_ResourcePoolType = "ResourcePoolType";
        static readonly string csvType_TenantId = "TenantId";
        static readonly string csvType_VlanName = "VlanName";
        static readonly string csvType_NetworkDeviceType = "NetworkDeviceType";
        /// <summary>
        /// IP address range columns filled by GetIpRangeInfo; unset addresses print as empty text.
        /// </summary>
        static readonly string csvType_IpRangeName = "RangeName";
        static readonly string csvType_IpRangeType = "Type";
        static readonly string csvType_StartAddress = "StartAddress";
        static readonly string csvType_EndAddress = "EndAddress";
        static readonly string csvType_PublicStartAddress = "PublicStartAddress";
        static readonly string csvType_PublicEndAddress = "PublicEndAddress";
        /// <summary>
        /// Virtual tenant network, bridge, router and external node columns.
        /// </summary>
        static readonly string csvType_VirtualTenantNetwork = "VTN";
        static readonly string csvType_Destination = "Destination";
        static readonly string csvType_BridgeName = "BridgeName";
        static readonly string csvType_MappingType = "MappingType";
        static readonly string csvType_VlanId = "VlanId";
        static readonly string csvType_RouterName = "RouterName";
        /// <summary>
        /// GetVirtualRouterInfo and its siblings add keys made of this text, a dash and a counter
        /// starting at 1, for example Routing-1 or Interface-2.
        /// </summary>
        public static readonly string csvType_Routing = "Routing";
        static readonly string csvType_ExternalName = "ExternalName";
        public static readonly string csvType_Interface = "Interface";
        /// <summary>
        /// Load balancer group columns. GetVerticalHeader decides which of them a key/value block
        /// shows, depending on the device function type and the group's settings.
        /// </summary>
        static readonly string csvType_LbName = "LBName";
        static readonly string csvType_LbGroupName = "LBGroupName";
        static readonly string csvType_VirtualIp = "VirtualIPAddress";
        static readonly string csvType_VirtualPort = "VirtualPort";
        static readonly string csvType_LoadBalanceType = "LoadBalanceType";
        static readonly string csvType_Session = "Session";
        static readonly string csvType_Cookie = "Cookie";
        static readonly string csvType_ForwardType = "ForwardType";
        static readonly string csvType_PersistentTime = "PersistentTime";
        static readonly string csvType_CookiePersistentTime = "CookiePersistentTime";
        static readonly string csvType_MaxConnectionCount = "MaxConnectionCount";
        static readonly string csvType_RangeNetMask = "RangeNetMask";
        static readonly string csvType_VirtualProtocol = "VirtualProtocol";
        static readonly string csvType_RealServerIp = "RealServerIPAddress";
        static readonly string csvType_NetMask = "NetMask";
        static readonly string csvType_RealServerPort = "RealServerPort";
        static readonly string csvType_Weight = "Weight";
        static readonly string csvType_ClientIpFrom = "ClientIPAddress(From)";
        static readonly string csvType_ClientIpTo = "ClientIPAddress(To)";
        static readonly string csvType_Url = "URL";
        static readonly string csvType_ClientType = "ClientType";
        /// <summary>
        /// Firewall setting, firewall profile and packet filtering columns.
        /// </summary>
        static readonly string csvType_FirewallName = "FirewallName";
        static readonly string csvType_NatOption = "NAT";
        static readonly string csvType_FirewallProfileName = "ProfileName";
        /// <summary>
        /// Order is written only for profiles whose Number is above zero, so unnumbered entries
        /// print an empty cell.
        /// </summary>
        public static readonly string csvType_FilteringOrder = "Order";
        static readonly string csvType_FilteringProtocol = "Protocol";
        static readonly string csvType_SourceIPAddress = "SourceIPAddress";
        static readonly string csvType_SourcePort = "SourcePort";
        static readonly string csvType_DestinationIPAddress = "DestinationIPAddress";
        static readonly string csvType_DestinationPort = "DestinationPort";
        static readonly string csvType_Handling = "Handling";
        /// <summary>
        /// VXLAN scope and port group columns used by GetVxlanAndPortGroupInfo and
        /// ShowNetworkDeviceList.
        /// </summary>
        static readonly string csvType_ScopeName = "VxlanScopeName";
        static readonly string csvType_VxlanName = "VxlanName";
        static readonly string csvType_ExtendId = "ExtendId";
        static readonly string csvType_MulticastAddress = "MulticastAddress";

        /// <summary>
        /// Scenario columns filled by GetSoftwareInfo.
        /// </summary>
        static readonly string csvType_SoftwareName = "SoftwareName";
        static readonly string csvType_SenarioName = "ScenarioName";
        static readonly string csvType_SoftwareLocation = "SoftwareLocation";
        static readonly string csvType_SoftwareType = "SoftwareType";
        static readonly string csvType_SoftwareCost = "SoftwareCost";
        /// <summary>
        /// The VMServerName column is filled from SoftwareDetail.ManagerName.
        /// </summary>
        static readonly string csvType_ManagerName = "VMServerName";
        static readonly string csvType_Description = "Description";
        static readonly string csvType_SenarioPoint = "SoftwarePoint";

        /// <summary>
        /// Scenario image columns. They are filled only when the scenario has an image;
        /// ImageCraeteTime is empty when it has none.
        /// </summary>
        static readonly string csvType_ImageName = "ImageName";
        static readonly string csvType_ImageSnapshotName = "SourceSnapshot";
        static readonly string csvType_ImageLocation = "ImageLocation";
        static readonly string csvType_ImagePath = "ImagePath";
        static readonly string csvType_ImageManager = "ImageManager";
        static readonly string csvType_ImageGeneration = "Generation";
        static readonly string csvType_ImageCraeteTime = "CreateTime";

        /// <summary>
        /// Machine profile columns for scenarios. ProfileDiskSize prints the system-disk profile
        /// size as it is stored, with no unit conversion.
        /// </summary>
        static readonly string csvType_ProfileSourceName = "SourceVM";
        static readonly string csvType_ProfileCPULimit = "CPULimit";
        static readonly string csvType_ProfileDiskType = "DiskType";
        static readonly string csvType_ProfileDiskSize = "DiskSize (MB)";

        /// <summary>
        /// Long scenario type words returned by GetScenarioTypeString.
        /// </summary>
        static readonly string scenarioType_Script = "Script";
        static readonly string scenarioType_FullClone = "Template, FullClone";
        static readonly string scenarioType_DiffClone = "Template, DifferentialClone";
        static readonly string scenarioType_DiskClone = "Template, DiskClone";
        static readonly string scenarioType_HWClone = "Template, HardwareProfileClone";
        static readonly string scenarioType_OSImage = "OSImage";
        static readonly string scenarioType_BackupTsk = "BackupTask";
        static readonly string scenarioType_AppandUpdate = "Application and Update";

        /// <summary>
        /// Shorter software type words returned by ShowSoftWareType through GetSoftwarteType's map.
        /// </summary>
        static readonly string softwareType_Script = "Script";
        static readonly string softwareType_FullClone = "FullClone";
        static readonly string softwareType_DiffClone = "Differential Clone";
        static readonly string softwareType_DiskClone = "Disk Clone";
        static readonly string softwareType_HWClone = "HW Profile Clone";
        static readonly string softwareType_OSImage = "OSImage";
        static readonly string softwareType_BackupTsk = "Backup Task";
        static readonly string softwareType_AppandUpdate = "Application and Update";
        static readonly string softwareType_DeployFile = "Deploy File";
        static readonly string softwareType_UnKnown = "Unknown";

        /// <summary>
        /// Disk type words. GetDiskTypeString adds them in its own fixed test order, not in the
        /// order listed here.
        /// </summary>
        static readonly string diskType_Vmdk = "VMDK";
        static readonly string diskType_Vhd = "VHD";
        static readonly string diskType_Raw = "RAW";
        static readonly string diskType_Lvm = "LVM";
        static readonly string diskType_Qcow = "QCOW";
        static readonly string diskType_Qcow2 = "QCOW2";
        static readonly string diskType_RawFile = "RAW File";
        static readonly string diskType_DataStore = "Datastore";
        /// <summary>Thinみ。</summary>
        static readonly string diskType_Thin = "Thin";
        /// <summary>Thickみ。</summary>
        static readonly string diskType_Thick = "Thick";
        /// <summary>
        /// Short words for the differencing, system and extended disk bits.
        /// </summary>
        static readonly string diskType_Differencing = "Diff";
        static readonly string diskType_SystemDisk = "Sys";
        static readonly string diskType_ExtendedDisk = "Ext";
        static readonly string diskType_Vvol = "VVOL";
        static readonly string diskType_Vsan = "VSAN";
        static readonly string diskType_LX = "LX";
        static readonly string diskType_WN = "WN";
        static readonly string diskType_WG = "WG";
        static readonly string diskType_NX = "NX";
        static readonly string diskType_META = "META";
        static readonly string diskType_Independent_RO = "IDRO";
        static readonly string diskType_Independent_RW = "IDRW";
        static readonly string diskType_Raw_Physical = "RDM(Physical)";
        static readonly string diskType_Raw_Virtual = "RDM(Virtual)";
        static readonly string diskType_Rdm = "RDM";

        /// <summary>
        /// Storage pool columns filled by GetStorageProfileInfo. A thin pool reporting size zero
        /// shows dashes for capacity and free space.
        /// </summary>
        static readonly string csvType_StorageProfileName = "StoragePoolName";
        static readonly string csvType_StorageProfilePoolId = "StoragePoolId";
        static readonly string csvType_StorageProfileCapacity = "Capacity (GB)";
        static readonly string csvType_StorageProfileFree = "FreeCapacity (GB)";
        static readonly string csvType_ThinPoolPhysicalSize = "PhysicalCapacity (GB)";
        static readonly string csvType_ThinPoolConsumedSize = "ConsumedCapacity (GB)";

        /// <summary>
        /// Pool type and serial number columns. The serial number comes from ExtendedParameters
        /// together with the array name.
        /// </summary>
        static readonly string csvType_PoolType = "PoolType";
        static readonly string csvType_SerialNumber = "SerialNumber";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSGuide = "Guide (IOPS)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSLimitControlMode = "LimitControlMode";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSReservationControlMode = "ReservationControlMode";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSTotalLimit = "TotalLimit (IOPS)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSTotalReservation = "TotalReservation (IOPS)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSReservationControlThreshold = "ReservationControlThreshold (%)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSReservationControlStatus = "ReservationControlStatus";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSDefaultLimitOfLD = "DefaultLimitOfLD (IOPS)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_PoolIOPSDefaultReservationOfLD = "DefaultReservationOfLD (IOPS)";

        /// <summary>
        /// Disk volume columns filled by GetDiskVolumeInfo and GetDiskVolumeProfileInfo.
        /// </summary>
        static readonly string csvType_DiskVolumeName = "DiskVolumeName";
        static readonly string csvType_DiskVolumeNumber = "DiskVolumeNumber";
        static readonly string csvType_DiskVolumeSize = "DiskVolumeSize (GB)";
        /// <summary>
        /// Alias, so the disk-volume and datastore unique id columns share the key "UniqueId".
        /// </summary>
        static readonly string csvType_DiskVolumeUniqueId = csvType_DataStoreUniqueId;
        static readonly string csvType_DiskVolumeType = "Type";
        static readonly string csvType_DiskVolumeFormat = "Format";
        /// <summary>Thinみ。</summary>
        static readonly string csvType_ThinDiskConsumedSize = "ConsumedCapacity (GB)";
        /// <summary>
        /// Also used as the key read from a volume's ExtendedParameters, so the column name and the
        /// parameter name must stay equal.
        /// </summary>
        static readonly string csvType_DiskVolumeExtendedUniqueId = "ExtendedUniqueId";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_VolumeIOPSLimit = "Limit (IOPS)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_VolumeIOPSReservation = "Reservation (IOPS)";
        /// <summary>IOPSみ。</summary>
        public static readonly string csvType_VolumeIOPSLimitControlReport = "LimitControlReport";

        /// <summary>
        /// Host storage (LD setting) columns filled by GetLdSettingProperty; Number carries the
        /// order passed in by the caller.
        /// </summary>
        static readonly string csvType_Order = "Number";
        /// <summary>ディスクシェア。</summary>
        static readonly string csvType_DiskShareStatus = "ShareStatus";
        /// <summary>RDM Storageみ。</summary>
        static readonly string csvType_HbaIndex = "HBAIndex";
        /// <summary>RDM Storageみ。</summary>
        static readonly string csvType_DiskAddress = "Address";
        /// <summary>RDM Storageみ。</summary>
        static readonly string csvType_Location = "Location";
        /// <summary>
        /// Alias of the datastore LUN column, so both print under "LUN".
        /// </summary>
        static readonly string csvType_LunIndex = csvType_DataStoreIndex;
        /// <summary>
        /// Filled from the distribution text of the LD setting as it is stored.
        /// </summary>
        static readonly string csvType_Distribution = "ConnectAfterDistribution";

        /// <summary>
        /// Snapshot columns filled by GetSnapshotProfileInfo.
        /// </summary>
        static readonly string csvType_SnapshotName = "SnapshotName";
        static readonly string csvType_SnapshotCreateDate = "CreateDate";
        static readonly string csvType_SnapshotPath = "Path";
        static readonly string csvType_SnapshotCurrent = "Current";

        /// <summary>
        /// RDM storage columns filled in ShowRdmStorageList.
        /// </summary>
        static readonly string csvType_DataStoreLunName = "LUN Name";
        static readonly string csvType_DataStoreDiskarrayName = "DiskArray Name";
        static readonly string csvType_DataStoreDiskType = "DiskType";
        static readonly string csvType_DataStoreLunStatus = "LUN Status";
		/// <summary>
		/// Filled by GetAllocationSizeString: the raw text when it parses as an int, otherwise the
		/// dash.
		/// </summary>
		static readonly string csvType_AllocationSize = "Allocation Size"; 

        /// <summary>
        /// Storage topology columns. GetStorageTopologyInfo fills the volume, physical machine and
        /// VM groups only when the matching identifiers are set.
        /// </summary>
        static readonly string csvType_DiskArrayName = "DiskArrayName";
        static readonly string csvType_DiskVolumeVolType = "DiskVolumeType";
        static readonly string csvType_DiskVolumeManagedStatus = "DiskVolumeManagedStatus";
        static readonly string csvType_DiskVolumeManagedSubStatus = "DiskVolumeManagedSubStatus";
        static readonly string csvType_DatastoreName = csvType_DataStoreName;
        /// <summary>
        /// Same texts as csvType_MachineName and csvType_MachineType, so the topology and machine
        /// columns share these keys.
        /// </summary>
        static readonly string csvType_PhysicalMachineName = "MachineName";
        static readonly string csvType_PhysicalMachineType = "MachineType";
        static readonly string csvType_PhysicalMachineManagedStatus = "MachineManagedStatus";
        static readonly string csvType_PhysicalMachineManagedSubStatus = "MachineManagedSubStatus";
        static readonly string csvType_VmDiskName = "VmDiskName";
        static readonly string csvType_VmName = "VMName";
        static readonly string csvType_VmMachineType = "VmMachineType";
        static readonly string csvType_VmManagedStatus = "VmManagedStatus";
        static readonly string csvType_VmManagedSubStatus = "VmManagedSubStatus";

        /// <summary>タグ。</summary>
        static readonly string csvType_Tag = "Tag";


        /// <summary>
        /// Drive listing header names, public for use with driveHeader.
        /// </summary>
        public static readonly string csvType_Ctrl = "Ctrl";
        public static readonly string csvType_Position = "Position";
        public static readonly string csvType_FilePath = "FilePath";

        //カスタムプロパティ
        static readonly string csvType_PropertyName = "PropertyName";
        /// <summary>
        /// Custom property columns. ShowVmProperty uses them as the two CSV columns.
        /// </summary>
        static readonly string csvType_PropertyValue = "Value";

        //OSサービス設定用
        static readonly string csvType_ServiceName = "Name";
        /// <summary>
        /// OS service columns. ShowOsService fills them by position in osServiceSettingHeader, so
        /// their order here must match what it writes.
        /// </summary>
        static readonly string csvType_ServiceDisplayName = "DisplayName";
        static readonly string csvType_ServiceStartupType = "StartupType";
        static readonly string csvType_ServiceWaitForStartup = "WaitForStartup";

        //シナリオイメージ用
        static readonly string csvType_Image_Name = "Name";
        /// <summary>
        /// Scenario image listing columns, filled by position in ShowScenarioImage.
        /// </summary>
        static readonly string csvType_Image_HostName = "VmServerName";
        static readonly string csvType_Image_Location = "Location";
        static readonly string csvType_Image_Path = "Path";
        static readonly string csvType_Image_GenerationNumber = "GenerationNumber";
        static readonly string csvType_Image_UniversalIdentifier = "UniversalIdentifier";

		// ログ用
		static readonly string csvType_DateTime = "Date Time";
		/// <summary>
		/// Log columns. Date Time, Event and Message are also used by the event history list and
		/// GetMachineEventInfo.
		/// </summary>
		static readonly string csvType_Level = "Level";
		static readonly string csvType_JobId = "JobId";
		static readonly string csvType_Event = "Event";
		static readonly string csvType_LoginIPAddress = "LoginIPAddress";
		static readonly string csvType_UserName = "UserName";
		static readonly string csvType_Message = "Message";

        // カスタムオブジェクト用
        static readonly string csvType_Object_Base_Name = "Name";
        /// <summary>
        /// Custom object columns, filled by position in ShowCustomObject.
        /// </summary>
        static readonly string csvType_Object_Base_Type = "Type";
        static readonly string csvType_Object_Base_Identifier = "Identifier";
        static readonly string csvType_Object_Base_ProductName = "ProductName";
        static readonly string csvType_Object_Base_SummaryStatus = "SummaryStatus";
        static readonly string csvType_Object_Base_HardwareStatus = "HardwareStatus";

        // カスタムオブジェクトポリシー用
        static readonly string csvType_Object_Policy_Name = "Name";

        // カスタムオブジェクト関連用
        static readonly string csvType_Object_Relation_Direction = "Direction";
        /// <summary>
        /// Relation columns, filled by position in ShowCustomObjectRelation.
        /// </summary>
        static readonly string csvType_Object_Relation_Object = "Object";
        static readonly string csvType_Object_Relation_Type = "Type";

        // カスタムオブジェクトノード用
        static readonly string csvType_Object_Node_Node = "Node";
        /// <summary>
        /// Node columns. ShowCustomObjectNode writes them by position, with the relation parts
        /// cleared for nodes that have no relation.
        /// </summary>
        static readonly string csvType_Object_Node_Direction = "Direction";
        static readonly string csvType_Object_Node_Object = "Object";
        static readonly string csvType_Object_Node_Type = "Type";
        #endregion

        #region 情報名データ

        /// <summary>
        /// Whitelist for user-chosen machine columns in CheckFormatHeader, and the full set for
        /// MachineAll. Static readonly fields are initialized in declaration order, so each array
        /// must stay below every name it lists; moved above them, it would capture null entries.
        /// </summary>
        static readonly string[] csvMachineTypeList = { csvType_Name, csvType_Type, csvType_HostName, csvType_IPAddress, csvType_OSName, 
                                                        csvType_ProductKey, csvType_GroupName, csvType_MachineName, csvType_MachineType, csvType_Uuid,
                                                        csvType_MacAddress, csvType_ProductName, csvType_ModelName, csvType_InstalledOS,
                                                        csvType_OsVersion, csvType_ModelName_Compat, csvType_ManagedStatus, csvType_SummaryStatus, csvType_PowerStatus,
                                                        csvType_OSStatus, csvType_HwStatus, csvType_MaintenanceStatus, csvType_RunningStatus, csvType_ExecuteStatus, 
                                                        csvType_EventPolicyStatus, csvType_PowerState, csvType_ManagedSubStatus, csvType_VmsTotalCost, csvType_Capacity, csvType_VmCount, csvType_RunningVmCount,
                                                        csvType_VmsConnectStatus, csvType_VmsManagerName, csvType_Cost, csvType_MachineSubType, csvType_ConfigFilePath,  
                                                        csvType_DomainName, csvType_BootTime, csvType_UpTime, csvType_MemorySize, csvType_MemoryLimit, csvType_MemoryShare, 
                                                        csvType_Reservation, csvType_CurrentClockSpeed, csvType_Family, csvType_MaxClockSpeed, csvType_NumCores, 
                                                        csvType_NumLogicalProcessors, csvType_NumSockets, csvType_NumThreads, csvType_Processor, csvType_CPULimit, 
                                                        csvType_CPUReservation, csvType_CPUCount, csvType_CPUShare, csvType_NumDiffCloneTemplates, csvType_NumDiskCloneTemplates,
                                                        csvType_NumFullCloneTemplates, csvType_NumHWProfileCloneTemplates, csvType_NumTotalTemplates, 
                                                        csvType_DiskSize, csvType_DiskUsage, csvType_DataStoreSize, csvType_DataStoreUsage, csvType_SystemDiskSize,
                                                        csvType_SystemDiskUsage, csvType_ExtendedDiskSize, csvType_ExtendedDiskUsage, csvType_DiffSize, csvType_DiffUsage,                                                       
                                                        csvType_CpuUsage, csvType_CpuUsageMHz, csvType_CpuTarget, csvType_DiskTransferRate, csvType_HostCpuUsage, 
                                                        csvType_HostCpuUsageMHz, csvType_HostMemoryUsage, csvType_HostMemoryUsageMHz, csvType_MemoryUsage, csvType_MemoryUsageMB,csvType_NetworkTransferRate
                                                      };
        /// <summary>
        /// Default columns for a server definition when no Resource or Performance mode is given,
        /// and the whitelist base for ServerDefinition formats.
        /// </summary>
        public static readonly string[] showHostList = { csvType_HostName, csvType_OSName, csvType_ProductKey, csvType_IPAddress, csvType_MachineName,
                                                            csvType_MachineType, csvType_Uuid, csvType_MacAddress, csvType_SummaryStatus, csvType_PowerStatus, csvType_RunningStatus,
                                                            csvType_OSStatus, csvType_HwStatus, csvType_EventPolicyStatus, csvType_MaintenanceStatus, csvType_ModelName, 
                                                            csvType_Priority, csvtype_EmergencyHost, csvtype_EvacuationPolicy, csvtype_AutoStartup
                                                       };
        /// <summary>
        /// Default machine columns when none of the Resource, Performance or Spec modes is given.
        /// </summary>
        public static readonly string[] showMachineList = { csvType_Name, csvType_ManagedStatus, csvType_Uuid, csvType_MacAddress, csvType_Type, csvType_SummaryStatus,
                                                            csvType_RunningStatus, csvType_ExecuteStatus, csvType_PowerStatus, csvType_EventPolicyStatus,
                                                            csvType_OSStatus, csvType_HwStatus, csvType_MaintenanceStatus, csvType_InstalledOS,
                                                            csvType_ModelName_Compat, csvType_HostName, csvType_ManagedSubStatus
                                                       };
        /// <summary>
        /// Column order for the standard part of a machine profile; it matches the keys written by
        /// GetStandardMachineProfileInfo.
        /// </summary>
        public static readonly string[] standardMachineProfileList = { csvType_Name, csvType_Cost, csvType_CPUCount, csvType_CPUShare, csvType_CPUReservation,  csvType_ProfileCPULimit,
                                                                       csvType_MemorySize, csvType_MemoryShare, csvType_Reservation, csvType_MemoryLimit
                                                                     };
        /// <summary>
        /// Column order for NIC entries of a machine profile; it matches
        /// GetNetworkMachineProfileInfo.
        /// </summary>
        public static readonly string[] networkMachineProfileList = { csvType_NetworkNic, csvType_MacAddress, csvType_NetworkName, csvType_NetworkType, 
                                                                     csvType_OutNetLimit, csvType_OutNetBurstLimit, csvType_OutNetBurstSize,
                                                                     csvType_InNetLimit, csvType_InNetBurstLimit, csvType_InNetBurstSize};
        /// <summary>
        /// Column order for disk entries of a machine profile; it matches
        /// GetStorageMachineProfileInfo.
        /// </summary>
        public static readonly string[] storageMachineProfileList = { csvType_StorageType, csvType_ProfileDiskType, csvType_DiskSize, csvType_Datastore,
                                                                     csvType_DatastoreTag, csvType_DiskFile, csvType_Controller, csvType_DiskNo, 
                                                                     csvType_DevicePath, csvType_DiskShare, csvType_DiskReservation, csvType_DiskLimit };

        /// <summary>
        /// The following small arrays are building blocks that GetFormatHeader concatenates for
        /// server definitions and machines.
        /// </summary>
        static readonly string[] showHostType = { csvType_HostName, csvType_IPAddress };
        static readonly string[] showHostProfileType = { csvType_OSName, csvType_ProductKey };
        static readonly string[] showGroupBasicType = { csvType_GroupName };
        static readonly string[] showOSProfileType = { csvType_InstalledOS, csvType_OsVersion };
        static readonly string[] showMachineBasicType = { csvType_MachineName, csvType_MachineType, csvType_Uuid, csvType_MacAddress, csvType_ProductName, csvType_ModelName };
        /// <summary>
        /// Machine status group. It uses PowerState, the combined OS and power text, rather than
        /// the raw power status.
        /// </summary>
        static readonly string[] showMachineStatusType = { csvType_ManagedStatus, csvType_SummaryStatus, csvType_PowerState, csvType_HwStatus, 
                                                           csvType_MaintenanceStatus, csvType_RunningStatus, csvType_ExecuteStatus, csvType_EventPolicyStatus };
        /// <summary>
        /// Appended for the VMServer mode, after the connection status group.
        /// </summary>
        static readonly string[] showVmsBasicType = { csvType_VmsTotalCost, csvType_Capacity, csvType_VmCount };
        static readonly string[] showVmsStatusType = { csvType_VmsConnectStatus };
        static readonly string[] showVmBasicType = { csvType_MachineSubType, csvType_Cost };
        /// <summary>
        /// Memory size, added once when Performance or Resource is requested.
        /// </summary>
        static readonly string[] showSummaryBasicType = { csvType_MemorySize };
        /// <summary>
        /// Performance group, appended last for the Performance mode.
        /// </summary>
        static readonly string[] showPerformanceType = { csvType_UpTime, csvType_BootTime, csvType_CpuUsage, csvType_HostCpuUsage,
                                                         csvType_MemoryUsage, csvType_HostMemoryUsage};
        /// <summary>
        /// Resource group, appended before the performance group when both modes are given.
        /// </summary>
        static readonly string[] showResourceType = { csvType_Processor, csvType_CPUCount, csvType_CPULimit, csvType_CPUShare, 
                                                       csvType_DiskUsage };
        /// <summary>
        /// Complete column set for the Spec mode; GetFormatHeader returns it alone.
        /// </summary>
        static readonly string[] showMachineSpec = { csvType_UnitName, csvType_Uuid, csvType_MachineType, csvType_MacAddress, 
                                                     csvType_SummaryStatus, csvType_HwStatus, csvType_VendorID, csvType_MachineTag, 
                                                     csvType_MemorySize, csvType_Family, csvType_ClockSpeed,
                                                     csvType_NumCores, csvType_NumLogicalProcessors, csvType_NumSockets, csvType_NumThreads };
        /// <summary>
        /// Public because callers outside GetFormatHeader print IP definitions with it;
        /// GetFormatHeader also returns it for IpAddressDefinition.
        /// </summary>
        public static readonly string[] showIpAddressDefinition = { csvType_NicNumber, csvType_NicIndex, csvType_IpAddress, csvType_Mask_PrefixLength, csvType_DefaultGateway, csvType_ManagementIPAddress };


        /// <summary>
        /// Whitelist for scenario columns and the SoftwareAll set. CheckFormatHeader resolves each
        /// requested name to the first entry that matches it.
        /// </summary>
        static readonly string[] csvSoftwareTypeList = { csvType_SoftwareName, csvType_ImageCraeteTime, csvType_SoftwareCost, csvType_SoftwareType,
                                                         csvType_ManagerName, csvType_SoftwareLocation, csvType_ImageName, csvType_Description, csvType_ImageName,
                                                         csvType_ImageManager, csvType_ImageLocation, csvType_ImagePath, csvType_ImageGeneration, 
                                                         csvType_ImageCraeteTime, csvType_ImageSnapshotName, csvType_ProfileSourceName, csvType_OSName,
                                                         csvType_CPUCount, csvType_CPUShare, 
                                                         csvType_ProfileCPULimit, 
                                                         csvType_MemorySize, 
                                                         csvType_ProfileDiskType,
                                                         csvType_ProfileDiskSize };

        /// <summary>
        /// Scenario base columns: name and image creation time, followed by the template group and
        /// the description.
        /// </summary>
        static readonly string[] showSoftwareBasic = { csvType_SoftwareName, csvType_ImageCraeteTime};
        static readonly string[] showScenario = { csvType_SenarioName};
        static readonly string[] showTemplate = { csvType_SoftwareCost, csvType_SoftwareType, csvType_ManagerName, csvType_SoftwareLocation, csvType_ImageName, csvType_ProfileDiskSize };
        static readonly string[] showSoftwareCommon = { csvType_Description };
        static readonly string[] showScenarioImage = { csvType_ImageName, csvType_ImageManager, csvType_ImageLocation, csvType_ImagePath, csvType_ImageGeneration, csvType_ImageCraeteTime, csvType_ImageSnapshotName };
        static readonly string[] showMachineProfile = { csvType_ProfileSourceName, csvType_OSName, csvType_CPUCount, csvType_CPUShare, csvType_ProfileCPULimit, csvType_MemorySize, csvType_ProfileDiskType };
        /// <summary>
        /// Columns for scenario assignment points, chosen for the ScenarioAssignment element.
        /// </summary>
        static readonly string[] showSenarioPoint = { csvType_SenarioPoint, csvType_SoftwareName };

        /// <summary>
        /// VM-server view of a datastore, filled by GetDataStoreInfo; it is used when the Storage
        /// mode is absent.
        /// </summary>
        static readonly string[] csvDataStoreTypeList = { csvType_DataStoreName, csvType_DataStoreSize, csvType_DataStoreUsage, csvType_DataStoreFree, csvType_DataStoreUtilization, csvType_DataStorePath, csvType_VmsManagerName };
        /// <summary>
        /// Storage-side view of a datastore or LUN, filled by GetStorageInfo; it is used with the
        /// Storage mode.
        /// </summary>
        static readonly string[] csvDataStoreStorageTypeList = { csvType_DataStoreName, csvType_DataStoreIndex, csvType_DataStorePathId, csvType_DataStoreUniqueId, csvType_DataStoreWWPN, csvType_DataStoreWWNN, csvType_DataStoreRemoteHost, csvType_DataStoreMountPoint, csvType_DStoreSize };
        static readonly string[] showStorageProfileTypeList = { csvType_StorageProfileName, csvType_StorageProfilePoolId, csvType_StorageProfileCapacity, csvType_StorageProfileFree};
        static readonly string[] showThinPoolTypeList = { csvType_ThinPoolPhysicalSize, csvType_ThinPoolConsumedSize };
        static readonly string[] showPoolTypeList = { csvType_PoolType };
        /// <summary>
        /// Inserted in front of the pool columns for the DiskArray mode, so each pool row starts
        /// with its array.
        /// </summary>
        static readonly string[] showDiskArrayByPoolTagList = { csvType_DiskArrayName, csvType_SerialNumber };
        static readonly string[] showDiskVolumeBasicTypeList = { csvType_DiskVolumeName, csvType_DiskVolumeNumber };
        static readonly string[] showDiskVolumeDetailTypeList = { csvType_DiskVolumeUniqueId, csvType_DiskVolumeSize, csvType_DiskVolumeType, csvType_DiskVolumeFormat };
        static readonly string[] showThinDiskTypeList = { csvType_ThinDiskConsumedSize };
        static readonly string[] showExtendedUniqueIdList = { csvType_DiskVolumeExtendedUniqueId };
        /// <summary>
        /// Column order for host storage (LD setting) rows; it matches GetLdSettingProperty and is
        /// chosen for DiskVolumeDetail.
        /// </summary>
        public static readonly string[] showHostStorageInfo = { csvType_Order, csvType_DiskArrayName, csvType_DiskVolumeName, csvType_DiskShareStatus, csvType_HbaIndex, csvType_DiskAddress, csvType_Location, csvType_LunIndex, csvType_Distribution };
        static readonly string[] showSnapshot = { csvType_SnapshotName, csvType_SnapshotCreateDate, csvType_SnapshotPath, csvType_SnapshotCurrent };
        /// <summary>
        /// Network-side column lists follow. Each one matches the keys written by its Get*Info
        /// builder.
        /// </summary>
        static readonly string[] networkItemList = { csvType_NetworkName, csvType_ResourcePoolType, csvType_TenantId, csvType_Description };
        static readonly string[] vlanItemList = { csvType_NetworkDeviceName, csvType_PortGroupName, csvType_NetworkType,  csvType_VlanType, csvType_VlanPrimaryId, csvType_SecondaryId };
        static readonly string[] privatevlanItemList = { csvType_NetworkDeviceName, csvType_PrimaryId, csvType_SecondaryId, csvType_PrivateType };
        static readonly string[] bandcontrolItemList = { csvType_NetworkDeviceName, csvType_PortGroupName, csvType_BandcontrolType, csvType_AverageBandWidth, csvType_PeakBandWidth, csvType_BurstSize };
        static readonly string[] vlanDefItemList = { csvType_VlanName, csvType_VlanType, csvType_VlanPrimaryId, csvType_SecondaryId, csvType_NetworkDeviceName, csvType_NetworkDeviceType };
        static readonly string[] addressPoolItemList = { csvType_IpRangeName, csvType_IpRangeType, csvType_StartAddress, csvType_EndAddress,  csvType_PublicStartAddress, csvType_PublicEndAddress };
        static readonly string[] vtnItemList = { csvType_BridgeName, csvType_MappingType, csvType_VlanId };
        static readonly string[] lbGroupItemList = { csvType_LbName, csvType_LbGroupName, csvType_VirtualIp, csvType_VirtualPort, csvType_LoadBalanceType,
                                                     csvType_Session, csvType_ForwardType, csvType_VirtualProtocol, csvType_PersistentTime, csvType_Cookie, csvType_CookiePersistentTime,
                                                     csvType_MaxConnectionCount, csvType_RealServerIp, csvType_NetMask, csvType_RealServerPort, csvType_Weight, csvType_ClientIpFrom,
                                                     csvType_ClientIpTo, csvType_Url, csvType_ClientType };
        static readonly string[] firewallSettingItemList = { csvType_FirewallName, csvType_NatOption };
        static readonly string[] firewallProfileItemList = { csvType_FirewallProfileName, csvType_Description };
        static readonly string[] filteringRuleItemList = { csvType_FilteringOrder, csvType_FilteringProtocol, csvType_SourceIPAddress, csvType_SourcePort, csvType_DestinationIPAddress, csvType_DestinationPort, csvType_Handling };
        static readonly string[] firewallDefinitionItemList = { csvType_FilteringOrder, csvType_FirewallProfileName, csvType_FilteringProtocol, csvType_SourceIPAddress, csvType_SourcePort, csvType_DestinationIPAddress, csvType_DestinationPort, csvType_Handling };
        static readonly string[] vtnInfoItemList = { csvType_VirtualTenantNetwork, csvType_VlanId , csvType_Destination};
        static readonly string[] vtnBridgeInfoItemList = { csvType_BridgeName, csvType_VlanId };
        static readonly string[] vtnRouterItemList = { csvType_RouterName};
        static readonly string[] vtnExternalItemList = { csvType_ExternalName, csvType_VlanId };
        static readonly string[] networkScopeItemList = { csvType_Name, csvType_Description, csvType_Datacenter };
        static readonly string[] vxlanItemList = { csvType_Name, csvType_Description, csvType_ExtendId, csvType_MulticastAddress };
        static readonly string[] vxlanPortGroupItemList = { csvType_ScopeName, csvType_VxlanName, csvType_ExtendId, csvType_PortGroupName, csvType_VlanPrimaryId };

        /// <summary>
        /// Column order for the RDM LUN listing in ShowRdmStorageList.
        /// </summary>
        static readonly string[] showRdmStorage = { csvType_DataStoreLunName, csvType_DataStoreDiskarrayName, csvType_DataStoreUniqueId, csvType_DStoreSize, csvType_AllocationSize, csvType_DataStoreDiskType, csvType_DataStoreLunStatus };
            
        /// <summary>
        /// Topology columns. The volume, machine and VM parts can be empty for a row when the
        /// matching identifier is not set.
        /// </summary>
        static readonly string[] showStorageTopologyTypeList = 
                { 
                    csvType_DiskArrayName, csvType_StorageProfilePoolId, csvType_StorageProfileName, 
                    csvType_DiskVolumeName, csvType_DiskVolumeNumber, csvType_DiskVolumeVolType, csvType_DiskVolumeManagedStatus, csvType_DiskVolumeManagedSubStatus, csvType_DatastoreName,
                    csvType_PhysicalMachineName, csvType_PhysicalMachineType, csvType_PhysicalMachineManagedStatus, csvType_PhysicalMachineManagedSubStatus,  
                    csvType_VmDiskName, csvType_VmName, csvType_VmMachineType, csvType_VmManagedStatus, csvType_VmManagedSubStatus 
                };


        public static readonly string[] showTagList = { csvType_Tag };

        // ドライブ情報出力用
        public static readonly string[] driveHeader = new string[] { csvType_Name, csvType_Ctrl, csvType_Position, csvType_FilePath };

        // ISO情報出力用
        public static readonly string[] isoHeader = new string[] { csvType_FilePath };

        //カスタムプロパティ
        public static readonly string[] customPropertyHeader = new string[] { csvType_PropertyName, csvType_PropertyValue };

        //OSサービス設定用
        public static readonly string[] osServiceSettingHeader = new string[] { csvType_ServiceName,
                                           csvType_ServiceDisplayName, csvType_ServiceStartupType, csvType_ServiceWaitForStartup };

        //シナリオイメージ用
        public static readonly string[] senarioImageHeader = new string[] { csvType_Image_Name, csvType_Image_HostName, csvType_Image_Location,
                                            csvType_Image_Path, csvType_Image_GenerationNumber, csvType_Image_UniversalIdentifier };

		/// <summary>
		/// Log listing header; public for callers that print logs.
		/// </summary>
		public static readonly string[] showLogHeader = new string[] { csvType_DateTime, csvType_Level, csvType_JobId, csvType_Event, csvType_LoginIPAddress, csvType_UserName, csvType_Message };

        /// <summary>
        /// Event history columns, matching GetMachineEventInfo.
        /// </summary>
        static readonly string[] eventHistoryList = { csvType_Name, csvType_Type, csvType_Event, 
                                                        csvType_DateTime, csvType_Message };
        // カスタムオブジェクト用
        public static readonly string[] customObjectBaseHeader = { csvType_Object_Base_Name, csvType_Object_Base_Type, csvType_Object_Base_Identifier, 
                                                                   csvType_Object_Base_ProductName, csvType_Object_Base_SummaryStatus, csvType_Object_Base_HardwareStatus 
                                                                 }; 

        // カスタムオブジェクトポリシー用
        public static readonly string[] customObjectPolicyHeader = { csvType_Object_Policy_Name }; 

        // カスタムオブジェクト関連用
        public static readonly string[] customObjectRelationHeader = { csvType_Object_Relation_Direction, csvType_Object_Relation_Object, 
                                                                       csvType_Object_Relation_Type }; 

        // カスタムオブジェクトノード用
        public static readonly string[] customObjectNodeHeader = { csvType_Object_Node_Node, csvType_Object_Node_Direction, 
                                                                   csvType_Object_Node_Object, csvType_Object_Node_Type } ; 

        #endregion

        #region 値取得処理

        /// <summary>
        /// 共通の表示項目を取得する
        /// </summary>
        /// <param name="common"></param>
        /// <returns></returns>
        internal static string GetCommonTypeString(Object common)
        {
            // Null becomes empty text, not the dash; only a non-null value whose text is Unknown
            // or None gets the dash.
            if (common == null)
            {
                return "";
            }

            string result = "";
            // A Guid gets its own branch but produces the same default dashed hexadecimal format
            // that the general ToString call gives.
            if (common.GetType() == typeof(Guid))
            {
                result = ((Guid)common).ToString();
            }
            else
            {
                result = common.ToString();
            }

            // The comparison uses the current culture and ignores case, so an enum value named
            // Unknown or None, or the string "none", prints as "-", while a value named On prints
            // as "On".
            if (result.Equals(Type_Unknown, StringComparison.CurrentCultureIgnoreCase) ||
                result.Equals(Type_None, StringComparison.CurrentCultureIgnoreCase))
            {
                result = Status_Unknown;
            }
            return result;
        }

        /// <summary>
        /// Guidの表示項目を取得する
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        internal static string GetGuidString(Guid guid)
        {
            // Guid.Empty prints as empty text, so an image without a universal identifier leaves
            // that column blank.
            if (guid == Guid.Empty)
            {
                return "";
            }

            return guid.ToString();
        }

        /// <summary>
        /// ユニット名の表示項目を取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static string GetUnitNameString(Machine machine)
        {
            if (machine == null)
            {
                return "";
            }

            // A non-empty UnitName wins; otherwise the machine's Name stands in, which may itself
            // be null.
            if (!string.IsNullOrEmpty(machine.UnitName))
            {
                return machine.UnitName;
            }

            return machine.Name;
        }

        /// <summary>
        /// ベンダー名の表示項目を取得する
        /// </summary>
        /// <param name="machineSetting"></param>
        /// <returns></returns>
        internal static string GetVendorString(MachineSettings machineSetting)
        {
            if (machineSetting == null)
            {
                return "";
            }
            // ManufacturerId is printed by enum name when the number is a defined ManufacturerId
            // member, and as the bare number otherwise.
            if (Enum.IsDefined(typeof(ManufacturerId), machineSetting.ManufacturerId))
            {
                return ((ManufacturerId)machineSetting.ManufacturerId).ToString();
            }
            else
            {
                return machineSetting.ManufacturerId.ToString();
            }
        }

        /// <summary>
        /// マシンタイプを取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static string GetMachineTypeString(Machine machine)
        {
            if (machine == null)
            {
                // A null machine yields the word Unknown here, while the sub-type and status
                // helpers return the dash for null.
                return Type_Unknown;
            }

            return GetMachineTypeString(machine.Type, machine.MachineSubType);
        }

        /// <summary>
        /// Machineのサブタイプを取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static string GetMachineSubTypeString(Machine machine)
        {
            if (machine == null)
            {
                return Status_Unknown;
            }

            // Only machines carrying the VirtualMachine bit get a sub-type; physical machines and
            // VM servers without that bit show the dash.
            if ((machine.Type & MachineType.VirtualMachine) != MachineType.VirtualMachine)
            {
                return Status_Unknown;
            }

            MachineSubType subType = machine.MachineSubType;
            List<string> result = new List<string>();

 
            // Master, master replica and edge replica are tested as an else-if chain, so at most
            // one appears, with master first. The clone and appliance bits below are independent.
            // For example, MasterVM plus DiffVM gives "Master VM, Diff".
            if ((subType & MachineSubType.MasterVM) > 0)
            {
                result.Add(machineSubType_Master);
            }
            else if ((subType & MachineSubType.MasterReplicaVM) > 0)
            {
                result.Add(machineSubType_MasterReplica);
            }
            else if ((subType & MachineSubType.EdgeReplicaVM) > 0)
            {
                result.Add(machineSubType_EdgeReplica);
            }

            if ((subType & MachineSubType.FullVM) > 0)
            {
                result.Add(machineSubType_FullClone);
            }
            if ((subType & MachineSubType.DiffVM) > 0)
            {
                result.Add(machineSubType_DiffClone);
            }
            if ((subType & MachineSubType.CloneVM) > 0)
            {
                result.Add(machineSubType_DiskClone);
            }
            if ((subType & MachineSubType.HWClone) > 0)
            {
                result.Add(machineSubType_HWClone);
            }
            if ((subType & MachineSubType.TaltanorApplianceVM) > 0)
            {
                result.Add(machineSubType_TaltanorApp);
            }
            if ((subType & MachineSubType.VCenterApplianceVM) > 0)
            {
                result.Add(machineSubType_VCenterAp);
            }
            if ((subType & MachineSubType.RescueAgentApplianceVM) > 0)
            {
                result.Add(machineSubType_RescueApp);
            }

            // With no recognized bit the list is empty, so the dash is shown rather than an empty
            // cell.
            if (result.Count == 0)
            {
                result.Add(Status_Unknown);
            }

            return String.Join(", ", result.ToArray());
        }

        /// <summary>
        /// マシンタイプを取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static string GetMachineTypeString(MachineType type, MachineSubType subType)
        {
            List<string> result = new List<string>();

            // LogicalMachine must be fully present after masking. It then replaces the hardware
            // words Blade, Unitary and Partition, while the hypervisor and role bits below are
            // still added.
            if (((int)subType & (int)MachineSubType.LogicalMachine) == (int)MachineSubType.LogicalMachine)
            {
                result.Add(machineSubType_Logical);
            }
            else
            {
                if (((int)type & (int)MachineType.Blade) > 0)
                {
                    result.Add(machineType_Blade);
                }
                if (((int)type & (int)MachineType.Unitary) > 0)
                {
                    result.Add(machineType_Unitary);
                }
                if (((int)type & (int)MachineType.Partition) > 0)
                {
                    result.Add(machineType_Partition);
                }
            }

            // The order of the checks sets the order in the text. For example, Unitary with the
            // VMWare and VMServer bits yields "Unitary, VMware, VM Server".
            if (((int)type & (int)MachineType.Xen) > 0)
            {
                result.Add(machineType_Xen);
            }
            if (((int)type & (int)MachineType.VMWare) > 0)
            {
                result.Add(machineType_VMWare);
            }
            if (((int)type & (int)MachineType.Hyperv) > 0)
            {
                result.Add(machineType_Hyperv);
            }
            if (((int)type & (int)MachineType.Kvm) > 0)
            {
                result.Add(machineType_Kvm);
            }
            if (((int)type & (int)MachineType.VirtualMachine) > 0)
            {
                result.Add(machineType_VM);
            }
            if (((int)type & (int)MachineType.LostVM) > 0)
            {
                result.Add(machineType_LostVM);
            }
            if (((int)type & (int)MachineType.VMServer) > 0)
            {
                result.Add(machineType_VMS);
            }

            // When no bit matched, the word Unknown (not the dash) is used, so the type column is
            // not left empty.
            if (result.Count == 0)
            {
                result.Add(Type_Unknown);
            }

            return String.Join(", ", result.ToArray());
        }

        /// <summary>
        /// マシン管理サブステータスを取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static string GetMachineManagedSubStatusString(Machine machine)
        {
            if (machine == null)
            {
                return Status_Unknown;
            }

            return GetManagedSubStatusString(machine.ManagedSubStatus);
        }

        /// <summary>
        /// 管理サブステータスを取得する
        /// </summary>
        /// <param name="subStatus"></param>
        /// <returns></returns>
        internal static string GetManagedSubStatusString(ManagedSubStatus subStatus)
        {
            // Each set bit adds its word in a fixed order. For example, Lost together with DPM
            // gives "Lost, Dpm", and a value of zero gives "-".
            List<string> result = new List<string>();

            if (((int)subStatus & (int)ManagedSubStatus.DeletePending) > 0)
            {
                result.Add(mngSubStatus_DeletePending);
            }
            if (((int)subStatus & (int)ManagedSubStatus.Lost) > 0)
            {
                result.Add(mngSubStatus_Lost);
            }
            if (((int)subStatus & (int)ManagedSubStatus.ESM) > 0)
            {
                result.Add(mngSubStatus_Esm);
            }
            if (((int)subStatus & (int)ManagedSubStatus.DPM) > 0)
            {
                result.Add(mngSubStatus_Dpm);
            }
            if (((int)subStatus & (int)ManagedSubStatus.RestrainedVmPowerOn) > 0)
            {
                result.Add(mngSubStatus_RestrainedVmPowerOn);
            }

            if (result.Count == 0)
            {
                result.Add(Status_Unknown);
            }

            return String.Join(", ", result.ToArray());
        }

        /// <summary>
        /// サマリステータスの表示項目を取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static string GetMachineSummaryStatusString(Machine machine)
        {
            if (machine == null)
            {
                return Status_Unknown;
            }

            // Summary status is formatted by the same bit rules that ShowCustomObject uses for
            // custom objects.
            return GetSummaryStatusString(machine.SummaryStatus);
        }

        /// <summary>
        /// サマリステータスの表示項目を取得する
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        internal static string GetSummaryStatusString(SummaryStatus status)
        {
            // Error, Warning, Execute, Maintenance and Normal are each added when their bit is
            // set. For example, Error with Maintenance gives "Error, Maintenance".
            List<string> result = new List<string>();
            if (((int)status & (int)SummaryStatus.Error) > 0)
            {
                result.Add(machineStatus_Error);
            }
            if (((int)status & (int)SummaryStatus.Warning) > 0)
            {
                result.Add(machineStatus_Warning);
            }
            if (((int)status & (int)SummaryStatus.Execute) > 0)
            {
                result.Add(machineStatus_Execute);
            }
            if (((int)status & (int)SummaryStatus.Maintenance) > 0)
            {
                result.Add(machineStatus_Maintenance);
            }
            if (((int)status & (int)SummaryStatus.Normal) > 0)
            {
                result.Add(machineStatus_Normal);
            }
            // ステータス「None」、「Unknown」は各ステータスにて値「"-"」が表示される
            // 【注】サマリステータスはステータス「None」も表示する可能性があるため、メソッド「GetCommonTypeString」による判定はここでは行わない
            if (((int)status & (int)SummaryStatus.Unknown) > 0 &&
                (result.Count == 0))
            {
                result.Add(Status_Unknown);
            }
            if (((int)status & (int)SummaryStatus.None) > 0 &&
                (result.Count == 0))
            {
                result.Add(Status_Unknown);
            }
            // Final fallback, so any value without a listed bit, including zero, prints the dash.
            if (result.Count == 0)
            {
                result.Add(Status_Unknown);
            }

            return String.Join(", ", result.ToArray());
        }


        /// <summary>
        /// IPアドレスの表示項目を取得する
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <returns></returns>
        internal static string GetIPAddressString(IPAddress ipAddress)
        {
            // Wildcard and broadcast addresses print as empty text. IPAddress.Broadcast and
            // IPAddress.None are both 255.255.255.255. Loopback and all other addresses go through
            // ToString.
            IPAddress[] invlid = { IPAddress.Any,  IPAddress.Broadcast,
                                     IPAddress.IPv6Any, IPAddress.IPv6None, IPAddress.None
                                   };
            // IPAddress.Equals compares the address value and family, not the object reference.
            if (invlid.Any(i => i.Equals(ipAddress)))
            {
                return "";
            }
            else
            {
                return ipAddress.ToString();
            }
        }

        /// <summary>
        /// Combines the OS and power states into one word. A reported OS On reads Running
        /// regardless of PowerStatus; otherwise PowerStatus On, Off or Suspend map to their words,
        /// and anything else is the dash. There is no null guard, so the machine must be set.
        /// </summary>
        internal static string GetPowerStateString(Machine machine)
        {
            string result = Status_Unknown;
            if (machine.OperatingSystemStatus == OperatingSystemStatus.On)
            {
                result = macinePowerStatus_Running;
            }
            else if (machine.PowerStatus == PowerStatus.On)
            {
                result = Status_On;
            }
            else if (machine.PowerStatus == PowerStatus.Off)
            {
                result = Status_Off;
            }
            else if (machine.PowerStatus == PowerStatus.Suspend)
            {
                result = macinePowerStatus_Suspend;
            }
            else
            {
                result = Status_Unknown;
            }

            return result;
        }

        /// <summary>
        /// メンテナンス状態を取得する
        /// </summary>
        /// <param name="machine"></param>
        /// <returns></returns>
        internal static string GetMaintenanceString(Machine machine)
        {
            if (machine == null)
            {
                return Status_Unknown;
            }

            // Maintenance is On only when the Self bit of MaintenanceOwner is set; other owner
            // bits alone count as Off.
            if ((machine.MaintenanceOwner & MaintenanceOwner.Self) == 0)
            {
                return Status_Off;
            }

            return Status_On;
        }

        /// <summary>
        /// カラの場合置き換え文字を生成する
        /// </summary>
        /// <param name="oldValue"></param>
        /// <param name="replaceValue"></param>
        /// <returns></returns>
        internal static string ReplaceEmptyString(string oldValue, string replaceValue)
        {
            // Only the exact empty string is replaced; null is not equal to String.Empty and is
            // returned as null. GetCommonTypeString never returns null, so pairing the two, as
            // GetStorageInfo does, turns blank fields into the dash.
            if (oldValue != String.Empty)
            {
                return oldValue;
            }
            return replaceValue;
        }

        /// <summary>
        /// GByte単位に合わせて数値を文字に置き換える。（小数点第1位四捨五入）
        /// </summary>
        /// <param name="currentSize"></param>
        /// <returns></returns>
        internal static string GenerateGByteSize(int currentSize)
        {
            // Zero returns "0" with no decimal. Other values are divided by 1024 and rounded half
            // away from zero to one place: 1536 gives "1.5" and 100 gives "0.1".
            if (currentSize == 0)
            {
                return currentSize.ToString("F0");
            }

            return Math.Round((double)currentSize / 1024, 1, MidpointRounding.AwayFromZero).ToString("F1");
        }

        /// <summary>
        /// GByte単位に合わせて数値を文字に置き換える。指定したデシメルを四捨五入する
        /// </summary>
        /// <param name="currentSize"></param>
        /// <param name="decimals"></param>
        /// <returns></returns>
        internal static string GenerateGByteRoundSize(int currentSize, int decimals)
        {
            // decimals controls both the rounding and the printed places: 1536 with 3 gives
            // "1.500". Zero still prints "0" with no decimals.
            if (currentSize == 0)
            {
                return currentSize.ToString("F0");
            }

            return Math.Round((double)currentSize / 1024, decimals, MidpointRounding.AwayFromZero).ToString("F" + decimals.ToString());
        }

		/// <summary>
		/// GByte単位に合わせて数値を文字に置き換える。（小数点第1位四捨五入）
		/// </summary>
		/// <param name="currentSize"></param>
		/// <returns></returns>
		internal static string GenerateGByteSize(float currentSize)
		{
            // NaN prints as empty text; other values follow the integer overload, for example
            // 2048.0 gives "2.0".
            if (float.IsNaN(currentSize))
            {
                return "";
            }
			if (currentSize == 0)
			{
				return currentSize.ToString("F0");
			}

			return Math.Round((double)currentSize / 1024, 1, MidpointRounding.AwayFromZero).ToString("F1");
		}

		/// <summary>
		/// GByte単位に合わせて数値を文字に置き換える。（小数点第1位四捨五入）
		/// </summary>
		/// <param name="currentSize"></param>
		/// <returns></returns>
		internal static string GenerateGByteSizeAndZeroToEmtyp(long currentSize, bool ZeroToEmtyp)
		{
			// With ZeroToEmtyp true a zero size prints as empty text, otherwise as "0". Nonzero
			// sizes are divided by 1024 to one decimal, so 3072 gives "3.0".
			if (currentSize == 0)
			{
                if (ZeroToEmtyp)
                {
                    return "";
                }
                else
                {
                    return currentSize.ToString("F0");
                }
				
			}

			return Math.Round(currentSize / 1024d, 1, MidpointRounding.AwayFromZero).ToString("F1");
		}

        /// <summary>
        /// kbit単位に合わせて数値を文字に置き換える。
        /// </summary>
        /// <param name="currentSize"></param>
        /// <returns></returns>
        internal static string GenerateKBitSize(long currentSize)
        {
            // Integer division truncates: 1500 gives "1" and 999 gives "0". The zero branch gives
            // the same "0" that the general path would.
            if (currentSize == 0)
            {
                return currentSize.ToString("D0");
            }

            return (currentSize / 1000).ToString("D0");
        }

        /// <summary>
        /// kbyte単位に合わせて数値を文字に置き換える。
        /// </summary>
        /// <param name="currentSize"></param>
        /// <returns></returns>
        internal static string GenerateKByteSize(long currentSize)
        {
            if (currentSize == 0)
            {
                return currentSize.ToString("D0");
            }

            // Divides by 1024 with truncation, so 2047 gives "1" and 2048 gives "2".
            return (currentSize / 1024).ToString("D0");
        }

        /// <summary>
        /// GHz単位に合わせて数値を文字に置き換える。（小数点第1位四捨五入）
        /// </summary>
        /// <param name="currentSize"></param>
        /// <returns></returns>
        internal static string GenerateGHzSize(int currentSize)
        {
            // Divides by 1000 and rounds to one place: 2400 gives "2.4", 2460 gives "2.5", and 0
            // gives "0".
            if (currentSize == 0)
            {
                return currentSize.ToString("F0");
            }

            return Math.Round((double)currentSize / 1000, 1, MidpointRounding.AwayFromZero).ToString("F1");
        }

        /// <summary>
        /// そのまま出すため数値を文字に置き換える。
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        internal static string GenerateIntSize(int size)
        {
            // F0 on an int prints its digits with no separators, so 4096 gives "4096" and a
            // negative value keeps its sign.
            return size.ToString("F0");
        }

        /// <summary>
        /// そのまま出すため数値を文字に置き換える。
        /// </summary>
        /// <param name="size"></param>
        /// <returns></returns>
        internal static string GenerateFloatSize(float size)
        {
            // NaN prints as empty text; other values are rounded to a whole number, so 12.6 gives
            // "13".
            if (float.IsNaN(size))
            {
                return "";
            }

            return size.ToString("F0");
        }

        /// <summary>
        /// ローカルタイムを取得する
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        internal static string GetLocalTime(DateTime dateTime)
        {
            // DateTime.MinValue and the SQL Server minimum date both mean 'no time' here and print
            // as empty text.
            if ((dateTime == DateTime.MinValue) ||
                (dateTime == System.Data.SqlTypes.SqlDateTime.MinValue.Value))
            {
                return "";
            }

            // ToLocalTime treats an Unspecified kind as UTC and leaves a Local kind as it is. The
            // text is two-digit month, day and four-digit year, followed by the time on a 24-hour
            // clock.
            return dateTime.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss");
        }

        /// <summary>
        /// 起動時間を取得する
        /// </summary>
        /// <param name="upTime"></param>
        /// <returns></returns>
        internal static string GetUpTime(TimeSpan upTime)
        {
            string time = "";
            // A zero or minimum span prints as empty text rather than "00:00:00".
            if ((upTime == TimeSpan.MinValue) || (upTime.Ticks == 0))
            {
                // 初期値
                return time;
            }

            // The span is added to tick zero so the time-of-day part can be formatted. For
            // example, 1 day 2 h 3 min 4 s gives "1 days, 02:03:04", and 5 minutes gives
            // "00:05:00".
            if (upTime.Days > 0)
            {
                time = string.Format("{0} days, {1}", upTime.Days, new DateTime(0).Add(upTime).ToString("HH:mm:ss"));
            }
            else
                time = new DateTime(0).Add(upTime).ToString("HH:mm:ss");

            return time;
        }
        /// <summary>
        /// シナリオ種別初期化
        /// </summary>
        /// <returns></returns>
        internal static Dictionary<ScenarioType, string> GetSoftwarteType()
        {
            // Keys are exact flag combinations, so ShowSoftWareType finds a name only when a type
            // equals one of them bit for bit. The ScenarioType.FullClone bit maps to the Disk
            // Clone name, and a template with only IncludeOSImage maps to FullClone. A new
            // dictionary is built on every call, so a caller can keep one and pass it in
            // repeatedly.
            return new Dictionary<ScenarioType, string>() {
                { (ScenarioType.Template| ScenarioType.IncludeOSImage), softwareType_FullClone },
                { (ScenarioType.Template | ScenarioType.VMScenario | ScenarioType.HardwareProfileClone), softwareType_HWClone },
                { (ScenarioType.Template| ScenarioType.IncludeOSImage| ScenarioType.VMScenario| ScenarioType.LinkedClone), softwareType_DiffClone },
                { (ScenarioType.Template| ScenarioType.IncludeOSImage| ScenarioType.VMScenario| ScenarioType.FullClone), softwareType_DiskClone },
                { (ScenarioType.Script), softwareType_Script },
                { (ScenarioType.LocalScript), softwareType_Script },
                { (ScenarioType.DeployFile), softwareType_DeployFile }
            };
        }


        /// <summary>
        /// シナリオ種別を取得する
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal static string ShowSoftWareType(ScenarioType type,Dictionary<ScenarioType,string> softwareType )
        {
            // Exact lookup first. For example, Template|IncludeOSImage|VMScenario|LinkedClone
            // gives "Differential Clone".
            if (softwareType.ContainsKey(type))
            {
                return softwareType[type];
            }else if ((type & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager)
            {
                if ((type & ScenarioType.IncludeOSImage) == ScenarioType.IncludeOSImage)
                {
                    return softwareType_OSImage;
                }
                else if ((type & ScenarioType.Backup) == ScenarioType.Backup)
                {
                    return softwareType_BackupTsk;
                }
                else
                {
                    return softwareType_AppandUpdate;
                }
            }else {
                return softwareType_UnKnown;
            }
        }

        /// <summary>
        /// シナリオ種別を取得する
        /// </summary>
        /// <param name="softwareDetail"></param>
        /// <returns></returns>
        internal static string GetScenarioTypeString(SoftwareDetail softwareDetail)
        {
            if (softwareDetail == null)
            {
                return Type_Unknown;
            }

            // Unlike ShowSoftWareType, this tests bits in a fixed precedence instead of matching
            // exact combinations, and it returns the longer scenarioType words.
            ScenarioType scenarioType = softwareDetail.Type;

            // An OS image needs both IncludeOSImage and DeploymentManager. It is checked before
            // Template, so a value carrying Template as well is still reported as OSImage.
            if ((scenarioType & ScenarioType.IncludeOSImage) == ScenarioType.IncludeOSImage &&
                (scenarioType & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager)
            {
                return scenarioType_OSImage;
            }

            if ((scenarioType & ScenarioType.Template) == ScenarioType.Template)
            {
                // Among templates, HardwareProfileClone wins, then the FullClone bit (shown as
                // DiskClone), then LinkedClone (shown as DifferentialClone). A template with none
                // of these is shown as FullClone.
                if ((scenarioType & ScenarioType.HardwareProfileClone) == ScenarioType.HardwareProfileClone)
                {
                    return scenarioType_HWClone;
                }
                else if ((scenarioType & ScenarioType.FullClone) == ScenarioType.FullClone)
                {
                    return scenarioType_DiskClone;
                }
                else if ((scenarioType & ScenarioType.LinkedClone) == ScenarioType.LinkedClone)
                {
                    return scenarioType_DiffClone;
                }
                else
                {
                    return scenarioType_FullClone;
                }
            }
            // Backup must be tested before the plain DeploymentManager case below, which would
            // otherwise catch it as application and update.
            if ((scenarioType & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager &&
                (scenarioType & ScenarioType.Backup) == ScenarioType.Backup)
            {
                return scenarioType_BackupTsk;
            }
            if ((scenarioType & ScenarioType.DeploymentManager) == ScenarioType.DeploymentManager)
            {
                return scenarioType_AppandUpdate;
            }

            // Either Script or LocalScript reads as Script; anything left over is Other.
            if ((scenarioType & ScenarioType.Script) == ScenarioType.Script ||
                (scenarioType & ScenarioType.LocalScript) == ScenarioType.LocalScript)
            {
                return scenarioType_Script;
            }

            return Type_Other;
        }

        /// <summary>
        /// システムタイプを取得する
        /// </summary>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        internal static StorageProfile GetSyetmDiskType(IEnumerable<StorageProfile> storageProfile)
        {
            // Returns the first profile whose Type equals SystemDisk. When none exists, an empty
            // StorageProfile is returned instead of null, so GetSoftwareInfo can read its DiskType
            // and Size without a check.
            foreach (StorageProfile profile in storageProfile)
            {
                if (profile.Type == StorageType.SystemDisk)
                {
                    return profile;
                }
            }
            return new StorageProfile();
        }

        /// <summary>
        /// ディスクフォーマット
        /// </summary>
        /// <param name="storage"></param>
        /// <returns></returns>
        internal static string GetDiskTypeString(StorageProfile storage)
        {
            if (storage == null)
            {
                return Status_Unknown;
            }
            // Each set flag adds its word in this fixed order, so SystemDisk with Thin and Vmdk
            // gives "Sys, Thin, VMDK". Thick is tested before Thin, so a value with both lists
            // "Thick, Thin".
            DiskType type = storage.DiskType;

            List<string> result = new List<string>();

            // Every test uses > 0, so a DiskType member made of several bits matches when any one
            // of its bits is set.
            if (((int)type & (int)DiskType.DataStore) > 0)
            {
                result.Add(diskType_DataStore);
            }
            if (((int)type & (int)DiskType.Differencing) > 0)
            {
                result.Add(diskType_Differencing);
            }
            if (((int)type & (int)DiskType.ExtendedDisk) > 0)
            {
                result.Add(diskType_ExtendedDisk);
            }
            if (((int)type & (int)DiskType.Lvm) > 0)
            {
                result.Add(diskType_Lvm);
            }
            if (((int)type & (int)DiskType.LX) > 0)
            {
                result.Add(diskType_LX);
            }
            if (((int)type & (int)DiskType.META) > 0)
            {
                result.Add(diskType_META);
            }
            if (((int)type & (int)DiskType.NX) > 0)
            {
                result.Add(diskType_NX);
            }
            if (((int)type & (int)DiskType.Qcow) > 0)
            {
                result.Add(diskType_Qcow);
            }
            if (((int)type & (int)DiskType.Qcow2) > 0)
            {
                result.Add(diskType_Qcow2);
            }
            if (((int)type & (int)DiskType.Raw) > 0)
            {
                result.Add(diskType_Raw);
            }
            if (((int)type & (int)DiskType.SystemDisk) > 0)
            {
                result.Add(diskType_SystemDisk);
            }
            if (((int)type & (int)DiskType.Thick) > 0)
            {
                result.Add(diskType_Thick);
            }
            if (((int)type & (int)DiskType.Thin) > 0)
            {
                result.Add(diskType_Thin);
            }
            if (((int)type & (int)DiskType.Vhd) > 0)
            {
                result.Add(diskType_Vhd);
            }
            if (((int)type & (int)DiskType.Vmdk) > 0)
            {
                result.Add(diskType_Vmdk);
            }
            if (((int)type & (int)DiskType.WG) > 0)
            {
                result.Add(diskType_WG);
            }
            if (((int)type & (int)DiskType.WN) > 0)
            {
                result.Add(diskType_WN);
            }
            if (((int)type & (int)DiskType.Independent_RO) > 0)
            {
                result.Add(diskType_Independent_RO);
            }
            if (((int)type & (int)DiskType.Independent_RW) > 0)
            {
                result.Add(diskType_Independent_RW);
            }
            if (((int)type & (int)DiskType.Raw_Physical) > 0)
            {
                result.Add(diskType_Raw_Physical);
            }
            if (((int)type & (int)DiskType.Raw_Virtual) > 0)
            {
                result.Add(diskType_Raw_Virtual);
            }
            if (((int)type & (int)DiskType.Rdm) > 0)
            {
                result.Add(diskType_Rdm);
            }
            if (((int)type & (int)DiskType.RawFile) > 0)
            {
                result.Add(diskType_RawFile);
            }
			if (((int)type & (int)DiskType.Vvol) > 0)
			{
				result.Add(diskType_Vvol);
			}
			if (((int)type & (int)DiskType.Vsan) > 0)
			{
				result.Add(diskType_Vsan);
			}

            if (result.Count == 0)
            {
                result.Add(Status_Unknown);
            }

            return String.Join(", ", result.ToArray());
        }

        /// <summary>
        /// CPU使用率
        /// </summary>
        /// <param name="cpuLimit"></param>
        /// <returns></returns>
        internal static string GetCPULimitString(int cpuLimit)
        {
            int unLimit = 0;
            // Zero is the unlimited marker: 0 gives "Unlimited" and 500 gives "500".
            if (cpuLimit == unLimit)
            {
                return csvType_UnLimited;
            }

            return cpuLimit.ToString();
        }

        /// <summary>
        /// ディスクエンコードを取得する
        /// </summary>
        /// <param name="storageProfile"></param>
        /// <returns></returns>
        internal static string GetStorageFormat(StorageProfile storageProfile)
        {
            // The FORMAT_INFO entry of ExtendedParameters is the only source. A missing profile,
            // parameter dictionary or key gives empty text.
            if (storageProfile == null ||
                storageProfile.ExtendedParameters == null)
            {
                return "";
            }

            if (!storageProfile.ExtendedParameters.ContainsKey("FORMAT_INFO"))
            {
                return "";
            }

            return storageProfile.ExtendedParameters["FORMAT_INFO"];
        }

        /// <summary>
        /// ローカルタイムを取得する
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        internal static string GetLocalTime(DateTime? dateTime)
        {
            // This overload treats null and DateTime.MinValue as 'no time' but, unlike the
            // non-nullable overload, does not check the SQL minimum date.
            if (!dateTime.HasValue)
            {
                return "";
            }
            if (dateTime == DateTime.MinValue)
            {
                return "";
            }

            return dateTime.Value.ToLocalTime().ToString("MM/dd/yyyy HH:mm:ss");
        }

        /// <summary>
        /// Returns the input itself, not the parsed number, when it parses as an int: "4096" stays
        /// "4096", while null, empty text or "auto" give the dash.
        /// </summary>
        internal static string GetAllocationSizeString(string sizeString)
        {
            int size = 0;
            if (string.IsNullOrEmpty(sizeString) ||
                !int.TryParse(sizeString, out size))
            {
                // 表示を「-」とするケースとして「割り当て単位サイズ」が未設定・空文字列・STRING型の場合
                return "-";
            }

            // INT型が取得できる設定値が取得できた場合はそのまま返却
            return sizeString;
        }

		// リソースプールタイプはPublic / Privateのどちらか
		internal static string GetResourcePoolTypeString(ResourcePoolType type)
		{
			// Shared pools print Public and Dedicated pools print Private; any other value gives
			// empty text.
			switch(type)
			{
				case ResourcePoolType.Shared:
					return "Public";
				case ResourcePoolType.Dedicated:
					return "Private";
				default:
					return string.Empty;
			}
		}

        /// <summary>
        /// ストレージ機能の表示項目を取得する
        /// </summary>
        /// <param name="capability"></param>
        /// <returns></returns>
        internal static string GetStorageCapabilityString(StorageCapability capability)
        {
            // Each capability bit is named by its enum name in the order IOPS, Replication,
            // ThinProvisioning. For example, IOPS with ThinProvisioning gives "IOPS,
            // ThinProvisioning", and no bits gives the name of None.
            List<string> result = new List<string>();
            if ((capability & StorageCapability.IOPS) == StorageCapability.IOPS)
            {
                result.Add(StorageCapability.IOPS.ToString());
            }
            if ((capability & StorageCapability.Replication) == StorageCapability.Replication)
            {
                result.Add(StorageCapability.Replication.ToString());
            }
            if ((capability & StorageCapability.ThinProvisioning) == StorageCapability.ThinProvisioning)
            {
                result.Add(StorageCapability.ThinProvisioning.ToString());
            }

            if (result.Count == 0)
            {
                result.Add(StorageCapability.None.ToString());
            }

            return string.Join(", ", result.ToArray());

            
        }

        #endregion

        #region 表示項目処理

        /// <summary>
        /// 表示項目を取得する
        /// </summary>
        /// <param name="formatList">フォーマットリスト</param>
        /// <param name="elementType">要素種別</param>
        /// <returns>表示項目</returns>
        public static List<string> CheckFormatHeader(string[] formatList, ElementType elementType)
        {
            // Checks a user's column list against the whitelist for the element type and returns
            // the names spelled as in the whitelist. Any unknown name, or a null list, makes the
            // whole result null, so a caller can reject the format instead of printing partial
            // columns.
            List<string> result = new List<string>();

            List<string> resultList = new List<string>();
            // Only Machine, Scenario, DiskPartition and ServerDefinition have whitelists. For any
            // other element type the list stays empty and every requested name fails.
            if (elementType == ElementType.Machine)
            {
                resultList.AddRange(csvMachineTypeList);
            }
            else if (elementType == ElementType.Scenario)
            {
                resultList.AddRange(csvSoftwareTypeList);
            }
            else if (elementType == ElementType.DiskPartition)
            {
                resultList.AddRange(csvDataStoreTypeList);
            }
            else if (elementType == ElementType.ServerDefinition)
            {
                resultList.AddRange(showHostList);
                // Server definitions may also ask for the group name, which showHostList does not
                // contain.
                resultList.Add(csvType_GroupName);
            }

            // The null check comes after the whitelist is built; a null list still returns null,
            // the same signal as an unknown name.
            if (formatList == null)
            {
                return null;
            }

            // 取得する要素を探す
            foreach (string target in formatList)
            {
                string td = null;
                try
                {
                    // Case-insensitive match under the current culture, so "hostname" for a
                    // machine resolves to "HostName". The order and any repeats of the request are
                    // kept.
                    td = resultList.Find(csvName =>
                        {
                            return csvName.Equals(target, StringComparison.CurrentCultureIgnoreCase);
                        });
                }
                catch
                {
                    // Find returns null for a miss rather than throwing; the catch only turns any
                    // exception raised by the match into the same rejection.
                    td = null;
                }
                // One bad name rejects the whole list. For example, {"Name", "Foo"} for Machine
                // returns null, not {"Name"}.
                if (string.IsNullOrEmpty(td))
                {
                    return null;
                }

                result.Add(td);
            }

            return result;
        }

        /// <summary>
        /// 表示項目を取得する
        /// </summary>
        /// <param name="formatList">フォーマットリスト</param>
        /// <param name="elementType">要素種別</param>
        /// <param name="mode">オプションオプション</param>
        /// <returns>表示項目</returns>
        public static List<string> GetFormatHeader(string[] formatList, ElementType elementType, List<string>mode = null)
        {
            // A non-empty user format bypasses every mode and goes through CheckFormatHeader, so
            // this method can return null.
            if (formatList != null && formatList.Length > 0)
            {
                return CheckFormatHeader(formatList, elementType);
            }

            List<string> result = new List<string>();            
            // A null mode list is replaced so Contains can be called; the later null test can then
            // only see an empty list.
            if (mode == null)
            {
                mode = new List<string>();
            }
            // MachineAll and SoftwareAll return the full whitelists immediately, whatever the
            // element type.
            if (mode.Contains(csvMode_MachineAll))
            {
                result = new List<string>(csvMachineTypeList);
                return result;
            }
            else if (mode.Contains(csvMode_SoftwareAll))
            {
                result = new List<string>(csvSoftwareTypeList);
                return result;
            }

            if (elementType == ElementType.ServerDefinition)
            {
                // Without Resource or Performance, a server definition gets showHostList and
                // returns. With either mode, the host, host-profile, machine basic and machine
                // status groups form the base, and the mode groups below are appended.
                if (!(mode.Contains(csvMode_Resource)) &&
                    !(mode.Contains(csvMode_Performance)))
                {
                    result = new List<string>(showHostList);
                    return result;
                }

                result = new List<string>(showHostType);
                result.AddRange(new List<string>(showHostProfileType));
                result.AddRange(new List<string>(showMachineBasicType));
                result.AddRange(new List<string>(showMachineStatusType));
            }
            else if (elementType == ElementType.Machine)
            {
                // For machines, plain mode returns showMachineList. Otherwise Spec wins over
                // Resource and Performance and returns the spec list alone; if Spec is absent, the
                // basic, status, OS and host groups form the base.
                if (!(mode.Contains(csvMode_Resource)) &&
                    !(mode.Contains(csvMode_Performance)) &&
                    !(mode.Contains(csvMode_Spec)))
                {
                    result = new List<string>(showMachineList);
                    return result;
                }

                if (mode.Contains(csvMode_Spec))
                {
                    result = new List<string>(showMachineSpec);
                    return result;
                }

                result = new List<string>(showMachineBasicType);
                result.AddRange(new List<string>(showMachineStatusType));
                result.AddRange(new List<string>(showOSProfileType));
                result.AddRange(new List<string>(showHostType));
            }
            else if (elementType == ElementType.Scenario)
            {
                // Scenario base: name and creation time, then the template group, then the
                // description.
                result = new List<string>(showSoftwareBasic);
                result.AddRange(new List<string>(showTemplate));
                result.AddRange(new List<string>(showSoftwareCommon));
            }
            else if (elementType == ElementType.DiskPartition)
            {
                // The Storage mode returns the storage-side datastore columns immediately; without
                // it the VM-server view of datastores is used.
                if (mode.Contains(csvMode_Storage))
                {
                    result = new List<string>(csvDataStoreStorageTypeList);
                    return result;
                }

                result = new List<string>(csvDataStoreTypeList);
            }
            else if (elementType == ElementType.DiskVolume)
            {
                result = new List<string>(showDiskVolumeBasicTypeList);
            }
            else if (elementType == ElementType.StorageProfile)
            {
                result = new List<string>(showStorageProfileTypeList);
                if (mode.Contains(csvMode_DiskArray))
                {
                    // Array name and serial number go in front, so they lead each pool row.
                    result.InsertRange(0,showDiskArrayByPoolTagList);
                }
            }
            else if (elementType == ElementType.StorageTopology)
            {
                result = new List<string>(showStorageTopologyTypeList);
            }
            else if (elementType == ElementType.Network)
            {
                result = new List<string>(networkItemList);
            }
            else if (elementType == ElementType.VlanDefinition)
            {
                result = new List<string>(vlanDefItemList);
            }
            else if (elementType == ElementType.IpAddressPool)
            {
                result = new List<string>(addressPoolItemList);
            }
            else if (elementType == ElementType.VirtualTenantNetworkSetting)
            {
                result = new List<string>(vtnItemList);
            }
            else if (elementType == ElementType.LoadBalancerGroup)
            {
                result = new List<string>(lbGroupItemList);
            }
            else if (elementType == ElementType.FirewallSetting)
            {
                result = new List<string>(firewallSettingItemList);
            }
            else if (elementType == ElementType.FirewallProfile)
            {
                // With the Network mode, firewall profiles are listed as definitions with order,
                // protocol, addresses, ports and handling.
                result = mode.Contains(csvMode_Network) ? new List<string>(firewallDefinitionItemList) : new List<string>(firewallProfileItemList);
            }
            else if (elementType == ElementType.PacketFilteringProfile)
            {
                result = new List<string>(filteringRuleItemList);
            }
            else if (elementType == ElementType.VirtualTenantNetwork)
            {
                result = new List<string>(vtnInfoItemList);
            }
            else if (elementType == ElementType.VirtualBridgeDefinition)
            {
                result = new List<string>(vtnBridgeInfoItemList);
            }
            else if (elementType == ElementType.DeviceRouting)
            {
                result = new List<string>(vtnRouterItemList);
            }
            else if (elementType == ElementType.LogicalDeviceInfo)
            {
                result = new List<string>(vtnExternalItemList);
            }
            else if (elementType == ElementType.VirtualNetworkScope)
            {
                result = new List<string>(networkScopeItemList);
            }
            else if (elementType == ElementType.OverlayVlanSetting)
            {
                result = new List<string>(vxlanItemList);
            }
            else if (elementType == ElementType.IpAddressDefinition)
            {
                result = new List<string>(showIpAddressDefinition);
            }
            else if (elementType == ElementType.DiskVolumeDetail)
            {
                result = new List<string>(showHostStorageInfo);
            }
            else if (elementType == ElementType.ScenarioAssignment)
            {
                result = new List<string>(showSenarioPoint);
            }
            else if (elementType == ElementType.EventHistory)
            {
                result = new List<string>(eventHistoryList);
            }
            // Element types not listed leave the result empty. With no modes the base list is the
            // answer. For example, Machine with Performance gives basic, status, OS and host, then
            // MemorySize, then the performance group.
            if (mode == null || mode.Count == 0)
            {
                return result;
            }

            // VMServer and VM exclude each other here. VMServer adds the connection status, then
            // total cost, capacity and VM count; VM adds sub-type and cost.
            if (mode.Contains(csvMode_VMServer))
            {
                result.AddRange(new List<string>(showVmsStatusType));
                result.AddRange(new List<string>(showVmsBasicType));
            }
            else if (mode.Contains(csvMode_VM))
            {
                result.AddRange(new List<string>(showVmBasicType));
            }

            // MemorySize is added once even when both Resource and Performance are set, and it
            // comes before the resource columns, which come before the performance ones.
            if (mode.Contains(csvMode_Performance) || mode.Contains(csvMode_Resource))
            {
                result.AddRange(new List<string>(showSummaryBasicType));
            }
            if (mode.Contains(csvMode_Resource))
            {
                result.AddRange(new List<string>(showResourceType));
            }
            if (mode.Contains(csvMode_Performance))
            {
                result.AddRange(new List<string>(showPerformanceType));
            }

            // Each remaining mode appends one group in this order, whatever the element type, so a
            // storage mode passed with a machine element still adds its columns.
            if (mode.Contains(csvMode_ScenarioImage))
            {
                result.AddRange(new List<string>(showScenarioImage));
            }
            if (mode.Contains(csvMode_MachineProfile))
            {
                result.AddRange(new List<string>(showMachineProfile));
            }
            if (mode.Contains(csvMode_DiskVolume))
            {
                result.AddRange(new List<string>(showDiskVolumeDetailTypeList));
            }
            if (mode.Contains(csvMode_Snapshot))
            {
                result.AddRange(new List<string>(showSnapshot));
            }
            if (mode.Contains(csvMode_ThinDisk))
            {
                result.AddRange(new List<string>(showThinDiskTypeList));
            }
            if (mode.Contains(csvMode_ThinPool))
            {
                result.AddRange(new List<string>(showThinPoolTypeList));
            }
            if (mode.Contains(csvMode_PoolType))
            {
                result.AddRange(new List<string>(showPoolTypeList));
            }
            if (mode.Contains(csvMode_Tag))
            {
                result.AddRange(new List<string>(showTagList));
            }
            if (mode.Contains(csvMode_ExtendedUniqueId))
            {
                result.AddRange(new List<string>(showExtendedUniqueIdList));
            }

            return result;
        }
        
        #endregion

        #region 表示処理

        /// <summary>
        /// 情報を表示する
        /// </summary>
        /// <param name="mode">入出力モード</param>
        /// <param name="info">情報</param>
        /// <param name="headerList">出力するフィールドリスト</param>
        /// <param name="sectionName">アイテム表示区分</param>
        public static void ShowData(string mode, IDictionary<string, string> info, IList<string> headerList, string sectionName)
        {
            // Only the exact text "CSV" selects the row layout. Null or any other mode prints a
            // key/value block headed by sectionName.
            if (mode == showMode_CSV)
            {
                ShowCSVFormatData(info, headerList);
            }
            else
            {
                ShowKeyValue(info, headerList, sectionName);
            }
        }
        /// <summary>
        /// Format情報を表示する
        /// </summary>
        /// <param name="format"></param>
        public static void ShowFormatHeader(IList<string> format)
        {
            int cnt = 0;
            // The marker is written before the check, so a null or empty format prints "#" and
            // returns without ending the line. Otherwise the names follow, separated by commas,
            // for example "#Name,Type" and a line break.
            Console.Write("#");
            if (format == null || format.Count == 0)
            {
                return;
            }

            foreach (string key in format)
            {
                if (cnt != 0)
                {
                    Console.Write(",");
                }
                Console.Write("{0}", key);

                cnt++;
            }
            Console.WriteLine();
        }

        /// <summary>
        /// CSV情報を表示する
        /// </summary>
        /// <param name="machineInfo"></param>
        /// <param name="showList"></param>
        public static void ShowCSVFormatData(IDictionary<string, string> machineInfo, IList<string> showList)
        {
            // Nothing is printed, not even a line break, for an empty header list.
            if (showList == null || showList.Count == 0)
            {
                return;
            }
            int cnt = 0;
            foreach (string key in showList)
            {
                if (cnt != 0)
                {
                    Console.Write(",");
                }
                // Each value is wrapped in double quotes, and a key missing from the dictionary
                // prints as "" so the columns stay aligned with the header line.
                Console.Write("\"{0}\"", (machineInfo.ContainsKey(key) ? machineInfo[key] : ""));
                cnt++;
            }
            Console.WriteLine();
        }

        /// <summary>
        /// JSON情報を表示する
        /// </summary>
        /// <param name="info"></param>
        public static void ShowJSONFormatData<T>(T info)
        {
            // The runtime type, not T, is given to the serializer, so a derived object is written
            // with its own data contract.
            Type type = info.GetType();
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer =
                new DataContractJsonSerializer(type);
            serializer.WriteObject(stream, info);
            // The stream must be rewound before reading: WriteObject leaves the position at the
            // end of what it wrote.
            stream.Position = 0;
            StreamReader sr = new StreamReader(stream);


            Console.WriteLine(sr.ReadToEnd());
        }

        /// <summary>
        /// KEYとValueを表示する
        /// </summary>
        /// <param name="info"></param>
        /// <param name="showList"></param>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        public static void ShowKeyValue(IDictionary<string, string> info, IList<string> showList, string sectionName, IList<string> allList = null)
        {
            // The heading is printed before the empty check, so a section name still appears when
            // the list is empty.
            if (!string.IsNullOrEmpty(sectionName))
            {
                Console.WriteLine("[{0}]", sectionName);
            }

            if (showList == null || showList.Count == 0)
            {
                return;
            }
            int maxLength = 0;
            // The width is measured over allList when it is given, so several blocks printing
            // different subsets can share one key column width.
            IList<string> target = allList == null ? showList : allList;
            foreach (string key in target)
            {
                if (key.Length > maxLength)
                {
                    maxLength = key.Length;
                }
            }
            // The format pads a blank to one character, left-aligns the key to the widest key,
            // then writes ": " and the value. With width 8, the key Name prints as two spaces,
            // "Name    ", a space, ": ", a space and the value.
            string format = "{0,1} {1, -" + maxLength.ToString() + "} {2,2} {3}";
            foreach (string key in showList)
            {
                Console.WriteLine(string.Format(format, " ", key, ": ", (info.ContainsKey(key) ? info[key] : "")));
            }
            // A blank line separates consecutive blocks.
            Console.WriteLine();
        }

        /// <summary>
        /// 出力するフォーマットを取得する
        /// </summary>
        /// <param name="x">文字数</param>
        /// <returns>出力フォーマット</returns>
        public static string GetShowLengthFormat(int x)
        {
            // The number of digits in the count sets the zero-padding, with a minimum of two: 5
            // gives "{0:d2}", so index 3 prints "03", and 120 gives "{0:d3}". Callers put a prefix
            // in front, so "Service-" with index 0 prints "Service-00".
            int nnn = x.ToString().Length;
            if (nnn <= 1)
            {
                nnn = 2;
            }
            string NNNN = "{0:d" + nnn.ToString() + "}";

            return NNNN;
        }



        /// <summary>
        /// モデルから情報名情報に必要な情報を詰める。
        /// </summary>
        /// <param name="model"></param>
        /// <param name="infoList"></param>
        /// <param name="update">更新するかどうか</param>
        /// <returns>情報名情報</returns>
        public static Dictionary<string, string> GetModelInfo(object model, Dictionary<string, string> infoList, bool update)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            // Dispatch compares exact runtime types, so a subclass of one of these models, or any
            // other type, yields an empty dictionary.
            if (model == null)
            {
                return result;
            }
            if (model.GetType() == typeof(MachineDetail))
            {
                result = GetMachineInfo((MachineDetail)model);
            }
            else if (model.GetType() == typeof(MachineSettings))
            {
                result = GetMachineSettingsInfo((MachineSettings)model);
            }
            else if (model.GetType() == typeof(ServerDefinition))
            {
                result = GetHostInfo((ServerDefinition)model);
            }
            else if (model.GetType() == typeof(SoftwareDetail))
            {
                result = GetSoftwareInfo((SoftwareDetail)model);
            }
            else if (model.GetType() == typeof(MachineSummary))
            {
                result = GetMachineSummaryInfo((MachineSummary)model);
            }
            else if (model.GetType() == typeof(InstalledSoftware))
            {
                result = GetInstalledSoftwareInfo((InstalledSoftware)model);
            }
            else if (model.GetType() == typeof(StorageTopology))
            {
                result = GetStorageTopologyInfo((StorageTopology)model);
            }


            // With no existing dictionary, or an empty one, the new dictionary is returned and the
            // argument is left untouched.
            if (infoList == null || infoList.Count == 0)
            {
                return result;
            }

            // Otherwise the results merge into infoList itself, which is also returned. New keys
            // are added; existing keys are overwritten only when update is true. For example,
            // merging a summary into machine info with update false keeps the machine's IPAddress.
            foreach (KeyValuePair<string, string> item in result)
            {
                if (infoList.ContainsKey(item.Key))
                {
                    if (update)
                    {
                        infoList[item.Key] = item.Value;
                    }
                }
                else
                {
                    infoList.Add(item.Key, item.Value);
                }

            }

            return infoList;
        }

        /// <summary>
        /// マシン情報を取得する
        /// </summary>
        /// <param name="machineDetail"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetMachineInfo(MachineDetail machineDetail)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (machineDetail == null)
            {
                return info;
            }

            // IP precedence: a recorded address wins; no machine gives empty text; a machine with
            // an empty identifier shows DHCP; a known machine that is not running shows empty
            // text; a running machine without an address shows DHCP.
            if (machineDetail.IpAddress != null)
            {
                info.Add(csvType_IPAddress, GetCommonTypeString(machineDetail.IpAddress));
            }
            else if (machineDetail.Machine == null)
            {
                info.Add(csvType_IPAddress, "");
            }
            else if (machineDetail.Machine.Identifier == Guid.Empty)
            {
                info.Add(csvType_IPAddress, profile_IPTypeDhcp);
            }
            else if (machineDetail.Machine.RunningStatus != RunningStatus.On)
            {
                info.Add(csvType_IPAddress, "");
            }
            else
            {
                info.Add(csvType_IPAddress, profile_IPTypeDhcp);
            }
            // Host-side columns are written before the machine check, so they exist even for a
            // definition without a machine.
            info.Add(csvType_HostName, GetCommonTypeString(machineDetail.HostName));
            info.Add(csvType_UnitName, GetUnitNameString(machineDetail.Machine));
            info.Add(csvType_MachineTag, GetCommonTypeString(machineDetail.Keyword));
            info.Add(csvType_GroupName, GetCommonTypeString(machineDetail.OwnerGroupName));


            // Without a real machine the method stops here. The machine columns are absent from
            // the dictionary and therefore print as empty text.
            if (machineDetail.Machine == null || machineDetail.Machine.Identifier == Guid.Empty)
            {
                return info;
            }
            // This writes back into the argument: ServerGroupName is replaced by GetModelName's
            // result, which is empty for Container groups, and that value then feeds both model
            // columns.
            machineDetail.ServerGroupName = GetModelName(machineDetail);
            info.Add(csvType_Name, GetCommonTypeString(machineDetail.Machine.Name));
            info.Add(csvType_MachineName, GetCommonTypeString(machineDetail.Machine.Name));
            info.Add(csvType_MachineType, GetMachineTypeString(machineDetail.Machine));
            // Type and MachineType carry the same text, so either header name shows the machine
            // type.
            info.Add(csvType_Type, GetMachineTypeString(machineDetail.Machine));
            info.Add(csvType_MachineSubType, GetMachineSubTypeString(machineDetail.Machine));
            info.Add(csvType_Uuid, GetCommonTypeString(machineDetail.Machine.Uuid));
            info.Add(csvType_MacAddress, GetCommonTypeString(machineDetail.Address));
            info.Add(csvType_ProductName, GetCommonTypeString(machineDetail.Machine.ProductName));
            info.Add(csvType_ModelName, GetCommonTypeString(machineDetail.ServerGroupName));
            info.Add(csvType_ModelName_Compat, GetCommonTypeString(machineDetail.ServerGroupName));
            info.Add(csvType_ManagedStatus, GetCommonTypeString(machineDetail.Machine.ManagedStatus));
            info.Add(csvType_SummaryStatus, GetMachineSummaryStatusString(machineDetail.Machine));
            info.Add(csvType_PowerStatus, GetCommonTypeString(machineDetail.Machine.PowerStatus));
            info.Add(csvType_OSStatus, GetCommonTypeString(machineDetail.Machine.OperatingSystemStatus));
            info.Add(csvType_PowerState, GetPowerStateString(machineDetail.Machine));
            info.Add(csvType_HwStatus, GetCommonTypeString(machineDetail.Machine.HardwareStatus));
            info.Add(csvType_MaintenanceStatus, GetMaintenanceString(machineDetail.Machine));
            info.Add(csvType_RunningStatus, GetCommonTypeString(machineDetail.Machine.RunningStatus));
            info.Add(csvType_ExecuteStatus, GetCommonTypeString(machineDetail.Machine.ExecuteStatus));
            info.Add(csvType_EventPolicyStatus, GetCommonTypeString(machineDetail.Machine.EventPolicyStatus));
            info.Add(csvType_ManagedSubStatus, GetMachineManagedSubStatusString(machineDetail.Machine));

            // VMServer is checked first, so a machine flagged as both VMServer and VirtualMachine
            // takes only this branch.
            if ((machineDetail.Machine.Type & MachineType.VMServer) == MachineType.VMServer)
            {
                info.Add(csvType_Capacity, GetCommonTypeString(machineDetail.Machine.Capacity));
                // ExtendedParameters is read without a null check, so it must be set. Absent keys
                // simply leave their column out, and it then prints as empty text.
                if (machineDetail.ExtendedParameters.ContainsKey(csvType_VmsTotalCost))
                {
                    info.Add(csvType_VmsTotalCost, machineDetail.ExtendedParameters[csvType_VmsTotalCost]);
                }
                if (machineDetail.ExtendedParameters.ContainsKey(csvType_VmCount))
                {
                    info.Add(csvType_VmCount, machineDetail.ExtendedParameters[csvType_VmCount]);
                }
                if (machineDetail.ExtendedParameters.ContainsKey(csvType_RunningVmCount))
                {
                    info.Add(csvType_RunningVmCount, machineDetail.ExtendedParameters[csvType_RunningVmCount]);
                }
                if (machineDetail.ExtendedParameters.ContainsKey(csvType_VmsConnectStatus))
                {
                    info.Add(csvType_VmsConnectStatus, GetCommonTypeString(machineDetail.ExtendedParameters[csvType_VmsConnectStatus]));
                }
            }
            else if ((machineDetail.Machine.Type & MachineType.VirtualMachine) == MachineType.VirtualMachine)
            {
                // GUI上は課金情報となっている
                info.Add(csvType_Cost, GetCommonTypeString(machineDetail.Machine.Capacity));
                // The VM's server name is copied only when the parameter exists.
                if (machineDetail.ExtendedParameters.ContainsKey(csvType_VmsManagerName))
                {
                    info.Add(csvType_VmsManagerName, machineDetail.ExtendedParameters[csvType_VmsManagerName]);
                }
            }

            return info;
        }

        /// <summary>
        /// プロパティ情報を表示する
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowVmProperty(Machine machine, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            // False means nothing was printed because the machine is missing or has an empty
            // identifier. True is returned even when the machine has no properties.
            if (machine == null || machine.Identifier == Guid.Empty)
            {
                return false;
            }

            // In CSV mode the two fixed header names become the columns and the header line is
            // printed first.
            if (showMode == showMode_CSV)
            {
                showList.AddRange(customPropertyHeader);
                ShowFormatHeader(showList);
            }

            // プロパティ情報取得
            foreach (CustomProperty property in Context.Instance.Proxy.EnumerateCustomPropertyByType(machine.Identifier, CustomPropertyType.Virtualization))
            {
                // 情報取得
                if (showMode == showMode_CSV)
                {
                    // The same dictionary is reused, keyed by the two header names, so each CSV
                    // row overwrites the previous values before printing.
                    showInfo[showList[0]] = property.Name;
                    showInfo[showList[1]] = property.Value;
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    // In key/value mode the property names themselves become the keys of one
                    // block, so a repeated name would make Dictionary.Add throw.
                    showList.Add(property.Name);
                    showInfo.Add(property.Name, property.Value);
                }
            }

            // 情報出力
            if (showMode != showMode_CSV && showList.Count != 0)
            {
                // The single block has no heading, and it is skipped when there were no
                // properties.
                ShowKeyValue(showInfo, showList, null);
            }

            return true;
        }

        /// <summary>
        /// OSサービス設定情報を表示する
        /// </summary>
        /// <param name="machine">マシン</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowOsService(Machine machine, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            if (machine == null || machine.Identifier == Guid.Empty)
            {
                return false;
            }

            // The columns are the fixed service header in both modes; the values below are written
            // by position.
            showList.AddRange(osServiceSettingHeader);
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(showList);
            }

            // OSサービス設定取得
            OsServiceSetting[] settings = Context.Instance.Proxy.EnumerateOsServiceSettingByMachineId(machine.Identifier);
            // Sections are named "Service-" plus a zero-padded index starting at 0, padded to the
            // number of settings; 12 settings give Service-00 to Service-11.
            string showNo = "Service-" + GetShowLengthFormat(settings.Length);
            int index = 0;
            foreach (OsServiceSetting serviceSetting in settings)
            {
                // 情報取得
                showInfo[showList[0]] = serviceSetting.Name;
                showInfo[showList[1]] = serviceSetting.DisplayName;
                // Startup type and wait flag are printed by their enum and bool names.
                showInfo[showList[2]] = serviceSetting.StartupType.ToString();
                showInfo[showList[3]] = serviceSetting.WaitForStartup.ToString();

                // 情報出力
                if (showMode == showMode_CSV)
                {
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    ShowKeyValue(showInfo, showList, string.Format(showNo, index));
                }

                index++;
            }

            return true;
        }

        /// <summary>
        /// シナリオイメージを表示する
        /// </summary>
        /// <param name="images">シナリオイメージ</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowScenarioImage(ScenarioImage[] images, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            // A null or empty array returns false before any header is printed, so the caller can
            // report that nothing was found.
            if (images == null || images.Length == 0)
            {
                return false;
            }

            showList.AddRange(senarioImageHeader);
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(showList);
            }

            // シナリオイメージ取得
            string showNo = "Image-" + GetShowLengthFormat(images.Length);
            int index = 0;
            foreach (ScenarioImage image in images)
            {
                // 情報取得
                showInfo[showList[0]] = image.Name;
                showInfo[showList[1]] = image.HostName;
                showInfo[showList[2]] = image.Location;
                showInfo[showList[3]] = image.Path;
                // Generation is printed as a number, even when it is zero, and the identifier
                // through GetGuidString, so Guid.Empty prints as empty text.
                showInfo[showList[4]] = image.GenerationNumber.ToString();
                showInfo[showList[5]] = GetGuidString(image.UniversalIdentifier);

                // 情報出力
                if (showMode == showMode_CSV)
                {
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    ShowKeyValue(showInfo, showList, string.Format(showNo, index));
                }

                index++;
            }

            return true;
        }

        /// <summary>
        /// カスタムオブジェクトを表示する
        /// </summary>
        /// <param name="customObjects">カスタムオブジェクト</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowCustomObject(CustomObject[] customObjects, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            if (customObjects == null || customObjects.Length == 0)
            {
                return false;
            }

            showList.AddRange(customObjectBaseHeader);
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(showList);
            }

            // カスタムオブジェクト取得
            string showNo = "Object-" + GetShowLengthFormat(customObjects.Length);
            int index = 0;
            foreach (CustomObject customObject in customObjects)
            {
                // 情報取得
                showInfo[showList[0]] = customObject.Name;
                showInfo[showList[1]] = customObject.Type.ToString();
                // The identifier column shows the IP address through GetIPAddressString, so
                // wildcard or broadcast addresses print as empty text.
                showInfo[showList[2]] = GetIPAddressString(customObject.IPAddress);
                showInfo[showList[3]] = customObject.ProductName;
                // Summary status uses the same bit joining as machines, for example "Error,
                // Warning".
                showInfo[showList[4]] = GetSummaryStatusString(customObject.SummaryStatus);
                showInfo[showList[5]] = customObject.HardwareStatus.ToString();

                // 情報出力
                if (showMode == showMode_CSV)
                {
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    ShowKeyValue(showInfo, showList, string.Format(showNo, index));
                }

                index++;
            }

            return true;
        }

        /// <summary>
        /// カスタムオブジェクトポリシーを表示する
        /// </summary>
        /// <param name="policies">ポリシー</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowCustomObjectPolicy(Policy[] policies, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            if (policies == null || policies.Length == 0)
            {
                return false;
            }

            // A one-column listing of policy names, numbered Policy-00 and up in key/value mode.
            showList.AddRange(customObjectPolicyHeader);
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(showList);
            }

            // カスタムオブジェクトポリシー取得
            string showNo = "Policy-" + GetShowLengthFormat(policies.Length);
            int index = 0;
            foreach (Policy policy in policies)
            {
                // 情報取得
                showInfo[showList[0]] = policy.Name;

                // 情報出力
                if (showMode == showMode_CSV)
                {
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    ShowKeyValue(showInfo, showList, string.Format(showNo, index));
                }

                index++;
            }

            return true;
        }

        /// <summary>
        /// カスタムオブジェクト関連を表示する
        /// </summary>
        /// <param name="relations">関連</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowCustomObjectRelation(RelationSetting[] relations, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            if (relations == null || relations.Length == 0)
            {
                return false;
            }

            showList.AddRange(customObjectRelationHeader);
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(showList);
            }

            // カスタムオブジェクト関連取得
            string showNo = "Relation-" + GetShowLengthFormat(relations.Length);
            int index = 0;
            foreach (RelationSetting relation in relations)
            {
                // 情報取得
                showInfo[showList[0]] = relation.Bound.ToString();
                // Bound is printed by its enum name under Direction, and RelationName under
                // Object.
                showInfo[showList[1]] = relation.RelationName;
                showInfo[showList[2]] = relation.RelationType.ToString();

                // 情報出力
                if (showMode == showMode_CSV)
                {
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    ShowKeyValue(showInfo, showList, string.Format(showNo, index));
                }

                index++;
            }

            return true;
        }

        /// <summary>
        /// カスタムオブジェクトノードを表示する
        /// </summary>
        /// <param name="nodes">ノード</param>
        /// <param name="showMode">出力モード</param>
        /// <returns>表示成功かどうか</returns>
        public static bool ShowCustomObjectNode(CustomObjectNodeDetail[] nodes, string showMode)
        {
            List<string> showList = new List<string>();
            Dictionary<string, string> showInfo = new Dictionary<string, string>();
            if (nodes == null || nodes.Length == 0)
            {
                return false;
            }

            showList.AddRange(customObjectNodeHeader);
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(showList);
            }

            // ノード関連リスト作成
            List<Tuple<string,RelationSetting>> nodeRelations = new List<Tuple<string,RelationSetting>>();
            foreach (CustomObjectNodeDetail node in nodes)
            {
                // Each node expands to one row per relation, and DefaultIfEmpty adds a single row
                // with a null relation when it has none. Node A with two relations and node B with
                // none give three rows: A with each relation, then B with blank relation columns.
                Tuple<string,RelationSetting>[] nodeRelation =
                    node.RelationSetting.Select(r => new Tuple<string, RelationSetting>(node.CustomObjectNode.Name, r)).DefaultIfEmpty(new Tuple<string, RelationSetting>(node.CustomObjectNode.Name, null)).ToArray();

                nodeRelations.AddRange(nodeRelation);
            }

            // カスタムオブジェクトノード取得
            string showNo = "Node-" + GetShowLengthFormat(nodeRelations.Count);
            // The index runs over expanded rows, not nodes, and the padding is sized to the row
            // count.
            int index = 0;
            foreach (Tuple<string, RelationSetting> nodeRelation in nodeRelations)
            {
                // 情報取得
                showInfo[showList[0]] = nodeRelation.Item1;
                // The relation columns are cleared for every row because the dictionary is reused;
                // otherwise a node without relations would show the previous row's values.
                showInfo[showList[1]] = "";
                showInfo[showList[2]] = "";
                showInfo[showList[3]] = "";
                if (nodeRelation.Item2 != null)
                {
                    showInfo[showList[1]] = nodeRelation.Item2.Bound.ToString();
                    showInfo[showList[2]] = nodeRelation.Item2.RelationName;
                    showInfo[showList[3]] = nodeRelation.Item2.RelationType.ToString();
                }

                // 情報出力
                if (showMode == showMode_CSV)
                {
                    ShowCSVFormatData(showInfo, showList);
                }
                else
                {
                    ShowKeyValue(showInfo, showList, string.Format(showNo, index));
                }

                index++;
            }

            return true;
        }

        /// <summary>
        /// マシン設定（情報）を取得する
        /// </summary>
        /// <param name="machineSettings"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetMachineSettingsInfo(MachineSettings machineSettings)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            if (machineSettings == null)
            {
                return info;
            }

            // Only the vendor column is produced; a null settings object gives an empty
            // dictionary.
            info.Add(csvType_VendorID, GetVendorString(machineSettings));

            return info;
        }

        /// <summary>
        /// VM.Serverの情報を作成する
        /// </summary>
        /// <param name="host"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetHostInfo(ServerDefinition host)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (host == null)
            {
                return info;
            }

            // Each value passes through GetCommonTypeString, so a null gives empty text and the
            // text Unknown or None gives the dash.
            info.Add(csvType_HostName, GetCommonTypeString(host.HostName));
            info.Add(csvType_OSName, GetCommonTypeString(host.OperatingSystem));
            info.Add(csvType_ProductKey, GetCommonTypeString(host.ProductKey));
            info.Add(csvType_Priority, GetCommonTypeString(host.Priority));

            return info;
        }

        /// <summary>
        /// インストール済みソフトウェア情報を作成する
        /// </summary>
        /// <param name="installedSoftware"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetInstalledSoftwareInfo(InstalledSoftware installedSoftware)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            // Software that is not an operating system yields an empty dictionary, so only the OS
            // name and version columns can be filled.
            if (installedSoftware == null || installedSoftware.Type != SoftwareType.OperatingSystem)
            {
                return info;
            }

            info.Add(csvType_InstalledOS, GetCommonTypeString(installedSoftware.Name));
            info.Add(csvType_OsVersion, GetCommonTypeString(installedSoftware.Version));

            return info;
        }

        /// <summary>
        /// StorageTopology情報を作成する
        /// </summary>
        /// <param name="storageTopology"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetStorageTopologyInfo(StorageTopology storageTopology)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (storageTopology == null)
            {
                return info;
            }

            // Array and pool columns are always present. The volume, machine and VM groups follow
            // only when their identifiers are not Guid.Empty; otherwise those columns print as
            // empty text.
            info.Add(csvType_DiskArrayName, GetCommonTypeString(storageTopology.ArrayName));
            info.Add(csvType_StorageProfilePoolId, GetCommonTypeString(storageTopology.PoolId));
            info.Add(csvType_StorageProfileName, GetCommonTypeString(storageTopology.PoolName));
            if (storageTopology.VolumeIdentifier != Guid.Empty)
            {
                info.Add(csvType_DiskVolumeName, GetCommonTypeString(storageTopology.VolumeName));
                info.Add(csvType_DiskVolumeNumber, GetCommonTypeString(storageTopology.VolumeNumber));
                info.Add(csvType_DiskVolumeManagedStatus, GetCommonTypeString(storageTopology.VolumeManagedStatus));
				info.Add(csvType_DiskVolumeManagedSubStatus, GetManagedSubStatusString(storageTopology.VolumeManagedSubStatus));
                // Volume type precedence is DataStore, then RDM, then VVOL, else LD. Only the
                // datastore case adds a datastore name.
                if ((storageTopology.PartitionType & DiskType.DataStore) == DiskType.DataStore)
                {
                    info.Add(csvType_DiskVolumeVolType, "Datastore");
                    info.Add(csvType_DatastoreName, GetCommonTypeString(storageTopology.DatastoreName));
                }
                else if ((storageTopology.PartitionType & DiskType.Rdm) == DiskType.Rdm)
                {
                    info.Add(csvType_DiskVolumeVolType, "RDM");
                }
				else if ((storageTopology.PartitionType & DiskType.Vvol) == DiskType.Vvol)
				{
					info.Add(csvType_DiskVolumeVolType, "VVOL");
				}
                else
                {
                    info.Add(csvType_DiskVolumeVolType, "LD");
                }
            }
            if (storageTopology.MachineIdentifier != Guid.Empty)
            {
                info.Add(csvType_PhysicalMachineName, GetCommonTypeString(storageTopology.MachineName));
                // The machine type uses the shared bit joining, so a logical machine reads
                // LogicalMachine plus its hypervisor words.
                info.Add(csvType_PhysicalMachineType, GetMachineTypeString(storageTopology.MachineType, storageTopology.MachineSubType));
                info.Add(csvType_PhysicalMachineManagedStatus, GetCommonTypeString(storageTopology.MachineManagedStatus));
				info.Add(csvType_PhysicalMachineManagedSubStatus, GetManagedSubStatusString(storageTopology.MachineManagedSubStatus));
            }
            if (storageTopology.VmIdentifier != Guid.Empty)
            {
                info.Add(csvType_VmDiskName, GetCommonTypeString(storageTopology.VmDiskName));
                info.Add(csvType_VmName, GetCommonTypeString(storageTopology.VmName));
                info.Add(csvType_VmMachineType, GetMachineTypeString(storageTopology.VmMachineType, storageTopology.VmMachineSubType));
                info.Add(csvType_VmManagedStatus, GetCommonTypeString(storageTopology.VmManagedStatus));
				info.Add(csvType_VmManagedSubStatus, GetManagedSubStatusString(storageTopology.VmManagedSubStatus));
            }

            return info;
        }

        /// <summary>
        /// Builds the summary view of one machine from its optional parts. Each part that is null
        /// is skipped and its columns print as empty text. The storage totals are aggregated across
        /// all storages.
        /// </summary>
        public static Dictionary<string, string> GetMachineSummaryInfo(MachineSummary machineSummary)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (machineSummary == null)
            {
                return info;
            }

            #region CSV出力用情報

            // マシン基本情報
            if (machineSummary.MachineBasic != null)
            {
                // Basic identity and state. Uptime and boot time use the formatters that print
                // empty text for unset values.
                info.Add(csvType_MachineName, GetCommonTypeString(machineSummary.MachineBasic.Name));
                info.Add(csvType_DomainName, GetCommonTypeString(machineSummary.MachineBasic.FullyQualifiedDomainName));
                info.Add(csvType_PowerStatus, GetCommonTypeString(machineSummary.MachineBasic.PowerStatus));
                info.Add(csvType_OSStatus, GetCommonTypeString(machineSummary.MachineBasic.OperatingSystemStatus));
                info.Add(csvType_UpTime, GetUpTime(machineSummary.MachineBasic.Uptime));
                info.Add(csvType_BootTime, GetLocalTime(machineSummary.MachineBasic.BootTime));
            }

            // メモリ情報
            if (machineSummary.Memory != null)
            {
                // Memory values are printed as stored, without unit conversion.
                info.Add(csvType_MemorySize, GenerateIntSize(machineSummary.Memory.VirtualQuantity));
                info.Add(csvType_MemoryLimit, GenerateIntSize(machineSummary.Memory.Limit));
                info.Add(csvType_MemoryShare, GenerateIntSize(machineSummary.Memory.Weight));
                info.Add(csvType_Reservation, GenerateIntSize(machineSummary.Memory.Reservation));
            }

            // 物理CPU情報
            if (machineSummary.PhysicalCpu != null)
            {
                #region CSV表示項目作成

                // The processor text combines threads, sockets and the clock in GHz. For example,
                // 16 threads, 2 sockets and a maximum of 2600 give "16( 2 ) Socket * 2.6GHz".
                string csnumThreads = GenerateIntSize(machineSummary.PhysicalCpu.NumThreads);
                string csnumSockets = GenerateIntSize(machineSummary.PhysicalCpu.NumSockets);
                string csmaxClockSpeed = GenerateGHzSize(machineSummary.PhysicalCpu.MaxClockSpeed);
                string csprocessor = "";

                if (!string.IsNullOrEmpty(csnumThreads) && !string.IsNullOrEmpty(csnumSockets))
                {
                    csprocessor = csnumThreads + "( " +  csnumSockets + " ) Socket * " + csmaxClockSpeed + "GHz";
                }
                else if (!string.IsNullOrEmpty(csnumThreads))
                {
                    csprocessor = csnumThreads + " * " + csmaxClockSpeed + "GHz";
                }
                else if (!string.IsNullOrEmpty(csnumSockets))
                {
                    csprocessor = csnumSockets + " Socket * " + csmaxClockSpeed + "GHz";
                }
                #endregion

                info.Add(csvType_NumLogicalProcessors, GenerateIntSize(machineSummary.PhysicalCpu.NumLogicalProcessors));
                // MaxClockSpeed and ClockSpeed carry the same GHz text.
                info.Add(csvType_MaxClockSpeed, csmaxClockSpeed);
                info.Add(csvType_ClockSpeed, csmaxClockSpeed);
                // CurrentClockSpeed goes through GenerateGByteSize, which divides by 1024 to one
                // place, so 2048 gives "2.0".
                info.Add(csvType_CurrentClockSpeed, GenerateGByteSize(machineSummary.PhysicalCpu.CurrentClockSpeed));
                info.Add(csvType_Family, GetCommonTypeString(machineSummary.PhysicalCpu.Family));
                info.Add(csvType_NumCores, GenerateIntSize(machineSummary.PhysicalCpu.NumCores));
                info.Add(csvType_NumSockets, csnumSockets);
                info.Add(csvType_NumThreads, csnumThreads);
                info.Add(csvType_Processor, csprocessor);
            }

            // 仮想CPU情報
            if (machineSummary.VirtualCpu != null)
            {
                info.Add(csvType_CPUCount, GenerateIntSize(machineSummary.VirtualCpu.VirtualQuantity));
                info.Add(csvType_CPUShare, GenerateIntSize(machineSummary.VirtualCpu.Weight));
                // A CPU limit of zero prints Unlimited.
                info.Add(csvType_CPULimit, GetCPULimitString(machineSummary.VirtualCpu.Limit));
                info.Add(csvType_CPUReservation, GenerateIntSize(machineSummary.VirtualCpu.Reservation));
            }

			
            if (machineSummary.QuickStats != null)
            {
                // QuickStats values print as whole numbers, and a NaN prints as empty text.
                info.Add(csvType_HostCpuUsage, GenerateFloatSize(machineSummary.QuickStats.HostCpuUsage));
                info.Add(csvType_HostCpuUsageMHz, GenerateFloatSize(machineSummary.QuickStats.HostCpuUsageMHz));
                info.Add(csvType_CpuUsage, GenerateFloatSize(machineSummary.QuickStats.CpuUsage));
                info.Add(csvType_CpuUsageMHz, GenerateFloatSize(machineSummary.QuickStats.CpuUsageMHz));
                info.Add(csvType_CpuTarget, GetCommonTypeString(machineSummary.QuickStats.CpuUsageTarget));
                info.Add(csvType_DiskTransferRate, GenerateFloatSize(machineSummary.QuickStats.DiskTransferRate));
                info.Add(csvType_HostMemoryUsage, GenerateFloatSize(machineSummary.QuickStats.HostMemoryUsage));
                info.Add(csvType_HostMemoryUsageMHz, GenerateFloatSize(machineSummary.QuickStats.HostMemoryUsageMB));
                info.Add(csvType_MemoryUsage, GenerateFloatSize(machineSummary.QuickStats.MemoryUsage));
                info.Add(csvType_MemoryUsageMB, GenerateFloatSize(machineSummary.QuickStats.MemoryUsageMB));
                info.Add(csvType_NetworkTransferRate, GenerateFloatSize(machineSummary.QuickStats.NetworkTransferRate));
            }


            if (machineSummary.Storages != null && machineSummary.Storages.Length > 0)
            {
                // DataStore情報
                int diffSize = 0;
                float diffUsage = 0;
                int sysSize = 0;
                float sysUsage = 0;
                int extSize = 0;
                float extUsage = 0;
                int dataStoreSize = 0;
                float dataStoreUsage = 0;
                int NumDiffCloneTemplates = 0;
                int NumFullCloneTemplates = 0;
                int NumDiskCloneTemplates = 0;
                int NumHWProfileCloneTemplates = 0;
                int VMCount = 0;
                int runningVMCount = 0;
                int NumTotalTemplates = 0;

                foreach (Storage storage in machineSummary.Storages)
                {
                    // A storage is added to every bucket whose flag it carries, so a system disk
                    // that is also a differencing disk counts in both. A NaN usage is skipped, so
                    // one unmeasured disk does not turn a whole sum into NaN.
                    if ((storage.DiskType & DiskType.Differencing) == DiskType.Differencing)
                    {
                        diffSize += storage.Size;
                        if (!float.IsNaN(storage.Usage))
                        {
                            diffUsage += storage.Usage;
                        }
                    }
                    if ((storage.DiskType & DiskType.SystemDisk) == DiskType.SystemDisk)
                    {
                        sysSize += storage.Size;
                        if (!float.IsNaN(storage.Usage))
                        {
                            sysUsage += storage.Usage;
                        }
                    }
                    if ((storage.DiskType & DiskType.ExtendedDisk) == DiskType.ExtendedDisk)
                    {
                        extSize += storage.Size;
                        if (!float.IsNaN(storage.Usage))
                        {
                            extUsage += storage.Usage;
                        }
                    }


                    // Template and VM counts come only from datastore entries.
                    if ((storage.DiskType & DiskType.DataStore) == DiskType.DataStore)
                    {
                        dataStoreSize += storage.Size;

                        if (!float.IsNaN(storage.Usage))
                        {
                            dataStoreUsage += storage.Usage;
                        }
                        NumDiffCloneTemplates += storage.NumDiffCloneTemplates;
                        NumFullCloneTemplates += storage.NumFullCloneTemplates;
                        NumDiskCloneTemplates += storage.NumDiskCloneTemplates;
                        NumHWProfileCloneTemplates += storage.NumHWProfileCloneTemplates;
                        VMCount += storage.VMCount;
                        runningVMCount += storage.RunningVMCount;
                        NumTotalTemplates += storage.NumTotalTemplates;
                    }
                }

                info.Add(csvType_RunningVmCount, GetCommonTypeString(runningVMCount));
                info.Add(csvType_NumDiffCloneTemplates, GetCommonTypeString(NumDiffCloneTemplates));
                info.Add(csvType_NumDiskCloneTemplates, GetCommonTypeString(NumDiskCloneTemplates));
                info.Add(csvType_NumFullCloneTemplates, GetCommonTypeString(NumFullCloneTemplates));
                info.Add(csvType_NumHWProfileCloneTemplates, GetCommonTypeString(NumHWProfileCloneTemplates));

                // Per-bucket sizes and usages print as whole numbers, without conversion.
                info.Add(csvType_DataStoreSize, GenerateIntSize(dataStoreSize));
                info.Add(csvType_DataStoreUsage, GenerateFloatSize(dataStoreUsage));
                info.Add(csvType_SystemDiskSize, GenerateIntSize(sysSize));
                info.Add(csvType_SystemDiskUsage, GenerateFloatSize(sysUsage));
                info.Add(csvType_ExtendedDiskSize, GenerateIntSize(extSize));
                info.Add(csvType_ExtendedDiskUsage, GenerateFloatSize(extUsage));
                info.Add(csvType_DiffSize, GenerateIntSize(diffSize));
                info.Add(csvType_DiffUsage, GenerateFloatSize(diffUsage));
                // DiskSize adds the system, extended and differencing sizes. DiskUsage divides
                // their summed usage by 1024 to one place, so usages of 1024 and 512 give "1.5".
                info.Add(csvType_DiskSize, GenerateIntSize(sysSize + extSize + diffSize));
                info.Add(csvType_DiskUsage, GenerateGByteSize(sysUsage + extUsage + diffUsage));
            }
            #endregion

            // Addresses are joined with commas in array order, with no filtering of wildcard
            // addresses.
            if (machineSummary.IPAddresses != null && machineSummary.IPAddresses.Length > 0)
            {
                string ip = "";
                foreach (IPAddress address in machineSummary.IPAddresses)
                {
                    if (ip.Length > 0)
                    {
                        ip += ",";
                    }
                    ip += address.ToString();
                }
                info.Add(csvType_IPAddress, ip);
            }

            return info;
        }

        /// <summary>
        /// シナリオ情報を取得する
        /// </summary>
        /// <param name="softwareDetail"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetSoftwareInfo(SoftwareDetail softwareDetail)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            if (softwareDetail == null)
            {
                return info;
            }

            info.Add(csvType_SoftwareName, GetCommonTypeString(softwareDetail.Name));
            info.Add(csvType_SenarioName, GetCommonTypeString(softwareDetail.ManagedName));
            // The creation time is empty text when there is no scenario image, and local time text
            // otherwise.
            info.Add(csvType_ImageCraeteTime, softwareDetail.ScenarioImage == null ? "" : GetLocalTime(softwareDetail.ScenarioImage.CreateTime));

            info.Add(csvType_SoftwareCost, GetCommonTypeString(softwareDetail.Cost));
            // The type text follows GetScenarioTypeString's bit precedence, not the exact-match
            // table.
            info.Add(csvType_SoftwareType, GetScenarioTypeString(softwareDetail));
            info.Add(csvType_ManagerName, GetCommonTypeString(softwareDetail.ManagerName));
            info.Add(csvType_SoftwareLocation, GetCommonTypeString(softwareDetail.Location));
            info.Add(csvType_Description, GetCommonTypeString(softwareDetail.Description));

            // A scenario with neither image nor machine profile stops after the common columns.
            if (softwareDetail.ScenarioImage == null && softwareDetail.MachineProfile == null)
            {
                return info;
            }

            if (softwareDetail.ScenarioImage != null)
            {
                info.Add(csvType_ImageName, GetCommonTypeString(softwareDetail.ScenarioImage.Name));
                info.Add(csvType_ImageManager, GetCommonTypeString(softwareDetail.ScenarioImage.HostName));
                info.Add(csvType_ImageLocation, GetCommonTypeString(softwareDetail.ScenarioImage.Location));
                info.Add(csvType_ImagePath, GetCommonTypeString(softwareDetail.ScenarioImage.Path));
                // A generation number of zero prints the dash rather than "0".
                info.Add(csvType_ImageGeneration, softwareDetail.ScenarioImage.GenerationNumber == 0 ? Status_Unknown : GetCommonTypeString(softwareDetail.ScenarioImage.GenerationNumber));
                info.Add(csvType_ImageSnapshotName, GetCommonTypeString(softwareDetail.ScenarioImage.SnapshotName));
            }

            if (softwareDetail.MachineProfile == null)
            {
                return info;
            }

            // The profile was checked non-null just above, so these conditions only guard the
            // sub-profiles.
            ComputerSystemProfile systemProfile = softwareDetail.MachineProfile == null ? null : softwareDetail.MachineProfile.ComputerSystemProfile;
            info.Add(csvType_ProfileSourceName, systemProfile == null ? "" : GetCommonTypeString(systemProfile.Name));
            info.Add(csvType_OSName, systemProfile == null ? "" : GetCommonTypeString(systemProfile.OperatingSystem));

            ResourceAllocationBase cpuProfile = softwareDetail.MachineProfile == null ? null : softwareDetail.MachineProfile.CpuProfile;
            info.Add(csvType_CPUCount, cpuProfile == null ? "" : GetCommonTypeString(cpuProfile.VirtualQuantity));
            info.Add(csvType_CPUShare, cpuProfile == null ? "" : GetCommonTypeString(cpuProfile.Weight));
            // A zero CPU limit prints Unlimited; a missing CPU profile leaves these columns as
            // empty text.
            info.Add(csvType_ProfileCPULimit, cpuProfile == null ? "" : GetCPULimitString(cpuProfile.Limit));

            ResourceAllocationBase memProfile = softwareDetail.MachineProfile == null ? null : softwareDetail.MachineProfile.MemoryProfile;
            info.Add(csvType_MemorySize, memProfile == null ? "" : GetCommonTypeString(memProfile.VirtualQuantity));

            // The first system-disk profile supplies disk type and size. Without one, an empty
            // profile stands in, so its default disk type and size are printed.
            StorageProfile storeProfile = GetSyetmDiskType(softwareDetail.MachineProfile.StorageProfiles);
            info.Add(csvType_ProfileDiskType, GetDiskTypeString(storeProfile));
            info.Add(csvType_ProfileDiskSize, GetCommonTypeString(storeProfile.Size));

            return info;
        }

        /// <summary>
        /// Builds the VM-server view of one datastore. Sizes are converted to GB, and the
        /// slash-separated path supplies both the datacenter path and the VM server name.
        /// </summary>
        public static Dictionary<string, string> GetDataStoreInfo(DiskPartition dataStore, string dataStorePath)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            if (dataStore == null)
            {
                return info;
            }

            info.Add(csvType_DataStoreName, GetCommonTypeString(dataStore.Name));
            info.Add(csvType_DataStoreSize, GenerateGByteSize(dataStore.Size));
            info.Add(csvType_DataStoreUsage, GenerateGByteSize(dataStore.Usage));
            info.Add(csvType_DataStoreFree, GenerateGByteSize(dataStore.Size - dataStore.Usage));
            // Utilization is usage times 100 divided by size, rounded. A zero size prints the dash
            // instead of dividing by zero.
            info.Add(csvType_DataStoreUtilization, dataStore.Size == 0 ? Status_Unknown : Math.Round((double)((dataStore.Usage * 100) / dataStore.Size)).ToString());
            // The last slash-separated segment is taken as the VM server name and the rest is
            // rejoined as the datacenter path; "DC1/Cluster/vms01" gives path "DC1/Cluster" and
            // manager "vms01".
            string[] paths = dataStorePath.Split('/');
            List<string> csvPaths = new List<string>(paths);
            string showMgr = "";
            if (paths.Length > 0)
            {
                showMgr = paths[paths.Length - 1];
            }

            csvPaths.Remove(showMgr);
            info.Add(csvType_DataStorePath, GetCommonTypeString(string.Join("/", csvPaths.ToArray())));
            info.Add(csvType_VmsManagerName, showMgr);

            return info;
        }


        /// <summary>
        /// ストレージ情報一覧
        /// </summary>
        /// <param name="format"></param>
        /// <param name="showMode"></param>
        /// <param name="storageProfileList"></param>
        public static void ShowStorageList(string[] format, string showMode, 
                                            Dictionary<string, List<StorageProfile>> storageProfileList)
        {

            // The columns come from the Storage mode of the DiskPartition element, unless a user
            // format overrides them.
            List<string> modeList = new List<string>();
            modeList.Add(csvMode_Storage);

            List<string> csvColumns = GetFormatHeader(format, ElementType.DiskPartition, modeList);
            Dictionary<string, List<StorageProfile>> datastoreList = new Dictionary<string, List<StorageProfile>>();
            Dictionary<string, List<StorageProfile>> lunList = new Dictionary<string, List<StorageProfile>>();

            string titleDatastore = "Datastore";
            string titleLun = "Unused LUN";
            #region 情報出力

            // Any non-empty mode, including the key/value layout, prints the "#" header line.
            if (!string.IsNullOrEmpty(showMode))
            {
                ShowFormatHeader(csvColumns);
            }

            // Each key of the input map gets its own datastore list and LUN list; profiles whose
            // type is neither Datastore nor Ld are dropped.
            foreach (KeyValuePair<string, List<StorageProfile>> item in storageProfileList)
            {
                datastoreList[item.Key] = new List<StorageProfile>();
                lunList[item.Key] = new List<StorageProfile>();

                foreach (StorageProfile profile in item.Value)
                {
                    if (profile.Type == StorageType.Datastore)
                    {
                        datastoreList[item.Key].Add(profile);
                    }
                    if (profile.Type == StorageType.Ld)
                    {
                        lunList[item.Key].Add(profile);
                    }
                }
            }


            foreach (KeyValuePair<string, List<StorageProfile>> vmsItem in datastoreList)
            {
                // The VM server name is printed only when there is more than one group.
                if (datastoreList.Count > 1)
                {
                    Console.WriteLine("VMS Name {0}", vmsItem.Key);
                }

                // Sorting by IndexId reorders the lists built above, not the caller's lists.
                vmsItem.Value.Sort(delegate(StorageProfile comp1, StorageProfile comp2)
                {
                    return comp1.IndexId.CompareTo(comp2.IndexId);
                });

                int index = 1;
                // Numbering restarts at 1 for each group, for example Datastore-01, with the
                // padding sized to that group's count.
                string ShowNo = GetShowLengthFormat(vmsItem.Value.Count);

				foreach (StorageProfile profile in vmsItem.Value)
                {
                    Dictionary<string, string> info = GetStorageInfo(profile);
                    string showTitle = titleDatastore + "-" + string.Format(ShowNo, index);
                    ShowData(showMode, info, csvColumns, showTitle);

					index++;
				}

				// LUN numbering also restarts at 1. Only the LUN list with the same key as the
				// current group is printed, under Unused LUN titles.
				index = 1;
                foreach (KeyValuePair<string, List<StorageProfile>> lunItem in lunList)
                {
                    if (lunItem.Key != vmsItem.Key)
                    {
                        continue;
                    }
					string ShowNoLun = GetShowLengthFormat(lunItem.Value.Count);

					lunItem.Value.Sort(delegate(StorageProfile comp1, StorageProfile comp2)
					{
						return comp1.IndexId.CompareTo(comp2.IndexId);
					});

					foreach (StorageProfile profile in lunItem.Value)
					{
						Dictionary<string, string> lunInfo = GetStorageInfo(profile);
						string showLunTitle = titleLun + "-" + string.Format(ShowNoLun, index);
						ShowData(showMode, lunInfo, csvColumns, showLunTitle);

						index++;
					}
                }
            }

            Console.WriteLine();
            #endregion
        }

        /// <summary>
        /// Builds the storage-side datastore or LUN row. Every text column shows the dash when
        /// empty, and the size is converted to GB with one decimal.
        /// </summary>
        public static Dictionary<string, string> GetStorageInfo(StorageProfile storage)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (storage == null)
            {
                return info;
            }
            info.Add(csvType_DataStoreName, ReplaceEmptyString(GetCommonTypeString(storage.Name), "-"));
            info.Add(csvType_DataStoreIndex, ReplaceEmptyString(GetCommonTypeString(storage.IndexId), "-"));
            info.Add(csvType_DataStorePathId, ReplaceEmptyString(GetCommonTypeString(storage.DevicePath), "-"));
            info.Add(csvType_DataStoreUniqueId, ReplaceEmptyString(GetCommonTypeString(storage.UniqueId), "-"));
            info.Add(csvType_DataStoreWWPN, ReplaceEmptyString(GetCommonTypeString(storage.Address), "-"));  //WWPN
            info.Add(csvType_DataStoreWWNN, ReplaceEmptyString(GetCommonTypeString(storage.ExtendedAddress), "-")); //WWNN
            info.Add(csvType_DataStoreRemoteHost, ReplaceEmptyString(GetCommonTypeString(storage.RemoteHostName), "-"));
            info.Add(csvType_DataStoreMountPoint, ReplaceEmptyString(GetCommonTypeString(storage.MountPoint), "-"));
            info.Add(csvType_DStoreSize, GenerateGByteSize(storage.Size));

            return info;
        }

        /// <summary>
        /// Builds a storage pool row. Capacity, thin-pool sizes, array identity and optional IOPS
        /// settings come from the profile and its ExtendedParameters.
        /// </summary>
        public static Dictionary<string, string> GetStorageProfileInfo(StorageProfile storageProfile, Dictionary<string, object> option)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (storageProfile == null)
            {
                return info;
            }
            info.Add(csvType_StorageProfileName, ReplaceEmptyString(GetCommonTypeString(storageProfile.Name), "-"));
            info.Add(csvType_StorageProfilePoolId, GetCommonTypeString(storageProfile.PoolId));

            // A thin pool reporting size zero shows dashes for capacity and free space instead of
            // 0.
            if (storageProfile.PoolType == StoragePoolType.Thin && storageProfile.Size == 0)
            {
                info.Add(csvType_StorageProfileCapacity, "-");
                info.Add(csvType_StorageProfileFree, "-");
            }
            else
            {
                info.Add(csvType_StorageProfileCapacity, GenerateGByteSize(storageProfile.Size));
                // Free space is size minus usage, so size 2048 and usage 512 give "1.5".
                info.Add(csvType_StorageProfileFree, GenerateGByteSize(storageProfile.Size - storageProfile.Usage));
            }

            if (storageProfile.PoolType == StoragePoolType.Thin)
            {
                // Inside this branch the pool is thin, so the zero-to-empty flag evaluates false
                // and a zero size prints "0". Non-thin pools get empty physical and consumed
                // columns.
                info.Add(csvType_ThinPoolPhysicalSize, GenerateGByteSizeAndZeroToEmtyp(storageProfile.PhysicalSize, !(storageProfile.PoolType == StoragePoolType.Thin)));
                info.Add(csvType_ThinPoolConsumedSize, GenerateGByteSizeAndZeroToEmtyp(storageProfile.ConsumedSize, !(storageProfile.PoolType == StoragePoolType.Thin)));
            }
            else
            {
                info.Add(csvType_ThinPoolPhysicalSize, "");
                info.Add(csvType_ThinPoolConsumedSize, "");
            }
            // When DiskArrayName exists, SerialNumber is read from the same parameters without a
            // check, so both keys must be present together.
            if (storageProfile.ExtendedParameters.ContainsKey("DiskArrayName"))
            {
                info.Add(csvType_DiskArrayName, storageProfile.ExtendedParameters["DiskArrayName"]);
                info.Add(csvType_SerialNumber, storageProfile.ExtendedParameters["SerialNumber"]);
            }

            // IOPS columns are produced only when the option map has an IOPS key; its value is
            // ignored. Each missing parameter prints the dash.
            if (option != null && option.ContainsKey("IOPS"))
            {
                info.Add(csvType_PoolIOPSGuide, storageProfile.ExtendedParameters.ContainsKey("IOPSGuide") ? storageProfile.ExtendedParameters["IOPSGuide"] : "-");
                info.Add(csvType_PoolIOPSLimitControlMode, storageProfile.ExtendedParameters.ContainsKey("LimitEnable") ? storageProfile.ExtendedParameters["LimitEnable"] : "-");
                info.Add(csvType_PoolIOPSReservationControlMode, storageProfile.ExtendedParameters.ContainsKey("ReservationEnable") ? storageProfile.ExtendedParameters["ReservationEnable"] : "-");
                info.Add(csvType_PoolIOPSTotalLimit, storageProfile.ExtendedParameters.ContainsKey("TotalLimit") ? storageProfile.ExtendedParameters["TotalLimit"] : "-");
                info.Add(csvType_PoolIOPSTotalReservation, storageProfile.ExtendedParameters.ContainsKey("TotalReservation") ? storageProfile.ExtendedParameters["TotalReservation"] : "-");
                info.Add(csvType_PoolIOPSReservationControlThreshold, storageProfile.ExtendedParameters.ContainsKey("ReservationControlThreshold") ? storageProfile.ExtendedParameters["ReservationControlThreshold"] : "-");
                info.Add(csvType_PoolIOPSReservationControlStatus, storageProfile.ExtendedParameters.ContainsKey("ReservationControlStatus") ? storageProfile.ExtendedParameters["ReservationControlStatus"] : "-");
                info.Add(csvType_PoolIOPSDefaultLimitOfLD, storageProfile.ExtendedParameters.ContainsKey("LimitDefault") ? storageProfile.ExtendedParameters["LimitDefault"] : "-");
                info.Add(csvType_PoolIOPSDefaultReservationOfLD, storageProfile.ExtendedParameters.ContainsKey("ReservationDefault") ? storageProfile.ExtendedParameters["ReservationDefault"] : "-");
            }

            // Pool type and tag pass through GetCommonTypeString, so an Unknown or None text
            // becomes the dash.
            info.Add(csvType_PoolType, GetCommonTypeString(storageProfile.PoolType));
            info.Add(csvType_Tag, GetCommonTypeString(storageProfile.Tag));

            return info;
        }

        /// <summary>
        /// Builds a disk volume row with size, type, format, identifiers and, on request, IOPS
        /// settings.
        /// </summary>
        public static Dictionary<string, string> GetDiskVolumeProfileInfo(StorageProfile diskVolumeProfile, Dictionary<string, object> option)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (diskVolumeProfile == null)
            {
                return info;
            }
            info.Add(csvType_DiskVolumeName, GetCommonTypeString(diskVolumeProfile.Name));
            info.Add(csvType_DiskVolumeNumber, GetCommonTypeString(diskVolumeProfile.Number));
            info.Add(csvType_DiskVolumeSize, GenerateGByteSize(diskVolumeProfile.Size));
            info.Add(csvType_DiskVolumeType, GetDiskTypeString(diskVolumeProfile));
            info.Add(csvType_DiskVolumeFormat, GetStorageFormat(diskVolumeProfile));
            info.Add(csvType_DiskVolumeUniqueId, GetCommonTypeString(diskVolumeProfile.UniqueId));
            // The consumed size is blanked for zero only when the volume is not thin, so a thin
            // volume with nothing consumed shows "0" and a thick one shows empty text.
            info.Add(csvType_ThinDiskConsumedSize, GenerateGByteSizeAndZeroToEmtyp(diskVolumeProfile.ConsumedSize, !IsThinDiskVolume(diskVolumeProfile)));
            // A missing extended unique id prints as empty text through GetCommonTypeString.
            info.Add(csvType_DiskVolumeExtendedUniqueId, GetCommonTypeString(diskVolumeProfile.ExtendedParameters.ContainsKey(csvType_DiskVolumeExtendedUniqueId) ? diskVolumeProfile.ExtendedParameters[csvType_DiskVolumeExtendedUniqueId] : ""));

            if (option != null && option.ContainsKey("IOPS"))
            {
                // IOPS columns: with no LimitReport parameter all three show dashes; the text N/A
                // shows N/A in all three; otherwise a limit or reservation of zero prints "none",
                // and the report text is copied as it is.
                if (!diskVolumeProfile.ExtendedParameters.ContainsKey("LimitReport"))
                {
                    info.Add(csvType_VolumeIOPSLimit, "-");
                    info.Add(csvType_VolumeIOPSReservation, "-");
                    info.Add(csvType_VolumeIOPSLimitControlReport, "-");
                }
                else if (diskVolumeProfile.ExtendedParameters["LimitReport"] == "N/A")
                {
                    info.Add(csvType_VolumeIOPSLimit, "N/A");
                    info.Add(csvType_VolumeIOPSReservation, "N/A");
                    info.Add(csvType_VolumeIOPSLimitControlReport, "N/A");
                }
                else
                {
                    info.Add(csvType_VolumeIOPSLimit, diskVolumeProfile.Limit == 0 ? "none" : diskVolumeProfile.Limit.ToString());
                    info.Add(csvType_VolumeIOPSReservation, diskVolumeProfile.Reservation == 0 ? "none" : diskVolumeProfile.Reservation.ToString());
                    info.Add(csvType_VolumeIOPSLimitControlReport, diskVolumeProfile.ExtendedParameters["LimitReport"]);
                }
            }

            return info;
        }

        /// <summary>
        /// ボリューム一覧でThinDiskかどうか判定する
        /// </summary>
        /// <param name="diskVolumeProfile"></param>
        /// <returns>true：ThinDisk、false：非ThinDisk</returns>
        /// <remarks>
        /// ・後勝ちで設定されるディスク種別の判定をする必要があるため、
        /// 　シストレ一覧で表示しているThinDiskかどうかの判定を流用することは難しい
        ///   よって表示に必要なパラメータを判定するメソッドとして作り直す
        /// </remarks>
        public static bool IsThinDiskVolume(StorageProfile diskVolumeProfile)
        {
            // Examples: a volume typed Thin is thin in any pool; a volume with neither Thin nor
            // Thick in a Thin pool is thin; a Thick volume in a Thin pool is not.
            bool isThin = false;
            // ThinDisk場合
            // ディスク種別がThin
            // 又は ※【簡易判定OR】以下２条件を満たす場合
            // ディスク種別がThick以外
            // 【簡易判定】プールタイプがThinならThinDiskとみなす簡易判定で判定
            if ((diskVolumeProfile.DiskType & DiskType.Thin) == DiskType.Thin)
            {
                isThin = true;
            }
            else if ((diskVolumeProfile.DiskType & DiskType.Thick) != DiskType.Thick
            && diskVolumeProfile.PoolType == StoragePoolType.Thin)
            {
                isThin = true;
            }

            return isThin;
        }

        /// <summary>
        /// No null check. CreateTime is converted to local time and printed with the current
        /// culture's general date and long time pattern, and Current is printed as True or False.
        /// </summary>
        public static Dictionary<string, string> GetSnapshotProfileInfo(Snapshot snapshotProfile)
        {
            Dictionary<string, string> info = new Dictionary<string, string>() {  
                { csvType_SnapshotName, snapshotProfile.Name },
                { csvType_SnapshotCreateDate, snapshotProfile.CreateTime.ToLocalTime().ToString("G") },
                { csvType_SnapshotPath, snapshotProfile.Path },
                { csvType_SnapshotCurrent, snapshotProfile.Current.ToString() }
            };

            return info;
        }

        /// <summary>
        /// Name, number and tag of a volume; each passes through GetCommonTypeString.
        /// </summary>
        public static Dictionary<string, string> GetDiskVolumeInfo(DiskVolume diskVolume)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (diskVolume == null)
            {
                return info;
            }
            info.Add(csvType_DiskVolumeName, GetCommonTypeString(diskVolume.Name));
            info.Add(csvType_DiskVolumeNumber, GetCommonTypeString(diskVolume.Number));
            info.Add(csvType_Tag, GetCommonTypeString(diskVolume.Tag));

            return info;
        }

        /// <summary>
        /// One row per private VLAN, each carrying the device name.
        /// </summary>
        public static Dictionary<string, string>[] GetPrivateVlanInfo(string networkDeviceName, PrivateVlan[] privateVlans)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

            foreach (PrivateVlan vlan in privateVlans)
            {
                Dictionary<string, string> info = new Dictionary<string, string>();

                info[csvType_NetworkDeviceName] = networkDeviceName;
                info[csvType_PrimaryId] = vlan.PrimaryId.ToString();
                info[csvType_SecondaryId] = vlan.SecondaryId.ToString();
                info[csvType_PrivateType] = vlan.PrivateType.ToString();

                ret.Add(info);
            }


            // Rows are ordered by the PrimaryId text, compared as strings rather than numbers, and
            // then by type rank: Promiscuous 0, Community 1, any other type 2.
            ret.Sort(delegate(Dictionary<string,string> item1,Dictionary<string,string> item2)
            {
                int value=string.Compare(item1[csvType_PrimaryId],item2[csvType_PrimaryId]);
                            
                            if(value!=0){
                                return value;
                            }

                            int type1=item1[csvType_PrivateType]==PrivateVlanType.Promiscuous.ToString()?0:item1[csvType_PrivateType]==PrivateVlanType.Community.ToString()?1:2;
                            int type2 = item2[csvType_PrivateType] == PrivateVlanType.Promiscuous.ToString() ? 0 : item2[csvType_PrivateType] == PrivateVlanType.Community.ToString() ? 1 : 2;

                            value=type1-type2;

                            return value;
            });

            return ret.ToArray();
        }

        /// <summary>
        /// One row per port group of a device, ordered by port group name.
        /// </summary>
        public static Dictionary<string, string>[] GetVlanInfo(string networkDeviceName,DeviceVlan[] vlans)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

            foreach (DeviceVlan value in vlans)
            {
                Dictionary<string, string> info = new Dictionary<string, string>();

                info[csvType_NetworkDeviceName] = networkDeviceName;
                info[csvType_PortGroupName] = value.Name;
                // The Unknown bit is masked off, any leftover "Unknown" text and the commas are
                // removed, and the result is trimmed, so a combined flag value prints its names
                // separated by spaces.
                info[csvType_NetworkType] = (value.PortGroupType & ~NetworkType.Unknown).ToString().Replace("Unknown", "").Replace(",","").Trim();
                info[csvType_VlanType] = value.Type.ToString();
                // The primary id is shown only for Vlan and Private types, the secondary id only
                // for Private; otherwise the dash.
                info[csvType_VlanPrimaryId] = value.Type == VlanType.Vlan || value.Type == VlanType.Private ? value.VlanId.ToString() : "-";
                info[csvType_SecondaryId] = value.Type == VlanType.Private ? value.SecondaryId.ToString() : "-";

                ret.Add(info);
            }


            ret.Sort(delegate(Dictionary<string, string> item1, Dictionary<string, string> item2)
            {
                return string.Compare(item1[csvType_PortGroupName], item2[csvType_PortGroupName]);
            });
            return ret.ToArray();
        }

        /// <summary>
        /// One band control row per traffic shaping policy of a port group.
        /// </summary>
        public static Dictionary<string, string>[] GetTrafficShapingPolicyInfo(string networkDeviceName, DeviceVlan vlan, TrafficShapingPolicy[] traffics)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

            foreach (TrafficShapingPolicy traffic in traffics)
            {
                Dictionary<string, string> info = new Dictionary<string, string>();

                info[csvType_NetworkDeviceName] = networkDeviceName;
                info[csvType_PortGroupName] = vlan.Name;
                // The type name is lowercased, spaces are removed and commas become slashes, so
                // text such as "In, Out" becomes "in/out".
                info[csvType_BandcontrolType] = traffic.Type.ToString().ToLower().Replace(" ", "").Replace(",","/");
                // Bandwidths are divided by 1000 with truncation, so 1500000 gives "1500".
                info[csvType_AverageBandWidth] = GenerateKBitSize(traffic.AverageBandwidth);
                info[csvType_PeakBandWidth] = GenerateKBitSize(traffic.PeakBandwidth);
                info[csvType_BurstSize] = GenerateKByteSize(traffic.BurstSize);

                ret.Add(info);
            }

            return ret.ToArray();
        }

        /// <summary>
        /// No null checks. Fields are copied as they are, with the resource pool type printed by
        /// its enum name.
        /// </summary>
        public static Dictionary<string, string> GetNetworkInfo(Network network)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_NetworkName] = network.Name;
            info[csvType_ResourcePoolType] = network.ResourcePoolType.ToString();
            info[csvType_TenantId] = network.TenantId;
            info[csvType_Description] = network.Description;
            return info;
        }

        /// <summary>
        /// VLAN definition row; types are printed by their enum names.
        /// </summary>
        public static Dictionary<string, string> GetVlanDefinitionInfo(VlanDefinition vlanDef)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_VlanName] = vlanDef.Name;
            info[csvType_VlanType] = vlanDef.Type.ToString();
            info[csvType_VlanPrimaryId] = vlanDef.PrimaryId.ToString();
            info[csvType_SecondaryId] = vlanDef.SecondaryId.ToString();
            info[csvType_NetworkDeviceName] = vlanDef.SwitchName;
            info[csvType_NetworkDeviceType] = vlanDef.SwitchType.ToString();

            return info;
        }

        /// <summary>
        /// IP range row; any unset address prints as empty text.
        /// </summary>
        public static Dictionary<string, string> GetIpRangeInfo(IpAddressRange ipRange)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_IpRangeName] = ipRange.Name;
            info[csvType_IpRangeType] = GetRangeTypeString(ipRange.Type);
            info[csvType_StartAddress] = ipRange.StartAddress == null ? "" : ipRange.StartAddress.ToString();
            info[csvType_EndAddress] = ipRange.EndAddress == null ? "" : ipRange.EndAddress.ToString();
            info[csvType_PublicStartAddress] = ipRange.PublicStartAddress == null ? "" : ipRange.PublicStartAddress.ToString();
            info[csvType_PublicEndAddress] = ipRange.PublicEndAddress == null ? "" : ipRange.PublicEndAddress.ToString();

            return info;
        }

        private static string GetRangeTypeString(IpAddressRangeType type)
        {
            // Monitoring is tested first, so a range that is both monitored and enabled reads
            // Manage.
            if ((type & IpAddressRangeType.Monitoring) == IpAddressRangeType.Monitoring)
            {
                return ipRangeType_Manage;
            }
            else if ((type & IpAddressRangeType.Enable) == IpAddressRangeType.Enable)
            {
                return ipRangeType_Assign;
            }
            return ipRangeType_Exclude;
        }

        /// <summary>
        /// Bridge name, mapping mode by its enum name, and VLAN id.
        /// </summary>
        public static Dictionary<string, string> GetVirtualBridgeInfo(VirtualBridgeDefinition vbr)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_BridgeName] = vbr.Name;
            info[csvType_MappingType] = vbr.MappingMode.ToString();
            info[csvType_VlanId] = vbr.VlanId.ToString();

            return info;
        }

        public static Dictionary<string, string> GetVirtualTenantNetworkInfo(VirtualTenantNetworkInfo vtnInfo)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_VirtualTenantNetwork] = vtnInfo.VirtualTenantNetwork.Name;
            string value = string.Empty;
            // VLAN ids of all bridges are concatenated, each followed by a comma that TrimEnd then
            // removes at the end; bridges with VLANs 10 and 20, 30 give "10,20,30".
            foreach (VirtualBridgeInfo bridge in vtnInfo.VirtualBridgeList)
            {
                new List<DeviceVlan>(bridge.VlanList).ForEach(vlan => { value += vlan.VlanId.ToString() + ","; });
            }
            info[csvType_VlanId] = value.TrimEnd(',');
            // The destination column shows the host name of the destination manager.
            info[csvType_Destination] = vtnInfo.VirtualTenantNetwork.DestinationManager.HostName;

            return info;
        }

        public static Dictionary<string, string> GetVirtualBridgeInfo(VirtualBridgeInfo bridgeInfo)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_BridgeName] = bridgeInfo.Bridge.Name;
            string value = string.Empty;
            // VLAN ids are joined the same way as in the tenant network row.
            new List<DeviceVlan>(bridgeInfo.VlanList).ForEach(vlan => { value += vlan.VlanId.ToString() + ","; });
            info[csvType_VlanId] = value.TrimEnd(',');

            // Each interface adds a numbered key such as Interface-1 or Interface-2. These keys
            // are not in the fixed header lists, so a caller must add them to the header for them
            // to print.
            int cnt = 1;
            foreach (DevicePort port in bridgeInfo.InterfaceList)
            {
                string header = csvType_Interface + "-" + cnt.ToString();
                info[header] = port.Name;
                cnt++;
            }
            return info;
        }

        public static Dictionary<string, string> GetVirtualRouterInfo(VirtualRouterInfo routerInfo)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_RouterName] = routerInfo.Router.Name;

            // Interface keys are numbered from 1.
            int cnt = 1;
            foreach (DevicePort port in routerInfo.InterfaceList)
            {
                string header = csvType_Interface + "-" + cnt.ToString();
                info[header] = port.Name;

                cnt++;
            }

            // The counter restarts at 1 for routes, giving keys such as Routing-1 with text like
            // "Destination:a, Gateway:b".
            cnt = 1;
            foreach (DeviceRouting route in routerInfo.RoutingList)
            {
                string header = csvType_Routing + "-" + cnt.ToString();
                info[header] = string.Format("Destination:{0}, Gateway:{1}", route.DestinationAddress, route.RoutingGateway);
                cnt++;
            }

            return info;
        }

        public static Dictionary<string, string> GetVirtualExternalInfo(VirtualExternalInfo externalInfo)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_ExternalName] = externalInfo.VirtualNode.Name;
            // The VlanId key exists only when the node has a VLAN; otherwise it prints as empty
            // text.
            if (externalInfo.Vlan != null)
            {
                info[csvType_VlanId] = externalInfo.Vlan.VlanId.ToString();
            }

            int cnt = 1;
            foreach (DevicePort port in externalInfo.InterfaceList)
            {
                string header = csvType_Interface + "-" + cnt.ToString();
                info[header] = port.Name;

                cnt++;
            }

            return info;
        }

        public static Dictionary<string, string> GetVirtualNetworkScope(VirtualNetworkScope scope)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info[csvType_Name] = scope.Name;
            info[csvType_Description] = scope.Description;
            string getValue = string.Empty;
            // Datacenter names are joined with commas, and the trailing comma is removed.
            foreach (PhysicalGroup group in scope.DatacenterList)
            {
                getValue = getValue + group.Name + ",";
            }
            info[csvType_Datacenter] = getValue.TrimEnd(',');
            return info;
        }

        public static Dictionary<string, string> GetOverlayVlanSetting(OverlayVlanSetting vxlan)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            // Extend id and multicast address are printed through ToString.
            info[csvType_Name] = vxlan.Name;
            info[csvType_Description] = vxlan.Description;
            info[csvType_ExtendId] = vxlan.ExtendId.ToString();
            info[csvType_MulticastAddress] = vxlan.MulticastAddress.ToString();

            return info;
        }

        /// <summary>
        /// Builds the full set of load balancer group values. Which of them are shown in key/value
        /// mode is decided by GetVerticalHeader.
        /// </summary>
        public static Dictionary<string, string> GetLoadBalancerGroupInfo(NetworkDevice lb, LoadBalancerGroup lbGroup)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();

            info[csvType_LbName] = lb.Name;
            info[csvType_LbGroupName] = lbGroup.Name;
            // Unset addresses and URL print as empty text throughout this row.
            info[csvType_VirtualIp] = lbGroup.VirtualIpAddress == null ? string.Empty : lbGroup.VirtualIpAddress.ToString();
            info[csvType_VirtualPort] = lbGroup.VirtualPort.ToString();
            info[csvType_LoadBalanceType] = lbGroup.LoadBalanceType.ToString();
            info[csvType_Session] = lbGroup.SessionType.ToString();
            info[csvType_Cookie] = lbGroup.Cookie;
            // ForwardType is filled only for LinuxVirtualServer or InterSecVmlb devices; other
            // devices get empty text.
            info[csvType_ForwardType] = ((lb.FunctionType & FunctionType.LinuxVirtualServer) == FunctionType.LinuxVirtualServer
                                || (lb.FunctionType & FunctionType.InterSecVmlb) == FunctionType.InterSecVmlb) ? lbGroup.ForwardType.ToString() : string.Empty;
            info[csvType_PersistentTime] = lbGroup.PersistentTime.ToString();
            info[csvType_CookiePersistentTime] = lbGroup.CookiePersistentTime.ToString();
            info[csvType_MaxConnectionCount] = lbGroup.MaxConnectionCount.ToString();
            info[csvType_RangeNetMask] = lbGroup.RangeNetMask == null ? string.Empty : lbGroup.RangeNetMask.ToString();
            info[csvType_VirtualProtocol] = lbGroup.VirtualProtocol.ToString();
            info[csvType_RealServerIp] = lbGroup.Segment == null ? string.Empty : lbGroup.Segment.ToString();
            info[csvType_NetMask] = lbGroup.NetMask == null ? string.Empty : lbGroup.NetMask.ToString();
            info[csvType_RealServerPort] = lbGroup.DefaultRealServerPort.ToString();
            info[csvType_Weight] = lbGroup.DefaultRealServerCapacity.ToString();
            info[csvType_ClientIpFrom] = lbGroup.ClientIpAddressFrom == null ? string.Empty : lbGroup.ClientIpAddressFrom.ToString();
            info[csvType_ClientIpTo] = lbGroup.ClientIpAddressTo == null ? string.Empty : lbGroup.ClientIpAddressTo.ToString();
            info[csvType_Url] = lbGroup.ClientUrl == null ? string.Empty : lbGroup.ClientUrl.ToString();
            info[csvType_ClientType] = lbGroup.ClientContentType.ToString();

            return info;
        }

        /// <summary>
        /// Builds the key order for a load balancer group's key/value block. Real-server details
        /// are gathered in a second list and appended at the end.
        /// </summary>
        public static List<string> GetVerticalHeader(NetworkDevice lb, LoadBalancerGroup lbGroup)
        {
            List<string> ret = new List<string>();
            List<string> details = new List<string>();
            ret.Add(csvType_LbName);
            ret.Add(csvType_LbGroupName);
            ret.Add(csvType_VirtualIp);
            ret.Add(csvType_VirtualPort);
            ret.Add(csvType_LoadBalanceType);
            ret.Add(csvType_Session); 
           
            details.Add(csvType_RealServerIp);
            details.Add(csvType_NetMask);

            // InterSecVmlb is checked before LinuxVirtualServer, so a device with both bits
            // follows these rules.
            if ((lb.FunctionType & FunctionType.InterSecVmlb) == FunctionType.InterSecVmlb)
            {
                ret.Add(csvType_ForwardType);
                // Persistence time is shown for any session type except NoSetting; the cookie time
                // only for cookie sessions.
                if (lbGroup.SessionType != SessionType.NoSetting)
                {
                    ret.Add(csvType_PersistentTime);
                }
                if (lbGroup.SessionType == SessionType.Cookie)
                {
                    ret.Add(csvType_CookiePersistentTime);
                }
                // MaxConnectionCount and RealServerPort appear only when above zero.
                if (lbGroup.MaxConnectionCount > 0)
                {
                    ret.Add(csvType_MaxConnectionCount);
                }
                ret.Add(csvType_VirtualProtocol);
                if (lbGroup.DefaultRealServerPort > 0)
                {
                    details.Add(csvType_RealServerPort);
                }
                if (lbGroup.LoadBalanceType == LoadBalanceType.Weight)
                {
                    details.Add(csvType_Weight);
                }
                if (lbGroup.SessionType == SessionType.RangeIp)
                {
                    details.Add(csvType_ClientIpFrom);
                    details.Add(csvType_ClientIpTo);
                }
                if (lbGroup.SessionType == SessionType.Url)
                {
                    details.Add(csvType_Url);
                }
                if (lbGroup.SessionType == SessionType.ClientType)
                {
                    details.Add(csvType_ClientType);
                }
            }
            else if ((lb.FunctionType & FunctionType.LinuxVirtualServer) == FunctionType.LinuxVirtualServer)
            {
                // For an LVS group with RangeIp session, Nat forwarding and Weight balancing, the
                // keys after Session are ForwardType, RangeNetMask, PersistentTime and
                // VirtualProtocol, followed by RealServerIPAddress, NetMask, RealServerPort and
                // Weight.
                ret.Add(csvType_ForwardType);
                if (lbGroup.SessionType == SessionType.RangeIp)
                {
                    ret.Add(csvType_RangeNetMask);
                }
                if (lbGroup.SessionType != SessionType.NoSetting)
                {
                    ret.Add(csvType_PersistentTime);
                }
                ret.Add(csvType_VirtualProtocol);
                if (lbGroup.ForwardType == ForwardType.Nat)
                {
                    details.Add(csvType_RealServerPort);
                }
                if (lbGroup.LoadBalanceType == LoadBalanceType.Weight)
                {
                    details.Add(csvType_Weight);
                }
            }
            else
            {
                // Other devices show the cookie only for cookie sessions, and always list the real
                // server port.
                if (lbGroup.SessionType == SessionType.Cookie)
                {
                    ret.Add(csvType_Cookie);
                }
                ret.Add(csvType_VirtualProtocol);
                details.Add(csvType_RealServerPort);
                if (lbGroup.LoadBalanceType == LoadBalanceType.Weight)
                {
                    details.Add(csvType_Weight);
                }
            }

            // Details go last, so real-server keys follow the group keys in the block.
            ret.AddRange(details);
            return ret;
        }

        public static Dictionary<string, string> GetFirewallSettingInfo(FirewallSetting setting)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            info[csvType_FirewallName] = setting.FirewallName;
            // The NAT flag prints as ON or OFF in capitals.
            info[csvType_NatOption] = setting.AddressTranslationFlag ? "ON" : "OFF";

            return info;
        }

        public static Dictionary<string, string> GetFirewallProfileInfo(FirewallProfile profile)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            // Order is present only for numbered profiles; otherwise that key is absent and prints
            // as empty text.
            if (profile.Number > 0)
            {
                info[csvType_FilteringOrder] = profile.Number.ToString();
            }
            info[csvType_FirewallProfileName] = profile.Name;
            info[csvType_Description] = profile.Description;
            return info;
        }

        public static Dictionary<string, string> GetPacketFilteringProfileInfo(PacketFilteringProfile profile)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (profile.Number > 0)
            {
                info[csvType_FilteringOrder] = profile.Number.ToString();
            }
            info[csvType_FilteringProtocol] = profile.Protocol.ToString();
            info[csvType_SourceIPAddress] = profile.SourceIpAddress;
            // A port of zero prints as empty text instead of 0.
            info[csvType_SourcePort] = (profile.SourcePort > 0) ? profile.SourcePort.ToString() : string.Empty;
            info[csvType_DestinationIPAddress] = profile.DestinationIpAddress;
            info[csvType_DestinationPort] = (profile.DestinationPort > 0) ? profile.DestinationPort.ToString() : string.Empty;
            info[csvType_Handling] = profile.Handling.ToString();

            return info;
        }

        public static void ShowNetworkDeviceList(string showMode, ElementType element, string option, Dictionary<string, Dictionary<string, string>[]> networkDeviceList)
        {
            // Device keys are ordered by the SortedDictionary's default string comparer, so
            // devices print in sorted key order whatever the input order.
            SortedDictionary<string, Dictionary<string, string>[]> targetList = new SortedDictionary<string, Dictionary<string, string>[]>(networkDeviceList);

            List<string> csvColumns = null;
            string title = null;

            // The element type picks the columns and section title. DeviceVlan with option
            // "bandcontrol" shows band control columns, and any other option shows port groups.
            // Other element types leave the columns null.
            if (element == ElementType.PrivateVlan)
            {
                csvColumns = new List<string>(privatevlanItemList);
                title = "PrivateVLAN";
            }
            if (element == ElementType.DeviceVlan)
            {
                switch (option)
                {
                    case "bandcontrol":
                        csvColumns = new List<string>(bandcontrolItemList);
                        title = "Network Band Control";
                        break;
                    default:
                        csvColumns = new List<string>(vlanItemList);
                        title = "PortGroup";
                        break;
                }
            }

            if (element == ElementType.OverlayVlanSetting)
            {
                csvColumns = new List<string>(vxlanPortGroupItemList);
                title = "VXLAN";
            }

            string titleMgr = null;
            int titleCnt = 0;
            // The header line is printed once, before all rows.
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(csvColumns);
            }

            foreach (KeyValuePair<string, Dictionary<string, string>[]> item in targetList)
            {
                foreach (Dictionary<string, string> info in item.Value)
                {
                    // Section numbers run across all devices, so two devices with five port groups
                    // in total give PortGroup-1 to PortGroup-5. In CSV mode the title stays null.
                    if (showMode != showMode_CSV)
                    {
                        titleCnt++;
                        titleMgr = title + "-" + titleCnt.ToString();
                    }
                    ShowData(showMode, info, csvColumns, titleMgr);
                }
            }
        }

        public static Dictionary<string, string>[] GetStandardMachineProfileInfo(ElementType elemType, MachineProfile profile)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();
            // One row when any of the three sub-profiles exists, otherwise an empty array. Missing
            // parts show the dash; the profile itself must not be null.
            if (profile.ComputerSystemProfile != null || profile.CpuProfile != null || profile.MemoryProfile != null)
            {
                Dictionary<string, string> info = new Dictionary<string, string>();
                // The profile name is hidden for the Machine element and shown otherwise.
                info[csvType_Name] = (profile.ComputerSystemProfile != null && elemType!= ElementType.Machine) ? profile.ComputerSystemProfile.ProfileName : "-";
                info[csvType_Cost] = profile.ComputerSystemProfile != null ? profile.ComputerSystemProfile.Cost.ToString() : "-";

                info[csvType_CPUCount] = profile.CpuProfile != null ? profile.CpuProfile.VirtualQuantity.ToString() : "-";
                info[csvType_CPUShare] = profile.CpuProfile != null ? profile.CpuProfile.Weight.ToString() : "-";
                info[csvType_CPUReservation] = profile.CpuProfile != null ? profile.CpuProfile.Reservation.ToString() : "-";
                info[csvType_ProfileCPULimit] = profile.CpuProfile != null ? profile.CpuProfile.Limit.ToString() : "-";

                info[csvType_MemorySize] = profile.MemoryProfile != null ? profile.MemoryProfile.VirtualQuantity.ToString() : "-";
                info[csvType_MemoryShare] = profile.MemoryProfile != null ? profile.MemoryProfile.Weight.ToString() : "-";
                info[csvType_Reservation] = profile.MemoryProfile != null ? profile.MemoryProfile.Reservation.ToString() : "-";
                info[csvType_MemoryLimit] = profile.MemoryProfile != null ? profile.MemoryProfile.Limit.ToString() : "-";

                ret.Add(info);
            }
            return ret.ToArray();
        }

        public static Dictionary<string, string>[] GetNetworkMachineProfileInfo(ElementType elmType, MachineProfile profile)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();
            if (profile.NetworkProfiles != null)
            {
                foreach (NetworkProfile network in profile.NetworkProfiles)
                {
                    Dictionary<string, string> info = new Dictionary<string, string>();
                    info[csvType_NetworkNic] = network.IndexId.ToString();
                    // The MAC address is shown only for the Machine element.
                    info[csvType_MacAddress] = elmType == ElementType.Machine ? network.Address : "-";
                    info[csvType_NetworkName] = network.ConnectedDevice;
                    // The type text loses "Unknown," and all spaces, and commas become slashes.
                    info[csvType_NetworkType] = GetCommonTypeString(network.Type).Replace("Unknown,", "").Replace(",","/").Replace(" ","");
                    // The first Out policy supplies the outgoing limits, and the dash stands for
                    // none. TrafficShapingPolicies must not be null.
                    TrafficShapingPolicy outnet = network.TrafficShapingPolicies.FirstOrDefault(t => t.Type == TrafficShapingType.Out);
                    info[csvType_OutNetLimit] = outnet == null ? "-" : GenerateKBitSize(outnet.AverageBandwidth);
                    info[csvType_OutNetBurstLimit] = outnet == null ? "-" : GenerateKBitSize(outnet.PeakBandwidth);
                    info[csvType_OutNetBurstSize] = outnet == null ? "-" : GenerateKByteSize(outnet.BurstSize);
                    
                    TrafficShapingPolicy innet = network.TrafficShapingPolicies.FirstOrDefault(t => t.Type == TrafficShapingType.In);
                    info[csvType_InNetLimit] = innet == null ? "-" : GenerateKBitSize(innet.AverageBandwidth);
                    info[csvType_InNetBurstLimit] = innet == null ? "-" : GenerateKBitSize(innet.PeakBandwidth);
                    info[csvType_InNetBurstSize] = innet == null ? "-" : GenerateKByteSize(innet.BurstSize);

                    ret.Add(info);
                }
            }
            return ret.ToArray();
        }

        public static Dictionary<string, string>[] GetStorageMachineProfileInfo(ElementType elmType, MachineProfile profile,LunSetting[] lunSettings)
        {
            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();
            if (profile.StorageProfiles != null)
            {
                foreach (StorageProfile storage in profile.StorageProfiles)
                {
                    Dictionary<string, string> info = new Dictionary<string, string>();
                    info[csvType_StorageType] = GetCommonTypeString(storage.Type);
                    info[csvType_ProfileDiskType] = GetDiskTypeString(storage);
                    // Disk size: zero shows the dash; a raw disk outside the Machine element shows
                    // its stored size unconverted; a raw disk on a Machine shows the matching LUN
                    // size; any other disk is converted to GB with three decimals, so 10240 gives
                    // "10.000".
                    info[csvType_DiskSize] = (storage.Size == 0) ? "-" : ((storage.DiskType & DiskType.Raw) == DiskType.Raw && elmType != ElementType.Machine) ? storage.Size.ToString()
                                                : ((storage.DiskType & DiskType.Raw) == DiskType.Raw) ? GetTargetLunSize(storage.UniqueId, lunSettings) : GenerateGByteRoundSize(storage.Size, 3);
                    // For raw disks on a Machine, the datastore column shows the matching LUN
                    // name; other raw disks show the dash, and the rest show their location.
                    info[csvType_Datastore] = ((storage.DiskType & DiskType.Raw) == DiskType.Raw && elmType != ElementType.Machine) ? "-" : ((storage.DiskType & DiskType.Raw) == DiskType.Raw) ? GetTargetLun(storage.UniqueId, lunSettings) : storage.Location;
                    // The datastore tag applies to profiles and the disk file to machines; each
                    // shows the dash in the other case.
                    info[csvType_DatastoreTag] = (elmType == ElementType.Machine) ? "-" : storage.Condition;
                    info[csvType_DiskFile] = (elmType != ElementType.Machine) ? "-" : storage.Name;
                    // System disks show dashes for controller and disk number, and an Unknown
                    // controller type shows AutoDetect. Otherwise the controller name in capitals
                    // is followed by its bus number, and the position is the disk number.
                    info[csvType_Controller] = (storage.Type & StorageType.SystemDisk) == StorageType.SystemDisk ? "-" : storage.ControllerType == ControllerType.Unknown ? "AutoDetect" : storage.ControllerType.ToString().ToUpper() + storage.BusNumber.ToString();
                    info[csvType_DiskNo] = (storage.Type & StorageType.SystemDisk) == StorageType.SystemDisk ? "-" : storage.ControllerType == ControllerType.Unknown ? "AutoDetect" : storage.Position.ToString();
                    info[csvType_DevicePath] = storage.Name == null ? "" : storage.Name;
                    info[csvType_DiskShare] = storage.Weight.ToString();
                    info[csvType_DiskReservation] = storage.Reservation.ToString();
                    info[csvType_DiskLimit] = storage.Limit.ToString();
                    ret.Add(info);
                }
            }
            return ret.ToArray();
        }

        private static string GetTargetLun(string UniqueId, LunSetting[] lunSettings)
        {
            string targetLun = string.Empty;
            if (lunSettings == null)
            {
                return targetLun;
            }
            foreach (LunSetting setting in lunSettings)
            {
                // UniqueId is matched ignoring case; the first match's name wins, and no match
                // gives empty text.
                if (setting.UniqueId.Equals(UniqueId, StringComparison.CurrentCultureIgnoreCase))
                {
                    targetLun = setting.Name;
                    break;
                }
            }

            return targetLun;
        }

        private static string GetTargetLunSize(string UniqueId, LunSetting[] lunSettings)
        {
            // The dash covers a null list, a missing match and a zero size. Otherwise the size is
            // given in GB to three decimals, so 2048 gives "2.000".
            string targetStorage = "-";
            if (lunSettings == null)
            {
                return targetStorage;
            }
			int lunSize = 0;
			string size = "";
            foreach (LunSetting setting in lunSettings)
            {
                if (setting.UniqueId.Equals(UniqueId, StringComparison.CurrentCultureIgnoreCase))
                {
                    lunSize = setting.Size;
                    break;
                }
            }

			size = GenerateGByteRoundSize(lunSize, 3);
			//0は"-"表示とする
			if( lunSize == 0 )
			{
				return "-";
			}

			return size;
        }

        /// <summary>
        /// Prints RDM LUNs sorted by name, as CSV rows or as numbered key/value sections.
        /// </summary>
        public static void ShowRdmStorageList(string showMode,List<LunSetting> rdmStorageList)
        {
            
            List<Dictionary<string, string>> resultList = new List<Dictionary<string, string>>();
            foreach (LunSetting setting in rdmStorageList)
            {
                Dictionary<string, string> info = new Dictionary<string, string>();
                info[csvType_DataStoreLunName] = setting.Name;
                info[csvType_DataStoreDiskarrayName] = setting.DiskArrayName;
                info[csvType_DataStoreUniqueId] = setting.UniqueId;
                info[csvType_DStoreSize] = GenerateGByteSize(setting.Size);
				info[csvType_AllocationSize] = GetAllocationSizeString(setting.AllocationUnits);
                // A throwaway profile carries the LUN's disk type so that GetDiskTypeString can be
                // reused.
                StorageProfile profile = new StorageProfile();
                profile.DiskType = setting.DiskType;
                info[csvType_DataStoreDiskType] = GetDiskTypeString(profile);
                info[csvType_DataStoreLunStatus] = setting.LunStatus.ToString();

                resultList.Add(info);
            }

            // Rows are ordered by LUN name through string.Compare under the current culture.
            resultList.Sort(delegate(Dictionary<string, string> item1, Dictionary<string, string> item2)
            {
                int value = string.Compare(item1[csvType_DataStoreLunName], item2[csvType_DataStoreLunName]);
                return value;
            });
            string title = "RDM Storage Information";

            List<string> csvColumns = new List<string>(showRdmStorage);
            string titleMgr = null;
            int titleCnt = 0;
            if (showMode == showMode_CSV)
            {
                ShowFormatHeader(csvColumns);
            }

            foreach (Dictionary<string, string> info in resultList)
            {
                // Key/value sections are numbered from 1 without padding, for example "RDM Storage
                // Information-1".
                if (showMode != showMode_CSV)
                {
                    titleCnt++;
                    titleMgr = title + "-" + titleCnt.ToString();
                }
                ShowData(showMode, info, csvColumns, titleMgr);
            }
        }

        public static void ShowDataStoreList(Guid vmsId, string[] format, string showMode,
                                            DiskPartition partition)
        {

            #region 情報出力
            // An empty mode list selects the VM-server datastore columns, unless a user format
            // overrides them.
            List<string> csvColumns = GetFormatHeader(format, ElementType.DiskPartition, new List<string>());
            string title = "Datastore";
            // Any non-empty mode prints the bracketed Datastore heading and the "#" header line.
            if (!string.IsNullOrEmpty(showMode))
            {
                Console.WriteLine("[{0}]", title);
                ShowFormatHeader(csvColumns);
            }


            List<string> paths = new List<string>();
            // The VM server's view path becomes the datastore path; GetDataStoreInfo takes its
            // last slash segment as the manager name.
            paths.Add(Utility.GetViewPath(ViewType.VirtualView, vmsId));

            // GetShowLengthFormat(1) pads to two digits, so the single section is named
            // Datastore-01.
            string showNoFormat = GetShowLengthFormat(1);
            Dictionary<string, string> info = GetDataStoreInfo(partition, string.Join(",", paths.ToArray()));
            string showNo = title + "-" + string.Format(showNoFormat, 1);
            ShowData(showMode, info, csvColumns, showNo);

            Console.WriteLine();
            #endregion
        }

        /// <summary>
        /// モデル名を取得する
        /// </summary>
        /// <param name="machineDetail"></param>
        /// <returns></returns>
        public static string GetModelName(MachineDetail machineDetail)
        {
            // A Container group, or an empty name, yields empty text, so GetMachineInfo blanks the
            // model columns in those cases.
            if (machineDetail != null &&
                machineDetail.ServerGroupSubType != ServerGroupSubType.Container &&
                !string.IsNullOrEmpty(machineDetail.ServerGroupName))
            {
                return machineDetail.ServerGroupName;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null for no machines. Otherwise it returns a map from machine id to that
        /// machine's first operating-system entry; machines without one are left out.
        /// </summary>
        public static Dictionary<Guid, InstalledSoftware> GetInstalledSoftware(List<Guid> machineIdList)
        {
            if (machineIdList == null || machineIdList.Count == 0)
            {
                return null;
            }

            // OS情報取得
            Dictionary<Guid, InstalledSoftware> ret = new Dictionary<Guid, InstalledSoftware>();
            foreach (KeyValuePair<Guid, InstalledSoftware[]> item in Context.Instance.Proxy.EnumerateInstalledSoftwareByMachineIds(machineIdList.ToArray()))
            {
                foreach (InstalledSoftware software in item.Value)
                {
                    if (software.Type == SoftwareType.OperatingSystem)
                    {
                        ret.Add(item.Key, software);
                        break;
                    }
                }
            }

            return ret;
        }


        public static Dictionary<string, string> GetMachineEventInfo(Machine machine, EventHistory eventHistory)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (machine == null)
            {
                return info;
            }

            // eventHistory must not be null. The type column uses the full machine type text, and
            // the date prints in local time.
            info.Add(csvType_Name, GetCommonTypeString(machine.Name));
            info.Add(csvType_Type, GetMachineTypeString(machine));
            info.Add(csvType_Event, GetCommonTypeString(eventHistory.EventNumber));
            info.Add(csvType_DateTime, GetLocalTime(eventHistory.OccurredDate));
            info.Add(csvType_Message, GetCommonTypeString(eventHistory.Message));

            return info;
        }

        public static Dictionary<string, string>[] GetVxlanAndPortGroupInfo(string scopeName, OverlayVlanSetting[] vxlanList)
        {

            List<Dictionary<string, string>> ret = new List<Dictionary<string, string>>();

            foreach (OverlayVlanSetting vxlan in vxlanList)
            {
                // One row per port group of each VXLAN, carrying scope, VXLAN name and extend id.
                foreach (DeviceVlan vlan in vxlan.PortGroupList)
                {
                    Dictionary<string, string> info = new Dictionary<string, string>();

                    info[csvType_ScopeName] = scopeName;
                    info[csvType_VxlanName] = vxlan.Name;
                    info[csvType_ExtendId] = vxlan.ExtendId.ToString();
                    info[csvType_PortGroupName] = vlan.Name;
                    info[csvType_VlanPrimaryId] = vlan.VlanId.ToString();

                    ret.Add(info);
                }
            }

            // Rows are ordered by ExtendId as text, then by VLAN id as a number. int.Parse
            // succeeds because the ids were written from numbers above.
            ret.Sort(delegate(Dictionary<string, string> item1, Dictionary<string, string> item2)
                        {
                            int value = string.Compare(item1[csvType_ExtendId], item2[csvType_ExtendId]);

                            if (value != 0)
                            {
                                return value;
                            }

                            int int1 = int.Parse(item1[csvType_VlanPrimaryId]);
                            int int2 = int.Parse(item2[csvType_VlanPrimaryId]);

                            value = int1 - int2;

                            return value;
                        });
            return ret.ToArray();
        }

        /// <summary>
        /// IpAddressDefinition情報
        /// </summary>
        /// <param name="ipDef"></param>
        /// <param name="host"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetIpAddressDefinitionInfo(IpAddressDefinition ipDef, ServerDefinition host, MachineDetail machineDetail)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (ipDef == null)
            {
                return info;
            }
            // Group and host columns are added only when their sources are given.
            if (machineDetail != null)
            {
                info[csvType_GroupName] = machineDetail.OwnerGroupName;
            }
            if (host != null)
            {
                info[csvType_HostName] = host.HostName;
            }

            info[csvType_NicNumber] = ipDef.NicNumber.ToString();
            info[csvType_NicIndex] = ipDef.NicIndex.ToString();
            // A null address reads Auto.
            info[csvType_IpAddress] = ipDef.IpAddress == null ? "Auto" : ipDef.IpAddress.ToString();
            // IPv4 shows the net mask; any other version shows the prefix length.
            info[csvType_Mask_PrefixLength] = ipDef.IpVersion == IpVersion.Ipv4 ? ipDef.NetMask.ToString() : ipDef.SubnetPrefixLength.ToString();
            info[csvType_DefaultGateway] = ipDef.Gateway == null ? string.Empty : ipDef.Gateway.ToString();
            // The management IP repeats the address only for monitored definitions, so IpAddress
            // must be set in that case.
            info[csvType_ManagementIPAddress] = ipDef.Monitoring ? ipDef.IpAddress.ToString() : string.Empty;
            return info;
        }

        /// <summary>
        /// LdSettingProperty情報
        /// </summary>
        /// <param name="storage"></param>
        /// <param name="machineDetail"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetLdSettingProperty(LdSettingProperty storage, MachineDetail machineDetail, int order)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (storage == null)
            {
                return info;
            }
            if (machineDetail != null)
            {
                info[csvType_GroupName] = machineDetail.OwnerGroupName;
            }
            // All values are copied as stored; the order argument supplies the Number column.
            info[csvType_HostName] = storage.hostName;
            info[csvType_Order] = order.ToString();
            info[csvType_DiskArrayName] = storage.diskArrayName;
            info[csvType_DiskVolumeName] = storage.diskVolumeName;
            info[csvType_DiskShareStatus] = storage.sharedStatus;     //ディスクシェア
            info[csvType_HbaIndex] = storage.hbaNumber;
            info[csvType_DiskAddress] = storage.address;
            info[csvType_LunIndex] = storage.lun;
            info[csvType_Distribution] = storage.distribution;
            info[csvType_Location] = storage.location;


            return info;
        }

        /// <summary>
        /// Without Reserved the host is Off; Reserved without Opened is On; with both bits it reads
        /// Opened.
        /// </summary>
        public static string GetEmergencyHostString(OptimizedPlacementFlag flag)
        {
            if ((flag & OptimizedPlacementFlag.Reserved) != OptimizedPlacementFlag.Reserved)
            {
                return "Off";
            }
            else if ((flag & OptimizedPlacementFlag.Opened) != OptimizedPlacementFlag.Opened)
            {
                return "On";
            }
            return "Opened";
        }

        /// <summary>
        /// KeepReserved reads Keep; otherwise Open.
        /// </summary>
        public static string GetEvacuationPolicyString(OptimizedPlacementFlag flag)
        {
            if ((flag & OptimizedPlacementFlag.KeepReserved) == OptimizedPlacementFlag.KeepReserved)
            {
                return "Keep";
            }
            return "Open";
        }

        /// <summary>
        /// The AutoStartup bit reads On; otherwise Off.
        /// </summary>
        public static string GetAutoStartupString(OptimizedPlacementFlag flag)
        {
            if ((flag & OptimizedPlacementFlag.AutoStartup) == OptimizedPlacementFlag.AutoStartup)
            {
                return "On";
            }
            return "Off";
        }

        /// <summary>
        /// シナリオポイント情報
        /// </summary>
        /// <param name="software"></param>
        /// <param name="host"></param>
        /// <param name="machineDetail"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetScenariPointProperty(SoftwareDetail software, ServerDefinition host,MachineDetail machineDetail)
        {
            Dictionary<string, string> info = new Dictionary<string, string>();
            if (software == null)
            {
                return info;
            }
            if (machineDetail != null)
            {
                info[csvType_GroupName] = machineDetail.OwnerGroupName;
            }

            // host must not be null; the point text comes from Utility.GetScenarioPointString.
            info[csvType_HostName] = host.HostName;
            info[csvType_SenarioPoint] = Utility.GetScenarioPointString(software.ScenarioPoint);
            info[csvType_SoftwareName] = software.Name;


            return info;
        }
        #endregion
    }
}
