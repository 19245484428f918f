/*
 * Represents a network port with addressing, link and management state, and reports changes
 * through the diff mechanism of ModelBase. Each tracked setter stores the value and then, when
 * IgnoreDiffFlag is false, passes the property name, the type's full name and the new value to
 * AddDiff. The constructor sets HardwareStatus to Ready and only then calls ResetDiff. Identifier,
 * with its alias ElementId, is the only stored value whose setter skips AddDiff; NetworkDeviceId
 * stores nothing itself and forwards to ParentId.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// NIC用ポートエンティティ
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class DevicePort : ModelBase
    {
        #region Private変数

        /// <summary>
        /// Shared by Identifier and ElementId; the only field in this class written without an
        /// AddDiff call.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_ParentId;
        private string m_Name;
        private PortType m_Type;
        private EthernetType m_BitRate;
        private PortConnection m_ConnectionStatus;
        private IPAddress m_IpAddress;
        private string m_MacAddress;
        private bool m_TagType;
        private string m_Description;
        private bool m_ProtectFlag;
        private ManagedStatus m_ManagedStatus;
        private ManagedSubStatus m_ManagedSubStatus;
        private IPAddress m_Netmask;
        private string m_PermanentAddress;
        private HardwareStatus m_HardwareStatus;
        #endregion

        #region Public Construct

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DevicePort()
        {
            // HardwareStatusの初期値は「稼働中(Ready)」とする
            HardwareStatus = HardwareStatus.Ready;

            // ResetDiff runs only after the default status is assigned, so the AddDiff call made
            // by that assignment comes first; swapping the two lines would change what ResetDiff
            // acts on.
            ResetDiff();
        }
        #endregion

        #region DataMemberプロパティ

        /// <summary>
        /// NetworkDeviceIdの拡張
        /// </summary>
        [DataMember]
        [Obsolete("このメンバはSSC3.4で廃止します。ParentIdを使用してください")]
        public Guid NetworkDeviceId
        {
            // Pure forwarder: setting NetworkDeviceId goes through the ParentId setter, so the
            // diff is recorded under the name "ParentId", not "NetworkDeviceId".
            get { return ParentId; }
            set { ParentId = value; }
        }

        /// <summary>
        /// ElementIdの拡張(このプロパティはIdentifierのAlias)
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // ElementId and Identifier share m_Identifier; neither of them reports to AddDiff.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// ポートのIdentifierを保持するプロパティ
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// 親IDのID
        /// </summary>
        [DataMember]
        public Guid ParentId
        {
            get { return m_ParentId; }
            set
            {
                m_ParentId = value;

                // AddDiff is called after the store with the new value; there is no comparison
                // with the previous value, so re-assigning an unchanged value still records it.
                if (IgnoreDiffFlag == false)
                {
                    AddDiff("ParentId", typeof(Guid).ToString(), m_ParentId);
                }
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Name", typeof(string).ToString(), m_Name);
                }
            }
        }

        /// <summary>
        /// ポートタイプ
        /// </summary>
        [DataMember]
        public PortType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;

                if (IgnoreDiffFlag == false)
                {
                    // The name strings passed to AddDiff are literals, so renaming a property
                    // without updating its literal leaves its diff entries under the old name.
                    AddDiff("Type", typeof(PortType).ToString(), m_Type);
                }
            }
        }

        /// <summary>
        /// イーサネット速度
        /// </summary>
        [DataMember]
        public EthernetType BitRate
        {
            get { return m_BitRate; }
            set
            {
                m_BitRate = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("BitRate", typeof(EthernetType).ToString(), m_BitRate);
                }
            }
        }

        /// <summary>
        /// ポートの層的な接続状態
        /// </summary>
        [DataMember]
        public PortConnection ConnectionStatus
        {
            get { return m_ConnectionStatus; }
            set
            {
                m_ConnectionStatus = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("ConnectionStatus", typeof(PortConnection).ToString(), m_ConnectionStatus);
                }
            }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        [DataMember]
        public IPAddress IpAddress
        {
            get { return m_IpAddress; }
            set
            {
                m_IpAddress = value;

                if (IgnoreDiffFlag == false)
                {
                    // IPAddress is a reference type held by reference; null is stored and passed
                    // to AddDiff as is, and IpAddress and Netmask use the same type string.
                    AddDiff("IpAddress", typeof(IPAddress).ToString(), m_IpAddress);
                }
            }
        }

        /// <summary>
        /// MACアドレス
        /// </summary>
        [DataMember]
        public string MacAddress
        {
            get { return m_MacAddress; }
            set
            {
                m_MacAddress = value;

                if (IgnoreDiffFlag == false)
                {
                    // MacAddress and PermanentAddress are plain strings with no format check or
                    // normalization here, so two spellings of one address count as different
                    // values.
                    AddDiff("MacAddress", typeof(string).ToString(), m_MacAddress);
                }
            }
        }

        /// <summary>
        /// タグタイプ
        /// </summary>
        [DataMember]
        public bool TagType
        {
            get { return m_TagType; }
            set
            {
                m_TagType = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("TagType", typeof(bool).ToString(), m_TagType);
                }
            }
        }

        /// <summary>
        /// 説明
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Description", typeof(string).ToString(), m_Description);
                }
            }
        }

        /// <summary>
        /// 予約状態
        /// </summary>
        [DataMember]
        public bool ProtectFlag
        {
            get { return m_ProtectFlag; }
            set
            {
                m_ProtectFlag = value;

                if (IgnoreDiffFlag == false)
                {
                    // ProtectFlag is tracked like the other fields, so each assignment while
                    // IgnoreDiffFlag is false adds a diff entry, even when the flag value does not
                    // change.
                    AddDiff("ProtectFlag", typeof(bool).ToString(), m_ProtectFlag);
                }
            }
        }

        /// <summary>
        /// 管理状態
        /// </summary>
        [DataMember]
        public ManagedStatus ManagedStatus
        {
            get { return m_ManagedStatus; }
            set
            {
                m_ManagedStatus = value;

                if (IgnoreDiffFlag == false)
                {
                    // ManagedStatus and ManagedSubStatus are separate fields with separate diff
                    // names; setting one neither changes nor clears the other.
                    AddDiff("ManagedStatus", typeof(ManagedStatus).ToString(), m_ManagedStatus);
                }
            }
        }

        /// <summary>
        /// 管理部分状態
        /// </summary>
        [DataMember]
        public ManagedSubStatus ManagedSubStatus
        {
            get { return m_ManagedSubStatus; }
            set
            {
                m_ManagedSubStatus = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("ManagedSubStatus", typeof(ManagedSubStatus).ToString(), m_ManagedSubStatus);
                }
            }
        }

        /// <summary>
        /// ネットマスク
        /// </summary>
        [DataMember]
        public IPAddress Netmask
        {
            get { return m_Netmask; }
            set
            {
                m_Netmask = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Netmask", typeof(IPAddress).ToString(), m_Netmask);
                }
            }
        }

        /// <summary>
        /// 恒久的なMACアドレス
        /// </summary>
        [DataMember]
        public string PermanentAddress
        {
            get { return m_PermanentAddress; }
            set
            {
                m_PermanentAddress = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("PermanentAddress", typeof(string).ToString(), m_PermanentAddress);
                }
            }
        }

        /// <summary>
        /// ハードウエアステータス
        /// </summary>
        [DataMember]
        public HardwareStatus HardwareStatus
        {
            get { return m_HardwareStatus; }
            set
            {
                m_HardwareStatus = value;

                if (IgnoreDiffFlag == false)
                {
                    // The constructor's default assignment passes through this setter, so when
                    // IgnoreDiffFlag is false its AddDiff call is the first diff activity of a new
                    // DevicePort.
                    AddDiff("HardwareStatus", typeof(HardwareStatus).ToString(), m_HardwareStatus);
                }
            }
        }
        #endregion
    }
}
