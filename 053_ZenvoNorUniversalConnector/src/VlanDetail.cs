/*
 * Serializable record of one VLAN as seen on a switch: the switch id and name, the device VLAN,
 * the NIC number, a tag flag and the network. Values are stored as given, with no validation.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.UniversalConnector
{
	using ZenvoNor.Model;

	/// <summary>
	/// VlanDetailを表します。
	/// </summary>
	[DataContract]
	public class VlanDetail
	{
		/// <summary>
		/// スイッチ識別子を指します。
		/// </summary>
		[DataMember]
		public Guid SwitchId 
		{
			set { this.switchId = value; }
			get { return this.switchId; }
		}

		private Guid switchId;

		/// <summary>
		/// スイッチの名前を指します。
		/// </summary>
		[DataMember]
		public string SwitchName 
		{ 
			set { this.switchName = value; }
			get { return this.switchName; }
		}

		private string switchName;

		/// <summary>
		/// デバイスVLAN情報を指します。
		/// </summary>
		[DataMember]
		public DeviceVlan DeviceVlan 
		{ 
			set { this.deviceVlan = value; }
			get { return this.deviceVlan; } 
		}

		private DeviceVlan deviceVlan;

		/// <summary>
		/// NIC番号を指します。
		/// </summary>
		[DataMember]
		public int NicNumber 
		{ 
			set { this.nicNumber = value; }
			get { return this.nicNumber; } 
		}

		/// <summary>
		/// The explicit 0 matches the int default, so an unset NIC number and NIC 0 look the same.
		/// </summary>
		private int nicNumber = 0;

		/// <summary>
		/// タグの種類を指します。
		/// </summary>
		[DataMember]
		public bool TagType 
		{  
			set { this.tagType = value; }
			get { return this.tagType; }  
		}

		/// <summary>
		/// Because this is a bool, only two tag kinds can be told apart, and it is false when
		/// unset.
		/// </summary>
		private bool tagType;

		/// <summary>
		/// ネットワークを指します。
		/// </summary>
		[DataMember]
		public Network Network 
		{ 
			set { this.network = value; }
			get { return this.network; } 
		}

		private Network network;
	}
}
