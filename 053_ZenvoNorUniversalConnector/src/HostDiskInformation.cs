/*
 * Serializable disk relation extended with volume, array, error code, connected LUN count and host
 * details. The constructor copies an existing LogicalDiskRelation field by field, then gives the
 * added connection fields fixed starting values. DiskVolume, DiskArray, ErrorCode and ParentType
 * stay at their type defaults.
 */
using System.Runtime.Serialization;
namespace ZenvoNor.UniversalConnector
{
	using ZenvoNor.Model;

	/// <summary>
	/// ディスクパーティション情報を示したクラスです。
	/// </summary>
	[DataContract]
	public class HostDiskInformation : LogicalDiskRelation
	{
		/// <summary>
		/// ボリューム情報を取得、設定します。
		/// </summary>
		[DataMember]
		public DiskVolume DiskVolume
		{
			set { this.diskVolume = value; }
			get { return this.diskVolume; }
		}
		private DiskVolume diskVolume;

		/// <summary>
		/// ディスクアレイを取得、設定します。
		/// </summary>
		[DataMember]
		public DiskArray DiskArray
		{
			set { this.diskArray = value; }
			get { return this.diskArray; }
		}
		private DiskArray diskArray;

		/// <summary>
		/// エラーコードを取得、設定します。
		/// </summary>
		[DataMember]
		public int ErrorCode
		{
			set { this.errorCode = value; }
			get { return this.errorCode; }
		}
		private int errorCode;

		/// <summary>
		/// 接続Lun数を取得、設定します。
		/// </summary>
		[DataMember]
		public int ConnectLun
		{
			set { this.connectLun = value; }
			get { return this.connectLun; }
		}
		private int connectLun;

		/// <summary>
		/// HBA3 IPアドレスを取得、設定します。
		/// </summary>
		[DataMember]
		public string HostAddress
		{
			set { this.hostAddress = value; }
			get { return this.hostAddress; }
		}
		private string hostAddress;

		/// <summary>
		/// IBマネージャ接続ホスト名を取得、設定します。
		/// </summary>
		[DataMember]
		public string ConnectHost
		{
			set { this.connectHost = value; }
			get { return this.connectHost; }
		}
		private string connectHost;

		/// <summary>
		/// 親モデルの種別を取得、設定します。
		/// </summary>
		[DataMember]
		public ProfileSource ParentType
		{
			set { this.parentType = value; }
			get { return this.parentType; }
		}
		private ProfileSource parentType;

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		/// <param name="relation"></param>
		public HostDiskInformation(LogicalDiskRelation relation)
			: base(relation.ElementId, relation.DiskPartitionId)
		{
			// ElementId and DiskPartitionId already go to the base constructor and are assigned
			// again below. Each other listed field is copied here, and a field not listed keeps
			// its base default.
			this.BootDevice = relation.BootDevice;
			this.DiskIndex = relation.DiskIndex;
			this.DiskPartitionId = relation.DiskPartitionId;
			this.ElementId = relation.ElementId;
			// Extended parameters are added entry by entry with Add, rather than by assigning the
			// collection.
			foreach (string key in relation.ExtendedParameters.Keys)
			{
				this.ExtendedParameters.Add(key, relation.ExtendedParameters[key]);
			}
			this.HbaNumber = relation.HbaNumber;
			this.Lun = relation.Lun;
			this.ParentId = relation.ParentId;
			// ConnectLun starts at -1 rather than 0, and both address strings start empty rather
			// than null.
			this.ConnectLun = -1;
			this.HostAddress = "";
			this.ConnectHost = "";
		}
	}
}
