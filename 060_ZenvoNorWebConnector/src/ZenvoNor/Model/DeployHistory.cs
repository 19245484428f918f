using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ãã­ã¤å±¥æ­´ã¢ãã«
    /// </summary>
    [DebuggerStepThrough]
    [DataContract(Name = "DeployHistory", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class DeployHistory : ModelBase
    {
        private int CurrentNumberField;
        private DateTime? DeployDateField;
        private string DescriptionField;
        private ZenvoNor.FormatType FormatTypeField;
        private int GenerationNumberField;
        private string HostNameField;
        private Guid IdentifierField;
        private string ImageLocationField;
        private string ImagePathField;
        private DateTime? ImageUpdateDateField;
        private string LocationField;
        private Guid MachineIdField;
        private string MachineNameField;
        private Guid MachineUuidField;
        private string ManagedNameField;
        private string MasterMachineNameField;
        private int PriorityField;
        private Guid ScenarioIdField;
        private Guid ScenarioImageIdField;
        private string ScenarioImageNameField;
        private string ScenarioNameField;
        private string ScenarioPathField;
        private ZenvoNor.ScenarioPoint ScenarioPointField;
        private ZenvoNor.ScenarioType ScenarioTypeField;
        private Guid ScenarioUuidField;
        private Guid ServerDefinitionIdField;
        private int SizeField;
        private string SnapshotNameField;
        private int UsageField;

        [DataMember]
        public int CurrentNumber
        {
            get { return CurrentNumberField; }
            set { CurrentNumberField = value; }
        }

        [DataMember]
        public DateTime? DeployDate
        {
            get { return DeployDateField; }
            set { DeployDateField = value; }
        }

        [DataMember]
        public string Description
        {
            get { return DescriptionField; }
            set { DescriptionField = value; }
        }

        [DataMember]
        public ZenvoNor.FormatType FormatType
        {
            get { return FormatTypeField; }
            set { FormatTypeField = value; }
        }

        [DataMember]
        public int GenerationNumber
        {
            get { return GenerationNumberField; }
            set { GenerationNumberField = value; }
        }

        [DataMember]
        public string HostName
        {
            get { return HostNameField; }
            set { HostNameField = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return IdentifierField; }
            set { IdentifierField = value; }
        }

        [DataMember]
        public string ImageLocation
        {
            get { return ImageLocationField; }
            set { ImageLocationField = value; }
        }

        [DataMember]
        public string ImagePath
        {
            get { return ImagePathField; }
            set { ImagePathField = value; }
        }

        [DataMember]
        public DateTime? ImageUpdateDate
        {
            get { return ImageUpdateDateField; }
            set { ImageUpdateDateField = value; }
        }

        [DataMember]
        public string Location
        {
            get { return LocationField; }
            set { LocationField = value; }
        }

        [DataMember]
        public Guid MachineId
        {
            get { return MachineIdField; }
            set { MachineIdField = value; }
        }

        [DataMember]
        public string MachineName
        {
            get { return MachineNameField; }
            set { MachineNameField = value; }
        }

        [DataMember]
        public Guid MachineUuid
        {
            get { return MachineUuidField; }
            set { MachineUuidField = value; }
        }

        [DataMember]
        public string ManagedName
        {
            get { return ManagedNameField; }
            set { ManagedNameField = value; }
        }

        [DataMember]
        public string MasterMachineName
        {
            get { return MasterMachineNameField; }
            set { MasterMachineNameField = value; }
        }

        [DataMember]
        public int Priority
        {
            get { return PriorityField; }
            set { PriorityField = value; }
        }

        [DataMember]
        public Guid ScenarioId
        {
            get { return ScenarioIdField; }
            set { ScenarioIdField = value; }
        }

        [DataMember]
        public Guid ScenarioImageId
        {
            get { return ScenarioImageIdField; }
            set { ScenarioImageIdField = value; }
        }

        [DataMember]
        public string ScenarioImageName
        {
            get { return ScenarioImageNameField; }
            set { ScenarioImageNameField = value; }
        }

        [DataMember]
        public string ScenarioName
        {
            get { return ScenarioNameField; }
            set { ScenarioNameField = value; }
        }

        [DataMember]
        public string ScenarioPath
        {
            get { return ScenarioPathField; }
            set { ScenarioPathField = value; }
        }

        [DataMember]
        public ZenvoNor.ScenarioPoint ScenarioPoint
        {
            get { return ScenarioPointField; }
            set { ScenarioPointField = value; }
        }

        [DataMember]
        public ZenvoNor.ScenarioType ScenarioType
        {
            get { return ScenarioTypeField; }
            set { ScenarioTypeField = value; }
        }

        [DataMember]
        public Guid ScenarioUuid
        {
            get { return ScenarioUuidField; }
            set { ScenarioUuidField = value; }
        }

        [DataMember]
        public Guid ServerDefinitionId
        {
            get { return ServerDefinitionIdField; }
            set { ServerDefinitionIdField = value; }
        }

        [DataMember]
        public int Size
        {
            get { return SizeField; }
            set { SizeField = value; }
        }

        [DataMember]
        public string SnapshotName
        {
            get { return SnapshotNameField; }
            set { SnapshotNameField = value; }
        }

        [DataMember]
        public int Usage
        {
            get { return UsageField; }
            set { UsageField = value; }
        }

        public DeployHistory()
        {
        }
    }
}
