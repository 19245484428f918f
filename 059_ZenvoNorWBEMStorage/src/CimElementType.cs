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
    }
}
