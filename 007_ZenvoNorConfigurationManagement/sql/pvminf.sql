-- The CMDB database pvminf in its plainest working form: the tables and columns that the
-- typed datasets (Adapter), ModelReader and the SQL of 007_ZenvoNorConfigurationManagement use.
-- Written for PostgreSQL behind the TDS stand-in (stubs/TdsServer); types follow the readers
-- (uniqueidentifier = uuid, int = integer, bit = boolean, datetime = timestamp, nvarchar = text).
-- Tables stay empty, TBL_License too: no licence key is made.

CREATE TABLE TBL_AccessControl (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    AclId uuid,
    FilterNumber integer,
    AclAction boolean,
    SourceAddress text,
    SourcePort integer,
    SourceProtocolName text,
    SourceProtocolNumber integer,
    SourceService text,
    SourceEtherType integer,
    DestinationAddress text,
    DestinationPort integer,
    DestinationProtocolName text,
    DestinationProtocolNumber integer,
    DestinationService text,
    DestinationEtherType integer,
    Established boolean,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_AccessLink (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    DeviceVlanId uuid,
    Target text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_AccountProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    Password text,
    GroupNames text,
    RoleType integer,
    Builtin boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Acl (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Number integer,
    Type integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_AclRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    AclId uuid,
    TargetId uuid,
    Bound integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_AddressTranslationRule (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    NetworkId uuid,
    Number integer,
    PrivateIpAddress text,
    PublicIpAddress text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_BackupRestoreOptionDetail (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    SoftWareId uuid,
    ScenarioPoint integer,
    BackupImageId uuid,
    BackupDescription text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ComputerSystemProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    Name text,
    Cost integer,
    OsType integer,
    OperatingSystem text,
    ProfileName text,
    NamedFlag boolean,
    ResourcePoolType integer,
    TenantId text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ComputerSystemProfileRelation (
    ComputerSystemProfileId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_CustomObject (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Version text,
    Name text,
    ProductName text,
    Type integer,
    Description text,
    IPAddress text,
    ManagedStatus integer,
    MaintenanceStatus integer,
    SummaryStatus integer,
    HardwareStatus integer,
    EventPolicyStatus integer,
    DeviceId uuid,
    Entry timestamp,
    EntryName text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_CustomObjectNode (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    path text,
    HardwareStatus integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_CustomObjectParam (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    ParameterKey text,
    ParameterValue text,
    ParameterStruct text,
    path text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_CustomObjectRelation (
    TargetId uuid,
    TargetType integer,
    ObjectId uuid,
    Bound integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_CustomProperty (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    TargetType integer,
    Name text,
    Value text,
    Type integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DatabaseVersion (
    Version integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DatastoreFile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Type integer,
    Size bigint,
    CreationTime timestamp,
    LastAccessTime timestamp,
    LastUpdateTime timestamp,
    ActualSize bigint,
    Description text,
    RelatedName text,
    SnapshotFlag boolean,
    VirtualDiskType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DatastoreSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    Name text,
    Priority integer,
    CandidateFlag boolean,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DependencySetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Enabled integer,
    AutoDependency integer,
    WeakDependency integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DeployFilePermission (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ScenarioImageId uuid,
    TargetId uuid,
    ScenarioPoint integer,
    Priority integer,
    DeployPath text,
    OperationType integer,
    OperatingSystemType integer,
    UserName text,
    FilePermission integer,
    DirectoryPermission integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DeployHistory (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ScenarioPoint integer,
    DeployDate timestamp,
    MachineId uuid,
    MachineUuid uuid,
    MachineName text,
    ScenarioId uuid,
    ScenarioUuid uuid,
    ScenarioName text,
    Location text,
    ScenarioPath text,
    ScenarioType integer,
    ManagedName text,
    ScenarioImageId uuid,
    ScenarioImageName text,
    Size integer,
    Usage integer,
    FormatType integer,
    HostName text,
    ImageLocation text,
    ImagePath text,
    MasterMachineName text,
    SnapshotName text,
    ImageUpdateDate timestamp,
    CurrentNumber integer,
    GenerationNumber integer,
    ServerDefinitionId uuid,
    Priority integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DeployImageRelation (
    ScenarioImageId uuid,
    TargetId uuid,
    ScenarioPoint integer,
    Priority integer,
    ExclusiveKey text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DevicePort (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    Type integer,
    BitRate integer,
    ConnectionStatus integer,
    IpAddress text,
    MacAddress text,
    TagType boolean,
    Description text,
    ProtectFlag boolean,
    ManagedStatus integer,
    ManagedSubStatus integer,
    Netmask text,
    PermanentAddress text,
    HardwareStatus integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DeviceRouting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    SourceAddress text,
    DestinationAddress text,
    DestinationMask text,
    RoutingGateway text,
    Metric integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DeviceVlan (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    VlanId integer,
    Type integer,
    IpAddress text,
    NetMask text,
    Description text,
    ProtectFlag boolean,
    ManagedStatus integer,
    ManagedSubStatus integer,
    SecondaryId integer,
    PortGroupType integer,
    ExternalId text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DeviceVlanRelation (
    DeviceVlanId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskArray (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Type text,
    Number text,
    Description text,
    ManagedStatus integer,
    IpAddress text,
    UserId text,
    Password text,
    Scope integer,
    HardwareStatus integer,
    SerialNumber text,
    ManagedSubStatus integer,
    UsesCapability integer,
    Manufacturer text,
    SummaryStatus integer,
    OperationalStatus integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskController (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Number integer,
    HostName text,
    Address1 text,
    Address2 text,
    WwnMode integer,
    DiskArrayId uuid,
    Description text,
    BusNumber integer,
    Type integer,
    Uuid uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskControllerRelation (
    DiskControllerId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskPartition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    DiskVolumeId uuid,
    Name text,
    Number integer,
    Size integer,
    FileSystem integer,
    MountPoint text,
    DeviceFilePath text,
    Description text,
    Usage integer,
    Type integer,
    Capacity integer,
    DesiredMax integer,
    LunStatus integer,
    RdmAvailable boolean,
    DefaultDirectory text,
    IsoAvailable boolean,
    VmAvailable boolean,
    RemoteHostName text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskPartitionRelation (
    DiskPartitionId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskVolume (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Type integer,
    SharedFlag boolean,
    Size integer,
    Usage integer,
    Number integer,
    DiskArrayId uuid,
    Description text,
    DiskControllerId uuid,
    ManagedStatus integer,
    ManagedSubStatus integer,
    UniqueId text,
    StoragePoolId uuid,
    ConsumedSize bigint,
    ExtendedUniqueId text,
    "limit" bigint,
    Reservation bigint,
    LimitReport boolean,
    HardwareStatus integer,
    TargetId uuid,
    ParentId uuid,
    VolumeGroupId uuid,
    Location text,
    Lun integer,
    PropertyValue text,
    MountPoint text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DiskVolumeRelation (
    DiskVolumeId uuid,
    TargetId uuid,
    Lun integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_DomainDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    WorkgroupName text,
    DomainName text,
    Account text,
    Password text,
    Suffix text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Duplicate (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    OperatingSystem integer,
    Owner text,
    Organization text,
    ProductId text,
    LicenseMode integer,
    MaxConnection integer,
    TimezoneCustomCode text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_EventAction (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    EventHistoryId uuid,
    EventNumber text,
    ActionName text,
    ActionOrder integer,
    PracticeCondition text,
    Summary text,
    StartDate timestamp,
    UpdateDate timestamp,
    EndDate timestamp,
    Information text,
    ActionStatus integer,
    ProgressRate integer,
    ExceptionType text,
    ExceptionSource text,
    ExceptionMessage text,
    JobNumber text,
    JobIndexNumber integer,
    JobSubIndexNumber integer,
    RoleKey text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_EventActionParameter (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    EventActionId uuid,
    ParameterOrder integer,
    ParameterType text,
    Information text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_EventHistory (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    EventNumber text,
    EventType integer,
    EventIndex integer,
    TargetId uuid,
    TargetInformation text,
    Uuid uuid,
    ProviderId text,
    ProviderType integer,
    DetailId text,
    EventCategory integer,
    AlertType integer,
    Severity integer,
    ProviderName text,
    OwningName text,
    Resulted integer,
    Message text,
    JobNumber text,
    JobIndexNumber integer,
    JobSubIndexNumber integer,
    Situation text,
    JobStatus integer,
    OccurredDate timestamp,
    AcceptDate timestamp,
    JobUpdateDate timestamp,
    CertificationNumber text,
    RoleKey text,
    Confirmed boolean,
    TargetIPAddress text,
    TargetType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ExtendedParameter (
    TargetId uuid,
    PropertyName text,
    PropertyValue text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_FirewallProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    DirectFlag boolean,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_FirewallSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    NetworkId uuid,
    EnableFlag boolean,
    FirewallName text,
    AddressTranslationFlag boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_FirewallSettingRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    FirewallSettingId uuid,
    TargetId uuid,
    RuleNumber integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_GeneralParameter (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParameterKey text,
    Value text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_GroupRelation (
    TargetId uuid,
    GroupId uuid,
    NicNumber integer,
    TagType boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_HardwarePartsStatus (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    HardwarePartsName text,
    Status text,
    UpdateDate timestamp,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_HardwarePartsStatusHistory (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    PartsStatusId uuid,
    Status text,
    EventNumber text,
    Message text,
    UpdateDate timestamp,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_InstalledSoftware (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    Type integer,
    Name text,
    Version text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_IpAddressDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ServerDefinitionId uuid,
    NicNumber integer,
    NicIndex integer,
    IpAddress text,
    NetMask text,
    Gateway text,
    NetworkAddress text,
    Monitoring boolean,
    IpVersion integer,
    Description text,
    AutoAssignFlag boolean,
    IpAddressPoolId uuid,
    SubnetPrefixLength integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_IpAddressPool (
    NetworkId uuid,
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    SubnetMask text,
    Gateway text,
    SubnetPrefixLength integer,
    IpVersion integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_License (
    Key text PRIMARY KEY,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LinkAggregation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    IpAddress text,
    MacAddress text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LinkAggregationRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    LinkAggregationId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LoadBalancerGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    VirtualServerName text,
    VirtualIpAddress text,
    VirtualPort text,
    VirtualProtocol integer,
    LoadBalanceType integer,
    SessionType integer,
    Cookie text,
    DefaultRealServerPort integer,
    DefaultRealServerCapacity integer,
    Segment text,
    NetMask text,
    Description text,
    ProtectFlag boolean,
    ManagedStatus integer,
    ManagedSubStatus integer,
    ForwardType integer,
    PersistentTime integer,
    CpuLoadCapacity boolean,
    RangeNetMask text,
    CookiePersistentTime integer,
    ClientIpAddressFrom text,
    ClientIpAddressTo text,
    ClientUrl text,
    ClientContentType integer,
    MaxConnectionCount integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LoadBalancerGroupRelation (
    TargetId uuid,
    LoadBalancerGroupId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LogicalDeviceInfo (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LogicalDiskRelation (
    DiskIndex integer,
    DiskPartitionId uuid,
    ParentId uuid,
    BootDevice boolean,
    HbaNumber text,
    Lun integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_LogicalMachineRelation (
    PhysicalMachineId uuid,
    LogicalMachineId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Machine (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    ProductName text,
    ProtectFlag boolean,
    Name text,
    SerialNo text,
    Capacity integer,
    Location text,
    Number integer,
    PreviousGroupId uuid,
    PreviousDefinitionId uuid,
    Priority integer,
    ExecuteStatus integer,
    ManagedStatus integer,
    RunningStatus integer,
    HardwareStatus integer,
    PowerStatus integer,
    OperatingSystemStatus integer,
    DedicatedStatus integer,
    MaintenanceStatus integer,
    EventPolicyStatus integer,
    PreviousPoolStatus integer,
    SummaryStatus integer,
    Description text,
    SubstanceFlag boolean,
    Type integer,
    MachineSubType integer,
    Path text,
    ManagedSubStatus integer,
    UnitName text,
    ExtendedUuid uuid,
    MaintenanceOwner integer,
    DiskArrayId uuid,
    DiskVolumeId uuid,
    ParentId uuid,
    HostName text,
    IpAddress text,
    NetworkDeviceId uuid,
    LoadBalancerGroupId uuid,
    LogicalMachineId uuid,
    AccountProtocol integer,
    TargetId uuid,
    Address text,
    PartsGroupId uuid,
    PhysicalGroupId uuid,
    PhysicalMachineId uuid,
    ServerGroupId uuid,
    PortId uuid,
    MachineId uuid,
    RunningGroupId uuid,
    ScenarioId uuid,
    ScenarioPoint integer,
    ScenarioImageId uuid,
    ConnectedDevice text,
    ThreadId text,
    LastUpdateDate timestamp,
    Subtype integer
);

CREATE TABLE TBL_MachineAccessHistory (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MachineId uuid,
    MachineUuid uuid,
    MachineName text,
    Entry timestamp,
    Revision integer,
    RevisionStart timestamp,
    RevisionEnd timestamp,
    MachineProfileId uuid,
    ResourcePoolCompoundId uuid,
    ServiceStart timestamp,
    ServiceEnd timestamp,
    PowerOn timestamp,
    PowerOff timestamp,
    Suspend timestamp,
    Running timestamp,
    Pool timestamp,
    CollectSoftware timestamp,
    RevisionPowerOnMinutes integer,
    TotalPowerOnMinutes integer,
    RevisionRunningMinutes integer,
    TotalRunningMinutes integer,
    Charged timestamp,
    Reconstruct timestamp,
    Gathered timestamp,
    DeleteMachine timestamp,
    GroupPath text,
    ProfileName text,
    ResourcePoolName text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MachineAccount (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Type integer,
    UserName text,
    Password text,
    Hostname text,
    HostnameType integer,
    Enable boolean,
    UrlAccess boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MachineConfiguration (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Type integer,
    Data text,
    MachineId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MachineRelation (
    TargetId uuid,
    MachineId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MachineSettings (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MachineId uuid,
    NetworkName text,
    AssetNo text,
    Administrator text,
    Department text,
    ManufacturerId integer,
    ProductId integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ManagementLogHistory (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    EntryDate timestamp,
    LogLevel text,
    EventIndividualNumber text,
    EventType integer,
    EventIndex integer,
    EventReferenceNumber integer,
    TargetId uuid,
    TargetInformation text,
    Uuid uuid,
    JobNumber text,
    JobIndexNumber integer,
    JobSubIndexNumber integer,
    RoleKey text,
    CertificationNumber text,
    Message text,
    TargetIPAddress text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Manager (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Type integer,
    InstalledMachineId uuid,
    Url text,
    HostName text,
    IpAddress text,
    NetMask text,
    PortNo integer,
    UserId text,
    Password text,
    ProductName text,
    Version text,
    Description text,
    ManagedStatus integer,
    SubstanceFlag boolean,
    ConnectionStatus integer,
    RefreshAllTarget boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ManagerRelation (
    ManagerId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MediaVersion (
    TALTANOR text,
    VPCC text,
    Revision text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MonitoringProfile (
    TargetId uuid,
    TakeOverFlag boolean,
    Enabled boolean,
    Identifier uuid,
    Name text,
    Description text,
    ResourcePoolType integer,
    TenantId text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MonitoringThreshold (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MonitoringSettingId uuid,
    Enabled boolean,
    Type integer,
    TargetNodeType integer,
    StatisticalMethod integer,
    ThresholdValue real,
    ExceededEventId text,
    RecoveryEventId text,
    ConsecutivePeriod integer,
    Renotify boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NameServerDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Type integer,
    NicNumber integer,
    PrimaryIpAddress text,
    SecondaryIpAddress text,
    TertiaryIpAddress text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Network (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    DirectFlag boolean,
    Description text,
    ResourcePoolType integer,
    TenantId text,
    NetworkVirtualizationType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NetworkCustomDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    PrimaryIpAddress text,
    SecondaryIpAddress text,
    TertiaryIpAddress text,
    NameServerType integer,
    NicNumber integer,
    IpVersion integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NetworkDevice (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    Type integer,
    FunctionType integer,
    Name text,
    IpAddress text,
    MacAddress text,
    ModelName text,
    OsVersion text,
    Account text,
    LogOnPassword text,
    EnablePassword text,
    Number integer,
    ManagedStatus integer,
    Description text,
    ManagedSubStatus integer,
    ConnectedAddress text,
    ParentId uuid,
    Netmask text,
    SummaryStatus integer,
    HardwareStatus integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NetworkDeviceRelation (
    TargetId uuid,
    NetworkDeviceId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NetworkProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    ResourceAllocationBaseId uuid,
    Type integer,
    IndexId integer,
    IpAddress text,
    ConnectedDevice text,
    VlanId integer,
    TeamingType integer,
    ActiveState boolean,
    Description text,
    Netmask text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NicTeaming (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    PartsId uuid,
    Software integer,
    Type integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NicTeamingRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    VirtualNicId uuid,
    RealNicId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OperationTarget (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    EventNumber text,
    JobNumber text,
    TargetId uuid,
    TargetInformation text,
    TargetType integer,
    ExecuteStatus integer,
    HardwareStatus integer,
    ChangedStatusType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OsCustomDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    DomainType integer,
    NetworkName text,
    DomainAccount text,
    DomainPassword text,
    DomainSuffix text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OsCustomSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    ProfileName text,
    NamedFlag boolean,
    ResourcePoolType integer,
    TenantId text,
    OperatingSystemType integer,
    OperatingSystemNameCode integer,
    AnsFilePath text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OsCustomSettingRelation (
    TargetId uuid,
    OsCustomSettingId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OsServiceProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    LastUpdateDate timestamp,
    ThreadId text
);

CREATE TABLE TBL_OsServiceSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MachineId uuid,
    Name text,
    DisplayName text,
    StartupType integer,
    WaitForStartup boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OverlayVlanSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    Name text,
    Type integer,
    Description text,
    ExtendId bigint,
    MulticastAddress text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PacketFilteringProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    FirewallProfileId uuid,
    Number integer,
    IpVersion integer,
    Protocol integer,
    SourceIpAddress text,
    SourcePort integer,
    DestinationIpAddress text,
    DestinationPort integer,
    Handling integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PacketFilteringRule (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    NetworkId uuid,
    Number integer,
    IpVersion integer,
    Protocol integer,
    SourceIpAddress text,
    SourcePort integer,
    DestinationIpAddress text,
    DestinationPort integer,
    Handling integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Parts (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    Name text,
    Description text,
    ShareValue text,
    Product text,
    Version text,
    HardwareStatus integer,
    ManagedStatus integer,
    Type integer,
    Spec integer,
    Location text,
    Address text,
    ExpandedAddress text,
    VirtualFlag boolean,
    Quantity integer,
    "limit" integer,
    ConnectedDevice text,
    Reservation integer,
    ManagedSubStatus integer,
    Disabled boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PartsGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    Name text,
    Type integer,
    Description text,
    Size text,
    HardwareStatus integer,
    PowerStatus integer,
    ManagedStatus integer,
    Number integer,
    SubstanceFlag boolean,
    CpuSockets integer,
    CpuThreads integer,
    CpuCores integer,
    LogicalCpus integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PartsGroupRelation (
    TargetId uuid,
    PartsGroupId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PhysicalGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    Name text,
    Type integer,
    SerialNo text,
    Capacity integer,
    Description text,
    ManagedStatus integer,
    SubstanceFlag boolean,
    NodeType integer,
    NodeCapability integer,
    HierarchyNo numeric(28,6),
    NodePath text,
    ThreadId text,
    LastUpdateDate timestamp
);

-- The resource top (this tree's own row, as the product's installer would write it): the physical group of
-- NodeType 6 (MachineGroupTop) below which 007's resource paths start (TBL_PhysicalGroupTableAdapter
-- GetDataBySmartGroupPath, ScalarGroupIdByPath) and which SmartGroupDetailBase.GetRealMachineTopId finds,
-- and the dummy id of the Resource view's top that FixedDummyId reads (ResourceMachineTopDummyId).
INSERT INTO TBL_PhysicalGroup (Identifier, Name, Type, ManagedStatus, SubstanceFlag, NodeType, NodeCapability) VALUES
    ('00000000-0000-0000-0000-0000000000b1', 'Machine', 0, 2, true, 6, 0);
INSERT INTO TBL_GeneralParameter (ParameterKey, Value) VALUES
    ('ResourceMachineTopDummyId', '00000000-0000-0000-0000-0000000000b2');

CREATE TABLE TBL_PhysicalGroupRelation (
    TargetId uuid,
    PhysicalGroupId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PlacementRestriction (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    GroupId uuid,
    SourceId uuid,
    TargetId uuid,
    Type integer,
    Flag integer,
    Priority integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Policy (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    RoleGroupId uuid,
    Type integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PolicyAction (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    PolicySettingId uuid,
    Type integer,
    Action text,
    ActionIndex integer,
    Condition text,
    Description text,
    ConditionLabel text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PolicyParameters (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    PolicyActionId uuid,
    ParameterIndex integer,
    SubIndex integer,
    Type integer,
    Parameter text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PolicyRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    PolicyId uuid,
    TargetId uuid,
    OrderNumber integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PolicySetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ProviderId text,
    EventId text,
    PolicyId uuid,
    ActionOrderDescription text,
    Description text,
    InvalidFlag boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PoolMachineRelation (
    MachineId uuid,
    ServerGroupId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PortRelation (
    PortId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_PrivateVlan (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    NetworkDeviceId uuid,
    Name text,
    PrivateType integer,
    PrimaryId integer,
    SecondaryId integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Privilege (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    Keyword text,
    Description text,
    OrderNo integer,
    ThreadId text,
    LastUpdateDate timestamp
);

-- The privilege tree's tops that 053 names (RoleUtility.KEYWORD_AllPermission, …AllSystemPermission,
-- …AllResourcePermission; EnumerateUserPrivilege, EnumeratePrivilege): this tree's own rows, as no file
-- holds the product's privilege list; the system and resource tops stand under allpermission.
INSERT INTO TBL_Privilege (Identifier, ParentId, Name, Keyword, OrderNo) VALUES
    ('00000000-0000-0000-0000-0000000000a1', NULL, 'All permissions', 'allpermission', 1),
    ('00000000-0000-0000-0000-0000000000a2', '00000000-0000-0000-0000-0000000000a1', 'All system permissions', 'allsystempermission', 2),
    ('00000000-0000-0000-0000-0000000000a3', '00000000-0000-0000-0000-0000000000a1', 'All resource permissions', 'allresourcepermission', 3);

-- The privileges that 053's checks name (each keyword passed to RoleUtility.CheckApiExecutionAuthority:
-- an operation's name, or a power operation's name with _physical, _vm or _vms by the machine's type),
-- the views the role screens require (CreateRoleSetting.CheckSelectedView) among them; those of the
-- system (the views, which the trees check at the system and GetViewAccessAuthority reads as system
-- privileges; accounts, roles, policies) under allsystempermission, the rest under allresourcepermission. This tree's own rows, named by their keyword's operation.
INSERT INTO TBL_Privilege (ParentId, Name, Keyword, OrderNo) VALUES
    ('00000000-0000-0000-0000-0000000000a2', 'MonitorView', 'monitorview', 4),
    ('00000000-0000-0000-0000-0000000000a2', 'ManagementView', 'managementview', 5),
    ('00000000-0000-0000-0000-0000000000a2', 'CreateUserAccount', 'createuseraccount', 6),
    ('00000000-0000-0000-0000-0000000000a2', 'UpdateUserAccount', 'updateuseraccount', 7),
    ('00000000-0000-0000-0000-0000000000a2', 'DeleteUserAccount', 'deleteuseraccount', 8),
    ('00000000-0000-0000-0000-0000000000a2', 'QueryUserAccount', 'queryuseraccount', 9),
    ('00000000-0000-0000-0000-0000000000a2', 'ChangeUserPassword', 'changeuserpassword', 10),
    ('00000000-0000-0000-0000-0000000000a2', 'CreateUserGroup', 'createusergroup', 11),
    ('00000000-0000-0000-0000-0000000000a2', 'UpdateUserGroup', 'updateusergroup', 12),
    ('00000000-0000-0000-0000-0000000000a2', 'DeleteUserGroup', 'deleteusergroup', 13),
    ('00000000-0000-0000-0000-0000000000a2', 'CreateRole', 'createrole', 14),
    ('00000000-0000-0000-0000-0000000000a2', 'UpdateRole', 'updaterole', 15),
    ('00000000-0000-0000-0000-0000000000a2', 'DeleteRole', 'deleterole', 16),
    ('00000000-0000-0000-0000-0000000000a2', 'CopyRole', 'copyrole', 17),
    ('00000000-0000-0000-0000-0000000000a2', 'EnumerateRole', 'enumeraterole', 18),
    ('00000000-0000-0000-0000-0000000000a2', 'EnumerateAllRoleByUserId', 'enumerateallrolebyuserid', 19),
    ('00000000-0000-0000-0000-0000000000a2', 'AddRoleToResource', 'addroletoresource', 20),
    ('00000000-0000-0000-0000-0000000000a2', 'AddRolesToResource', 'addrolestoresource', 21),
    ('00000000-0000-0000-0000-0000000000a2', 'ChangeRoleToResource', 'changeroletoresource', 22),
    ('00000000-0000-0000-0000-0000000000a2', 'ChangeRolesToResource', 'changerolestoresource', 23),
    ('00000000-0000-0000-0000-0000000000a2', 'ReleaseRoleFromResource', 'releaserolefromresource', 24),
    ('00000000-0000-0000-0000-0000000000a2', 'LDAPSynchronyOperation', 'ldapsynchronyoperation', 25),
    ('00000000-0000-0000-0000-0000000000a2', 'DeleteAccessHistoryByIds', 'deleteaccesshistorybyids', 26),
    ('00000000-0000-0000-0000-0000000000a2', 'CreatePolicy', 'createpolicy', 27),
    ('00000000-0000-0000-0000-0000000000a2', 'PropertyPolicySetting', 'propertypolicysetting', 28),
    ('00000000-0000-0000-0000-0000000000a2', 'EnumerateGroupTreeNode', 'enumerategrouptreenode', 29),
    ('00000000-0000-0000-0000-0000000000a2', 'EnumerateMachineTreeNode', 'enumeratemachinetreenode', 30),
    ('00000000-0000-0000-0000-0000000000a2', 'EnumerateVirtualResourceTreeNode', 'enumeratevirtualresourcetreenode', 31),
    ('00000000-0000-0000-0000-0000000000a2', 'EnumerateAvailableGroupNode', 'enumerateavailablegroupnode', 32),
    ('00000000-0000-0000-0000-0000000000a3', 'AssignResource', 'assignresource', 33),
    ('00000000-0000-0000-0000-0000000000a3', 'CancelJob', 'canceljob', 34),
    ('00000000-0000-0000-0000-0000000000a3', 'ChangeResourceGroup', 'changeresourcegroup', 35),
    ('00000000-0000-0000-0000-0000000000a3', 'CreateGroup', 'creategroup', 36),
    ('00000000-0000-0000-0000-0000000000a3', 'CreateHost', 'createhost', 37),
    ('00000000-0000-0000-0000-0000000000a3', 'CreateVirtualMachine', 'createvirtualmachine', 38),
    ('00000000-0000-0000-0000-0000000000a3', 'DeleteGroup', 'deletegroup', 39),
    ('00000000-0000-0000-0000-0000000000a3', 'DeleteHardwarePartsStatus', 'deletehardwarepartsstatus', 40),
    ('00000000-0000-0000-0000-0000000000a3', 'DeleteResourceFromPool', 'deleteresourcefrompool', 41),
    ('00000000-0000-0000-0000-0000000000a3', 'DeleteServerDefinition', 'deleteserverdefinition', 42),
    ('00000000-0000-0000-0000-0000000000a3', 'DeleteVirtualMachine', 'deletevirtualmachine', 43),
    ('00000000-0000-0000-0000-0000000000a3', 'DistributeSoftwareToMachine', 'distributesoftwaretomachine', 44),
    ('00000000-0000-0000-0000-0000000000a3', 'DistributeSoftwareToMachineWithSoftware', 'distributesoftwaretomachinewithsoftware', 45),
    ('00000000-0000-0000-0000-0000000000a3', 'DistributeSoftwareToMachinesInGroup', 'distributesoftwaretomachinesingroup', 46),
    ('00000000-0000-0000-0000-0000000000a3', 'DistributeSoftwareWithOption', 'distributesoftwarewithoption', 47),
    ('00000000-0000-0000-0000-0000000000a3', 'GetConsoleInfo', 'getconsoleinfo', 48),
    ('00000000-0000-0000-0000-0000000000a3', 'GetConsoleThumbnailImage', 'getconsolethumbnailimage', 49),
    ('00000000-0000-0000-0000-0000000000a3', 'GetMachineDetailList', 'getmachinedetaillist', 50),
    ('00000000-0000-0000-0000-0000000000a3', 'MoveTreeNode', 'movetreenode', 51),
    ('00000000-0000-0000-0000-0000000000a3', 'MoveVirtualMachine', 'movevirtualmachine', 52),
    ('00000000-0000-0000-0000-0000000000a3', 'RegisterMachineAccount', 'registermachineaccount', 53),
    ('00000000-0000-0000-0000-0000000000a3', 'RegisterMasterMachine', 'registermastermachine', 54),
    ('00000000-0000-0000-0000-0000000000a3', 'ReleaseResource', 'releaseresource', 55),
    ('00000000-0000-0000-0000-0000000000a3', 'ResetExecuteStatus', 'resetexecutestatus', 56),
    ('00000000-0000-0000-0000-0000000000a3', 'ResetHardwareStatus', 'resethardwarestatus', 57),
    ('00000000-0000-0000-0000-0000000000a3', 'ResourceToGroupPool', 'resourcetogrouppool', 58),
    ('00000000-0000-0000-0000-0000000000a3', 'ResourceToSystemPool', 'resourcetosystempool', 59),
    ('00000000-0000-0000-0000-0000000000a3', 'SetMaintenanceMode', 'setmaintenancemode', 60),
    ('00000000-0000-0000-0000-0000000000a3', 'SetMaintenanceOwner', 'setmaintenanceowner', 61),
    ('00000000-0000-0000-0000-0000000000a3', 'SetOptimizedPlacement', 'setoptimizedplacement', 62),
    ('00000000-0000-0000-0000-0000000000a3', 'SetSoftwareAll', 'setsoftwareall', 63),
    ('00000000-0000-0000-0000-0000000000a3', 'TakeOverMachine', 'takeovermachine', 64),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateGroup', 'updategroup', 65),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateHardwarePartsStatusByEnum', 'updatehardwarepartsstatusbyenum', 66),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateHardwarePartsStatusByString', 'updatehardwarepartsstatusbystring', 67),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateHostDiskSetting', 'updatehostdisksetting', 68),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateMachineAccount', 'updatemachineaccount', 69),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateServerDefinition', 'updateserverdefinition', 70),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateServerGroupLoadBalancerGroupSetting', 'updateservergrouploadbalancergroupsetting', 71),
    ('00000000-0000-0000-0000-0000000000a3', 'BackupRestoreMachineWithOption', 'backuprestoremachinewithoption', 72),
    ('00000000-0000-0000-0000-0000000000a3', 'ChangeMachineConfiguration', 'changemachineconfiguration', 73),
    ('00000000-0000-0000-0000-0000000000a3', 'CopyGroup', 'copygroup', 74),
    ('00000000-0000-0000-0000-0000000000a3', 'CreateSnapshot', 'createsnapshot', 75),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateSnapshot', 'updatesnapshot', 76),
    ('00000000-0000-0000-0000-0000000000a3', 'DeleteSnapshot', 'deletesnapshot', 77),
    ('00000000-0000-0000-0000-0000000000a3', 'DatastorePropertySetting', 'datastorepropertysetting', 78),
    ('00000000-0000-0000-0000-0000000000a3', 'ExportTemplate', 'exporttemplate', 79),
    ('00000000-0000-0000-0000-0000000000a3', 'ExportVirtualMachine', 'exportvirtualmachine', 80),
    ('00000000-0000-0000-0000-0000000000a3', 'ModifyRunningMachine', 'modifyrunningmachine', 81),
    ('00000000-0000-0000-0000-0000000000a3', 'MultiActionJobControl', 'multiactionjobcontrol', 82),
    ('00000000-0000-0000-0000-0000000000a3', 'PropertyAliveMonitoringSetting', 'propertyalivemonitoringsetting', 83),
    ('00000000-0000-0000-0000-0000000000a3', 'PropertyGroupSetting', 'propertygroupsetting', 84),
    ('00000000-0000-0000-0000-0000000000a3', 'PropertyIpAddressSettingToHost', 'propertyipaddresssettingtohost', 85),
    ('00000000-0000-0000-0000-0000000000a3', 'PropertyNetworkSettingToGroup', 'propertynetworksettingtogroup', 86),
    ('00000000-0000-0000-0000-0000000000a3', 'Reconfigure', 'reconfigure', 87),
    ('00000000-0000-0000-0000-0000000000a3', 'ScaleIn', 'scalein', 88),
    ('00000000-0000-0000-0000-0000000000a3', 'SetHostProfile', 'sethostprofile', 89),
    ('00000000-0000-0000-0000-0000000000a3', 'SetMachineProfile', 'setmachineprofile', 90),
    ('00000000-0000-0000-0000-0000000000a3', 'SetMonitoringProfile', 'setmonitoringprofile', 91),
    ('00000000-0000-0000-0000-0000000000a3', 'UpdateCustomProperty', 'updatecustomproperty', 92),
    ('00000000-0000-0000-0000-0000000000a3', 'StartupMachine_physical', 'startupmachine_physical', 93),
    ('00000000-0000-0000-0000-0000000000a3', 'StartupMachine_vm', 'startupmachine_vm', 94),
    ('00000000-0000-0000-0000-0000000000a3', 'StartupMachine_vms', 'startupmachine_vms', 95),
    ('00000000-0000-0000-0000-0000000000a3', 'StartupMachineWithInfo_physical', 'startupmachinewithinfo_physical', 96),
    ('00000000-0000-0000-0000-0000000000a3', 'StartupMachineWithInfo_vm', 'startupmachinewithinfo_vm', 97),
    ('00000000-0000-0000-0000-0000000000a3', 'StartupMachineWithInfo_vms', 'startupmachinewithinfo_vms', 98),
    ('00000000-0000-0000-0000-0000000000a3', 'ShutdownMachine_physical', 'shutdownmachine_physical', 99),
    ('00000000-0000-0000-0000-0000000000a3', 'ShutdownMachine_vm', 'shutdownmachine_vm', 100),
    ('00000000-0000-0000-0000-0000000000a3', 'ShutdownMachine_vms', 'shutdownmachine_vms', 101),
    ('00000000-0000-0000-0000-0000000000a3', 'RebootMachine_physical', 'rebootmachine_physical', 102),
    ('00000000-0000-0000-0000-0000000000a3', 'RebootMachine_vm', 'rebootmachine_vm', 103),
    ('00000000-0000-0000-0000-0000000000a3', 'RebootMachine_vms', 'rebootmachine_vms', 104),
    ('00000000-0000-0000-0000-0000000000a3', 'RebootMachineWithInfo_physical', 'rebootmachinewithinfo_physical', 105),
    ('00000000-0000-0000-0000-0000000000a3', 'RebootMachineWithInfo_vm', 'rebootmachinewithinfo_vm', 106),
    ('00000000-0000-0000-0000-0000000000a3', 'RebootMachineWithInfo_vms', 'rebootmachinewithinfo_vms', 107),
    ('00000000-0000-0000-0000-0000000000a3', 'SuspendMachine_physical', 'suspendmachine_physical', 108),
    ('00000000-0000-0000-0000-0000000000a3', 'SuspendMachine_vm', 'suspendmachine_vm', 109),
    ('00000000-0000-0000-0000-0000000000a3', 'SuspendMachine_vms', 'suspendmachine_vms', 110);

CREATE TABLE TBL_PrivilegeRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    PrivilegeId uuid,
    RoleId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Protocol (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    AccountProtocol integer,
    PortNo integer,
    ProtocolOption integer,
    EndPointType integer,
    Version text,
    Enable boolean,
    ConnectStatus integer,
    TimeOfLastChange timestamp,
    Secure boolean,
    AuthType integer,
    Encryption integer,
    MonitoringEnable boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourceAllocationBase (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    ResourceType integer,
    ResourceSubType text,
    AllocationUnits text,
    Address text,
    VirtualQuantity integer,
    Weight integer,
    "limit" integer,
    Reservation integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourceAssignmentRelation (
    OwnerId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourceConsumptionRelation (
    TargetId uuid,
    ResourcePoolId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourcePool (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ResourcePoolCompoundId uuid,
    Type integer,
    AllocationUnits text,
    Capacity bigint,
    CurrentlyConsumed bigint,
    MaxConsumableResource bigint,
    Reserved bigint,
    Used bigint,
    Excluded boolean,
    AllocationCondition text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourcePoolCompound (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    Description text,
    ResourcePoolType integer,
    OverCommit boolean,
    OwnerId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourcePoolRelation (
    GroupId uuid,
    ResourceId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ResourcePoolSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ResourcePoolCompoundId uuid,
    Type integer,
    VcpuAllocationValue integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_RestrictionGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    ParentGroupId uuid,
    Type integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_RestrictionGroupRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    RestrictionGroupId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Role (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    RoleType integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

-- The operators' initial role (ForAll | Operator), which the shell's create user -permission operator
-- picks among 053's EnumerateInitRole: this tree's own row. The administrators' initial role is the
-- shell account's (build/ssc/shell-account-add.cs).
INSERT INTO TBL_Role (Name, RoleType) VALUES ('Operators', 17);

CREATE TABLE TBL_RoleRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    IsTakeOverRole boolean,
    RoleId uuid,
    TargetResourceId uuid,
    TargetType text,
    UserAccountId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_RouterDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    Name text,
    DefaultGateway text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_RoutingDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    SourceAddress text,
    DestinationAddress text,
    Netmask text,
    NextHopAddress text,
    Metric integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_RoutingRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    DeviceRoutingId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Scenario (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Uuid uuid,
    Name text,
    Location text,
    Type integer,
    DuplicateId uuid,
    Cost integer,
    ManagedName text,
    Description text,
    ManagedStatus integer,
    TargetScope integer,
    ScenarioPolicy integer,
    MachineId uuid,
    ScenarioImageId uuid,
    Path text,
    ManagedSubStatus integer,
    ResourcePoolType integer,
    TenantId text,
    UniversalIdentifier uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ScenarioImage (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ScenarioId uuid,
    Name text,
    Size integer,
    Usage integer,
    FormatType integer,
    HostName text,
    Location text,
    Path text,
    GenerationNumber integer,
    MasterMachineName text,
    SnapshotName text,
    CreateTime timestamp,
    Description text,
    FixedReplicaFlag boolean,
    MasterMachinePassword text,
    VmMode boolean,
    UniversalIdentifier uuid,
    BackupImageType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ScenarioImageRelation (
    MachineId uuid,
    ScenarioImageId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ScenarioRelation (
    Priority integer,
    TargetId uuid,
    ScenarioId uuid,
    ScenarioPoint integer,
    Type integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Sensor (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    SensorGroupId uuid,
    SensorNumber integer,
    RecordID integer,
    IDStrings text,
    LowCritical text,
    NonLowCritical text,
    NonUpperCritical text,
    UpperCritical text,
    SDRBytes text,
    SensorTypeValue integer,
    EventReading integer,
    BaseUnit integer,
    SensorUnit integer,
    ModifierUnit integer,
    Linearization integer,
    ReadingValue text,
    ReadingState text,
    Status integer,
    ExclusionStatus boolean,
    LastReadingDate timestamp,
    UpperCriticalRearm text,
    UpperWarningRearm text,
    LowerCriticalRearm text,
    LowerWarningRearm text,
    UpperNonrecoverable text,
    UpperNonrecoverableRearm text,
    LowerNonrecoverable text,
    LowerNonrecoverableRearm text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_SensorGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MachineId uuid,
    SensorTypeValue integer,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ServerDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    OwnerGroupId uuid,
    RunningGroupId uuid,
    DedicatedGroupId uuid,
    MachineId uuid,
    HostName text,
    OperatingSystem integer,
    ProductKey text,
    UsedFlag boolean,
    Account text,
    Password text,
    Priority integer,
    TimezoneCustomCode text,
    Description text,
    RequestType integer,
    PendingRequestType integer,
    RequestStatus integer,
    PendingRequestStatus integer,
    AutoAssignFlag boolean,
    OptimizedPlacementFlag integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ServerDependency (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    DependencySettingId uuid,
    SourceId uuid,
    DestinationId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ServerGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    ParentGroupId uuid,
    OperatingSystemType integer,
    PoolServerSearchMode integer,
    Priority integer,
    DpmWebIpAddress text,
    DpmManagerIpAddress text,
    SanBootFlag boolean,
    Description text,
    Type integer,
    ResourceGroupId uuid,
    DefaultAccount text,
    DefaultPassword text,
    SubType integer,
    MinRunningCount integer,
    MaxRunningCount integer,
    ScaleOutCount integer,
    ScaleInCount integer,
    TenantId text,
    ScaleOutGroup boolean,
    ScaleInMode integer,
    VmsLicenseMode integer,
    MailTo text,
    UseHigherPolicy boolean,
    HierarchyNo numeric(28,6),
    ScenarioPoint integer,
    NodePath text,
    ResourcePoolType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ServiceProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    ServiceStartDate timestamp,
    ServiceEndDate timestamp,
    Owner text,
    Actor text,
    DemandUserId uuid,
    DemandDate timestamp,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_SmartGroupCondition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    ConditionOrder integer,
    JoinType integer,
    TargetType integer,
    FormulaType integer,
    FormulaValue text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_StoragePool (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    DiskArrayId uuid,
    PoolId text,
    Name text,
    RaidType text,
    DiskStandardType text,
    Type integer,
    PhysicalSize bigint,
    Size bigint,
    Usage bigint,
    ConsumedSize bigint,
    ExclusionStatus boolean,
    IOPSGuide bigint,
    LimitEnable boolean,
    ReservationEnable boolean,
    TotalLimit bigint,
    TotalReservation bigint,
    ReservationControlThreshold integer,
    LimitDefault bigint,
    ReservationDefault bigint,
    HardwareStatus integer,
    ManagedStatus integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_StorageProfile (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    ResourceAllocationBaseId uuid,
    Type integer,
    DiskType integer,
    Size integer,
    Usage integer,
    Location text,
    FileSystemType integer,
    MountPoint text,
    DevicePath text,
    IndexId integer,
    Number integer,
    ExtendedAddress text,
    SerialNumber text,
    PoolId text,
    Condition text,
    Description text,
    UniqueId text,
    RemoteHostName text,
    Position integer,
    BusNumber integer,
    ControllerType integer,
    ControllerId uuid,
    CapabilityType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_Tag (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    ParentType integer,
    Keyword text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_TrafficShapingPolicy (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    TargetId uuid,
    Type integer,
    AverageBandwidth bigint,
    PeakBandwidth bigint,
    BurstSize bigint,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_UserAccount (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Password text,
    Authority integer,
    ParentId uuid,
    Description text,
    Disabled boolean,
    EmailAddress text,
    LoginDate timestamp,
    CertificationType integer,
    CertificatedDate timestamp,
    DomainName text,
    Type integer,
    InvalidLoginAttempts integer,
    DisabledType integer,
    LoginIPAddress text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_UserAccountRelation (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    UserGroupId uuid,
    TargetId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VirtualBridgeDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    VirtualTenantNetworkDefinitionId uuid,
    Name text,
    MappingMode integer,
    VlanId integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VirtualNetworkDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ParentId uuid,
    NicIndex integer,
    VirtualNetworkName text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VirtualNetworkScope (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VirtualTenantNetwork (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VirtualTenantNetworkSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    NetworkId uuid,
    ControllerName text,
    VirtualTenantNetworkName text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VlanDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    NetworkId uuid,
    Name text,
    Type integer,
    PrivateType integer,
    PrimaryId integer,
    SecondaryId integer,
    PortGroupType integer,
    SwitchName text,
    SwitchType integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VlanGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    NicNumber integer,
    Description text,
    TagType boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VolumeGroup (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    Name text,
    Type integer,
    RaidType integer,
    ProductName text,
    SharedFlag boolean,
    Description text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_VolumeGroupRelation (
    TargetId uuid,
    VolumeGroupId uuid,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_AliveMonitoringDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    EnableDefinition boolean,
    DisplayEnable boolean,
    TargetId uuid,
    MonitoringTargetType integer,
    MonitoringPort text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_FirstLogonCommand (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    SourceName text,
    ParentId uuid,
    OrderNumber integer,
    CommandLine text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_IpAddressRange (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    IpAddressPoolId uuid,
    Name text,
    StartAddress text,
    EndAddress text,
    Type integer,
    PublicStartAddress text,
    PublicEndAddress text,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_MonitoringSetting (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MonitoringProfileId uuid,
    Name text,
    MetricId integer,
    Interval integer,
    Enabled boolean,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_NotSupportedFeature (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    MachineName text,
    ParentId uuid,
    NotSupportValue integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_OrganizedDefinition (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    SourceName text,
    ParentId uuid,
    Name text,
    Owner text,
    Organization text,
    TimezoneCustomCode text,
    ProductId text,
    LicenseMode integer,
    MaxConnection integer,
    ThreadId text,
    LastUpdateDate timestamp
);

CREATE TABLE TBL_ScenarioAccessHistory (
    Identifier uuid PRIMARY KEY DEFAULT gen_random_uuid(),
    ScenarioId uuid,
    Entry timestamp,
    Modify timestamp,
    Deploy timestamp,
    ThreadId text,
    LastUpdateDate timestamp
);

-- The licence counters' views (Dao/License.cs), in their plainest working form over the tables
-- above. The profile and scenario OS types they would join in have no columns in this schema: each
-- machine is listed with its profile OS types unknown (NULL), which License counts as no OS.
CREATE VIEW VIEW_HostProfileOSType AS
    SELECT Identifier AS MachineId, NULL::integer AS HostCustomOsType, NULL::integer AS ModelCustomOsType,
           NULL::integer AS GroupCustomOsType, NULL::integer AS HostScenarioCustomOsType,
           NULL::integer AS ModelScenarioCustomOsType, NULL::integer AS GeneralScenarioCustomOsType,
           NULL::integer AS GroupOsType
    FROM TBL_Machine;
-- CPU sockets of the parts groups that report them.
CREATE VIEW VIEW_UsedVmsSockets AS
    SELECT CpuSockets FROM TBL_PartsGroup WHERE CpuSockets IS NOT NULL;
-- Every network device counts as a network appliance.
CREATE VIEW VIEW_NetworkDeviceWithLicense AS
    SELECT Identifier FROM TBL_NetworkDevice;
-- No column of this schema marks a running VM as licence-free: none is listed.
CREATE VIEW VIEW_RunningVMWithoutLicense AS
    SELECT Identifier FROM TBL_Machine WHERE false;

-- The state counts of the group tree (Dao/BatchCollector.cs, Dao/Machine.cs GetGroupSummary): one row
-- per target and machine SummaryStatus with the number of its machines. A target is a server group
-- (its pooled machines and the machines running on its definitions), a server definition (its running
-- machine), a physical group (its member machines) or a manager (the machines it manages). Machines
-- without a target (a definition running in no group) or without a status count for none.
CREATE VIEW VIEW_GroupMachineSummary AS
    SELECT t.TargetId, m.SummaryStatus, CAST(COUNT(*) AS integer) AS MachineNumber
    FROM (SELECT ServerGroupId AS TargetId, MachineId FROM TBL_PoolMachineRelation
          UNION ALL SELECT RunningGroupId, MachineId FROM TBL_ServerDefinition
          UNION ALL SELECT Identifier, MachineId FROM TBL_ServerDefinition
          UNION ALL SELECT PhysicalGroupId, TargetId FROM TBL_PhysicalGroupRelation
          UNION ALL SELECT ManagerId, TargetId FROM TBL_ManagerRelation) AS t
    INNER JOIN TBL_Machine AS m ON m.Identifier = t.MachineId
    WHERE t.TargetId IS NOT NULL AND m.SummaryStatus IS NOT NULL
    GROUP BY t.TargetId, m.SummaryStatus;

-- VIEW_MachineDetail, VIEW_RunningMachine (Dao/Machine.cs) and VIEW_MachineDetailInfo (Dao/MachineDetail.cs).
-- Word, which the machine search matches (Dao/Machine.cs SetOption), holds a machine's name and UUID (the shell
-- finds machines by either: machine search, set-machine-status -uuid, update machine -newuuid's check) and the
-- names of its SummaryStatus's Error (2) and Warning (4) bits (the console's dashboard searches "Error Warning").
CREATE VIEW VIEW_MachineDetail AS
    SELECT TBL_Machine.*, COALESCE(TBL_Machine.Name, '') || ' ' || COALESCE(TBL_Machine.Uuid::text, '')
        || CASE WHEN COALESCE(TBL_Machine.SummaryStatus, 0) & 2 <> 0 THEN ' Error' ELSE '' END
        || CASE WHEN COALESCE(TBL_Machine.SummaryStatus, 0) & 4 <> 0 THEN ' Warning' ELSE '' END AS Word FROM TBL_Machine;
CREATE VIEW VIEW_RunningMachine AS
    SELECT TBL_Machine.*, COALESCE(TBL_Machine.Name, '') || ' ' || COALESCE(TBL_Machine.Uuid::text, '')
        || CASE WHEN COALESCE(TBL_Machine.SummaryStatus, 0) & 2 <> 0 THEN ' Error' ELSE '' END
        || CASE WHEN COALESCE(TBL_Machine.SummaryStatus, 0) & 4 <> 0 THEN ' Warning' ELSE '' END AS Word FROM TBL_Machine
    WHERE TBL_Machine.Identifier IN (SELECT MachineId FROM TBL_ServerDefinition WHERE MachineId IS NOT NULL);
-- A machine detail's ServerGroupId (MachineDetail.ServerGroupId) is the group the machine runs in, as 053 sets it
-- from the host's RunningGroupId, and its HostName that host's name, in place of the machine's own columns, and its
-- Keyword the machine's tags (TBL_Tag, as the shell's update machine -tag stores them): the view is made from
-- TBL_Machine's columns.
DO $$ BEGIN EXECUTE
    'CREATE VIEW VIEW_MachineDetailInfo AS SELECT '
    || (SELECT string_agg('TBL_Machine.' || column_name, ', ' ORDER BY ordinal_position) FROM information_schema.columns
        WHERE table_schema = current_schema() AND table_name = 'tbl_machine' AND column_name NOT IN ('servergroupid', 'hostname'))
    || ', COALESCE(TBL_ServerDefinition.RunningGroupId, TBL_Machine.ServerGroupId) AS ServerGroupId,
           COALESCE(TBL_ServerDefinition.HostName, TBL_Machine.HostName) AS HostName,
           (SELECT string_agg(t.Keyword, '' '' ORDER BY t.Keyword) FROM TBL_Tag AS t WHERE t.ParentId = TBL_Machine.Identifier) AS Keyword,
           RunningGroup.Name AS ServerGroupName,
           RunningGroup.SubType AS ServerGroupSubType, TBL_ServerDefinition.OwnerGroupId,
           OwnerGroup.Name AS OwnerGroupName, OwnerGroup.SubType AS OwnerGroupSubType
    FROM TBL_Machine
    LEFT JOIN TBL_ServerDefinition ON TBL_ServerDefinition.MachineId = TBL_Machine.Identifier
    LEFT JOIN TBL_ServerGroup AS RunningGroup ON RunningGroup.Identifier = TBL_ServerDefinition.RunningGroupId
    LEFT JOIN TBL_ServerGroup AS OwnerGroup ON OwnerGroup.Identifier = TBL_ServerDefinition.OwnerGroupId';
END $$;

-- fn_GetGroupOsType (Adapter TBL_ServerGroupTableAdapter.SubGroups.cs ReadAll, for every group but a category
-- or the root): the OS type of a group, a non-null OperatingSystemType value (None, 0, when none is
-- set). A group's own OS type, else the OS type of its OS setting (TBL_OsCustomSettingRelation, the
-- host profile Dao/ServerGroup.cs connects to a group); a model group (type Physical, VM or VMServer,
-- or the subtype Container) without one takes its parent group's.
CREATE FUNCTION fn_GetGroupOsType(groupid uuid, parentid uuid, grouptype integer, groupsubtype integer)
RETURNS integer LANGUAGE plpgsql STABLE AS $$
BEGIN
    RETURN COALESCE(
        (SELECT NULLIF(OperatingSystemType, 0) FROM TBL_ServerGroup WHERE Identifier = groupid),
        (SELECT NULLIF(s.OperatingSystemType, 0) FROM TBL_OsCustomSettingRelation AS r
         INNER JOIN TBL_OsCustomSetting AS s ON s.Identifier = r.OsCustomSettingId
         WHERE r.TargetId = groupid AND s.OperatingSystemType <> 0 LIMIT 1),
        (SELECT NULLIF(fn_GetGroupOsType(p.Identifier, p.ParentGroupId, p.Type, p.SubType), 0)
         FROM TBL_ServerGroup AS p
         WHERE p.Identifier = parentid AND (grouptype IN (3, 4, 5) OR groupsubtype = 4)),
        0);
END
$$;

-- VIEW_RunningMachineWithDefinition (Dao/BatchCollector.cs GetRunningMachineWithDefinition, by OwnerGroupId,
-- and by ServerDefinitionId): each server definition that a machine runs on, its identifier first, then the
-- machine columns ModelReader.Machine reads, with the definition's owner (model) group and running group.
CREATE VIEW VIEW_RunningMachineWithDefinition AS
    SELECT d.Identifier AS ServerDefinitionId, m.Identifier, m.Uuid, m.ProductName, m.ProtectFlag, m.Name,
           m.SerialNo, m.Capacity, m.Location, m.Number, m.PreviousGroupId, m.PreviousDefinitionId, m.Priority,
           m.ExecuteStatus, m.ManagedStatus, m.RunningStatus, m.HardwareStatus, m.PowerStatus,
           m.OperatingSystemStatus, m.DedicatedStatus, m.MaintenanceStatus, m.EventPolicyStatus,
           m.PreviousPoolStatus, m.SummaryStatus, m.Description, m.SubstanceFlag, m.Type, m.MachineSubType, m.Path,
           m.ManagedSubStatus, m.UnitName, m.ExtendedUuid, m.MaintenanceOwner, d.OwnerGroupId, d.RunningGroupId
    FROM TBL_ServerDefinition AS d INNER JOIN TBL_Machine AS m ON m.Identifier = d.MachineId;

-- The group functions of 007's DAOs (Dao/ServerGroup.cs, MachineProfileSetting.cs, CustomProfile.cs,
-- LunSetting.cs, ScenarioAssignment.cs, BatchCollector.cs), over TBL_ServerGroup's ParentGroupId:
-- FN_EnumerateParentGroup: the group and each group above it, the group first, one row each
-- (ParentGroupId: that group's identifier, GroupPath: its name); FN_EnumerateParentGroupAndType the
-- same with each group's type and subtype; FN_EnumerateGroupPath: the group's path, the names from
-- the top down divided by '/' (the form its readers take: ServerGroup.GetFullPath's Slash form,
-- ScenarioAssignment's and BatchCollector's paths); FN_EnumeratePhysicalGroupPath the same, divided by
-- '\', for a physical group (TBL_PhysicalGroupRelation: TargetId under PhysicalGroupId).
CREATE FUNCTION FN_EnumerateParentGroupAndType(groupid uuid)
RETURNS TABLE (ParentGroupId uuid, GroupPath text, GroupType integer, SubType integer) LANGUAGE sql STABLE AS $$
    WITH RECURSIVE chain (Identifier, Name, Type, SubType, ParentGroupId, Depth) AS (
        SELECT Identifier, Name, Type, SubType, ParentGroupId, 0 FROM TBL_ServerGroup WHERE Identifier = groupid
        UNION ALL
        SELECT g.Identifier, g.Name, g.Type, g.SubType, g.ParentGroupId, c.Depth + 1
        FROM TBL_ServerGroup AS g INNER JOIN chain AS c ON g.Identifier = c.ParentGroupId WHERE c.Depth < 64)
    SELECT Identifier, Name, Type, SubType FROM chain ORDER BY Depth
$$;
CREATE FUNCTION FN_EnumerateParentGroup(groupid uuid)
RETURNS TABLE (ParentGroupId uuid, GroupPath text) LANGUAGE sql STABLE AS $$
    SELECT ParentGroupId, GroupPath FROM FN_EnumerateParentGroupAndType(groupid)
$$;
CREATE FUNCTION FN_EnumerateGroupPath(groupid uuid)
RETURNS TABLE (ParentGroupId uuid, GroupPath text) LANGUAGE sql STABLE AS $$
    SELECT (SELECT g.ParentGroupId FROM TBL_ServerGroup AS g WHERE g.Identifier = groupid),
           string_agg(p.GroupPath, '/' ORDER BY p.Depth DESC)
    FROM (SELECT GroupPath, row_number() OVER () AS Depth FROM FN_EnumerateParentGroup(groupid)) AS p
    HAVING count(*) > 0
$$;
CREATE FUNCTION FN_EnumeratePhysicalGroupPath(physicalgroupid uuid)
RETURNS TABLE (PhysicalGroupPath text) LANGUAGE sql STABLE AS $$
    WITH RECURSIVE chain (Identifier, Name, Depth) AS (
        SELECT Identifier, Name, 0 FROM TBL_PhysicalGroup WHERE Identifier = physicalgroupid
        UNION ALL
        SELECT g.Identifier, g.Name, c.Depth + 1 FROM TBL_PhysicalGroupRelation AS r
        INNER JOIN chain AS c ON r.TargetId = c.Identifier
        INNER JOIN TBL_PhysicalGroup AS g ON g.Identifier = r.PhysicalGroupId WHERE c.Depth < 64)
    SELECT string_agg(Name, '\' ORDER BY Depth DESC) FROM chain HAVING count(*) > 0
$$;
-- FN_FindGroupInDpm (BatchCollector.GetMachinesInDpmLocation, joined to VIEW_MachineWithManager's GroupId;
-- TBL_ServerGroupTableAdapter counts its GroupPath): the group and every group below it, each with
-- its path (FN_EnumerateGroupPath's form). No column of this schema tells which groups the deployment
-- manager holds, so every group of the subtree is taken.
CREATE FUNCTION FN_FindGroupInDpm(groupid uuid)
RETURNS TABLE (ParentGroupId uuid, GroupPath text) LANGUAGE sql STABLE AS $$
    WITH RECURSIVE tree (Identifier, Depth) AS (
        SELECT Identifier, 0 FROM TBL_ServerGroup WHERE Identifier = groupid
        UNION ALL
        SELECT g.Identifier, t.Depth + 1 FROM TBL_ServerGroup AS g INNER JOIN tree AS t ON g.ParentGroupId = t.Identifier
        WHERE t.Depth < 64)
    SELECT t.Identifier, (SELECT p.GroupPath FROM FN_EnumerateGroupPath(t.Identifier) AS p) FROM tree AS t
$$;
-- FN_FindPolicyGroup (BatchCollector, a running machine's group): one row, the group itself, the nearest
-- group at or above it that a policy is set to (TBL_PolicyRelation.TargetId) and that policy (the first
-- by OrderNumber); an empty identifier for both when no group above it has one.
CREATE FUNCTION FN_FindPolicyGroup(groupid uuid)
RETURNS TABLE (RunningGroupId uuid, PolicyGroupId uuid, PolicyId uuid) LANGUAGE sql STABLE AS $$
    SELECT groupid,
           COALESCE(found.ParentGroupId, '00000000-0000-0000-0000-000000000000'),
           COALESCE(found.PolicyId, '00000000-0000-0000-0000-000000000000')
    FROM (SELECT 1) AS one LEFT JOIN LATERAL (
        SELECT p.ParentGroupId, r.PolicyId
        FROM (SELECT ParentGroupId, row_number() OVER () AS Depth FROM FN_EnumerateParentGroup(groupid)) AS p
        INNER JOIN TBL_PolicyRelation AS r ON r.TargetId = p.ParentGroupId
        ORDER BY p.Depth, r.OrderNumber LIMIT 1) AS found ON true
$$;
-- FN_FindMonitoringProfile (TBL_ServerGroupTableAdapter GetMonitoringModel: a group whose machine runs):
-- the monitoring profile (TBL_MonitoringProfile.TargetId) of the nearest group at or above the group
-- that has one of its own (TakeOverFlag 0); with enabledonly = 1 an enabled one only; the empty
-- identifier when none.
CREATE FUNCTION FN_FindMonitoringProfile(groupid uuid, enabledonly integer)
RETURNS uuid LANGUAGE sql STABLE AS $$
    SELECT COALESCE((
        SELECT m.Identifier
        FROM (SELECT ParentGroupId, row_number() OVER () AS Depth FROM FN_EnumerateParentGroup(groupid)) AS p
        INNER JOIN TBL_MonitoringProfile AS m ON m.TargetId = p.ParentGroupId
        WHERE m.Identifier IS NOT NULL AND COALESCE(m.TakeOverFlag, '0') IN ('0', 'false', 'False')
          AND (enabledonly <> 1 OR m.Enabled IN ('1', 'true', 'True'))
        ORDER BY p.Depth LIMIT 1), '00000000-0000-0000-0000-000000000000')
$$;
-- FN_GetServerDependencyInfo (Dao/ServerDependencyInfo.cs): the dependencies (TBL_ServerDependency) whose
-- source (direction 1, ObjectDirection.Source) or destination (2) is the machine, each end's machine
-- (an end is a server definition, whose machine it takes, or a machine).
CREATE FUNCTION FN_GetServerDependencyInfo(target_machine uuid, direction integer)
RETURNS TABLE (SourceId uuid, DestinationId uuid, SourceMachineId uuid, SourceMachineName text, SourceMachineType integer,
               DestinationMachineId uuid, DestinationMachineName text, DestinationMachineType integer)
LANGUAGE sql STABLE AS $$
    SELECT d.SourceId, d.DestinationId, sm.Identifier, sm.Name, sm.Type, dm.Identifier, dm.Name, dm.Type
    FROM TBL_ServerDependency AS d
    LEFT JOIN TBL_ServerDefinition AS sd ON sd.Identifier = d.SourceId
    LEFT JOIN TBL_Machine AS sm ON sm.Identifier = COALESCE(sd.MachineId, d.SourceId)
    LEFT JOIN TBL_ServerDefinition AS dd ON dd.Identifier = d.DestinationId
    LEFT JOIN TBL_Machine AS dm ON dm.Identifier = COALESCE(dd.MachineId, d.DestinationId)
    WHERE (direction = 1 AND sm.Identifier = target_machine) OR (direction = 2 AND dm.Identifier = target_machine)
$$;

-- The storage views (Dao/DiskArrayDetail.cs, DiskVolumeDetail.cs, LunSetting.cs, MachineProfile.cs,
-- TBL_MachineTableAdapter): their readers take the columns by the model's property names.
-- VIEW_DiskArrayWithStoragePool: each disk array with its number of storage pools, of managed volumes
-- (the shell's and the console's DiskVolumeCount(Managed)), and of all its volumes.
CREATE VIEW VIEW_DiskArrayWithStoragePool AS
    SELECT da.*,
           CAST((SELECT COUNT(*) FROM TBL_StoragePool AS sp WHERE sp.DiskArrayId = da.Identifier) AS integer) AS StoragePoolCount,
           CAST((SELECT COUNT(*) FROM TBL_DiskVolume AS dv WHERE dv.DiskArrayId = da.Identifier AND dv.ManagedStatus = 2) AS integer) AS DiskVolumeCount,
           CAST((SELECT COUNT(*) FROM TBL_DiskVolume AS dv WHERE dv.DiskArrayId = da.Identifier) AS integer) AS AllDiskVolumeCount
    FROM TBL_DiskArray AS da;
-- VIEW_DiskVolumeWithStoragePool: each disk volume with the names of its array and pool.
CREATE VIEW VIEW_DiskVolumeWithStoragePool AS
    SELECT dv.*, da.Name AS DiskArrayName, sp.Name AS StoragePoolName
    FROM TBL_DiskVolume AS dv
    LEFT JOIN TBL_DiskArray AS da ON da.Identifier = dv.DiskArrayId
    LEFT JOIN TBL_StoragePool AS sp ON sp.Identifier = dv.StoragePoolId;
-- VIEW_StorageTopology: the paths of TBL_StorageTopologyTableAdapter's query (array, pool, volume,
-- datastore, machine, virtual machine), one row per path.
CREATE VIEW VIEW_StorageTopology AS
    SELECT da.Identifier AS ArrayIdentifier, da.Name AS ArrayName,
           sp.Identifier AS PoolIdentifier, sp.PoolId AS PoolId, sp.Name AS PoolName,
           dv.Identifier AS VolumeIdentifier, dv.Name AS VolumeName, dv.Number AS VolumeNumber, dv.Type AS VolumeType,
           dv.ManagedStatus AS VolumeManagedStatus, dv.ManagedSubStatus AS VolumeManagedSubStatus,
           dp.Identifier AS DatastoreIdentifier, dp.Name AS DatastoreName, dp.Type AS PartitionType,
           m.Identifier AS MachineIdentifier, m.Name AS MachineName, m.Type AS MachineType, m.MachineSubType AS MachineSubType,
           m.ManagedStatus AS MachineManagedStatus, m.ManagedSubStatus AS MachineManagedSubStatus,
           vm.Identifier AS VmIdentifier, vm.Name AS VmName, vm.Type AS VmMachineType, vm.MachineSubType AS VmMachineSubType,
           vm.ManagedStatus AS VmManagedStatus, vm.ManagedSubStatus AS VmManagedSubStatus
    FROM TBL_DiskArray AS da
    LEFT JOIN TBL_StoragePool AS sp ON sp.DiskArrayId = da.Identifier
    LEFT JOIN TBL_DiskVolume AS dv ON dv.StoragePoolId = sp.Identifier
    LEFT JOIN TBL_DiskPartition AS dp ON dp.DiskVolumeId = dv.Identifier
    LEFT JOIN TBL_DiskVolumeRelation AS dvr ON dvr.DiskVolumeId = dv.Identifier
    LEFT JOIN TBL_Machine AS m ON m.Identifier = dvr.TargetId
    LEFT JOIN TBL_DiskPartitionRelation AS dpr ON dpr.DiskPartitionId = dp.Identifier
    LEFT JOIN TBL_Machine AS vm ON vm.Identifier = dpr.TargetId;
-- VIEW_DiskPartitionInMachine: each disk partition with what it is related to in TBL_DiskPartitionRelation
-- (a machine's partitions, as Dao/DiskPartition.cs Enumerate(Machine) reads them), and its type
-- (Dao/Machine.cs Enumerate(DiskPartition, DiskType) filters on it and joins the machines).
CREATE VIEW VIEW_DiskPartitionInMachine AS
    SELECT dp.Identifier AS DiskPartitionId, rel.TargetId AS MachineId, dp.Type AS DiskPartitionType
    FROM TBL_DiskPartition AS dp INNER JOIN TBL_DiskPartitionRelation AS rel ON rel.DiskPartitionId = dp.Identifier;
-- VIEW_StorageLunList: each array volume connected to a machine (its LUN there), by the volume's UniqueId.
CREATE VIEW VIEW_StorageLunList AS
    SELECT dvr.TargetId AS MachineId, dv.UniqueId, dv.Name AS DiskVolumeName, da.Name AS DiskArrayName
    FROM TBL_DiskVolumeRelation AS dvr
    INNER JOIN TBL_DiskVolume AS dv ON dv.Identifier = dvr.DiskVolumeId
    LEFT JOIN TBL_DiskArray AS da ON da.Identifier = dv.DiskArrayId;
-- VIEW_RdmLunListInVmServer: the disk partitions (LUNs) of a VM server's volumes, the volume's UniqueId
-- and name; VIEW_RdmLunList the same with the server's running group (its type), running and hardware
-- state, and its name (Keyword).
CREATE VIEW VIEW_RdmLunListInVmServer AS
    SELECT dp.Identifier AS DiskPartitionId, pm.MachineId, dp.Name AS PartitionName, dv.UniqueId, dp.Size,
           dv.Name AS VmsVolumeName, dp.Type, dp.LunStatus
    FROM TBL_DiskPartition AS dp
    INNER JOIN VIEW_DiskPartitionInMachine AS pm ON pm.DiskPartitionId = dp.Identifier
    INNER JOIN TBL_DiskVolume AS dv ON dv.Identifier = dp.DiskVolumeId;
CREATE VIEW VIEW_RdmLunList AS
    SELECT r.DiskPartitionId, d.RunningGroupId AS ServerGroupId, r.MachineId, r.PartitionName, r.UniqueId, r.Type, r.Size,
           r.LunStatus, m.Name AS Keyword, r.VmsVolumeName, m.RunningStatus, m.HardwareStatus, g.Type AS GroupType
    FROM VIEW_RdmLunListInVmServer AS r
    INNER JOIN TBL_Machine AS m ON m.Identifier = r.MachineId
    LEFT JOIN TBL_ServerDefinition AS d ON d.MachineId = r.MachineId
    LEFT JOIN TBL_ServerGroup AS g ON g.Identifier = d.RunningGroupId;
-- VIEW_VmModelWithVmsRdm: the running groups of the virtual machines that use a VM server's partition
-- (TBL_DiskPartitionRelation), with the partition and its type.
CREATE VIEW VIEW_VmModelWithVmsRdm AS
    SELECT d.RunningGroupId AS VmGroupId, dp.Identifier AS VmsDiskPartitionId, dp.Type AS VmsPartitionType
    FROM TBL_DiskPartition AS dp
    INNER JOIN TBL_DiskPartitionRelation AS dpr ON dpr.DiskPartitionId = dp.Identifier
    INNER JOIN TBL_ServerDefinition AS d ON d.MachineId = dpr.TargetId;

-- The definition views of BatchCollector: a server definition's monitoring address (its first address
-- marked Monitoring) and primary address (its first address), by NIC number and index.
CREATE VIEW VIEW_DefinitionWithMonitoringIpAddress AS
    SELECT DISTINCT ON (ServerDefinitionId) ServerDefinitionId, IpAddress
    FROM TBL_IpAddressDefinition WHERE Monitoring AND IpAddress IS NOT NULL AND ServerDefinitionId IS NOT NULL
    ORDER BY ServerDefinitionId, NicNumber, NicIndex;
CREATE VIEW VIEW_DefinitionWithPrimaryIpAddress AS
    SELECT DISTINCT ON (ServerDefinitionId) ServerDefinitionId, IpAddress
    FROM TBL_IpAddressDefinition WHERE IpAddress IS NOT NULL AND ServerDefinitionId IS NOT NULL
    ORDER BY ServerDefinitionId, NicNumber, NicIndex;
-- VIEW_RunningMonitoringHosts: each server definition a machine runs on (the columns ModelReader.ServerDefinition
-- reads) with its monitoring profile (TBL_MonitoringProfile.TargetId).
CREATE VIEW VIEW_RunningMonitoringHosts AS
    SELECT d.*, (SELECT mp.Identifier FROM TBL_MonitoringProfile AS mp WHERE mp.TargetId = d.Identifier LIMIT 1) AS MonitoringProfileId
    FROM TBL_ServerDefinition AS d WHERE d.MachineId IS NOT NULL;
-- VIEW_IpAddressDetail (BatchCollector.GetIpAddressDetail): each address of a pool given to a server
-- definition, with its group, host, NIC and machine (Address: the machine's part at that NIC's number
-- has none in this schema, so the NIC's address stands empty).
CREATE VIEW VIEW_IpAddressDetail AS
    SELECT i.Identifier AS IpAddressDefinitionId, i.IpAddress, i.IpAddressPoolId, i.IpVersion, d.RunningGroupId AS ServerGroupId,
           g.Name AS GroupName, d.Identifier AS ServerDefinitionId, d.HostName, i.NicNumber, NULL::text AS Address, d.MachineId
    FROM TBL_IpAddressDefinition AS i
    INNER JOIN TBL_ServerDefinition AS d ON d.Identifier = i.ServerDefinitionId
    LEFT JOIN TBL_ServerGroup AS g ON g.Identifier = d.RunningGroupId;
-- VIEW_PublicIPAddress (BatchCollector.GetPublicIPAddress): each address a running group's definition has
-- in a network (its pool's) with a translation rule, the rule's private and public start (no end column).
CREATE VIEW VIEW_PublicIPAddress AS
    SELECT d.RunningGroupId AS GroupId, i.IpAddress AS InternalIpAddress, r.PrivateIpAddress AS StartIpAddress,
           r.PublicIpAddress AS PublicStartIpAddress, NULL::text AS PublicEndIpAddress
    FROM TBL_IpAddressDefinition AS i
    INNER JOIN TBL_ServerDefinition AS d ON d.Identifier = i.ServerDefinitionId
    INNER JOIN TBL_IpAddressPool AS p ON p.Identifier = i.IpAddressPoolId
    INNER JOIN TBL_AddressTranslationRule AS r ON r.NetworkId = p.NetworkId
    WHERE d.RunningGroupId IS NOT NULL AND i.IpAddress IS NOT NULL AND r.PrivateIpAddress IS NOT NULL AND r.PublicIpAddress IS NOT NULL;
-- VIEW_MachineWithManager (Dao/Manager.cs, BatchCollector): each machine (ModelReader.Machine's columns,
-- TBL_Machine's) with the group it runs in (GroupId) and its manager (ManagerId, TBL_ManagerRelation).
CREATE VIEW VIEW_MachineWithManager AS
    SELECT m.*, d.RunningGroupId AS GroupId, mr.ManagerId
    FROM TBL_Machine AS m
    LEFT JOIN TBL_ServerDefinition AS d ON d.MachineId = m.Identifier
    LEFT JOIN TBL_ManagerRelation AS mr ON mr.TargetId = m.Identifier;
-- VIEW_HOSTOSTYPE (Dao/ServerDefinition.cs): each server definition with the OS types it may take, in the
-- order its reader tries them: its own OS setting's, its running (model) group's OS setting's and its
-- owner group's, then the running group's and the owner group's OS type.
CREATE VIEW VIEW_HOSTOSTYPE AS
    SELECT d.Identifier AS ServerDefinitionId,
           (SELECT s.OperatingSystemType FROM TBL_OsCustomSettingRelation AS r INNER JOIN TBL_OsCustomSetting AS s ON s.Identifier = r.OsCustomSettingId WHERE r.TargetId = d.Identifier LIMIT 1) AS HostOsType,
           (SELECT s.OperatingSystemType FROM TBL_OsCustomSettingRelation AS r INNER JOIN TBL_OsCustomSetting AS s ON s.Identifier = r.OsCustomSettingId WHERE r.TargetId = d.RunningGroupId LIMIT 1) AS ModelOsType,
           (SELECT s.OperatingSystemType FROM TBL_OsCustomSettingRelation AS r INNER JOIN TBL_OsCustomSetting AS s ON s.Identifier = r.OsCustomSettingId WHERE r.TargetId = d.OwnerGroupId LIMIT 1) AS GroupOsType,
           rg.OperatingSystemType AS ModelGroupOsType, og.OperatingSystemType AS OwnerGroupOsType
    FROM TBL_ServerDefinition AS d
    LEFT JOIN TBL_ServerGroup AS rg ON rg.Identifier = d.RunningGroupId
    LEFT JOIN TBL_ServerGroup AS og ON og.Identifier = d.OwnerGroupId;
-- VIEW_FINDERROREVENTHISTORY (Dao/EventHistory.cs): each operation target (OT_ columns) with the event
-- history of its event number (EH_ columns).
CREATE VIEW VIEW_FINDERROREVENTHISTORY AS
    SELECT ot.Identifier AS OT_Identifier, ot.EventNumber AS OT_EventNumber, ot.JobNumber AS OT_JobNumber, ot.TargetId AS OT_TargetId,
           ot.TargetInformation AS OT_TargetInformation, ot.TargetType AS OT_TargetType, ot.ExecuteStatus AS OT_ExecuteStatus,
           ot.HardwareStatus AS OT_HardwareStatus, ot.ChangedStatusType AS OT_ChangedStatusType, ot.LastUpdateDate AS OT_LastUpdateDate,
           eh.Identifier AS EH_Identifier, eh.EventNumber AS EH_EventNumber, eh.EventType AS EH_EventType, eh.EventIndex AS EH_EventIndex,
           eh.TargetId AS EH_TargetId, eh.TargetInformation AS EH_TargetInformation, eh.Uuid AS EH_Uuid, eh.ProviderId AS EH_ProviderId,
           eh.ProviderType AS EH_ProviderType, eh.DetailId AS EH_DetailId, eh.EventCategory AS EH_EventCategory, eh.AlertType AS EH_AlertType,
           eh.Severity AS EH_Severity, eh.ProviderName AS EH_ProviderName, eh.OwningName AS EH_OwningName, eh.Resulted AS EH_Resulted,
           eh.Message AS EH_Message, eh.JobNumber AS EH_JobNumber, eh.JobIndexNumber AS EH_JobIndexNumber,
           eh.JobSubIndexNumber AS EH_JobSubIndexNumber, eh.Situation AS EH_Situation, eh.JobStatus AS EH_JobStatus,
           eh.OccurredDate AS EH_OccurredDate, eh.AcceptDate AS EH_AcceptDate, eh.JobUpdateDate AS EH_JobUpdateDate,
           eh.CertificationNumber AS EH_CertificationNumber, eh.RoleKey AS EH_RoleKey, eh.Confirmed AS EH_Confirmed,
           eh.TargetIPAddress AS EH_TargetIPAddress, eh.TargetType AS EH_TargetType
    FROM TBL_OperationTarget AS ot INNER JOIN TBL_EventHistory AS eh ON eh.EventNumber = ot.EventNumber;
-- VIEW_LatestAllDeployHistory (Dao/MachineDetail.cs): each machine's (Identifier) latest deployment of each
-- scenario type and image.
CREATE VIEW VIEW_LatestAllDeployHistory AS
    SELECT DISTINCT ON (MachineId, ScenarioType, ScenarioImageId) MachineId AS Identifier, DeployDate, ScenarioType, ScenarioImageId
    FROM TBL_DeployHistory WHERE MachineId IS NOT NULL
    ORDER BY MachineId, ScenarioType, ScenarioImageId, DeployDate DESC;
-- VIEW_DiskVolumeDetailEnumerateAll (Dao/DiskVolumeDetail.cs, by ServerDefinitionId, ordered by SortIndex
-- and DiskIndex): the volumes connected to a definition's machine, by the LUN they take there.
CREATE VIEW VIEW_DiskVolumeDetailEnumerateAll AS
    SELECT v.*, d.Identifier AS ServerDefinitionId, 0 AS SortIndex, dvr.Lun AS DiskIndex
    FROM VIEW_DiskVolumeWithStoragePool AS v
    INNER JOIN TBL_DiskVolumeRelation AS dvr ON dvr.DiskVolumeId = v.Identifier
    INNER JOIN TBL_ServerDefinition AS d ON d.MachineId = dvr.TargetId;
-- VIEW_ResourceWithDeletedGroup (BatchCollector.EnumerateResourceIds, by TenantId): the resources of a
-- tenant (profiles, OS settings, networks, scenarios, monitoring profiles) that no group holds now
-- (no TBL_ResourceAssignmentRelation), which a new group of that tenant takes over.
CREATE VIEW VIEW_ResourceWithDeletedGroup AS
    SELECT r.ResourceId, r.TenantId
    FROM (SELECT Identifier AS ResourceId, TenantId FROM TBL_ComputerSystemProfile
          UNION ALL SELECT Identifier, TenantId FROM TBL_OsCustomSetting
          UNION ALL SELECT Identifier, TenantId FROM TBL_Network
          UNION ALL SELECT Identifier, TenantId FROM TBL_Scenario
          UNION ALL SELECT Identifier, TenantId FROM TBL_MonitoringProfile) AS r
    WHERE r.TenantId IS NOT NULL AND r.ResourceId IS NOT NULL
      AND NOT EXISTS (SELECT 1 FROM TBL_ResourceAssignmentRelation AS a WHERE a.TargetId = r.ResourceId);
-- VIEW_ScenarioAssignment (Dao/ScenarioAssignment.cs, by ScenarioId): each target a scenario is set to
-- (TBL_ScenarioRelation): a group (Source Group for a general group, else Model), a host (Host) or a
-- machine (Machine), its name, and the group it stands in (CurrentGroupId; empty for none).
CREATE VIEW VIEW_ScenarioAssignment AS
    SELECT r.ScenarioId, r.TargetId, COALESCE(g.Name, d.HostName, m.Name) AS TargetName,
           CASE WHEN g.Identifier IS NOT NULL THEN (CASE WHEN g.Type = 2 THEN 3 ELSE 2 END)
                WHEN d.Identifier IS NOT NULL THEN 1 WHEN m.Identifier IS NOT NULL THEN 6 ELSE 0 END AS Source,
           r.Priority, r.ScenarioPoint,
           COALESCE(g.ParentGroupId, d.OwnerGroupId, md.RunningGroupId, '00000000-0000-0000-0000-000000000000') AS CurrentGroupId
    FROM TBL_ScenarioRelation AS r
    LEFT JOIN TBL_ServerGroup AS g ON g.Identifier = r.TargetId
    LEFT JOIN TBL_ServerDefinition AS d ON d.Identifier = r.TargetId
    LEFT JOIN TBL_Machine AS m ON m.Identifier = r.TargetId
    LEFT JOIN TBL_ServerDefinition AS md ON md.MachineId = m.Identifier;
-- VIEW_NetworkTopology (Dao/NetworkTopology.cs): each port of a physical switch (TBL_DevicePort under
-- TBL_NetworkDevice) with the machine NIC connected to it (TBL_PortRelation to a part, TBL_MachineRelation
-- to its machine). No table of this schema joins a NIC to a virtual switch, port group or virtual
-- machine: those columns stand empty.
CREATE VIEW VIEW_NetworkTopology AS
    SELECT sw.Identifier AS PhysicalSwitchId, sw.Name AS PhysicalSwitchName, sw.Type AS PhysicalSwitchType,
           sw.ManagedStatus AS PhysicalSwitchManagedStatus, dp.Identifier AS DevicePortId, dp.Name AS DevivcePortName,
           p.Name AS NicIndex, p.Address AS MacAddress, m.Identifier AS MachineId, m.Name AS MachineName, m.Type AS MachineType,
           m.MachineSubType, m.ManagedStatus, m.ManagedSubStatus,
           NULL::uuid AS VirtualSwitchId, NULL::text AS VirtualSwitchName, NULL::integer AS VirtualSwitchType,
           NULL::uuid AS PortGroupId, NULL::text AS PortGroupName, NULL::integer AS PortGroupType,
           NULL::text AS VirtualNicIndex, NULL::text AS VirtualMacAddress, NULL::uuid AS VmId, NULL::text AS VmName,
           NULL::integer AS VmType, NULL::integer AS VmSubType, NULL::integer AS VmManagedStatus, NULL::integer AS VmManagedSubStatus
    FROM TBL_NetworkDevice AS sw
    INNER JOIN TBL_DevicePort AS dp ON dp.ParentId = sw.Identifier
    LEFT JOIN TBL_PortRelation AS pr ON pr.PortId = dp.Identifier
    LEFT JOIN TBL_Parts AS p ON p.Identifier = pr.TargetId
    LEFT JOIN TBL_MachineRelation AS mr ON mr.TargetId = p.Identifier
    LEFT JOIN TBL_Machine AS m ON m.Identifier = mr.MachineId;
-- View_VlanDetail (BatchCollector.EnumerateVlanSetting): each VLAN of a device with each port it is bound to
-- (TBL_DeviceVlanRelation to a TBL_DevicePort) and the port's network device (ParentId, DeviceName).
CREATE VIEW View_VlanDetail AS
    SELECT v.VlanId, v.Identifier AS DeviceVlanId, v.Name AS VlanName, dp.Identifier AS DevicePortId, dp.Name AS PortName,
           dp.ParentId, nd.Name AS DeviceName
    FROM TBL_DeviceVlan AS v
    INNER JOIN TBL_DeviceVlanRelation AS r ON r.DeviceVlanId = v.Identifier
    INNER JOIN TBL_DevicePort AS dp ON dp.Identifier = r.TargetId
    LEFT JOIN TBL_NetworkDevice AS nd ON nd.Identifier = dp.ParentId;

-- VIEW_RunningMachineWithModelGroup and VIEW_PoolMachineWithModelGroup (Dao/BatchCollector.cs): the
-- machine columns that ModelReader.Machine reads, with the group (ServerGroupId) that the machine
-- runs in (its server definition's running group) or is pooled in (TBL_PoolMachineRelation).
CREATE VIEW VIEW_RunningMachineWithModelGroup AS
    SELECT m.Identifier, m.Uuid, m.ProductName, m.ProtectFlag, m.Name, m.SerialNo, m.Capacity, m.Location,
           m.Number, m.PreviousGroupId, m.PreviousDefinitionId, m.Priority, m.ExecuteStatus, m.ManagedStatus,
           m.RunningStatus, m.HardwareStatus, m.PowerStatus, m.OperatingSystemStatus, m.DedicatedStatus,
           m.MaintenanceStatus, m.EventPolicyStatus, m.PreviousPoolStatus, m.SummaryStatus, m.Description,
           m.SubstanceFlag, m.Type, m.MachineSubType, m.Path, m.ManagedSubStatus, m.UnitName, m.ExtendedUuid,
           m.MaintenanceOwner, d.RunningGroupId AS ServerGroupId
    FROM TBL_ServerDefinition AS d INNER JOIN TBL_Machine AS m ON m.Identifier = d.MachineId
    WHERE d.RunningGroupId IS NOT NULL;
CREATE VIEW VIEW_PoolMachineWithModelGroup AS
    SELECT m.Identifier, m.Uuid, m.ProductName, m.ProtectFlag, m.Name, m.SerialNo, m.Capacity, m.Location,
           m.Number, m.PreviousGroupId, m.PreviousDefinitionId, m.Priority, m.ExecuteStatus, m.ManagedStatus,
           m.RunningStatus, m.HardwareStatus, m.PowerStatus, m.OperatingSystemStatus, m.DedicatedStatus,
           m.MaintenanceStatus, m.EventPolicyStatus, m.PreviousPoolStatus, m.SummaryStatus, m.Description,
           m.SubstanceFlag, m.Type, m.MachineSubType, m.Path, m.ManagedSubStatus, m.UnitName, m.ExtendedUuid,
           m.MaintenanceOwner, p.ServerGroupId
    FROM TBL_PoolMachineRelation AS p INNER JOIN TBL_Machine AS m ON m.Identifier = p.MachineId
    WHERE p.ServerGroupId IS NOT NULL;
