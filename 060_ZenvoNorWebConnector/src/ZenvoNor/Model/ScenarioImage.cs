using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ã·ããªãªã¤ã¡ã¼ã¸ã¢ãã«ã¯ã©ã¹
    /// </summary>
    [System.Runtime.Serialization.KnownType(typeof(ZenvoNor.UniversalConnector.SoftwareImageDetail))]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "ScenarioImage", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class ScenarioImage : ModelBase
    {
        private ZenvoNor.BackupImageType BackupImageTypeField;
        private DateTime CreateTimeField;
        private string DescriptionField;
        private bool FixedReplicaFlagField;
        private ZenvoNor.FormatType FormatTypeField;
        private int GenerationNumberField;
        private string HostNameField;
        private Guid IdentifierField;
        private string LocationField;
        private string MasterMachineNameField;
        private string MasterMachinePasswordField;
        private string NameField;
        private string PathField;
        private Guid ScenarioIdField;
        private int SizeField;
        private string SnapshotNameField;
        private Guid UniversalIdentifierField;
        private int UsageField;
        private bool VmModeField;

        [DataMember]
        public ZenvoNor.BackupImageType BackupImageType
        {
            get { return BackupImageTypeField; }
            set { BackupImageTypeField = value; }
        }

        [DataMember]
        public DateTime CreateTime
        {
            get { return CreateTimeField; }
            set { CreateTimeField = value; }
        }

        [DataMember]
        public string Description
        {
            get { return DescriptionField; }
            set { DescriptionField = value; }
        }

        [DataMember]
        public bool FixedReplicaFlag
        {
            get { return FixedReplicaFlagField; }
            set { FixedReplicaFlagField = value; }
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
        public string Location
        {
            get { return LocationField; }
            set { LocationField = value; }
        }

        [DataMember]
        public string MasterMachineName
        {
            get { return MasterMachineNameField; }
            set { MasterMachineNameField = value; }
        }

        [DataMember]
        public string MasterMachinePassword
        {
            get { return MasterMachinePasswordField; }
            set { MasterMachinePasswordField = value; }
        }

        [DataMember]
        public string Name
        {
            get { return NameField; }
            set { NameField = value; }
        }

        [DataMember]
        public string Path
        {
            get { return PathField; }
            set { PathField = value; }
        }

        [DataMember]
        public Guid ScenarioId
        {
            get { return ScenarioIdField; }
            set { ScenarioIdField = value; }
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
        public Guid UniversalIdentifier
        {
            get { return UniversalIdentifierField; }
            set { UniversalIdentifierField = value; }
        }

        [DataMember]
        public int Usage
        {
            get { return UsageField; }
            set { UsageField = value; }
        }

        [DataMember]
        public bool VmMode
        {
            get { return VmModeField; }
            set { VmModeField = value; }
        }

        public ScenarioImage()
        {
        }
    }
}
