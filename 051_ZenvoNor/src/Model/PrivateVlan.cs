/*
 * Describes a private VLAN on a network device as a data contract: identifier, owning device Guid,
 * name, private VLAN type, and primary and secondary network identifiers held as ints.
 * Change-tracked setters assign the field, then call AddDiff with the property name, a type string
 * and the value unless IgnoreDiffFlag is true. ElementId forwards to Identifier, whose setter
 * records no diff.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// プライベートVLANを表すクラスです。
    /// </summary>
    [DataContract(Name = "PrivateVlan", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class PrivateVlan : ModelBase
    {
        /// <summary>
        /// プライベートVLANのIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// ネットワークデバイスのIDフィールド
        /// </summary>
        private Guid m_NetworkDeviceId;

        /// <summary>
        /// プライベートVLAN名称フィールド
        /// </summary>
        private string m_Name;

        /// <summary>
        /// プライベートVLAN種別フィールド
        /// </summary>
        private PrivateVlanType m_PrivateType;

        /// <summary>
        /// プライマリネットワーク識別子フィールド
        /// </summary>
        private int m_PrimaryId;

        /// <summary>
        /// セカンダリネットワーク識別子フィールド
        /// </summary>
        private int m_SecondaryId;

        /// <summary>
        /// プライベートVLANのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // Both getter and setter delegate to Identifier, keeping one backing field for both
            // names.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// プライベートVLANのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            get { return this.m_Identifier; }
            set
            {
                // Only the field assignment runs; the identifier is not passed to AddDiff.
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// ネットワークデバイスのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "NetworkDeviceId", Order = 1, IsRequired = true)]
        public Guid NetworkDeviceId
        {
            get { return this.m_NetworkDeviceId; }
            set
            {
                this.m_NetworkDeviceId = value;
                // IgnoreDiffFlag is read on every set, so toggling it around a batch of
                // assignments controls which of them reach AddDiff.
                if (!IgnoreDiffFlag)
                {
                    AddDiff("NetworkDeviceId", typeof(Guid).FullName, this.m_NetworkDeviceId);
                }

            }
        }
        
        /// <summary>
        /// プライベートVLAN名称プロパティを取得、または設定します。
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
        /// プライベートVLAN種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PrivateType", Order = 3, IsRequired = true)]
        public PrivateVlanType PrivateType
        {
            get { return this.m_PrivateType; }
            set
            {
                this.m_PrivateType = value;
                if (!IgnoreDiffFlag)
                {
                    // PrivateType is typed PrivateVlanType, so the literal passed is the type
                    // name, not the property name.
                    AddDiff("PrivateType", "PrivateVlanType", this.m_PrivateType);
                }

            }
        }
        
        /// <summary>
        /// プライマリネットワーク識別子プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PrimaryId", Order = 4, IsRequired = true)]
        public int PrimaryId
        {
            get { return this.m_PrimaryId; }
            set
            {
                this.m_PrimaryId = value;
                if (!IgnoreDiffFlag)
                {
                    // PrimaryId and SecondaryId are plain ints with no range check. Any value,
                    // including 0 or a negative, is stored and passed to AddDiff with the type
                    // string "System.Int32".
                    AddDiff("PrimaryId", typeof(Int32).FullName, this.m_PrimaryId);
                }

            }
        }
        
        /// <summary>
        /// セカンダリネットワーク識別子プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "SecondaryId", Order = 5, IsRequired = true)]
        public int SecondaryId
        {
            get { return this.m_SecondaryId; }
            set
            {
                this.m_SecondaryId = value;
                if (!IgnoreDiffFlag)
                {
                    // No relation between PrimaryId and SecondaryId is enforced; each setter
                    // handles only its own field.
                    AddDiff("SecondaryId", typeof(Int32).FullName, this.m_SecondaryId);
                }

            }
        }
    }
}
