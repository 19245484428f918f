/*
 * Holds one action of a policy as a data contract, linked to its policy setting through
 * PolicySettingId, with a type, an action string, a position given by ActionIndex, a condition
 * with its label, and a description. ElementId forwards to Identifier, which is set without any
 * diff call; each other setter stores its value first and then, unless IgnoreDiffFlag is set,
 * hands AddDiff the property name, a type name string and the stored value. PolicyActionCollection
 * is the matching collection contract.
 */
namespace ZenvoNor.Model {
    using System;

    using System.Runtime.Serialization;

    /// <summary>
    /// ポリシー処理情報のクラス
    /// </summary>
    [DataContract]
    public class PolicyAction : ModelBase {
        [DataMember]
        override public Guid ElementId {
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        [DataMember]
        public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

        private Guid m_Identifier;
        [DataMember]
        public Guid PolicySettingId { get { return this.m_PolicySettingId; }
            set { this.m_PolicySettingId = value;
                // PolicySettingId is an ordinary Guid field here; nothing checks that it refers to
                // an existing setting.
                if (!this.IgnoreDiffFlag) this.AddDiff("PolicySettingId", "System.Guid" , this.m_PolicySettingId);
            }
        }
        private Guid m_PolicySettingId;
        [DataMember]
        public PolicyActionType Type { get { return this.m_Type; }
            set { this.m_Type = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Type", "PolicyActionType" , this.m_Type);
            }
        }
        private PolicyActionType m_Type;
        [DataMember]
        public string Action { get { return this.m_Action; }
            set { this.m_Action = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Action", "System.String" , this.m_Action);
            }
        }
        private string m_Action;
        [DataMember]
        public int ActionIndex { get { return this.m_ActionIndex; }
            set { this.m_ActionIndex = value;
                // ActionIndex is taken as given, with no check for duplicates or gaps among
                // actions of the same setting.
                if (!this.IgnoreDiffFlag) this.AddDiff("ActionIndex", "System.Int32" , this.m_ActionIndex);
            }
        }
        private int m_ActionIndex;
        [DataMember]
        public string Condition { get { return this.m_Condition; }
            set { this.m_Condition = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Condition", "System.String" , this.m_Condition);
            }
        }
        private string m_Condition;
        [DataMember]
        public string Description { get { return this.m_Description; }
            set { this.m_Description = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Description", "System.String" , this.m_Description);
            }
        }
        private string m_Description;
        [DataMember]
        public string ConditionLabel { get { return this.m_ConditionLabel; }
            set { this.m_ConditionLabel = value;
                // ConditionLabel is stored and diffed separately from Condition, so setting one
                // never changes the other.
                if (!this.IgnoreDiffFlag) this.AddDiff("ConditionLabel", "System.String" , this.m_ConditionLabel);
            }
        }
        private string m_ConditionLabel;
    }

    /// <summary>
    /// ポリシー処理情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class PolicyActionCollection : ModelCollection<PolicyAction> {
    }
}
