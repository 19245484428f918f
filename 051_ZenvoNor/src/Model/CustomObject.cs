/*
 * Holds one custom object as a serializable model: its scalar attributes, its policies, a tree of
 * CustomObjectNode children, its parameters, and optional disk-array and network-device source
 * objects. Each scalar setter from Version to EntryName writes its field and then, unless
 * IgnoreDiffFlag is set, passes the property name, a type name and the new value to AddDiff from
 * ModelBase. The list properties create an empty list on first read, so callers can add items
 * without null checks. GetSummaryStatus rates the object on its own, and SumChildSummary combines
 * that rating with the recursive ratings of the node tree, so an error or warning anywhere below
 * can raise the result.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net;
using System.Numerics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// カスタムオブジェクト情報クラスです(XML用)
    /// </summary>
    [DataContract]
    public class CustomObject : ModelBase
    {
        #region フィールド

        /// <summary>ポリシのリストです。</summary>
        private IList<Policy> m_Policies;

        /// <summary>MepValue</summary>
        private IList<CustomObjectNode> m_Nodes;

        /// <summary>CustomObjectParam</summary>
        private IList<CustomObjectParam> m_Params;

        /// <summary>DiskArray</summary>
        private DiskArray m_SrcDiskArray;

        /// <summary>NetworkDevice</summary>
        private NetworkDevice m_SrcNetworkDevice;

        /// <summary>カスタムオブジェクトID</summary>
        private Guid m_Identifier;

        /// <summary>バージョン</summary>
        private String m_Version;

        /// <summary>カスタムオブジェクト名(仮想オブジェクト名)</summary>
        private String m_Name;

        /// <summary>OSリソースタイプ</summary>
        private String m_ProductName;

        /// <summary>IntegretateTopologyNodeTypeはカスタムオブジェクトのタイプを表す列挙型です。 </summary>
        private IntegratedTopologyNodeType m_Type;

        /// <summary>説明(詳細情報 )</summary>
        private String m_Description;

        /// <summary>マネージドIP</summary>
        private IPAddress m_IPAddress;

        /// <summary>管理対象状態</summary>
        private ManagedStatus m_ManagedStatus;

        /// <summary>メンテナンス状態</summary>
        private MaintenanceStatus m_MaintenanceStatus;

        /// <summary>総合サマリ状態</summary>
        private SummaryStatus m_SummaryStatus;

        /// <summary>ハードウェア状態</summary>
        private HardwareStatus m_HardwareStatus;

        /// <summary>ポリシー状態</summary>
        private EventPolicyStatus m_EventPolicyStatus;

        /// <summary>所属デバイス</summary>
        private Guid m_DeviceId;

        /// <summary>構成ルール適用日時</summary>
        private DateTime m_Entry;

        /// <summary>構成ルール適用名</summary>
        private String m_EntryName;

        #endregion

        #region プロパティ

        /// <summary>
        /// ポリシのリストを取得または設定します。
        /// </summary>
        /// <value>
        /// ポリシのリストを取得または設定します。
        /// </value>
        [DataMember()]
        public IList<Policy> Policies
        {
            get
            {
                // The backing field is null before first use or after null was assigned; the
                // getter then puts a new empty List in its place, so this property never returns
                // null.
                if (m_Policies == null)
                {
                    m_Policies = new List<Policy>();
                }
                return m_Policies;
            }
            set
            {
                // The given list is stored as is, not copied, so the caller and this object share
                // it; null is accepted and replaced by an empty list on the next read.
                m_Policies = value;
            }
        }

        /// <summary>
        /// MepValueを取得または設定します。
        /// </summary>
        /// <value>
        /// MepValueを取得または設定します。
        /// </value>
        [DataMember()]
        public IList<CustomObjectNode> Nodes
        {
            get
            {
                // Same lazy creation as Policies: reading Nodes never yields null, which lets
                // SumChildSummary and Copy iterate it directly.
                if (m_Nodes == null)
                {
                    m_Nodes = new List<CustomObjectNode>();
                }
                return m_Nodes;
            }
            set
            {
                m_Nodes = value;
            }
        }

        /// <summary>
        /// CustomObjectParamを取得または設定します。
        /// </summary>
        /// <value>
        /// CustomObjectParamを取得または設定します。
        /// </value>
        [DataMember()]
        public IList<CustomObjectParam> Params
        {
            get
            {
                // Same lazy creation as Policies, so Params is never null when read.
                if (m_Params == null)
                {
                    m_Params = new List<CustomObjectParam>();
                }
                return m_Params;
            }
            set
            {
                m_Params = value;
            }
        }

        /// <summary>
        /// DiskArrayを取得または設定します。
        /// </summary>
        /// <value>
        /// DiskArrayを取得または設定します。
        /// </value>
        [DataMember()]
        public DiskArray SrcDiskArray
        {
            // Plain field access with no AddDiff call, unlike the scalar properties; null means
            // there is no source disk array, and Copy checks for that.
            get { return this.m_SrcDiskArray; }
            set { this.m_SrcDiskArray = value; }
        }

        /// <summary>
        /// NetworkDeviceを取得または設定します。
        /// </summary>
        /// <value>
        /// NetworkDeviceを取得または設定します。
        /// </value>
        [DataMember()]
        public NetworkDevice SrcNetworkDevice
        {
            get { return this.m_SrcNetworkDevice; }
            set { this.m_SrcNetworkDevice = value; }
        }

        /// <summary>
        /// 作成の判断をします。
        /// </summary>
        /// <value>
        /// true :作成 
        /// false:更新  
        /// </value>
        public bool IsXMLCreate
        {
            get
            {
                // カスタムオブジェクト名,バージョン がnull以外,かつ、デバイスIDが空の場合、登録を行う。
                if (this.Name != null && this.Version != null && this.DeviceId == Guid.Empty)
                {
                    return true;
                }
                return false;
            }
        }

        #endregion

        /// <summary>
        /// 自身を他テーブル情報を含め、コピーします。
        /// </summary>
        /// <param name="source">CustomObject</param>
        public void Copy(CustomObject source)
        {
            {
                // Only the three lists and the two source objects are taken from source;
                // Identifier, Name, the statuses and the other scalar properties of this instance
                // are left unchanged, and no AddDiff call is made here.
                Policy mem;

                if (source.Policies.Count > 0)
                {
                    foreach (var elem in source.Policies)
                    {
                        // Each source policy is rebuilt as a new Policy through its own Copy and
                        // appended, so entries already in this list stay in front and calling Copy
                        // twice adds the items twice.
                        mem = new Policy();
                        mem.Copy(elem);
                        this.Policies.Add(mem);
                    }
                }
            }
            {
                CustomObjectNode mem;

                if (source.Nodes.Count > 0)
                {
                    foreach (var elem in source.Nodes)
                    {
                        // Nodes are rebuilt through CustomObjectNode.Copy, which recurses into
                        // their own children, so the whole node tree below this object is made of
                        // new instances rather than shared ones.
                        mem = new CustomObjectNode();
                        mem.Copy(elem);
                        this.Nodes.Add(mem);
                    }
                }
            }
            {
                CustomObjectParam mem;

                if (source.Params.Count > 0)
                {
                    foreach (var elem in source.Params)
                    {
                        // Parameters get new instances filled by CustomObjectParam.Copy, appended
                        // after any this object already holds.
                        mem = new CustomObjectParam();
                        mem.Copy(elem);
                        this.Params.Add(mem);
                    }
                }
            }
            // The source objects are replaced by new copies only when source has one; if source
            // holds null, this instance keeps whatever it already had.
            if (source.SrcDiskArray != null)
            {
                this.m_SrcDiskArray = new DiskArray();
                this.m_SrcDiskArray.Copy(source.SrcDiskArray);
            }
            if (source.SrcNetworkDevice != null)
            {
                this.m_SrcNetworkDevice = new NetworkDevice();
                this.m_SrcNetworkDevice.Copy(source.SrcNetworkDevice);
            }

        }
        /// <summary>
        /// カスタムオブジェクトのサマリ状態
        /// </summary>
        /// <returns>カスタムオブジェクトのサマリ状態</returns>
        public SummaryStatus GetSummaryStatus()
        {
                // The checks run in a fixed priority order and the first match wins: Discovered,
                // then Faulted as Error, Degraded as Warning, maintenance On as Maintenance, Ready
                // as Normal. For example, a Degraded object that is also in maintenance reports
                // Warning because the hardware check comes first, and a Discovered object reports
                // Discovered whatever its hardware state.
                if (this.ManagedStatus == ManagedStatus.Discovered)
                {
                    return SummaryStatus.Discovered;
                }
                if (this.HardwareStatus == HardwareStatus.Faulted)
                {
                    return SummaryStatus.Error;
                }
                if (this.HardwareStatus == HardwareStatus.Degraded)
                {
                    return SummaryStatus.Warning;
                }
                if (this.MaintenanceStatus == MaintenanceStatus.On)
                {
                    return SummaryStatus.Maintenance;
                }
                if (this.HardwareStatus == HardwareStatus.Ready)
                {
                    return SummaryStatus.Normal;
                }

            // Reached when nothing above matched, for example an object not in maintenance whose
            // hardware status is neither Faulted, Degraded nor Ready.
            return SummaryStatus.Pool;
        }

        /// <summary>
        /// 総合サマリー状態通知メソッド
        /// </summary>
        /// <returns>
        ///  総合サマリー状態
        /// </returns>
        public SummaryStatus SumChildSummary()
        {
            // Starts from this object's own rating; the node tree can only raise it to Warning or
            // Error, never lower it.
            SummaryStatus returnValue = this.GetSummaryStatus();
            SummaryStatus rec = SummaryStatus.None;

            //発見・エラー検知時
            if (returnValue == SummaryStatus.Discovered)
            {
                // Discovered and Error are final for the object itself, so the node tree is not
                // walked for them.
                return SummaryStatus.Discovered;
            }
            if (returnValue == SummaryStatus.Error)
            {
                return SummaryStatus.Error;
            }

            //子カスタムオブジェクトの状態を親のサマリ状態に反映
            foreach (var samobj in this.Nodes)
            {
                // Each direct node returns the combined rating of its own subtree, so this loop
                // covers the whole tree below the object.
                rec = samobj.SumChildSummary();

                if (rec == SummaryStatus.Error)
                {
                    // The first Error ends the walk at once; later nodes are not visited.
                    return SummaryStatus.Error;
                }
                else
                {
                    //答えが警告の場合
                    if (rec == SummaryStatus.Warning || returnValue == SummaryStatus.Warning)
                    {
                        // A Warning from any subtree replaces the current value, even Maintenance,
                        // Normal or Pool. Example: own rating Maintenance with one node Normal and
                        // one Warning gives Warning; with all nodes Normal it stays Maintenance.
                        // With no nodes the own rating is returned unchanged.
                        returnValue = SummaryStatus.Warning;
                    }
                }
            }

            //カスタムオブジェクトのサマリ状態
            return returnValue;
        }

        #region プロパティ(ハードウェア情報)

        /// <summary>
        ///       ElementIdを取得または設定します。 {@link #getIdentifier()}と等しい値（代理キー）
        /// </summary>
        /// <value>
        ///       ElementIdを取得または設定します。 {@link #getIdentifier()}と等しい値（代理キー）
        /// </value>
        [DataMember()]
        public override Guid ElementId
        {
            get
            {
                // ElementId has no storage of its own; it reads and writes Identifier, so both
                // serialized members carry the same Guid, and like Identifier it records no diff.
                return Identifier;
            }
            set
            {
                Identifier = value;
            }
        }

        /// <summary>
        ///       Identifierを取得または設定します。
        /// </summary>
        /// <value>
        ///       Identifierを取得または設定します。
        /// </value>
        [DataMember()]
        public Guid Identifier
        {
            get
            {
                return this.m_Identifier;
            }
            set
            {
                // Unlike the other scalar setters this one does not call AddDiff, so id changes
                // are not recorded as diffs.
                this.m_Identifier = value;
            }
        }

        /// <summary>
        ///       Versionを取得または設定します。
        /// </summary>
        /// <value>
        ///       Versionを取得または設定します。
        /// </value>
        [DataMember()]
        public String Version
        {
            get
            {
                return this.m_Version;
            }
            set
            {
                // The field is written before AddDiff so the recorded value is the new one; with
                // IgnoreDiffFlag set the change is stored but not recorded. A non-null Version is
                // one of the conditions for IsXMLCreate.
                this.m_Version = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Version", typeof(System.String).FullName, this.m_Version);
                }
            }
        }

        /// <summary>
        ///       Nameを取得または設定します。
        /// </summary>
        /// <value>
        ///       Nameを取得または設定します。
        /// </value>
        [DataMember()]
        public String Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                // Like Version, a non-null Name is one of the conditions for IsXMLCreate.
                this.m_Name = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Name", typeof(System.String).FullName, this.m_Name);
                }
            }
        }

        /// <summary>
        ///       ProductNameを取得または設定します。
        /// </summary>
        /// <value>
        ///       ProductNameを取得または設定します。
        /// </value>
        [DataMember()]
        public String ProductName
        {
            get
            {
                return this.m_ProductName;
            }
            set
            {
                this.m_ProductName = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("ProductName", typeof(System.String).FullName, this.m_ProductName);
                }
            }
        }

        /// <summary>
        ///       Typeを取得または設定します。
        /// </summary>
        /// <value>
        ///       Typeを取得または設定します。
        /// </value>
        [DataMember()]
        public IntegratedTopologyNodeType Type
        {
            get
            {
                return this.m_Type;
            }
            set
            {
                this.m_Type = value;
                if (this.IgnoreDiffFlag == false)
                {
                    // For enum-typed properties the type argument passed to AddDiff is the enum's
                    // plain name written as a literal, whereas the string, Guid, DateTime and
                    // IPAddress properties pass the full framework type name from typeof.
                    this.AddDiff("Type", "IntegratedTopologyNodeType", this.m_Type);
                }
            }
        }

        /// <summary>
        ///       Descriptionを取得または設定します。
        /// </summary>
        /// <value>
        ///       Descriptionを取得または設定します。
        /// </value>
        [DataMember()]
        public String Description
        {
            get
            {
                return this.m_Description;
            }
            set
            {
                this.m_Description = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Description", typeof(System.String).FullName, this.m_Description);
                }
            }
        }

        /// <summary>
        ///       IPAddressを取得または設定します。
        /// </summary>
        /// <value>
        ///       IPAddressを取得または設定します。
        /// </value>
        [DataMember()]
        public IPAddress IPAddress
        {
            get
            {
                return this.m_IPAddress;
            }
            set
            {
                // The IPAddress reference is stored and recorded as given; null is accepted.
                this.m_IPAddress = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("IPAddress", typeof(System.Net.IPAddress).FullName, this.m_IPAddress);
                }
            }
        }

        /// <summary>
        ///       ManagedStatusを取得または設定します。
        /// </summary>
        /// <value>
        ///       ManagedStatusを取得または設定します。
        /// </value>
        [DataMember()]
        public ManagedStatus ManagedStatus
        {
            get
            {
                return this.m_ManagedStatus;
            }
            set
            {
                // Discovered here makes GetSummaryStatus return Discovered before any hardware
                // check.
                this.m_ManagedStatus = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("ManagedStatus", "ManagedStatus", this.m_ManagedStatus);
                }
            }
        }

        /// <summary>
        ///       MaintenanceStatusを取得または設定します。
        /// </summary>
        /// <value>
        ///       MaintenanceStatusを取得または設定します。
        /// </value>
        [DataMember()]
        public MaintenanceStatus MaintenanceStatus
        {
            get
            {
                return this.m_MaintenanceStatus;
            }
            set
            {
                // Maintenance On only affects GetSummaryStatus when the hardware is neither
                // Faulted nor Degraded.
                this.m_MaintenanceStatus = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("MaintenanceStatus", "MaintenanceStatus", this.m_MaintenanceStatus);
                }
            }
        }

        /// <summary>
        ///       SummaryStatusを取得または設定します。
        /// </summary>
        /// <value>
        ///       SummaryStatusを取得または設定します。
        /// </value>
        [DataMember()]
        public SummaryStatus SummaryStatus
        {
            get
            {
                return this.m_SummaryStatus;
            }
            set
            {
                // This stored value is not written by GetSummaryStatus or SumChildSummary; those
                // compute a rating and return it without saving it here.
                this.m_SummaryStatus = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("SummaryStatus", "SummaryStatus", this.m_SummaryStatus);
                }
            }
        }

        /// <summary>
        ///       HardwareStatusを取得または設定します。
        /// </summary>
        /// <value>
        ///       HardwareStatusを取得または設定します。
        /// </value>
        [DataMember()]
        public HardwareStatus HardwareStatus
        {
            get
            {
                return this.m_HardwareStatus;
            }
            set
            {
                // Faulted, Degraded and Ready each map to their own rating in GetSummaryStatus;
                // any other value falls through to Maintenance or Pool.
                this.m_HardwareStatus = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("HardwareStatus", "HardwareStatus", this.m_HardwareStatus);
                }
            }
        }

        /// <summary>
        ///       EventPolicyStatusを取得または設定します。
        /// </summary>
        /// <value>
        ///       EventPolicyStatusを取得または設定します。
        /// </value>
        [DataMember()]
        public EventPolicyStatus EventPolicyStatus
        {
            get
            {
                return this.m_EventPolicyStatus;
            }
            set
            {
                this.m_EventPolicyStatus = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("EventPolicyStatus", "EventPolicyStatus", this.m_EventPolicyStatus);
                }
            }
        }

        /// <summary>
        ///       DeviceIdを取得または設定します。
        /// </summary>
        /// <value>
        ///       DeviceIdを取得または設定します。
        /// </value>
        [DataMember()]
        public Guid DeviceId
        {
            get
            {
                return this.m_DeviceId;
            }
            set
            {
                // Any non-empty id here makes IsXMLCreate return false.
                this.m_DeviceId = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("DeviceId", typeof(System.Guid).FullName, this.m_DeviceId);
                }
            }
        }

        /// <summary>
        ///       Entryを取得または設定します。
        /// </summary>
        /// <value>
        ///       Entryを取得または設定します。
        /// </value>
        [DataMember()]
        public DateTime Entry
        {
            get
            {
                return this.m_Entry;
            }
            set
            {
                // DateTime is a value type, so an Entry that was never set holds DateTime.MinValue
                // rather than null.
                this.m_Entry = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("Entry", typeof(System.DateTime).FullName, this.m_Entry);
                }
            }
        }

        /// <summary>
        ///       EntryNameを取得または設定します。
        /// </summary>
        /// <value>
        ///       EntryNameを取得または設定します。
        /// </value>
        [DataMember()]
        public String EntryName
        {
            get
            {
                return this.m_EntryName;
            }
            set
            {
                this.m_EntryName = value;
                if (this.IgnoreDiffFlag == false)
                {
                    this.AddDiff("EntryName", typeof(System.String).FullName, this.m_EntryName);
                }
            }
        }

        #endregion

    }
}
