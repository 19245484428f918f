/*
 * Serializable view of one device port: the port, its machine and part, and each VLAN on it with
 * its bind status.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
	using ZenvoNor.Model;

	/// <summary>
	/// PortDetailを表します。
	/// </summary>
	[DataContract]
	public class PortDetail
	{
		/// <summary>
		/// デバイス上のポート番号を指します。
		/// </summary>
		[DataMember]
		public DevicePort DevicePort  
		{ 
			set { this.devicePort = value; }
			get { return this.devicePort; }  
		}

		private DevicePort devicePort;

		/// <summary>
		/// スロット番号を指します
		/// </summary>
		[DataMember]
		public Machine Machine 
		{ 
			set { this.machine = value; }
			get { return this.machine; } 
		}

		private Machine machine;

		/// <summary>
		/// ポートを指します。
		/// </summary>
		[DataMember]
		public Parts Parts 
		{ 
			set { this.parts = value; }
			get { return this.parts; } 
		}

		private Parts parts;

		/// <summary>
		/// デバイスVLAN情報(DeviceVlan,VlanBindStatus)を指します。
		/// </summary>
		[DataMember]
		public Dictionary<DeviceVlan, BindStatus>  VlanInfo
		{
			set { this.vlanInfo = value; }
			get { return this.vlanInfo; }
		}

		/// <summary>
		/// Lookups in this map use DeviceVlan's Equals and GetHashCode.
		/// </summary>
		private Dictionary<DeviceVlan, BindStatus> vlanInfo;

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		public PortDetail()
		{
			// New instances start with an empty map. The setter accepts null, and
			// DataContractSerializer does not run this constructor when deserializing, so VlanInfo
			// can still be null.
			this.VlanInfo = new Dictionary<DeviceVlan, BindStatus>();
		}
	}
}
