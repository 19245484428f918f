namespace ZenvoNor.WBEM.Storage
{
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum CimElementType {
        
        /// <remarks/>
        None,
        
        /// <remarks/>
        CIM_RegisteredProfileOfAutonomous,
        
        /// <remarks/>
        CIM_RegisteredProfileOfRegistration,
        
        /// <remarks/>
        CIM_RegisteredProfileOfSmis,
        
        /// <remarks/>
        CIM_RegisteredProfileToProfile,
        
        /// <remarks/>
        CIM_RegisteredProfile,
        
        /// <remarks/>
        CIM_ObjectManager,
        
        /// <remarks/>
        CIM_ComputerSystem,
        
        /// <remarks/>
        CIM_PhysicalPackageFromComputerSystem,
        
        /// <remarks/>
        CIM_ProcessorSystem,
        
        /// <remarks/>
        CIM_StoragePoolOfPrimordial,
        
        /// <remarks/>
        CIM_StoragePoolOfConcrete,
        
        /// <remarks/>
        CIM_StoragePoolOfSnap,
        
        /// <remarks/>
        CIM_StorageVolumeFromComputerSystem,
        
        /// <remarks/>
        CIM_StorageVolumeFromStoragePool,
        
        /// <remarks/>
        CIM_StorageVolumeFromProtocolController,
        
        /// <remarks/>
        CIM_StorageVolumeFromRaidGroup,
        
        /// <remarks/>
        CIM_StorageVolumeFromJob,
        
        /// <remarks/>
        CIM_StorageVolumeToMeta,
        
        /// <remarks/>
        CIM_DiskDriveOfPrimordial,
        
        /// <remarks/>
        CIM_DiskDriveOfConcrete,
        
        /// <remarks/>
        CIM_DiskDriveOfConcreteInMultipleComposite,
        
        /// <remarks/>
        CIM_DiskDriveOfVolume,
        
        /// <remarks/>
        CIM_SCSIProtocolEndpointFromComputerSystem,
        
        /// <remarks/>
        CIM_SCSIProtocolEndpointFromProcessorSystem,
        
        /// <remarks/>
        CIM_SCSIProtocolEndpointFromNetworkPort,
        
        /// <remarks/>
        CIM_SCSIProtocolEndpointFromProtocolController,
        
        /// <remarks/>
        CIM_NetworkPortFromProtocolController,
        
        /// <remarks/>
        CIM_NetworkPortFromComputerSystem,
        
        /// <remarks/>
        CIM_ProtocolControllerFromComputerSystem,
        
        /// <remarks/>
        CIM_ProtocolControllerFromService,
        
        /// <remarks/>
        CIM_ProtocolControllerFromJob,
        
        /// <remarks/>
        CIM_ProtocolControllerFromProtocolEndpoint,
        
        /// <remarks/>
        CIM_ProtocolControllerFromStorageHardwareID,
        
        /// <remarks/>
        CIM_StorageHardwareIDFromProtocolController,
        
        /// <remarks/>
        CIM_StorageHardwareIDFromService,
        
        /// <remarks/>
        CIM_AuthorizedPrivilegeFromStorageHardwareID,
        
        /// <remarks/>
        CIM_AuthorizedPrivilegeFromProtocolController,
        
        /// <remarks/>
        CIM_StorageSetting,
        
        /// <remarks/>
        CIM_StorageClientSettingDataFromComputerSystem,
        
        /// <remarks/>
        CIM_StorageClientSettingDataFromStorageHardwareID,
        
        /// <remarks/>
        CIM_StorageExtentOfPrimordial,
        
        /// <remarks/>
        CIM_StorageExtentOfConcrete,
        
        /// <remarks/>
        CIM_StorageExtentOfVolume,
        
        /// <remarks/>
        CIM_StorageExtentInUse,
        
        /// <remarks/>
        CIM_ConcreteJob,
        
        /// <remarks/>
        CIM_Service,
        
        /// <remarks/>
        CIM_StorageConfigurationService,
        
        /// <remarks/>
        CIM_ControllerConfigurationService,
        
        /// <remarks/>
        CIM_StorageHardwareIDManagementService,
        
        /// <remarks/>
        CIM_StorageConfigurationCapabilities,
        
        /// <remarks/>
        CIM_ProtocolControllerMaskingCapabilities,
        
        /// <remarks/>
        CIM_AllocatedFromStoragePool_FromStorageVolume,
        
        /// <remarks/>
        CIM_IndicationFilter,
        
        /// <remarks/>
        CIM_IndicationFilterFromListenerDestination,
        
        /// <remarks/>
        CIM_IndicationSubscriptionFromSubscribedInstance,
        
        /// <remarks/>
        CIM_ListenerDestinationCIMXML,
        
        /// <remarks/>
        CIM_ListenerDestinationCIMXMLFromIndicationFilter,
        
        /// <remarks/>
        RaidGroup,
        
        /// <remarks/>
        Replica,
        
        /// <remarks/>
        PrivateLUsFromConcrete,

        /// <remarks/>
        PrivateLUsFromSnap,

        /// <remarks/>
        PrivateLUsFromRaid,

        /// <remarks/>
        CIM_STORAGEPOOL,

        /// <remarks/>
        CIM_PROTOCOLCONTROLLER,

        /// <remarks/>
        CIM_CONTROLLERCONFIGURATIONSERVICE,

        /// <remarks/>
        CIM_STORAGECONFIGURATIONSERVICE,

        /// <remarks/>
        CIM_HARDWAREIDMANAGEMENTSERVICE,

        /// <remarks/>
        CIM_PHYSICALPACKAGE,

        /// <remarks/>
        CIM_NETWORKPORT,

        /// <remarks/>
        CIM_STORAGECLIENTSETTINGDATA,

        /// <remarks/>
        CIM_PROTOCOLCONTROLLERMASKINGCAPABILITIES,

        /// <remarks/>
        CIM_STORAGEVOLUME,

        /// <remarks/>
        CIM_STORAGECONFIGURATIONCAPABILITIES,

        /// <remarks/>
        CIM_STORAGESETTING,

        /// <remarks/>
        CIM_ALLOCATEDFROMSTORAGEPOOL,

        /// <remarks/>
        CIM_DEVICESAPARTOFCONFIGPROTOCOLCONTROLLER,

        /// <remarks/>
        CIM_AUTHORIZEDPRIVILEGE,

        /// <remarks/>
        CIM_CONTROLLEROFPROTOCOLCONTROLLER,

        /// <remarks/>
        CIM_STORAGEHARDWAREID,

        /// <remarks/>
        ElementSettingData,

        /// <remarks/>
        AuthorizedPrivilege,

        /// <remarks/>
        AuthorizedSubject,

        /// <remarks/>
        PROTOCOLCONTROLLER,

        /// <remarks/>
        JOB_STORAGEVOLUME,

        /// <remarks/>
        JOB_TARGET,

        /// <remarks/>
        PortImpl,
    }
}
