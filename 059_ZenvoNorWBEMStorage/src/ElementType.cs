/*
 * Lists the kinds of CIM storage elements as an enum, and tags each member with a
 * System.ComponentModel Description that names a display category. Many members share a category,
 * so the Description groups several members under one label: for example, five registered-profile
 * variants all read "Profile". The member names match CimElementType in this namespace. Neither
 * enum assigns explicit values, so each member's number is its position in the list, and the two
 * orders differ. Reading a Description means fetching the attribute through reflection on the
 * member's field, because enum values carry no text of their own.
 */
using System.ComponentModel;

namespace ZenvoNor.WBEM.Storage
{
    public enum ElementType
    {
        /// <summary>
        /// None is position zero, so it is also default(ElementType), the value an unassigned
        /// ElementType field or property holds. Its label is "Folder", not an empty category, so a
        /// defaulted element still gets a readable group.
        /// </summary>
        [Description("Folder")] None,

        [Description("Profile")] CIM_RegisteredProfileOfAutonomous,
        [Description("Profile")] CIM_RegisteredProfileOfRegistration,
        [Description("Profile")] CIM_RegisteredProfileOfSmis,
        [Description("Profile")] CIM_RegisteredProfileToProfile,
        [Description("Profile")] CIM_RegisteredProfile,

        [Description("Server")] CIM_ObjectManager,
        [Description("ComputerSystem")] CIM_ComputerSystem,
        [Description("ComputerSystem")] CIM_PhysicalPackageFromComputerSystem,
        [Description("StorageProcessor")] CIM_ProcessorSystem,
        [Description("StoragePool")] CIM_StoragePoolOfPrimordial,
        [Description("StoragePool")] CIM_StoragePoolOfConcrete,
        [Description("StoragePool")] CIM_StoragePoolOfSnap,
        /// <summary>
        /// This member sits earlier here than in CimElementType, where it follows the capability
        /// entries. Every later member therefore has a different number in the two enums. For
        /// example, CIM_StorageVolumeFromComputerSystem is 14 here but 13 in CimElementType.
        /// Matching the enums by name lines them up; casting the integer between them does not.
        /// </summary>
        [Description("StoragePool")] CIM_AllocatedFromStoragePool_FromStorageVolume,

        [Description("StorageVolume")] CIM_StorageVolumeFromComputerSystem,
        [Description("StorageVolume")] CIM_StorageVolumeFromStoragePool,
        [Description("StorageVolume")] CIM_StorageVolumeFromProtocolController,
        [Description("StorageVolume")] CIM_StorageVolumeFromRaidGroup,
        [Description("StorageVolume")] CIM_StorageVolumeFromJob,
        /// <summary>
        /// Although it shares the StorageVolume prefix with the five entries above, this one is
        /// grouped under "Meta", not "StorageVolume".
        /// </summary>
        [Description("Meta")] CIM_StorageVolumeToMeta,

        [Description("Disk")] CIM_DiskDriveOfPrimordial,
        [Description("Disk")] CIM_DiskDriveOfConcrete,
        [Description("Disk")] CIM_DiskDriveOfConcreteInMultipleComposite,
        [Description("Disk")] CIM_DiskDriveOfVolume,

        /// <summary>
        /// Ports are split into two categories. Endpoints and ports reached from the computer
        /// system, processor system or protocol controller read "Port".
        /// CIM_NetworkPortFromComputerSystem and CIM_SCSIProtocolEndpointFromNetworkPort read
        /// "TargetPort". The order also differs from CimElementType, where the network-port
        /// endpoint comes before the protocol-controller one.
        /// </summary>
        [Description("Port")] CIM_SCSIProtocolEndpointFromComputerSystem,
        [Description("Port")] CIM_SCSIProtocolEndpointFromProcessorSystem,
        [Description("Port")] CIM_SCSIProtocolEndpointFromProtocolController,
        [Description("Port")] CIM_NetworkPortFromProtocolController,
        [Description("TargetPort")] CIM_NetworkPortFromComputerSystem,
        [Description("TargetPort")] CIM_SCSIProtocolEndpointFromNetworkPort,

        [Description("ProtocolController")] CIM_ProtocolControllerFromComputerSystem,
        [Description("ProtocolController")] CIM_ProtocolControllerFromService,
        [Description("ProtocolController")] CIM_ProtocolControllerFromJob,
        [Description("ProtocolController")] CIM_ProtocolControllerFromProtocolEndpoint,
        [Description("ProtocolController")] CIM_ProtocolControllerFromStorageHardwareID,
        [Description("StorageHardwareID")] CIM_StorageHardwareIDFromProtocolController,
        [Description("StorageHardwareID")] CIM_StorageHardwareIDFromService,
        [Description("Privilege")] CIM_AuthorizedPrivilegeFromStorageHardwareID,
        [Description("Privilege")] CIM_AuthorizedPrivilegeFromProtocolController,

