/*
 * Describes a network as a data contract: identifier, name, a direct flag, optional description
 * and tenant ID, a resource pool type and a network virtualization type. Each non-identifier
 * setter assigns its backing field and, when IgnoreDiffFlag is false, calls AddDiff with the
 * property name, a type-name string and the new value. ElementId is an alias for Identifier, and
 * the identifier path stores the Guid without calling AddDiff.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// ネットワークを表すクラスです。
    /// </summary>
    [DataContract(Name = "Network", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class Network : ModelBase
    {
        /// <summary>
        /// ネットワークのIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// ネットワークの名称フィールド
        /// </summary>
        private string m_Name;

        /// <summary>
        /// ダイレクトフラグフィールド
        /// </summary>
        private bool m_DirectFlag;

        /// <summary>
        /// ネットワークの記述フィールド
        /// </summary>
        private string m_Description;

        /// <summary>
        /// リソースプールのリソースタイプフィールド
        /// </summary>
        private ResourcePoolType m_ResourcePoolType;

        /// <summary>
        /// テナントIDフィールド
        /// </summary>
        private string m_TenantId;

        /// <summary>
        /// ネットワーク仮想化の種別フィールド
        /// </summary>
        private NetworkVirtualizationType m_NetworkVirtualizationType;

        /// <summary>
        /// ネットワークのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // Reads and writes go through Identifier, so ElementId never holds a value of its own.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// ネットワークのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            // With ElementId and Identifier both at Order = 0, DataContractSerializer falls back
            // to alphabetical order, writing ElementId first. The same Guid is therefore
            // serialized under both names.
            get { return this.m_Identifier; }
            set
            {
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// ネットワークの名称プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Name", Order = 1, IsRequired = true)]
        public string Name
        {
            get { return this.m_Name; }
            set
            {
                this.m_Name = value;
                // Skipping AddDiff does not skip the assignment above it; the name changes either
                // way.
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", typeof(String).FullName, this.m_Name);
                }

            }
        }
        
        /// <summary>
        /// ダイレクトフラグプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "DirectFlag", Order = 2, IsRequired = true)]
        public bool DirectFlag
        {
            get { return this.m_DirectFlag; }
            set
            {
                this.m_DirectFlag = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(Boolean).FullName gives "System.Boolean" as the type string for this
                    // flag.
                    AddDiff("DirectFlag", typeof(Boolean).FullName, this.m_DirectFlag);
                }

            }
        }
        
        /// <summary>
        /// ネットワークの記述プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Description", Order = 3, IsRequired = false)]
        public string Description
        {
            get { return this.m_Description; }
            set
            {
                this.m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    // Description is IsRequired = false, so input without it deserializes and
                    // leaves the field null. A null set here is passed to AddDiff as null.
                    AddDiff("Description", typeof(String).FullName, this.m_Description);
                }

            }
        }
        
        /// <summary>
        /// リソースプールのリソースタイププロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ResourcePoolType", Order = 4, IsRequired = true)]
        public ResourcePoolType ResourcePoolType
        {
            get { return this.m_ResourcePoolType; }
            set
            {
                this.m_ResourcePoolType = value;
                if (!IgnoreDiffFlag)
                {
                    // Enum-typed properties pass their short type name as a literal,
                    // "ResourcePoolType", not a namespace-qualified FullName.
                    AddDiff("ResourcePoolType", "ResourcePoolType", this.m_ResourcePoolType);
                }

            }
        }
        
        /// <summary>
        /// テナントIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "TenantId", Order = 5, IsRequired = false)]
        public string TenantId
        {
            get { return this.m_TenantId; }
            set
            {
                this.m_TenantId = value;
                if (!IgnoreDiffFlag)
                {
                    // TenantId is a free string with no format or non-empty check here, and it may
                    // be absent from serialized data since IsRequired is false.
                    AddDiff("TenantId", typeof(String).FullName, this.m_TenantId);
                }

            }
        }
        
        /// <summary>
        /// ネットワーク仮想化の種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "NetworkVirtualizationType", Order = 6, IsRequired = true)]
        public NetworkVirtualizationType NetworkVirtualizationType
        {
            get { return this.m_NetworkVirtualizationType; }
            set
            {
                this.m_NetworkVirtualizationType = value;
                if (!IgnoreDiffFlag)
                {
                    // Same short-name rule as ResourcePoolType: the type string is the literal
                    // "NetworkVirtualizationType".
                    AddDiff("NetworkVirtualizationType", "NetworkVirtualizationType", this.m_NetworkVirtualizationType);
                }

            }
        }
    }
}
