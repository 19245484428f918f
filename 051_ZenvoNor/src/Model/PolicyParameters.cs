/*
 * Holds one parameter of a policy action as a data contract, tied to the action by PolicyActionId
 * and placed by ParameterIndex and SubIndex, with a type, the parameter text and a description.
 * ElementId forwards to Identifier, which is set without a diff call; every other setter stores
 * the value and then, unless IgnoreDiffFlag is set, passes AddDiff the property name, a type name
 * string and the stored value. PolicyParametersCollection is the matching collection contract.
 */
namespace ZenvoNor.Model {
    using System;

    using System.Runtime.Serialization;

    /// <summary>
    /// ポリシーパラメタ情報のクラス
    /// </summary>
    [DataContract]
    public class PolicyParameters : ModelBase {
        [DataMember]
        override public Guid ElementId {
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        [DataMember]
        public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

        private Guid m_Identifier;
        [DataMember]
        public Guid PolicyActionId { get { return this.m_PolicyActionId; }
            set { this.m_PolicyActionId = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("PolicyActionId", "System.Guid" , this.m_PolicyActionId);
            }
        }
        private Guid m_PolicyActionId;
        [DataMember]
        public int ParameterIndex { get { return this.m_ParameterIndex; }
            set { this.m_ParameterIndex = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("ParameterIndex", "System.Int32" , this.m_ParameterIndex);
            }
        }
        private int m_ParameterIndex;
        [DataMember]
        public int SubIndex { get { return this.m_SubIndex; }
            set { this.m_SubIndex = value;
                // ParameterIndex and SubIndex together give a parameter's position; each is
                // reported to AddDiff on its own, and no range or uniqueness check is made.
                if (!this.IgnoreDiffFlag) this.AddDiff("SubIndex", "System.Int32" , this.m_SubIndex);
            }
        }
        private int m_SubIndex;
        [DataMember]
        public PolicyParametersType Type { get { return this.m_Type; }
            set { this.m_Type = value;
                // The enum is named PolicyParametersType without a namespace in the type name
                // string.
                if (!this.IgnoreDiffFlag) this.AddDiff("Type", "PolicyParametersType" , this.m_Type);
            }
        }
        private PolicyParametersType m_Type;
        [DataMember]
        public string Parameter { get { return this.m_Parameter; }
            set { this.m_Parameter = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Parameter", "System.String" , this.m_Parameter);
            }
        }
        private string m_Parameter;
        [DataMember]
        public string Description { get { return this.m_Description; }
            set { this.m_Description = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Description", "System.String" , this.m_Description);
            }
        }
        private string m_Description;
    }

    /// <summary>
    /// ポリシーパラメタ情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class PolicyParametersCollection : ModelCollection<PolicyParameters> {
    }
}
