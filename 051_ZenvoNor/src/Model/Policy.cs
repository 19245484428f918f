/*
 * Holds one policy as a data contract: its name, the role group it belongs to, its type and a
 * description. ElementId reads and writes Identifier, whose setter records no diff, while every
 * other setter stores the value and then, unless IgnoreDiffFlag is set, reports property name,
 * type name and new value through AddDiff. PolicyCollection is the matching collection contract.
 */
namespace ZenvoNor.Model {
    using System;

    using System.Runtime.Serialization;

    /// <summary>
    /// ポリシー情報のクラス
    /// </summary>
    [DataContract]
    public class Policy : ModelBase {
        [DataMember]
        override public Guid ElementId {
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        [DataMember]
        public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

        private Guid m_Identifier;
        [DataMember]
        public string Name { get { return this.m_Name; }
            set { this.m_Name = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Name", "System.String" , this.m_Name);
            }
        }
        private string m_Name;
        [DataMember]
        public Guid RoleGroupId { get { return this.m_RoleGroupId; }
            set { this.m_RoleGroupId = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("RoleGroupId", "System.Guid" , this.m_RoleGroupId);
            }
        }
        private Guid m_RoleGroupId;
        [DataMember]
        public PolicyType Type { get { return this.m_Type; }
            set { this.m_Type = value;
                // The enum is reported under its bare type name PolicyType, while built-in types
                // use their full System names.
                if (!this.IgnoreDiffFlag) this.AddDiff("Type", "PolicyType" , this.m_Type);
            }
        }
        private PolicyType m_Type;
        [DataMember]
        public string Description { get { return this.m_Description; }
            set { this.m_Description = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Description", "System.String" , this.m_Description);
            }
        }
        private string m_Description;
    }

    /// <summary>
    /// ポリシー情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class PolicyCollection : ModelCollection<Policy> {
    }
}
