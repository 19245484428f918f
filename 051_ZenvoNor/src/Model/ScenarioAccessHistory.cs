/*
 * Stores access history for a scenario as a data contract: an identifier, the scenario's Guid, and
 * optional entry, modify and deploy timestamps as nullable DateTime. The setters for ScenarioId
 * and the three dates assign the field, then call AddDiff with the property name, type string and
 * value unless IgnoreDiffFlag is true. ElementId forwards to Identifier, which records no diff.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// シナリオアクセス履歴を表すクラスです。
    /// </summary>
    [DataContract(Name = "ScenarioAccessHistory", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class ScenarioAccessHistory : ModelBase
    {
        /// <summary>
        /// シナリオアクセス履歴のIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// シナリオのIDフィールド
        /// </summary>
        private Guid m_ScenarioId;

        /// <summary>
        /// 登録日フィールド
        /// </summary>
        private DateTime? m_Entry;

        /// <summary>
        /// 更新日フィールド
        /// </summary>
        private DateTime? m_Modify;

        /// <summary>
        /// 配置日フィールド
        /// </summary>
        private DateTime? m_Deploy;

        /// <summary>
        /// シナリオアクセス履歴のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId has no field of its own; it reads and writes m_Identifier through
            // Identifier.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// シナリオアクセス履歴のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            get { return this.m_Identifier; }
            set
            {
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// シナリオのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ScenarioId", Order = 1, IsRequired = true)]
        public Guid ScenarioId
        {
            get { return this.m_ScenarioId; }
            set
            {
                this.m_ScenarioId = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(Guid).FullName gives "System.Guid" as the type string.
                    AddDiff("ScenarioId", typeof(Guid).FullName, this.m_ScenarioId);
                }

            }
        }
        
        /// <summary>
        /// 登録日プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Entry", Order = 2, IsRequired = false)]
        public DateTime? Entry
        {
            get { return this.m_Entry; }
            set
            {
                this.m_Entry = value;
                if (!IgnoreDiffFlag)
                {
                    // The type string is the literal "System.DateTime?".
                    // typeof(DateTime?).FullName would instead give the long generic Nullable
                    // name, so this short literal is what AddDiff receives for nullable dates.
                    AddDiff("Entry", "System.DateTime?", this.m_Entry);
                }

            }
        }
        
        /// <summary>
        /// 更新日プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Modify", Order = 3, IsRequired = false)]
        public DateTime? Modify
        {
            get { return this.m_Modify; }
            set
            {
                this.m_Modify = value;
                if (!IgnoreDiffFlag)
                {
                    // A null Modify is valid: the field becomes null and AddDiff receives null.
                    // Because IsRequired is false, the member may also be absent when
                    // deserializing.
                    AddDiff("Modify", "System.DateTime?", this.m_Modify);
                }

            }
        }
        
        /// <summary>
        /// 配置日プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Deploy", Order = 4, IsRequired = false)]
        public DateTime? Deploy
        {
            get { return this.m_Deploy; }
            set
            {
                this.m_Deploy = value;
                if (!IgnoreDiffFlag)
                {
                    // Dates are stored as given, with no check on DateTimeKind or on their order
                    // relative to Entry and Modify.
                    AddDiff("Deploy", "System.DateTime?", this.m_Deploy);
                }

            }
        }
    }
}
