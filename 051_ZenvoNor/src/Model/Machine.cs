/*
 * Holds the stored state of one server machine as a data contract model: identity GUIDs,
 * descriptive strings, numbers and a set of enum status values. Most property setters write their
 * backing field and then, unless IgnoreDiffFlag is set, call AddDiff with the property name, a
 * type label and the new value, so changes made through the properties are recorded as a diff.
 * Identifier, its alias ElementId, and AccessHistory are the exceptions and record nothing.
 * SetMaintenance and UnSetMaintenance add or remove owner bits in MaintenanceOwner and then derive
 * MaintenanceStatus from whether any bit remains.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    //DataMember属性を付加したことにより、デシリアライズ時に警告が出るようになったため、無効化
    #pragma warning disable 1591 

    /// <summary>
    /// サーバーマシン情報
    /// </summary>
    [DataContract]
    public class Machine : ModelBase
    {
        #region Private Members

        /// <summary>
        /// Backing field for Identifier; ElementId reads and writes this same field, so the two
        /// properties always hold the same value.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_Uuid;
        private string m_ProductName;
        private bool m_ProtectFlag;
        private string m_Name;
        private string m_SerialNo;
        private int m_Capacity;
        private string m_Location;
        private int m_Number;
        private Guid m_PreviousGroupId;
        private Guid m_PreviousDefinitionId;
        private int m_Priority;
        private ExecuteStatus m_ExecuteStatus;
        private ManagedStatus m_ManagedStatus;
        private RunningStatus m_RunningStatus;
        private HardwareStatus m_HardwareStatus;
        private PowerStatus m_PowerStatus;
        private OperatingSystemStatus m_OperatingSystemStatus;
        private DedicatedStatus m_DedicatedStatus;
        private MaintenanceStatus m_MaintenanceStatus;
        private EventPolicyStatus m_EventPolicyStatus;
        private PreviousPoolStatus m_PreviousPoolStatus;
        private SummaryStatus m_SummaryStatus;
        private string m_Description;
        private bool m_SubstanceFlag;
        private MachineType m_Type;
        private MachineSubType m_MachineSubType;
        private string m_Path;
        private ManagedSubStatus m_ManagedSubStatus;
        private string m_UnitName;
        private Guid m_ExtendedUuid;
        /// <summary>
        /// Bit set of the reasons currently holding the machine in maintenance; SetMaintenance and
        /// UnSetMaintenance combine values into it with bitwise OR and AND-NOT, so MaintenanceOwner
        /// values are used as flags.
        /// </summary>
        private MaintenanceOwner m_MaintenanceOwner;

        #endregion

        #region Public Function

        /// <summary>
        /// メンテナンスモードを有効にする。
        /// </summary>
        /// <param name="owner">要求要因</param>
        public void SetMaintenance(MaintenanceOwner owner)
        {
            // Goes through the MaintenanceOwner property rather than the field, so the combined
            // owner set is recorded as a diff before the status is updated. OR-ing is idempotent:
            // requesting maintenance twice for the same owner leaves the set unchanged, and each
            // distinct owner adds its own bit.
            this.MaintenanceOwner |= owner;
            //設定値が0以外(trueを含む)の場合はオン
            if (this.MaintenanceOwner != 0)
            {
                // Status follows the whole owner set, not just the caller: any remaining bit means
                // On.
                this.MaintenanceStatus = ZenvoNor.MaintenanceStatus.On;
            }
            //設定値が0の場合はオフ
            else
            {
                // Reached only when both the previous set and the passed owner were zero; the
                // status setter still records a diff even if the status was already Off.
                this.MaintenanceStatus = ZenvoNor.MaintenanceStatus.Off;
            }
        }

        /// <summary>
        /// メンテナンスモードを解除する。
        /// </summary>
        /// <param name="owner">要求要因</param>
        public void UnSetMaintenance(MaintenanceOwner owner)
        {
            // Clears only the caller's bits, so other owners keep the machine in maintenance. For
            // example, with owners holding bits 1 and 2, removing bit 1 gives 3 & ~1 = 2, which is
            // non-zero, so the status stays On. Removing an owner that was never set changes
            // nothing.
            this.MaintenanceOwner = this.MaintenanceOwner & ~owner;
            //設定値が0の場合はオフ
            if (this.MaintenanceOwner == 0)
            {
                // Maintenance turns Off only once the last owner has been removed, so every owner
                // that called SetMaintenance must call UnSetMaintenance before the machine leaves
                // maintenance.
                this.MaintenanceStatus = ZenvoNor.MaintenanceStatus.Off;
            }
            //設定値が0以外(trueを含む)の場合はオン
            else
            {
                this.MaintenanceStatus = ZenvoNor.MaintenanceStatus.On;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// ⽤途管理ビューで唯⼀性を保たなければならないユニークキー(システムより夲での払い出し)
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Overrides the base member by forwarding to Identifier, so writing it goes through
            // the Identifier setter and records no diff. Both ElementId and Identifier are data
            // members, so the same GUID is serialized under two names.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// サーバーマシン固有の識別子(システムより夲での払い出し)
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            // Unlike the other setters this one does not call AddDiff, so changing the identifier
            // is never recorded as a diff.
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// サーバーマシン識別子(ハードウェア保証)
        /// </summary>
        [DataMember]
        public Guid Uuid
        {
            get { return m_Uuid; }
            set 
            { 
                // The field is assigned before the check, so the value is stored even when diff
                // tracking is suppressed; IgnoreDiffFlag only decides whether the change is
                // recorded. The same order is used in every tracked setter below.
                m_Uuid = value;
                if (!IgnoreDiffFlag)
                {
                    // typeof(Guid).ToString() yields the full name "System.Guid". AddDiff runs on
                    // each assignment, whether or not the new value equals the old one.
                    AddDiff("Uuid", typeof(Guid).ToString(), m_Uuid);
                }
            }
        }

        /// <summary>
        /// サーバーマシンの製品名
        /// </summary>
        /// <remarks>
        /// 該当物理サーバーの製品名をフルネームで記録する。
        /// </remarks>
        [DataMember]
        public string ProductName
        {
            get { return m_ProductName; }
            set {
                m_ProductName = value; 
                if (!IgnoreDiffFlag)
                {
                    // A null or empty name is stored and recorded as given; none of the setters
                    // here validate their values.
                    AddDiff("ProductName", typeof(string).ToString(), m_ProductName);
                }
            }
        }

        /// <summary>
        /// 保護フラグ
        /// </summary>
        /// <remarks>
        /// この管理サーバにより管理されている場合は、TRUE。
        /// </remarks>
        [DataMember]
        public bool ProtectFlag
        {
            get { return m_ProtectFlag; }
            set 
            { 
                m_ProtectFlag = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ProtectFlag", typeof(bool).ToString(), m_ProtectFlag);
                }
            }
        }

        /// <summary>
        /// サーバ名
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
                    AddDiff("Name", typeof(string).ToString(), m_Name);
                }
            }
        }

        /// <summary>
        /// シリアル番号
        /// </summary>
        /// <remarks>
        /// 該当物理サーバーのシリアル番号
        /// </remarks>
        [DataMember]
        public string SerialNo
        {
            get { return m_SerialNo; }
            set
            {
                m_SerialNo = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SerialNo", typeof(string).ToString(), m_SerialNo);
                }
            }
        }

        /// <summary>
        /// 処理能力
        /// </summary>
        [DataMember]
        public int Capacity
        {
            get { return m_Capacity; }
            set 
            {
                m_Capacity = value;
                if (!IgnoreDiffFlag)
                {
                    // No range check: zero or negative capacities are stored and recorded
                    // unchanged.
                    AddDiff("Capacity", typeof(int).ToString(), m_Capacity);
                }
            }
        }

        /// <summary>
        /// 管理場所
        /// </summary>
        [DataMember]
        public string Location
        {
            get { return m_Location; }
            set 
            { 
                m_Location = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Location", typeof(string).ToString(), m_Location);
                }
            }
        }

        /// <summary>
        /// 固定的な物理的場所固有の番号
        /// </summary>
        /// <remarks>
        /// (交換時引各の物理的な位置情報との関連付けに使われる)
        /// </remarks>
        [DataMember]
        public int Number
        {
            get { return m_Number; }
            set 
            { 
                m_Number = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Number", typeof(int).ToString(), m_Number);
                }
            }
        }

        /// <summary>
        /// 以前割当ていたグループID
        /// </summary>
        [DataMember]
        public Guid PreviousGroupId
        {
            get { return m_PreviousGroupId; }
            set 
            { 
                m_PreviousGroupId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("PreviousGroupId", typeof(Guid).ToString(), m_PreviousGroupId);
                }
            }
        }

        /// <summary>
        /// 以前割当ていたサーバ定義
        /// </summary>
        [DataMember]
        public Guid PreviousDefinitionId
        {
            get { return m_PreviousDefinitionId; }
            set 
            { 
                m_PreviousDefinitionId = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("PreviousDefinitionId", typeof(Guid).ToString(), m_PreviousDefinitionId);
                }
            }
        }

        /// <summary>
        /// 割当優先度
        /// </summary>
        [DataMember]
        public int Priority
        {
            get { return m_Priority; }
            set 
            { 
                m_Priority = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Priority", typeof(int).ToString(), m_Priority);
                }
            }
        }

        /// <summary>
        /// リソース実行状態
        /// </summary>
        /// <remarks>
        /// (実行中リソースが1つでもある場合は、"利⽤中"とし、実⾏中リソースが全く無いときは、"待機中"とする
        /// </remarks>
        [DataMember]
        public ExecuteStatus ExecuteStatus
        {
            get { return m_ExecuteStatus; }
            set 
            { 
                m_ExecuteStatus = value;
                if (!IgnoreDiffFlag)
                {
                    // From here on the enum properties pass a literal type label equal to the enum
                    // name instead of typeof(...).ToString(), so labels in the diff mix full names
                    // such as "System.Guid" with bare names such as "ExecuteStatus". Renaming an
                    // enum does not update these strings.
                    AddDiff("ExecuteStatus", "ExecuteStatus", m_ExecuteStatus);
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
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ManagedStatus", "ManagedStatus", m_ManagedStatus);
                }
            }
        }

        /// <summary>
        /// 稼動状態
        /// </summary>
        [DataMember]
        public RunningStatus RunningStatus
        {
            get { return m_RunningStatus; }
            set 
            { 
                m_RunningStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("RunningStatus", "RunningStatus", m_RunningStatus);
                }
            }
        }

        /// <summary>
        /// ハードウェア状態
        /// </summary>
        /// <remarks>
        /// （ハードウェア異常を検出したときに異常と判定）
        /// </remarks>
        [DataMember]
        public HardwareStatus HardwareStatus
        {
            get { return m_HardwareStatus; }
            set 
            { 
                m_HardwareStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("HardwareStatus", "HardwareStatus", m_HardwareStatus);
                }
            }
        }

        /// <summary>
        /// 電源状態
        /// </summary>
        [DataMember]
        public PowerStatus PowerStatus
        {
            get { return m_PowerStatus; }
            set 
            { 
                m_PowerStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("PowerStatus", "PowerStatus", m_PowerStatus);
                }
            }
        }

        /// <summary>
        /// OS状態
        /// </summary>
        [DataMember]
        public OperatingSystemStatus OperatingSystemStatus
        {
            get { return m_OperatingSystemStatus; }
            set 
            {
                m_OperatingSystemStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("OperatingSystemStatus", "OperatingSystemStatus", m_OperatingSystemStatus);
                }
            }
        }

        /// <summary>
        /// 専有状態
        /// </summary>
        [DataMember]
        public DedicatedStatus DedicatedStatus
        {
            get { return m_DedicatedStatus; }
            set 
            { 
                m_DedicatedStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("DedicatedStatus", "DedicatedStatus", m_DedicatedStatus);
                }
            }
        }

        /// <summary>
        /// メンテナンスモード状態
        /// </summary>
        [DataMember]
        public MaintenanceStatus MaintenanceStatus
        {
            get { return m_MaintenanceStatus; }
            set 
            { 
                // Also written by SetMaintenance and UnSetMaintenance; assigning it directly does
                // not touch MaintenanceOwner, so the two can disagree until the next maintenance
                // call recomputes the status from the owner bits.
                m_MaintenanceStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("MaintenanceStatus", "MaintenanceStatus", m_MaintenanceStatus);
                }
            }
        }

        /// <summary>
        /// 警告プロパティ対応状態
        /// </summary>
        [DataMember]
        public EventPolicyStatus EventPolicyStatus
        {
            get { return m_EventPolicyStatus; }
            set 
            { 
                m_EventPolicyStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("EventPolicyStatus", "EventPolicyStatus", m_EventPolicyStatus);
                }
            }
        }

        /// <summary>
        /// 前回の電源制御状態
        /// </summary>
        [DataMember]
        public PreviousPoolStatus PreviousPoolStatus
        {
            get { return m_PreviousPoolStatus; }
            set 
            { 
                m_PreviousPoolStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("PreviousPoolStatus", "PreviousPoolStatus", m_PreviousPoolStatus);
                }
            }
        }

        /// <summary>
        /// サマリーステータス
        /// </summary>
        [DataMember]
        public SummaryStatus SummaryStatus
        {
            get { return m_SummaryStatus; }
            set
            {
                m_SummaryStatus = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SummaryStatus", "SummaryStatus", m_SummaryStatus);
                }
            }
        }

        /// <summary>
        /// サーバの⽤途を記述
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
                    AddDiff("Description", typeof(string).ToString(), m_Description);
                }
            }
        }

        /// <summary>
        /// マシン実存フラグ
        /// </summary>
        /// <remarks>マシンが物理サーバ上の存在しているときにtrueとする</remarks>
        [DataMember]
        public bool SubstanceFlag
        {
            get { return m_SubstanceFlag; }
            set 
            { 
                m_SubstanceFlag= value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("SubstanceFlag", typeof(bool).ToString(), m_SubstanceFlag);
                }
            }
        }

        /// <summary>
        /// マシン仮想タイプ
        /// </summary>
        [DataMember]
        public MachineType Type
        {
            get { return m_Type; }
            set 
            { 
                m_Type = value;
                if (!IgnoreDiffFlag)
                {
                    // The diff key is the property name "Type" while the type label is the enum's
                    // name "MachineType".
                    AddDiff("Type", "MachineType", m_Type);
                }
            }
        }

        /// <summary>
        /// マシンサブタイプ
        /// </summary>
        [DataMember]
        public MachineSubType MachineSubType
        {
            get { return m_MachineSubType; }
            set 
            { 
                m_MachineSubType = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("MachineSubType", "MachineSubType", m_MachineSubType);
                }
            }
        }

        /// <summary>
        /// マシンへのパス
        /// </summary>
        [DataMember]
        public string Path
        {
            get { return m_Path; }
            set 
            { 
                m_Path = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Path", typeof(string).ToString(), m_Path);
                }
            }
        }

        /// <summary>
        /// 管理サブ状態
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

        /// <summary>
        /// 電⼦⼊⾨略称名(ARC検索でも利⽤可)
        /// </summary>
        [DataMember]
        public string UnitName
        {
            get { return m_UnitName; }
            set 
            { 
                m_UnitName = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("UnitName", typeof(string).ToString(), m_UnitName);
                }
            }
        }

        /// <summary>
        /// ベースボードのUUID
        /// </summary>
        [DataMember]
        public Guid ExtendedUuid
        {
            get { return m_ExtendedUuid; }
            set 
            { 
                m_ExtendedUuid = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("ExtendedUuid", typeof(Guid).ToString(), m_ExtendedUuid);
                }
            }
        }

        /// <summary>
        /// メンテナンス要求要因
        /// </summary>
        [DataMember]
        public MaintenanceOwner MaintenanceOwner
        {
            get { return m_MaintenanceOwner; }
            set 
            { 
                // SetMaintenance and UnSetMaintenance both write through this setter, so with
                // diffs enabled one call records an owner diff followed by a status diff.
                m_MaintenanceOwner = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("MaintenanceOwner", "MaintenanceOwner", m_MaintenanceOwner);
                }
            }
        }

        #endregion

        #region アクセス履歴

        /// <summary>
        /// Starts non-null for objects built with new; the getter below also rebuilds it if it has
        /// become null.
        /// </summary>
        private MachineAccessHistory m_MachineHistory = new MachineAccessHistory();

        /// <summary>マシンのアクセス履歴</summary>
        [DataMember]
        public MachineAccessHistory AccessHistory {
            get {
                // DataContractSerializer does not run field initializers when it creates an
                // object, and the data may omit AccessHistory or carry null, so the getter creates
                // an empty history on demand and callers never receive null.
                if(m_MachineHistory == null)
                {
                    m_MachineHistory = new MachineAccessHistory();
                }
                return m_MachineHistory;
            }
            set {
                // Null is accepted here; the next read of AccessHistory replaces it with a new
                // empty history. Like Identifier, this setter records no diff.
                m_MachineHistory = value;
            }
        }
        
        #endregion
    }
}
