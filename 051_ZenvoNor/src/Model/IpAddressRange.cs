/*
 * Holds one IP address range of a pool as a data contract: an identifier, the owning pool's Guid,
 * a name, start and end addresses, a range type and an optional public start and end pair. Each
 * property except the identifiers stores its value in a backing field. Then, unless IgnoreDiffFlag
 * is set, it hands the property name, a type-name string and the stored value to AddDiff from
 * ModelBase. ElementId and Identifier share one field, so callers see the same Guid through either
 * name. Start and end are not compared and address families are not checked; any IPAddress, null
 * included, is stored as given.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Net;
    using System.Runtime.Serialization;

    /// <summary>
    /// IPアドレスレンジを表すクラスです。
    /// </summary>
    [DataContract(Name = "IpAddressRange", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class IpAddressRange : ModelBase
    {
        /// <summary>
        /// IPアドレスレンジのIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// IPアドレスプールのIDフィールド
        /// </summary>
        private Guid m_IpAddressPoolId;

        /// <summary>
        /// IPアドレスレンジ名称フィールド
        /// </summary>
        private string m_Name;

        /// <summary>
        /// 開始IPアドレスフィールド
        /// </summary>
        private IPAddress m_StartAddress;

        /// <summary>
        /// 終了IPアドレスフィールド
        /// </summary>
        private IPAddress m_EndAddress;

        /// <summary>
        /// IPアドレスレンジ種別フィールド
        /// </summary>
        private IpAddressRangeType m_Type;

        /// <summary>
        /// 公開用開始IPアドレスフィールド
        /// </summary>
        private IPAddress m_PublicStartAddress;

        /// <summary>
        /// 公開用終了IPアドレスフィールド
        /// </summary>
        private IPAddress m_PublicEndAddress;

        /// <summary>
        /// IPアドレスレンジのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId forwards to Identifier rather than to a field of its own, so setting
            // either name changes the same Guid, and neither path calls AddDiff.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// IPアドレスレンジのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            // ElementId and Identifier both use Order = 0, so DataContractSerializer orders them
            // alphabetically and writes the Guid twice, ElementId first. On reading, the later
            // Identifier element overwrites what ElementId set.
            get { return this.m_Identifier; }
            set
            {
                // The identifier setter only stores the value and never calls AddDiff, unlike the
                // other setters in this class.
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// IPアドレスプールのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "IpAddressPoolId", Order = 1, IsRequired = true)]
        public Guid IpAddressPoolId
        {
            get { return this.m_IpAddressPoolId; }
            set
            {
                this.m_IpAddressPoolId = value;
                // The field is written before this check, so the value is kept even when
                // IgnoreDiffFlag is true; only the AddDiff call is skipped.
                if (!IgnoreDiffFlag)
                {
                    // For Guid properties the type string comes from typeof(Guid).FullName, which
                    // is "System.Guid".
                    AddDiff("IpAddressPoolId", typeof(Guid).FullName, this.m_IpAddressPoolId);
                }

            }
        }
        
        /// <summary>
        /// IPアドレスレンジ名称プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Name", Order = 2, IsRequired = true)]
        public string Name
        {
            get { return this.m_Name; }
            set
            {
                this.m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", typeof(String).FullName, this.m_Name);
                }

            }
        }
        
        /// <summary>
        /// 開始IPアドレスプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "StartAddress", Order = 3, IsRequired = true)]
        public IPAddress StartAddress
        {
            get { return this.m_StartAddress; }
            set
            {
                this.m_StartAddress = value;
                if (!IgnoreDiffFlag)
                {
                    // A null address is stored and passed to AddDiff unchanged; no parsing or
                    // validation happens in this setter.
                    AddDiff("StartAddress", typeof(IPAddress).FullName, this.m_StartAddress);
                }

            }
        }
        
        /// <summary>
        /// 終了IPアドレスプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "EndAddress", Order = 4, IsRequired = true)]
        public IPAddress EndAddress
        {
            get { return this.m_EndAddress; }
            set
            {
                this.m_EndAddress = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("EndAddress", typeof(IPAddress).FullName, this.m_EndAddress);
                }

            }
        }
        
        /// <summary>
        /// IPアドレスレンジ種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Type", Order = 5, IsRequired = true)]
        public IpAddressRangeType Type
        {
            get { return this.m_Type; }
            set
            {
                this.m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    // Enum properties pass the bare type name "IpAddressRangeType" as a literal,
                    // not a FullName. Their type string therefore has no namespace prefix, unlike
                    // the Guid, String and IPAddress properties.
                    AddDiff("Type", "IpAddressRangeType", this.m_Type);
                }

            }
        }
        
        /// <summary>
        /// 公開用開始IPアドレスプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PublicStartAddress", Order = 6, IsRequired = false)]
        public IPAddress PublicStartAddress
        {
            get { return this.m_PublicStartAddress; }
            set
            {
                this.m_PublicStartAddress = value;
                if (!IgnoreDiffFlag)
                {
                    // PublicStartAddress and PublicEndAddress are IsRequired = false, so data
                    // without them still deserializes and leaves the fields null. StartAddress and
                    // EndAddress must be present.
                    AddDiff("PublicStartAddress", typeof(IPAddress).FullName, this.m_PublicStartAddress);
                }

            }
        }
        
        /// <summary>
        /// 公開用終了IPアドレスプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PublicEndAddress", Order = 7, IsRequired = false)]
        public IPAddress PublicEndAddress
        {
            get { return this.m_PublicEndAddress; }
            set
            {
                this.m_PublicEndAddress = value;
                if (!IgnoreDiffFlag)
                {
                    // Start and end are set by separate calls, so assigning both public addresses
                    // makes two AddDiff calls, one per property.
                    AddDiff("PublicEndAddress", typeof(IPAddress).FullName, this.m_PublicEndAddress);
                }

            }
        }
    }
}
