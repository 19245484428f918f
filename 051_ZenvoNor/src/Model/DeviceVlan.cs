/*
 * Models a VLAN on a device as a serializable data contract, with its VLAN number, type, IP
 * address and net mask, a status pair, a protect flag, a secondary number, a port group type and
 * an external identifier. Name through ExternalId store the value and then pass the property name,
 * a type label and the value to the inherited AddDiff unless IgnoreDiffFlag is set. The three
 * obsolete integer members and the Identifier/ElementId pair are plain fields with no reporting.
 */
using System;
using System.Runtime.Serialization;
using System.Net;

namespace ZenvoNor.Model
{
    [DataContract]
    public class DeviceVlan : ModelBase
    {
        private int m_PrimaryId;
        private int m_VlanLowId;
        private int m_VlanHighId;
        private Guid m_Identifier;
        private string m_Name;
        private int m_VlanId;
        private VlanType m_Type;
        private IPAddress m_IpAddress;
        private IPAddress m_NetMask;
        private string m_Description;
        private bool m_ProtectFlag;
        private ManagedStatus m_ManagedStatus;
        private ManagedSubStatus m_ManagedSubStatus;
        private int m_SecondaryId;
        private NetworkType m_PortGroupType;
        private string m_ExternalId;

        /// <summary>
        /// These three members carry ObsoleteAttribute, so any code that reads or writes them gets
        /// a compiler warning. They remain data members and still serialize, and their setters do
        /// not call AddDiff.
        /// </summary>
        [Obsolete("このメンバはSSC3.0で廃止します。")]
        [DataMember]
        public int PrimaryId
        {
            get { return m_PrimaryId; }
            set { m_PrimaryId = value; }
        }
        [Obsolete("このメンバはSSC3.0で廃止します。")]
        [DataMember]
        public int VlanLowId
        {
            get { return m_VlanLowId; }
            set { m_VlanLowId = value; }
        }
        [Obsolete("このメンバはSSC3.0で廃止します。")]
        [DataMember]
        public int VlanHighId
        {
            get { return m_VlanHighId; }
            set { m_VlanHighId = value; }
        }


        /// <summary>
        /// ElementId overrides the base identifier and forwards to Identifier, so both names
        /// serialize m_Identifier and neither setter reports a diff.
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }
        /// <summary>
        /// 表示名
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", typeof(String).ToString(), m_Name);
                }
            }
        }
        [DataMember]
        public int VlanId
        {
            get { return m_VlanId; }
            set
            {
                // The value is stored as given. No range check limits VlanId, so 0, negative
                // numbers and numbers above 4094 are all accepted here.
                m_VlanId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("VlanId", typeof(Int32).ToString(), m_VlanId);
                }
            }
        }
        [DataMember]
        public VlanType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    // Enum members use a literal label matching the type name, here VlanType,
                    // rather than typeof(...).ToString(), which would add the namespace.
                    AddDiff("Type", "VlanType", m_Type);
                }
            }
        }
        [DataMember]
        public IPAddress IpAddress
        {
            get { return m_IpAddress; }
            set
            {
                // The IPAddress reference is stored as given, null included, and the same
                // reference is passed to AddDiff. IpAddress and NetMask are set separately, so
                // nothing here checks that they agree.
                m_IpAddress = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(IPAddress).ToString() yields System.Net.IPAddress as the label.
                    AddDiff("IpAddress", typeof(IPAddress).ToString(), m_IpAddress);
                }
            }
        }
        [DataMember]
        public IPAddress NetMask
        {
            get { return m_NetMask; }
            set
            {
                m_NetMask = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("NetMask", typeof(IPAddress).ToString(), m_NetMask);
                }
            }
        }
        /// <summary>
        /// このリソースの説明文。途中に CLRF は入って来ない。
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Description", typeof(String).ToString(), m_Description);
                }
            }
        }
        [DataMember]
        public bool ProtectFlag
        {
            get { return m_ProtectFlag; }
            set
            {
                m_ProtectFlag = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ProtectFlag", typeof(Boolean).ToString(), m_ProtectFlag);
                }
            }
        }
        /// <summary>
        /// 状態
        /// </summary>
        [DataMember]
        public ManagedStatus ManagedStatus
        {
            get { return m_ManagedStatus; }
            set
            {
                // ManagedStatus and ManagedSubStatus are set and reported independently, so a
                // caller changing both produces two separate AddDiff calls.
                m_ManagedStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
                }
            }
        }
        /// <summary>
        /// サブ状態
        /// </summary>
        [DataMember]
        public ManagedSubStatus ManagedSubStatus
        {
            get { return m_ManagedSubStatus; }
            set
            {
                m_ManagedSubStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ManagedSubStatus", "ManagedSubStatus", m_ManagedSubStatus);
                }
            }
        }

        [DataMember]
        public int SecondaryId
        {
            get { return m_SecondaryId; }
            set
            {
                m_SecondaryId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SecondaryId", typeof(Int32).ToString(), m_SecondaryId);
                }
            }
        }

        [DataMember]
        public NetworkType PortGroupType
        {
            get { return m_PortGroupType; }
            set
            {
                m_PortGroupType = value;
                if (!IgnoreDiffFlag)
                {
                    // The label here is NetworkType, the enum type, not the property name; the
                    // first argument still names the property as PortGroupType.
                    AddDiff("PortGroupType", "NetworkType", m_PortGroupType);
                }
            }
        }

        [DataMember]
        public string ExternalId
        {
            get { return m_ExternalId; }
            set
            {
                m_ExternalId = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(string) and typeof(String) name the same type, so this label reads
                    // System.String like the other string members.
                    AddDiff("ExternalId", typeof(string).ToString(), m_ExternalId);
                }
            }
        }
    }
}
