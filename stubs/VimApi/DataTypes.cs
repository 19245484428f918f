// Stand-in for the vSphere SDK's vim25 data types (the wsdl-generated client; no registry serves
// it): the types that 055, 056 and 057 name, with the members they use.
namespace VimApi {
    using System;

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AboutInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmAction))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmDescription))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmExpression))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmSetting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmState))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthorizationPrivilege))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AuthorizationRole))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AutoStartDefaults))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AutoStartPowerInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Capability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClusterDasAdmissionControlPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClusterDasConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ComputeResourceConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ComputeResourceConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ConfigTarget))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomFieldDef))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationAdapterMapping))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationGlobalIPSettings))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationGuiRunOnce))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationGuiUnattended))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationIPSettings))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationIPSettingsIpV6AddressSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationIdentification))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationIdentitySettings))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationIpGenerator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationIpV6Generator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationLicenseFilePrintData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationName))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationOptions))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationPassword))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationUserData))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortSetting))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortState))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortgroupConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortgroupConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVPortgroupPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSCapability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSCreateSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSUplinkPortPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DatastoreCapability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DatastoreHostMount))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DatastoreInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DatastoreSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Description))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualPort))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchHostMember))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchHostMemberBacking))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchHostMemberConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchHostMemberConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchHostMemberPnicSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchPortConnectee))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchPortConnection))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchPortCriteria))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchPortStatistics))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchProductSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EntityEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Event))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EventFilterSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EventFilterSpecByEntity))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EventFilterSpecByTime))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EventFilterSpecByUsername))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExtendedEventPair))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FaultToleranceConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileQueryFlags))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileTransferInformation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestAuthentication))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestDiskInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestFileAttributes))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestListFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestNicInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestOsDescriptor))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestProcessInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestProgramSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostAccountSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostAutoStartManagerConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostBootDeviceInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostCapability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostConfigManager))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostConnectInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostConnectInfoNetworkInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostConnectSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostCpuInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostCpuPackage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDatastoreBrowserSearchResults))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDatastoreBrowserSearchSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDatastoreConnectInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDevice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDiskDimensionsLba))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDiskPartitionAttributes))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDiskPartitionLayout))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDiskPartitionSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostDnsConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostFileSystemMountInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostFileSystemVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostFileSystemVolumeInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostHardwareInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostHardwareSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostHostBusAdapter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostIpConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostIpRouteConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostLicenseConnectInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostListSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostListSummaryConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostListSummaryQuickStats))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostMaintenanceSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostMountInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostMultipathInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostMultipathInfoLogicalUnit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostMultipathInfoPath))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNasVolumeSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNasVolumeUserInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNetCapabilities))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNetworkConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNetworkConfigResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNetworkInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNetworkPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNetworkTrafficShapingPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPlugStoreTopology))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPlugStoreTopologyAdapter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPlugStoreTopologyDevice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPlugStoreTopologyPath))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPlugStoreTopologyTarget))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPortGroup))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPortGroupConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPortGroupPort))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostPortGroupSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostProtocolEndpoint))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostProxySwitch))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostProxySwitchConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostProxySwitchSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostRuntimeInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostScsiDiskPartition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostScsiTopology))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostScsiTopologyInterface))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostScsiTopologyLun))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostScsiTopologyTarget))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostServiceTicket))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostStorageDeviceInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostSystemInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostSystemReconnectSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostTargetTransport))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVMotionCompatibility))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVMotionNetConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualNic))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualNicConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualNicSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualSwitch))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualSwitchBridge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualSwitchConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualSwitchSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVmfsSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HttpNfcLeaseDeviceUrl))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HttpNfcLeaseInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ImportSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InheritablePolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KeyAnyValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(KeyValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseAssignmentManagerLicenseAssignment))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseAvailabilityInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseFeatureInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseManagerLicenseInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseReservationInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseSource))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LicenseUsageInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LocalizableMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LocalizedMethodFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NetworkSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NumericRange))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ObjectContent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ObjectSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OptionType))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OptionValue))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfCreateDescriptorParams))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfCreateDescriptorResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfCreateImportSpecResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfDeploymentOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfFile))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfFileItem))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfManagerCommonParams))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfNetworkInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfParseDescriptorResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfValidateHostResult))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfCounterInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfEntityMetricBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfInterval))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfMetricId))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfMetricSeries))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfQuerySpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfSampleInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerformanceDescription))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(Permission))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PhysicalNic))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PhysicalNicConfig))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PhysicalNicLinkInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PhysicalNicSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertyFilterSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PropertySpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResourceAllocationInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResourceConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ResourcePoolRuntimeInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScsiLunCapabilities))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScsiLunDescriptor))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SelectionSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceContent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceLocator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceLocatorCredential))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SharesInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StorageIOAllocationInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StorageIORMConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaskInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaskReason))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ToolsConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UpdateSet))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(UserSession))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareDVSPvlanConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareDVSPvlanMapEntry))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VVolHostPE))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDevice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceBackingOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceBusSlotInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceConnectInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDiskSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDiskVFlashCacheConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualHardware))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualHardwareOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineAffinityInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineBootOptions))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineBootOptionsBootableDevice))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineCapability))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineCloneSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineConfigInfoDatastoreUrlPair))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineConfigOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineConfigSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineDefaultPowerOpInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFileLayoutEx))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFileLayoutExDiskLayout))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFileLayoutExDiskUnit))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFileLayoutExFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFileLayoutExSnapshotLayout))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFlagInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineMessage))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineMksTicket))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineNetworkShaperInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineProfileSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineQuestionInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineQuickStats))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineRelocateSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineRelocateSpecDiskLocator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineSnapshotInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineSnapshotTree))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineSummary))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineTargetInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineTicket))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmConfigFileQueryFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmConfigFileQueryFlags))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmDiskFileQueryFilter))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmDiskFileQueryFlags))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmfsDatastoreBaseOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmfsDatastoreOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmfsDatastoreSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VsanHostConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VsanHostConfigInfoStorageInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VsanHostDecommissionMode))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VsanHostDiskMapping))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DynamicProperty {
        public string name { get; set; }
        public object val { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class MissingProperty {
        public string path { get; set; }
        public LocalizedMethodFault fault { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ObjectContent : DynamicData {
        public ManagedObjectReference obj { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("propSet")]
        public DynamicProperty[] propSet { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("missingSet")]
        public MissingProperty[] missingSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PropertySpec : DynamicData {
        public string type { get; set; }
        public bool all { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("pathSet")]
        public string[] pathSet { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TraversalSpec))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class SelectionSpec : DynamicData {
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TraversalSpec : SelectionSpec {
        public string type { get; set; }
        public string path { get; set; }
        public bool skip { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool skipSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("selectSet")]
        public SelectionSpec[] selectSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ObjectSpec : DynamicData {
        public ManagedObjectReference obj { get; set; }
        public bool skip { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool skipSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("selectSet")]
        public SelectionSpec[] selectSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PropertyFilterSpec : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("propSet")]
        public PropertySpec[] propSet { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("objectSet")]
        public ObjectSpec[] objectSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class UpdateSet : DynamicData {
        public string version { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class KeyValue : DynamicData {
        public string key { get; set; }
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LocalizableMessage : DynamicData {
        public string key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("arg")]
        public KeyAnyValue[] arg { get; set; }
        public string message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class KeyAnyValue : DynamicData {
        public string key { get; set; }
        public object value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LocalizedMethodFault : DynamicData {
        public MethodFault fault { get; set; }
        public string localizedMessage { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostAccountSpec : DynamicData {
        public string id { get; set; }
        public string password { get; set; }
        public string description { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmEvent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(EventEx))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GeneralEvent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostEvent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TaskEvent))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class Event : DynamicData {
        public int key { get; set; }
        public int chainId { get; set; }
        public DateTime createdTime { get; set; }
        public string userName { get; set; }
        public DatacenterEventArgument datacenter { get; set; }
        public ComputeResourceEventArgument computeResource { get; set; }
        public HostEventArgument host { get; set; }
        public VmEventArgument vm { get; set; }
        public DatastoreEventArgument ds { get; set; }
        public NetworkEventArgument net { get; set; }
        public DvsEventArgument dvs { get; set; }
        public string fullFormattedMessage { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountCreatedEvent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountRemovedEvent))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AccountUpdatedEvent))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostEvent : Event {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ExtendedEvent))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GeneralEvent : Event {
        public string message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ExtendedEvent : GeneralEvent {
        public string eventTypeId { get; set; }
        public ManagedObjectReference managedObject { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("data")]
        public ExtendedEventPair[] data { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ExtendedEventPair : DynamicData {
        public string key { get; set; }
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class EventEx : Event {
        public string eventTypeId { get; set; }
        public string message { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("arguments")]
        public KeyAnyValue[] arguments { get; set; }
        public LocalizedMethodFault fault { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TaskEvent : Event {
        public TaskInfo info { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmStatusChangedEvent))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmEvent : Event {
        public AlarmEventArgument alarm { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmStatusChangedEvent : AlarmEvent {
        public ManagedEntityEventArgument source { get; set; }
        public ManagedEntityEventArgument entity { get; set; }
        public string from { get; set; }
        public string to { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ComputeResourceEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DatacenterEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DatastoreEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DvsEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ManagedEntityEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NetworkEventArgument))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmEventArgument))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class EntityEventArgument : DynamicData {
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ManagedEntityEventArgument : EntityEventArgument {
        public ManagedObjectReference entity { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DatacenterEventArgument : EntityEventArgument {
        public ManagedObjectReference datacenter { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ComputeResourceEventArgument : EntityEventArgument {
        public ManagedObjectReference computeResource { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostEventArgument : EntityEventArgument {
        public ManagedObjectReference host { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmEventArgument : EntityEventArgument {
        public ManagedObjectReference vm { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DatastoreEventArgument : EntityEventArgument {
        public ManagedObjectReference datastore { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class NetworkEventArgument : EntityEventArgument {
        public ManagedObjectReference network { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DvsEventArgument : EntityEventArgument {
        public ManagedObjectReference dvs { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmEventArgument : EntityEventArgument {
        public ManagedObjectReference alarm { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomFieldDef : DynamicData {
        public int key { get; set; }
        public string name { get; set; }
        public string type { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NamePasswordAuthentication))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestAuthentication : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class NamePasswordAuthentication : GuestAuthentication {
        public string username { get; set; }
        public string password { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlarmInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmSpec : DynamicData {
        public string name { get; set; }
        public string description { get; set; }
        public bool enabled { get; set; }
        public AlarmExpression expression { get; set; }
        public AlarmAction action { get; set; }
        public AlarmSetting setting { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AndAlarmExpression))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MetricAlarmExpression))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OrAlarmExpression))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(StateAlarmExpression))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmExpression : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AndAlarmExpression : AlarmExpression {
        [System.Xml.Serialization.XmlElementAttribute("expression")]
        public AlarmExpression[] expression { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OrAlarmExpression : AlarmExpression {
        [System.Xml.Serialization.XmlElementAttribute("expression")]
        public AlarmExpression[] expression { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class StateAlarmExpression : AlarmExpression {
        public StateAlarmOperator @operator { get; set; }
        public string type { get; set; }
        public string statePath { get; set; }
        public string yellow { get; set; }
        public string red { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class MetricAlarmExpression : AlarmExpression {
        public MetricAlarmOperator @operator { get; set; }
        public string type { get; set; }
        public PerfMetricId metric { get; set; }
        public int yellow { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool yellowSpecified { get; set; }
        public int red { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool redSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum StateAlarmOperator {
        isEqual,
        isUnequal
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum MetricAlarmOperator {
        isAbove,
        isBelow
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmAction : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmSetting : DynamicData {
        public int toleranceRange { get; set; }
        public int reportingFrequency { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmState : DynamicData {
        public string key { get; set; }
        public ManagedObjectReference entity { get; set; }
        public ManagedObjectReference alarm { get; set; }
        public DateTime time { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmDescription : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum ManagedEntityStatus {
        gray,
        green,
        yellow,
        red
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiDisk : ScsiLun {
        public HostDiskDimensionsLba capacity { get; set; }
        public string devicePath { get; set; }
        public bool ssd { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDiskDimensionsLba : DynamicData {
        public int blockSize { get; set; }
        public long block { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostScsiDisk))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ScsiLun : HostDevice {
        public string key { get; set; }
        public string uuid { get; set; }
        public string canonicalName { get; set; }
        public string displayName { get; set; }
        public string vendor { get; set; }
        public string model { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("operationalState")]
        public string[] operationalState { get; set; }
        public ScsiLunCapabilities capabilities { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("descriptor")]
        public ScsiLunDescriptor[] descriptor { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ScsiLunCapabilities : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ScsiLunDescriptor : DynamicData {
        public string id { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ScsiLun))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDevice : DynamicData {
        public string deviceName { get; set; }
        public string deviceType { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNasVolumeUserInfo : DynamicData {
        public string user { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostBootDeviceInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVffsVolume : HostFileSystemVolume {
        public string version { get; set; }
        public string uuid { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostNasVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVffsVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVmfsVolume))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVvolVolume))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostFileSystemVolume : DynamicData {
        public string type { get; set; }
        public string name { get; set; }
        public long capacity { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfMetricId : DynamicData {
        public int counterId { get; set; }
        public string instance { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TaskInfo : DynamicData {
        public string key { get; set; }
        public ManagedObjectReference task { get; set; }
        public LocalizableMessage description { get; set; }
        public string name { get; set; }
        public string descriptionId { get; set; }
        public ManagedObjectReference entity { get; set; }
        public string entityName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("locked")]
        public ManagedObjectReference[] locked { get; set; }
        public TaskInfoState state { get; set; }
        public bool cancelled { get; set; }
        public bool cancelable { get; set; }
        public LocalizedMethodFault error { get; set; }
        public object result { get; set; }
        public int progress { get; set; }
        public TaskReason reason { get; set; }
        public DateTime startTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startTimeSpecified { get; set; }
        public int eventChainId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TaskReason : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum TaskInfoState {
        queued,
        running,
        success,
        error
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualMachinePowerState {
        poweredOff,
        poweredOn,
        suspended
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ElementDescription))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class Description : DynamicData {
        public string label { get; set; }
        public string summary { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ElementDescription : Description {
        public string key { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualCdrom))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDisk))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualEthernetCard))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualFloppy))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDevice : DynamicData {
        public int key { get; set; }
        public Description deviceInfo { get; set; }
        public VirtualDeviceBackingInfo backing { get; set; }
        public VirtualDeviceConnectInfo connectable { get; set; }
        public VirtualDeviceBusSlotInfo slotInfo { get; set; }
        public int controllerKey { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool controllerKeySpecified { get; set; }
        public int unitNumber { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool unitNumberSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceBusSlotInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceConnectInfo : DynamicData {
        public bool startConnected { get; set; }
        public bool allowGuestControl { get; set; }
        public bool connected { get; set; }
        public string status { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualIDEController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualPCIController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualSATAController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualSCSIController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualSIOController))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualController : VirtualDevice {
        public int busNumber { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("device")]
        public int[] device { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ParaVirtualSCSIController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualBusLogicController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualLsiLogicController))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualLsiLogicSASController))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualSCSIController : VirtualController {
        public VirtualSCSISharing sharedBus { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ParaVirtualSCSIController : VirtualSCSIController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualBusLogicController : VirtualSCSIController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualLsiLogicController : VirtualSCSIController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualLsiLogicSASController : VirtualSCSIController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualIDEController : VirtualController {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualAHCIController))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualSATAController : VirtualController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualAHCIController : VirtualSATAController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualPCIController : VirtualController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualSIOController : VirtualController {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualSCSISharing {
        noSharing,
        virtualSharing,
        physicalSharing
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDisk : VirtualDevice {
        public long capacityInKB { get; set; }
        public SharesInfo shares { get; set; }
        public StorageIOAllocationInfo storageIOAllocation { get; set; }
        public string diskObjectId { get; set; }
        public VirtualDiskVFlashCacheConfigInfo vFlashCacheConfigInfo { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualE1000))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualE1000e))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualPCNet32))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualSriovEthernetCard))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualVmxnet))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualEthernetCard : VirtualDevice {
        public string addressType { get; set; }
        public string macAddress { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualE1000 : VirtualEthernetCard {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualE1000e : VirtualEthernetCard {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualPCNet32 : VirtualEthernetCard {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualVmxnet2))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualVmxnet3))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualVmxnet : VirtualEthernetCard {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualVmxnet2 : VirtualVmxnet {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualVmxnet3 : VirtualVmxnet {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualSriovEthernetCard : VirtualEthernetCard {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualCdrom : VirtualDevice {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualFloppy : VirtualDevice {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceDeviceBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceFileBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDeviceRemoteDeviceBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualEthernetCardDistributedVirtualPortBackingInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceBackingInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualCdromIsoBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDiskFlatVer2BackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDiskRawDiskMappingVer1BackingInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceFileBackingInfo : VirtualDeviceBackingInfo {
        public string fileName { get; set; }
        public ManagedObjectReference datastore { get; set; }
        public string backingObjectId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDiskFlatVer2BackingInfo : VirtualDeviceFileBackingInfo {
        public string diskMode { get; set; }
        public bool split { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool splitSpecified { get; set; }
        public bool writeThrough { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool writeThroughSpecified { get; set; }
        public bool thinProvisioned { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool thinProvisionedSpecified { get; set; }
        public bool eagerlyScrub { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool eagerlyScrubSpecified { get; set; }
        public string uuid { get; set; }
        public string contentId { get; set; }
        public string changeId { get; set; }
        public VirtualDiskFlatVer2BackingInfo parent { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDiskRawDiskMappingVer1BackingInfo : VirtualDeviceFileBackingInfo {
        public string lunUuid { get; set; }
        public string deviceName { get; set; }
        public string compatibilityMode { get; set; }
        public string diskMode { get; set; }
        public string uuid { get; set; }
        public string contentId { get; set; }
        public string changeId { get; set; }
        public VirtualDiskRawDiskMappingVer1BackingInfo parent { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualEthernetCardNetworkBackingInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceDeviceBackingInfo : VirtualDeviceBackingInfo {
        public string deviceName { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualCdromRemoteAtapiBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualCdromRemotePassthroughBackingInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualFloppyRemoteDeviceBackingInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceRemoteDeviceBackingInfo : VirtualDeviceBackingInfo {
        public string deviceName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualCdromIsoBackingInfo : VirtualDeviceFileBackingInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualCdromRemotePassthroughBackingInfo : VirtualDeviceRemoteDeviceBackingInfo {
        public bool exclusive { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualCdromRemoteAtapiBackingInfo : VirtualDeviceRemoteDeviceBackingInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualFloppyRemoteDeviceBackingInfo : VirtualDeviceRemoteDeviceBackingInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualEthernetCardNetworkBackingInfo : VirtualDeviceDeviceBackingInfo {
        public ManagedObjectReference network { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualEthernetCardDistributedVirtualPortBackingInfo : VirtualDeviceBackingInfo {
        public DistributedVirtualSwitchPortConnection port { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchPortConnection : DynamicData {
        public string switchUuid { get; set; }
        public string portgroupKey { get; set; }
        public string portKey { get; set; }
        public int connectionCookie { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectionCookieSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceConfigSpec : DynamicData {
        public VirtualDeviceConfigSpecOperation operation { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool operationSpecified { get; set; }
        public VirtualDeviceConfigSpecFileOperation fileOperation { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fileOperationSpecified { get; set; }
        public VirtualDevice device { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualDeviceConfigSpecOperation {
        add,
        remove,
        edit
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualDeviceConfigSpecFileOperation {
        create,
        destroy,
        replace
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum ConfigSpecOperation {
        add,
        edit,
        remove
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigSpec : DynamicData {
        public string name { get; set; }
        public string version { get; set; }
        public string uuid { get; set; }
        public string instanceUuid { get; set; }
        public string guestId { get; set; }
        public string annotation { get; set; }
        public VirtualMachineFileInfo files { get; set; }
        public int numCPUs { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numCPUsSpecified { get; set; }
        public int numCoresPerSocket { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numCoresPerSocketSpecified { get; set; }
        public long memoryMB { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool memoryMBSpecified { get; set; }
        public bool memoryHotAddEnabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool memoryHotAddEnabledSpecified { get; set; }
        public bool cpuHotAddEnabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cpuHotAddEnabledSpecified { get; set; }
        public bool cpuHotRemoveEnabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cpuHotRemoveEnabledSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("deviceChange")]
        public VirtualDeviceConfigSpec[] deviceChange { get; set; }
        public ResourceAllocationInfo cpuAllocation { get; set; }
        public ResourceAllocationInfo memoryAllocation { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("extraConfig")]
        public OptionValue[] extraConfig { get; set; }
        public VirtualMachineBootOptions bootOptions { get; set; }
        public string firmware { get; set; }
        public VirtualMachineAffinityInfo cpuAffinity { get; set; }
        public VirtualMachineFlagInfo flags { get; set; }
        public string locationId { get; set; }
        public MemoryAffinityInfo memoryAffinity { get; set; }
        public VirtualMachineNetworkShaperInfo networkShaper { get; set; }
        public VirtualMachineDefaultPowerOpInfo powerOpInfo { get; set; }
        public ToolsConfigInfo tools { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFileInfo : DynamicData {
        public string vmPathName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OptionValue : DynamicData {
        public string key { get; set; }
        public object value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineBootOptions : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("bootOrder")]
        public VirtualMachineBootOptionsBootableDevice[] bootOrder { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineBootOptionsBootableEthernetDevice))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineBootOptionsBootableDevice : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineBootOptionsBootableEthernetDevice : VirtualMachineBootOptionsBootableDevice {
        public int deviceKey { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ResourceAllocationInfo : DynamicData {
        public long reservation { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool reservationSpecified { get; set; }
        public long limit { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool limitSpecified { get; set; }
        public SharesInfo shares { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class SharesInfo : DynamicData {
        public int shares { get; set; }
        public SharesLevel level { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum SharesLevel {
        low,
        normal,
        high,
        custom
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class StorageIOAllocationInfo : DynamicData {
        public long limit { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool limitSpecified { get; set; }
        public SharesInfo shares { get; set; }
        public int reservation { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool reservationSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigInfo : DynamicData {
        public DateTime modified { get; set; }
        public string name { get; set; }
        public string guestFullName { get; set; }
        public string version { get; set; }
        public string uuid { get; set; }
        public string instanceUuid { get; set; }
        public bool template { get; set; }
        public string guestId { get; set; }
        public string annotation { get; set; }
        public VirtualMachineFileInfo files { get; set; }
        public VirtualHardware hardware { get; set; }
        public ResourceAllocationInfo cpuAllocation { get; set; }
        public ResourceAllocationInfo memoryAllocation { get; set; }
        public bool memoryHotAddEnabled { get; set; }
        public bool cpuHotAddEnabled { get; set; }
        public bool cpuHotRemoveEnabled { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("extraConfig")]
        public OptionValue[] extraConfig { get; set; }
        public VirtualMachineBootOptions bootOptions { get; set; }
        public FaultToleranceConfigInfo ftInfo { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("datastoreUrl")]
        public VirtualMachineConfigInfoDatastoreUrlPair[] datastoreUrl { get; set; }
        public string firmware { get; set; }
        public VirtualMachineAffinityInfo cpuAffinity { get; set; }
        public VirtualMachineDefaultPowerOpInfo defaultPowerOps { get; set; }
        public VirtualMachineFlagInfo flags { get; set; }
        public MemoryAffinityInfo memoryAffinity { get; set; }
        public VirtualMachineNetworkShaperInfo networkShaper { get; set; }
        public ToolsConfigInfo tools { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualHardware : DynamicData {
        public int numCPU { get; set; }
        public int numCoresPerSocket { get; set; }
        public int memoryMB { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("device")]
        public VirtualDevice[] device { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigInfoDatastoreUrlPair : DynamicData {
        public string name { get; set; }
        public string url { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FaultTolerancePrimaryConfigInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FaultToleranceSecondaryConfigInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FaultToleranceConfigInfo : DynamicData {
        public int role { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("instanceUuids")]
        public string[] instanceUuids { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FaultTolerancePrimaryConfigInfo : FaultToleranceConfigInfo {
        [System.Xml.Serialization.XmlElementAttribute("secondaries")]
        public ManagedObjectReference[] secondaries { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FaultToleranceSecondaryConfigInfo : FaultToleranceConfigInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineRelocateSpec : DynamicData {
        public ServiceLocator service { get; set; }
        public ManagedObjectReference folder { get; set; }
        public ManagedObjectReference datastore { get; set; }
        public string diskMoveType { get; set; }
        public ManagedObjectReference pool { get; set; }
        public ManagedObjectReference host { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("disk")]
        public VirtualMachineRelocateSpecDiskLocator[] disk { get; set; }
        public VirtualMachineRelocateTransformation transform { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool transformSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("deviceChange")]
        public VirtualDeviceConfigSpec[] deviceChange { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualMachineRelocateTransformation {
        flat,
        sparse
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineRelocateSpecDiskLocator : DynamicData {
        public int diskId { get; set; }
        public ManagedObjectReference datastore { get; set; }
        public string diskMoveType { get; set; }
        public VirtualDeviceBackingInfo diskBackingInfo { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ServiceLocator : DynamicData {
        public string instanceUuid { get; set; }
        public string url { get; set; }
        public ServiceLocatorCredential credential { get; set; }
        public string sslThumbprint { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ServiceLocatorNamePassword))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ServiceLocatorCredential : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ServiceLocatorNamePassword : ServiceLocatorCredential {
        public string username { get; set; }
        public string password { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineCloneSpec : DynamicData {
        public VirtualMachineRelocateSpec location { get; set; }
        public bool template { get; set; }
        public VirtualMachineConfigSpec config { get; set; }
        public CustomizationSpec customization { get; set; }
        public bool powerOn { get; set; }
        public ManagedObjectReference snapshot { get; set; }
        public bool memory { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationSpec : DynamicData {
        public CustomizationOptions options { get; set; }
        public CustomizationIdentitySettings identity { get; set; }
        public CustomizationGlobalIPSettings globalIPSettings { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nicSettingMap")]
        public CustomizationAdapterMapping[] nicSettingMap { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationWinOptions))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationOptions : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationWinOptions : CustomizationOptions {
        public bool changeSID { get; set; }
        public bool deleteAccounts { get; set; }
        public CustomizationSysprepRebootOption reboot { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum CustomizationSysprepRebootOption {
        reboot,
        noreboot,
        shutdown
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationLinuxPrep))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationSysprep))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationSysprepText))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationIdentitySettings : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationSysprep : CustomizationIdentitySettings {
        public CustomizationGuiUnattended guiUnattended { get; set; }
        public CustomizationUserData userData { get; set; }
        public CustomizationGuiRunOnce guiRunOnce { get; set; }
        public CustomizationIdentification identification { get; set; }
        public CustomizationLicenseFilePrintData licenseFilePrintData { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationSysprepText : CustomizationIdentitySettings {
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationLinuxPrep : CustomizationIdentitySettings {
        public CustomizationName hostName { get; set; }
        public string domain { get; set; }
        public string timeZone { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationGuiUnattended : DynamicData {
        public CustomizationPassword password { get; set; }
        public int timeZone { get; set; }
        public bool autoLogon { get; set; }
        public int autoLogonCount { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationPassword : DynamicData {
        public string value { get; set; }
        public bool plainText { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationUserData : DynamicData {
        public string fullName { get; set; }
        public string orgName { get; set; }
        public CustomizationName computerName { get; set; }
        public string productId { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationFixedName))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationName : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationFixedName : CustomizationName {
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationGuiRunOnce : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("commandList")]
        public string[] commandList { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationIdentification : DynamicData {
        public string joinWorkgroup { get; set; }
        public string joinDomain { get; set; }
        public string domainAdmin { get; set; }
        public CustomizationPassword domainAdminPassword { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationLicenseFilePrintData : DynamicData {
        public CustomizationLicenseDataMode autoMode { get; set; }
        public int autoUsers { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool autoUsersSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum CustomizationLicenseDataMode {
        perServer,
        perSeat
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationGlobalIPSettings : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("dnsSuffixList")]
        public string[] dnsSuffixList { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("dnsServerList")]
        public string[] dnsServerList { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationAdapterMapping : DynamicData {
        public string macAddress { get; set; }
        public CustomizationIPSettings adapter { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationIPSettings : DynamicData {
        public CustomizationIpGenerator ip { get; set; }
        public string subnetMask { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("gateway")]
        public string[] gateway { get; set; }
        public CustomizationIPSettingsIpV6AddressSpec ipV6Spec { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("dnsServerList")]
        public string[] dnsServerList { get; set; }
        public string primaryWINS { get; set; }
        public string secondaryWINS { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationIPSettingsIpV6AddressSpec : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("ip")]
        public CustomizationIpV6Generator[] ip { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("gateway")]
        public string[] gateway { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationDhcpIpGenerator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationFixedIp))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationIpGenerator : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationDhcpIpGenerator : CustomizationIpGenerator {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationFixedIp : CustomizationIpGenerator {
        public string ipAddress { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationFixedIpV6))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationIpV6Generator : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationFixedIpV6 : CustomizationIpV6Generator {
        public string ipAddress { get; set; }
        public int subnetMask { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DuplicateName))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostConnectFault))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidState))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmConfigFault))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VimFault : MethodFault {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(InvalidPowerState))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class InvalidState : VimFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class InvalidPowerState : InvalidState {
        public VirtualMachinePowerState existingState { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CannotDeleteFile))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileLocked))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FileNotFound))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileFault : VimFault {
        public string file { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileNotFound : FileFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileLocked : FileFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CannotDeleteFile : FileFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DuplicateName : VimFault {
        public string name { get; set; }
        public ManagedObjectReference @object { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlreadyConnected : HostConnectFault {
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(AlreadyConnected))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostConnectFault : VimFault {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GenericVmConfigFault))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmConfigFault : VimFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GenericVmConfigFault : VmConfigFault {
        public string reason { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CustomizationPending))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationFault : VimFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class CustomizationPending : CustomizationFault {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualMachineGuestState {
        running,
        shuttingDown,
        resetting,
        standby,
        notRunning,
        unknown
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum GuestOsDescriptorFirmwareType {
        bios,
        efi
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VmwareDistributedVirtualSwitchPvlanPortType {
        promiscuous,
        isolated,
        community
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualMachineToolsStatus {
        toolsNotInstalled,
        toolsNotRunning,
        toolsOld,
        toolsOk
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualMachineConnectionState {
        connected,
        disconnected,
        orphaned,
        inaccessible,
        invalid
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum HostSystemConnectionState {
        connected,
        notResponding,
        disconnected
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum HostSystemPowerState {
        poweredOn,
        poweredOff,
        standBy,
        unknown
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum PerfSummaryType {
        average,
        maximum,
        minimum,
        latest,
        summation,
        none
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VsanHostDecommissionModeObjectActionType {
        noAction,
        ensureObjectAccessibility,
        evacuateAllData
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VsanHostDecommissionMode : DynamicData {
        public string objectAction { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNetworkInfo : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("vswitch")]
        public HostVirtualSwitch[] vswitch { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("proxySwitch")]
        public HostProxySwitch[] proxySwitch { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("portgroup")]
        public HostPortGroup[] portgroup { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("pnic")]
        public PhysicalNic[] pnic { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("vnic")]
        public HostVirtualNic[] vnic { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("consoleVnic")]
        public HostVirtualNic[] consoleVnic { get; set; }
        public HostDnsConfig dnsConfig { get; set; }
        public HostIpRouteConfig ipRouteConfig { get; set; }
        public HostIpRouteConfig consoleIpRouteConfig { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualSwitch : DynamicData {
        public string name { get; set; }
        public string key { get; set; }
        public int numPorts { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("portgroup")]
        public string[] portgroup { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("pnic")]
        public string[] pnic { get; set; }
        public HostVirtualSwitchSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualSwitchSpec : DynamicData {
        public int numPorts { get; set; }
        public HostVirtualSwitchBridge bridge { get; set; }
        public HostNetworkPolicy policy { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualSwitchBondBridge))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostVirtualSwitchSimpleBridge))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualSwitchBridge : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualSwitchBondBridge : HostVirtualSwitchBridge {
        [System.Xml.Serialization.XmlElementAttribute("nicDevice")]
        public string[] nicDevice { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualSwitchSimpleBridge : HostVirtualSwitchBridge {
        public string nicDevice { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualSwitchConfig : DynamicData {
        public string changeOperation { get; set; }
        public string name { get; set; }
        public HostVirtualSwitchSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNetworkPolicy : DynamicData {
        public HostNetworkTrafficShapingPolicy shapingPolicy { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNetworkTrafficShapingPolicy : DynamicData {
        public bool enabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified { get; set; }
        public long averageBandwidth { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool averageBandwidthSpecified { get; set; }
        public long peakBandwidth { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool peakBandwidthSpecified { get; set; }
        public long burstSize { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool burstSizeSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPortGroup : DynamicData {
        public string key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("port")]
        public HostPortGroupPort[] port { get; set; }
        public string vswitch { get; set; }
        public HostPortGroupSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPortGroupSpec : DynamicData {
        public string name { get; set; }
        public int vlanId { get; set; }
        public string vswitchName { get; set; }
        public HostNetworkPolicy policy { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPortGroupPort : DynamicData {
        public string key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("mac")]
        public string[] mac { get; set; }
        public string type { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PhysicalNic : DynamicData {
        public string key { get; set; }
        public string device { get; set; }
        public string pci { get; set; }
        public PhysicalNicLinkInfo linkSpeed { get; set; }
        public PhysicalNicSpec spec { get; set; }
        public string mac { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PhysicalNicLinkInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PhysicalNicSpec : DynamicData {
        public HostIpConfig ip { get; set; }
        public PhysicalNicLinkInfo linkSpeed { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualNic : DynamicData {
        public string device { get; set; }
        public string key { get; set; }
        public string portgroup { get; set; }
        public HostVirtualNicSpec spec { get; set; }
        public string port { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualNicSpec : DynamicData {
        public HostIpConfig ip { get; set; }
        public string mac { get; set; }
        public DistributedVirtualSwitchPortConnection distributedVirtualPort { get; set; }
        public string portgroup { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostIpConfig : DynamicData {
        public bool dhcp { get; set; }
        public string ipAddress { get; set; }
        public string subnetMask { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDnsConfig : DynamicData {
        public bool dhcp { get; set; }
        public string hostName { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("address")]
        public string[] address { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostIpRouteConfig : DynamicData {
        public string defaultGateway { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostProxySwitch : DynamicData {
        public string dvsUuid { get; set; }
        public string dvsName { get; set; }
        public string key { get; set; }
        public int numPorts { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("uplinkPort")]
        public KeyValue[] uplinkPort { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("pnic")]
        public string[] pnic { get; set; }
        public HostProxySwitchSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostProxySwitchSpec : DynamicData {
        public DistributedVirtualSwitchHostMemberBacking backing { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostProxySwitchConfig : DynamicData {
        public string changeOperation { get; set; }
        public string uuid { get; set; }
        public HostProxySwitchSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DistributedVirtualSwitchHostMemberPnicBacking))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchHostMemberBacking : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchHostMemberPnicBacking : DistributedVirtualSwitchHostMemberBacking {
        [System.Xml.Serialization.XmlElementAttribute("pnicSpec")]
        public DistributedVirtualSwitchHostMemberPnicSpec[] pnicSpec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchHostMemberPnicSpec : DynamicData {
        public string pnicDevice { get; set; }
        public string uplinkPortgroupKey { get; set; }
        public int connectionCookie { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectionCookieSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNetworkConfig : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("vswitch")]
        public HostVirtualSwitchConfig[] vswitch { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("proxySwitch")]
        public HostProxySwitchConfig[] proxySwitch { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("portgroup")]
        public HostPortGroupConfig[] portgroup { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("pnic")]
        public PhysicalNicConfig[] pnic { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("vnic")]
        public HostVirtualNicConfig[] vnic { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("consoleVnic")]
        public HostVirtualNicConfig[] consoleVnic { get; set; }
        public HostDnsConfig dnsConfig { get; set; }
        public HostIpRouteConfig ipRouteConfig { get; set; }
        public HostIpRouteConfig consoleIpRouteConfig { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPortGroupConfig : DynamicData {
        public string changeOperation { get; set; }
        public HostPortGroupSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PhysicalNicConfig : DynamicData {
        public string device { get; set; }
        public PhysicalNicSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVirtualNicConfig : DynamicData {
        public string changeOperation { get; set; }
        public string device { get; set; }
        public string portgroup { get; set; }
        public HostVirtualNicSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNetworkConfigResult : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNetCapabilities : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVMotionNetConfig : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("candidateVnic")]
        public HostVirtualNic[] candidateVnic { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSTrafficShapingPolicy : InheritablePolicy {
        public BoolPolicy enabled { get; set; }
        public LongPolicy averageBandwidth { get; set; }
        public LongPolicy peakBandwidth { get; set; }
        public LongPolicy burstSize { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BoolPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSTrafficShapingPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LongPolicy))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmwareDistributedVirtualSwitchVlanSpec))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class InheritablePolicy : DynamicData {
        public bool inherited { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class BoolPolicy : InheritablePolicy {
        public bool value { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valueSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LongPolicy : InheritablePolicy {
        public long value { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valueSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareDVSPortSetting))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortSetting : DynamicData {
        public BoolPolicy blocked { get; set; }
        public DVSTrafficShapingPolicy inShapingPolicy { get; set; }
        public DVSTrafficShapingPolicy outShapingPolicy { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VMwareDVSPortSetting : DVPortSetting {
        public VmwareDistributedVirtualSwitchVlanSpec vlan { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmwareDistributedVirtualSwitchPvlanSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmwareDistributedVirtualSwitchTrunkVlanSpec))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmwareDistributedVirtualSwitchVlanIdSpec))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmwareDistributedVirtualSwitchVlanSpec : InheritablePolicy {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmwareDistributedVirtualSwitchVlanIdSpec : VmwareDistributedVirtualSwitchVlanSpec {
        public int vlanId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmwareDistributedVirtualSwitchPvlanSpec : VmwareDistributedVirtualSwitchVlanSpec {
        public int pvlanId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmwareDistributedVirtualSwitchTrunkVlanSpec : VmwareDistributedVirtualSwitchVlanSpec {
        [System.Xml.Serialization.XmlElementAttribute("vlanId")]
        public NumericRange[] vlanId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class NumericRange : DynamicData {
        public int start { get; set; }
        public int end { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VMwareDVSPvlanMapEntry : DynamicData {
        public int primaryVlanId { get; set; }
        public int secondaryVlanId { get; set; }
        public string pvlanType { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VMwareDVSPvlanConfigSpec : DynamicData {
        public VMwareDVSPvlanMapEntry pvlanEntry { get; set; }
        public string operation { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareDVSConfigSpec))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSConfigSpec : DynamicData {
        public string configVersion { get; set; }
        public string name { get; set; }
        public DVSUplinkPortPolicy uplinkPortPolicy { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("uplinkPortgroup")]
        public ManagedObjectReference[] uplinkPortgroup { get; set; }
        public DVPortSetting defaultPortConfig { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("host")]
        public DistributedVirtualSwitchHostMemberConfigSpec[] host { get; set; }
        public string description { get; set; }
        public DVSPolicy policy { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(DVSNameArrayUplinkPortPolicy))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSUplinkPortPolicy : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSNameArrayUplinkPortPolicy : DVSUplinkPortPolicy {
        [System.Xml.Serialization.XmlElementAttribute("uplinkPortName")]
        public string[] uplinkPortName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSPolicy : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VMwareDVSConfigSpec : DVSConfigSpec {
        [System.Xml.Serialization.XmlElementAttribute("pvlanConfigSpec")]
        public VMwareDVSPvlanConfigSpec[] pvlanConfigSpec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchHostMemberConfigSpec : DynamicData {
        public string operation { get; set; }
        public ManagedObjectReference host { get; set; }
        public DistributedVirtualSwitchHostMemberBacking backing { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSCreateSpec : DynamicData {
        public DVSConfigSpec configSpec { get; set; }
        public DistributedVirtualSwitchProductSpec productInfo { get; set; }
        public DVSCapability capability { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchProductSpec : DynamicData {
        public string name { get; set; }
        public string vendor { get; set; }
        public string version { get; set; }
        public string build { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSCapability : DynamicData {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareDVSConfigInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSConfigInfo : DynamicData {
        public string uuid { get; set; }
        public string name { get; set; }
        public int numPorts { get; set; }
        public DVSUplinkPortPolicy uplinkPortPolicy { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("uplinkPortgroup")]
        public ManagedObjectReference[] uplinkPortgroup { get; set; }
        public DVPortSetting defaultPortConfig { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("host")]
        public DistributedVirtualSwitchHostMember[] host { get; set; }
        public DistributedVirtualSwitchProductSpec productInfo { get; set; }
        public string configVersion { get; set; }
        public string description { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchHostMember : DynamicData {
        public DistributedVirtualSwitchHostMemberConfigInfo config { get; set; }
        public DistributedVirtualSwitchProductSpec productInfo { get; set; }
        public string status { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchHostMemberConfigInfo : DynamicData {
        public ManagedObjectReference host { get; set; }
        public DistributedVirtualSwitchHostMemberBacking backing { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VMwareDVSConfigInfo : DVSConfigInfo {
        [System.Xml.Serialization.XmlElementAttribute("pvlanConfig")]
        public VMwareDVSPvlanMapEntry[] pvlanConfig { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVSSummary : DynamicData {
        public string name { get; set; }
        public string uuid { get; set; }
        public int numPorts { get; set; }
        public DistributedVirtualSwitchProductSpec productInfo { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("hostMember")]
        public ManagedObjectReference[] hostMember { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("vm")]
        public ManagedObjectReference[] vm { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("host")]
        public ManagedObjectReference[] host { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("portgroupName")]
        public string[] portgroupName { get; set; }
        public string description { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortgroupConfigSpec : DynamicData {
        public string configVersion { get; set; }
        public string name { get; set; }
        public int numPorts { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numPortsSpecified { get; set; }
        public string portNameFormat { get; set; }
        public DVPortSetting defaultPortConfig { get; set; }
        public string description { get; set; }
        public string type { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("scope")]
        public ManagedObjectReference[] scope { get; set; }
        public DVPortgroupPolicy policy { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortgroupConfigInfo : DynamicData {
        public string key { get; set; }
        public string name { get; set; }
        public int numPorts { get; set; }
        public ManagedObjectReference distributedVirtualSwitch { get; set; }
        public DVPortSetting defaultPortConfig { get; set; }
        public string description { get; set; }
        public string type { get; set; }
        public DVPortgroupPolicy policy { get; set; }
        public string portNameFormat { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("scope")]
        public ManagedObjectReference[] scope { get; set; }
        public string configVersion { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareDVSPortgroupPolicy))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortgroupPolicy : DynamicData {
        public bool blockOverrideAllowed { get; set; }
        public bool shapingOverrideAllowed { get; set; }
        public bool portConfigResetAtDisconnect { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VMwareDVSPortgroupPolicy : DVPortgroupPolicy {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualPort : DynamicData {
        public string key { get; set; }
        public DVPortConfigInfo config { get; set; }
        public string dvsUuid { get; set; }
        public string portgroupKey { get; set; }
        public DistributedVirtualSwitchPortConnectee connectee { get; set; }
        public DVPortState state { get; set; }
        public int connectionCookie { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectionCookieSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortConfigInfo : DynamicData {
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("scope")]
        public ManagedObjectReference[] scope { get; set; }
        public string description { get; set; }
        public DVPortSetting setting { get; set; }
        public string configVersion { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchPortConnectee : DynamicData {
        public string type { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortState : DynamicData {
        public DistributedVirtualSwitchPortStatistics stats { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchPortStatistics : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DVPortConfigSpec : DynamicData {
        public string operation { get; set; }
        public string key { get; set; }
        public string name { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("scope")]
        public ManagedObjectReference[] scope { get; set; }
        public string description { get; set; }
        public DVPortSetting setting { get; set; }
        public string configVersion { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchPortCriteria : DynamicData {
        public bool connected { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectedSpecified { get; set; }
        public bool active { get; set; }
        public bool uplinkPort { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool uplinkPortSpecified { get; set; }
        public ManagedObjectReference scope { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("portgroupKey")]
        public string[] portgroupKey { get; set; }
        public bool inside { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool insideSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("portKey")]
        public string[] portKey { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostStorageDeviceInfo : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("hostBusAdapter")]
        public HostHostBusAdapter[] hostBusAdapter { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("scsiLun")]
        public ScsiLun[] scsiLun { get; set; }
        public HostScsiTopology scsiTopology { get; set; }
        public HostMultipathInfo multipathInfo { get; set; }
        public HostPlugStoreTopology plugStoreTopology { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostBlockHba))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostFibreChannelHba))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostInternetScsiHba))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(HostParallelScsiHba))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostHostBusAdapter : DynamicData {
        public string key { get; set; }
        public string device { get; set; }
        public int bus { get; set; }
        public string status { get; set; }
        public string model { get; set; }
        public string pci { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostBlockHba : HostHostBusAdapter {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostParallelScsiHba : HostHostBusAdapter {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostFibreChannelHba : HostHostBusAdapter {
        public long portWorldWideName { get; set; }
        public long nodeWorldWideName { get; set; }
        public long speed { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostInternetScsiHba : HostHostBusAdapter {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiTopology : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("adapter")]
        public HostScsiTopologyInterface[] adapter { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiTopologyInterface : DynamicData {
        public string key { get; set; }
        public string adapter { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("target")]
        public HostScsiTopologyTarget[] target { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiTopologyTarget : DynamicData {
        public string key { get; set; }
        public int target { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("lun")]
        public HostScsiTopologyLun[] lun { get; set; }
        public HostTargetTransport transport { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostTargetTransport : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiTopologyLun : DynamicData {
        public string key { get; set; }
        public int lun { get; set; }
        public string scsiLun { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostMultipathInfo : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("lun")]
        public HostMultipathInfoLogicalUnit[] lun { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostMultipathInfoLogicalUnit : DynamicData {
        public string key { get; set; }
        public string id { get; set; }
        public string lun { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("path")]
        public HostMultipathInfoPath[] path { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostMultipathInfoPath : DynamicData {
        public string key { get; set; }
        public string name { get; set; }
        public string state { get; set; }
        public string adapter { get; set; }
        public string lun { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPlugStoreTopology : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("adapter")]
        public HostPlugStoreTopologyAdapter[] adapter { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("path")]
        public HostPlugStoreTopologyPath[] path { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("target")]
        public HostPlugStoreTopologyTarget[] target { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("device")]
        public HostPlugStoreTopologyDevice[] device { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPlugStoreTopologyAdapter : DynamicData {
        public string key { get; set; }
        public string adapter { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("path")]
        public string[] path { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPlugStoreTopologyPath : DynamicData {
        public string key { get; set; }
        public string name { get; set; }
        public int channelNumber { get; set; }
        public int targetNumber { get; set; }
        public int lunNumber { get; set; }
        public string adapter { get; set; }
        public string target { get; set; }
        public string device { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPlugStoreTopologyTarget : DynamicData {
        public string key { get; set; }
        public HostTargetTransport transport { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostPlugStoreTopologyDevice : DynamicData {
        public string key { get; set; }
        public string lun { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("path")]
        public string[] path { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiDiskPartition : DynamicData {
        public string diskName { get; set; }
        public int partition { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostFileSystemVolumeInfo : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("mountInfo")]
        public HostFileSystemMountInfo[] mountInfo { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostFileSystemMountInfo : DynamicData {
        public HostMountInfo mountInfo { get; set; }
        public HostFileSystemVolume volume { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostMountInfo : DynamicData {
        public string path { get; set; }
        public string accessMode { get; set; }
        public bool mounted { get; set; }
        public bool accessible { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVmfsVolume : HostFileSystemVolume {
        public string version { get; set; }
        public string uuid { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("extent")]
        public HostScsiDiskPartition[] extent { get; set; }
        public bool ssd { get; set; }
        public bool local { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNasVolume : HostFileSystemVolume {
        public string remoteHost { get; set; }
        public string remotePath { get; set; }
        public string userName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVvolVolume : HostFileSystemVolume {
        [System.Xml.Serialization.XmlElementAttribute("hostPE")]
        public VVolHostPE[] hostPE { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VVolHostPE : DynamicData {
        public ManagedObjectReference key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("protocolEndpoint")]
        public HostProtocolEndpoint[] protocolEndpoint { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostProtocolEndpoint : DynamicData {
        public string type { get; set; }
        public string uuid { get; set; }
        public string deviceId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostNasVolumeSpec : DynamicData {
        public string remoteHost { get; set; }
        public string remotePath { get; set; }
        public string localPath { get; set; }
        public string accessMode { get; set; }
        public string type { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(NasDatastoreInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmfsDatastoreInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VvolDatastoreInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DatastoreInfo : DynamicData {
        public string name { get; set; }
        public string url { get; set; }
        public long freeSpace { get; set; }
        public DateTime timestamp { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmfsDatastoreInfo : DatastoreInfo {
        public HostVmfsVolume vmfs { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class NasDatastoreInfo : DatastoreInfo {
        public HostNasVolume nas { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VvolDatastoreInfo : DatastoreInfo {
        public HostVvolVolume vvolDS { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DatastoreSummary : DynamicData {
        public ManagedObjectReference datastore { get; set; }
        public string name { get; set; }
        public string url { get; set; }
        public long capacity { get; set; }
        public long freeSpace { get; set; }
        public bool accessible { get; set; }
        public bool multipleHostAccess { get; set; }
        public string type { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DatastoreHostMount : DynamicData {
        public ManagedObjectReference key { get; set; }
        public HostMountInfo mountInfo { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmfsDatastoreOption : DynamicData {
        public VmfsDatastoreBaseOption info { get; set; }
        public VmfsDatastoreSpec spec { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmfsDatastoreBaseOption : DynamicData {
        public HostDiskPartitionLayout layout { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDiskPartitionLayout : DynamicData {
        public HostDiskDimensionsLba total { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmfsDatastoreCreateSpec))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmfsDatastoreSpec : DynamicData {
        public string diskUuid { get; set; }

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmfsDatastoreCreateSpec : VmfsDatastoreSpec {
        public HostDiskPartitionSpec partition { get; set; }
        public HostVmfsSpec vmfs { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("extent")]
        public HostScsiDiskPartition[] extent { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDiskPartitionSpec : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("partition")]
        public HostDiskPartitionAttributes[] partition { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDiskPartitionAttributes : DynamicData {
        public int partition { get; set; }
        public string type { get; set; }
        public string guid { get; set; }
        public bool logical { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVmfsSpec : DynamicData {
        public HostScsiDiskPartition extent { get; set; }
        public string volumeName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class StorageIORMConfigSpec : DynamicData {
        public bool enabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified { get; set; }
        public string congestionThresholdMode { get; set; }
        public int congestionThreshold { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool congestionThresholdSpecified { get; set; }
        public int percentOfPeakThroughput { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool percentOfPeakThroughputSpecified { get; set; }
        public bool statsCollectionEnabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool statsCollectionEnabledSpecified { get; set; }
        public bool statsAggregationDisabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool statsAggregationDisabledSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDatastoreBrowserSearchSpec : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("query")]
        public FileQuery[] query { get; set; }
        public FileQueryFlags details { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("matchPattern")]
        public string[] matchPattern { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileQueryFlags : DynamicData {
        public bool fileType { get; set; }
        public bool fileSize { get; set; }
        public bool modification { get; set; }
        public bool fileOwner { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fileOwnerSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FloppyImageFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FolderFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IsoImageFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmConfigFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmDiskFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmLogFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmNvramFileQuery))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmSnapshotFileQuery))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileQuery : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FolderFileQuery : FileQuery {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FloppyImageFileQuery : FileQuery {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class IsoImageFileQuery : FileQuery {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TemplateConfigFileQuery))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmConfigFileQuery : FileQuery {
        public VmConfigFileQueryFilter filter { get; set; }
        public VmConfigFileQueryFlags details { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TemplateConfigFileQuery : VmConfigFileQuery {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmConfigFileQueryFilter : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmConfigFileQueryFlags : DynamicData {
        public bool configVersion { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmDiskFileQuery : FileQuery {
        public VmDiskFileQueryFilter filter { get; set; }
        public VmDiskFileQueryFlags details { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmDiskFileQueryFilter : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("diskType")]
        public string[] diskType { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("controllerType")]
        public string[] controllerType { get; set; }
        public bool thin { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmDiskFileQueryFlags : DynamicData {
        public bool diskType { get; set; }
        public bool capacityKb { get; set; }
        public bool hardwareVersion { get; set; }
        public bool controllerType { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool controllerTypeSpecified { get; set; }
        public bool diskExtents { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool diskExtentsSpecified { get; set; }
        public bool thin { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmLogFileQuery : FileQuery {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmNvramFileQuery : FileQuery {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmSnapshotFileQuery : FileQuery {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FloppyImageFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(FolderFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IsoImageFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmConfigFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmDiskFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmLogFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmNvramFileInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VmSnapshotFileInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileInfo : DynamicData {
        public string path { get; set; }
        public long fileSize { get; set; }
        public DateTime modification { get; set; }
        public string owner { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FolderFileInfo : FileInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FloppyImageFileInfo : FileInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class IsoImageFileInfo : FileInfo {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TemplateConfigFileInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmConfigFileInfo : FileInfo {
        public int configVersion { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TemplateConfigFileInfo : VmConfigFileInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmDiskFileInfo : FileInfo {
        public string diskType { get; set; }
        public long capacityKb { get; set; }
        public int hardwareVersion { get; set; }
        public string controllerType { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("diskExtents")]
        public string[] diskExtents { get; set; }
        public bool thin { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmLogFileInfo : FileInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmNvramFileInfo : FileInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VmSnapshotFileInfo : FileInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDatastoreBrowserSearchResults : DynamicData {
        public ManagedObjectReference datastore { get; set; }
        public string folderPath { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("file")]
        public FileInfo[] file { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFileLayoutEx : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("file")]
        public VirtualMachineFileLayoutExFileInfo[] file { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("disk")]
        public VirtualMachineFileLayoutExDiskLayout[] disk { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("snapshot")]
        public VirtualMachineFileLayoutExSnapshotLayout[] snapshot { get; set; }
        public DateTime timestamp { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFileLayoutExFileInfo : DynamicData {
        public int key { get; set; }
        public string name { get; set; }
        public string type { get; set; }
        public long size { get; set; }
        public string backingObjectId { get; set; }
        public bool accessible { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFileLayoutExDiskLayout : DynamicData {
        public int key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("chain")]
        public VirtualMachineFileLayoutExDiskUnit[] chain { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFileLayoutExDiskUnit : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("fileKey")]
        public int[] fileKey { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFileLayoutExSnapshotLayout : DynamicData {
        public ManagedObjectReference key { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("disk")]
        public VirtualMachineFileLayoutExDiskLayout[] disk { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineSnapshotInfo : DynamicData {
        public ManagedObjectReference currentSnapshot { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("rootSnapshotList")]
        public VirtualMachineSnapshotTree[] rootSnapshotList { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineSnapshotTree : DynamicData {
        public ManagedObjectReference snapshot { get; set; }
        public ManagedObjectReference vm { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public int id { get; set; }
        public DateTime createTime { get; set; }
        public VirtualMachinePowerState state { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("childSnapshotList")]
        public VirtualMachineSnapshotTree[] childSnapshotList { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineQuickStats : DynamicData {
        public int overallCpuUsage { get; set; }
        public int overallCpuDemand { get; set; }
        public int guestMemoryUsage { get; set; }
        public int hostMemoryUsage { get; set; }
        public ManagedEntityStatus guestHeartbeatStatus { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineQuestionInfo : DynamicData {
        public string id { get; set; }
        public string text { get; set; }
        public ChoiceOption choice { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("message")]
        public VirtualMachineMessage[] message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ChoiceOption : OptionType {
        [System.Xml.Serialization.XmlElementAttribute("choiceInfo")]
        public ElementDescription[] choiceInfo { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BoolOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChoiceOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(IntOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(LongOption))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OptionType : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineMessage : DynamicData {
        public string id { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("argument")]
        public object[] argument { get; set; }
        public string text { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineTicket : DynamicData {
        public string ticket { get; set; }
        public string cfgFile { get; set; }
        public string host { get; set; }
        public int port { get; set; }
        public string sslThumbprint { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineMksTicket : DynamicData {
        public string ticket { get; set; }
        public string cfgFile { get; set; }
        public string host { get; set; }
        public int port { get; set; }
        public string sslThumbprint { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostServiceTicket : DynamicData {
        public string host { get; set; }
        public int port { get; set; }
        public string sslThumbprint { get; set; }
        public string service { get; set; }
        public string sessionId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostListSummaryQuickStats : DynamicData {
        public int overallCpuUsage { get; set; }
        public int overallMemoryUsage { get; set; }
        public int uptime { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostHardwareSummary : DynamicData {
        public string vendor { get; set; }
        public string model { get; set; }
        public string uuid { get; set; }
        public long memorySize { get; set; }
        public string cpuModel { get; set; }
        public int cpuMhz { get; set; }
        public short numCpuPkgs { get; set; }
        public short numCpuCores { get; set; }
        public short numCpuThreads { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostHardwareInfo : DynamicData {
        public HostSystemInfo systemInfo { get; set; }
        public HostCpuInfo cpuInfo { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("cpuPkg")]
        public HostCpuPackage[] cpuPkg { get; set; }
        public long memorySize { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostSystemInfo : DynamicData {
        public string vendor { get; set; }
        public string model { get; set; }
        public string uuid { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostCpuInfo : DynamicData {
        public short numCpuPackages { get; set; }
        public short numCpuCores { get; set; }
        public short numCpuThreads { get; set; }
        public long hz { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostCpuPackage : DynamicData {
        public short index { get; set; }
        public string vendor { get; set; }
        public long hz { get; set; }
        public string description { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostCapability : DynamicData {
        public bool rebootSupported { get; set; }
        public bool shutdownSupported { get; set; }
        public bool vmotionSupported { get; set; }
        public bool screenshotSupported { get; set; }
        public bool vmotionWithStorageVMotionSupported { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostConfigManager : DynamicData {
        public ManagedObjectReference datastoreSystem { get; set; }
        public ManagedObjectReference storageSystem { get; set; }
        public ManagedObjectReference networkSystem { get; set; }
        public ManagedObjectReference vmotionSystem { get; set; }
        public ManagedObjectReference autoStartManager { get; set; }
        public ManagedObjectReference licenseManager { get; set; }
        public ManagedObjectReference vsanSystem { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostMaintenanceSpec : DynamicData {
        public VsanHostDecommissionMode vsanMode { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostAutoStartManagerConfig : DynamicData {
        public AutoStartDefaults defaults { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("powerInfo")]
        public AutoStartPowerInfo[] powerInfo { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AutoStartDefaults : DynamicData {
        public bool enabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AutoStartPowerInfo : DynamicData {
        public ManagedObjectReference key { get; set; }
        public int startOrder { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostConnectSpec : DynamicData {
        public string hostName { get; set; }
        public int port { get; set; }
        public string sslThumbprint { get; set; }
        public string userName { get; set; }
        public string password { get; set; }
        public ManagedObjectReference vmFolder { get; set; }
        public bool force { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostConnectInfo : DynamicData {
        public HostListSummary host { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("vm")]
        public VirtualMachineSummary[] vm { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("network")]
        public HostConnectInfoNetworkInfo[] network { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("datastore")]
        public HostDatastoreConnectInfo[] datastore { get; set; }
        public HostLicenseConnectInfo license { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostListSummary : DynamicData {
        public ManagedObjectReference host { get; set; }
        public HostHardwareSummary hardware { get; set; }
        public HostListSummaryQuickStats quickStats { get; set; }
        public HostListSummaryConfigInfo config { get; set; }
        public HostRuntimeInfo runtime { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineSummary : DynamicData {
        public ManagedObjectReference vm { get; set; }
        public VirtualMachineQuickStats quickStats { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostConnectInfoNetworkInfo : DynamicData {
        public NetworkSummary summary { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class NetworkSummary : DynamicData {
        public ManagedObjectReference network { get; set; }
        public string name { get; set; }
        public bool accessible { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDatastoreConnectInfo : DynamicData {
        public DatastoreSummary summary { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostLicenseConnectInfo : DynamicData {
        public LicenseManagerLicenseInfo license { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVMotionCompatibility : DynamicData {
        public ManagedObjectReference host { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("compatibility")]
        public string[] compatibility { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostConfigInfo : DynamicData {
        public ManagedObjectReference host { get; set; }
        public HostFileSystemVolumeInfo fileSystemVolume { get; set; }
        public AboutInfo product { get; set; }
        public HostNetworkInfo network { get; set; }
        public HostStorageDeviceInfo storageDevice { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VsanHostConfigInfo : DynamicData {
        public bool enabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified { get; set; }
        public ManagedObjectReference hostSystem { get; set; }
        public VsanHostConfigInfoStorageInfo storageInfo { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VsanHostConfigInfoStorageInfo : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("diskMapping")]
        public VsanHostDiskMapping[] diskMapping { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VsanHostDiskMapping : DynamicData {
        public HostScsiDisk ssd { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("nonSsd")]
        public HostScsiDisk[] nonSsd { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClusterConfigInfoEx))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ComputeResourceConfigInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ClusterConfigInfoEx : ComputeResourceConfigInfo {
        public ClusterDasConfigInfo dasConfig { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("vsanHostConfig")]
        public VsanHostConfigInfo[] vsanHostConfig { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ClusterDasConfigInfo : DynamicData {
        public bool enabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified { get; set; }
        public ClusterDasAdmissionControlPolicy admissionControlPolicy { get; set; }
        public bool admissionControlEnabled { get; set; }
        public string hostMonitoring { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ClusterFailoverHostAdmissionControlPolicy))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ClusterDasAdmissionControlPolicy : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ClusterFailoverHostAdmissionControlPolicy : ClusterDasAdmissionControlPolicy {
        [System.Xml.Serialization.XmlElementAttribute("failoverHosts")]
        public ManagedObjectReference[] failoverHosts { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ResourceConfigSpec : DynamicData {
        public ManagedObjectReference entity { get; set; }
        public ResourceAllocationInfo cpuAllocation { get; set; }
        public ResourceAllocationInfo memoryAllocation { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseManagerLicenseInfo : DynamicData {
        public string licenseKey { get; set; }
        public string name { get; set; }
        public int total { get; set; }
        public int used { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("properties")]
        public KeyAnyValue[] properties { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("labels")]
        public KeyValue[] labels { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseSource : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseFeatureInfo : DynamicData {
        public string key { get; set; }
        public LicenseFeatureInfoState state { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum LicenseFeatureInfoState {
        enabled,
        disabled,
        optional
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseUsageInfo : DynamicData {
        public LicenseSource source { get; set; }
        public bool sourceAvailable { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("reservationInfo")]
        public LicenseReservationInfo[] reservationInfo { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("featureInfo")]
        public LicenseFeatureInfo[] featureInfo { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseReservationInfo : DynamicData {
        public string key { get; set; }
        public LicenseReservationInfoState state { get; set; }
        public int required { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum LicenseReservationInfoState {
        notUsed,
        noLicense,
        unlicensedUse,
        licensed
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseAvailabilityInfo : DynamicData {
        public LicenseFeatureInfo feature { get; set; }
        public int total { get; set; }
        public int available { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LicenseAssignmentManagerLicenseAssignment : DynamicData {
        public string entityId { get; set; }
        public string scope { get; set; }
        public string entityDisplayName { get; set; }
        public LicenseManagerLicenseInfo assignedLicense { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("properties")]
        public KeyAnyValue[] properties { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfQuerySpec : DynamicData {
        public ManagedObjectReference entity { get; set; }
        public DateTime startTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startTimeSpecified { get; set; }
        public DateTime endTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool endTimeSpecified { get; set; }
        public int maxSample { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool maxSampleSpecified { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("metricId")]
        public PerfMetricId[] metricId { get; set; }
        public int intervalId { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool intervalIdSpecified { get; set; }
        public string format { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfEntityMetric))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfEntityMetricBase : DynamicData {
        public ManagedObjectReference entity { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfEntityMetric : PerfEntityMetricBase {
        [System.Xml.Serialization.XmlElementAttribute("sampleInfo")]
        public PerfSampleInfo[] sampleInfo { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public PerfMetricSeries[] value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfSampleInfo : DynamicData {
        public DateTime timestamp { get; set; }
        public int interval { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(PerfMetricIntSeries))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfMetricSeries : DynamicData {
        public PerfMetricId id { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfMetricIntSeries : PerfMetricSeries {
        [System.Xml.Serialization.XmlElementAttribute("value")]
        public long[] value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfCounterInfo : DynamicData {
        public int key { get; set; }
        public ElementDescription nameInfo { get; set; }
        public ElementDescription groupInfo { get; set; }
        public PerfSummaryType rollupType { get; set; }
        public int level { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerfInterval : DynamicData {
        public int key { get; set; }
        public string name { get; set; }
        public int length { get; set; }
        public int level { get; set; }
        public bool enabled { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PerformanceDescription : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("counterType")]
        public ElementDescription[] counterType { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestWindowsProgramSpec))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestProgramSpec : DynamicData {
        public string programPath { get; set; }
        public string arguments { get; set; }
        public string workingDirectory { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("envVariables")]
        public string[] envVariables { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestWindowsProgramSpec : GuestProgramSpec {
        public bool startMinimized { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestProcessInfo : DynamicData {
        public string name { get; set; }
        public long pid { get; set; }
        public string owner { get; set; }
        public DateTime startTime { get; set; }
        public DateTime endTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool endTimeSpecified { get; set; }
        public int exitCode { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool exitCodeSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(GuestPosixFileAttributes))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestFileAttributes : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestPosixFileAttributes : GuestFileAttributes {
        public long permissions { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool permissionsSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestListFileInfo : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("files")]
        public GuestFileInfo[] files { get; set; }
        public int remaining { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestFileInfo : DynamicData {
        public string path { get; set; }
        public string type { get; set; }
        public long size { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class FileTransferInformation : DynamicData {
        public long size { get; set; }
        public string url { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestNicInfo : DynamicData {
        public string network { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("ipAddress")]
        public string[] ipAddress { get; set; }
        public string macAddress { get; set; }
        public bool connected { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestDiskInfo : DynamicData {
        public long capacity { get; set; }
        public long freeSpace { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestOsDescriptor : DynamicData {
        public string id { get; set; }
        public string family { get; set; }
        public string fullName { get; set; }
        public int supportedMaxCPUs { get; set; }
        public int numSupportedPhysicalSockets { get; set; }
        public int numSupportedCoresPerSocket { get; set; }
        public int supportedMinMemMB { get; set; }
        public int supportedMaxMemMB { get; set; }
        public int recommendedMemMB { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("supportedDiskControllerList")]
        public string[] supportedDiskControllerList { get; set; }
        public string recommendedSCSIController { get; set; }
        public string recommendedDiskController { get; set; }
        public int supportedNumDisks { get; set; }
        public int recommendedDiskSizeMB { get; set; }
        public string recommendedCdromController { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("supportedEthernetCard")]
        public string[] supportedEthernetCard { get; set; }
        public string recommendedEthernetCard { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("supportedFirmware")]
        public string[] supportedFirmware { get; set; }
        public string recommendedFirmware { get; set; }
        public bool supportsCpuHotAdd { get; set; }
        public bool supportsCpuHotRemove { get; set; }
        public bool supportsMemoryHotAdd { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineConfigOption : DynamicData {
        public string version { get; set; }
        public string description { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("guestOSDescriptor")]
        public GuestOsDescriptor[] guestOSDescriptor { get; set; }
        public VirtualHardwareOption hardwareOptions { get; set; }
        public VirtualMachineCapability capabilities { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("defaultDevice")]
        public VirtualDevice[] defaultDevice { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineCapability : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualHardwareOption : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("virtualDeviceOption")]
        public VirtualDeviceOption[] virtualDeviceOption { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("numCPU")]
        public int[] numCPU { get; set; }
        public IntOption numCoresPerSocket { get; set; }
        public LongOption memoryMB { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class IntOption : OptionType {
        public int min { get; set; }
        public int max { get; set; }
        public int defaultValue { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LongOption : OptionType {
        public long min { get; set; }
        public long max { get; set; }
        public long defaultValue { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualCdromOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualControllerOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDiskOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualEthernetCardOption))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceOption : DynamicData {
        public string type { get; set; }
        public string controllerType { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("backingOption")]
        public VirtualDeviceBackingOption[] backingOption { get; set; }
        public bool plugAndPlay { get; set; }
        public bool hotRemoveSupported { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class BoolOption : OptionType {
        public bool supported { get; set; }
        public bool defaultValue { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualDiskFlatVer2BackingOption))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDeviceBackingOption : DynamicData {
        public string type { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDiskFlatVer2BackingOption : VirtualDeviceBackingOption {
        public ChoiceOption diskMode { get; set; }
        public BoolOption split { get; set; }
        public BoolOption writeThrough { get; set; }
        public bool growable { get; set; }
        public bool hotGrowable { get; set; }
        public bool uuid { get; set; }
        public BoolOption thinProvisioned { get; set; }
        public BoolOption eagerlyScrub { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualPCIControllerOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualSCSIControllerOption))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualControllerOption : VirtualDeviceOption {
        public IntOption devices { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("supportedDevice")]
        public string[] supportedDevice { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualPCIControllerOption : VirtualControllerOption {
        public IntOption numEthernetCards { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ParaVirtualSCSIControllerOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualBusLogicControllerOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualLsiLogicControllerOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualLsiLogicSASControllerOption))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualSCSIControllerOption : VirtualControllerOption {
        [System.Xml.Serialization.XmlElementAttribute("sharing")]
        public VirtualSCSISharing[] sharing { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ParaVirtualSCSIControllerOption : VirtualSCSIControllerOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualBusLogicControllerOption : VirtualSCSIControllerOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualLsiLogicControllerOption : VirtualSCSIControllerOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualLsiLogicSASControllerOption : VirtualSCSIControllerOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDiskOption : VirtualDeviceOption {
        public LongOption capacityInKB { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualCdromOption : VirtualDeviceOption {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualE1000Option))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualE1000eOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualPCNet32Option))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualSriovEthernetCardOption))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualVmxnetOption))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualEthernetCardOption : VirtualDeviceOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualE1000Option : VirtualEthernetCardOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualE1000eOption : VirtualEthernetCardOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualPCNet32Option : VirtualEthernetCardOption {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualVmxnet2Option))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualVmxnet3Option))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualVmxnetOption : VirtualEthernetCardOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualVmxnet2Option : VirtualVmxnetOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualVmxnet3Option : VirtualVmxnetOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualSriovEthernetCardOption : VirtualEthernetCardOption {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ConfigTarget : DynamicData {
        public int numCpuCores { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("datastore")]
        public VirtualMachineDatastoreInfo[] datastore { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("network")]
        public VirtualMachineNetworkInfo[] network { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("distributedVirtualSwitch")]
        public DistributedVirtualSwitchInfo[] distributedVirtualSwitch { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("serial")]
        public VirtualMachineSerialInfo[] serial { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("floppy")]
        public VirtualMachineFloppyInfo[] floppy { get; set; }
        public ResourcePoolRuntimeInfo resourcePool { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineDatastoreInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineFloppyInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineNetworkInfo))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VirtualMachineSerialInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineTargetInfo : DynamicData {
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineDatastoreInfo : VirtualMachineTargetInfo {
        public DatastoreSummary datastore { get; set; }
        public DatastoreCapability capability { get; set; }
        public string mode { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DatastoreCapability : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineNetworkInfo : VirtualMachineTargetInfo {
        public NetworkSummary network { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DistributedVirtualSwitchInfo : DynamicData {
        public string switchName { get; set; }
        public string switchUuid { get; set; }
        public ManagedObjectReference distributedVirtualSwitch { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineSerialInfo : VirtualMachineTargetInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFloppyInfo : VirtualMachineTargetInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ResourcePoolRuntimeInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDiskSpec : DynamicData {
        public string diskType { get; set; }
        public string adapterType { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfFile : DynamicData {
        public string deviceId { get; set; }
        public string path { get; set; }
        public long size { get; set; }
        public long capacity { get; set; }
    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfCreateImportSpecParams))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfParseDescriptorParams))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(OvfValidateHostParams))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfManagerCommonParams : DynamicData {
        public string locale { get; set; }
        public string deploymentOption { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfCreateImportSpecParams : OvfManagerCommonParams {
        public string entityName { get; set; }
        public ManagedObjectReference hostSystem { get; set; }
        public string diskProvisioning { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfCreateImportSpecResult : DynamicData {
        public ImportSpec importSpec { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("fileItem")]
        public OvfFileItem[] fileItem { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("warning")]
        public LocalizedMethodFault[] warning { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("error")]
        public LocalizedMethodFault[] error { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfFileItem : DynamicData {
        public string deviceId { get; set; }
        public string path { get; set; }
        public long size { get; set; }
        public bool create { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ImportSpec : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfParseDescriptorParams : OvfManagerCommonParams {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfParseDescriptorResult : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("network")]
        public OvfNetworkInfo[] network { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("deploymentOption")]
        public OvfDeploymentOption[] deploymentOption { get; set; }
        public string annotation { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("error")]
        public LocalizedMethodFault[] error { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("warning")]
        public LocalizedMethodFault[] warning { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfNetworkInfo : DynamicData {
        public string name { get; set; }
        public string description { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfDeploymentOption : DynamicData {
        public string key { get; set; }
        public string label { get; set; }
        public string description { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfValidateHostParams : OvfManagerCommonParams {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfValidateHostResult : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("error")]
        public LocalizedMethodFault[] error { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("warning")]
        public LocalizedMethodFault[] warning { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfCreateDescriptorParams : DynamicData {
        [System.Xml.Serialization.XmlElementAttribute("ovfFiles")]
        public OvfFile[] ovfFiles { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public ManagedObjectReference snapshot { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OvfCreateDescriptorResult : DynamicData {
        public string ovfDescriptor { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("error")]
        public LocalizedMethodFault[] error { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("warning")]
        public LocalizedMethodFault[] warning { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HttpNfcLeaseInfo : DynamicData {
        public ManagedObjectReference lease { get; set; }
        public ManagedObjectReference entity { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("deviceUrl")]
        public HttpNfcLeaseDeviceUrl[] deviceUrl { get; set; }
        public long totalDiskCapacityInKB { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HttpNfcLeaseDeviceUrl : DynamicData {
        public string key { get; set; }
        public string importKey { get; set; }
        public string url { get; set; }
        public string sslThumbprint { get; set; }
        public bool disk { get; set; }
        public string targetId { get; set; }
        public long fileSize { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AuthorizationRole : DynamicData {
        public int roleId { get; set; }
        public bool system { get; set; }
        public string name { get; set; }
        public Description info { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("privilege")]
        public string[] privilege { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AuthorizationPrivilege : DynamicData {
        public string privId { get; set; }
        public string name { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class Permission : DynamicData {
        public ManagedObjectReference entity { get; set; }
        public string principal { get; set; }
        public bool group { get; set; }
        public int roleId { get; set; }
        public bool propagate { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class UserSession : DynamicData {
        public string key { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string locale { get; set; }
        public string ipAddress { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AboutInfo : DynamicData {
        public string name { get; set; }
        public string fullName { get; set; }
        public string vendor { get; set; }
        public string version { get; set; }
        public string build { get; set; }
        public string osType { get; set; }
        public string productLineId { get; set; }
        public string apiType { get; set; }
        public string instanceUuid { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class Capability : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class EventFilterSpec : DynamicData {
        public EventFilterSpecByEntity entity { get; set; }
        public EventFilterSpecByTime time { get; set; }
        public EventFilterSpecByUsername userName { get; set; }
        public int eventChainId { get; set; }
        public ManagedObjectReference alarm { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("type")]
        public string[] type { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("tag")]
        public string[] tag { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("eventTypeId")]
        public string[] eventTypeId { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class EventFilterSpecByEntity : DynamicData {
        public ManagedObjectReference entity { get; set; }
        public EventFilterSpecRecursionOption recursion { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum EventFilterSpecRecursionOption {
        self,
        children,
        all
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class EventFilterSpecByTime : DynamicData {
        public DateTime endTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool endTimeSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class EventFilterSpecByUsername : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ServiceContent : DynamicData {
        public ManagedObjectReference rootFolder { get; set; }
        public ManagedObjectReference propertyCollector { get; set; }
        public AboutInfo about { get; set; }
        public ManagedObjectReference setting { get; set; }
        public ManagedObjectReference sessionManager { get; set; }
        public ManagedObjectReference authorizationManager { get; set; }
        public ManagedObjectReference perfManager { get; set; }
        public ManagedObjectReference alarmManager { get; set; }
        public ManagedObjectReference eventManager { get; set; }
        public ManagedObjectReference licenseManager { get; set; }
        public ManagedObjectReference searchIndex { get; set; }
        public ManagedObjectReference fileManager { get; set; }
        public ManagedObjectReference virtualDiskManager { get; set; }
        public ManagedObjectReference ovfManager { get; set; }
        public ManagedObjectReference storageResourceManager { get; set; }
        public ManagedObjectReference guestOperationsManager { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostSystemReconnectSpec : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ComputeResourceConfigSpec : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum VirtualMachineMovePriority {
        lowPriority,
        highPriority,
        defaultPriority
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostListSummaryConfigInfo : DynamicData {
        public string name { get; set; }
        public int port { get; set; }
        public string sslThumbprint { get; set; }
        public AboutInfo product { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostRuntimeInfo : DynamicData {
        public HostSystemConnectionState connectionState { get; set; }
        public HostSystemPowerState powerState { get; set; }
        public bool inMaintenanceMode { get; set; }
        public DateTime bootTime { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualDiskVFlashCacheConfigInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlIncludeAttribute(typeof(MemoryAffinityInfo))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineAffinityInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class MemoryAffinityInfo : VirtualMachineAffinityInfo {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineDefaultPowerOpInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineFlagInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineNetworkShaperInfo : DynamicData {
        public bool enabled { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool enabledSpecified { get; set; }
        public long burstSize { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool burstSizeSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ToolsConfigInfo : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class VirtualMachineProfileSpec : DynamicData {

    }
}
