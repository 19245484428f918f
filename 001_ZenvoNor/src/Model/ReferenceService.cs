using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
namespace ZenvoNor.Model
{
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "PhysicalProcessor", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PhysicalProcessor : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private int CurrentClockSpeedField;

        private string FamilyField;

        private int MaxClockSpeedField;

        private int NumCoresField;

        private int NumLogicalProcessorsField;

        private int NumSocketsField;

        private int NumThreadsField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public int CurrentClockSpeed
        {
            get
            {
                return this.CurrentClockSpeedField;
            }
            set
            {
                this.CurrentClockSpeedField = value;
            }
        }

        [DataMemberAttribute()]
        public string Family
        {
            get
            {
                return this.FamilyField;
            }
            set
            {
                this.FamilyField = value;
            }
        }

        [DataMemberAttribute()]
        public int MaxClockSpeed
        {
            get
            {
                return this.MaxClockSpeedField;
            }
            set
            {
                this.MaxClockSpeedField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumCores
        {
            get
            {
                return this.NumCoresField;
            }
            set
            {
                this.NumCoresField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumLogicalProcessors
        {
            get
            {
                return this.NumLogicalProcessorsField;
            }
            set
            {
                this.NumLogicalProcessorsField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumSockets
        {
            get
            {
                return this.NumSocketsField;
            }
            set
            {
                this.NumSocketsField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumThreads
        {
            get
            {
                return this.NumThreadsField;
            }
            set
            {
                this.NumThreadsField = value;
            }
        }

        // another version's members, which 024's summary trace reads: when the values were taken, and the processor's model, stepping, vendor and microcode
        [DataMemberAttribute()]
        public System.DateTime Checkpoint { get; set; }
        [DataMemberAttribute()]
        public int Model { get; set; }
        [DataMemberAttribute()]
        public int Stepping { get; set; }
        [DataMemberAttribute()]
        public string VendorName { get; set; }
        [DataMemberAttribute()]
        public string MicrocodeVersion { get; set; }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "QuickStats", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class QuickStats : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private float CpuUsageField;

        private float CpuUsageMHzField;

        private CpuUsageTarget CpuUsageTargetField;

        private float DiskTransferRateField;

        private System.DateTime GetTimeField;

        private float HostCpuUsageField;

        private float HostCpuUsageMHzField;

        private float HostMemoryUsageField;

        private float HostMemoryUsageMBField;

        private float MemoryUsageField;

        private float MemoryUsageMBField;

        private float NetworkTransferRateField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public float CpuUsage
        {
            get
            {
                return this.CpuUsageField;
            }
            set
            {
                this.CpuUsageField = value;
            }
        }

        [DataMemberAttribute()]
        public float CpuUsageMHz
        {
            get
            {
                return this.CpuUsageMHzField;
            }
            set
            {
                this.CpuUsageMHzField = value;
            }
        }

        [DataMemberAttribute()]
        public CpuUsageTarget CpuUsageTarget
        {
            get
            {
                return this.CpuUsageTargetField;
            }
            set
            {
                this.CpuUsageTargetField = value;
            }
        }

        [DataMemberAttribute()]
        public float DiskTransferRate
        {
            get
            {
                return this.DiskTransferRateField;
            }
            set
            {
                this.DiskTransferRateField = value;
            }
        }

        [DataMemberAttribute()]
        public System.DateTime GetTime
        {
            get
            {
                return this.GetTimeField;
            }
            set
            {
                this.GetTimeField = value;
            }
        }

        [DataMemberAttribute()]
        public float HostCpuUsage
        {
            get
            {
                return this.HostCpuUsageField;
            }
            set
            {
                this.HostCpuUsageField = value;
            }
        }

        [DataMemberAttribute()]
        public float HostCpuUsageMHz
        {
            get
            {
                return this.HostCpuUsageMHzField;
            }
            set
            {
                this.HostCpuUsageMHzField = value;
            }
        }

        [DataMemberAttribute()]
        public float HostMemoryUsage
        {
            get
            {
                return this.HostMemoryUsageField;
            }
            set
            {
                this.HostMemoryUsageField = value;
            }
        }

        [DataMemberAttribute()]
        public float HostMemoryUsageMB
        {
            get
            {
                return this.HostMemoryUsageMBField;
            }
            set
            {
                this.HostMemoryUsageMBField = value;
            }
        }

        [DataMemberAttribute()]
        public float MemoryUsage
        {
            get
            {
                return this.MemoryUsageField;
            }
            set
            {
                this.MemoryUsageField = value;
            }
        }

        [DataMemberAttribute()]
        public float MemoryUsageMB
        {
            get
            {
                return this.MemoryUsageMBField;
            }
            set
            {
                this.MemoryUsageMBField = value;
            }
        }

        [DataMemberAttribute()]
        public float NetworkTransferRate
        {
            get
            {
                return this.NetworkTransferRateField;
            }
            set
            {
                this.NetworkTransferRateField = value;
            }
        }
    }

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name = "Storage", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Storage : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private DiskType DiskTypeField;

        private string LocationField;

        private string NameField;

        private int NumDiffCloneTemplatesField;

        private int NumDiskCloneTemplatesField;

        private int NumFullCloneTemplatesField;

        private int NumHWProfileCloneTemplatesField;

        private int NumTotalTemplatesField;

        private int RunningVMCountField;

        private int SizeField;

        private float UsageField;

        private int VMCountField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public DiskType DiskType
        {
            get
            {
                return this.DiskTypeField;
            }
            set
            {
                this.DiskTypeField = value;
            }
        }

        [DataMemberAttribute()]
        public string Location
        {
            get
            {
                return this.LocationField;
            }
            set
            {
                this.LocationField = value;
            }
        }

        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumDiffCloneTemplates
        {
            get
            {
                return this.NumDiffCloneTemplatesField;
            }
            set
            {
                this.NumDiffCloneTemplatesField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumDiskCloneTemplates
        {
            get
            {
                return this.NumDiskCloneTemplatesField;
            }
            set
            {
                this.NumDiskCloneTemplatesField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumFullCloneTemplates
        {
            get
            {
                return this.NumFullCloneTemplatesField;
            }
            set
            {
                this.NumFullCloneTemplatesField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumHWProfileCloneTemplates
        {
            get
            {
                return this.NumHWProfileCloneTemplatesField;
            }
            set
            {
                this.NumHWProfileCloneTemplatesField = value;
            }
        }

        [DataMemberAttribute()]
        public int NumTotalTemplates
        {
            get
            {
                return this.NumTotalTemplatesField;
            }
            set
            {
                this.NumTotalTemplatesField = value;
            }
        }

        [DataMemberAttribute()]
        public int RunningVMCount
        {
            get
            {
                return this.RunningVMCountField;
            }
            set
            {
                this.RunningVMCountField = value;
            }
        }

        [DataMemberAttribute()]
        public int Size
        {
            get
            {
                return this.SizeField;
            }
            set
            {
                this.SizeField = value;
            }
        }

        [DataMemberAttribute()]
        public float Usage
        {
            get
            {
                return this.UsageField;
            }
            set
            {
                this.UsageField = value;
            }
        }

        [DataMemberAttribute()]
        public int VMCount
        {
            get
            {
                return this.VMCountField;
            }
            set
            {
                this.VMCountField = value;
            }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 048_ZenvoNor/src/Model classes of the same names
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name = "Snapshot", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class Snapshot : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private System.DateTime CreateTimeField;

        private bool CurrentField;

        private string DescriptionField;

        private System.Guid IdentifierField;

        private string NameField;

        private System.Guid ParentIdField;

        private string PathField;

        private int SizeField;

        private string SnapshotIdField;

        private SnapshotType TypeField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public System.DateTime CreateTime
        {
            get
            {
                return this.CreateTimeField;
            }
            set
            {
                this.CreateTimeField = value;
            }
        }

        [DataMemberAttribute()]
        public bool Current
        {
            get
            {
                return this.CurrentField;
            }
            set
            {
                this.CurrentField = value;
            }
        }

        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return this.DescriptionField;
            }
            set
            {
                this.DescriptionField = value;
            }
        }

        [DataMemberAttribute()]
        public System.Guid Identifier
        {
            get
            {
                return this.IdentifierField;
            }
            set
            {
                this.IdentifierField = value;
            }
        }

        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [DataMemberAttribute()]
        public System.Guid ParentId
        {
            get
            {
                return this.ParentIdField;
            }
            set
            {
                this.ParentIdField = value;
            }
        }

        [DataMemberAttribute()]
        public string Path
        {
            get
            {
                return this.PathField;
            }
            set
            {
                this.PathField = value;
            }
        }

        [DataMemberAttribute()]
        public int Size
        {
            get
            {
                return this.SizeField;
            }
            set
            {
                this.SizeField = value;
            }
        }

        [DataMemberAttribute()]
        public string SnapshotId
        {
            get
            {
                return this.SnapshotIdField;
            }
            set
            {
                this.SnapshotIdField = value;
            }
        }

        [DataMemberAttribute()]
        public SnapshotType Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "ScenarioSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ScenarioSetting : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private ScenarioPoint ScenarioPointField;

        private Scenario[] ScenariosField;

        private ProfileSource SourceField;

        private System.Guid SourceIdField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public ScenarioPoint ScenarioPoint
        {
            get
            {
                return this.ScenarioPointField;
            }
            set
            {
                this.ScenarioPointField = value;
            }
        }

        [DataMemberAttribute()]
        public Scenario[] Scenarios
        {
            get
            {
                return this.ScenariosField;
            }
            set
            {
                this.ScenariosField = value;
            }
        }

        [DataMemberAttribute()]
        public ProfileSource Source
        {
            get
            {
                return this.SourceField;
            }
            set
            {
                this.SourceField = value;
            }
        }

        [DataMemberAttribute()]
        public System.Guid SourceId
        {
            get
            {
                return this.SourceIdField;
            }
            set
            {
                this.SourceIdField = value;
            }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name = "DiskArrayCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "DiskArray")]
    public class DiskArrayCollection : System.Collections.Generic.List<DiskArray>
    {
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContractAttribute(Name = "ServerDefinitionCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "ServerDefinition")]
    public class ServerDefinitionCollection : System.Collections.Generic.List<ServerDefinition>
    {
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 048_ZenvoNor/src/Model classes of the same names
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name = "LunSummary", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LunSummary : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private int CapacityField;

        private int CurrentlyConsumedField;

        private int LunCountField;

        private long LunSizeField;

        private string LunTagField;

        private int ReservedField;

        private int UsedField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public int Capacity
        {
            get
            {
                return this.CapacityField;
            }
            set
            {
                this.CapacityField = value;
            }
        }

        [DataMemberAttribute()]
        public int CurrentlyConsumed
        {
            get
            {
                return this.CurrentlyConsumedField;
            }
            set
            {
                this.CurrentlyConsumedField = value;
            }
        }

        [DataMemberAttribute()]
        public int LunCount
        {
            get
            {
                return this.LunCountField;
            }
            set
            {
                this.LunCountField = value;
            }
        }

        [DataMemberAttribute()]
        public long LunSize
        {
            get
            {
                return this.LunSizeField;
            }
            set
            {
                this.LunSizeField = value;
            }
        }

        [DataMemberAttribute()]
        public string LunTag
        {
            get
            {
                return this.LunTagField;
            }
            set
            {
                this.LunTagField = value;
            }
        }

        [DataMemberAttribute()]
        public int Reserved
        {
            get
            {
                return this.ReservedField;
            }
            set
            {
                this.ReservedField = value;
            }
        }

        [DataMemberAttribute()]
        public int Used
        {
            get
            {
                return this.UsedField;
            }
            set
            {
                this.UsedField = value;
            }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 048_ZenvoNor/src/Model classes of the same names
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContractAttribute(Name = "LunSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LunSetting : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private ExtensionDataObject extensionDataField;

        private string AllocationUnitsField;

        private string DeviceNameField;

        private string DiskArrayNameField;

        private System.Guid DiskPartitionIdField;

        private DiskType DiskTypeField;

        private LunStatus LunStatusField;

        private string NameField;

        private System.Guid ServerGroupIdField;

        private int SizeField;

        private string TagNameField;

        private string TenantNameField;

        private string UniqueIdField;

        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }



        [DataMemberAttribute()]
        public string AllocationUnits
        {
            get
            {
                return this.AllocationUnitsField;
            }
            set
            {
                this.AllocationUnitsField = value;
            }
        }

        [DataMemberAttribute()]
        public string DeviceName
        {
            get
            {
                return this.DeviceNameField;
            }
            set
            {
                this.DeviceNameField = value;
            }
        }

        [DataMemberAttribute()]
        public string DiskArrayName
        {
            get
            {
                return this.DiskArrayNameField;
            }
            set
            {
                this.DiskArrayNameField = value;
            }
        }

        [DataMemberAttribute()]
        public System.Guid DiskPartitionId
        {
            get
            {
                return this.DiskPartitionIdField;
            }
            set
            {
                this.DiskPartitionIdField = value;
            }
        }

        [DataMemberAttribute()]
        public DiskType DiskType
        {
            get
            {
                return this.DiskTypeField;
            }
            set
            {
                this.DiskTypeField = value;
            }
        }

        [DataMemberAttribute()]
        public LunStatus LunStatus
        {
            get
            {
                return this.LunStatusField;
            }
            set
            {
                this.LunStatusField = value;
            }
        }

        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        [DataMemberAttribute()]
        public System.Guid ServerGroupId
        {
            get
            {
                return this.ServerGroupIdField;
            }
            set
            {
                this.ServerGroupIdField = value;
            }
        }

        [DataMemberAttribute()]
        public int Size
        {
            get
            {
                return this.SizeField;
            }
            set
            {
                this.SizeField = value;
            }
        }

        [DataMemberAttribute()]
        public string TagName
        {
            get
            {
                return this.TagNameField;
            }
            set
            {
                this.TagNameField = value;
            }
        }

        [DataMemberAttribute()]
        public string TenantName
        {
            get
            {
                return this.TenantNameField;
            }
            set
            {
                this.TenantNameField = value;
            }
        }

        [DataMemberAttribute()]
        public string UniqueId
        {
            get
            {
                return this.UniqueIdField;
            }
            set
            {
                this.UniqueIdField = value;
            }
        }
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContractAttribute(Name = "ResourcePoolCompoundCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "ResourcePoolCompound")]
    public class ResourcePoolCompoundCollection : System.Collections.Generic.List<ResourcePoolCompound>
    {
    }
#endif

#if DUPLICATE_MODEL_051 // duplicates of the 051_ZenvoNor/src/Model classes of the same names
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [CollectionDataContractAttribute(Name = "PartsCollection", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model", ItemName = "Parts")]
    public class PartsCollection : System.Collections.Generic.List<Parts>
    {
    }
#endif
}
