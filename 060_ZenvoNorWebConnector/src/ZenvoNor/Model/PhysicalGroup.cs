using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ç©çã°ã«ã¼ãã®ã¢ãã«ã¯ã©ã¹ã§ãã
    /// </summary>
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "PhysicalGroup", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class PhysicalGroup : ZenvoNor.Model.ModelBase
    {
        private int CapacityField;
        private string DescriptionField;
        private Guid IdentifierField;
        private ZenvoNor.ManagedStatus ManagedStatusField;
        private string NameField;
        private ZenvoNor.NodeCapability NodeCapabilityField;
        private ZenvoNor.NodeType NodeTypeField;
        private string SerialNoField;
        private bool SubstanceFlagField;
        private ZenvoNor.PhysicalGroupType TypeField;
        private Guid UuidField;

        [DataMember]
        public int Capacity
        {
            get { return CapacityField; }
            set { CapacityField = value; }
        }

        [DataMember]
        public string Description
        {
            get { return DescriptionField; }
            set { DescriptionField = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return IdentifierField; }
            set { IdentifierField = value; }
        }

        [DataMember]
        public ZenvoNor.ManagedStatus ManagedStatus
        {
            get { return ManagedStatusField; }
            set { ManagedStatusField = value; }
        }

        [DataMember]
        public string Name
        {
            get { return NameField; }
            set { NameField = value; }
        }

        [DataMember]
        public ZenvoNor.NodeCapability NodeCapability
        {
            get { return NodeCapabilityField; }
            set { NodeCapabilityField = value; }
        }

        [DataMember]
        public ZenvoNor.NodeType NodeType
        {
            get { return NodeTypeField; }
            set { NodeTypeField = value; }
        }

        [DataMember]
        public string SerialNo
        {
            get { return SerialNoField; }
            set { SerialNoField = value; }
        }

        [DataMember]
        public bool SubstanceFlag
        {
            get { return SubstanceFlagField; }
            set { SubstanceFlagField = value; }
        }

        [DataMember]
        public ZenvoNor.PhysicalGroupType Type
        {
            get { return TypeField; }
            set { TypeField = value; }
        }

        [DataMember]
        public Guid Uuid
        {
            get { return UuidField; }
            set { UuidField = value; }
        }

        public PhysicalGroup()
        {
        }
    }
}
