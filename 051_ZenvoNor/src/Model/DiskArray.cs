/*
 * Describes a storage device: identity, name and type strings, management and hardware states,
 * firmware access address and credentials, scope and capability, using the same diff-recording
 * setters as the other model entities. The constructor defaults HardwareStatus to Ready and then
 * calls ResetDiff. DiskArrayDetail extends it with three plain counts that neither validate nor
 * record diffs, and it inherits that constructor default. Identifier, shared with ElementId, is
 * the only stored value of DiskArray whose setter skips AddDiff.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ストレージエンティティ
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class DiskArray : ModelBase
    {
        #region Private変数

        /// <summary>
        /// Backing field for Identifier and its ElementId alias; changes to it are never diffed.
        /// </summary>
        private Guid m_Identifier;

        private string m_Name;
        private string m_Type;
        private string m_Number;
        private string m_Description;
        private ManagedStatus m_ManagedStatus;

        private IPAddress m_IpAddress;
        private string m_UserId;

        /// <summary>
        /// Stored as given and reported to AddDiff with its new value, like the other tracked
        /// strings.
        /// </summary>
        private string m_Password;
        /// <summary>
        /// Scope is an int with no range check here; any value is stored and diffed.
        /// </summary>
        private int m_Scope;

        private HardwareStatus m_HardwareStatus;

        private string m_SerialNumber;

        private ManagedSubStatus m_ManagedSubStatus;

        private StorageCapability m_UsesCapability;

        private string m_Manufacturer;

        private SummaryStatus m_SummaryStatus;

        /// <summary>
        /// Typed as HardwareStatus but kept apart from m_HardwareStatus; the constructor sets only
        /// the latter, so OperationalStatus holds the enum's default value until it is assigned.
        /// </summary>
        private HardwareStatus m_OperationalStatus;
        #endregion

        #region Public Construct

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DiskArray()
        {
            // HardwareStatusの初期値は「稼働中(Ready)」とする
            HardwareStatus = HardwareStatus.Ready;

            // Calling ResetDiff after setting the default means the AddDiff call from the
            // HardwareStatus setter comes first; reversing the order changes what ResetDiff acts
            // on.
            ResetDiff();
        }
        #endregion

        #region DataMemberプロパティ

        /// <summary>
        /// ElementIdの拡張(このプロパティはIdentifierのAlias)
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Forwards both ways to Identifier, so the ModelBase identity and Identifier are one
            // stored Guid, and setting either records no diff.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// ストレージのIdentifierを保持するプロパティ
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// 配置もとの装置名
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;

                // The store happens before AddDiff, so the diff carries the new value; there is no
                // equality check, so an unchanged value is recorded again.
                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Name", typeof(string).ToString(), m_Name);
                }
            }
        }

        /// <summary>
        /// INFO APIで取得したType情報
        /// </summary>
        [DataMember]
        public string Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;

                // Type and Number are free strings; nothing here parses them, and the literals
                // "Type" and "Number" are their diff names.
                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Type", typeof(string).ToString(), m_Type);
                }
            }
        }

        /// <summary>
        /// INFO APIで取得したNumber情報
        /// </summary>
        [DataMember]
        public string Number
        {
            get { return m_Number; }
            set
            {
                m_Number = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Number", typeof(string).ToString(), m_Number);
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
                    // ManagedStatus and ManagedSubStatus are independent; setting one leaves the
                    // other and its diff entries untouched.
                    AddDiff("ManagedStatus", typeof(ManagedStatus).ToString(), m_ManagedStatus);
                }
            }
        }

        /// <summary>
        /// ファームウェア認証アドレスのIpアドレス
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
                    // A null IPAddress is stored and passed to AddDiff unchanged; the type string
                    // is that of IPAddress, not string.
                    AddDiff("IpAddress", typeof(IPAddress).ToString(), m_IpAddress);
                }
            }
        }

        /// <summary>
        /// ファームウェア認証ユーザーID
        /// </summary>
        [DataMember]
        public string UserId
        {
            get { return m_UserId; }
            set
            {
                m_UserId = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("UserId", typeof(string).ToString(), m_UserId);
                }
            }
        }


        /// <summary>
        /// ファームウェア認証パスワード
        /// </summary>
        [DataMember]
        public string Password
        {
            get { return m_Password; }
            set
            {
                m_Password = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Password", typeof(string).ToString(), m_Password);
                }
            }
        }

        /// <summary>
        /// ストレージが使用する範囲の指定
        /// </summary>
        [DataMember]
        public int Scope
        {
            get { return m_Scope; }
            set
            {
                m_Scope = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Scope", typeof(int).ToString(), m_Scope);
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
                    // HardwareStatus and OperationalStatus both pass typeof(HardwareStatus) as the
                    // type string, so only the name literal tells their diff entries apart.
                    AddDiff("HardwareStatus", typeof(HardwareStatus).ToString(), m_HardwareStatus);
                }
            }
        }

        /// <summary>
        /// シリアルナンバー
        /// </summary>
        [DataMember]
        public string SerialNumber
        {
            get { return m_SerialNumber; }
            set
            {
                m_SerialNumber = value;

                if (IgnoreDiffFlag == false)
                {
                    // SerialNumber and Manufacturer are stored as the given strings, with no
                    // format check.
                    AddDiff("SerialNumber", typeof(string).ToString(), m_SerialNumber);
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
        /// 定義機能
        /// </summary>
        [DataMember]
        public StorageCapability UsesCapability
        {
            get { return m_UsesCapability; }
            set
            {
                m_UsesCapability = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("UsesCapability", typeof(StorageCapability).ToString(), m_UsesCapability);
                }
            }
        }

        /// <summary>
        /// Manufacturer
        /// </summary>
        [DataMember]
        public string Manufacturer
        {
            get { return m_Manufacturer; }
            set
            {
                m_Manufacturer = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Manufacturer", typeof(string).ToString(), m_Manufacturer);
                }
            }
        }

        /// <summary>
        /// ストレージ装置の総合状態を表す
        /// </summary>
        [DataMember]
        public SummaryStatus SummaryStatus
        {
            get { return m_SummaryStatus; }
            set
            {
                m_SummaryStatus = value;

                if (IgnoreDiffFlag == false)
                {
                    // SummaryStatus is set on its own; nothing here derives it from
                    // HardwareStatus, OperationalStatus or ManagedStatus.
                    AddDiff("SummaryStatus", typeof(SummaryStatus).ToString(), m_SummaryStatus);
                }
            }
        }

        /// <summary>
        /// 動作状況のステータス
        /// </summary>
        [DataMember]
        public HardwareStatus OperationalStatus
        {
            get { return m_OperationalStatus; }
            set
            {
                m_OperationalStatus = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("OperationalStatus", typeof(HardwareStatus).ToString(), m_OperationalStatus);
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// ディスクアレイ詳細エンティティ
    /// </summary>
    public class DiskArrayDetail : DiskArray
    {
        /// <summary>
        /// ストレージプール数
        /// </summary>
        [DataMember]
        public int StoragePoolCount
        {
            // The three counts are auto-properties: they skip AddDiff and keep whatever is
            // assigned, including negative numbers.
            get;
            set;
        }

        /// <summary>
        /// ディスクボリューム数
        /// </summary>
        [DataMember]
        public int DiskVolumeCount
        {
            get;
            set;
        }

        /// <summary>
        /// ディスクボリューム数(全ストレージプール分の総数)
        /// </summary>
        [DataMember]
        public int AllDiskVolumeCount
        {
            // Stored independently of DiskVolumeCount; nothing here computes this total or checks
            // that it is at least DiskVolumeCount.
            get;
            set;
        }
    }

}
