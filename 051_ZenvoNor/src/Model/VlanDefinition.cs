/*
 * Describes a VLAN definition attached to a network as a data contract: identifier, network Guid,
 * name, VLAN type, private VLAN type, primary and secondary IDs, port group type, switch name and
 * switch type, plus low and high VLAN ID members marked Obsolete. Most setters assign the field
 * and, unless IgnoreDiffFlag is true, pass the property name, a type string and the value to
 * AddDiff. The setters of Identifier, VlanLowId and VlanHighId only store values, so changes to
 * them, and to ElementId through Identifier, never reach AddDiff.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// VLAN定義を表すクラスです。
    /// </summary>
    [DataContract(Name = "VlanDefinition", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class VlanDefinition : ModelBase
    {
        /// <summary>
        /// ネットワークのIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// ネットワークのIDフィールド
        /// </summary>
        private Guid m_NetworkId;

        /// <summary>
        /// VLAN定義名称フィールド
        /// </summary>
        private string m_Name;

        /// <summary>
        /// VLAN種別フィールド
        /// </summary>
        /// <remarks>
        /// スイッチ装置のリソースが登録されている場合、比較対象に含める
        /// </remarks>
        private VlanType m_Type;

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
        /// ポートグループの種別フィールド
        /// </summary>
        private NetworkType m_PortGroupType;

        /// <summary>
        /// スイッチ名称フィールド
        /// </summary>
        private string m_SwitchName;

        /// <summary>
        /// ネットワークデバイスの種別フィールド
        /// </summary>
        /// <remarks>備考
        /// このプロパティは、taltanor 2.1で新規に追加されました。仕様の詳細はssc2.1プロダクトノートの
        /// 「2.3 ネットワークデバイス設定の詳細」を参照してください。</remarks>
        private NetworkDeviceType m_SwitchType;

        /// <summary>
        /// VLAN下限IDフィールド
        /// </summary>
        private int m_VlanLowId;

        /// <summary>
        /// VLAN上限IDフィールド
        /// </summary>
        private int m_VlanHighId;

        /// <summary>
        /// ネットワークのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // Forwarding to Identifier keeps one Guid behind both ElementId and the contract's
            // Identifier member.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// ネットワークのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            // ElementId and Identifier both use Order = 0, so DataContractSerializer orders them
            // alphabetically and writes the same Guid twice, ElementId first.
            get { return this.m_Identifier; }
            set
            {
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// ネットワークのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "NetworkId", Order = 1, IsRequired = true)]
        public Guid NetworkId
        {
            get { return this.m_NetworkId; }
            set
            {
                this.m_NetworkId = value;
                if (!IgnoreDiffFlag)
                {
                    // NetworkId is separate from Identifier and is stored as any Guid, including
                    // Guid.Empty; no lookup of the network happens here.
                    AddDiff("NetworkId", typeof(Guid).FullName, this.m_NetworkId);
                }

            }
        }
        
        /// <summary>
        /// VLAN定義名称プロパティを取得、または設定します。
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
                    // The field is set first and AddDiff called second; when IgnoreDiffFlag is
                    // true, only the second step is skipped.
                    AddDiff("Name", typeof(String).FullName, this.m_Name);
                }

            }
        }
        
        /// <summary>
        /// VLAN種別プロパティを取得、または設定します。
        /// </summary>
        /// <remarks>
        /// スイッチ装置のリソースが登録されている場合、比較対象に含める
        /// </remarks>
        [DataMember(Name = "Type", Order = 3, IsRequired = true)]
        public VlanType Type
        {
            get { return this.m_Type; }
            set
            {
                this.m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    // The type string is the short literal "VlanType", matching the enum type name
                    // rather than the property name Type.
                    AddDiff("Type", "VlanType", this.m_Type);
                }

            }
        }
        
        /// <summary>
        /// プライベートVLAN種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PrivateType", Order = 4, IsRequired = true)]
        public PrivateVlanType PrivateType
        {
            get { return this.m_PrivateType; }
            set
            {
                this.m_PrivateType = value;
                if (!IgnoreDiffFlag)
                {
                    // Same pattern as PrivateVlan.PrivateType: the literal "PrivateVlanType" with
                    // the enum value.
                    AddDiff("PrivateType", "PrivateVlanType", this.m_PrivateType);
                }

            }
        }
        
        /// <summary>
        /// プライマリネットワーク識別子プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PrimaryId", Order = 5, IsRequired = true)]
        public int PrimaryId
        {
            get { return this.m_PrimaryId; }
            set
            {
                this.m_PrimaryId = value;
                if (!IgnoreDiffFlag)
                {
                    // No range check: any int is stored and passed to AddDiff with type string
                    // "System.Int32".
                    AddDiff("PrimaryId", typeof(Int32).FullName, this.m_PrimaryId);
                }

            }
        }
        
        /// <summary>
        /// セカンダリネットワーク識別子プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "SecondaryId", Order = 6, IsRequired = true)]
        public int SecondaryId
        {
            get { return this.m_SecondaryId; }
            set
            {
                this.m_SecondaryId = value;
                if (!IgnoreDiffFlag)
                {
                    // SecondaryId is set independently of PrimaryId; no ordering or pairing
                    // between them is enforced.
                    AddDiff("SecondaryId", typeof(Int32).FullName, this.m_SecondaryId);
                }

            }
        }
        
        /// <summary>
        /// ポートグループの種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PortGroupType", Order = 7, IsRequired = true)]
        public NetworkType PortGroupType
        {
            get { return this.m_PortGroupType; }
            set
            {
                this.m_PortGroupType = value;
                if (!IgnoreDiffFlag)
                {
                    // PortGroupType is typed NetworkType, so the literal passed is "NetworkType".
                    // Changing the property's type means updating this string by hand.
                    AddDiff("PortGroupType", "NetworkType", this.m_PortGroupType);
                }

            }
        }
        
        /// <summary>
        /// スイッチ名称プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "SwitchName", Order = 8, IsRequired = false)]
        public string SwitchName
        {
            get { return this.m_SwitchName; }
            set
            {
                this.m_SwitchName = value;
                if (!IgnoreDiffFlag)
                {
                    // SwitchName is IsRequired = false. A missing element leaves it null, and a
                    // null set is passed on unchanged.
                    AddDiff("SwitchName", typeof(String).FullName, this.m_SwitchName);
                }

            }
        }
        
        /// <summary>
        /// ネットワークデバイスの種別プロパティを取得、または設定します。
        /// </summary>
        /// <remarks>
        /// 備考
        /// このプロパティは、taltanor 2.1で新規に追加されました。仕様の詳細はssc2.1プロダクトノートの
        /// 「2.3 ネットワークデバイス設定の詳細」を参照してください。
        /// </remarks>
        [DataMember(Name = "SwitchType", Order = 9, IsRequired = false)]
        public NetworkDeviceType SwitchType
        {
            get { return this.m_SwitchType; }
            set
            {
                this.m_SwitchType = value;
                if (!IgnoreDiffFlag)
                {
                    // SwitchType is also optional in the contract. When absent on input, the field
                    // keeps the enum's default value, numerically 0.
                    AddDiff("SwitchType", "NetworkDeviceType", this.m_SwitchType);
                }

            }
        }
        
        /// <summary>
        /// VLAN下限IDプロパティを取得、または設定します。
        /// </summary>
        [Obsolete("このメンバはSSC3.0で廃止します。")]
        [DataMember(Name = "VlanLowId", Order = 10, IsRequired = true)]
        public int VlanLowId
        {
            get { return this.m_VlanLowId; }
            // Unlike the tracked setters above, this one only stores the value, so VlanLowId never
            // reaches AddDiff whatever IgnoreDiffFlag is. The member is still IsRequired on
            // deserialization.
            set { this.m_VlanLowId = value; }
        }
        
        /// <summary>
        /// VLAN上限IDプロパティを取得、または設定します。
        /// </summary>
        [Obsolete("このメンバはSSC3.0で廃止します。")]
        [DataMember(Name = "VlanHighId", Order = 11, IsRequired = true)]
        public int VlanHighId
        {
            get { return this.m_VlanHighId; }
            // As with VlanLowId, the value is stored without AddDiff. Obsolete only raises
            // compiler warnings where the property is used; serialization still reads and writes
            // it.
            set { this.m_VlanHighId = value; }
        }
    }
}
