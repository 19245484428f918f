/*
 * Represents one network profile as a serializable data contract, combining the profile's own NIC
 * settings with shared resource-allocation columns. Settable network fields such as ParentId,
 * Type, IndexId, IpAddress and VlanId first store the value. Unless the inherited IgnoreDiffFlag
 * is set, they then pass the property name, a type-name string and the new value to the inherited
 * AddDiff. Name through DeviceName keep no state of their own and read and write an owned
 * ResourceAllocationBase instance, which its getter recreates when null. Bandwidth, VLAN-mode and
 * traffic-shaping fields, plus the policy list, are stored directly without calling AddDiff.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	///<summary>
    ///ネットワークプロファイルモデルクラスです。
    ///</summary>
    [DataContract]
    public class NetworkProfile : ModelBase, IResourceAllocationBase
    {
         ///<summary>
		///格納されたProfile管理データベース(ProfileTemplateMaster テーブル)上、またはインベントリDB(Inventory テーブル)上に記録された 1 つのネットワークプロファイルリソーステンプレートを一位に識別する識別子を表すプロパティです。
        ///</summary>
        [DataMember]
		public override Guid ElementId { 
			// ElementId has no field of its own: reading or writing it goes to Identifier, so both
			// names always hold the same Guid and neither setter calls AddDiff.
			get { return Identifier; }
			set { Identifier = value; }
		}

		///<summary>
		///格納されたProfile管理データベース(ProfileTemplateMaster テーブル)上、またはインベントリDB(Inventory テーブル)上に記録された 1 つのネットワークプロファイルリソーステンプレートを一位に識別する識別子を表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上の場合、ProfileTemplateMaster テーブルの TemplateId と一致する。</remarks>
        ///<remarks>InventoryDB上の場合、Inventory テーブルの ProfileId と一致する。</remarks>
        [DataMember]
		public System.Guid Identifier { 
			// This is the backing value for both Identifier and ElementId; unlike ParentId and the
			// other change-tracked fields below, assigning it skips the IgnoreDiffFlag check and
			// AddDiff.
			get { return m_Identifier; }
			set { m_Identifier = value; }
		}
		private System.Guid m_Identifier;

		///<summary>
        ///親要素を一位に識別する識別子を表すプロパティです。
        ///</summary>
        ///<remarks>0(Empty)の場合、プロファイルグループは、親要素がないことを意味する。</remarks>
        ///<remarks>ProfileManagerDB上のProfileGroupテーブルのID列が ParentId として該当。ParentIdの値と一致するParentIdをもつProfileGroupテーブルのID列の要素が親要素となるためのキーとして使用する。</remarks>
        [DataMember]
		public System.Guid ParentId { 
			get { return m_ParentId; }
			set {
				m_ParentId = value; 
				// The field is written before AddDiff runs, so the value handed over is the one
				// just stored. The second argument is a hand-written type name, not derived from
				// the property, so a change of property type must also change this literal.
				if(! IgnoreDiffFlag) AddDiff("ParentId", "System.Guid", m_ParentId);
			}
		}
		private System.Guid m_ParentId;

		///<summary>
        ///ネットワークプロファイルリソース割当クラスの参照を一位に識別する識別子を表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のResourceAllocationBaseテーブルの ResourceAllocationBaseId 列が ResourceAllocationBaseId として該当。ResourceAllocationBaseIdの値と一致するResourceAllocationBaseIdをもつResourceAllocationBaseテーブルの要素がネットワークプロフィールリソースアロケーションベースと共にリソース割当為のキーとなる。</remarks>
        [DataMember]
		public System.Guid ResourceAllocationBaseId { 
			get { return m_ResourceAllocationBaseId; }
			set {
				m_ResourceAllocationBaseId = value; 
				if(! IgnoreDiffFlag) AddDiff("ResourceAllocationBaseId", "System.Guid", m_ResourceAllocationBaseId);
			}
		}
		private System.Guid m_ResourceAllocationBaseId;

		///<summary>
        ///ネットワークプロファイルリソースタイプを表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのType列に該当。無線か有線（フロントかインターコネクト）かを表す。</remarks>
        [DataMember]
		public NetworkType Type { 
			get { return m_Type; }
			set {
				m_Type = value; 
				// The enum value itself is passed, while the type-name string is the bare
				// "NetworkType" rather than a namespace-qualified name like "System.Guid" above.
				if(! IgnoreDiffFlag) AddDiff("Type", "NetworkType", m_Type);
			}
		}
		private NetworkType m_Type;

		///<summary>
        ///ネットワークプロファイルリソースのインデックス番号を表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのIndexId列に該当。無線か有線（フロントかインターコネクト）を示すTypeとの組み合わせで、物理NICのインデックス番号と同値となる。</remarks>
        [DataMember]
		public int IndexId { 
			get { return m_IndexId; }
			set {
				m_IndexId = value;
				// For example, with IgnoreDiffFlag false, setting IndexId to 2 stores 2 and then
				// calls AddDiff("IndexId", "System.Int32", 2); with the flag true only the store
				// happens.
				if(! IgnoreDiffFlag) AddDiff("IndexId", "System.Int32", m_IndexId);
			}
		}
		private int m_IndexId;

		///<summary>
        ///ネットワークプロファイルリソートしてのIPアドレスを表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのIpAddressに該当。</remarks>
        [DataMember]
		public System.Net.IPAddress IpAddress {
			get { return m_IpAddress; }
			set {
				m_IpAddress = value;
				// IPAddress is a reference type, so the same object is kept and passed to AddDiff;
				// a null address is stored and recorded without any check here.
				if(! IgnoreDiffFlag) AddDiff("IpAddress", "System.Net.IPAddress", m_IpAddress);
			}
		}
		private System.Net.IPAddress m_IpAddress;

		///<summary>
        ///ネットワークプロファイルリソースの接続デバイス名を表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのConnectedDevice列に該当。スイッチのポート名を記録する。</remarks>
        [DataMember]
		public string ConnectedDevice {
			get { return m_ConnectedDevice; }
			set {
				m_ConnectedDevice = value;
				// No length or format check is made; null or empty strings are stored and recorded
				// as given.
				if(! IgnoreDiffFlag) AddDiff("ConnectedDevice", "System.String", m_ConnectedDevice);
			}
		}
		private string m_ConnectedDevice;

		///<summary>
        ///ネットワークプロファイルリソースのVLAN IDを表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのVlanId列に該当。スイッチの VLAN IDを記録する。</remarks>
        [DataMember]
		public int VlanId {
			get { return m_VlanId; }
			set {
				m_VlanId = value;
				// Any int is accepted, including zero and negatives; no range check is made here.
				if(! IgnoreDiffFlag) AddDiff("VlanId", "System.Int32", m_VlanId);
			}
		}
		private int m_VlanId;

		///<summary>
        ///ネットワークプロファイルリソートしてのNIC TeamingTypeを表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのTeamingType列に該当。NIC TEAMMING種別を示す。</remarks>
        [DataMember]
		public TeamingType TeamingType {
			get { return m_TeamingType; }
			set {
				m_TeamingType = value;
				if(! IgnoreDiffFlag) AddDiff("TeamingType", "TeamingType", m_TeamingType);
			}
		}
		private TeamingType m_TeamingType;

		///<summary>
        ///ネットワークプロファイルリソートしてのNIC 有効状態を表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのActiveState列に該当。有効状態を示す。</remarks>
        [DataMember]
		public bool ActiveState {
			get { return m_ActiveState; }
			set {
				m_ActiveState = value;
				// The bool defaults to false, so ActiveState reads false until set; explicitly
				// setting false still produces a diff entry.
				if(! IgnoreDiffFlag) AddDiff("ActiveState", "System.Boolean", m_ActiveState);
			}
		}
		private bool m_ActiveState;

		///<summary>
        ///ネットワークプロファイルリソートしての説明を表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのDescription列に該当。Description。</remarks>
        [DataMember]
		public string Description {
			get { return m_Description; }
			set {
				m_Description = value;
				if(! IgnoreDiffFlag) AddDiff("Description", "System.String", m_Description);
			}
		}
		private string m_Description;

		///<summary>
        ///ネットワークプロファイルリソートしてのNetmaskを表すプロパティです。
        ///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのNetmask列に該当。Netmask。</remarks>
        [DataMember]
		public System.Net.IPAddress Netmask { 
			get { return m_Netmask; }
			set {
				m_Netmask = value;
				// Netmask is stored independently of IpAddress; nothing here checks that the two
				// fit together.
				if(! IgnoreDiffFlag) AddDiff("Netmask", "System.Net.IPAddress", m_Netmask);
			}
		}
		private System.Net.IPAddress m_Netmask;

		/// <summary>
		/// リソースアロケーションベースムへの参照
		/// </summary>
		public ZenvoNor.Model.ResourceAllocationBase ResourceAllocationBase { 
			// This reference has no DataMember attribute and no setter, so it is not serialized or
			// replaced from outside; its contents travel only through the forwarding properties
			// Name through DeviceName.
			get { 
				// DataContractSerializer builds objects without running field initializers,
				// leaving this field null after deserialization. The first access then creates an
				// empty instance for the forwarding properties to write into.
				if(m_ResourceAllocationBase == null){
					m_ResourceAllocationBase = new ResourceAllocationBase();
				}
				return m_ResourceAllocationBase;
			}
		}
		/// <summary>
		/// Objects built by the constructor get this instance immediately; each profile owns
		/// exactly one, reached only through the getter above.
		/// </summary>
		private ResourceAllocationBase m_ResourceAllocationBase = new ResourceAllocationBase();

 		///<summary>
		///リソース名を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのName 列に該当。</remarks>
        [DataMember]
		public string Name { 
			// Name and the forwarding properties after it hold no state of their own; every get or
			// set goes through the ResourceAllocationBase getter, and none of them call AddDiff.
			get { return this.ResourceAllocationBase.Name; }
			set { this.ResourceAllocationBase.Name = value; }
		}
		
		///<summary>
		///リソースタイプを表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのResourceType 列に該当。「Network」固定値。</remarks>
        [DataMember]
		public ZenvoNor.ResourceType ResourceType { 
			// This is a plain pass-through; nothing here assigns a default or checks the value.
			get { return this.ResourceAllocationBase.ResourceType; }
			set { this.ResourceAllocationBase.ResourceType = value; }
		}
		
		///<summary>
		///リソースサブタイプを表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのResourceSubType 列に該当。未使用。</remarks>
        [DataMember]
		public string ResourceSubType { 
			get { return this.ResourceAllocationBase.ResourceSubType; }
			set { this.ResourceAllocationBase.ResourceSubType = value; }
		}
		
		///<summary>
		///リソース割当単位を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのAllocationUnits 列に該当。単位。</remarks>
        [DataMember]
		public string AllocationUnits { 
			get { return this.ResourceAllocationBase.AllocationUnits; }
			set { this.ResourceAllocationBase.AllocationUnits = value; }
		}
		
		///<summary>
		///アドレスを表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのAddress 列に該当。未使用。</remarks>
        [DataMember]
		public string Address { 
			get { return this.ResourceAllocationBase.Address; }
			set { this.ResourceAllocationBase.Address = value; }
		}
		
		///<summary>
		///設定値を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのVirtualQuantity 列に該当。未使用。</remarks>
        [DataMember]
		public int VirtualQuantity { 
			get { return this.ResourceAllocationBase.VirtualQuantity; }
			set { this.ResourceAllocationBase.VirtualQuantity = value; }
		}
		
		///<summary>
		///リソースの分配割合を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのWeight 列に該当。未使用。</remarks>
        [DataMember]
		public int Weight { 
			get { return this.ResourceAllocationBase.Weight; }
			set { this.ResourceAllocationBase.Weight = value; }
		}
		
		///<summary>
		///リソースの上限を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのLimit 列に該当。未使用。</remarks>
        [DataMember]
		public int Limit { 
			get { return this.ResourceAllocationBase.Limit; }
			set { this.ResourceAllocationBase.Limit = value; }
		}
		
		///<summary>
		///リソースの予約値を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのReservation 列に該当。未使用。</remarks>
        [DataMember]
		public int Reservation { 
			get { return this.ResourceAllocationBase.Reservation; }
			set { this.ResourceAllocationBase.Reservation = value; }
		}

		///<summary>
		///プロファイルの取得元を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのSource 列に該当。</remarks>
        [DataMember]
		public ZenvoNor.ProfileSource Source { 
			get { return this.ResourceAllocationBase.Source; }
			set { this.ResourceAllocationBase.Source = value; }
		}
		
		///<summary>
		///プロファイルの取得元名を表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのSourceName 列に該当。</remarks>
        [DataMember]
		public string SourceName { 
			get { return this.ResourceAllocationBase.SourceName; }
			set { this.ResourceAllocationBase.SourceName = value; }
		}
		
		///<summary>
		///プロファイルのリクエストを表すプロパティです。
		///</summary>
		///<remarks>ProfileManagerDB上のResourceAllocationBase テーブルのRequest 列に該当。</remarks>
        [DataMember]
		public ZenvoNor.ProfileRequest Request { 
			get { return this.ResourceAllocationBase.Request; }
			set { this.ResourceAllocationBase.Request = value; }
		}
		
		///<summary>
		///インベントリのTargetGuidを表すプロパティです。
		///</summary>
		///<remarks>InventoryDB上のResourceAllocationBaseテーブルのTargetGuid 列に該当。</remarks>
        [DataMember]
		public System.Guid TargetGuid { 
			// TargetGuid and DeviceName forward the same way, so the inventory columns share the
			// owned instance with the profile-manager columns above.
			get { return this.ResourceAllocationBase.TargetGuid; }
			set { this.ResourceAllocationBase.TargetGuid = value; }
		}
		
		///<summary>
		///デバイス名を表すプロパティです。
		///</summary>
		///<remarks>InventoryDB上のResourceAllocationBaseテーブルのDeviceName 列に該当。</remarks>
        [DataMember]
		public string DeviceName { 
			get { return this.ResourceAllocationBase.DeviceName; }
			set { this.ResourceAllocationBase.DeviceName = value; }
		}
		
				///<summary>
		///仮想ネットワークプロファイルVLANタイプを表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのProfileVlanType列に該当。</remarks>
		[DataMember]
		public ProfileVlanType ProfileVlanType { 
			get { return m_ProfileVlanType; }
			// ProfileVlanType, ExtendVlanId and the bandwidth and shaping properties below store
			// their value without the IgnoreDiffFlag check or AddDiff call, so changes to them are
			// not reported as diffs.
			set { m_ProfileVlanType = value; }
		}
		private ProfileVlanType m_ProfileVlanType;

		///<summary>
		///仮想ネットワークプロファイルVLANタイプでExtendModeが指定されている時の追加VLAN IDを表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのExtendVlanId列に該当</remarks>
		[DataMember]
		public int ExtendVlanId { 
			// ExtendVlanId is stored independently of ProfileVlanType; nothing here ties the two
			// together or checks one against the other.
			get { return m_ExtendVlanId; }
			set { m_ExtendVlanId = value; }
		}
		private int m_ExtendVlanId;

		///<summary>
		///帯域制御方法を表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのBandControl列に該当。参照先のTrafficShapingPoliciesプロパティで設定してもよい。</remarks>
		[DataMember]
		public BandControlType BandControl { 
			get { return m_BandControl; }
			set { m_BandControl = value; }
		}
		private BandControlType m_BandControl;

		///<summary>
		///平均帯域幅を表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのAverageBandwidth列に該当。参照先のTrafficShapingPoliciesプロパティで設定してもよい</remarks>
		[DataMember]
		public long AverageBandwidth { 
			// Bandwidth and burst values are longs with no unit conversion or range check; zero or
			// negative values are stored as given.
			get { return m_AverageBandwidth; }
			set { m_AverageBandwidth = value; }
		}
		private long m_AverageBandwidth;

		///<summary>
		///最大帯域幅を表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのPeakBandwidth列に該当。参照先のTrafficShapingPoliciesプロパティで設定してもよい</remarks>
		[DataMember]
		public long PeakBandwidth { 
			get { return m_PeakBandwidth; }
			set { m_PeakBandwidth = value; }
		}
		private long m_PeakBandwidth;

		///<summary>
		///Busrtサイズを表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのBurstSize列に該当。参照先のTrafficShapingPoliciesプロパティで設定してもよい。</remarks>
		[DataMember]
		public long BurstSize { 
			get { return m_BurstSize; }
			set { m_BurstSize = value; }
		}
		private long m_BurstSize;

		///<summary>
		///トラフィックシェーピングを表すプロパティです。
		///</summary>
        ///<remarks>ProfileManagerDB上のNetworkProfileテーブルのTrafficShaping列に該当。参照先のTrafficShapingPoliciesプロパティで設定してもよい。</remarks>
		[DataMember]
		public TrafficShapingType TrafficShaping { 
			get { return m_TrafficShaping; }
			set { m_TrafficShaping = value; }
		}
		private TrafficShapingType m_TrafficShaping;

 		///<summary>
		///この型が継承するの要素を表すプロパティです。
		///</summary>
		[DataMember]
		public ZenvoNor.Model.ModelBase ModelBase { 
			// This is a separate reference held alongside the inherited members. It may be null,
			// is serialized as its own DataMember, and is not read by anything in this class.
			get { return m_ModelBase; }
			set { m_ModelBase = value; }
		}
		private ModelBase m_ModelBase;

		///<summary>
        /// トラフィックシェーピングポリシーの一覧を表すプロパティです。
        ///</summary>
		[DataMember]
		public System.Collections.Generic.IList<ZenvoNor.Model.TrafficShapingPolicy> TrafficShapingPolicies { 
			get {
				// The null check covers deserialized objects and the private setter, which stores
				// null when given null; the next read replaces it with an empty list, so this
				// getter never returns null.
				if(m_TrafficShapingPolicies==null){
					m_TrafficShapingPolicies = new System.Collections.Generic.List<ZenvoNor.Model.TrafficShapingPolicy>();
				}
				return m_TrafficShapingPolicies;
			}
			private set{
				// Non-null input is copied into a new List, so later changes to the caller's
				// collection do not reach the profile. For example, passing a two-item list stores
				// a fresh list with the same two items. Only this class or the serializer can
				// assign it; other code changes the returned list in place.
				m_TrafficShapingPolicies = value == null ? null : new System.Collections.Generic.List<ZenvoNor.Model.TrafficShapingPolicy>(value);
			}
		}
		/// <summary>
		/// Like the ResourceAllocationBase field, this starts as an empty list for profiles made
		/// through the constructor.
		/// </summary>
		private System.Collections.Generic.IList<ZenvoNor.Model.TrafficShapingPolicy> m_TrafficShapingPolicies = new System.Collections.Generic.List<ZenvoNor.Model.TrafficShapingPolicy>();

        /// <summary>
        /// The constructor does nothing; all defaults come from field initializers, and instances
        /// created without it rely on the null checks in the getters.
        /// </summary>
        public NetworkProfile()
        {
        }
    }
}
