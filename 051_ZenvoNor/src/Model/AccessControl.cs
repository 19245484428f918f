/*
 * Holds one access-control filter entry as a serializable model: its identity, the Guid of its
 * ACL, a filter number and action, and match criteria for source and destination (address, port,
 * protocol name and number, service, Ethernet type), plus an established flag and a description.
 * Each property except ElementId and Identifier stores its value first. Then, unless the inherited
 * IgnoreDiffFlag is set, it passes the property name, a type name string and the stored value to
 * the inherited AddDiff. ElementId and Identifier share one field and record nothing.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// アクセス制御情報を表します。
    /// </summary>
    [DataContract]
    public class AccessControl : ModelBase
    {
        #region << field >>

        /// <summary>
        /// Backing field for both Identifier and ElementId; neither setter calls AddDiff, so a
        /// change of identity never appears among the recorded differences.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_AclId;
        /// <summary>
        /// Field initializers assign the field directly rather than through the setter, so the zero
        /// and false defaults here and below are never passed to AddDiff; only later setter calls
        /// are.
        /// </summary>
        private int m_FilterNumber = 0;
        private bool m_AclAction = false;
        /// <summary>
        /// Null until set; the setter stores and records null as given, with no check.
        /// </summary>
        private IPAddress m_SourceAddress;
        private int m_SourcePort = 0;
        private String m_SourceProtocolName;
        private int m_SourceProtocolNumber = 0;
        private String m_SourceService;
        /// <summary>
        /// Enum fields left uninitialised hold their enum's zero value until a setter runs.
        /// </summary>
        private EthernetType m_SourceEtherType;
        private IPAddress m_DestinationAddress;
        private int m_DestinationPort = 0;
        private String m_DestinationProtocolName;
        private int m_DestinationProtocolNumber = 0;
        private String m_DestinationService;
        private EthernetType m_DestinationEtherType;
        private bool m_Established = false;
        private String m_Description;

        #endregion


        #region << Properties >>

        /// <summary>
        /// 一般的なID（モデル毎の独自IDではなく共通のID）を取得・設定します。
        /// このプロパティはデータベースへの登録では使用されません。
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Reads and writes go through Identifier, so ElementId and Identifier can never
            // disagree; both are data members, so a serialized form carries the same Guid under
            // two names.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }

        /// <summary>
        /// アクセス制御ID を取得または設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// ACLのId を取得または設定します。
        /// </summary>
        [DataMember]
        public Guid AclId
        {
            get { return m_AclId; }
            set { 
                // The field is assigned before the flag is checked, so the new value is kept even
                // when recording is turned off.
                m_AclId = value; 
                // The old value is not compared, so setting the same Guid twice calls AddDiff
                // twice.
                if ( !this.IgnoreDiffFlag ) {
                    // The second argument names the property's type; framework types are written
                    // fully qualified, as here.
                    this.AddDiff("AclId", "System.Guid", m_AclId);
                }
            }
        }

        /// <summary>
        /// フィルター番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int FilterNumber
        {
            get { return m_FilterNumber; }
            set { 
                m_FilterNumber = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Example: setting FilterNumber to 10 with IgnoreDiffFlag false calls
                    // AddDiff("FilterNumber", "System.Int32", 10); with the flag true only
                    // m_FilterNumber becomes 10.
                    this.AddDiff("FilterNumber", "System.Int32", m_FilterNumber);
                }
            }
        }

        /// <summary>
        /// アクセスルールを取得または設定します。
        /// </summary>
        [DataMember]
        public bool AclAction
        {
            get { return m_AclAction; }
            set { 
                m_AclAction = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Both true and false are recorded the same way; nothing here gives either
                    // value a special meaning.
                    this.AddDiff("AclAction", "System.Boolean", m_AclAction);
                }
            }
        }

        /// <summary>
        /// 送信元IPアドレスを取得または設定します。
        /// </summary>
        [DataMember]
        public IPAddress SourceAddress
        {
            get { return m_SourceAddress; }
            set { 
                m_SourceAddress = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // No check of address family or null; whatever IPAddress is given is stored
                    // and passed on.
                    this.AddDiff("SourceAddress", "System.Net.IPAddress", m_SourceAddress);
                }
            }
        }

        /// <summary>
        /// 送信元ポート番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int SourcePort
        {
            get { return m_SourcePort; }
            set { 
                m_SourcePort = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // No range check: negative ports or ports above 65535 are stored and recorded
                    // as given.
                    this.AddDiff("SourcePort", "System.Int32", m_SourcePort);
                }
            }
        }

        /// <summary>
        /// 送信元プロトコル名を取得または設定します。
        /// </summary>
        [DataMember]
        public String SourceProtocolName
        {
            get { return m_SourceProtocolName; }
            set { 
                m_SourceProtocolName = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Null and empty names are accepted and recorded without any check.
                    this.AddDiff("SourceProtocolName", "System.String", m_SourceProtocolName);
                }
            }
        }

        /// <summary>
        /// 送信元プロトコル番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int SourceProtocolNumber
        {
            get { return m_SourceProtocolNumber; }
            set {
                m_SourceProtocolNumber = value; 
                if (!this.IgnoreDiffFlag) {
                    // The number is kept in its own field; nothing here keeps it consistent with
                    // SourceProtocolName, so callers must set both.
                    this.AddDiff("SourceProtocolNumber", "System.Int32", m_SourceProtocolNumber);
                }
            }
        }

        /// <summary>
        /// 送信元サービス名を取得または設定します。
        /// </summary>
        [DataMember]
        public String SourceService
        {
            get { return m_SourceService; }
            set { 
                m_SourceService = value; 
                if ( !this.IgnoreDiffFlag ) {
                    this.AddDiff("SourceService", "System.String", m_SourceService);
                }
            }
        }

        /// <summary>
        /// 送信元イーサネットタイプを取得または設定します。
        /// </summary>
        [DataMember]
        public EthernetType SourceEtherType
        {
            get { return m_SourceEtherType; }
            set { 
                m_SourceEtherType = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Enum types are named by a bare string literal without namespace, so renaming
                    // the EthernetType enum does not update this argument.
                    this.AddDiff("SourceEtherType", "EthernetType", m_SourceEtherType);
                }
            }
        }

        /// <summary>
        /// 送信先IPアドレスを取得または設定します。
        /// </summary>
        [DataMember]
        public IPAddress DestinationAddress
        {
            get { return m_DestinationAddress; }
            set { 
                m_DestinationAddress = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // The destination properties mirror the source ones field by field, with the
                    // same store-then-record steps.
                    this.AddDiff("DestinationAddress", "System.Net.IPAddress", m_DestinationAddress);
                }
            }
        }

        /// <summary>
        /// 送信先ポート番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int DestinationPort
        {
            get { return m_DestinationPort; }
            set { 
                m_DestinationPort = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Same rules as SourcePort: any int is accepted and recorded.
                    this.AddDiff("DestinationPort", "System.Int32", m_DestinationPort);
                }
            }
        }

        /// <summary>
        /// 送信先プロトコル名を取得または設定します。
        /// </summary>
        [DataMember]
        public String DestinationProtocolName
        {
            get { return m_DestinationProtocolName; }
            set {
                m_DestinationProtocolName = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Like the source pair, this name is independent of DestinationProtocolNumber.
                    this.AddDiff("DestinationProtocolName", "System.String", m_DestinationProtocolName);
                }
            }
        }

        /// <summary>
        /// 送信先プロトコル番号を取得または設定します。
        /// </summary>
        [DataMember]
        public int DestinationProtocolNumber
        {
            get { return m_DestinationProtocolNumber; }
            set { 
                m_DestinationProtocolNumber = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Zero is the default and is also recorded when set explicitly through this
                    // setter.
                    this.AddDiff("DestinationProtocolNumber", "System.Int32", m_DestinationProtocolNumber);
                }
            }
        }

        /// <summary>
        /// 送信先サービス名を取得または設定します。
        /// </summary>
        [DataMember]
        public String DestinationService
        {
            get { return m_DestinationService; }
            set { 
                m_DestinationService = value; 
                if ( !this.IgnoreDiffFlag ) {
                    this.AddDiff("DestinationService", "System.String", m_DestinationService);
                }
            }
        }

        /// <summary>
        /// 送信先イーサネットタイプを取得または設定します。
        /// </summary>
        [DataMember]
        public EthernetType DestinationEtherType
        {
            get { return m_DestinationEtherType; }
            set { 
                m_DestinationEtherType = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Same bare enum name as SourceEtherType; both strings must be kept in step
                    // with the enum's name.
                    this.AddDiff("DestinationEtherType", "EthernetType", m_DestinationEtherType);
                }
            }
        }

        /// <summary>
        /// ESTABLISHEを取得または設定します。
        /// </summary>
        [DataMember]
        public bool Established
        {
            get { return m_Established; }
            set {
                m_Established = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // Recorded like the other flags; nothing here ties it to the protocol or port
                    // fields.
                    this.AddDiff("Established", "System.Boolean", m_Established);
                }
            }
        }

        /// <summary>
        /// 説明を取得または設定します。
        /// </summary>
        [DataMember]
        public String Description
        {
            get { return m_Description; }
            set { 
                m_Description = value; 
                if ( !this.IgnoreDiffFlag ) {
                    // A property added to this class is only recorded if its setter makes a
                    // matching AddDiff call with its own name and type string.
                    this.AddDiff("Description", "System.String", m_Description);
                }
            }
        }
        #endregion
    }
}