        /// <summary>
        /// Client setting data is grouped with CIM_StorageSetting under one "StorageSetting" label,
        /// whether it is reached from the computer system or from a hardware ID.
        /// </summary>
        [Description("StorageSetting")] CIM_StorageSetting,
        [Description("StorageSetting")] CIM_StorageClientSettingDataFromComputerSystem,
        [Description("StorageSetting")] CIM_StorageClientSettingDataFromStorageHardwareID,
        [Description("StorageExtent")] CIM_StorageExtentOfPrimordial,
        [Description("StorageExtent")] CIM_StorageExtentOfConcrete,
        [Description("StorageExtent")] CIM_StorageExtentOfVolume,
        [Description("StorageExtent")] CIM_StorageExtentInUse,

        [Description("Job")] CIM_ConcreteJob,

        [Description("Service")] CIM_Service,
        [Description("Service")] CIM_StorageConfigurationService,
        [Description("Service")] CIM_ControllerConfigurationService,
        [Description("Service")] CIM_StorageHardwareIDManagementService,
        [Description("Capabilities")] CIM_StorageConfigurationCapabilities,
        [Description("Capabilities")] CIM_ProtocolControllerMaskingCapabilities,

        /// <summary>
        /// The subscription entry is labelled "IndicationFilter", so filters and subscriptions
        /// appear under one category, separate from listener destinations.
        /// </summary>
        [Description("IndicationFilter")] CIM_IndicationFilter,
        [Description("IndicationFilter")] CIM_IndicationFilterFromListenerDestination,
        [Description("IndicationFilter")] CIM_IndicationSubscriptionFromSubscribedInstance,

        [Description("IndicationListener")] CIM_ListenerDestinationCIMXML,
        [Description("IndicationListener")] CIM_ListenerDestinationCIMXMLFromIndicationFilter,

        [Description("RAID")] RaidGroup,

        [Description("Replica")] Replica,

        /// <summary>
        /// All three private-LU origins (concrete pool, snap pool, RAID group) share the
        /// "PrivateLU" label. Only the member name records which source the units came from.
        /// </summary>
        [Description("PrivateLU")] PrivateLUsFromConcrete,
        [Description("PrivateLU")] PrivateLUsFromSnap,
        [Description("PrivateLU")] PrivateLUsFromRaid,

        /// <summary>
        /// Relations that the SMI-S provider (050 Smis) follows with WbemStorageClient.CimRelation.
        /// </summary>
        [Description("Relation")] CIM_STORAGEPOOL,
        [Description("Relation")] CIM_PROTOCOLCONTROLLER,
        [Description("Relation")] CIM_CONTROLLERCONFIGURATIONSERVICE,
        [Description("Relation")] CIM_STORAGECONFIGURATIONSERVICE,
        [Description("Relation")] CIM_HARDWAREIDMANAGEMENTSERVICE,
        [Description("Relation")] CIM_PHYSICALPACKAGE,
        [Description("Relation")] CIM_NETWORKPORT,
        [Description("Relation")] CIM_STORAGECLIENTSETTINGDATA,
        [Description("Relation")] CIM_PROTOCOLCONTROLLERMASKINGCAPABILITIES,
        [Description("Relation")] CIM_STORAGEVOLUME,
        [Description("Relation")] CIM_STORAGECONFIGURATIONCAPABILITIES,
        [Description("Relation")] CIM_STORAGESETTING,
        [Description("Relation")] CIM_ALLOCATEDFROMSTORAGEPOOL,
        [Description("Relation")] CIM_DEVICESAPARTOFCONFIGPROTOCOLCONTROLLER,
        [Description("Relation")] CIM_AUTHORIZEDPRIVILEGE,
        [Description("Relation")] CIM_CONTROLLEROFPROTOCOLCONTROLLER,
        [Description("Relation")] CIM_STORAGEHARDWAREID,
        [Description("Relation")] ElementSettingData,
        [Description("Relation")] AuthorizedPrivilege,
        [Description("Relation")] AuthorizedSubject,
        [Description("Relation")] PROTOCOLCONTROLLER,
        [Description("Relation")] JOB_STORAGEVOLUME,
        [Description("Relation")] JOB_TARGET,
        [Description("Relation")] PortImpl
    }
}
