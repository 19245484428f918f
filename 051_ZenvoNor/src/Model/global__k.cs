using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml.Serialization;
namespace ZenvoNor.Model {
internal static class Cloneable
{
	/// <summary>
	/// Copies every public property of MODEL from source into destination. Properties are found on
	/// typeof(MODEL), the static type, so properties declared only on a more derived runtime type
	/// are not visited. Each property is handled in its own try block, so a property whose get,
	/// cast or set throws is skipped and the remaining properties are still copied.
	/// </summary>
	internal static void CopyModel<MODEL>(this MODEL source , MODEL destination,bool copyDiffFlag) where MODEL : ModelBase
	{
		// Diff tracking is switched off before any setter runs and switched back on only after the
		// loop, so the per-property writes below happen while it is off.
		destination.SetIgnoreDiff(true);

		Type type = typeof(MODEL);
		string typeName = type.Name;
		PropertyInfo[] props = type.GetProperties();
		foreach(PropertyInfo info in props)
		{
			try{
				string propName = info.Name;

				switch(propName)
				{
					case "Machine":
					// The destination receives the same Machine instance as the source, not a
					// copy, so later changes through either model are seen by both.
					Machine machine	 			= (Machine)info.GetValue(source,null);
					info.SetValue(destination,machine,null);
					continue;

					case "ModelBase":
					ModelBase modelBase 		= (ModelBase)info.GetValue(source,null);
					info.SetValue(destination,modelBase,null);
					continue;

					case "ConditionList":
					// The list reference itself is assigned, so source and destination share one
					// condition list rather than holding separate copies.
					List<SmartGroupCondition> conditionList = (List<SmartGroupCondition>)info.GetValue(source,null);
					info.SetValue(destination,conditionList,null);
					continue;

					case "ExtendedParameters":
					// The destination keeps its own entries when the source is empty. Only a
					// non-empty source replaces them, by clearing and re-adding each key, so the
					// destination dictionary instance is kept.
					if(source.ExtendedParameters.Count > 0){
						destination.ExtendedParameters.Clear();
						foreach(var x in source.ExtendedParameters){
							destination.ExtendedParameters.Add(x.Key,x.Value);
						}
					}
					continue;

					case "AccessHistory":
					// The model's type name decides which history type is used. Other types with
					// an AccessHistory property skip it, because the continue also bypasses the
					// generic copy at the bottom.
					if(typeName == "Machine"){
						MachineAccessHistory sourceHistory = (MachineAccessHistory)info.GetValue(source,null);
						// A Machine source history whose Identifier is Guid.Empty is not copied,
						// and the destination history is left as it was. Otherwise it is copied
						// into the existing destination history object rather than being replaced.
						if(sourceHistory.Identifier!=Guid.Empty){
							MachineAccessHistory destinationHistory = (MachineAccessHistory)info.GetValue(destination,null);
							destinationHistory.Copy(sourceHistory,copyDiffFlag);
						}
					}
					else if(typeName == "Scenario"){
						CopySubModel<MODEL,ScenarioAccessHistory>(source,destination,info,copyDiffFlag);
					}
					continue;

					case "Assignment":
					// Assignment and SensorList are assigned by reference, so the destination
					// array and object are shared with the source.
					ResourceAssignment assignment = (ResourceAssignment)info.GetValue(source,null);
					info.SetValue(destination,assignment,null);
					continue;

					case "SensorList":
					Sensor[] sensorList = (Sensor[])info.GetValue(source,null);
					info.SetValue(destination,sensorList,null);
					continue;

					case "ResourcePoolSetting":
					CopySubModel<MODEL,ResourcePoolSetting>(source,destination,info,copyDiffFlag);
					continue;

					case "DiskPartition":
					CopySubModel<MODEL,DiskPartition>(source,destination,info,copyDiffFlag);
					continue;

					case "ResourceAllocationBase":
					CopySubModel<MODEL,ResourceAllocationBase>(source,destination,info,copyDiffFlag);
					continue;

					case "CustomSettingProfile":
					CopySubModel<MODEL,CustomSettingProfile>(source,destination,info,copyDiffFlag);
					continue;

					case "IpAddressRange":
					CopySubModel<MODEL,IpAddressRange>(source,destination,info,copyDiffFlag);
					continue;

					case "VirtualTenantNetworkSetting":
					CopySubModel<MODEL,VirtualTenantNetworkSetting>(source,destination,info,copyDiffFlag);
					continue;

					// The property name and the SUBMODEL type differ here, as they also do for
					// PortGroup with DeviceVlan. The cast in CopySubModel relies on this pairing.
					case "DestinationManager":
					CopySubModel<MODEL,Manager>(source,destination,info,copyDiffFlag);
					continue;

					case "PortGroup":
					CopySubModel<MODEL,DeviceVlan>(source,destination,info,copyDiffFlag);
					continue;

					// List properties go through CopyList, which keeps the destination's list
					// instance when both sides have one.
					case "ResourcePools":
					CopyList<MODEL,ResourcePool>(source,destination,info);
					continue;

					case "MonitoringSettings":
					CopyList<MODEL,MonitoringSetting>(source,destination,info);
					continue;

					case "IpAddressRanges":
					CopyList<MODEL,IpAddressRange>(source,destination,info);
					continue;

					case "Protocols":
					CopyList<MODEL,Protocol>(source,destination,info);
					continue;

					case "MonitoringThresholds":
					CopyList<MODEL,MonitoringThreshold>(source,destination,info);
					continue;

					case "PacketFilteringProfiles":
					CopyList<MODEL,PacketFilteringProfile>(source,destination,info);
					continue;

					case "FirewallProfiles":
					CopyList<MODEL,FirewallProfile>(source,destination,info);
					continue;

					case "IpAddressDefinitions":
					CopyList<MODEL,IpAddressDefinition>(source,destination,info);
					continue;

					case "VirtualBridgeDefinitions":
					CopyList<MODEL,VirtualBridgeDefinition>(source,destination,info);
					continue;

					case "Properties":
					CopyList<MODEL,CustomProperty>(source,destination,info);
					continue;

					case "CustomProperties":
					CopyList<MODEL,CustomProperty>(source,destination,info);
					continue;

					case "TrafficShapingPolicies":
					CopyList<MODEL,TrafficShapingPolicy>(source,destination,info);
					continue;

					case "InterfaceList":
					CopyList<MODEL,NetworkProfile>(source,destination,info);
					continue;

					case "RoutingList":
					CopyList<MODEL,RoutingDefinition>(source,destination,info);
					continue;

					case "DatacenterList":
					CopyList<MODEL,PhysicalGroup>(source,destination,info);
					continue;

					case "VxlanList":
					CopyList<MODEL,OverlayVlanSetting>(source,destination,info);
					continue;

					default:
					break;
				}
				// Read-only properties are skipped. Any other property without a case above is
				// assigned by reference, so reference-typed values end up shared.
				if(info.CanWrite){
					info.SetValue(destination,info.GetValue(source,null),null);
				}
			}
			catch{}
		}

		// Every failure inside the loop is caught, so these closing calls always run. ResetDiff is
		// called after SetIgnoreDiff(false), once all copied values are in place.
		destination.SetIgnoreDiff(false);
		destination.ResetDiff();
	}

