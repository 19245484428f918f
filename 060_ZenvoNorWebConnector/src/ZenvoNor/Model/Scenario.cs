using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ã·ããªãªã¢ãã«
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "Scenario", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [KnownType(typeof(ZenvoNor.DataAccess.SoftwareDetail))]
    public class Scenario : ModelBase
    {
        private ScenarioAccessHistory AccessHistoryField;
        private int CostField;
        private string DescriptionField;
        private Guid DuplicateIdField;
        private Guid IdentifierField;
        private string LocationField;
        private Guid MachineIdField;
        private string ManagedNameField;
        private ZenvoNor.ManagedStatus ManagedStatusField;
        private ZenvoNor.ManagedSubStatus ManagedSubStatusField;
        private string NameField;
        private string PathField;
        private ZenvoNor.ResourcePoolType ResourcePoolTypeField;
        private Guid ScenarioImageIdField;
        private ZenvoNor.ScenarioPolicy ScenarioPolicyField;
        private ZenvoNor.TargetScope TargetScopeField;
        private string TenantIdField;
        private ZenvoNor.ScenarioType TypeField;
        private Guid UniversalIdentifierField;
        private Guid UuidField;

        [DataMember]
        public ScenarioAccessHistory AccessHistory
        {
            get { return AccessHistoryField; }
            set { AccessHistoryField = value; }
        }

        [DataMember]
        public int Cost
        {
            get { return CostField; }
            set { CostField = value; }
        }

        [DataMember]
        public string Description
        {
            get { return DescriptionField; }
            set { DescriptionField = value; }
        }

        [DataMember]
        public Guid DuplicateId
        {
            get { return DuplicateIdField; }
            set { DuplicateIdField = value; }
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
        public Guid MachineId
        {
            get { return MachineIdField; }
            set { MachineIdField = value; }
        }

        [DataMember]
        public string ManagedName
        {
            get { return ManagedNameField; }
            set { ManagedNameField = value; }
        }

        [DataMember]
        public ZenvoNor.ManagedStatus ManagedStatus
        {
            get { return ManagedStatusField; }
            set { ManagedStatusField = value; }
        }

        [DataMember]
        public ZenvoNor.ManagedSubStatus ManagedSubStatus
        {
            get { return ManagedSubStatusField; }
            set { ManagedSubStatusField = value; }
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
        public ZenvoNor.ResourcePoolType ResourcePoolType
        {
            get { return ResourcePoolTypeField; }
            set { ResourcePoolTypeField = value; }
        }

        [DataMember]
        public Guid ScenarioImageId
        {
            get { return ScenarioImageIdField; }
            set { ScenarioImageIdField = value; }
        }

        [DataMember]
        public ZenvoNor.ScenarioPolicy ScenarioPolicy
        {
            get { return ScenarioPolicyField; }
            set { ScenarioPolicyField = value; }
        }

        [DataMember]
        public ZenvoNor.TargetScope TargetScope
        {
            get { return TargetScopeField; }
            set { TargetScopeField = value; }
        }

        [DataMember]
        public string TenantId
        {
            get { return TenantIdField; }
            set { TenantIdField = value; }
        }

        [DataMember]
        public ZenvoNor.ScenarioType Type
        {
            get { return TypeField; }
            set { TypeField = value; }
        }

        [DataMember]
        public Guid UniversalIdentifier
        {
            get { return UniversalIdentifierField; }
            set { UniversalIdentifierField = value; }
        }

        [DataMember]
        public Guid Uuid
        {
            get { return UuidField; }
            set { UuidField = value; }
        }

        public Scenario()
        {
        }
    }
}
