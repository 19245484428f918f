namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "StorageTopology", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class StorageTopology : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private Guid ArrayIdentifierField;
        
        private string ArrayNameField;
        
        private NodeStatus ArrayNodeStatusField;
        
        private Guid DatastoreIdentifierField;
        
        private string DatastoreNameField;
        
        private Guid MachineIdentifierField;
        
        private ManagedStatus MachineManagedStatusField;
        
        private ManagedSubStatus MachineManagedSubStatusField;
        
        private string MachineNameField;
        
        private MachineSubType MachineSubTypeField;
        
        private MachineType MachineTypeField;
        
        private DiskType PartitionTypeField;
        
        private string PoolIdField;
        
        private Guid PoolIdentifierField;
        
        private string PoolNameField;
        
        private Guid VmDiskIdentifierField;
        
        private string VmDiskNameField;
        
        private Guid VmIdentifierField;
        
        private MachineSubType VmMachineSubTypeField;
        
        private MachineType VmMachineTypeField;
        
        private ManagedStatus VmManagedStatusField;
        
        private ManagedSubStatus VmManagedSubStatusField;
        
        private string VmNameField;
        
        private Guid VolumeIdentifierField;
        
        private ManagedStatus VolumeManagedStatusField;
        
        private ManagedSubStatus VolumeManagedSubStatusField;
        
        private string VolumeNameField;
        
        private int VolumeNumberField;
        
        private DiskType VolumeTypeField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public Guid ArrayIdentifier
        {
            get { return this.ArrayIdentifierField; }
            set { this.ArrayIdentifierField = value; }
        }
        
        [DataMember]
        public string ArrayName
        {
            get { return this.ArrayNameField; }
            set { this.ArrayNameField = value; }
        }
        
        [DataMember]
        public NodeStatus ArrayNodeStatus
        {
            get { return this.ArrayNodeStatusField; }
            set { this.ArrayNodeStatusField = value; }
        }
        
        [DataMember]
        public Guid DatastoreIdentifier
        {
            get { return this.DatastoreIdentifierField; }
            set { this.DatastoreIdentifierField = value; }
        }
        
        [DataMember]
        public string DatastoreName
        {
            get { return this.DatastoreNameField; }
            set { this.DatastoreNameField = value; }
        }
        
        [DataMember]
        public Guid MachineIdentifier
        {
            get { return this.MachineIdentifierField; }
            set { this.MachineIdentifierField = value; }
        }
        
        [DataMember]
        public ManagedStatus MachineManagedStatus
        {
            get { return this.MachineManagedStatusField; }
            set { this.MachineManagedStatusField = value; }
        }
        
        [DataMember]
        public ManagedSubStatus MachineManagedSubStatus
        {
            get { return this.MachineManagedSubStatusField; }
            set { this.MachineManagedSubStatusField = value; }
        }
        
        [DataMember]
        public string MachineName
        {
            get { return this.MachineNameField; }
            set { this.MachineNameField = value; }
        }
        
        [DataMember]
        public MachineSubType MachineSubType
        {
            get { return this.MachineSubTypeField; }
            set { this.MachineSubTypeField = value; }
        }
        
        [DataMember]
        public MachineType MachineType
        {
            get { return this.MachineTypeField; }
            set { this.MachineTypeField = value; }
        }
        
        [DataMember]
        public DiskType PartitionType
        {
            get { return this.PartitionTypeField; }
            set { this.PartitionTypeField = value; }
        }
        
        [DataMember]
        public string PoolId
        {
            get { return this.PoolIdField; }
            set { this.PoolIdField = value; }
        }
        
        [DataMember]
        public Guid PoolIdentifier
        {
            get { return this.PoolIdentifierField; }
            set { this.PoolIdentifierField = value; }
        }
        
        [DataMember]
        public string PoolName
        {
            get { return this.PoolNameField; }
            set { this.PoolNameField = value; }
        }
        
        [DataMember]
        public Guid VmDiskIdentifier
        {
            get { return this.VmDiskIdentifierField; }
            set { this.VmDiskIdentifierField = value; }
        }
        
        [DataMember]
        public string VmDiskName
        {
            get { return this.VmDiskNameField; }
            set { this.VmDiskNameField = value; }
        }
        
        [DataMember]
        public Guid VmIdentifier
        {
            get { return this.VmIdentifierField; }
            set { this.VmIdentifierField = value; }
        }
        
        [DataMember]
        public MachineSubType VmMachineSubType
        {
            get { return this.VmMachineSubTypeField; }
            set { this.VmMachineSubTypeField = value; }
        }
        
        [DataMember]
        public MachineType VmMachineType
        {
            get { return this.VmMachineTypeField; }
            set { this.VmMachineTypeField = value; }
        }
        
        [DataMember]
        public ManagedStatus VmManagedStatus
        {
            get { return this.VmManagedStatusField; }
            set { this.VmManagedStatusField = value; }
        }
        
        [DataMember]
        public ManagedSubStatus VmManagedSubStatus
        {
            get { return this.VmManagedSubStatusField; }
            set { this.VmManagedSubStatusField = value; }
        }
        
        [DataMember]
        public string VmName
        {
            get { return this.VmNameField; }
            set { this.VmNameField = value; }
        }
        
        [DataMember]
        public Guid VolumeIdentifier
        {
            get { return this.VolumeIdentifierField; }
            set { this.VolumeIdentifierField = value; }
        }
        
        [DataMember]
        public ManagedStatus VolumeManagedStatus
        {
            get { return this.VolumeManagedStatusField; }
            set { this.VolumeManagedStatusField = value; }
        }
        
        [DataMember]
        public ManagedSubStatus VolumeManagedSubStatus
        {
            get { return this.VolumeManagedSubStatusField; }
            set { this.VolumeManagedSubStatusField = value; }
        }
        
        [DataMember]
        public string VolumeName
        {
            get { return this.VolumeNameField; }
            set { this.VolumeNameField = value; }
        }
        
        [DataMember]
        public int VolumeNumber
        {
            get { return this.VolumeNumberField; }
            set { this.VolumeNumberField = value; }
        }
        
        [DataMember]
        public DiskType VolumeType
        {
            get { return this.VolumeTypeField; }
            set { this.VolumeTypeField = value; }
        }
    }
}
