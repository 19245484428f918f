/*
 * Central definitions for a Hyper-V management provider: the names of WMI classes, properties,
 * methods and method parameters for the older and newer Hyper-V APIs, Win32, failover cluster and
 * the registry provider, plus the numeric codes for states, resource types, job results and
 * shutdown results. Static helpers build WQL WHERE fragments with quote and backslash escaping,
 * read typed values out of a ManagementBaseObject, and invoke WMI methods through a callback that
 * fills in the parameters. They also pull key values or GUIDs out of WMI object paths and
 * recognise VHD and VHDX files by extension or by a signature inside the file. Logging goes
 * through static properties that pass straight to Logger, and the error helpers write at Debug
 * level. The class keeps no instance state: apart from a registry helper built from a fixed key
 * and a few mutable static strings, everything is a const or a static readonly value.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Management;
using System.Text;
using System.Linq;
using System.IO;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// Not declared static, so it can be derived from; the protected constants further down are
    /// visible only to such subclasses, while everything internal is used as HyperVWMIBase.NAME
    /// across the assembly.
    /// </summary>
    class HyperVWMIBase
    {
        #region WMI mount point
        /// <summary>
        /// Success value for the uint ReturnValue that WMI methods put in their output parameters;
        /// the same zero as JOB_SUCCESS and SHUTDOWN_SUCCESS.
        /// </summary>
        internal const uint WMI_SUCCESS = 0;
        #endregion

        #region HyperV WMI Class
        /* Class Reference :
         *  http://msdn.microsoft.com/en-us/library/cc136779.aspx
         */
        internal const string CLASS_MSVM_VLAN_ENDPOINT_SETTING_DATA = "Msvm_VLANEndpointSettingData";
        /// <summary>
        /// Each class name string is used exactly as written wherever a WQL query or class lookup
        /// is built, so renaming a value changes which WMI class is queried; the older and newer
        /// Hyper-V APIs keep separate names for some of the same concepts, such as virtual
        /// switches.
        /// </summary>
        internal const string CLASS_MSVM_VLAN_ENDPOINT = "Msvm_VLANEndpoint";
        internal const string CLASS_MSVM_SWITCHPORT = "Msvm_SwitchPort";
        internal const string CLASS_MSVM_VIRTUALSWITCH = "Msvm_VirtualSwitch";
        internal const string CLASS_MSVM_DISKDRIVE = "Msvm_DiskDrive";
        internal const string CLASS_MSVM_SHUTDOWN_COMPONENT = "Msvm_ShutdownComponent";
        internal const string CLASS_MSVM_COMPUTER_SYSTEM = "Msvm_ComputerSystem";
        internal const string CLASS_ALLOCATION_CAPABILITIES = "Msvm_AllocationCapabilities";
        internal const string CLASS_SETTING_DEFINE_CAPABILITIES = "Msvm_SettingsDefineCapabilities";
        internal const string CLASS_KVP_EXCHANGE = "Msvm_KvpExchangeComponent";
        internal const string CLASS_HEARTBEAT = "Msvm_HeartbeatComponent";
        internal const string CLASS_RESOURCE_ALLOCATION_SETTING_DATA = "Msvm_ResourceAllocationSettingData";
        internal const string CLASS_SETTING_DATA = "Msvm_VirtualSystemSettingData";
        internal const string CLASS_GLOBAL_SETTING_DATA = "Msvm_VirtualSystemGlobalSettingData";
        internal const string CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE = "Msvm_VirtualSystemManagementService";
        internal const string CLASS_MSVM_VIRTUAL_SWITCH_MANAGEMENT_SERVICE = "Msvm_VirtualSwitchManagementService";
        internal const string CLASS_VM_PROCESSOR = "Msvm_ProcessorSettingData";
        internal const string CLASS_VM_MEMORY = "Msvm_MemorySettingData";
        internal const string CLASS_CIM_RESOURCE_ALLOCATION_SETTING_DATA = "CIM_ResourceAllocationSettingData";
        internal const string CLASS_CIM_SETTING_DATA = "CIM_SettingData";
        internal const string CLASS_CIM_LOGICAL_DEVICE = "CIM_LogicalDevice";
        internal const string CLASS_SYNTHETIC_MOUSE = "Msvm_SyntheticMouse";
        internal const string CLASS_PREVIOUS_SETTING_DATA = "Msvm_PreviousSettingData";
        internal const string CLASS_PARENT_CHILD_SETTING_DATA = "Msvm_ParentChildSettingData";
        internal const string CLASS_MSVM_IMAGE_MANAGEMENT_SERVICE = "Msvm_ImageManagementService";
        internal const string CLASS_MSVM_INTERNAL_ETHERNETPORT = "Msvm_InternalEthernetPort"; // Not Supported (Hyper-V Only)
        internal const string CLASS_MSVM_EXTERNAL_ETHERNETPORT = "Msvm_ExternalEthernetPort"; // Not Supported (Hyper-V Only)
        internal const string CLASS_MSVM_ACTIVE_CONNECTION = "Msvm_ActiveConnection";
        internal const string CLASS_MSVM_SWITCH_LAN_ENDPOINT = "Msvm_SwitchLANEndpoint";
        internal const string CLASS_MSVM_GLOBAL_ETHERNET_PORT_SAP_IMPLEMENTATION = "Msvm_GlobalEthernetPortSAPImplementation";
        internal const string CLASS_MSVM_SYNTHETIC_ETHERNET_PORT_SETTING_DATA = "Msvm_SyntheticEthernetPortSettingData";
        internal const string CLASS_MSVM_EMULATED_ETHERNET_PORT_SETTING_DATA = "Msvm_EmulatedEthernetPortSettingData";
        internal const string CLASS_MSVM_VIRTUAL_SYSTEM_MANAGEMENT_SERVICE_SETTING_DATA = "Msvm_VirtualSystemManagementServiceSettingData";
        internal const string CLASS_MSVM_TERMINAL_SERVICE = "Msvm_TerminalService";
        /// <summary>
        /// The standard registry provider class; its methods are named by METHOD_CREATE_KEY through
        /// METHOD_DELETE_VALUE and METHOD_GET_BINARY_VALUE, and their arguments by
        /// HKEY_LOCAL_MACHINE and the ARGUMENT_ constants in the arguments region.
        /// </summary>
        internal const string CLASS_STD_REG_PROV = "StdRegProv";
        internal const string CLASS_MSVM_SHUTDOWN_COMPONENT_SETTING_DATA = "Msvm_ShutdownComponentSettingData";
        internal const string CLASS_MSVM_TIME_SYNC_COMPONENT_SETTING_DATA = "Msvm_TimeSyncComponentSettingData";
        internal const string CLASS_MSVM_KVP_EXCHANGE_COMPONENT_SETTING_DATA = "Msvm_KvpExchangeComponentSettingData";
        internal const string CLASS_MSVM_HEARTBEAT_COMPONENT_SETTING_DATA = "Msvm_HeartbeatComponentSettingData";
        internal const string CLASS_MSVM_VSS_COMPONENT_SETTING_DATA = "Msvm_VssComponentSettingData";
        internal const string CLASS_MSVM_GUEST_SERVICE_INTERFACE_COMPONENT_SETTING_DATA = "Msvm_GuestServiceInterfaceComponentSettingData";
        #endregion

        #region WMI Class
        /// <summary>
        /// WMI system names rather than product classes: __InstanceDeletionEvent is the intrinsic
        /// event for a removed instance, and __CLASS is the system property that holds an object's
        /// class name.
        /// </summary>
        internal const string CLASS_INSTANCE_DELETION_EVENT = "__InstanceDeletionEvent";
        internal const string CLASS_CLASS = "__CLASS";
        internal const string CLASS_MSFC_FIBRE_PORT_HBA_ATTRIBUTES = "MSFC_FibrePortHBAAttributes";
        internal const string CLASS_WIN32_COMPUTER_SYSTEM = "Win32_ComputerSystem";
        internal const string CLASS_WIN32_OPERATING_SYSTEM = "Win32_OperatingSystem";
        internal const string CLASS_WIN32_DISK_PARTITION = "Win32_DiskPartition";
        internal const string CLASS_WIN32_DISKDRIVE = "Win32_DiskDrive";
        internal const string CLASS_WIN32_DIRECTORY = "Win32_Directory";
        internal const string CLASS_WIN32_LOGICAL_DISK = "Win32_LogicalDisk";
        internal const string CLASS_WIN32_LOGICAL_DISK_TO_PARTITION = "Win32_LogicalDiskToPartition";
        internal const string CLASS_WIN32_DISK_DRIVE_TO_PARTITION = "Win32_DiskDriveToDiskPartition";
        internal const string CLASS_WIN32_SUB_DIRECTORY = "Win32_SubDirectory";
        internal const string CLASS_WIN32_MOUNT_POINT = "Win32_MountPoint";
        internal const string CLASS_WIN32_VOLUME = "Win32_Volume";
        internal const string CLASS_WIN32_PROCESS = "Win32_Process";
        internal const string CLASS_DATAFILE = "CIM_Datafile";
        internal const string CLASS_DIRECTORY_CONTAINS_FILE = "CIM_DirectoryContainsFile";
        /// <summary>
        /// The PerfFormattedData classes expose counters that are already computed as rates, so
        /// properties such as PROPERTY_BYTES_PER_SECOND can be read directly without sampling
        /// twice.
        /// </summary>
        internal const string CLASS_WIN32_PERF_HVLPROCESSOR = "Win32_PerfFormattedData_HvStats_HyperVHypervisorLogicalProcessor";
        internal const string CLASS_WIN32_NETWORK_ADAPTER_CONFIGURATION = "Win32_NetworkAdapterConfiguration";
        internal const string CLASS_WIN32_LOGICALFILESECURITYSETTING = "Win32_LogicalFileSecuritySetting";
        internal const string CLASS_WIN32_PERF_HVSTORAGE = "Win32_PerfFormattedData_StorageStats_HyperVVirtualStorageDevice";
        internal const string CLASS_WIN32_PERF_HVNETWORK_ADAPTER = "Win32_PerfFormattedData_NvspNicStats_HyperVVirtualNetworkAdapter";
        internal const string CLASS_WIN32_PERF_PDISK = "Win32_PerfFormattedData_PerfDisk_PhysicalDisk";
        internal const string CLASS_WIN32_PERF_TCPIP_NETWORK = "Win32_PerfFormattedData_Tcpip_NetworkInterface";
        internal const string CLASS_WIN32_PHYSICAL_MEMORY = "Win32_PhysicalMemory";
        internal const string CLASS_WIN32_COMPUTER_SYSTEM_PRODUCT = "Win32_ComputerSystemProduct";
        internal const string CLASS_WIN32_NETWORK_ADAPTER = "Win32_NetworkAdapter";
        internal const string CLASS_WIN32_PROCESSOR = "Win32_Processor";
        internal const string CLASS_WIN32_SERVICE = "Win32_Service";

        #region Windows Server 2012 R2
        /// <summary>
        /// Kept apart from CLASS_WIN32_PERF_HVSTORAGE because the class name differs on this host
        /// version; the WS2012R2_MAJOR and WS2012R2_MINOR pair is the version this region is
        /// labelled for.
        /// </summary>
        internal const string CLASS_WIN32_PERF_HVSTORAGE_WS2012R2 = "Win32_PerfFormattedData_Counters_HyperVVirtualStorageDevice";
        #endregion
        #endregion

        #region Cluster WMI Class
        /* Class Reference :
         *  http://msdn.microsoft.com/en-us/library/ff364172.aspx
         */
        internal const string CLASS_CLUSTER_CLUSTER = "MSCluster_Cluster";
        internal const string CLASS_CLUSTER_NODE = "MSCluster_Node";
        internal const string CLASS_CLUSTER_RESOURCE = "MSCluster_Resource";
        internal const string CLASS_CLUSTER_DISKPARTITION = "MSCluster_DiskPartition";
        internal const string CLASS_CLUSTER_DISK = "MSCluster_Disk";
        internal const string CLASS_CLUSTER_RESOURCE_GROUP = "MSCluster_ResourceGroup";
        internal const string CLASS_CLUSTER_SHARED_VOLUME = "MSCluster_ClusterSharedVolume";
        internal const string CLASS_CLUSTER_RESOURCE_TYPE = "MSCluster_ResourceType";
        internal const string CLASS_CLUSTER_NODE_TO_ACTIVE_GROUP = "MSCluster_NodeToActiveGroup";
        internal const string CLASS_CLUSTER_NODE_TO_ACTIVE_RESOURCE = "MSCluster_NodeToActiveResource";
        internal const string CLASS_CLUSTER_RESOURCE_GROUP_TO_RESOURCE = "MSCluster_ResourceGroupToResource";
        internal const string CLASS_CLUSTER_NETWORK_INTERFACE = "MSCluster_NetworkInterface";
        internal const string CLASS_CLUSTER_CLUSTER_SHARED_VOLUME_TO_RESOURCE = "MSCluster_ClusterSharedVolumeToResource";
        internal const string CLASS_CLUSTER_CLUSTER_TO_QUORUM_RESOURCE = "MSCluster_ClusterToQuorumResource";
        internal const string CLASS_CLUSTER_AVAILABLE_DISK = "MSCluster_AvailableDisk";
        internal const string CLASS_CLUSTER_RESOURCE_TO_DISK = "MSCluster_ResourceToDisk";
        internal const string CLASS_CLUSTER_DISK_TO_PARTITION = "MSCluster_DiskToDiskPartition";
        internal const string CLASS_CLUSTER_SHARED_VOLUME_TO_PARTITION = "MSCluster_ClusterSharedVolumeToPartition";
        /// <summary>
        /// Holds the same text as RESOURCE_TYPE_PHYSICAL_DISK in the cluster arguments region, so
        /// either constant matches the same cluster resource type name.
        /// </summary>
        internal const string CLUSTER_RESOURCE_TYPE_PHYSICAL_DISK = "Physical Disk";
        #endregion

        #region HyperV V2 WMI Class
        internal const string CLASS_MSVM_VIRTUAL_HARDDISK_SETTING_DATA = "Msvm_VirtualHardDiskSettingData";
        internal const string CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SETTING_DATA = "Msvm_VirtualSystemMigrationSettingData";
        internal const string CLASS_MSVM_STORAGE_ALLOCATION_SETTING_DATA = "Msvm_StorageAllocationSettingData";
        internal const string CLASS_MSVM_VIRTUAL_HARDDISK_SETTING_DATA_COMPONENT = "Msvm_VirtualSystemSettingDataComponent";
        internal const string CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SERVICE = "Msvm_VirtualSystemMigrationService";
        internal const string CLASS_MSVM_VIRTUAL_SYSTEM_MIGRATION_SERVICE_SETTING_DATA = "Msvm_VirtualSystemMigrationServiceSettingData";
        internal const string CLASS_MSVM_PLANNED_COMPUTER_SYSTEM = "Msvm_PlannedComputerSystem";
        internal const string CLASS_MSVM_VIRTUAL_SYSTEM_SNAPSHOT_SERVICE = "Msvm_VirtualSystemSnapshotService";
        internal const string CLASS_MSVM_MOST_CURRENT_SNAPSHOT_IN_BRANCH = "Msvm_MostCurrentSnapshotInBranch";
        internal const string CLASS_MSVM_SNAPSHOT_OF_VIRTUAL_SYSTEM = "Msvm_SnapshotOfVirtualSystem";

        // For HyperV V2 Virtual Switch
        internal const string CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH = "Msvm_VirtualEthernetSwitch";
        internal const string CLASS_MSVM_LAN_ENDPOINT = "Msvm_LANEndpoint";
        internal const string CLASS_MSVM_ETHERNET_DEVICE_SAP_IMPLEMENTATION = "Msvm_EthernetDeviceSAPImplementation";
        internal const string CLASS_MSVM_ETHERNET_SWITCH_PORT_VLAN_SETTING_DATA = "Msvm_EthernetSwitchPortVlanSettingData";
        internal const string CLASS_MSVM_ETHERNET_SWITCH_PORT_SECURITY_SETTING_DATA = "Msvm_EthernetSwitchPortSecuritySettingData";
        internal const string CLASS_MSVM_ETHERNET_SWITCH_PORT_BANDWIDTH_SETTING_DATA = "Msvm_EthernetSwitchPortBandwidthSettingData";
        internal const string CLASS_MSVM_ETHERNET_SWITCH_PORT_OFFLOAD_SETTING_DATA = "Msvm_EthernetSwitchPortOffloadSettingData";
        internal const string CLASS_MSVM_ETHERNET_PORT_ALLOCATION_SETTING_DATA = "Msvm_EthernetPortAllocationSettingData";
        internal const string CLASS_MSVM_ETHERNET_PORT_SETTING_DATA_COMPONENT = "Msvm_EthernetPortSettingDataComponent";
        internal const string CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH_MANAGEMENT_SERVICE = "Msvm_VirtualEthernetSwitchManagementService";
        internal const string CLASS_MSVM_ETHERNET_SWITCH_FEATURE_CAPABILITIES = "Msvm_EthernetSwitchFeatureCapabilities";
        internal const string CLASS_MSVM_FEATURE_SETTINGS_DEFINE_CAPABILITIES = "Msvm_FeatureSettingsDefineCapabilities";
        internal const string CLASS_MSVM_DEVICE_SAP_IMPLEMENTATION = "Msvm_DeviceSAPImplementation";
        internal const string CLASS_MSVM_VIRTUAL_ETHERNET_SWITCH_SETTING_DATA = "Msvm_VirtualEthernetSwitchSettingData";
        internal const string CLASS_MSVM_LOGICAL_IDENTITY = "Msvm_LogicalIdentity";
        internal const string CLASS_MSVM_TERMINAL_SERVICE_SETTING_DATA = "Msvm_TerminalServiceSettingData";
        internal const string CLASS_MSVM_GUEST_NETWORK_ADAPTER_CONFIGURATION = "Msvm_GuestNetworkAdapterConfiguration";

        // Windows 2012 R2
        internal const string CLASS_MSFT_NET_LBFO_TEAM_MEMBER = "MSFT_NetLbfoTeamMember";

        #endregion

        #region Resource type
        /// <summary>
        /// Numeric ResourceType values compared against PROPERTY_RESOURCE_TYPE. Devices that share
        /// a type are told apart by the ResourceSubType strings that follow. The older API uses
        /// plain subtype names and the newer one prefixes them with "Microsoft:Hyper-V:", so a
        /// comparison has to use the set that matches the API in use.
        /// </summary>
        internal const ushort RESOURCE_TYPE_DRIVE = 22;
        internal const ushort RESOURCE_TYPE_DISK = 21;
        internal const ushort RESOURCE_ETHERNET_PORT = 10;
        internal const ushort RESOURCE_TYPE_SCSIController = 6;
        internal const ushort RESOURCE_TYPE_DVD_DRIVE = 16;
        /// <summary>
        /// Only the newer API's disk drive type has a separate constant here; RESOURCE_TYPE_DRIVE
        /// and RESOURCE_TYPE_DISK have no _V2 form.
        /// </summary>
        internal const ushort RESOURCE_TYPE_DISK_DRIVE_V2 = 17;
        internal const string RESOURCE_SUBTYPE_SYNTHETIC_DRIVE = "Microsoft Synthetic Disk Drive";
        internal const string RESOURCE_SUBTYPE_PHYSICAL_DRIVE = "Microsoft Physical Disk Drive";
        internal const string RESOURCE_SUBTYPE_VIRTUAL_HARDDISK = "Microsoft Virtual Hard Disk";
        internal const string RESOURCE_SUBTYPE_DVD_DISK = "Microsoft Virtual CD/DVD Disk";
        internal const string RESOURCE_SUBTYPE_DVD_DRIVE = "Microsoft Synthetic DVD Drive";
        internal const string RESOURCE_SUBTYPE_SCSI_CONTROLLER = "Microsoft Synthetic SCSI Controller";
        internal const string RESOURCE_SUBTYPE_EMULATED_NIC = "Microsoft Emulated Ethernet Port";
        internal const string RESOURCE_SUBTYPE_SYNTHETIC_NIC = "Microsoft Synthetic Ethernet Port";
        internal const string RESOURCE_SUBTYPE_IDE_CONTROLLER = "Microsoft Emulated IDE Controller";
        internal const ushort RESOURCE_TYPE_LOGICAL_DISK = 31;
        internal const string RESOURCE_SUBTYPE_VIRTUAL_HARDDISK_V2 = "Microsoft:Hyper-V:Virtual Hard Disk";
        internal const string RESOURCE_SUBTYPE_DVD_DISK_V2 = "Microsoft:Hyper-V:Virtual CD/DVD Disk";
        internal const string RESOURCE_SUBTYPE_DVD_DRIVE_V2 = "Microsoft:Hyper-V:Synthetic DVD Drive";
        internal const string RESOURCE_SUBTYPE_PHYSICAL_DRIVE_V2 = "Microsoft:Hyper-V:Physical Disk Drive";
        internal const string RESOURCE_SUBTYPE_SCSI_CONTROLLER_V2 = "Microsoft:Hyper-V:Synthetic SCSI Controller";
        internal const string RESOURCE_SUBTYPE_IDE_CONTROLLER_V2 = "Microsoft:Hyper-V:Emulated IDE Controller";
        internal const string RESOURCE_SUBTYPE_SYNTHETIC_DRIVE_V2 = "Microsoft:Hyper-V:Synthetic Disk Drive";
        internal const string RESOURCE_SUBTYPE_EMULATED_NIC_V2 = "Microsoft:Hyper-V:Emulated Ethernet Port";
        internal const string RESOURCE_SUBTYPE_SYNTHETIC_NIC_V2 = "Microsoft:Hyper-V:Synthetic Ethernet Port";
        internal const string RESOURCE_SUBTYPE_ETHERNET_CONNECTION = "Microsoft:Hyper-V:Ethernet Connection";
        internal const string RESOURCE_SUBTYPE_PROCESSOR_V2 = "Microsoft:Hyper-V:Processor";
        internal const string RESOURCE_SUBTYPE_MEMORY_V2 = "Microsoft:Hyper-V:Memory";
        internal const string RESOURCE_SUBTYPE_PROCESSOR = "Microsoft Processor";
        internal const string RESOURCE_SUBTYPE_MEMORY = "Microsoft Virtual Machine Memory";
        #endregion

        #region WMI Member property
        /// <summary>
        /// Property names serve both as indexer keys for GetString, GetValue and GetNullableValue
        /// and as the left-hand side of the WQL Condition helpers, which do not escape them, so
        /// each must be a bare identifier.
        /// </summary>
        internal const string PROPERTY_NAME = "Name";
        internal const string PROPERTY_ELEMENT_NAME = "ElementName";
        internal const string PROPERTY_CREATION_CLASS_NAME = "CreationClassName";
        internal const string PROPERTY_ENABLED_STATE = "EnabledState";
        internal const string PROPERTY_TIME_OF_LAST_CONFIGURATION_CHANGE = "TimeOfLastConfigurationChange";
        internal const string PROPERTY_TIME_OF_LAST_STATE_CHANGE = "TimeOfLastStateChange";
        internal const string PROPERTY_VIRTUALQUANTITY = "VirtualQuantity";
        internal const string PROPERTY_RESERVATION = "Reservation";
        internal const string PROPERTY_DYNAMICMEMORYENABLE = "DynamicMemoryEnabled";
        internal const string PROPERTY_TARGETMEMORYBUFF = "TargetMemoryBuffer";
        internal const string PROPERTY_HEALTH_STATE = "HealthState";
        internal const string PROPERTY_LIMIT = "Limit";
        internal const string PROPERTY_ON_TIME_IN_MILLI_SECONDS = "OnTimeInMilliSeconds";
        internal const string PROPERTY_LIMIT_PROCESSOR_FEATURES = "LimitProcessorFeatures";
        internal const string PROPERTY_MAX_PROCESSORS_PER_NUMANODE = "MaxProcessorsPerNumaNode";
        internal const string PROPERTY_MAX_NUMANODES_PER_SOCKET = "MaxNumaNodesPerSocket";
        internal const string PROPERTY_MAX_MEMORYBLOCKS_PER_NUMANODE = "MaxMemoryBlocksPerNumaNode";
        internal const string PROPERTY_WEIGHT = "Weight";
        internal const string PROPERTY_ADDRESS = "Address";
        internal const string PROPERTY_MAC_ADDRESS = "MACAddress";
        internal const string PROPERTY_STATIC_MAC_ADDRESS = "StaticMacAddress";
        internal const string PROPERTY_PERMANENT_ADDRESS = "PermanentAddress";
        internal const string PROPERTY_CONNECTION = "Connection";
        internal const string PROPERTY_ACCESS_VLAN = "AccessVLAN";
        internal const string PROPERTY_AUTOMATIC_STARTUP_ACTION = "AutomaticStartupAction";
        internal const string PROPERTY_AUTOMATIC_SHUTDOWN_ACTION = "AutomaticShutdownAction";
        internal const string PROPERTY_AUTOMATIC_STARTUP_ACTION_DELAY = "AutomaticStartupActionDelay";
        internal const string PROPERTY_DEFAULT_VIRTUAL_HARD_DISK_PATH = "DefaultVirtualHardDiskPath";
        internal const string PROPERTY_CAPACITY = "Capacity";
        internal const string PROPERTY_BIOSGUID = "BIOSGUID";
        internal const string PROPERTY_BOOTORDER = "BootOrder";
        internal const string PROPERTY_FREESPACE = "FreeSpace";
        internal const string PROPERTY_TOTALSIZE = "TotalSize";
        internal const string PROPERTY_INSTANCEID = "InstanceID";
        internal const string PROPERTY_DEVICEID = "DeviceID";
        internal const string PROPERTY_SYSTEM_NAME = "SystemName";
        internal const string PROPERTY_GUEST_INTRINSIC_EXCHANGE_ITEMS = "GuestIntrinsicExchangeItems";
        internal const string PROPERTY_OPERATIONAL_STATUS = "OperationalStatus";
        internal const string PROPERTY_VERSION = "Version";
        internal const string PROPERTY_TOTAL_RUN_TIME = "PercentTotalRunTime";
        internal const string PROPERTY_SHARED_VOLUMES_ROOT = "SharedVolumesRoot";
        internal const string PROPERTY_TYPE = "Type";
        internal const string PROPERTY_VOLUME_OFFSET = "VolumeOffset";
        internal const string PROPERTY_SETTING_TYPE = "SettingType";
        internal const string PROPERTY_PARENT = "Parent";
        internal const string PROPERTY_NOTES = "Notes";
        internal const string PROPERTY_RESOURCE_SUB_TYPE = "ResourceSubType";
        internal const string PROPERTY_RESOURCE_TYPE = "ResourceType";
        internal const string PROPERTY_VALUE_RANGE = "ValueRange";
        internal const string PROPERTY_PATH = "Path";
        internal const string PROPERTY_GUID = "GUID";
        internal const string PROPERTY_UUID = "UUID";
        internal const string PROPERTY_ADAPTER_TYPE_ID = "AdapterTypeId";
        internal const string PROPERTY_MANUFACTURER = "Manufacturer";
        internal const string PROPERTY_SERVICE_NAME = "ServiceName";
        internal const string PROPERTY_NET_ENABLED = "NetEnabled";
        internal const string PROPERTY_PRODUCT_NAME = "ProductName";

        // For Fibre Channel WWN
        internal const string PROPERTY_WWNN = "NodeWWN";
        internal const string PROPERTY_WWPN = "PortWWN";
        internal const string PROPERTY_ATTRIBUTES = "Attributes";
        internal const string PROPERTY_DISPLAY_NAME = "DisplayName";
        internal const string PROPERTY_PRIVATE_PROPERTIES = "PrivateProperties";
        internal const string PROPERTY_VM_ID = "VmID";
        internal const string PROPERTY_DEPENDS_ON_SHARED_VOLUMES = "DependsOnSharedVolumes";
        internal const string PROPERTY_IS_CLUSTER_SHARED_VOLUME = "IsClusterSharedVolume";
        internal const string PROPERTY_VM_STORE_ROOT_PATH = "VmStoreRootPath";
        internal const string PROPERTY_EXTERNAL_DATA_ROOT = "ExternalDataRoot";
        internal const string PROPERTY_GROUP_TYPE = "GroupType";
        internal const string PROPERTY_MIGRATION_FAILURE_REASON = "MigrationFailureReason";
        internal const string PROPERTY_MIGRATION_PROGRESS = "MigrationProgress";
        internal const string PROPERTY_MIGRATION_STATE = "MigrationState";
        internal const string PROPERTY_OFFLINE_ACTION = "OfflineAction";
        internal const string PROPERTY_CHECK_HEARTBEAT = "CheckHeartbeat";
        internal const string PROPERTY_CREATING_DC = "CreatingDC";
        internal const string PROPERTY_STATE = "State";
        internal const string PROPERTY_FAULT_STATE = "FaultState";
        internal const string PROPERTY_GROUP_COMPONENT = "GroupComponent";
        internal const string PROPERTY_PART_COMPONENT = "PartComponent";
        internal const string PROPERTY_THUMBNAIL_IMAGE = "ThumbnailImage";
        internal const string PROPERTY_VIRTUAL_SYSTEM_IDENTIFIERS = "VirtualSystemIdentifiers";
        internal const string PROPERTY_IP_ADDRESS = "IPAddress";
        internal const string PROPERTY_DESCRIPTOR = "Descriptor";
        internal const string PROPERTY_IPV4_ADDRESSES = "IPv4Addresses";
        internal const string PROPERTY_NODE = "Node";
        internal const string PROPERTY_RESTART_THRESHOLD = "RestartThreshold";
        internal const string PROPERTY_DACL = "DACL";
        internal const string PROPERTY_TRUSTEE = "Trustee";
        // For PerfMon
        internal const string PROPERTY_BYTES_PER_SECOND = "BytesPerSec";
        /// <summary>
        /// Spelled "Persec" with a lowercase s, unlike PROPERTY_BYTES_PER_SECOND; each string must
        /// stay exactly as written for its counter class.
        /// </summary>
        internal const string PROPERTY_READBYTES_PER_SECOND = "ReadBytesPersec";
        internal const string PROPERTY_WRITEBYTES_PER_SECOND = "WriteBytesPersec";
        internal const string PROPERTY_DISK_BYTES_PER_SECOND = "DiskBytesPerSec";
        internal const string PROPERTY_BYTES_TOTAL_PER_SECOND = "BytesTotalPerSec";
        internal const string PROPERTY_PHYSICAL_ADAPTER = "PhysicalAdapter";
        internal const string PROPERTY_ISBOUND = "IsBound";

        // MSCluster
        internal const string PROPERTY_QUORUM_TYPE_VALUE = "QuorumTypeValue";

        internal const string PROPERTY_COMMAND_LINE = "CommandLine";
        internal const string PROPERTY_DRIVE_TYPE = "DriveType";
        internal const string PROPERTY_ANTECEDENT = "Antecedent";
        internal const string PROPERTY_DEPENDENT = "Dependent";
        internal const string PROPERTY_DESIRED_ENDPOINT_MODE = "DesiredEndpointMode";
        internal const string PROPERTY_OPERATIONAL_ENDPOINT_MODE = "OperationalEndpointMode";
        internal const string PROPERTY_TRUNKED_VLAN_LIST = "TrunkedVLANList";
        internal const string PROPERTY_SCSI_PORT = "SCSIPort";
        internal const string PROPERTY_SCSI_BUS = "SCSIBus";
        internal const string PROPERTY_SCSI_TARGET_ID = "SCSITargetId";
        internal const string PROPERTY_SCSI_LOGICAL_UNIT = "SCSILogicalUnit";
        internal const string PROPERTY_SCSI_LUN = "ScsiLun";
        /// <summary>
        /// The identifier spelling stands as it is; the value is the DriveNumber property name.
        /// </summary>
        internal const string PROPERTY_DIRVE_NUMBER = "DriveNumber";
        internal const string PROPERTY_HOSTRESOURCE = "HostResource";
        internal const string PROPERTY_MEDIA_LOADED = "MediaLoaded";
        internal const string PROPERTY_MEDIA_TYPE = "MediaType";
        /// <summary>
        /// A property value rather than a property name: it is the text compared with the MediaType
        /// property to pick out fixed hard disks.
        /// </summary>
        internal const string PROPERTY_MEDIA_TYPE_HD = "Fixed hard disk media";
        internal const string PROPERTY_INDEX = "Index";
        internal const string PROPERTY_DISK_INDEX = "DiskIndex";
        internal const string PROPERTY_CAPTION = "Caption";
        internal const string PROPERTY_SIZE = "Size";
        internal const string PROPERTY_SIGNATURE = "Signature";
        internal const string PROPERTY_DISK_SIGNATURE = "DiskSignature";
        internal const string PROPERTY_DISK_RUN_CHK_DSK = "DiskRunChkDsk";
        internal const string PROPERTY_DRIVE_LETTER = "DriveLetter";
        internal const string PROPERTY_LABEL = "Label";
        internal const string PROPERTY_VOLUME_NAME = "VolumeName";
        internal const string PROPERTY_PARTITION_NUMBER = "PartitionNumber";
        internal const string PROPERTY_PROCESS_ID = "ProcessId";
        internal const string PROPERTY_COPY = "Copy";
        internal const string PROPERTY_FILE_NAME = "FileName";
        internal const string PROPERTY_FILE_SYSTEM = "FileSystem";
        internal const string PROPERTY_TARGETINSTANCE = "TargetInstance";
        internal const string PROPERTY_MAX_CLOCK_SPEED = "MaxClockSpeed";
        internal const string PROPERTY_CURRENT_CLOCK_SPEED = "CurrentClockSpeed";
        internal const string PROPERTY_NUMBER_OF_CORES = "NumberOfCores";
        internal const string PROPERTY_NUMBER_OF_LOGICAL_PROCESSORS = "NumberOfLogicalProcessors";
        internal const string PROPERTY_FORCE = "Force";
        internal const string PROPERTY_REASON = "Reason";
        internal const string PROPERTY_ENABLE_SHARED_VOLUMES = "EnableSharedVolumes";
        internal const string PROPERTY_LISTENER_PORT = "ListenerPort";
        internal const string PROPERTY_REPLICATION_MODE = "ReplicationMode";
        internal const string PROPERTY_JOB = "Job";
        internal const string PROPERTY_VOLUME_GUID = "VolumeGuid";
        internal const string PROPERTY_FILE_SIZE = "FileSize";
        internal const string PROPERTY_CREATIONTIME = "CreationDate";
        internal const string PROPERTY_LASTACCESSTIME = "LastAccessed";
        internal const string PROPERTY_LASTUPDATETIME = "LastModified";
        internal const string PROPERTY_EXTENSION = "Extension";
        internal const string PROPERTY_DEFAULT_EXTERNAL_DATA_ROOT = "DefaultExternalDataRoot";
        internal const string PROPERTY_DRIVE = "Drive";
        internal const string PROPERTY_HIDDEN = "Hidden";
        internal const string PROPERTY_INFO = "Info";
        internal const string PROPERTY_HEARTBEAT = "Heartbeat";
        internal const string PROPERTY_UP_TIME = "UpTime";
        internal const string PROPERTY_PROCESSOR_LOAD = "ProcessorLoad";
        internal const string PROPERTY_MEMORY_USAGE = "MemoryUsage";
        internal const string PROPERTY_MEMORY_AVAILABLE = "MemoryAvailable";
        internal const string PROPERTY_NUMBER_OF_PROCESSORS = "NumberOfProcessors";
        internal const string PROPERTY_IS_DOWN = "isDown";
        internal const string PROPERTY_IMAGE_DATA = "ImageData";
        internal const string PROPERTY_DEFINED_SYSTEM = "DefinedSystem";
        internal const string PROPERTY_MODIFIED_SETTING_DATA = "ModifiedSettingData";
        internal const string PROPERTY_NEW_RESOURCES = "NewResources";
        internal const string PROPERTY_SUMMARY_INFORMATION = "SummaryInformation";
        internal const string PROPERTY_FRIENDLY_NAME = "FriendlyName";
        internal const string PROPERTY_NUM_LEARNABLE_ADDRESSES = "NumLearnableAddresses";
        internal const string PROPERTY_SCOPE_OF_RESIDENCE = "ScopeOfResidence";
        internal const string PROPERTY_CREATED_VIRTUAL_SWITCH = "CreatedVirtualSwitch";
        internal const string PROPERTY_VIRTUAL_SWITCH = "VirtualSwitch";
        internal const string PROPERTY_CREATED_SWITCH_PORT = "CreatedSwitchPort";
        internal const string PROPERTY_EXTERNAL_ETHERNET_PORT = "ExternalEthernetPort";
        internal const string PROPERTY_INTERNAL_SWITCH_PORT = "InternalSwitchPort";
        internal const string PROPERTY_INTERNAL_ETHERNET_PORT = "InternalEthernetPort";
        internal const string PROPERTY_SWITCH_PORT = "SwitchPort";
        internal const string PROPERTY_EXTERNAL_SWITCH_PORT = "ExternalSwitchPort";
        internal const string PROPERTY_INTERNAL_ETHERNET_PORT_FRIENDLY_NAME = "InternalEthernetPortFriendlyName";
        internal const string PROPERTY_INTERNAL_ETHERNET_PORT_NAME = "InternalEthernetPortName";
        internal const string PROPERTY_LOCAL_DATE_TIME = "LocalDateTime";
        internal const string PROPERTY_LAST_BOOT_UP_TIME = "LastBootUpTime";
        internal const string PROPERTY_TOTAL_VISIBLE_MEMORY_SIZE = "TotalVisibleMemorySize";
        internal const string PROPERTY_FREE_PHYSICAL_MEMORY = "FreePhysicalMemory";
        internal const string PROPERTY_STATUS = "Status";
        internal const string PROPERTY_NET_CONNECTION_ID = "NetConnectionID";

        // V2
        internal const string PROPERTY_VIRTUAL_DISK_SETTING_DATA = "VirtualDiskSettingData";
        internal const string PROPERTY_SOURCE_PATH = "SourcePath";
        internal const string PROPERTY_FORMAT = "Format";
        internal const string PROPERTY_PARENT_PATH = "ParentPath";
        internal const string PROPERTY_MAX_INTERNAL_SIZE = "MaxInternalSize";
        internal const string PROPERTY_BLOCK_SIZE = "BlockSize";
        internal const string PROPERTY_LOGICAL_SECTOR_SIZE = "LogicalSectorSize";
        internal const string PROPERTY_PHYSICAL_SECTOR_SIZE = "PhysicalSectorSize";
        internal const string PROPERTY_COMPUTER_SYSTEM = "ComputerSystem";
        internal const string PROPERTY_DESTINATION_HOST = "DestinationHost";
        internal const string PROPERTY_MIGRATION_SETTING_DATA = "MigrationSettingData";
        internal const string PROPERTY_NEW_SYSTEM_SETTING_DATA = "NewSystemSettingData";
        internal const string PROPERTY_NEW_RESOURCE_SETTING_DATA = "NewResourceSettingData";
        internal const string PROPERTY_MIGRATION_TYPE = "MigrationType";
        internal const string PROPERTY_TRANSPORT_TYPE = "TransportType";
        internal const string PROPERTY_DESTINATION_IP_ADDRESS_LIST = "DestinationIPAddressList";
        internal const string PROPERTY_POOL_ID = "PoolId";
        internal const string PROPERTY_MIGRATION_SERVICE_LISTENER_IP_ADDRESS_LIST = "MigrationServiceListenerIPAddressList";
        internal const string PROPERTY_CONFIGURATION_DATA_ROOT = "ConfigurationDataRoot";
        internal const string PROPERTY_SNAPSHOT_DATA_ROOT = "SnapshotDataRoot";
        internal const string PROPERTY_SWAP_FILE_DATA_ROOT = "SwapFileDataRoot";
        internal const string PROPERTY_CONFIGURATION_File = "ConfigurationFile";
        internal const string PROPERTY_ENABLE_VIRTUAL_SYSTEM_MIGRATION = "EnableVirtualSystemMigration";
        internal const string PROPERTY_AUTHENTICATION_TYPE = "AuthenticationType";
        internal const string PROPERTY_WINDOWSDIRECTORY = "WindowsDirectory";
        internal const string PROPERTY_SYSTEM_DIRECTORY = "SystemDirectory";
        internal const string PROPERTY_SYSTEM_DRIVE = "SystemDrive";
        internal const string PROPERTY_MAXIMUM_ACTIVE_VIRTUAL_SYSTEM_MIGRATION = "MaximumActiveVirtualSystemMigration";
        internal const string PROPERTY_MAXIMUM_ACTIVE_STORAGE_MIGRATION = "MaximumActiveStorageMigration";
        internal const string PROPERTY_SYSTEM_SETTINGS = "SystemSettings";
        internal const string PROPERTY_RESOURCE_SETTINGS = "ResourceSettings";
        internal const string PROPERTY_REFERENCE_CONFIGURATION = "ReferenceConfiguration";
        internal const string PROPERTY_AFFECTED_SYSTEM = "AffectedSystem";
        internal const string PROPERTY_SNAPSHOT_SETTINGS = "SnapshotSettings";
        internal const string PROPERTY_SNAPSHOT_TYPE = "SnapshotType";
        internal const string PROPERTY_SNAPSHOT = "Snapshot";
        internal const string PROPERTY_AFFECTED_SNAPSHOT = "AffectedSnapshot";
        internal const string PROPERTY_AFFECTED_CONFIGURATION = "AffectedConfiguration";
        internal const string PROPERTY_VIRTUAL_SYSTEM_IDENTIFIER = "VirtualSystemIdentifier";
        internal const string PROPERTY_VIRTUAL_SYSTEM_TYPE = "VirtualSystemType";
        internal const string PROPERTY_ADDRESS_ON_PARENT = "AddressOnParent";
        internal const string PROPERTY_ACCESS_VLAN_ID = "AccessVlanId";
        internal const string PROPERTY_FEATURE_ID = "FeatureId";
        internal const string PROPERTY_VALUE_ROLE = "ValueRole";
        internal const string PROPERTY_OPERATION_MODE = "OperationMode";
        internal const string PROPERTY_VIRTUAL_NUMA_ENABLED = "VirtualNumaEnabled";
        internal const string PROPERTY_IOPS_LIMIT = "IOPSLimit";
        internal const string PROPERTY_IOPS_RESERVATION = "IOPSReservation";
        internal const string PROPERTY_IOPS_ALLOCATION_UNITS = "IOPSAllocationUnits";

        //Bandwidth
        internal const string PROPERTY_BANDWIDTH_BURST_LIMIT = "BurstLimit";
        internal const string PROPERTY_BANDWIDTH_BURST_SIZE = "BurstSize";

        //Security
        internal const string PROPERTY_ALLOW_MAC_SPOOFING = "AllowMacSpoofing";

        //Neutralization
        internal const string PROPERTY_ENABLE_DHCP_GUARD = "EnableDhcpGuard";
        internal const string PROPERTY_ENABLE_ROUTER_GUARD = "EnableRouterGuard";
        internal const string PROPERTY_MONITOR_MODE = "MonitorMode";

        //Offload
        internal const string PROPERTY_ALLOW_TEAMING = "AllowTeaming";
        internal const string PROPERTY_VMQ_OFFLOAD_WEIGHT = "VMQOffloadWeight";
        internal const string PROPERTY_IPSEC_OFFLOAD_LIMIT = "IPSecOffloadLimit";
        internal const string PROPERTY_IOV_OFFLOAD_WEIGHT = "IOVOffloadWeight";

        // Windows 2012 R2
        internal const string PROPERTY_CLUSTER_MONITORED = "ClusterMonitored";
        internal const string PROPERTY_VIRTUAL_SYSTEM_SUB_TYPE = "VirtualSystemSubType";
        internal const string PROPERTY_BOOT_SOURCE_ORDER = "BootSourceOrder";
        internal const string PROPERTY_SAME_ELEMENT = "SameElement";
        internal const string PROPERTY_SYSTEM_ELEMENT = "SystemElement";
        internal const string PROPERTY_BOOT_SOURCE_TYPE = "BootSourceType";
        internal const string PROPERTY_SECURE_BOOT = "SecureBootEnabled";
        internal const string PROPERTY_PERSISTENT_RESERVATIONS_SUPPORTED = "PersistentReservationsSupported";
        internal const string PROPERTY_IP_ADDRESSES = "IPAddresses";
        internal const string PROPERTY_TEAM = "Team";
        internal const string PROPERTY_STATUS_INFORMATION = "StatusInformation";

        #endregion
        #region Method name
        internal const string METHOD_EXECUTE_RESOURCE_CONTROL = "ExecuteResourceControl";
        internal const string METHOD_EXECUTE_GROUP_CONTROL = "ExecuteGroupControl";
        internal const string METHOD_MOVE_TO_NEW_NODE = "MoveToNewNode";
        internal const string METHOD_MOVE_TO_NEW_GROUP = "MoveToNewGroup";
        internal const string METHOD_CREATE_GROUP = "CreateGroup";
        internal const string METHOD_DELETE_GROUP = "DeleteGroup";
        internal const string METHOD_CREATE_RESOURCE = "CreateResource";
        internal const string METHOD_DELETE_RESOURCE = "DeleteResource";
        internal const string METHOD_SET_GROUP_TYPE = "SetGroupType";
        internal const string METHOD_ADD_DEPENDENCY = "AddDependency";
        internal const string METHOD_REMOVE_DEPENDENCY = "RemoveDependency";
        internal const string METHOD_BRING_ONLINE = "BringOnline";
        internal const string METHOD_TAKE_OFFLINE = "TakeOffline";
        internal const string METHOD_CREATE = "Create";
        internal const string METHOD_DELETE = "Delete";
        internal const string METHOD_ADD_VIRTUAL_SYSTEM_RESOURCES = "AddVirtualSystemResources";
        internal const string METHOD_ADD_TO_CLUSTER = "AddToCluster";
        internal const string METHOD_ADD_RESOURCE_TO_CLUSTER_SHARED_VOLUMES = "AddResourceToClusterSharedVolumes";
        internal const string METHOD_REMOVE_RESOURCE_FROM_CLUSTER_SHARED_VOLUMES = "RemoveResourceFromClusterSharedVolumes";
        internal const string METHOD_INITIATE_SHUTDOWN = "InitiateShutdown";
        internal const string METHOD_GET_VIRTUAL_HARD_DISK_INFO = "GetVirtualHardDiskInfo";
        internal const string METHOD_CREATE_DYNAMIC_VIRTUAL_HARD_DISK = "CreateDynamicVirtualHardDisk";
        internal const string METHOD_CREATE_FIXED_VIRTUAL_HARD_DISK = "CreateFixedVirtualHardDisk";
        internal const string METHOD_CREATE_DIFFERENCING_VIRTUAL_HARD_DISK = "CreateDifferencingVirtualHardDisk";
        internal const string METHOD_EXPAND_VIRTUAL_HARD_DISK = "ExpandVirtualHardDisk";
        internal const string METHOD_GET_BUTTON_STATE = "GetButtonState";
        internal const string METHOD_SET_ABSOLUTE_POSITION = "SetAbsolutePosition";
        internal const string METHOD_CREATE_SWITCH = "CreateSwitch";
        internal const string METHOD_CREATE_SWITCH_PORT = "CreateSwitchPort";
        internal const string METHOD_DELETE_SWITCH = "DeleteSwitch";
        internal const string METHOD_TEARDOWN_SWITCH = "TeardownSwitch";
        internal const string METHOD_DELETE_SWITCH_PORT = "DeleteSwitchPort";
        internal const string METHOD_SETUP_SWITCH = "SetupSwitch";
        internal const string METHOD_GET_VIRTUAL_SYSTEM_THUMBNAIL_IMAGE = "GetVirtualSystemThumbnailImage";
        internal const string METHOD_DEFINE_VIRTUAL_SYSTEM = "DefineVirtualSystem";
        internal const string METHOD_DESTROY_VIRTUAL_SYSTEM = "DestroyVirtualSystem";

        // Change to DefineSystem, ModifySystemSettings after Hyper-V R2 Win2k8.
        internal const string METHOD_MODIFY_VIRTUAL_SYSTEM = "ModifyVirtualSystem";

        internal const string METHOD_MODIFY_VIRTUAL_SYSTEM_RESOURCES = "ModifyVirtualSystemResources";
        internal const string METHOD_REMOVE_VIRTUAL_SYSTEM_RESOURCES = "RemoveVirtualSystemResources";
        internal const string METHOD_CREATE_VIRTUAL_SYSTEM_SNAPSHOT = "CreateVirtualSystemSnapshot";
        internal const string METHOD_REMOVE_VIRTUAL_SYSTEM_SNAPSHOT = "RemoveVirtualSystemSnapshot";
        internal const string METHOD_APPLY_VIRTUAL_SYSTEM_SNAPSHOT = "ApplyVirtualSystemSnapshot";
        internal const string METHOD_REMOVE_VIRTUAL_SYSTEM_SNAPSHOT_TREE = "RemoveVirtualSystemSnapshotTree";
        internal const string METHOD_GET_SUMMARY_INFORMATION = "GetSummaryInformation";
        internal const string METHOD_COPY = "Copy";
        internal const string METHOD_SET_SECURITY_DESCRIPTOR = "SetSecurityDescriptor";
        internal const string METHOD_GET_SECURITY_DESCRIPTOR = "GetSecurityDescriptor";
        internal const string METHOD_RENAME = "Rename";
        internal const string METHOD_GET_BINARY_VALUE = "GetBinaryValue";
        internal const string METHOD_WIN32_SHUTDOWN = "Win32Shutdown";
        internal const string METHOD_CREATE_KEY = "CreateKey";
        internal const string METHOD_DELETE_KEY = "DeleteKey";
        internal const string METHOD_ENUM_KEY = "EnumKey";
        internal const string METHOD_SET_DWORD_VALUE = "SetDWORDValue";
        internal const string METHOD_ENUM_VALUES = "EnumValues";
        internal const string METHOD_GET_DWORD_VALUE = "GetDWORDValue";
        internal const string METHOD_DELETE_VALUE = "DeleteValue";

        // For HyperV V2 VM Management
        internal const string METHOD_CREATE_VIRTUAL_HARDDISK = "CreateVirtualHardDisk";
        internal const string METHOD_CONVERTVIRTUAL_HARDDISK = "ConvertVirtualHardDisk";
        internal const string METHOD_MIGRATE_VIRTUAL_SYSTEM_TO_HOST = "MigrateVirtualSystemToHost";
        internal const string METHOD_RESIZE_VIRTUAL_HARDDISK = "ResizeVirtualHardDisk";
        internal const string METHOD_IMPORT_SYSTEM_DEFINITION = "ImportSystemDefinition";
        internal const string METHOD_REALIZE_PLANNED_SYSTEM = "RealizePlannedSystem";
        internal const string METHOD_MODIFY_SYSTEM_SETTINGS = "ModifySystemSettings";

        // destroy VM
        internal const string METHOD_DESTROY_SYSTEM = "DestroySystem";

        // getVirtualHardDiskSettingData
        internal const string METHOD_GET_VIRTUAL_HARD_DISK_SETTING_DATA = "GetVirtualHardDiskSettingData";
        internal const string METHOD_GET_VIRTUAL_HARD_DISK_STATE = "GetVirtualHardDiskState";

        // DefineVM
        internal const string METHOD_DEFINE_SYSTEM = "DefineSystem";

        // For VM Backup
        internal const string METHOD_CREATE_SNAPSHOT = "CreateSnapshot";
        internal const string METHOD_APPLY_SNAPSHOT = "ApplySnapshot";
        internal const string METHOD_DESTROY_SNAPSHOT = "DestroySnapshot";
        internal const string METHOD_MODIFY_RESOURCE_SETTINGS = "ModifyResourceSettings";
        internal const string METHOD_DESTROY_SNAPSHOT_TREE = "DestroySnapshotTree";
        internal const string METHOD_ADD_RESOURCE_SETTINGS = "AddResourceSettings";
        internal const string METHOD_REMOVE_RESOURCE_SETTINGS = "RemoveResourceSettings";

        // For Port Qos function (Windows 2012)
        internal const string METHOD_ADD_FEATURE_SETTINGS = "AddFeatureSettings";
        internal const string METHOD_MODIFY_FEATURE_SETTINGS = "ModifyFeatureSettings";
        internal const string METHOD_REMOVE_FEATURE_SETTINGS = "RemoveFeatureSettings";

        // Windows 2012 R2
        internal const string METHOD_INJECT_NON_MASKABLE_INTERRUPT = "InjectNonMaskableInterrupt";
        #endregion

        #region WMI Method arguments
        /* Cluster */
        internal const int CLUSCTL_RESOURCE_VM_START_MIGRATION = 0x01600004;
        internal const int CLUSCTL_RESOURCE_VM_CANCEL_MIGRATION = 0x01600008;
        internal const int CLUSCTL_RESOURCE_VM_CONFIG_UPDATE = 0x01600004;
        internal const int CLUSCTL_RESOURCE_GET_ID = 0x01000039;
        internal const int CLUSCTL_GROUP_GET_ID = 0x03000039;

        // Cluster Resource Type Name
        internal const string RESOURCE_TYPE_VM = "Virtual Machine";
        internal const string RESOURCE_TYPE_VM_CONFIGURATION = "Virtual Machine Configuration";
        internal const string RESOURCE_TYPE_NETWORK_NAME = "Network Name";
        internal const string RESOURCE_TYPE_PHYSICAL_DISK = "Physical Disk";

        // Group type
        internal const int GROUP_TYPE_VM = 111;
        internal const int GROUP_TYPE_CLUSTER = 1;
        internal const int GROUP_TYPE_AVAILABLE_STORAGE = 2;

        // Resource state
        internal const uint RESOURCE_STATE_ONLINE = 0x02;
        internal const uint RESOURCE_STATE_OFFLINE = 0x03;

        internal const string PARAM_FLAGS = "Flags";
        internal const string PARAM_RESERVED = "Reserved";
        internal const string PARAM_REQUESTED_STATE = "RequestedState";
        internal const string PARAM_DESTINATION_PATH = "DestinationPath";
        internal const string PARAM_BUTTON_INDEX = "buttonIndex";
        internal const string PARAM_HORIZONTAL_POSITION = "horizontalPosition";
        internal const string PARAM_VERTICAL_POSITION = "verticalPosition";
        internal const string PARAM_HEIGHT_PIXELS = "HeightPixels";
        internal const string PARAM_TARGET_SYSTEM = "TargetSystem";
        internal const string PARAM_WIDTH_PIXELS = "WidthPixels";
        internal const string PARAM_RESOURCE_SETTING_DATA = "ResourceSettingData";
        internal const string PARAM_SOURCE_SETTING = "SourceSetting";
        internal const string PARAM_SYSTEM_SETTING_DATA = "SystemSettingData";
        internal const string PARAM_SOURCE_SYSTEM = "SourceSystem";
        internal const string PARAM_SNAPSHOT_SETTING_DATA = "SnapshotSettingData";
        internal const string PARAM_REQUESTED_INFORMATION = "RequestedInformation";
        internal const string PARAM_SETTING_DATA = "SettingData";
        internal const string PARAM_FEATURE_SETTINGS = "FeatureSettings";
        internal const string PARAM_RESULTING_FEATURE_SETTINGS = "ResultingFeatureSettings";
        internal const string PARAM_NODE_NAME = "NodeName";
        internal const string PARAM_TIME_OUT = "TimeOut";
        internal const string PARAM_CONTROL_CODE = "ControlCode";
        internal const string PARAM_INPUT_BUFFER = "InputBuffer";
        internal const string PARAM_OUTPUT_BUFFER = "OutputBuffer";
        internal const string PARAM_GROUP_NAME = "GroupName";
        internal const string PARAM_GROUP_TYPE = "GroupType";
        internal const string PARAM_GROUP = "Group";
        internal const string PARAM_RESOURCE = "Resource";
        internal const string PARAM_RESOURCE_NAME = "ResourceName";
        internal const string PARAM_RESOURCE_TYPE = "ResourceType";
        internal const string PARAM_SEPARATE_MONITOR = "SeparateMonitor";
        internal const string PARAM_DESCRIPTION = "Description";
        internal const string PARAM_STATUS_CODE = "StatusCode";
        /// <summary>
        /// Despite the PARAM_ prefix, this holds an executable file name, not a WMI method
        /// parameter name.
        /// </summary>
        internal const string PARAM_CMD_NAME = "cmd.exe";

        // JOB API
        internal const string PARAM_SYSTEM_DEFINITION_FILE = "SystemDefinitionFile";
        internal const string PARAM_SNAPSHOT_FOLDER = "SnapshotFolder";
        internal const string PARAM_GENERATE_NEW_SYSTEM_IDENTIFIER = "GenerateNewSystemIdentifier";
        internal const string PARAM_JOB = "Job";
        internal const string PARAM_IMPORTED_SYSTEM = "ImportedSystem";
        internal const string PARAM_PLANNED_SYSTEM = "PlannedSystem";
        internal const string PARAM_RESULTING_SYSTEM = "ResultingSystem";
        internal const string PARAM_SYSTEM_SETTINGS = "SystemSettings";
        internal const string PARAM_AFFECTED_SYSTEM = "AffectedSystem";
        internal const string PARAM_RESULTING_SNAPSHOT = "ResultingSnapshot";
        internal const string PARAM_RESULTING_RESOURCE_SETTINGS = "ResultingResourceSettings";

        // Registry Class
        internal const uint HKEY_LOCAL_MACHINE = 2147483650;
        /// <summary>
        /// Filled in with string.Format using four integers: SCSI port, bus, target id and logical
        /// unit. For example, the values 1, 0, 0, 3 give HARDWARE\DEVICEMAP\Scsi\Scsi Port 1\Scsi
        /// Bus 0\Target Id 0\Logical Unit Id 3. The :D format only accepts integral arguments, so
        /// passing strings or doubles throws FormatException.
        /// </summary>
        internal const string REG_DISK_IDENTIFIER_KEY = @"HARDWARE\DEVICEMAP\Scsi\Scsi Port {0:D}\Scsi Bus {1:D}\Target Id {2:D}\Logical Unit Id {3:D}";
        internal const string REG_DEVICE_IDENTIFIER_PAGE = "DeviceIdentifierPage";
        internal const string ARGUMENT_H_DEF_KEY = "hDefKey";
        internal const string ARGUMENT_S_SUB_KEY_NAME = "sSubKeyName";
        internal const string ARGUMENT_S_VALUE_NAME = "sValueName";
        internal const string ARGUMENT_U_VALUE = "uValue";
        /// <summary>
        /// SCSI inquiry page code for the device identification page, matching the
        /// REG_DEVICE_IDENTIFIER_PAGE value name; eui and naa below name identifier formats found
        /// in that page.
        /// </summary>
        internal const byte DISK_IDENTIFIER_PAGE_CODE = 0x83;
        internal const string RDM_STORAGE_TYPE_EUI = "eui";
        internal const string RDM_STORAGE_TYPE_NAA = "naa";

        // for EnumValues
        internal const string PARAM_S_NAMES = "sNames";

        // HyperV V2
        // CIM virtual system type
        internal const ushort SETTING_TYPE_CURRENT = 3; // To check current value in StoredConfiguration VirtualSystemPath
        internal const ushort SETTING_TYPE_SNAPSHOT = 5; // To check snapshot value in StoredConfiguration VirtualSystemPath
        internal const string VIRTUAL_SYSTEM_TYPE_CURRENT_V2 = "Microsoft:Hyper-V:System:Realized";
        internal const string VIRTUAL_SYSTEM_TYPE_SNAPSHOT_V2 = "Microsoft:Hyper-V:Snapshot:Realized";
        /// <summary>
        /// Subtype string for a generation 2 machine, compared with
        /// PROPERTY_VIRTUAL_SYSTEM_SUB_TYPE.
        /// </summary>
        internal const string VIRTUAL_SYSTEM_SUBTYPE_GENERATION2 = "Microsoft:Hyper-V:SubType:2";

        // Cluster State
        internal const string SERVICE_NAME_CLUSTER_SERVICE = "ClusSvc";
        /// <summary>
        /// Win32_Service state text compared with PROPERTY_STATE for the cluster service named
        /// above; the comparison is on the exact string.
        /// </summary>
        internal const string SERVICE_STATE_RUNNING = "Running";

        #endregion

        #region VM Status
        /// <summary>
        /// EnabledState codes. The values from 32768 up belong to the older API's extended states,
        /// while the _V2 constants reuse small numbers. STATE_REBOOT and STATE_STARTING_V2 are both
        /// 10, so a bare EnabledState of 10 cannot be read without knowing which API produced it.
        /// </summary>
        internal const ushort STATE_UNKNOWN = 0; // Unknown
        internal const ushort STATE_ENABLED = 2; // Enabled<
        internal const ushort STATE_DISABLED = 3; // Disable
        internal const ushort STATE_REBOOT = 10; // Reboot
        internal const ushort STATE_PAUSED = 32768;
        internal const ushort STATE_SUSPENDED = 32769;
        internal const ushort STATE_STARTING = 32770;
        internal const ushort STATE_SNAPSHOTTING = 32771;
        internal const ushort STATE_MIGRATING = 32772;
        internal const ushort STATE_SAVING = 32773;
        internal const ushort STATE_STOPPING = 32774;
        internal const ushort STATE_PAUSING = 32776;
        internal const ushort STATE_RESUMING = 32777;
        internal const ushort STATE_RESET_V2 = 11; // Reset
        internal const ushort STATE_PAUSED_V2 = 9; // Paused
        internal const ushort STATE_SAVED_V2 = 6; // Suspended(=Saved)
        internal const ushort STATE_STARTING_V2 = 10; // Starting
        internal const ushort STATE_STOPPING_V2 = 4; // Stopping
        /// <summary>
        /// These are static readonly rather than const, so they cannot serve as case labels in a
        /// switch and must be compared with if or equality tests. JOB_RUNNING has the same 4096 as
        /// SHUTDOWN_STARTED.
        /// </summary>
        internal static readonly uint JOB_SUCCESS = 0; // Success
        internal static readonly uint JOB_RUNNING = 4096; // Started
        internal static readonly uint JOB_ACCESS_DENIED = 32769; // Access denied
        #endregion

        #region Shut down code
        internal const uint SHUTDOWN_SUCCESS = 0; // Success
        internal const uint SHUTDOWN_STARTED = 0x1000; // Started
        internal const uint SHUTDOWN_FAILED = 32768; // Failed
        internal const uint SHUTDOWN_ACCESS_DENIED = 32769; // Access Denied
        internal const uint SHUTDOWN_NOT_SUPPORTED = 32770; // Not Supported
        internal const uint SHUTDOWN_STATUS_UNKNOWN = 32771; // Status Unknown
        internal const uint SHUTDOWN_TIMEOUT = 32772; // Timeout
        internal const uint SHUTDOWN_INVALID_PARAMETER = 32773; // Invalid Parameter
        internal const uint SHUTDOWN_SYSTEM_IN_USE = 32774; // System In Use
        internal const uint SHUTDOWN_INVALIED_STATE = 32775; // Invalued State
        internal const uint SHUTDOWN__INCORRECT_DATA_TYPE = 32776; // Incorrect Data Type
        internal const uint SHUTDOWN_SYSTEM_UNAVAILABLE = 32777; // System Unavailable
        internal const uint SHUTDOWN_OUT_OF_MEMORY = 32778; // Out of Memory
        /// <summary>
        /// A plain static field rather than a const, holding an HRESULT in its unsigned form.
        /// </summary>
        internal static uint ERROR_DELETE_PENDING = 0x8007012F;
        #endregion

        #region HeartBeat StatusCode
        /// <summary>
        /// Heartbeat OperationalStatus codes; 2 is the only one that means the guest answered.
        /// </summary>
        internal const ushort HEARTBEAT_STATUS_OK = 2;
        internal const ushort HEARTBEAT_STATUS_ERROR = 6;
        internal const ushort HEARTBEAT_STATUS_NOCONTACT = 12;
        internal const ushort HEARTBEAT_STATUS_LOSTCOMMUNICATION = 13;
        #endregion
        #region Memoey Weight Coefficient
        // To calculate memory weight under windows2008R2
        // "memory_weight_coffecient = 500(%)" when "weight = 0"
        // "memory_weight_coffecient = 1000(%)" when "weight = 1000"
        // "memory_weight_coffecient = x(%)" when "weight = y"
        // x = 5y + 500
        internal const uint MEMORY_WEIGHT_COEFFICIENT = 5;

        // under windows2008R2
        internal const uint WINDOWS2008R2_MEMORY_WEIGHT_MAX = 10000;
        internal const uint WINDOWS2008R2_MEMORY_WEIGHT_DEFAULT = 5000;
        #endregion

        #region Memory maximum size
        // windows2016 is 1048576
        internal const uint WINDOWS2016_G1_MEMORY_MAX = 1048576;
        #endregion

        #region VM Summay
        /// <summary>
        /// Numbers for PARAM_REQUESTED_INFORMATION in the summary request. The gap between 4 and
        /// 100 means these cannot be treated as a dense array index; each code must be looked up by
        /// value.
        /// </summary>
        internal const uint SUMMARY_NAME = 0;
        internal const uint SUMMARY_ELEMENT_NAME = 1;
        internal const uint SUMMARY_NUMBER_OF_PROCESSORS = 4;
        internal const uint SUMMARY_ENABLED_STATE = 100;
        internal const uint SUMMARY_PROCESSOR_LOAD = 101;
        internal const uint SUMMARY_MEMORY_USAGE = 103;
        internal const uint SUMMARY_HEARTBEAT = 104;
        internal const uint SUMMARY_UPTIME = 105;
        internal const uint SUMMARY_MEMORY_AVAILABLE = 112;
        #endregion

        // Virtual Network Info
        #region Virtual Network Info
        // It's maximum value must be UInt32, the Count of VirtualSwitch.
        internal const uint VS_NUM_LEARNABLE_ADDRESS = 2048;
        internal const string MODEL_NAME = "Hyper-V Virtual Network";
        /// <summary>
        /// The trailing '#' and the "PG:" prefix make generated switch names and port group names
        /// recognisable by their text.
        /// </summary>
        internal const string VIRTUAL_SWITCH_DEFAULT_NAME = "Virtual Network#";
        internal const string PORT_GROUP_NAME_PREFIX = "PG:";
        internal const string LEGACY_NETWORK_ADAPTER_NAME_PREFIX = "Legacy";
        #endregion

        #region Virtual NIC Count
        /*
         *  HyperV supports 8 synthetic NICs per VM, but company standard is 10.
         *  HyperV supports 4 emulated NICs per VM.
         *  
         */
        internal const int DEFAULT_NIC_MAX_COUNT = 10; // Company standard value
        /// <summary>
        /// The emulated and synthetic limits are per-type caps; DEFAULT_NIC_MAX_COUNT applies to
        /// the total, which is less than the 12 the two caps would allow together.
        /// </summary>
        internal const int DEFAULT_EMULATED_NIC_MAX_COUNT = 4;

        // synthetic NIC
        internal const int DEFAULT_SYNTHETIC_NIC_MAX_COUNT = 8;
        #endregion Virtual NIC Count

        #region Virtual Disk size
        /// <summary>
        /// Sizes are in megabytes: 2040 × 1024 = 2088960 for VHD and 64 × 1024 × 1024 = 67108864
        /// for VHDX, so a VHDX can be about 32 times larger.
        /// </summary>
        internal const int VHD_MIN_SIZE_MB = 3;             // 3MB
        internal const int VHD_MAX_SIZE_MB = 2088960;       // 2040GB
        internal const int VHDX_MAX_SIZE_MB = 67108864;     // 64TB
        #endregion

        #region Virtual IDECountrol
        /// <summary>
        /// Two controllers with two channels each give four IDE locations; the SCSI limits below
        /// give 4 × 64 = 256 SCSI locations.
        /// </summary>
        internal const uint IDE_CONTROLLER_MAX = 2;
        internal const uint IDE_CHANNEL_MAX = 2;
        #endregion

        #region Virtual SCSI Control
        internal const uint SCSI_CONTROLLER_MAX = 4;
        internal const uint SCSI_CHANNEL_MAX = 64;
        internal const string IDE_GUID = "83F8638B-8DCA-4152-9EDA-2CA8B33039B4";
        #endregion

        #region Windows Server 2012 R2 IOPS Control
        /// <summary>
        /// Upper bound used for the IOPS properties (PROPERTY_IOPS_LIMIT and
        /// PROPERTY_IOPS_RESERVATION); it fits in a uint, whose maximum is about 4.29 billion.
        /// </summary>
        internal const uint WINDOWS2012R2_IOPS_MAX = 1000000000;
        #endregion

        #region AutomaticStartupAction
        /// <summary>
        /// Numeric values for PROPERTY_AUTOMATIC_STARTUP_ACTION and, in the next region,
        /// PROPERTY_AUTOMATIC_SHUTDOWN_ACTION; both sets run 0 to 2.
        /// </summary>
        internal const ushort STARTUP_ACTION_NONE = 0;
        internal const ushort STARTUP_ACTION_RESTART_IF_PREVIOUSLY_RUNNING = 1;
        internal const ushort STARTUP_ACTION_ALWAYS_STARTUP = 2;
        #endregion

        #region AutomaticShutdownAction
        internal const ushort SHUTDOWN_ACTION_TURNOFF = 0;
        internal const ushort SHUTDOWN_ACTION_SAVESTATE = 1;
        internal const ushort SHUTDOWN_ACTION_SHUTDOWN = 2;
        #endregion

        #region MAC Address
        internal const string MAC_ADDRESS_UNASSIGNED = "000000000000";
        internal const string FLAG_DYNAMIC_MAC_ADDRESS = "FALSE";
        internal const string MAC_ADDRESS_RANGE_MIN = "MinimumMacAddress";
        internal const string MAC_ADDRESS_RANGE_MAX = "MaximumMacAddress";
        
        /// <summary>
        /// Registry value name; the MAC range start name below keeps its own spelling, which must
        /// match the stored value exactly.
        /// </summary>
        internal const string GENERALPARAMETER_KEY_ENABLE_MACRANGE = "EnableMACAddressRange";
        /// <summary>
        /// Inclusive bounds of a range whose top 24 bits are fixed, so it spans 0x00155DFFFFFF −
        /// 0x00155D000000 + 1 = 16,777,216 addresses; the values are UInt64 because a MAC is 48
        /// bits.
        /// </summary>
        internal const UInt64 HYPERV_MACADDRESS_RANGE_MIN = 0x00155D000000;
        internal const UInt64 HYPERV_MACADDRESS_RANGE_MAX = 0x00155DFFFFFF;
        internal const string MAC_ADDRESS_RANGE_START = "MACAdressRangeStart";
        #endregion

        #region Calc probably version user defined erea used 
        internal const string DIR_VIRTUAL_MACHINES = "Virtual Machines";
        internal const string DIR_VIRTUAL_HARD_DISKS = "Virtual Hard Disks";
        internal const string DIR_SNAPSHOTS = "Snapshots";
        /// <summary>
        /// Starts with a backslash and has no drive letter, so it has to be appended to a drive
        /// such as the SystemDrive value by string concatenation. Path.Combine("C:",
        /// DIR_DEFAULT_VM) would return DIR_DEFAULT_VM alone, because a second argument that starts
        /// with a backslash is treated as rooted.
        /// </summary>
        internal const string DIR_DEFAULT_VM = @"\ProgramData\Microsoft\Windows\Hyper-V";
        /// <summary>
        /// The trailing space is part of the prefix, so the prefix and the name it precedes are
        /// joined without a separator.
        /// </summary>
        internal const string DIR_PLANNED_PREFIX = "Planned ";
        #endregion

        #region HyperV V2 Job State
        /// <summary>
        /// Job states run from 2 (new) to 11. The values 7 (completed), 8 (terminated), 9 (killed)
        /// and 10 (exception) are end states, so a loop polling PROPERTY_JOB_STATE should stop on
        /// any of them, not only on 7.
        /// </summary>
        internal const ushort JOB_STATE_NEW = 2;
        internal const ushort JOB_STATE_STARTING = 3;
        internal const ushort JOB_STATE_RUNNING = 4;
        internal const ushort JOB_STATE_SUSPENDED = 5;
        internal const ushort JOB_STATE_SHUTINGDOWN = 6;
        internal const ushort JOB_STATE_COMPLETED = 7;
        internal const ushort JOB_STATE_TERMINATED = 8;
        internal const ushort JOB_STATE_KILLED = 9;
        internal const ushort JOB_STATE_EXCEPTION = 10;
        internal const ushort JOB_STATE_SERVICE = 11;

        // Job RequestedState
        internal const ushort JOB_REQUEST_STATE_TERMINATE = 4;
        internal const ushort JOB_REQUEST_STATE_KILL = 5;
        #endregion

        #region 
        /// <summary>
        /// Each prefix includes the '=' so that what follows in a path is the key value.
        /// </summary>
        internal const string WIN32_MOUNT_POINT_DIRECTORY_PREFIX = @"Win32_Directory.Name=";
        internal const string WIN32_MOUNT_POINT_VOLUME_PREFIX = @"Win32_Volume.DeviceID=";
        #endregion

        #region Loggning Flags
        internal const string FLAG_INTERNALPORT = "_InternalPort";
        internal const string FLAG_EXTERNALPORT = "_ExternalPort";
        #endregion

        #region Disk Access check parameter
        internal const string DIR_NAME_FOR_DISK_ACCESS_TEST = "DiskAccessTest";
        #endregion

        #region Check Disk Health Mode
        internal const uint CHECK_DISK_DEFAULT = 0;
        internal const uint CHECK_DISK_SUPPRESSES = 6;
        #endregion

        #region Method can not find file
        internal const string ERROR_INVALID_ADDRESS = "0x800701E7";
        #endregion

        /// <summary>
        /// Format "Microsoft:{VM-GUID}" in ECL.
        /// </summary>
        internal const string MICROSOFT_INSTANCE_ID_FORMAT = "Microsoft:{0}";
        /// <summary>
        /// "Microsoft:" is Head format in ECL.
        /// </summary>
        internal const string MICROSOFT_INSTANCE_ID_HEAD = "Microsoft:";

        #region FileSystem
        /// <summary>
        /// FileSystem value reported for cluster shared volumes, compared with
        /// PROPERTY_FILE_SYSTEM.
        /// </summary>
        internal const string FILE_SYSTEM_TYPE_CSV = "CSVFS";
        #endregion

        #region VHD file name
        internal const string INTEGRATION_SERVICE_SETUP_DISK_NAME = "vmguest.iso";
        /// <summary>
        /// Signatures checked by IsVhdFile, anywhere in a file's last 512 bytes, and by IsVhdxFile,
        /// which must match the first 8 bytes exactly.
        /// </summary>
        internal const string KEYWORD_VHD_FILE = "conectix";
        internal const string KEYWORD_VHDX_FILE = "vhdxfile";
        #endregion

        #region Hyper-V Generation
        /// <summary>
        /// Option key whose value is one of the two strings below; PRODUCT_NAME_G1 and
        /// PRODUCT_NAME_G2 at the end of the class are the matching product name strings.
        /// </summary>
        internal const string KEY_VM_HW_FIRMWARE = "vm.hw.firmware";
        internal const string PROPERTY_VM_HW_GENERATION1 = "bios";
        internal const string PROPERTY_VM_HW_GENERATION2 = "efi";
        #endregion Hyper-V Generation

        #region Hyper-V Option

        #region Auto Start
        /// <summary>
        /// Option keys and their string values; the values are plain lowercase text, and any
        /// comparison must use the same case unless it is case-insensitive.
        /// </summary>
        internal const string KEY_VM_STARTUP_ACTION = "vm.startup.action";
        internal const string PROPERTY_VALUE_VM_STARTUP_ACTION_NO = "no";
        internal const string PROPERTY_VALUE_VM_STARTUP_ACTION_RECOVERY = "recovery";
        internal const string PROPERTY_VALUE_VM_STARTUP_ACTION_AUTO = "auto";
        internal const string KEY_VM_STARTUP_DELAYTIME = "vm.startup.delaytime";
        #endregion Auto Start

        #region Auto Shut Down
        internal const string KEY_VM_SHUTDOWN_ACTION = "vm.shutdown.action";
        internal const string PROPERTY_VALUE_VM_SHUTDOWN_ACTION_SAVE = "save";
        internal const string PROPERTY_VALUE_VM_SHUTDOWN_ACTION_STOP = "stop";
        internal const string PROPERTY_VALUE_VM_SHUTDOWN_ACTION_SHUTDOWN = "shutdown";
        #endregion Auto Shut Down

        #region Logged on Virtual NIC connect
        /// <summary>
        /// The trailing comments give the expected value type of these keys.
        /// </summary>
        internal const string KEY_VM_VNIC_LEGACY = "vm.vnic.legacy"; // (bool)
        internal const string KEY_VM_VNIC_DEVICE_PROTECTED = "vm.vnic.device:protected"; // (bool)
        #endregion Logged on Virtual NIC

        #region Logical Processors
        internal const string KEY_VM_VCPU_COMPATIBILITY = "vm.vcpu.compatibility";
        #endregion Logical Processors

        #region NUMA
        internal const string KEY_VM_VCPU_NUMA_MAXNODE = "vm.vcpu.numa.maxnode";
        internal const string KEY_VM_VCPU_NUMA_MAXPROCESSOR = "vm.vcpu.numa.maxprocessor";
        internal const string KEY_VM_VCPU_NUMA_MAXMEMORY = "vm.vcpu.numa.maxmemory";
        #endregion NUMA

        #region Boot settings
        internal const string KEY_VM_HW_BOOT_FIRST = "vm.hw.boot.first";
        internal const string PROPERTY_VALUE_VM_BOOT_FIRST_CD = "cd";
        internal const string PROPERTY_VALUE_VM_BOOT_FIRST_DISK = "disk";
        internal const string PROPERTY_VALUE_VM_BOOT_FIRST_VNIC = "vnic";
        internal const string PROPERTY_VALUE_VM_BOOT_FIRST_FLOPPY = "floppy";
        #endregion Boot settings
        #endregion Hyper-V Option

        #region For HyperV V2 VM Management

        /// <summary>
        /// Property names read from a job object once a method has returned JOB_RUNNING: JobState,
        /// and the error fields when the job ends badly.
        /// </summary>
        internal const string PROPERTY_JOB_STATE = "JobState";
        internal const string PROPERTY_ERROR_SUMMARY_DESCRIPTION = "ErrorSummaryDescription";
        internal const string PROPERTY_ERROR_DESCRIPTION = "ErrorDescription";
        internal const string PROPERTY_ERROR_CODE = "ErrorCode";

        internal const string METHOD_REQUEST_STATE_CHANGE = "RequestStateChange";

        internal const string ARGUMENT_REQUESTED_STATE = "RequestedState";
        internal const string ARGUMENT_RETURN_VALUE = "ReturnValue";

        /// <summary>
        /// Visible only to derived classes. The file name and the version parts form the build that
        /// the RTM constants and the R2SP1 constants are compared against.
        /// </summary>
        protected const string FILE_VMMS = "vmms.exe";
        protected const uint HYPERV_RTM_MAJOR = 6;
        protected const uint HYPERV_RTM_MINOR = 0;
        protected const uint HYPERV_RTM_BUILD = 6001;
        protected const uint HYPERV_RTM_REVISION = 18016;
        protected const uint HYPERV_R2SP1_MAJOR = 1;
        protected const uint HYPERV_R2SP1_BUILD = 7601;

        // OsVersion
        internal const uint WS2008R2_MAJOR = 6;
        internal const uint WS2008R2_MINOR = 1;
        internal const uint WS2012_MAJOR = 6;
        internal const uint WS2012_MINOR = 2;
        internal const uint WS2012R2_MAJOR = 6;
        internal const uint WS2012R2_MINOR = 3;
        internal const uint WS2016_MAJOR = 10;
        internal const uint WS2016_MINOR = 0;

        // Virtual Disk
        internal const string VIRTUAL_DISK_FILE_SUFFIX_VHD = ".vhd";
        internal const string VIRTUAL_DISK_FILE_SUFFIX_VHDX = ".vhdx";

        // Saved State Disk
        internal const string SAVED_STATE_FILE_SUFFIX_VSV = ".vsv";
        internal const string SAVED_STATE_FILE_SUFFIX_BIN = ".bin";

        // Snapshot Point Disk
        internal const string SNAPSHOT_DISK_FILE_SUFFIX_AVHD = ".avhd";
        internal const string SNAPSHOT_DISK_FILE_SUFFIX_AVHDX = ".avhdx";

        // ISO file
        internal const string FILE_EXTENSION_ISO = ".iso";

        // Replication mode
        internal const int REPLICA_MODE_NONE = 0;
        internal const int REPLICA_MODE_PRIMARY = 1;
        internal const int REPLICA_MODE_RECOVERY = 2;
        internal const int REPLICA_MODE_TEST_REPLICATION = 3;

        // VM definition
        internal const string VMDEF_PATH = @"Virtual Machines";
        internal const string VMDEF_SUFFIX = ".xml";
        internal const string VMDEF_SUFFIX_2016 = ".vmcx";
        internal const string VMDEF_SUFFIX_2016_2 = ".vmrs";

        // Registory Key Property
        internal const string CLUSTER_ID = "ID";

        // Registory Key Port Group Path
        internal const string REGISTRY_PATH_FOR_PORT_GROUP_FORMAT = @"SOFTWARE\CALTETIX\PVM\SwitchList\{0}";
        internal const string REGISTRY_PATH_FOR_PORT_GROUP = @"SOFTWARE\CALTETIX\PVM\SwitchList";

        // Misc
        internal const string RPC_ACCESS_FAIL_PREFIX = "RPC";
        /// <summary>
        /// The first two octets of the IPv4 link-local block, kept as text for a prefix test on
        /// address strings.
        /// </summary>
        internal const string IPV4_LINK_LOCAL = "169.254";
        /// <summary>
        /// PRODUCT_NAME_G1 is a prefix of PRODUCT_NAME_G2, so a StartsWith or Contains test for G1
        /// also matches G2; test for G2 first or compare the whole string.
        /// </summary>
        internal const string PRODUCT_NAME_G1 = "Hyper-V Virtual Machine";
        internal const string PRODUCT_NAME_G2 = "Hyper-V Virtual Machine G2";
        #endregion

        #region Translate the PortFeatureType
        /// <summary>
        /// Maps each PortFeatureType to the feature id string used for switch port feature
        /// settings, through PROPERTY_FEATURE_ID and the feature settings methods. An enum value
        /// with no case, such as one cast from an unlisted int, reaches default and throws
        /// ManagementException.
        /// </summary>
        internal static string GetPortFeatureId(PortFeatureType featureType)
        {
            switch (featureType)
            {
                case PortFeatureType.Acl:
                    return "998BEF4A-5D55-492A-9C43-8B2F5EAE9F2B";
                case PortFeatureType.Bandwidth:
                    return "24AD3CE1-69BD-4978-B2AC-DAAD389D699C";
                case PortFeatureType.Offload:
                    return "C885BFD1-ABB7-418F-8163-9F379C9F7166";
                case PortFeatureType.Profile:
                    return "9940CD46-8B06-43BB-B9D5-93D50381FD56";
                case PortFeatureType.Security:
                    return "776E0BA7-94A1-41C8-8F28-951F524251B5";
                case PortFeatureType.Vlan:
                    return "952C5004-4465-451C-8CB8-FA9AB382B773";
                default:
                    throw new ManagementException("The given port feature type is unrecognized.");
            }
        }

        #endregion

        #region Conditions of WQL SQL
        //For condition clause
        internal static string NullCondition(string PropertyName)
        {
            // For example, NullCondition(PROPERTY_PARENT) gives "Parent is NULL". This is the only
            // helper that matches a missing value, since Condition with a null value compares
            // against an empty string. The property name is inserted without escaping.
            return String.Format("{0} is NULL", PropertyName);
        }

        //For condition clause
        internal static string Condition(string PropertyName, Object PropertyValue)
        {
            // Quotes the escaped value, so Condition("ElementName", @"a'b\c") gives
            // ElementName='a\'b\\c'. A null value becomes ElementName='', which matches an empty
            // string, not NULL.
            return String.Format("{0}='{1}'", PropertyName, EscapeWQL(PropertyValue));
        }

        //For Int32
        internal static string Condition(string PropertyName, Int32 PropertyValue)
        {
            // Overload resolution picks this unquoted form for int and also for ushort, short and
            // byte arguments, through implicit widening. So Condition(PROPERTY_RESOURCE_TYPE,
            // RESOURCE_TYPE_DISK) gives ResourceType=21, while uint and string values fall to the
            // Object overload and are quoted.
            return String.Format("{0}={1}", PropertyName, EscapeWQL(PropertyValue));
        }

        // For != conditional sentence
        internal static string NotCondition(string PropertyName, Object PropertyValue)
        {
            // Only an Object overload exists, so numbers are boxed and quoted:
            // NotCondition(PROPERTY_ENABLED_STATE, STATE_DISABLED) gives EnabledState!='3'.
            return String.Format("{0}!='{1}'", PropertyName, EscapeWQL(PropertyValue));
        }

        // For duplex conditional sentence
        internal static string Condition(string PropertyName, Object PropertyValue, string PropertyName2, Object PropertyValue2)
        {
            // Joins two quoted equality tests with "and"; for example, names Name and Type with
            // values "x" and 5 give Name='x' and Type='5'.
            return Condition(PropertyName, PropertyValue) + " and " + Condition(PropertyName2, PropertyValue2);
        }

        // For duplex conditional sentence
        internal static string Condition(string PropertyName, Int32 PropertyValue, string PropertyName2, Int32 PropertyValue2)
        {
            // Chosen when both values are int-compatible, giving unquoted tests such as
            // ResourceType=21 and Address=0; if only one is numeric, the Object overload is chosen
            // and both are quoted.
            return Condition(PropertyName, PropertyValue) + " and " + Condition(PropertyName2, PropertyValue2);
        }

        // For or conditional sentence
        internal static string ConditionOr(string PropertyName, IEnumerable<Object> PropertyValues)
        {
            // Every value passes through the Object overload because the loop variable is typed
            // object, so numbers come out quoted as well. An empty sequence yields an empty
            // string, which must not be appended after "and" on its own.
            List<string> tmps = new List<string>();
            foreach (var v in PropertyValues)
            {
                tmps.Add(Condition(PropertyName, v));
            }

            // The result has no parentheses, and AND binds tighter than OR in WQL, so a caller
            // that combines it with other "and" terms must wrap it: values 'a' and 'b' give
            // Name='a' OR Name='b'.
            return String.Join(" OR ", tmps);
        }

        // For triple conditional sentence
        internal static string Condition(string PropertyName, Object PropertyValue, string PropertyName2, Object PropertyValue2, string PropertyName3, Object PropertyValue3)
        {
            // Same pattern extended to three quoted tests, all joined with "and".
            return Condition(PropertyName, PropertyValue) + " and " + Condition(PropertyName2, PropertyValue2) + " and " + Condition(PropertyName3, PropertyValue3);
        }

        //escape "\" and "'" character
        internal static string EscapeWQL(Object Value)
        {
            // A null value returns an empty string, so the quoted helpers emit '' rather than
            // failing.
            if (Value == null)
            {
                return string.Empty;
            }
            // Backslashes are doubled before quotes are escaped. With the opposite order, "'"
            // would become \' and then \\', which ends the string literal early; with this order
            // it's becomes it\'s.
            return Value.ToString().Replace(@"\", @"\\").Replace("'", @"\'");
        }
        #endregion Conditions of WQL SQL

        #region Management error log
        /// <summary>
        /// Writes the error code and, when the exception carries a WMI error object, its
        /// Description and StatusCode fields at Debug level; a null exception logs nothing.
        /// </summary>
        internal static void ManagementErrorLog(ManagementException e)
        {
            if (e != null)
            {
                HyperVWMIBase.Debug.Log("Error Code: {0}", e.ErrorCode);
                if (e.ErrorInformation != null)
                {
                    HyperVWMIBase.Debug.Log("Error Description: {0}", e.ErrorInformation[HyperVWMIBase.PARAM_DESCRIPTION]);
                    HyperVWMIBase.Debug.Log("Error Status: {0}", e.ErrorInformation[HyperVWMIBase.PARAM_STATUS_CODE]);
                }
            }
        }
        #endregion

        #region Management error exception
        internal static void ManagementErrorException(string message, Exception e)
        {
            // Returns without doing anything for a null exception or any type other than
            // ManagementException, so callers have to deal with other exceptions themselves. The
            // thrown OperationException keeps only the text of the original exception, not the
            // exception itself.
            if (e != null && e is ManagementException)
            {
                throw new OperationException(String.Format("{0} {1}", message, string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, e.Message)));
            }
        }
        #endregion

        #region Analyse WMI path using regular expression 
        internal static string GetPropertyFromWMIPath(string WMIPath, string property)
        {
            if (string.IsNullOrEmpty(WMIPath) || string.IsNullOrEmpty(property))
            {
                return null;
            }
            try
            {
                // \W requires a non-word character just before the name, so asking for "Name" in a
                // path containing ElementName="a",Name="b" skips ElementName and returns b. Only
                // the first match is returned. The property is not regex-escaped, so it must be a
                // plain identifier.
                string pattern = @"\W"+ property + "=\"([^\"]*)\"";
                Match m = System.Text.RegularExpressions.Regex.Match(WMIPath, pattern);
                if (m.Success)
                {
                    return m.Groups[1].Value;
                }
            }
            catch (Exception e)
            {
                // Any regex failure is logged and falls through to the null return, so callers see
                // the same result as when no match is found.
                HyperVWMIBase.Debug.Log("Failed to analyse: {0}, {1}, {2}", WMIPath, property, e.Message);
            }
            return null;
        }

        internal static string GetGuidFromWMIPath(string WMIPath)
        {
            // WMIPath must not be null, because its Length is read before the try; a string
            // shorter than a GUID's 36-character hyphenated form returns null at once.
            int strlen = WMIPath.Length;
            if (strlen < Guid.Empty.ToString().Length)
            {
                return null;
            }
            try
            {
                // Matches the first 8-4-4-4-12 hex group anywhere in the path, braces not included
                // and case kept, so a path containing "{5C1A0B2D-…}" returns the GUID without its
                // braces.
                string pattern = @"[A-Fa-f0-9]{8}(-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}";
                Match m = System.Text.RegularExpressions.Regex.Match(WMIPath, pattern);
                if (m.Success)
                {
                    return m.Groups[0].Value;
                }
            }
            catch (Exception e)
            {
                HyperVWMIBase.Debug.Log("Failed to analyse: {0}, {1}", WMIPath, e.Message);
            }
            return null;
        }
        #endregion

        /*  ManagementBaseObject --> Derived --> ManagementObject
         *                                   --> ManagementClass
         * 
         * mo[PropertyName] == null --> can't convert to string 
         */
        #region WMI object attribute string value
        internal static String GetString(ManagementBaseObject mo, String PropertyName)
        {
            // A NULL property value comes back as null, but a property that holds a non-string
            // type throws InvalidCastException at the cast.
            if (mo == null || String.IsNullOrEmpty(PropertyName))
            {
                return null;
            }
            return (String)mo[PropertyName];
        }
        #endregion

        #region String value to DateTime
        internal static DateTime GetDatetime(ManagementBaseObject mo, String PropertyName)
        {
            if (mo == null || String.IsNullOrEmpty(PropertyName))
            {
                // DateTime.MinValue is the sentinel for a missing object or property name; a
                // present property is read as a DMTF date string and converted to a DateTime.
                return DateTime.MinValue;
            }
            return ManagementDateTimeConverter.ToDateTime((String)mo[PropertyName]);
        }
        #endregion

        #region WMI atrribute (any type)
        /// <summary>
        /// GetValue と同じだが、プロパティが NULL のときは null を返す。
        /// </summary>
        internal static T? GetNullableValue<T>(ManagementBaseObject mo, String PropertyName) where T : struct
        {
            if (mo == null || String.IsNullOrEmpty(PropertyName) || mo[PropertyName] == null)
            {
                return null;
            }
            // The boxed value is unboxed, not converted, so T must be the property's exact CIM
            // type: reading a uint16 property as GetNullableValue<uint> throws
            // InvalidCastException.
            return (T)mo[PropertyName];
        }

        internal static T GetValue<T>(ManagementBaseObject mo, String PropertyName) where T : struct
        {
            if (mo != null && !String.IsNullOrEmpty(PropertyName))
            {
                Object obj = mo[PropertyName];
                if (obj != null)
                {
                    return (T)mo[PropertyName];
                }
            }
            // A missing object, an empty name and a NULL property all return default(T), such as
            // 0, which cannot be told apart from a real zero; use GetNullableValue where that
            // matters.
            return default(T);
        }
        #endregion

        #region Method invoke using u=lambdaException
        internal static ManagementBaseObject InvokeMethod(ManagementObject WMIObject, string MethodName, Action<ManagementBaseObject> SetParameters)
        {
            // The input parameter object is disposed when the using block ends, but the output
            // object returned by InvokeMethod is not, so the caller owns it and should dispose it.
            // SetParameters runs before the call, so all inputs must be set inside it.
            using (ManagementBaseObject parameters = WMIObject.GetMethodParameters(MethodName))
            {
                SetParameters(parameters);
                return WMIObject.InvokeMethod(MethodName, parameters, null);
            }
        }
        #endregion

        #region Simple method invocation with no parameters or return value
        internal static ManagementBaseObject InvokeMethod(ManagementObject WMIObject, string MethodName)
        {
            using (ManagementBaseObject parameters = WMIObject.GetMethodParameters(MethodName))
            {
                // The method's parameter object is still fetched and passed, so in-parameters keep
                // their defaults.
                return WMIObject.InvokeMethod(MethodName, parameters, null);
            }
        }
        #endregion

        #region Method invocation with no return Value
        internal static void InvokeMethodNoReturnValue(ManagementObject WMIObject, string MethodName, Action<ManagementBaseObject> SetParameters)
        {
            // The output object is disposed unread, so a ReturnValue such as JOB_RUNNING or an
            // error code is dropped; callers that need it must use InvokeMethod instead.
            using (ManagementBaseObject outputParameters = InvokeMethod(WMIObject, MethodName, SetParameters))
            { }
        }
        #endregion

        #region Simple method invocation with no parameters or return value
        internal static void InvokeMethodNoReturnValue(ManagementObject WMIObject, string MethodName)
        {
            using (ManagementBaseObject outputParameters = InvokeMethod(WMIObject, MethodName))
            { }
        }
        #endregion

        // The extension of VHD or VHDX
        internal static bool IsVhdSuffix(string path)
        {
            // Path.GetExtension returns only the last extension with its dot, compared
            // case-insensitively: "disk.VHDX" is true, while "disk.avhd" gives ".avhd" and is
            // false here.
            if (System.IO.Path.GetExtension(path).Equals(VIRTUAL_DISK_FILE_SUFFIX_VHD, StringComparison.OrdinalIgnoreCase) ||
                System.IO.Path.GetExtension(path).Equals(VIRTUAL_DISK_FILE_SUFFIX_VHDX, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        // The extension of AVHD or AVHDX
        internal static bool IsAvhdSuffix(string path)
        {
            // Checked separately from IsVhdSuffix because ".avhd" and ".vhd" are different
            // extension strings; "snap.AVHDX" is true.
            if (System.IO.Path.GetExtension(path).Equals(SNAPSHOT_DISK_FILE_SUFFIX_AVHD, StringComparison.OrdinalIgnoreCase) ||
                System.IO.Path.GetExtension(path).Equals(SNAPSHOT_DISK_FILE_SUFFIX_AVHDX, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        // VHD detection logic was set to be Win2012 R2 CBT, reading the keywords in the file structure.
        internal static bool IsVhdFile(string filename)
        {
            byte[] headerBytes = new byte[512];
            char[] headerChars = new char[512];
            try
            {
                using (System.IO.FileStream vhdStream = new System.IO.FileStream(filename, System.IO.FileMode.Open))
                {
                    // The signature is looked for in the last 512 bytes of the file. A file
                    // shorter than that makes the seek fail, and, like a file that cannot be
                    // opened, lands in the catch and returns false.
                    vhdStream.Seek(-512, System.IO.SeekOrigin.End);
                    vhdStream.Read(headerBytes, 0, 512);
                }
            }
            catch
            {
                // Error happen when open the file. Return that is not vhd file.
                return false;
            }

            System.Text.Encoding asciiEncoding = System.Text.Encoding.ASCII;
            Decoder asciiDecoder = asciiEncoding.GetDecoder();
            asciiDecoder.GetChars(headerBytes, 0, 512, headerChars, 0);
            // The ASCII decoder turns non-ASCII bytes into replacement characters and keeps NUL
            // bytes, so the string is always 512 characters long and the signature is found
            // wherever it appears in that block.
            string readHeaderKeywords = String.Join("", headerChars);

            if (readHeaderKeywords.Contains(HyperVWMIBase.KEYWORD_VHD_FILE))
            {
                return true;
            }

            return false;
        }

        // VHDX detection logic was set to be R2012 CBT, see if the file begin with "vhdxfile"
        internal static bool IsVhdxFile(string filename)
        {
            // Only the first 8 bytes, the length of the signature, are read.
            byte[] headerBytes = new byte[(KEYWORD_VHDX_FILE.Length)];
            char[] headerChars = new char[(KEYWORD_VHDX_FILE.Length)];
            try
            {
                using (System.IO.FileStream vhdStream = new System.IO.FileStream(filename, System.IO.FileMode.Open))
                {
                    vhdStream.Seek(0, System.IO.SeekOrigin.Begin);
                    // A file shorter than 8 bytes leaves the rest of the buffer as zeros, which
                    // decode to NUL characters and make the equality test fail, returning false.
                    vhdStream.Read(headerBytes, 0, KEYWORD_VHDX_FILE.Length);
                }
            }
            catch
            {
                // Error happen when open the file. Return that is not vhd file.
                return false;
            }

            System.Text.Encoding asciiEncoding = System.Text.Encoding.ASCII;
            Decoder asciiDecoder = asciiEncoding.GetDecoder();
            asciiDecoder.GetChars(headerBytes, 0, KEYWORD_VHDX_FILE.Length, headerChars, 0);
            string readHeaderKeywords = String.Join("", headerChars);

            // Equals is an exact, case-sensitive ordinal comparison at offset 0, unlike the
            // Contains search that IsVhdFile does over the whole footer.
            if (readHeaderKeywords.Equals(KEYWORD_VHDX_FILE))
            {
                return true;
            }

            return false;
        }

        #region Logger

        internal static Logger Error
        {
            // Each property returns the matching Logger level, so code in this assembly can write
            // HyperVWMIBase.Debug.Log as the helpers above do.
            get { return Logger.Error; }
        }

        internal static Logger Warning
        {
            get { return Logger.Warning; }
        }

        internal static Logger Info
        {
            get { return Logger.Info;}
        }

        internal static Logger Debug
        {
            get { return Logger.Debug ; }
        }

        internal static Logger Trace
        {
            get { return Logger.Trace ; }
        }

        internal static Logger TraceAll
        {
            get { return Logger.TraceAll ; }
        }


        #endregion

        /// <summary>
        /// Must stay declared before registry: static field initializers run in textual order, so
        /// if they were swapped, RegistryUtility would be built with a null path.
        /// </summary>
        private static readonly string REGISTRY_PATH = @"SOFTWARE\CALTETIX\PVM\Provider\VM\HyperV";
        internal static RegistryUtility registry = new RegistryUtility(REGISTRY_PATH);

        /// <summary>
        /// Registry value names paired with the defaults declared next to them.
        /// </summary>
        internal static readonly string KEY_UNREGISTER_WAIT_TIME = "UnregisterWaitTime";
        internal static readonly int DEFAULT_UNREGISTER_WAIT_TIME = 1000;

        internal static readonly string KEY_REGISTRY_ISO_FOLDER = "ISOFolder";
        internal static readonly string DEFAULT_ISO_FOLDER = "ISO";

        /// <summary>
        /// Starts with a space so it can be appended straight after a name.
        /// </summary>
        internal static readonly string FILE_MISSING_SUFFIX = " (Missing)";
        internal static string ConfigurationFilePath = "ConfigurationFilePath";
        internal static string SnapshotConfigurationFileRoot = "SnapshotDataRoot";      
    }
}