	/// <summary>
	/// Copies one nested model property. When both sides are null, nothing changes. When both are
	/// set, the existing destination object is updated in place, so anything holding a reference to
	/// it sees the new values. When exactly one side is null, the destination property is assigned
	/// the source value, which is either null or the source's own instance.
	/// </summary>
	internal static void CopySubModel<MODEL,SUBMODEL>(MODEL source , MODEL destination , PropertyInfo info , bool copyDiffFlag)
	where MODEL : ModelBase where SUBMODEL : ModelBase
	{
		SUBMODEL sourceValue = (SUBMODEL)info.GetValue(source,null);
		SUBMODEL destinationValue = (SUBMODEL)info.GetValue(destination,null);

		if(sourceValue == null && destinationValue == null){
			return;
		}
		if(sourceValue != null && destinationValue != null){
			destinationValue.Copy(sourceValue,copyDiffFlag);
			return;
		}
		// The setter is looked up on the runtime type with NonPublic included, so this also works
		// when the property's setter is private or protected.
		Type sourceType = source.GetType();
		sourceType.InvokeMember(info.Name,
			BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
			null,destination,new object[]{sourceValue});
	}

	/// <summary>
	/// Copies one list property. When both lists exist, the destination list is cleared and
	/// refilled in source order, keeping its instance. The elements themselves are shared with the
	/// source, not cloned. Duplicates are kept as they are.
	/// </summary>
	internal static void CopyList<MODEL,MEMBER>(MODEL source , MODEL destination , PropertyInfo info)
	where MODEL : ModelBase where MEMBER : ModelBase
	{
		IList<MEMBER> sourceValue = (IList<MEMBER>)info.GetValue(source,null);
		IList<MEMBER> destinationValue = (IList<MEMBER>)info.GetValue(destination,null);
		if(sourceValue == null && destinationValue == null){
			return;
		}
		if(sourceValue != null && destinationValue != null){
			destinationValue.Clear();
			foreach (MEMBER element in sourceValue)
			{
				destinationValue.Add(element);
			}
			return;
		}
		// When exactly one side is null, the destination is assigned the source reference. A null
		// source clears the destination property, and a non-null source makes both models share
		// one list.
		Type sourceType = source.GetType();
		sourceType.InvokeMember(info.Name,
			BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
			null,destination,new object[]{sourceValue});
	}
}
/// <summary>
/// Plain record for a platform event trap entry. It has no serialization attributes and does not
/// derive from ModelBase, so CopyModel cannot take it.
/// </summary>
public class PETEntry {
    private System.Guid uuid;

