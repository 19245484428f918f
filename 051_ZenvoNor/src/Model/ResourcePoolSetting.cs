/*
 * Holds a vCPU allocation setting keyed by ResourcePoolCompoundId, with an allocation type and an
 * integer value, as a data contract. ElementId is an alias of Identifier, whose setter records no
 * diff. The other three setters assign their field and, when IgnoreDiffFlag is false, report the
 * change through AddDiff.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class ResourcePoolSetting : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_ResourcePoolCompoundId;
        private VcpuAllocationType m_Type;
        /// <summary>
        /// A plain int with no range check; negative values are stored as given.
        /// </summary>
        private int m_VcpuAllocationValue;

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                // Goes through Identifier, so ElementId and Identifier never differ.
                this.Identifier = value;
            }
        }

        [DataMember]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                this.m_Identifier = value;
            }
        }

        [DataMember]
        public Guid ResourcePoolCompoundId
        {
            get
            {
                return this.m_ResourcePoolCompoundId;
            }
            set
            {
                this.m_ResourcePoolCompoundId = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("ResourcePoolCompoundId", typeof(Guid).FullName, this.m_ResourcePoolCompoundId);
                }
            }
        }

        [DataMember]
        public VcpuAllocationType Type
        {
            get
            {
                return this.m_Type;
            }
            set
            {
                this.m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    // Logs the short enum name VcpuAllocationType from Name, while the other two
                    // tracked properties use the namespace-qualified FullName.
                    this.AddDiff("Type", typeof(VcpuAllocationType).Name, this.m_Type);
                }
            }
        }

        [DataMember]
        public int VcpuAllocationValue
        {
            get
            {
                return this.m_VcpuAllocationValue;
            }
            set
            {
                this.m_VcpuAllocationValue = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(int).FullName is System.Int32, so that is the type name recorded.
                    this.AddDiff("VcpuAllocationValue", typeof(int).FullName, this.m_VcpuAllocationValue);
                }
            }
        }
    }
}
