/*
 * Holds one management log history entry as a data contract: when it was entered, its level, event
 * numbering, the target system and its information, job numbering, role key, login account,
 * message and target IP address. ElementId reads and writes Identifier, so the base class's
 * element identity and this record's number are one value, and both appear in the serialized
 * contract. Every other setter first stores the value and then, unless IgnoreDiffFlag is set,
 * passes AddDiff the property name, a type name string and the stored value; the identifier alone
 * is set without that call.
 */
namespace ZenvoNor.Model {
    using System;

    using System.Net;

    using System.Runtime.Serialization;

    /// <summary>
    /// 管理ログ履歴情報のクラス
    /// </summary>
    [DataContract]
    public class ManagementLogHistory : ModelBase {
        /// <summary>
        /// Backing field shared by Identifier and the ElementId override; it has no diff entry of
        /// its own.
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// 管理ログ履歴情報NOへのアクセサ
        /// </summary>
        [DataMember]
        override public Guid ElementId {
            // Forwards through Identifier rather than the field, so any change to Identifier's
            // accessors also applies here.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        /// <summary>
        /// 管理ログ履歴情報NO へのアクセサ
        /// </summary>
        [DataMember]
        public Guid Identifier {
            get { return this.m_Identifier; } 
            // Sets the field only: no AddDiff call is made, so a change of identifier is never
            // passed on as a difference, whatever IgnoreDiffFlag holds.
            set { this.m_Identifier = value; }
        }

        private DateTime m_EntryDate;
        /// <summary>
        /// 端末日時へのアクセサ
        /// </summary>
        [DataMember]
        public DateTime EntryDate {
            get { return this.m_EntryDate; } 
            set { 
                // The field is assigned before the diff check, so the value reaches the object
                // even when IgnoreDiffFlag suppresses recording.
                this.m_EntryDate = value;
                // AddDiff receives the stored field rather than value; since it was just assigned
                // they are equal, so setting EntryDate to a given moment passes that moment with
                // the type name System.DateTime.
                if (!this.IgnoreDiffFlag) this.AddDiff("EntryDate", "System.DateTime" , this.m_EntryDate);
            }
        }

        private string m_LogLevel;

        /// <summary>
        /// ログレベルへのアクセサ
        /// </summary>
        [DataMember]
        public string LogLevel {
            get { return this.m_LogLevel; } 
            set { 
                this.m_LogLevel = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("LogLevel", "System.String" , this.m_LogLevel);
            }
        }

        private string m_EventIndividualNumber;

        /// <summary>
        /// イベント個別番号へのアクセサ
        /// </summary>
        [DataMember]
        public string EventIndividualNumber {
            get { return this.m_EventIndividualNumber; } 
            set { 
                this.m_EventIndividualNumber = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("EventIndividualNumber", "System.String" , this.m_EventIndividualNumber);
            }
        }

        private EventHistoryNumberType m_EventType;

        /// <summary>
        /// イベント表示番号種別へのアクセサ
        /// </summary>
        [DataMember]
        public EventHistoryNumberType EventType {
            get { return this.m_EventType; } 
            set { 
                this.m_EventType = value;
                // The type name passed here is the bare enum name EventHistoryNumberType, without
                // a namespace, unlike the System-qualified names used for built-in types.
                if (!this.IgnoreDiffFlag) this.AddDiff("EventType", "EventHistoryNumberType" , this.m_EventType);
            }
        }

        private int m_EventIndex;

        /// <summary>
        /// イベント表示番号へのアクセサ
        /// </summary>
        [DataMember]
        public int EventIndex {
            get { return this.m_EventIndex; } 
            set { 
                this.m_EventIndex = value;
                // Event index and reference number are plain integers; no range is checked, so
                // zero or negative values are stored and passed to AddDiff as given.
                if (!this.IgnoreDiffFlag) this.AddDiff("EventIndex", "System.Int32" , this.m_EventIndex);
            }
        }

        private int m_EventReferenceNumber;

        /// <summary>
        /// イベント参照情報番号へのアクセサ
        /// </summary>
        [DataMember]
        public int EventReferenceNumber {
            get { return this.m_EventReferenceNumber; } 
            set { 
                this.m_EventReferenceNumber = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("EventReferenceNumber", "System.Int32" , this.m_EventReferenceNumber);
            }
        }

        private Guid m_TargetId;

        /// <summary>
        /// 対象システムID（対象）へのアクセサ
        /// </summary>
        [DataMember]
        public Guid TargetId {
            get { return this.m_TargetId; } 
            set { 
                this.m_TargetId = value;
                // TargetId is an ordinary diff-tracked property, separate from the ElementId and
                // Identifier pair that numbers this log record.
                if (!this.IgnoreDiffFlag) this.AddDiff("TargetId", "System.Guid" , this.m_TargetId);
            }
        }

        private string m_TargetInformation;

        /// <summary>
        /// 対象情報へのアクセサ
        /// </summary>
        [DataMember]
        public string TargetInformation {
            get { return this.m_TargetInformation; } 
            set { 
                this.m_TargetInformation = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("TargetInformation", "System.String" , this.m_TargetInformation);
            }
        }

        private Guid m_Uuid;

        /// <summary>
        /// システムIDへのアクセサ
        /// </summary>
        [DataMember]
        public Guid Uuid {
            get { return this.m_Uuid; } 
            set { 
                this.m_Uuid = value;
                // Uuid and TargetId both hold Guids, and each is reported under its own property
                // name, so the two stay distinguishable in the diff.
                if (!this.IgnoreDiffFlag) this.AddDiff("Uuid", "System.Guid" , this.m_Uuid);
            }
        }

        private string m_JobNumber;

        /// <summary>
        /// ジョブ番号へのアクセサ
        /// </summary>
        [DataMember]
        public string JobNumber {
            get { return this.m_JobNumber; } 
            set { 
                this.m_JobNumber = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("JobNumber", "System.String" , this.m_JobNumber);
            }
        }

        private int m_JobIndexNumber;

        /// <summary>
        /// ジョブインデックスへのアクセサ
        /// </summary>
        [DataMember]
        public int JobIndexNumber {
            get { return this.m_JobIndexNumber; } 
            set { 
                this.m_JobIndexNumber = value;
                // Job index and sub-index are set independently; nothing ties them to JobNumber or
                // checks their order.
                if (!this.IgnoreDiffFlag) this.AddDiff("JobIndexNumber", "System.Int32" , this.m_JobIndexNumber);
            }
        }

        private int m_JobSubIndexNumber;

        /// <summary>
        /// ジョブサブインデックスへのアクセサ
        /// </summary>
        [DataMember]
        public int JobSubIndexNumber {
            get { return this.m_JobSubIndexNumber; } 
            set { 
                this.m_JobSubIndexNumber = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("JobSubIndexNumber", "System.Int32" , this.m_JobSubIndexNumber);
            }
        }

        private string m_RoleKey;

        /// <summary>
        /// オペレーショングループキーへのアクセサ
        /// </summary>
        [DataMember]
        public string RoleKey {
            get { return this.m_RoleKey; } 
            set { 
                this.m_RoleKey = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("RoleKey", "System.String" , this.m_RoleKey);
            }
        }

        private string m_CertificationNumber;

        /// <summary>
        /// ログインユーザアカウントへのアクセサ
        /// </summary>
        [DataMember]
        public string CertificationNumber {
            get { return this.m_CertificationNumber; } 
            set { 
                this.m_CertificationNumber = value;
                // Null strings are accepted here and in the other string setters, and the null is
                // passed on to AddDiff unchanged.
                if (!this.IgnoreDiffFlag) this.AddDiff("CertificationNumber", "System.String" , this.m_CertificationNumber);
            }
        }

        private string m_Message;

        /// <summary>
        /// メッセージへのアクセサ
        /// </summary>
        [DataMember]
        public string Message {
            get { return this.m_Message; } 
            set { 
                this.m_Message = value;
                if (!this.IgnoreDiffFlag) this.AddDiff("Message", "System.String" , this.m_Message);
            }
        }

        private IPAddress m_TargetIPAddress;

        /// <summary>
        /// 対象IPアドレスへのアクセサ
        /// </summary>
        [DataMember]
        public IPAddress TargetIPAddress {
            get { return this.m_TargetIPAddress; } 
            set { 
                this.m_TargetIPAddress = value;
                // IPAddress is a class, so the field and the value handed to AddDiff are the same
                // object; it may be null.
                if (!this.IgnoreDiffFlag) this.AddDiff("TargetIPAddress", "System.Net.IPAddress" , this.m_TargetIPAddress);
            }
        }
    }

    /// <summary>
    /// 管理ログ履歴情報のコレクションのクラス
    /// </summary>
    [CollectionDataContract]
    public class ManagementLogHistoryCollection : ModelCollection<ManagementLogHistory> {
    }
}