    private string agentAddress;

    private int sequenceNumber;

    private System.DateTime occurredDate;

    private System.DateTime acceptDate;

    private SensorStatus sensorStatus;

    private byte sensorNumber;

    private int specificTrap;

    private byte eventType;

    private byte sensorType;

    private byte eventOffset;

    private ManufacturerId manufacturerId;

    private ESMEventType esmEventType;

    private bool inverse;

    public System.Guid Uuid {
        get {
            return this.uuid;
        }
        set {
            this.uuid = value;
        }
    }

    public string AgentAddress {
        get {
            return this.agentAddress;
        }
        set {
            this.agentAddress = value;
        }
    }

    public int SequenceNumber {
        get {
            return this.sequenceNumber;
        }
        set {
            this.sequenceNumber = value;
        }
    }

    public System.DateTime OccurredDate {
        get {
            return this.occurredDate;
        }
        set {
            this.occurredDate = value;
        }
    }

    public System.DateTime AcceptDate {
        get {
            return this.acceptDate;
        }
        set {
            this.acceptDate = value;
        }
    }

    public SensorStatus SensorStatus {
        get {
            return this.sensorStatus;
        }
        set {
            this.sensorStatus = value;
        }
    }

    public byte SensorNumber {
        get {
            return this.sensorNumber;
        }
        set {
            this.sensorNumber = value;
        }
    }

    public int SpecificTrap {
        get {
            return this.specificTrap;
        }
        set {
            this.specificTrap = value;
        }
    }

    public byte EventType {
        get {
            return this.eventType;
        }
        set {
            this.eventType = value;
        }
    }

    public byte SensorType {
        get {
            return this.sensorType;
        }
        set {
            this.sensorType = value;
        }
    }

    public byte EventOffset {
        get {
            return this.eventOffset;
        }
        set {
            this.eventOffset = value;
        }
    }

    public ManufacturerId ManufacturerId {
        get {
            return this.manufacturerId;
        }
        set {
            this.manufacturerId = value;
        }
    }

    public ESMEventType EsmEventType {
        get {
            return this.esmEventType;
        }
        set {
            this.esmEventType = value;
        }
    }

    public bool Inverse {
        get {
            return this.inverse;
        }
        set {
            this.inverse = value;
        }
    }
}
[System.Runtime.Serialization.DataContractAttribute()]
public class PlacementRestrictionDetail : ModelBase {
    private System.Guid m_Identifier;

    private System.Guid m_GroupId;

    private string m_GroupName;

    private System.Guid m_SourceId;

    private string m_SourceHostName;

    private System.Guid m_TargetId;

    private string m_TargetHostName;

    private RestrictionType m_Type;

    private RestrictionFlag m_Flag;

    private int m_Priority;

