/*
 * Describes one resource pool of a given ResourceType as a data contract: its allocation units,
 * capacity and consumption amounts, an exclusion flag and an allocation condition string.
 * ElementId is an alias of Identifier, whose setter records no diff. Every other setter stores the
 * value and, unless IgnoreDiffFlag is set, passes AddDiff the property name, a type name and the
 * stored value. No setter checks one amount against another, so Used, Reserved or
 * CurrentlyConsumed may hold values above Capacity.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public class ResourcePool : ModelBase
    {
        private Guid m_Identifier;
        private Guid m_ResourcePoolCompoundId;
        private ResourceType m_Type;
        private string m_AllocationUnits;
        /// <summary>
        /// The five amounts are 64-bit, so a value such as 3,000,000,000 fits where an int would
        /// overflow.
        /// </summary>
        private long m_Capacity;
        private long m_CurrentlyConsumed;
        private long m_MaxConsumableResource;
        private long m_Reserved;
        private long m_Used;
        /// <summary>
        /// Defaults to false, so a new pool is not excluded until this is set.
        /// </summary>
        private bool m_Excluded;
        private string m_AllocationCondition;

        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            // Setting ElementId goes through Identifier, so the two always hold the same value.
            set
            {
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
                // No diff is recorded here, so assigning an identity is never passed to AddDiff.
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
                // The check follows the assignment, so with IgnoreDiffFlag set the field still
                // changes and only the record is skipped.
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("ResourcePoolCompoundId", typeof(Guid).FullName, this.m_ResourcePoolCompoundId);
                }
            }
        }

        [DataMember]
        public ResourceType Type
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
                    // Unlike most properties here, this logs the short type name ResourceType
                    // without a namespace, because it uses Name instead of FullName.
                    this.AddDiff("Type", typeof(ResourceType).Name, this.m_Type);
                }
            }
        }

        [DataMember]
        public string AllocationUnits
        {
            get
            {
                return this.m_AllocationUnits;
            }
            set
            {
                this.m_AllocationUnits = value;
                if (!IgnoreDiffFlag)
                {
                    // The units are free text; nothing here ties them to the amounts below.
                    this.AddDiff("AllocationUnits", typeof(String).FullName, this.m_AllocationUnits);
                }
            }
        }

        [DataMember]
        public long Capacity
        {
            get
            {
                return this.m_Capacity;
            }
            set
            {
                this.m_Capacity = value;
                if (!IgnoreDiffFlag)
                {
                    // Int64's FullName is System.Int64, the type name logged for each of the five
                    // amounts.
                    this.AddDiff("Capacity", typeof(Int64).FullName, this.m_Capacity);
                }
            }
        }
        [DataMember]
        public long CurrentlyConsumed
        {
            get
            {
                return this.m_CurrentlyConsumed;
            }
            set
            {
                this.m_CurrentlyConsumed = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("CurrentlyConsumed", typeof(Int64).FullName, this.m_CurrentlyConsumed);
                }
            }
        }
        [DataMember]
        public long MaxConsumableResource
        {
            get
            {
                return this.m_MaxConsumableResource;
            }
            set
            {
                this.m_MaxConsumableResource = value;
                if (!IgnoreDiffFlag)
                {
                    this.AddDiff("MaxConsumableResource", typeof(Int64).FullName, this.m_MaxConsumableResource);
                }
            }
        }
        [DataMember]
        public long Reserved
        {
            get
            {
                return this.m_Reserved;
            }
            set
            {
                this.m_Reserved = value;
                if (!IgnoreDiffFlag)
                {
                    // Reserved is kept separately from Used and CurrentlyConsumed; no property
                    // here sums or compares them.
                    this.AddDiff("Reserved", typeof(Int64).FullName, this.m_Reserved);
                }
            }
        }
        [DataMember]
        public long Used
        {
            get
            {
                return this.m_Used;
            }
            set
            {
                this.m_Used = value;
                if (!IgnoreDiffFlag)
                {
                    // Each amount setter stands alone, so updating Used does not adjust
                    // CurrentlyConsumed or MaxConsumableResource.
                    this.AddDiff("Used", typeof(Int64).FullName, this.m_Used);
                }
            }
        }

        [DataMember]
        public bool Excluded
        {
            get
            {
                return this.m_Excluded;
            }
            set
            {
                this.m_Excluded = value;
                if (!IgnoreDiffFlag)
                {
                    // Logged under System.Boolean, the FullName of bool.
                    this.AddDiff("Excluded", typeof(bool).FullName, this.m_Excluded);
                }
            }
        }

        [DataMember]
        public string AllocationCondition
        {
            get
            {
                return this.m_AllocationCondition;
            }
            set
            {
                this.m_AllocationCondition = value;
                if (!IgnoreDiffFlag)
                {
                    // The condition is kept as plain text; nothing here parses or validates it.
                    this.AddDiff("AllocationCondition", typeof(String).FullName, this.m_AllocationCondition);
                }
            }
        }
    }
}
