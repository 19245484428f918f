/*
 * Models a computer system profile with two groups of members. A serialized-only group (Source,
 * SourceName, ModelName, Request, CostSource, and Identifier behind ElementId) only stores values.
 * A tracked group (Uuid, Name, Cost, OsType, OperatingSystem, ProfileName, NamedFlag,
 * ResourcePoolType, TenantId, Description) records each new value through AddDiff. The type name
 * each tracked setter passes decides how GetSqlValue writes the value. For example, on a model
 * with nothing else recorded, setting Name to "web" and Cost to 4 makes GetUpdateString(false)
 * hold Name='web' and Cost=4, followed by ThreadId and LastUpdateDate.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    [DataContract]
    public partial class ComputerSystemProfile : ModelBase
    {
        /// <summary>
        /// Source, SourceName, ModelName, Request and CostSource only store their values and are
        /// never part of the update string.
        /// </summary>
        private ProfileSource m_Source;
        [DataMember]
        public ProfileSource Source
        {
            get
            {
                return this.m_Source;
            }
            set
            {
                this.m_Source = value;
            }
        }
        private string m_SourceName;
        [DataMember]
        public string SourceName
        {
            get
            {
                return this.m_SourceName;
            }
            set
            {
                this.m_SourceName = value;
            }
        }
        /// <summary>
        /// ModelName is serialized but not tracked, unlike Name and ProfileName.
        /// </summary>
        private string m_ModelName;
        [DataMember]
        public string ModelName
        {
            get
            {
                return this.m_ModelName;
            }
            set
            {
                this.m_ModelName = value;
            }
        }
        private ProfileRequest m_Request;
        [DataMember]
        public ProfileRequest Request
        {
            get
            {
                return this.m_Request;
            }
            set
            {
                this.m_Request = value;
            }
        }
        /// <summary>
        /// CostSource is a ProfileSource like Source but held in its own field, so setting one
        /// leaves the other unchanged.
        /// </summary>
        private ProfileSource m_CostSource;
        [DataMember]
        public ProfileSource CostSource
        {
            get
            {
                return this.m_CostSource;
            }
            set
            {
                this.m_CostSource = value;
            }
        }
        /// <summary>
        /// Forwards to Identifier; setting either records no diff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get
            {
                return this.Identifier;
            }
            set
            {
                this.Identifier = value;
            }
        }
        /// <summary>
        /// Identifier is plain storage, also reached through ElementId.
        /// </summary>
        private Guid m_Identifier;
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
        /// <summary>
        /// Uuid is separate from Identifier and tracked; a Guid is written quoted in its
        /// 36-character hyphenated form.
        /// </summary>
        private Guid m_Uuid;
        [DataMember]
        public Guid Uuid
        {
            get
            {
                return this.m_Uuid;
            }
            set
            {
                this.m_Uuid = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Uuid", "System.Guid", this.m_Uuid);
                }
            }
        }
        private string m_Name;
        [DataMember]
        public string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Name", "System.String", this.m_Name);
                }
            }
        }
        private int m_Cost;
        [DataMember]
        public int Cost
        {
            get
            {
                return this.m_Cost;
            }
            set
            {
                this.m_Cost = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Written with int.ToString, so 1500 becomes 1500 unquoted.
                    this.AddDiff("Cost", "System.Int32", this.m_Cost);
                }
            }
        }
        private OsType m_OsType;
        [DataMember]
        public OsType OsType
        {
            get
            {
                return this.m_OsType;
            }
            set
            {
                this.m_OsType = value;
                if (!this.IgnoreDiffFlag)
                {
                    // OsType has no case in GetSqlValue, so the enum is written as its integer
                    // value.
                    this.AddDiff("OsType", "OsType", this.m_OsType);
                }
            }
        }
        private string m_OperatingSystem;
        [DataMember]
        public string OperatingSystem
        {
            get
            {
                return this.m_OperatingSystem;
            }
            set
            {
                this.m_OperatingSystem = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Strings are quoted with any single quotes doubled, and a null becomes NULL.
                    this.AddDiff("OperatingSystem", "System.String", this.m_OperatingSystem);
                }
            }
        }
        private string m_ProfileName;
        [DataMember]
        public string ProfileName
        {
            get
            {
                return this.m_ProfileName;
            }
            set
            {
                this.m_ProfileName = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("ProfileName", "System.String", this.m_ProfileName);
                }
            }
        }
        private bool m_NamedFlag;
        [DataMember]
        public bool NamedFlag
        {
            get
            {
                return this.m_NamedFlag;
            }
            set
            {
                this.m_NamedFlag = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Written as 1 or 0.
                    this.AddDiff("NamedFlag", "System.Boolean", this.m_NamedFlag);
                }
            }
        }
        private ResourcePoolType m_ResourcePoolType;
        [DataMember]
        public ResourcePoolType ResourcePoolType
        {
            get
            {
                return this.m_ResourcePoolType;
            }
            set
            {
                this.m_ResourcePoolType = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Also takes the default branch of GetSqlValue and is written as its integer
                    // value.
                    this.AddDiff("ResourcePoolType", "ResourcePoolType", this.m_ResourcePoolType);
                }
            }
        }
        private string m_TenantId;
        [DataMember]
        public string TenantId
        {
            get
            {
                return this.m_TenantId;
            }
            set
            {
                this.m_TenantId = value;
                if (!this.IgnoreDiffFlag)
                {
                    // TenantId is a string, so it is quoted even when it holds only digits, e.g.
                    // '42'.
                    this.AddDiff("TenantId", "System.String", this.m_TenantId);
                }
            }
        }
        private string m_Description;
        [DataMember]
        public string Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Assigning the same text again still records it. AddDiff replaces the earlier
                    // entry for this column, so the column appears only once.
                    this.AddDiff("Description", "System.String", this.m_Description);
                }
            }
        }
    }
}
