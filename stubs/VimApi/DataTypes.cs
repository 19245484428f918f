// Stand-in for the vSphere SDK's vim25 data types (the wsdl-generated client; no registry serves
// it): the types that 055, 056 and 057 name, with the members they use.
namespace VimApi {
    using System;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ManagedObjectReference {
        public string type { get; set; }
        public string Value { get; set; }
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
        public DynamicProperty[] propSet { get; set; }
        public MissingProperty[] missingSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PropertySpec : DynamicData {
        public string type { get; set; }
        public bool all { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool allSpecified { get; set; }
        public string[] pathSet { get; set; }
    }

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
        public SelectionSpec[] selectSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ObjectSpec : DynamicData {
        public ManagedObjectReference obj { get; set; }
        public bool skip { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool skipSpecified { get; set; }
        public SelectionSpec[] selectSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PropertyFilterSpec : DynamicData {
        public PropertySpec[] propSet { get; set; }
        public ObjectSpec[] objectSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class UpdateSet : DynamicData {
        public string version { get; set; }
        public PropertyFilterUpdate[] filterSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PropertyFilterUpdate : DynamicData {
        public ManagedObjectReference filter { get; set; }
        public ObjectUpdate[] objectSet { get; set; }
        public MissingObject[] missingSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ObjectUpdate : DynamicData {
        public ObjectUpdateKind kind { get; set; }
        public ManagedObjectReference obj { get; set; }
        public PropertyChange[] changeSet { get; set; }
        public MissingProperty[] missingSet { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class MissingObject : DynamicData {
        public ManagedObjectReference obj { get; set; }
        public LocalizedMethodFault fault { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PropertyChange : DynamicData {
        public string name { get; set; }
        public PropertyChangeOp op { get; set; }
        public object val { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum ObjectUpdateKind {
        modify,
        enter,
        leave
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public enum PropertyChangeOp {
        add,
        remove,
        assign,
        indirectRemove
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class KeyValue : DynamicData {
        public string key { get; set; }
        public string value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class LocalizableMessage : DynamicData {
        public string key { get; set; }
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
        public string changeTag { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostEvent : Event {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GeneralEvent : Event {
        public string message { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ExtendedEvent : GeneralEvent {
        public string eventTypeId { get; set; }
        public ManagedObjectReference managedObject { get; set; }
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
        public string severity { get; set; }
        public string message { get; set; }
        public KeyAnyValue[] arguments { get; set; }
        public string objectId { get; set; }
        public string objectType { get; set; }
        public string objectName { get; set; }
        public LocalizedMethodFault fault { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class TaskEvent : Event {
        public TaskInfo info { get; set; }
    }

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
        public string managedObjectType { get; set; }
        public PrivilegePolicyDef fieldDefPrivileges { get; set; }
        public PrivilegePolicyDef fieldInstancePrivileges { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class PrivilegePolicyDef : DynamicData {
        public string createPrivilege { get; set; }
        public string readPrivilege { get; set; }
        public string updatePrivilege { get; set; }
        public string deletePrivilege { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class GuestAuthentication : DynamicData {
        public bool interactiveSession { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class NamePasswordAuthentication : GuestAuthentication {
        public string username { get; set; }
        public string password { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmSpec : DynamicData {
        public string name { get; set; }
        public string systemName { get; set; }
        public string description { get; set; }
        public bool enabled { get; set; }
        public AlarmExpression expression { get; set; }
        public AlarmAction action { get; set; }
        public int actionFrequency { get; set; }
        public AlarmSetting setting { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmExpression : DynamicData {

    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AndAlarmExpression : AlarmExpression {
        public AlarmExpression[] expression { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class OrAlarmExpression : AlarmExpression {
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
        public int yellowInterval { get; set; }
        public int red { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool redSpecified { get; set; }
        public int redInterval { get; set; }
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
        public ManagedEntityStatus overallStatus { get; set; }
        public DateTime time { get; set; }
        public bool acknowledged { get; set; }
        public string acknowledgedByUser { get; set; }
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
    public partial class InvalidPowerState : MethodFault {
        public VirtualMachinePowerState requestedState { get; set; }
        public VirtualMachinePowerState existingState { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostScsiDisk : ScsiLun {
        public HostDiskDimensionsLba capacity { get; set; }
        public string devicePath { get; set; }
        public bool ssd { get; set; }
        public bool localDisk { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostDiskDimensionsLba : DynamicData {
        public int blockSize { get; set; }
        public long block { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ScsiLun : HostDevice {
        public string key { get; set; }
        public string uuid { get; set; }
        public string canonicalName { get; set; }
        public string displayName { get; set; }
        public string lunType { get; set; }
        public string vendor { get; set; }
        public string model { get; set; }
        public string revision { get; set; }
        public int scsiLevel { get; set; }
        public string serialNumber { get; set; }
        public string[] operationalState { get; set; }
        public ScsiLunCapabilities capabilities { get; set; }
        public string vStorageSupport { get; set; }
        public ScsiLunDescriptor[] descriptor { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ScsiLunCapabilities : DynamicData {
        public bool updateDisplayNameSupported { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class ScsiLunDescriptor : DynamicData {
        public string quality { get; set; }
        public string id { get; set; }
    }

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
        public string currentBootDeviceKey { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class HostVffsVolume : HostFileSystemVolume {
        public int majorVersion { get; set; }
        public string version { get; set; }
        public string uuid { get; set; }
    }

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
        public ManagedObjectReference[] locked { get; set; }
        public TaskInfoState state { get; set; }
        public bool cancelled { get; set; }
        public bool cancelable { get; set; }
        public LocalizedMethodFault error { get; set; }
        public object result { get; set; }
        public int progress { get; set; }
        public TaskReason reason { get; set; }
        public DateTime queueTime { get; set; }
        public DateTime startTime { get; set; }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool startTimeSpecified { get; set; }
        public DateTime completeTime { get; set; }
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
}
