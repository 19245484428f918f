/*
 * Records one target of an operation as a data contract: its own identifier, event and job
 * numbers, the targeted element's Guid and type, free-form target information, the execution
 * result, a hardware status and a status-type marker. Setters other than the identifier's store
 * the value and then, if IgnoreDiffFlag is false, call AddDiff with the property name, a type
 * string and the stored value. Every data member is marked IsRequired, so DataContractSerializer
 * rejects input that lacks any of them.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 操作対象を表すクラスです。
    /// </summary>
    [DataContract(Name = "OperationTarget", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OperationTarget : ModelBase
    {
        /// <summary>
        /// 操作対象のIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// イベント番号フィールド
        /// </summary>
        private string m_EventNumber;

        /// <summary>
        /// ジョブ番号フィールド
        /// </summary>
        private string m_JobNumber;

        /// <summary>
        /// 対象要素のIDフィールド
        /// </summary>
        private Guid m_TargetId;

        /// <summary>
        /// 対象情報フィールド
        /// </summary>
        private string m_TargetInformation;

        /// <summary>
        /// 対象要素の種別フィールド
        /// </summary>
        private ElementType m_TargetType;

        /// <summary>
        /// 実行結果フィールド
        /// </summary>
        private ExecuteStatus m_ExecuteStatus;

        /// <summary>
        /// ハードウェアの状態フィールド
        /// </summary>
        private HardwareStatus m_HardwareStatus;

        /// <summary>
        /// ステータス変化位置
        /// </summary>
        private StatusType m_ChangedStatusType;

        /// <summary>
        /// 操作対象のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId simply aliases Identifier, so the two names can never disagree.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// 操作対象のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            get { return this.m_Identifier; }
            set
            {
                // No AddDiff call here: changing this record's own ID, through either name, never
                // reaches AddDiff.
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// イベント番号プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "EventNumber", Order = 1, IsRequired = true)]
        public string EventNumber
        {
            get { return this.m_EventNumber; }
            set
            {
                this.m_EventNumber = value;
                // Event and job numbers are strings, so they are stored exactly as given, with no
                // numeric conversion or format check.
                if (!IgnoreDiffFlag)
                {
                    AddDiff("EventNumber", typeof(String).FullName, this.m_EventNumber);
                }

            }
        }
        
        /// <summary>
        /// ジョブ番号プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "JobNumber", Order = 2, IsRequired = true)]
        public string JobNumber
        {
            get { return this.m_JobNumber; }
            set
            {
                this.m_JobNumber = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("JobNumber", typeof(String).FullName, this.m_JobNumber);
                }

            }
        }
        
        /// <summary>
        /// 対象要素のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "TargetId", Order = 3, IsRequired = true)]
        public Guid TargetId
        {
            get { return this.m_TargetId; }
            set
            {
                this.m_TargetId = value;
                if (!IgnoreDiffFlag)
                {
                    // TargetId is distinct from Identifier. Per the field comments, Identifier
                    // names this record, while TargetId names the element acted on, whose kind
                    // TargetType holds.
                    AddDiff("TargetId", typeof(Guid).FullName, this.m_TargetId);
                }

            }
        }
        
        /// <summary>
        /// 対象情報プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "TargetInformation", Order = 4, IsRequired = true)]
        public string TargetInformation
        {
            get { return this.m_TargetInformation; }
            set
            {
                this.m_TargetInformation = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("TargetInformation", typeof(String).FullName, this.m_TargetInformation);
                }

            }
        }
        
        /// <summary>
        /// 対象要素の種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "TargetType", Order = 5, IsRequired = true)]
        public ElementType TargetType
        {
            get { return this.m_TargetType; }
            set
            {
                this.m_TargetType = value;
                if (!IgnoreDiffFlag)
                {
                    // The type string for enums is the literal short type name, here
                    // "ElementType", matching the property's type rather than its name TargetType.
                    AddDiff("TargetType", "ElementType", this.m_TargetType);
                }

            }
        }
        
        /// <summary>
        /// 実行結果プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ExecuteStatus", Order = 6, IsRequired = true)]
        public ExecuteStatus ExecuteStatus
        {
            get { return this.m_ExecuteStatus; }
            set
            {
                this.m_ExecuteStatus = value;
                if (!IgnoreDiffFlag)
                {
                    // Property name and enum type name coincide here, so both arguments read
                    // "ExecuteStatus". The first is the property name and the second the type
                    // string, as in every other call.
                    AddDiff("ExecuteStatus", "ExecuteStatus", this.m_ExecuteStatus);
                }

            }
        }
        
        /// <summary>
        /// ハードウェアの状態プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "HardwareStatus", Order = 7, IsRequired = true)]
        public HardwareStatus HardwareStatus
        {
            get { return this.m_HardwareStatus; }
            set
            {
                this.m_HardwareStatus = value;
                if (!IgnoreDiffFlag)
                {
                    // As with ExecuteStatus, the property and its enum type share the name, so the
                    // same literal fills both arguments.
                    AddDiff("HardwareStatus", "HardwareStatus", this.m_HardwareStatus);
                }

            }
        }
        
        /// <summary>
        /// ステータス変化位置
        /// </summary>
        [DataMember(Name = "ChangedStatusType", Order = 8, IsRequired = true)]
        public StatusType ChangedStatusType
        {
            get { return this.m_ChangedStatusType; }
            set
            {
                this.m_ChangedStatusType = value;
                if (!IgnoreDiffFlag)
                {
                    // The property name ChangedStatusType and the type name StatusType differ, so
                    // renaming either one means updating the matching literal here by hand.
                    AddDiff("ChangedStatusType", "StatusType", this.m_ChangedStatusType);
                }

            }
        }
    }
}