    /// <summary>
    /// ElementId is an alias of Identifier. Both read and write the same field, so setting either
    /// one changes the other.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public override System.Guid ElementId {
        get {
            return this.Identifier;
        }
        set {
            this.Identifier = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid Identifier {
        get {
            return this.m_Identifier;
        }
        set {
            this.m_Identifier = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid GroupId {
        get {
            return this.m_GroupId;
        }
        set {
            this.m_GroupId = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string GroupName {
        get {
            return this.m_GroupName;
        }
        set {
            this.m_GroupName = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid SourceId {
        get {
            return this.m_SourceId;
        }
        set {
            this.m_SourceId = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string SourceHostName {
        get {
            return this.m_SourceHostName;
        }
        set {
            this.m_SourceHostName = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid TargetId {
        get {
            return this.m_TargetId;
        }
        set {
            this.m_TargetId = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string TargetHostName {
        get {
            return this.m_TargetHostName;
        }
        set {
            this.m_TargetHostName = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public RestrictionType Type {
        get {
            return this.m_Type;
        }
        set {
            this.m_Type = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public RestrictionFlag Flag {
        get {
            return this.m_Flag;
        }
        set {
            this.m_Flag = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public int Priority {
        get {
            return this.m_Priority;
        }
        set {
            this.m_Priority = value;
        }
    }
}
/// <summary>
/// A DataContract collection of PlacementRestrictionDetail items, with no members of its own.
/// </summary>
[System.Runtime.Serialization.CollectionDataContractAttribute()]
public class PlacementRestrictionDetailCollection : ModelCollection<PlacementRestrictionDetail> {
}
/// <summary>
/// The only constructor requires an identifier and an owner, so code that needs a parameterless
/// constructor cannot create this type.
/// </summary>
public class Reservation : ModelBase {
    private System.Guid m_Identifier;

    private string m_Owner;

    public Reservation(System.Guid identifier, string owner) {
        this.m_Identifier = identifier;
        this.m_Owner = owner;
    }

    /// <summary>
    /// ElementId and Identifier share m_Identifier, so writing through either property changes
    /// both.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public override System.Guid ElementId {
        get {
            return this.m_Identifier;
        }
        set {
            this.m_Identifier = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid Identifier {
        get {
            return this.m_Identifier;
        }
        set {
            this.m_Identifier = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Owner {
        get {
            return this.m_Owner;
        }
        set {
            this.m_Owner = value;
        }
    }
}
[System.Runtime.Serialization.CollectionDataContractAttribute()]
public class ReservationCollection : ModelCollection<Reservation> {
}
/// <summary>
/// A serializable search filter. Uuid is nullable, so "no value" can be told apart from Guid.Empty.
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
public class SearchCondition {
    private string m_Address;

    private System.Nullable<System.Guid> m_Uuid;

    private System.Net.IPAddress m_IpAddressMin;

    private System.Net.IPAddress m_IpAddressMax;

    private SummaryStatus m_SummaryStatus;

    private string[] m_Option;

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Address {
        get {
            return this.m_Address;
        }
        set {
            this.m_Address = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Nullable<System.Guid> Uuid {
        get {
            return this.m_Uuid;
        }
        set {
            this.m_Uuid = value;
        }
    }

    /// <summary>
    /// The minimum and maximum addresses are stored as given. Nothing here checks that they are
    /// ordered or of the same address family.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Net.IPAddress IpAddressMin {
        get {
            return this.m_IpAddressMin;
        }
        set {
            this.m_IpAddressMin = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Net.IPAddress IpAddressMax {
        get {
            return this.m_IpAddressMax;
        }
        set {
            this.m_IpAddressMax = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public SummaryStatus SummaryStatus {
        get {
            return this.m_SummaryStatus;
        }
        set {
            this.m_SummaryStatus = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string[] Option {
        get {
            return this.m_Option;
        }
        set {
            this.m_Option = value;
        }
    }
}
/// <summary>
/// A raw event log record. EventData and OemData arrays are exposed by reference, so changing a
/// returned array changes the record.
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
public class SELEntry {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public int RecordID {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.DateTime TimeStamp {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public AssertStateType AssertState {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public byte EventReadingType {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public byte SensorType {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public byte SensorNumber {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public bool Inverse {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public byte SelRecordType {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public byte[] EventData {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public byte[] OemData {
        get;
        set;
    }
}
/// <summary>
/// Pairs the log status with its records. SELRecords may be null, because nothing here initializes
/// it.
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
public class SELInformation {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public SELStatus SELStatus {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public SELRecord[] SELRecords {
        get;
        set;
    }
}
[System.Runtime.Serialization.DataContractAttribute()]
public class SELRecord {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.DateTime TimeStamp {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string SensorType {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string EventDescription {
        get;
        set;
    }
}
[System.Runtime.Serialization.DataContractAttribute()]
public class SELStatus {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public int RecordCount {
        get;
        set;
    }

    /// <summary>
    /// Stored as the given int. Nothing here limits it to the 0 to 100 range.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public int RecordPercentage {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public SelState State {
        get;
        set;
    }
}
[System.Runtime.Serialization.DataContractAttribute()]
public class SensorCategoryInformation {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string SensorType {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public SensorInformation[] SensorList {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.DateTime LastReadingDate {
        get;
        set;
    }
}
[System.Runtime.Serialization.DataContractAttribute()]
public class SensorConfiguration {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid SensorIdentifier {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public bool ExclusionStatus {
        get;
        set;
    }
}
[System.Runtime.Serialization.DataContractAttribute()]
public class SensorInformation {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid SensorIdentifier {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string SensorName {
        get;
        set;
    }

    /// <summary>
    /// Threshold and reading values are stored as strings, so no numeric comparison or unit is
    /// enforced at this level.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string LowCritical {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string NonLowCritical {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Current {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string NonUpperCritical {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string UpperCritical {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public bool ExclusionStatus {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public SensorStatus Status {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string UpperNonrecoverable {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string LowerNonrecoverable {
        get;
        set;
    }
}
#if DUPLICATE_MODEL_051 // duplicate of 048_ZenvoNor/src/Model/Snapshot.cs
/// <summary>
/// A serializable VM snapshot record. ParentId is a plain Guid, not a nullable one, so a snapshot
/// without a parent can only be shown with a sentinel value such as Guid.Empty.
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
public class Snapshot {
    private System.Guid m_Identifier;

    private System.Guid m_ParentId;

    private SnapshotType m_Type;

    private string m_SnapshotId;

    private string m_Name;

    private System.DateTime m_CreateTime;

    private string m_Path;

    private int m_Size;

    private bool m_Current;

    private string m_Description;

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid Identifier {
        get {
            return this.m_Identifier;
        }
        set {
            this.m_Identifier = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Guid ParentId {
        get {
            return this.m_ParentId;
        }
        set {
            this.m_ParentId = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public SnapshotType Type {
        get {
            return this.m_Type;
        }
        set {
            this.m_Type = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string SnapshotId {
        get {
            return this.m_SnapshotId;
        }
        set {
            this.m_SnapshotId = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Name {
        get {
            return this.m_Name;
        }
        set {
            this.m_Name = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.DateTime CreateTime {
        get {
            return this.m_CreateTime;
        }
        set {
            this.m_CreateTime = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Path {
        get {
            return this.m_Path;
        }
        set {
            this.m_Path = value;
        }
    }

    /// <summary>
    /// Size is an int, so values above int.MaxValue (2,147,483,647) cannot be stored.
    /// </summary>
    [System.Runtime.Serialization.DataMemberAttribute()]
    public int Size {
        get {
            return this.m_Size;
        }
        set {
            this.m_Size = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public bool Current {
        get {
            return this.m_Current;
        }
        set {
            this.m_Current = value;
        }
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public string Description {
        get {
            return this.m_Description;
        }
        set {
            this.m_Description = value;
        }
    }
}
#endif
/// <summary>
/// A plain received-trap record with no serialization attributes. MachineId is a public field
/// rather than a property, so reflection code that walks only properties, such as CopyModel, will
/// not see it.
/// </summary>
public class SNMPTrap {
    private TrapType trapType;

    private int genericTrap;

    private int specificTrap;

    private string enterprise;

    private string community;

    /// <summary>
    /// Each varbind key maps to a list of values, so one key can carry several values.
    /// SnmpVBIndexList keeps key and value pairs in a list instead, which preserves their order and
    /// allows duplicate keys.
    /// </summary>
    private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> snmpVarBindList;

    private System.Net.IPAddress sourceAddress;

    private PETAlertLevel eventSeverity;

    private System.Guid uuid;

    private int sequenceNumber;

    private System.Net.IPAddress agentAddress;

    private string eventData;

    /// <summary>
    /// An unsigned 64-bit value kept separately from OccurredDate and AcceptDate. Nothing here
    /// converts between them.
    /// </summary>
    private ulong timestamp;

    private System.DateTime occurredDate;

    private System.DateTime acceptDate;

    private byte eventSensorTypeByte;

    private byte eventTypeByte;

    private byte eventOffsetByte;

    private byte sensorNumberByte;

    private AssertStateType assertState;

    private ManufacturerId manufacturerId;

    private byte[] varBindAry;

    public System.Guid MachineId;

    private System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> snmpVBIndexList;

    public TrapType TrapType {
        get {
            return this.trapType;
        }
        set {
            this.trapType = value;
        }
    }

    public int GenericTrap {
        get {
            return this.genericTrap;
        }
        set {
            this.genericTrap = value;
        }
    }

    public int SpecificTrap {
        get {
            return this.specificTrap;
        }
        set {
            this.specificTrap = value;
        }
    }

    public string Enterprise {
        get {
            return this.enterprise;
        }
        set {
            this.enterprise = value;
        }
    }

    public string Community {
        get {
            return this.community;
        }
        set {
            this.community = value;
        }
    }

    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<object>> SnmpVarBindList {
        get {
            return this.snmpVarBindList;
        }
        set {
            this.snmpVarBindList = value;
        }
    }

    public System.Net.IPAddress SourceAddress {
        get {
            return this.sourceAddress;
        }
        set {
            this.sourceAddress = value;
        }
    }

    public PETAlertLevel EventSeverity {
        get {
            return this.eventSeverity;
        }
        set {
            this.eventSeverity = value;
        }
    }

    public System.Guid Uuid {
        get {
            return this.uuid;
        }
        set {
            this.uuid = value;
        }
    }

    public int SequenceNumber {
        get {
            return this.sequenceNumber;
        }
        set {
            this.sequenceNumber = value;
        }
    }

    public System.Net.IPAddress AgentAddress {
        get {
            return this.agentAddress;
        }
        set {
            this.agentAddress = value;
        }
    }

    public string EventData {
        get {
            return this.eventData;
        }
        set {
            this.eventData = value;
        }
    }

    public ulong Timestamp {
        get {
            return this.timestamp;
        }
        set {
            this.timestamp = value;
        }
    }

    public System.DateTime OccurredDate {
        get {
            return this.occurredDate;
        }
        set {
            this.occurredDate = value;
        }
    }

    public System.DateTime AcceptDate {
        get {
            return this.acceptDate;
        }
        set {
            this.acceptDate = value;
        }
    }

    public byte EventSensorTypeByte {
        get {
            return this.eventSensorTypeByte;
        }
        set {
            this.eventSensorTypeByte = value;
        }
    }

    public byte EventTypeByte {
        get {
            return this.eventTypeByte;
        }
        set {
            this.eventTypeByte = value;
        }
    }

    public byte EventOffsetByte {
        get {
            return this.eventOffsetByte;
        }
        set {
            this.eventOffsetByte = value;
        }
    }

    public AssertStateType AssertState {
        get {
            return this.assertState;
        }
        set {
            this.assertState = value;
        }
    }

    public byte SensorNumberByte {
        get {
            return this.sensorNumberByte;
        }
        set {
            this.sensorNumberByte = value;
        }
    }

    public ManufacturerId ManufacturerId {
        get {
            return this.manufacturerId;
        }
        set {
            this.manufacturerId = value;
        }
    }

    public byte[] VarBindAry {
        get {
            return this.varBindAry;
        }
        set {
            this.varBindAry = value;
        }
    }

    public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, object>> SnmpVBIndexList {
        get {
            return this.snmpVBIndexList;
        }
        set {
            this.snmpVBIndexList = value;
        }
    }
}
/// <summary>
/// A serializable summary of one storage pool tag. The sizes are longs, so totals beyond the int
/// range fit.
/// </summary>
[System.Runtime.Serialization.DataContractAttribute()]
public class StoragePoolTagSummary {
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string TagName {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public long Size {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public long Usage {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public long PhysicalSize {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public long ConsumedSize {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public int DiskVolumeCount {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public int AllDiskVolumeCount {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public long MaxVolumeSize {
        get;
        set;
    }

    [System.Runtime.Serialization.DataMemberAttribute()]
    public System.Collections.Generic.List<DiskArray> DiskArrayList {
        // The getter never returns null. This holds after a null set and also after
        // DataContractSerializer deserialization, which skips field initializers and constructors.
        // The list is created the first time it is read.
        get {
            if((this.m_DiskArrayList == null)) {
                this.m_DiskArrayList = new System.Collections.Generic.List<DiskArray>();
            }
            return this.m_DiskArrayList;
        }
        set {
            this.m_DiskArrayList = value;
        }
    }
    /// <summary>
    /// This initializer covers normal construction. The null check in the getter covers instances
    /// created without running it.
    /// </summary>
    private System.Collections.Generic.List<DiskArray> m_DiskArrayList = new System.Collections.Generic.List<DiskArray>();
}
}
