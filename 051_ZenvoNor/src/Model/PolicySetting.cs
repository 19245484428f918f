/*
 * Holds one policy condition setting as a data contract: provider and event ids as strings, the
 * owning policy's PolicyId, a description of the action order, a description and an invalid flag.
 * ElementId forwards to Identifier, which is set without a diff call; every other setter stores
 * the value and then, unless IgnoreDiffFlag is set, passes AddDiff the property name, a type name
 * string and the stored value. PolicySettingCollection is the matching collection contract.
 */
namespace ZenvoNor.Model {
    using System;

    using System.Runtime.Serialization;

    /// <summary>
    /// ポリシー条件設定情報のクラス
    /// </summary>
    [DataContract]
    public class PolicySetting : ModelBase {
        [DataMember]
        override public Guid ElementId {
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        [DataMember]
        public Guid Identifier { get { return this.m_Identifier; } set { this.m_Identifier = value; } }

        private Guid m_Identifier;
        [DataMember]
        public string ProviderId { get { return this.m_ProviderId; }
            set { this.m_ProviderId = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("ProviderId", "System.String" , this.m_ProviderId);
            }
        }
        private string m_ProviderId;
        [DataMember]
        public string EventId { get { return this.m_EventId; }
            set { this.m_EventId = value;
                // ProviderId and EventId are free strings; no format is checked, and null or empty
                // values are stored and diffed as given.
                if (!this.IgnoreDiffFlag) this.AddDiff("EventId", "System.String" , this.m_EventId);
            }
        }
        private string m_EventId;
        [DataMember]
        public Guid PolicyId { get { return this.m_PolicyId; }
            set { this.m_PolicyId = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("PolicyId", "System.Guid" , this.m_PolicyId);
            }
        }
        private Guid m_PolicyId;
        [DataMember]
        public string ActionOrderDescription { get { return this.m_ActionOrderDescription; }
            set { this.m_ActionOrderDescription = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("ActionOrderDescription", "System.String" , this.m_ActionOrderDescription);
            }
        }
        private string m_ActionOrderDescription;
        [DataMember]
        public string Description { get { return this.m_Description; }
            set { this.m_Description = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Description", "System.String" , this.m_Description);
            }
        }
        private string m_Description;
        [DataMember]
        public bool InvalidFlag { get { return this.m_InvalidFlag; }
            set { this.m_InvalidFlag = value;
                // InvalidFlag starts false, like any bool field, and is reported under
                // System.Boolean when changed.
                if (!this.IgnoreDiffFlag) this.AddDiff("InvalidFlag", "System.Boolean" , this.m_InvalidFlag);
            }
        }
        private bool m_InvalidFlag;
    }

    /// <summary>
    /// ポリシー条件設定情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class PolicySettingCollection : ModelCollection<PolicySetting> {
    }
}
